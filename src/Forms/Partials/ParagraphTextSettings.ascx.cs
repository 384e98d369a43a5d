/*
 * Returns HTML checkbox markup for a paragraph-text object's settings, namely label bold, italics
 * and underline, Required, and Show On Voucher. Each box starts out reflecting the matching
 * property. ViewModel must be assigned before any of these methods run, because each one reads
 * ViewModel.Properties directly.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace CourseRegistration.Forms.Partials
{
    public partial class ParagraphTextSettings : System.Web.UI.UserControl
    {
        private Models.ParagraphTextObject viewModel;
        public Models.ParagraphTextObject ViewModel
        {
            get { return this.viewModel; }
            set { this.viewModel = value; }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
        }

        /// <summary>
        /// Concatenates three checkboxes in a fixed order, each given a fixed key, a display label
        /// and the current flag from LabelFormatting. LabelFormatting must be non-null or the
        /// property reads throw.
        /// </summary>
        protected string LabelFormattingControls()
        {
            string html = string.Empty;

            html += Helpers.FormFieldHelper.CheckboxMarkup("field-label-bold", "Bold", this.ViewModel.Properties.LabelFormatting.Bold);
            html += Helpers.FormFieldHelper.CheckboxMarkup("field-label-italics", "Italics", this.ViewModel.Properties.LabelFormatting.Italics);
            html += Helpers.FormFieldHelper.CheckboxMarkup("field-label-underline", "Underline", this.ViewModel.Properties.LabelFormatting.Underline);

            return html;
        }

        protected string RequiredControlMarkup()
        {
            string html = string.Empty;
            // Same pattern as above for a single flag, keyed "field-is-required".
            html += Helpers.FormFieldHelper.CheckboxMarkup("field-is-required", "Required", this.ViewModel.Properties.Required);
            return html;
        }

        protected string ShowOnVoucherControlMarkup()
        {
            string html = string.Empty;
            html += Helpers.FormFieldHelper.CheckboxMarkup("show-on-voucher", "Show On Voucher", this.ViewModel.Properties.ShowOnVoucher);
            return html;
        }
    }
}
