<%@ Page Language="C#" MasterPageFile="~/MasterPages/OneColumn.master" Inherits="CourseRegistration.Users.List" Title="Users" EnableEventValidation="false" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <h1>Users</h1>
    <asp:LinkButton ID="lbAddUser" runat="server" Text="Add User" OnClick="AddUserHandler" />
    <table class="users">
        <asp:Repeater ID="rptUsers" runat="server" OnItemDataBound="UserItemDataBound">
            <ItemTemplate>
                <tr>
                    <td class="name"><asp:Literal ID="ltrDisplayName" runat="server" /></td>
                    <td><asp:HyperLink ID="hlEdit" runat="server" /></td>
                    <td><asp:Button ID="btnDelete" runat="server" Text="Delete" OnCommand="DeleteUserHandler" OnClientClick="return confirm('Delete this user?');" /></td>
                </tr>
            </ItemTemplate>
        </asp:Repeater>
    </table>
</asp:Content>
