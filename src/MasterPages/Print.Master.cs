/*
 * Master page supplying one server form and one content placeholder; its load handler does
 * nothing.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using CourseRegistration.Helpers;

namespace CourseRegistration.MasterPages
{
	public class Print : System.Web.UI.MasterPage
	{
		protected HtmlForm form1;
		protected ContentPlaceHolder ContentPlaceHolder;

		protected void Page_Load(object sender, EventArgs e)
		{
		}
	}
}
