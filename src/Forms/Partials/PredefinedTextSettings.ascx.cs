/*
 * Produces the single Show On Voucher checkbox for a predefined text object's settings, checked
 * from ViewModel.Properties.ShowOnVoucher. ViewModel must be set first, which RenderSettings does.
 */
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using CourseRegistration.Helpers;
using CourseRegistration.Models;

namespace CourseRegistration.Forms.Partials
{
    public partial class PredefinedTextSettings : System.Web.UI.UserControl
    {
        private PredefinedTextObject viewModel;

        public PredefinedTextObject ViewModel { get { return viewModel; } set { viewModel = value; } }

        #region "Helper" methods

        protected string ShowOnVoucherControlMarkup()
        {
            string markup = string.Empty;
            markup += FormFieldHelper.CheckboxMarkup("show-on-voucher", "Show On Voucher", ViewModel.Properties.ShowOnVoucher);
            return markup;
        }

        #endregion
    }
}
