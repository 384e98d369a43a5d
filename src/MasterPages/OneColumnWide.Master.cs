/*
 * Wide one-column master page that hides the Courses and Users links when Session["login"] is
 * null, so visitors who are not signed in see neither link.
 */
using System;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace CourseRegistration.MasterPages
{
    public class OneColumnWide : MasterPage
    {
        protected HtmlForm form1;
        protected HyperLink hlCourses;
        protected HyperLink hlUsers;
        protected ContentPlaceHolder ContentPlaceHolder1;

        protected override void OnLoad(EventArgs e)
        {
            if (this.Session["login"] == null)
            {
                this.hlCourses.Visible = false;
                this.hlUsers.Visible = false;
            }
        }
    }
}
