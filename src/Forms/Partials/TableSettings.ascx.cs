/*
 * Settings partial for a table form object, building HTML strings from ViewModel for the page to
 * emit: label style checkboxes, one editable row per column, and required and show-on-voucher
 * checkboxes. ViewModel must be set before any markup method runs, since each one reads
 * ViewModel.Properties directly.
 */
using CourseRegistration.Helpers;
using System;

namespace CourseRegistration.Forms.Partials
{
    public class TableSettings : System.Web.UI.UserControl
    {
        public CourseRegistration.Models.TableObject ViewModel { get; set; }

        protected override void OnLoad(EventArgs e)
        {
        }

        protected string LabelFormattingControls()
        {
            string result = string.Empty;

            // These checkbox ids are the same names that FormObjectHelper.LabelCssClass adds as
            // CSS classes for each set flag.
            result += FormFieldHelper.CheckboxMarkup("field-label-bold", "Bold", this.ViewModel.Properties.LabelFormatting.Bold);
            result += FormFieldHelper.CheckboxMarkup("field-label-italics", "Italics", this.ViewModel.Properties.LabelFormatting.Italics);
            result += FormFieldHelper.CheckboxMarkup("field-label-underline", "Underline", this.ViewModel.Properties.LabelFormatting.Underline);

            return result;
        }

        protected string ColumnControls()
        {
            string result = string.Empty;

            foreach (CourseRegistration.Models.TableObjectColumn column in ViewModel.Properties.Columns)
            {
                // The text box gets an empty id, so each column is identified only by this
                // wrapper's data-field-id; for two columns with ids 4 and 7, two such divs are
                // emitted in list order.
                result += "<div data-field-id=\"" + column.Id.ToString() + "\">";
                result += FormFieldHelper.TextBoxMarkup(string.Empty, column.Title, 150);
                result += "<span class=\"add-column-button button-increment\"></span>";
                result += "<span class=\"remove-column-button button-decrement\"></span>";
                result += "</div>";
            }

            return result;
        }

        protected string RequiredControlMarkup()
        {
            string result = string.Empty;
            result += FormFieldHelper.CheckboxMarkup("field-is-required", "Required", this.ViewModel.Properties.Required);
            return result;
        }

        protected string ShowOnVoucherControlMarkup()
        {
            string result = string.Empty;
            result += FormFieldHelper.CheckboxMarkup("show-on-voucher", "Show On Voucher", this.ViewModel.Properties.ShowOnVoucher);
            return result;
        }
    }
}
