<%@ Page Language="C#" MasterPageFile="~/MasterPages/Print.Master" Inherits="CourseRegistration.Registrations.Print" Title="Registrations" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder" runat="server">
    <asp:PlaceHolder ID="phFormObjects" runat="server" />
</asp:Content>
