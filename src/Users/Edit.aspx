<%@ Page Language="C#" MasterPageFile="~/MasterPages/OneColumn.master" Inherits="CourseRegistration.Users.Edit" Title="Edit User" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <h1>User</h1>
    <p><asp:Label runat="server" AssociatedControlID="tbFirstName" Text="First Name" /> <asp:TextBox ID="tbFirstName" runat="server" /></p>
    <p><asp:Label runat="server" AssociatedControlID="tbLastName" Text="Last Name" /> <asp:TextBox ID="tbLastName" runat="server" /></p>
    <p><asp:Label runat="server" AssociatedControlID="tbLogin" Text="Login" /> <asp:TextBox ID="tbLogin" runat="server" /></p>
    <asp:Button ID="btnSave" runat="server" Text="Save" OnClick="SaveUserHandler" />
</asp:Content>
