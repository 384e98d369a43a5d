/*
 * Hides the Courses and Users links whenever the session has no "login" entry; otherwise it leaves
 * their visibility unchanged.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using CourseRegistration.Models;

namespace CourseRegistration.MasterPages
{
    public partial class OneColumn : System.Web.UI.MasterPage
    {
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
