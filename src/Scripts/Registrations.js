// Registrations/List.aspx: opens, deletes and sorts rows, and prints, exports or e-mails the
// checked ones.
(function () {
    function control(name) { return document.querySelector('[id$="' + name + '"]'); }

    var table = document.getElementById('registrations');
    var body = table.tBodies[0];
    function rows() { return Array.prototype.slice.call(body.rows); }
    function checkedRows() {
        return rows().filter(function (row) { return row.querySelector('.select-column input').checked; });
    }
    function checkedIds() {
        return checkedRows().map(function (row) { return row.getAttribute('data-id'); }).join(',');
    }

    rows().forEach(function (row) {
        var id = row.getAttribute('data-id');
        // The name opens the registration; the check box beside it only checks the row.
        row.querySelector('.select-column label').addEventListener('click', function (event) {
            if (event.target.tagName !== 'INPUT') {
                event.preventDefault();
                window.location = 'View.aspx?submissionId=' + id;
            }
        });
        row.querySelector('.delete-link').addEventListener('click', function (event) {
            event.preventDefault();
            if (confirm('Delete this registration?')) {
                control('hfDeleteId').value = id;
                control('btnDelete').click();
            }
        });
    });

    // A second click on the same header reverses the order.
    Array.prototype.forEach.call(table.tHead.querySelectorAll('th.sortable'), function (header) {
        header.addEventListener('click', function () {
            var index = Array.prototype.indexOf.call(header.parentNode.cells, header);
            var ascending = header.getAttribute('data-sort') !== 'ascending';
            header.setAttribute('data-sort', ascending ? 'ascending' : 'descending');
            function key(row) {
                var text = row.cells[index].textContent.trim();
                if (/^\d+$/.test(text)) return parseInt(text, 10);
                if (/^\d\d\/\d\d\/\d{4}$/.test(text)) return Date.parse(text);
                return text.toLowerCase();
            }
            rows().sort(function (a, b) {
                var x = key(a), y = key(b);
                var order = x < y ? -1 : x > y ? 1 : 0;
                return ascending ? order : -order;
            }).forEach(function (row) { body.appendChild(row); });
        });
    });

    document.getElementById('print-button').onclick = function () {
        if (checkedIds()) window.open('Print.aspx?submissionIds=' + checkedIds(), '_blank');
    };
    document.getElementById('export-button').onclick = function () {
        if (checkedIds()) window.open('Export.aspx?submissionIds=' + checkedIds(), '_blank');
    };

    var emailButton = document.getElementById('email-button');
    emailButton.disabled = control('hfFormHasEmailAddressObject').value !== 'true';
    emailButton.onclick = function () {
        control('tbEmailTo').value = checkedRows().map(function (row) { return row.getAttribute('data-email-address'); })
            .filter(function (address) { return address; }).join(',');
        document.getElementById('email-panel').style.display = '';
    };
    document.getElementById('email-send').onclick = function () {
        var message = document.getElementById('email-message');
        var request = new XMLHttpRequest();
        request.open('POST', '../Services/SendEmail.aspx');
        request.setRequestHeader('Content-Type', 'application/x-www-form-urlencoded');
        request.onload = function () {
            var answer = JSON.parse(request.responseText);
            message.className = 'email-' + answer.status;
            message.textContent = answer.message;
        };
        request.send([['toAddresses', control('tbEmailTo').value], ['fromAddress', control('ddlEmailFrom').value],
            ['subject', control('tbEmailSubject').value], ['body', control('tbEmailBody').value]]
            .map(function (pair) { return pair[0] + '=' + encodeURIComponent(pair[1]); }).join('&'));
    };
})();
