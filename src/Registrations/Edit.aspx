<%@ Page Language="C#" MasterPageFile="~/MasterPages/OneColumn.master" Inherits="CourseRegistration.Registrations.Edit" Title="Edit Registration" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <h1>Edit Registration</h1>
    <table class="status">
        <tr><td><asp:Label ID="lblApplicationComplete" runat="server" Text="Application Complete" /></td><td><asp:CheckBox ID="cbApplicationComplete" runat="server" /></td></tr>
        <tr><td><asp:Label ID="lblApplicantNotified" runat="server" Text="Applicant Notified (MM/dd/yyyy)" /></td><td><asp:TextBox ID="tbApplicantNotified" runat="server" /></td></tr>
        <tr><td>Accepted</td><td><asp:CheckBox ID="cbApplicantAccepted" runat="server" /></td></tr>
        <tr><td>Wait List</td><td><asp:CheckBox ID="cbApplicantOnWaitList" runat="server" /></td></tr>
        <tr><td>Declined</td><td><asp:CheckBox ID="cbApplicantDeclined" runat="server" /></td></tr>
        <tr><td>Supporting Materials 1 Received</td><td><asp:CheckBox ID="cbSupportingMaterialsOneReceived" runat="server" /></td></tr>
        <tr><td><asp:Label ID="lblSupportingMaterialsOneType" runat="server" Text="Supporting Materials 1 Type" /></td><td><asp:TextBox ID="tbSupportingMaterialsOneType" runat="server" /></td></tr>
        <tr><td>Supporting Materials 2 Received</td><td><asp:CheckBox ID="cbSupportingMaterialsTwoReceived" runat="server" /></td></tr>
        <tr><td><asp:Label ID="lblSupportingMaterialsTwoType" runat="server" Text="Supporting Materials 2 Type" /></td><td><asp:TextBox ID="tbSupportingMaterialsTwoType" runat="server" /></td></tr>
        <tr><td>Supporting Materials 3 Received</td><td><asp:CheckBox ID="cbSupportingMaterialsThreeReceived" runat="server" /></td></tr>
        <tr><td><asp:Label ID="lblSupportingMaterialsThreeType" runat="server" Text="Supporting Materials 3 Type" /></td><td><asp:TextBox ID="tbSupportingMaterialsThreeType" runat="server" /></td></tr>
        <tr><td>Letter 1 Received</td><td><asp:CheckBox ID="cbLetterOneReceived" runat="server" /></td></tr>
        <tr><td>Letter 2 Received</td><td><asp:CheckBox ID="cbLetterTwoReceived" runat="server" /></td></tr>
        <tr><td>Letter 3 Received</td><td><asp:CheckBox ID="cbLetterThreeReceived" runat="server" /></td></tr>
        <tr><td><asp:Label ID="lblPaymentReceived" runat="server" Text="Payment Received" /></td><td><asp:CheckBox ID="cbPaymentReceived" runat="server" /></td></tr>
        <tr><td><asp:Label ID="lblPaymentType" runat="server" Text="Payment Type" /></td><td>
            <asp:DropDownList ID="ddlPaymentType" runat="server">
                <asp:ListItem Text="" /><asp:ListItem>Check</asp:ListItem><asp:ListItem>Credit Card</asp:ListItem><asp:ListItem>Cash</asp:ListItem><asp:ListItem>Purchase Order</asp:ListItem>
            </asp:DropDownList></td></tr>
        <tr><td><asp:Label ID="lblReceiptSent" runat="server" Text="Receipt Sent" /></td><td><asp:CheckBox ID="cbReceiptSent" runat="server" /></td></tr>
        <tr><td><asp:Label ID="lblNotes" runat="server" Text="Notes" /></td><td><asp:TextBox ID="tbNotes" runat="server" TextMode="MultiLine" Rows="4" Columns="60" /></td></tr>
    </table>
    <asp:PlaceHolder ID="phFormObjects" runat="server" />
    <asp:Button ID="btnSave" runat="server" Text="Save" OnClick="SaveHandler" />
</asp:Content>
