<%@ Page Language="C#" MasterPageFile="~/MasterPages/CourseScope.Master" Inherits="CourseRegistration.Courses.Listing" Title="Course" %>
<asp:Content ContentPlaceHolderID="BannerPlaceHolder" runat="server">
    <asp:Image ID="imgBanner" runat="server" AlternateText="" />
</asp:Content>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder" runat="server">
    <h1><asp:Literal ID="ltrName" runat="server" /></h1>
    <p class="date-and-time"><asp:Literal ID="ltrDateAndTime" runat="server" /></p>
    <div class="description"><asp:Literal ID="ltrDescription" runat="server" /></div>
    <p class="registration-dates"><asp:Literal ID="ltrRegistrationDates" runat="server" /></p>
    <asp:Button ID="btnSubmit" runat="server" OnClick="SubmitHandler" />
</asp:Content>
