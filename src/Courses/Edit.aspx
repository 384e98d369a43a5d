<%@ Page Language="C#" MasterPageFile="~/MasterPages/OneColumn.master" Inherits="CourseRegistration.Courses.Edit" Title="Edit Course" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <h1>Course</h1>
    <asp:HiddenField ID="hfCourseId" runat="server" />
    <p><asp:Label runat="server" AssociatedControlID="tbName" Text="Name" /> <asp:TextBox ID="tbName" runat="server" Width="400" /></p>
    <p><asp:Label runat="server" AssociatedControlID="tbDateAndTime" Text="Date and Time" /> <asp:TextBox ID="tbDateAndTime" runat="server" Width="400" /></p>
    <p>
        <asp:Label runat="server" AssociatedControlID="tbRegistrationStartDate" Text="Registration Start (MM/dd/yyyy)" />
        <asp:TextBox ID="tbRegistrationStartDate" runat="server" Width="100" />
        <asp:DropDownList ID="ddlRegistrationStartHour" runat="server"><asp:ListItem>01</asp:ListItem><asp:ListItem>02</asp:ListItem><asp:ListItem>03</asp:ListItem><asp:ListItem>04</asp:ListItem><asp:ListItem>05</asp:ListItem><asp:ListItem>06</asp:ListItem><asp:ListItem>07</asp:ListItem><asp:ListItem>08</asp:ListItem><asp:ListItem>09</asp:ListItem><asp:ListItem>10</asp:ListItem><asp:ListItem>11</asp:ListItem><asp:ListItem>12</asp:ListItem></asp:DropDownList>
        <asp:DropDownList ID="ddlRegistrationStartPeriod" runat="server"><asp:ListItem>AM</asp:ListItem><asp:ListItem>PM</asp:ListItem></asp:DropDownList>
    </p>
    <p>
        <asp:Label runat="server" AssociatedControlID="tbRegistrationEndDate" Text="Registration End (MM/dd/yyyy)" />
        <asp:TextBox ID="tbRegistrationEndDate" runat="server" Width="100" />
        <asp:DropDownList ID="ddlRegistrationEndHour" runat="server"><asp:ListItem>01</asp:ListItem><asp:ListItem>02</asp:ListItem><asp:ListItem>03</asp:ListItem><asp:ListItem>04</asp:ListItem><asp:ListItem>05</asp:ListItem><asp:ListItem>06</asp:ListItem><asp:ListItem>07</asp:ListItem><asp:ListItem>08</asp:ListItem><asp:ListItem>09</asp:ListItem><asp:ListItem>10</asp:ListItem><asp:ListItem>11</asp:ListItem><asp:ListItem>12</asp:ListItem></asp:DropDownList>
        <asp:DropDownList ID="ddlRegistrationEndPeriod" runat="server"><asp:ListItem>AM</asp:ListItem><asp:ListItem>PM</asp:ListItem></asp:DropDownList>
    </p>
    <p>
        <asp:Label runat="server" AssociatedControlID="fuBannerImage" Text="Banner Image" />
        <asp:FileUpload ID="fuBannerImage" runat="server" />
        <asp:Image ID="imgInfo" runat="server" AlternateText="(i)" ToolTip="The banner shows above the course's page and its registration form." />
    </p>
    <p><asp:Label runat="server" AssociatedControlID="tbDescription" Text="Description" /><br /><asp:TextBox ID="tbDescription" runat="server" TextMode="MultiLine" Rows="6" Columns="80" /></p>
    <p><asp:Label runat="server" AssociatedControlID="tbConfirmationMessage" Text="Confirmation Message" /><br /><asp:TextBox ID="tbConfirmationMessage" runat="server" TextMode="MultiLine" Rows="4" Columns="80" /></p>
    <p><asp:CheckBox ID="cbUsesVoucher" runat="server" Text="Uses Voucher" /></p>
    <p>
        <asp:Label runat="server" AssociatedControlID="ddlSubmitterAction" Text="Submitter Action" />
        <asp:DropDownList ID="ddlSubmitterAction" runat="server">
            <asp:ListItem>Submit</asp:ListItem><asp:ListItem>Register</asp:ListItem><asp:ListItem>Apply</asp:ListItem><asp:ListItem>Nominate</asp:ListItem>
        </asp:DropDownList>
    </p>
    <p>
        <asp:Label runat="server" AssociatedControlID="ddlAdminEmail" Text="Admin E-mail" />
        <asp:DropDownList ID="ddlAdminEmail" runat="server" AppendDataBoundItems="true"><asp:ListItem Value="" Text="" /></asp:DropDownList>
    </p>
    <asp:Button ID="btnPreview" runat="server" Text="Preview" OnClick="PreviewCourseHandler" />
    <asp:Button ID="btnSave" runat="server" Text="Save" OnClick="SaveCourseHandler" />
    <asp:PlaceHolder ID="phPreviewLauncher" runat="server" Visible="false">
        <script type="text/javascript">window.open('<%= ResolveUrl("~/Courses/Listing.aspx") %>?courseId=<%= hfCourseId.Value %>', '_blank');</script>
    </asp:PlaceHolder>
</asp:Content>
