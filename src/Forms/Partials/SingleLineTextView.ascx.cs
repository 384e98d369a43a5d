/*
 * Renders a single-line text form object and reads its posted value back. OnInit builds the
 * control for the current mode from the first field: builder markup in Build, an HTML-encoded
 * read-only panel in View, and a prefilled TextBox in Edit. On postback, OnLoad checks that Edit
 * TextBox when the object is required. ParseSubmittedValues turns the posted form data into one
 * SubmittedValue per field.
 */
using CourseRegistration.Helpers;
using CourseRegistration.Models;
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace CourseRegistration.Forms.Partials
{
    public class SingleLineTextView : FormObjectViewBase, IFormObjectView
    {
        protected PlaceHolder phField;

        private SingleLineTextObject _singleLineTextObject;

        public SingleLineTextObject ViewModel { get { return _singleLineTextObject; } set { _singleLineTextObject = value; } }

        /// <summary>
        /// Only a SingleLineTextObject replaces ViewModel; other types leave it as it was.
        /// </summary>
        public void SetFormObject(IFormObject formObject)
        {
            if (formObject is SingleLineTextObject)
            {
                this.ViewModel = ((SingleLineTextObject)formObject);
            }
            return;
        }

        /// <summary>
        /// Reads each field's posted value from Request.Form by the field's Id and tags it with the
        /// form, object and field IDs, giving one entry per field in ViewModel.Fields order.
        /// </summary>
        public List<SubmittedValue> ParseSubmittedValues()
        {
            List<SubmittedValue> result = new List<SubmittedValue>();
            String fieldValue = null;
            SubmittedValue submittedValue = null;

            foreach (IFormField field in ViewModel.Fields)
            {
                fieldValue = FormFieldHelper.GetValueByFieldId(field.Id.Value, Request.Form);

                submittedValue = new SubmittedValue();
                submittedValue.FormId = ViewModel.FormId;
                submittedValue.ObjectId = ViewModel.Id;
                submittedValue.FieldId = field.Id;
                submittedValue.StringValue = fieldValue;
                result.Add(submittedValue);
            }

            return result;
        }

        protected override void OnInit(EventArgs e)
        {
            this.CssClasses.Add("object-box");
            this.CssClasses.Add("singlelinetext-box");

            // Every branch uses only Fields[0], so any further fields are not rendered.
            if (this.Mode == FormObjectMode.Build)
            {
                string markup = this.ViewModel.Fields[0].FormBuilderMarkup();
                Literal ltrMarkup = new Literal();
                ltrMarkup.Text = markup;
                this.phField.Controls.Add(ltrMarkup);
            }
            else if (this.Mode == FormObjectMode.View)
            {
                Panel panel = new Panel();
                // Width is applied in pixels, e.g. a Width of 300 gives the style width:300px.
                panel.Style.Add("width", this.ViewModel.Fields[0].Properties.Width.ToString() + "px");
                SubmittedValue submittedValue = this.SubmittedValues.Find(x => x.FieldId == this.ViewModel.Fields[0].Id);
                if (submittedValue != null)
                {
                    Literal textString = new Literal();
                    // The stored text is encoded so markup typed by a user is shown literally.
                    textString.Text = HttpUtility.HtmlEncode(submittedValue.StringValue);
                    panel.Controls.Add(textString);
                }
                this.phField.Controls.Add(panel);
            }
            else if (this.Mode == FormObjectMode.Edit)
            {
                TextBox textBox = new TextBox();
                // The ID carries the field Id, e.g. Id 7 gives "Field7".
                textBox.ID = "Field" + this.ViewModel.Fields[0].Id;
                textBox.Style.Add("width", this.ViewModel.Fields[0].Properties.Width.ToString() + "px");
                SubmittedValue submittedValue = this.SubmittedValues.Find(x => x.FieldId == this.ViewModel.Fields[0].Id);
                if (submittedValue != null)
                {
                    textBox.Text = submittedValue.StringValue;
                }
                // Adding the TextBox during Init lets ASP.NET load the posted text into it before
                // OnLoad reads it.
                this.phField.Controls.Add(textBox);
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            if (this.Page.IsPostBack)
            {
                if (this.Mode == FormObjectMode.Edit && this.ViewModel.Properties.Required)
				{
					// Assumes the TextBox added in OnInit is the placeholder's first control; null
					// or empty text marks the object invalid and adds the invalid style.
					if (string.IsNullOrEmpty(((TextBox)this.phField.Controls[0]).Text))
					{
						IsValid = false;
						CssClasses.Add("object-box-invalid");
					}
				}
             }
        }

        /// <summary>
        /// Returns an asterisk span when the object is required, otherwise an empty string.
        /// </summary>
        protected String RequiredIndicatorMarkup()
        {
            String result = String.Empty;
            if (this.ViewModel.Properties.Required)
            {
                result += "<span class=\"required-indicator\">*</span>";
            }
            return result;
        }
    }
}
