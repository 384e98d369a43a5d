namespace CourseRegistration.MasterPages
{
    public partial class OneColumn
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.HyperLink hlCourses;
        protected global::System.Web.UI.WebControls.HyperLink hlUsers;
        protected global::System.Web.UI.WebControls.ContentPlaceHolder ContentPlaceHolder1;
    }
}
