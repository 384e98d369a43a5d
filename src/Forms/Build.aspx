<%@ Page Language="C#" MasterPageFile="~/MasterPages/OneColumnWide.Master" Inherits="CourseRegistration.Forms.Build" Title="Registration Form" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <h1>Registration Form</h1>
    <asp:HiddenField ID="hfFormId" runat="server" />
    <asp:HiddenField ID="hfFormObjectsJson" runat="server" />
    <asp:HiddenField ID="hfDeletedFormObjectsJson" runat="server" />
    <asp:HiddenField ID="hfLastFormScopeUniqueId" runat="server" />
    <div id="object-types">
        Add:
        <button type="button" data-object-type="SingleLineText">Single Line Text</button>
        <button type="button" data-object-type="EmailAddress">E-mail Address</button>
        <button type="button" data-object-type="ParagraphText">Paragraph Text</button>
        <button type="button" data-object-type="Checkboxes">Checkboxes</button>
        <button type="button" data-object-type="DropDown">Drop Down</button>
        <button type="button" data-object-type="Table">Table</button>
        <button type="button" data-object-type="FileUpload">File Upload</button>
        <button type="button" data-object-type="PredefinedText">Predefined Text</button>
        <button type="button" data-object-type="LineBreak">Line Break</button>
    </div>
    <div class="form-builder">
        <div id="form-objects"></div>
        <div id="object-settings"></div>
    </div>
    <asp:Button ID="btnPreviewForm" runat="server" Text="Preview" OnClick="PreviewFormHandler" />
    <asp:Button ID="btnSaveForm" runat="server" Text="Save" OnClick="SaveFormHandler" />
    <asp:PlaceHolder ID="phPreviewLauncher" runat="server" Visible="false">
        <script type="text/javascript">window.open('<%= ResolveUrl("~/Submit.aspx") %>?formId=<%= hfFormId.Value %>', '_blank');</script>
    </asp:PlaceHolder>
    <script type="text/javascript" src="<%= ResolveUrl("~/Scripts/Build.js") %>"></script>
</asp:Content>
