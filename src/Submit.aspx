<%@ Page Language="C#" MasterPageFile="~/MasterPages/CourseScope.Master" Inherits="CourseRegistration.Submit" Title="Registration" %>
<asp:Content ContentPlaceHolderID="BannerPlaceHolder" runat="server">
    <asp:Image ID="imgBanner" runat="server" AlternateText="" />
</asp:Content>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder" runat="server">
    <asp:HiddenField ID="hfFormObjectsJson" runat="server" />
    <asp:PlaceHolder ID="phValidationErrorMessage" runat="server" Visible="false">
        <div class="validation-error">Please fill in every required field (marked *).</div>
    </asp:PlaceHolder>
    <asp:PlaceHolder ID="phDoneText" runat="server" Visible="false">
        <div class="done-text"><asp:Literal ID="ltrDoneText" runat="server" Text="Thank you, your submission has been received." /></div>
    </asp:PlaceHolder>
    <asp:PlaceHolder ID="phFormObjects" runat="server" />
    <asp:Button ID="btnSubmit" runat="server" OnClick="SubmitHandler" />
</asp:Content>
