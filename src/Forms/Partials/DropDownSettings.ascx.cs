/*
 * Builds HTML fragments for one drop-down object's settings panel from ViewModel. ViewModel must
 * be set before the page markup calls these methods. Each method joins helper-generated markup
 * into one returned string.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using CourseRegistration.Models;
using CourseRegistration.Helpers;

namespace CourseRegistration.Forms.Partials
{
    public partial class DropDownSettings : System.Web.UI.UserControl
    {
        public DropDownObject ViewModel { get; set; }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
        }

        protected String LabelFormattingControlsMarkup()
        {
            String markup = String.Empty;
            // Each checkbox reflects the current label formatting flag, for example a bold label
            // renders the Bold box already ticked.
            markup += FormFieldHelper.CheckboxMarkup("field-label-bold", "Bold", ViewModel.Properties.LabelFormatting.Bold);
            markup += FormFieldHelper.CheckboxMarkup("field-label-italics", "Italics", ViewModel.Properties.LabelFormatting.Italics);
            markup += FormFieldHelper.CheckboxMarkup("field-label-underline", "Underline", ViewModel.Properties.LabelFormatting.Underline);
            return markup;
        }

        protected String ChoiceControlsMarkup()
        {
            String markup = String.Empty;
            // Only Fields[0] is read, so the choices of any other field in the object are not
            // rendered.
            foreach (DropDownFieldChoice option in ViewModel.Fields[0].Properties.Choices)
            {
                // Each choice row carries its choice id in data-field-id, followed by a text box
                // holding the title and add and remove spans identified by class.
                markup += "<div data-field-id=\"" + option.Id.ToString() + "\">";
                markup += FormFieldHelper.TextBoxMarkup(String.Empty, option.Title, 150);
                markup += "<span class=\"add-choice-button button-increment\"></span>";
                markup += "<span class=\"remove-choice-button button-decrement\"></span>";
                markup += "</div>";
            }

            return markup;
        }

        protected String RequiredControlMarkup()
        {
            String markup = String.Empty;
            markup += FormFieldHelper.CheckboxMarkup("field-is-required", "Required", ViewModel.Properties.Required);
            return markup;
        }

        protected String ShowOnVoucherControlMarkup()
        {
            String markup = String.Empty;
            markup += FormFieldHelper.CheckboxMarkup("show-on-voucher", "Show On Voucher", ViewModel.Properties.ShowOnVoucher);
            return markup;
        }
    }
}
