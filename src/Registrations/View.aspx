<%@ Page Language="C#" MasterPageFile="~/MasterPages/OneColumn.master" Inherits="CourseRegistration.Registrations.View" Title="Registration" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <h1>Registration</h1>
    <asp:HyperLink ID="hlEdit" runat="server" Text="Edit" />
    <table class="status">
        <tr><td><asp:Label ID="lblApplicationComplete" runat="server" Text="Application Complete" /></td><td><asp:Panel ID="pnlApplicationComplete" runat="server" /></td></tr>
        <tr><td><asp:Label ID="lblApplicantNotified" runat="server" Text="Applicant Notified" /></td><td><asp:Literal ID="ltrApplicantNotified" runat="server" /></td></tr>
        <tr><td>Accepted</td><td><asp:Panel ID="pnlApplicantAccepted" runat="server" /></td></tr>
        <tr><td>Wait List</td><td><asp:Panel ID="pnlApplicantOnWaitList" runat="server" /></td></tr>
        <tr><td>Declined</td><td><asp:Panel ID="pnlApplicantDeclined" runat="server" /></td></tr>
        <tr><td>Supporting Materials 1 Received</td><td><asp:Panel ID="pnlSupportingMaterialsOneReceived" runat="server" /></td></tr>
        <tr><td><asp:Label ID="lblSupportingMaterialsOneType" runat="server" Text="Supporting Materials 1 Type" /></td><td><asp:Literal ID="ltrSupportingMaterialsOneType" runat="server" /></td></tr>
        <tr><td>Supporting Materials 2 Received</td><td><asp:Panel ID="pnlSupportingMaterialsTwoReceived" runat="server" /></td></tr>
        <tr><td><asp:Label ID="lblSupportingMaterialsTwoType" runat="server" Text="Supporting Materials 2 Type" /></td><td><asp:Literal ID="ltrSupportingMaterialsTwoType" runat="server" /></td></tr>
        <tr><td>Supporting Materials 3 Received</td><td><asp:Panel ID="pnlSupportingMaterialsThreeReceived" runat="server" /></td></tr>
        <tr><td><asp:Label ID="lblSupportingMaterialsThreeType" runat="server" Text="Supporting Materials 3 Type" /></td><td><asp:Literal ID="ltrSupportingMaterialsThreeType" runat="server" /></td></tr>
        <tr><td>Letter 1 Received</td><td><asp:Panel ID="pnlLetterOneReceived" runat="server" /></td></tr>
        <tr><td>Letter 2 Received</td><td><asp:Panel ID="pnlLetterTwoReceived" runat="server" /></td></tr>
        <tr><td>Letter 3 Received</td><td><asp:Panel ID="pnlLetterThreeReceived" runat="server" /></td></tr>
        <tr><td><asp:Label ID="lblPaymentReceived" runat="server" Text="Payment Received" /></td><td><asp:Panel ID="pnlPaymentReceived" runat="server" /></td></tr>
        <tr><td><asp:Label ID="lblPaymentType" runat="server" Text="Payment Type" /></td><td><asp:Literal ID="ltrPaymentType" runat="server" /></td></tr>
        <tr><td><asp:Label ID="lblReceiptSent" runat="server" Text="Receipt Sent" /></td><td><asp:Panel ID="pnlReceiptSent" runat="server" /></td></tr>
        <tr><td><asp:Label ID="lblNotes" runat="server" Text="Notes" /></td><td><asp:Literal ID="ltrNotes" runat="server" /></td></tr>
    </table>
    <asp:PlaceHolder ID="phFormObjects" runat="server" />
</asp:Content>
