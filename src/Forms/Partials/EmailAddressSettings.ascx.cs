/*
 * Builds checkbox markup for the email address object's settings panel, one
 * FormFieldHelper.CheckboxMarkup call per option, each checked from ViewModel.Properties.
 * ViewModel must be assigned before any markup method runs, because every one of them reads it
 * directly. RenderSettings assigns it right after loading the control.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using CourseRegistration.Helpers;
using CourseRegistration.Models;

namespace CourseRegistration.Forms.Partials
{
    public partial class EmailAddressSettings : System.Web.UI.UserControl
    {
        #region Class-level fields

        /// <summary>
        /// Supplies the checked state of every checkbox below and is null until ViewModel is set.
        /// </summary>
        private EmailAddressObject viewModel;

        #endregion

        #region Properties

        public EmailAddressObject ViewModel { get { return viewModel; } set { viewModel = value; } }

        #endregion

        protected override void OnLoad(EventArgs e)
        {
        }

        #region "Helper" methods

        protected string LabelFormattingControlsMarkup()
        {
            string markup = string.Empty;
            // The order of concatenation fixes the rendered order: bold, then italics, then
            // underline.
            markup += FormFieldHelper.CheckboxMarkup("field-label-bold", "Bold", ViewModel.Properties.LabelFormatting.Bold);
            markup += FormFieldHelper.CheckboxMarkup("field-label-italics", "Italics", ViewModel.Properties.LabelFormatting.Italics);
            markup += FormFieldHelper.CheckboxMarkup("field-label-underline", "Underline", ViewModel.Properties.LabelFormatting.Underline);
            return markup;
        }

        protected string RequiredControlMarkup()
        {
            string markup = string.Empty;
            markup += FormFieldHelper.CheckboxMarkup("field-is-required", "Required", ViewModel.Properties.Required);
            return markup;
        }

        protected string ShowOnVoucherControlMarkup()
        {
            string markup = string.Empty;
            // Uses the same "show-on-voucher" id that PredefinedTextSettings uses for its own
            // checkbox.
            markup += FormFieldHelper.CheckboxMarkup("show-on-voucher", "Show On Voucher", ViewModel.Properties.ShowOnVoucher);
            return markup;
        }

        #endregion
    }
}
