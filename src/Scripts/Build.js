// Form builder of Forms/Build.aspx: shows each block of hfFormObjectsJson through RenderObject.aspx,
// adds, edits (through RenderSettings.aspx), removes and moves blocks, and keeps the hidden fields
// current for the postback. Blocks are kept in the camel-case JSON that FormObjectHelper reads.
(function () {
    function hidden(name) { return document.querySelector('input[id$="' + name + '"]'); }

    var hfFormId = hidden('hfFormId');
    var hfObjects = hidden('hfFormObjectsJson');
    var hfDeleted = hidden('hfDeletedFormObjectsJson');
    var hfLastId = hidden('hfLastFormScopeUniqueId');
    var objects = JSON.parse(hfObjects.value || '[]');
    var deleted = JSON.parse(hfDeleted.value || '[]');
    var list = document.getElementById('form-objects');
    var settings = document.getElementById('object-settings');
    var selected = null;
    var boxes = new Map();

    // Every new field, choice and column takes the next form-scope id.
    function nextId() {
        var id = (parseInt(hfLastId.value, 10) || 0) + 1;
        hfLastId.value = id;
        return id;
    }

    function store() {
        objects.forEach(function (formObject, index) { formObject.position = index + 1; });
        hfObjects.value = JSON.stringify(objects);
        hfDeleted.value = JSON.stringify(deleted);
    }

    function post(page, formObject, done) {
        var request = new XMLHttpRequest();
        request.open('POST', page);
        request.setRequestHeader('Content-Type', 'application/x-www-form-urlencoded');
        request.onload = function () { done(request.responseText); };
        request.send('formObject=' + encodeURIComponent(JSON.stringify(formObject)));
        return request;
    }

    function formatting() { return { bold: false, italics: false, underline: false }; }
    function field(fieldType, properties) { return { id: nextId(), fieldType: fieldType, properties: properties }; }
    function checkbox(title) { return field('Checkbox', { labelText: title }); }
    function titled(title) { return { id: nextId(), title: title }; }
    function ids(items) { return items.map(function (item) { return item.id; }); }

    // A table's fields are its rows times its columns, row by row; a cell keeps its field while
    // its row and its column stay.
    function layTable(formObject, oldColumnIds) {
        var fields = [];
        for (var row = 0; row < formObject.properties.rows; row++) {
            formObject.properties.columns.forEach(function (column) {
                var index = oldColumnIds.indexOf(column.id);
                var kept = index >= 0 ? formObject.fields[row * oldColumnIds.length + index] : null;
                fields.push(kept || field('TextBox', { width: 0 }));
            });
        }
        formObject.fields = fields;
    }

    var defaults = {
        SingleLineText: function () {
            return { properties: { labelText: 'Single Line Text', labelFormatting: formatting(), required: false, showOnVoucher: false, width: 200 }, fields: [field('TextBox', { width: 200 })] };
        },
        EmailAddress: function () {
            return { properties: { labelText: 'E-mail Address', labelFormatting: formatting(), required: false, showOnVoucher: false, width: 200 }, fields: [field('TextBox', { width: 200 })] };
        },
        ParagraphText: function () {
            return { properties: { labelText: 'Paragraph Text', labelFormatting: formatting(), required: false, showOnVoucher: false, width: 400, height: 100 }, fields: [field('TextArea', { width: 400, height: 100 })] };
        },
        Checkboxes: function () {
            return { properties: { labelText: 'Checkboxes', labelFormatting: formatting(), required: false, showOnVoucher: false, layoutColumns: 1 }, fields: [checkbox('Choice 1'), checkbox('Choice 2')] };
        },
        DropDown: function () {
            return { properties: { labelText: 'Drop Down', labelFormatting: formatting(), required: false, showOnVoucher: false, width: 200 }, fields: [field('DropDown', { width: 200, choices: [titled('Choice 1'), titled('Choice 2')] })] };
        },
        Table: function () {
            var table = { properties: { labelText: 'Table', labelFormatting: formatting(), required: false, showOnVoucher: false, rows: 2, columns: [titled('Column 1'), titled('Column 2')] }, fields: [] };
            layTable(table, []);
            return table;
        },
        FileUpload: function () {
            return { properties: { labelText: 'File Upload', labelFormatting: formatting(), required: false, width: 300 }, fields: [field('FileUpload', { width: 300 })] };
        },
        PredefinedText: function () { return { properties: { bodyText: 'Text', showOnVoucher: false } }; },
        LineBreak: function () { return { properties: { showOnVoucher: false } }; }
    };

    // Each block keeps its box, and the box its markup until the new markup arrives, so nothing
    // moves under the pointer between a settings change and the click that follows it.
    function render() {
        store();
        boxes.forEach(function (box, formObject) {
            if (objects.indexOf(formObject) < 0) {
                list.removeChild(box);
                boxes.delete(formObject);
            }
        });
        objects.forEach(function (formObject, index) {
            var box = boxes.get(formObject) || newBox(formObject);
            box.className = formObject === selected ? 'form-object form-object-selected' : 'form-object';
            if (list.children[index] !== box) list.insertBefore(box, list.children[index] || null);
            var request = box.request = post('RenderObject.aspx', formObject, function (html) {
                if (box.request === request) box.lastChild.innerHTML = html;
            });
        });
    }

    function newBox(formObject) {
        var box = document.createElement('div');
        var tools = document.createElement('div');
        tools.className = 'form-object-tools';
        function index() { return objects.indexOf(formObject); }
        [['Edit', function () { select(formObject); }], ['Up', function () { move(index(), -1); }],
         ['Down', function () { move(index(), 1); }], ['Remove', function () { remove(index()); }]].forEach(function (tool) {
            var button = document.createElement('button');
            button.type = 'button';
            button.textContent = tool[0];
            button.onclick = tool[1];
            tools.appendChild(button);
        });
        box.appendChild(tools);
        box.appendChild(document.createElement('div'));
        boxes.set(formObject, box);
        return box;
    }

    function add(objectType) {
        var formObject = defaults[objectType]();
        formObject.id = null;
        formObject.formId = parseInt(hfFormId.value, 10);
        formObject.objectType = objectType;
        formObject.name = '';
        objects.push(formObject);
        select(formObject);
    }

    function move(index, step) {
        var other = index + step;
        if (other < 0 || other >= objects.length) return;
        var formObject = objects[index];
        objects[index] = objects[other];
        objects[other] = formObject;
        render();
    }

    // A block that has been saved goes into the deleted list, so the save removes its row.
    function remove(index) {
        var formObject = objects.splice(index, 1)[0];
        if (formObject.id) deleted.push(formObject);
        if (formObject === selected) {
            selected = null;
            settings.innerHTML = '';
        }
        render();
    }

    function select(formObject) {
        selected = formObject;
        render();
        post('RenderSettings.aspx', formObject, function (html) {
            settings.innerHTML = html;
            wire(formObject);
        });
    }

    // Each settings input writes its change back into the block's JSON.
    function wire(formObject) {
        var properties = formObject.properties;
        function on(id, change) {
            var input = document.getElementById(id);
            if (!input) return;
            input.onchange = function () {
                change(input);
                render();
            };
        }
        function number(input) { return parseInt(input.value, 10) || 0; }
        function eachField(name, value) {
            (formObject.fields || []).forEach(function (item) { item.properties[name] = value; });
        }

        on('field-label-text', function (input) { properties.labelText = input.value; });
        ['bold', 'italics', 'underline'].forEach(function (style) {
            on('field-label-' + style, function (input) { properties.labelFormatting[style] = input.checked; });
        });
        on('field-is-required', function (input) { properties.required = input.checked; });
        on('show-on-voucher', function (input) { properties.showOnVoucher = input.checked; });
        on('field-width', function (input) { properties.width = number(input); eachField('width', properties.width); });
        on('field-height', function (input) { properties.height = number(input); eachField('height', properties.height); });
        on('layout-columns', function (input) { properties.layoutColumns = number(input); });
        on('predefined-body-text', function (input) { properties.bodyText = input.value; });
        on('table-rows', function (input) {
            var columnIds = ids(properties.columns);
            properties.rows = Math.max(1, number(input));
            layTable(formObject, columnIds);
        });

        var relayTable = function (columnIds) { layTable(formObject, columnIds); };
        if (formObject.objectType === 'Checkboxes') {
            wireRows(formObject, 'choices', formObject.fields, function () { return checkbox('Choice'); },
                function (item, title) { item.properties.labelText = title; }, function () { });
        } else if (formObject.objectType === 'DropDown') {
            wireRows(formObject, 'choices', formObject.fields[0].properties.choices, function () { return titled('Choice'); },
                function (item, title) { item.title = title; }, function () { });
        } else if (formObject.objectType === 'Table') {
            wireRows(formObject, 'columns', properties.columns, function () { return titled('Column'); },
                function (item, title) { item.title = title; }, relayTable);
        }
    }

    // The data-field-id rows of choices or columns: a title box, an add and a remove button.
    function wireRows(formObject, containerId, items, make, setTitle, relayout) {
        var container = document.getElementById(containerId);
        Array.prototype.forEach.call(container.querySelectorAll('div[data-field-id]'), function (row) {
            var id = parseInt(row.getAttribute('data-field-id'), 10);
            function index() { return ids(items).indexOf(id); }
            function change(edit) {
                var oldIds = ids(items);
                edit();
                relayout(oldIds);
                select(formObject);
            }
            row.querySelector('input').onchange = function () {
                setTitle(items[index()], this.value);
                render();
            };
            row.querySelector('.button-increment').onclick = function () {
                change(function () { items.splice(index() + 1, 0, make()); });
            };
            row.querySelector('.button-decrement').onclick = function () {
                if (items.length > 1) change(function () { items.splice(index(), 1); });
            };
        });
    }

    Array.prototype.forEach.call(document.querySelectorAll('#object-types button'), function (button) {
        button.onclick = function () { add(button.getAttribute('data-object-type')); };
    });
    render();
})();
