<%@ Page Language="C#" MasterPageFile="~/MasterPages/TwoColumn.Master" Inherits="CourseRegistration.Login" Title="Sign In" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <h1>Sign In</h1>
    <asp:Panel ID="pnlRequiredFieldError" runat="server" CssClass="error-message" Visible="false">Please enter your login and your password.</asp:Panel>
    <asp:Panel ID="pnlLoginError" runat="server" CssClass="error-message" Visible="false">The login or the password is not valid.</asp:Panel>
    <p><asp:Label runat="server" AssociatedControlID="tbLogin" Text="Login" /> <asp:TextBox ID="tbLogin" runat="server" /></p>
    <p><asp:Label runat="server" AssociatedControlID="tbPassword" Text="Password" /> <asp:TextBox ID="tbPassword" runat="server" TextMode="Password" /></p>
    <asp:Button ID="btnLogin" runat="server" Text="Sign In" OnClick="LoginHandler" />
</asp:Content>
