<%@ Page Language="C#" MasterPageFile="~/MasterPages/OneColumn.master" Inherits="CourseRegistration.Courses.List" Title="Courses" EnableEventValidation="false" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <h1>Courses</h1>
    <div class="filters"><asp:Literal ID="ltrFilters" runat="server" /></div>
    <asp:LinkButton ID="lbAddCourse" runat="server" Text="Add Course" OnClick="AddCourseHandler" />
    <asp:Repeater ID="rptCourses" runat="server" OnItemDataBound="CourseItemDataBound">
        <ItemTemplate>
            <div class="course">
                <asp:Panel ID="pnlCourseName" runat="server"><asp:HyperLink ID="hlCourseName" runat="server" /></asp:Panel>
                <div class="date-and-time"><asp:Literal ID="ltrDateAndTime" runat="server" /></div>
                <div class="actions">
                    <asp:HyperLink ID="hlCourse" runat="server" />
                    <asp:HyperLink ID="hlForm" runat="server" />
                    <asp:HyperLink ID="hlRegistrations" runat="server" />
                    <asp:Button ID="btnDuplicate" runat="server" Text="Duplicate" OnCommand="DuplicateCourseHandler" />
                    <asp:Button ID="btnDelete" runat="server" Text="Delete" OnCommand="DeleteCourseHandler" OnClientClick="return confirm('Delete this course with its form and registrations?');" />
                </div>
            </div>
        </ItemTemplate>
    </asp:Repeater>
</asp:Content>
