/*
 * Returns the builder markup for a single form object posted as JSON, by loading the matching view
 * control in Build mode.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using CourseRegistration.Helpers;
using CourseRegistration.Models;
using CourseRegistration.Forms.Partials;

namespace CourseRegistration.Forms
{
    public class RenderObject : System.Web.UI.Page
    {
        protected override void OnLoad(EventArgs e)
        {
            var obj = FormObjectHelper.DeserializeFromJson(Request.Form["formObject"]);

            // An ObjectType of DropDown loads DropDownView.ascx. Mode and the form object must be
            // set before Controls.Add, because adding the control runs its OnInit.
            var ctrl = LoadControl("~/Forms/Partials/" + obj.ObjectType + "View.ascx");
            ((FormObjectViewBase)ctrl).Mode = FormObjectMode.Build;
            ((IFormObjectView)ctrl).SetFormObject(obj);
            Controls.Add(ctrl);
        }
    }
}
