/*
 * Settings partial for a line-break form object; its only markup is the show-on-voucher checkbox,
 * read from ViewModel, which must be assigned before the page calls the markup method.
 */
using CourseRegistration.Helpers;
using CourseRegistration.Models;
using System;
using System.Web;
using System.Web.UI;

namespace CourseRegistration.Forms.Partials
{
    public class LineBreakSettings : UserControl
    {
        public CourseRegistration.Models.LineBreakObject ViewModel { get; set; }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
        }

        protected string ShowOnVoucherControlMarkup()
        {
            string result = string.Empty;
            result += FormFieldHelper.CheckboxMarkup("show-on-voucher", "Show On Voucher", this.ViewModel.Properties.ShowOnVoucher);
            return result;
        }

    }
}
