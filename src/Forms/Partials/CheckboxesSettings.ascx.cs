/*
 * Builds the HTML fragments for the settings panel of a checkboxes form field from ViewModel. Each
 * method returns a string: checkbox markup for the label style, required and voucher flags, option
 * tags for the column layout, and one editable row per choice field. ViewModel must be set before
 * any of these methods runs, because each one reads it directly.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using CourseRegistration.Models;
using CourseRegistration.Helpers;

namespace CourseRegistration.Forms.Partials
{
    public class CheckboxesSettings : System.Web.UI.UserControl
    {
        /// <summary>
        /// Supplies the current properties and choice fields that every markup method reads.
        /// </summary>
        public CheckboxesObject ViewModel { get; set; }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
        }
        /// <summary>
        /// Three checkboxes in a fixed order (bold, italics, underline), each checked from the
        /// matching LabelFormatting flag.
        /// </summary>
        protected string LabelFormattingControls() {
            var markup = string.Empty;
            markup += FormFieldHelper.CheckboxMarkup("field-label-bold", "Bold", this.ViewModel.Properties.LabelFormatting.Bold);
            markup += FormFieldHelper.CheckboxMarkup("field-label-italics", "Italics", this.ViewModel.Properties.LabelFormatting.Italics);
            markup += FormFieldHelper.CheckboxMarkup("field-label-underline", "Underline", this.ViewModel.Properties.LabelFormatting.Underline);
            
            return markup;
        }

        /// <summary>
        /// Example: with LayoutColumns 2, only the "Two Column" option gets selected="true". A
        /// value outside 1–4 leaves every option unselected, so the browser shows its first option.
        /// </summary>
        protected string LayoutControlMarkup() {
            var markup = string.Empty;
            var layout = new Dictionary<string, int>();
            layout.Add("One Column", 1);
            layout.Add("Two Column", 2);
            layout.Add("Three Column", 3);
            layout.Add("Four Column", 4);

            foreach (var item in layout.Keys)
            {
                if (layout[item] == this.ViewModel.Properties.LayoutColumns)
                {
                    markup = markup + "<option value=\"" + layout[item] + "\" selected=\"true\">" + item + "</option>";
                }
                else
                {
                    markup = markup + "<option value=\"" + layout[item] + "\">" + item + "</option>";
                }
            }

            return markup;
        }

        /// <summary>
        /// Emits one div per entry in Fields, tagged with that field's Id in data-field-id and
        /// holding a text box prefilled with its label plus add and remove buttons. An empty Fields
        /// list yields an empty string.
        /// </summary>
        protected string ChoiceControlsMarkup() {
            var markup = string.Empty;

            foreach (var field in this.ViewModel.Fields) {
                markup = markup + "<div data-field-id=\"" + field.Id.ToString() + "\">";
                markup += FormFieldHelper.TextBoxMarkup(string.Empty, field.Properties.LabelText, 150);
                markup += "<span class=\"add-choice-button button-increment\"></span>";
                markup += "<span class=\"remove-choice-button button-decrement\"></span>";
                markup += "</div>";
            }
            
            return markup;
        }

        /// <summary>
        /// A single checkbox reflecting Properties.Required.
        /// </summary>
        protected string RequiredControlMarkup() {
            var markup = string.Empty;
            markup += FormFieldHelper.CheckboxMarkup("field-is-required", "Required", this.ViewModel.Properties.Required);

            return markup;
        }

        /// <summary>
        /// A single checkbox reflecting Properties.ShowOnVoucher.
        /// </summary>
        protected string ShowOnVoucherControlMarkup()
        {
            var markup = string.Empty;
            markup += FormFieldHelper.CheckboxMarkup("show-on-voucher", "Show On Voucher", this.ViewModel.Properties.ShowOnVoucher);

            return markup;
        }
    }
}
