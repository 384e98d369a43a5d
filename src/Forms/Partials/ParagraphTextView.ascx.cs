/*
 * Renders one paragraph-text form object in Build, View or Edit mode and reads back what was
 * posted for it. OnInit builds the field from the first field in ViewModel and fills three
 * literals that the script block uses. Build mode uses the builder markup, View mode an encoded
 * panel and Edit mode a multi-line TextBox. On postback in Edit mode, OnLoad then checks that a
 * required field is not empty. SetFormObject and Mode must be set before the control joins the
 * page, because OnInit reads both.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using CourseRegistration.Helpers;
using CourseRegistration.Models;

namespace CourseRegistration.Forms.Partials
{
    public partial class ParagraphTextView : FormObjectViewBase, IFormObjectView
    {
        #region Class-level fields

        private ParagraphTextObject viewModel;

        #endregion

        #region Properties

        public ParagraphTextObject ViewModel { get { return viewModel; } set { viewModel = value; } }

        #endregion

        #region Interface methods

        public void SetFormObject(IFormObject formObject)
        {
            // Any other object type is ignored, so ViewModel stays as it was.
            if (formObject is ParagraphTextObject)
            {
                ViewModel = (ParagraphTextObject)formObject;
            }
        }

        public List<SubmittedValue> ParseSubmittedValues()
        {
            List<SubmittedValue> submittedValues = new List<SubmittedValue>();

            // Yields one SubmittedValue per field, read by field id from the posted form rather
            // than from the TextBox. It therefore covers every field, even though rendering uses
            // only Fields[0].
            foreach (IFormField field in ViewModel.Fields)
            {
                string paragraphText = FormFieldHelper.GetValueByFieldId(field.Id.Value, Request.Form);

                SubmittedValue submittedValue = new SubmittedValue();
                submittedValue.FormId = ViewModel.FormId;
                submittedValue.ObjectId = ViewModel.Id;
                submittedValue.FieldId = field.Id;
                submittedValue.StringValue = paragraphText;

                submittedValues.Add(submittedValue);
            }

            return submittedValues;
        }

        #endregion

        protected override void OnInit(EventArgs e)
        {
            CssClasses.Add("object-box");
            CssClasses.Add("paragraphtext-box");

            #region Build, View & Edit modes
            
            // All three branches use only Fields[0], so the object needs at least one field; any
            // other mode adds no field control.
            if (Mode == FormObjectMode.Build)
            {
                string markup = ViewModel.Fields[0].FormBuilderMarkup();

                #region Render the form builder markup to a Literal and add it to the field controls

                Literal ltrControl = new Literal();
                ltrControl.Text = markup;

                phField.Controls.Add(ltrControl);

                #endregion

                #region Set the properties of the placeholder field to be set via JavaScript

                // Build mode has no server TextBox, so the id is composed as text; for example,
                // field Id 7 gives "Field7".
                ltrTextAreaId.Text = "Field" + ViewModel.Fields[0].Id.Value.ToString();
                ltrTextAreaHeight.Text = ViewModel.Fields[0].Properties.Height.ToString();
                ltrTextAreaWidth.Text = ViewModel.Fields[0].Properties.Width.ToString();

                #endregion
            }
            else if (Mode == FormObjectMode.View)
            {
                #region Render the field fixed width & height to a Panel

                Panel panel = new Panel();
                panel.Style.Add("width", ViewModel.Fields[0].Properties.Width.ToString() + "px");

                SubmittedValue submittedValue = SubmittedValues.Find(x => x.FieldId == ViewModel.Fields[0].Id);

                if (submittedValue != null)
                {
                    Literal ltr = new Literal();
                    // Encoding shows the submitted text literally, so markup typed by an applicant
                    // is not rendered as HTML.
                    ltr.Text = HttpUtility.HtmlEncode(submittedValue.StringValue);

                    panel.Controls.Add(ltr);
                }

                phField.Controls.Add(panel);

                #endregion

                // View mode has no editable box for the script to size.
                phScripts.Visible = false;
            }
            else if (Mode == FormObjectMode.Edit)
            {
                #region Add a multi-line TextBox to the field

                TextBox textarea = new TextBox();
                // The TextBox is created in OnInit with a stable ID so that, on postback, ASP.NET
                // restores the posted text into it before OnLoad reads it.
                textarea.ID = "Field" + ViewModel.Fields[0].Id;
                textarea.TextMode = TextBoxMode.MultiLine;
                textarea.Style.Add("width", ViewModel.Fields[0].Properties.Width.ToString() + "px");
                textarea.Style.Add("height", ViewModel.Fields[0].Properties.Height.ToString() + "px");

                SubmittedValue submittedValue = SubmittedValues.Find(x => x.FieldId == ViewModel.Fields[0].Id);

                if (submittedValue != null)
                {
                    // On postback, the posted text replaces this stored value.
                    textarea.Text = submittedValue.StringValue;
                }

                phField.Controls.Add(textarea);

                #endregion            

                #region Set the TextBox properties to be set via JavaScript

                // Uses ClientID rather than ID, because the rendered id carries the naming
                // container's prefix.
                ltrTextAreaId.Text = textarea.ClientID;
                ltrTextAreaHeight.Text = ViewModel.Fields[0].Properties.Height.ToString();
                ltrTextAreaWidth.Text = ViewModel.Fields[0].Properties.Width.ToString();

                #endregion
            }

            #endregion
        }

        protected override void OnLoad(EventArgs e)
        {
            #region Perform Edit mode validation of required fields

            if (Page.IsPostBack)
            {
                #region Edit mode

                if (Mode == FormObjectMode.Edit)
                {
                    if (ViewModel.Properties.Required)
                    {
                        // Relies on Edit mode having added the TextBox as the first and only
                        // control in phField.
                        if (string.IsNullOrEmpty(((TextBox)phField.Controls[0]).Text))
                        {
                            IsValid = false;
                            // Appended after object-box and paragraphtext-box in CssClasses.
                            CssClasses.Add("object-box-invalid");
                        }
                    }
                }

                #endregion
            }

            #endregion
        }

        #region Class-level methods

        protected string RequiredIndicatorMarkup()
        {
            string markup = string.Empty;

            if (ViewModel.Properties.Required)
            {
                // When the field is not required, the method returns an empty string.
                markup += "<span class=\"required-indicator\">*</span>";
            }

            return markup;
        }

        #endregion
    }
}
