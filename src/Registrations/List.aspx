<%@ Page Language="C#" MasterPageFile="~/MasterPages/OneColumnWide.Master" Inherits="CourseRegistration.Registrations.List" Title="Registrations" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <h1>Registrations</h1>
    <asp:HiddenField ID="hfFormHasEmailAddressObject" runat="server" Value="false" />
    <asp:HiddenField ID="hfDeleteId" runat="server" />
    <asp:Button ID="btnDelete" runat="server" Text="Delete" OnClick="DeleteHandler" Style="display: none;" />
    <div class="actions">
        <button type="button" id="print-button">Print</button>
        <button type="button" id="export-button">Export</button>
        <button type="button" id="email-button">E-mail</button>
    </div>
    <table id="registrations" class="registrations">
        <thead>
            <tr>
                <th class="sortable select-column">Name</th>
                <th class="sortable">Id</th>
                <th class="sortable">Date</th>
                <asp:Literal ID="ltrHeaderColumns" runat="server" />
                <th>Complete</th>
                <th>Notified</th>
                <th>Accepted</th>
                <th>Wait List</th>
                <th>Declined</th>
                <th>Materials 1</th>
                <th>Materials 1 Type</th>
                <th>Materials 2</th>
                <th>Materials 2 Type</th>
                <th>Materials 3</th>
                <th>Materials 3 Type</th>
                <th>Letter 1</th>
                <th>Letter 2</th>
                <th>Letter 3</th>
                <th>Payment</th>
                <th>Payment Type</th>
                <th>Receipt Sent</th>
                <th class="last">Notes</th>
                <th class="action"></th>
            </tr>
        </thead>
        <tbody><asp:Literal ID="ltrDataRows" runat="server" /></tbody>
    </table>
    <div id="email-panel" style="display: none;">
        <p><asp:Label ID="lblEmailTo" runat="server" AssociatedControlID="tbEmailTo" Text="To" /> <asp:TextBox ID="tbEmailTo" runat="server" Width="600" /></p>
        <p><asp:Label ID="lblEmailFrom" runat="server" AssociatedControlID="ddlEmailFrom" Text="From" /> <asp:DropDownList ID="ddlEmailFrom" runat="server" /></p>
        <p><asp:Label ID="lblEmailSubject" runat="server" AssociatedControlID="tbEmailSubject" Text="Subject" /> <asp:TextBox ID="tbEmailSubject" runat="server" Width="600" /></p>
        <p><asp:TextBox ID="tbEmailBody" runat="server" TextMode="MultiLine" Rows="8" Columns="80" /></p>
        <button type="button" id="email-send">Send</button> <span id="email-message"></span>
    </div>
    <script type="text/javascript" src="<%= ResolveUrl("~/Scripts/Registrations.js") %>"></script>
</asp:Content>
