/*
 * Renders one drop-down form object in three modes and turns its posted selection back into stored
 * values. The hosting page sets Mode, calls SetFormObject and fills SubmittedValues before adding
 * the control, because OnInit reads all three to build the field. Build mode gives builder markup,
 * View mode an encoded read-only label, and Edit mode a DropDownList. On postback, OnLoad checks
 * the required rule, and ParseSubmittedValues maps the selection to SubmittedValue records.
 */
using CourseRegistration.Helpers;
using CourseRegistration.Models;
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace CourseRegistration.Forms.Partials
{
    public class DropDownView : FormObjectViewBase, IFormObjectView
    {
        protected PlaceHolder phField;

        public DropDownObject ViewModel { get; set; }

        /// <summary>
        /// Any other object type is ignored, and ViewModel keeps its previous value.
        /// </summary>
        public void SetFormObject(IFormObject formObject)
        {
            if (formObject is DropDownObject)
            {
                this.ViewModel = (DropDownObject)formObject;
            }
        }

        /// <summary>
        /// Produces one value per field in ViewModel.Fields, storing both the chosen choice id and
        /// its title. The title is looked up in the first field's choice list. A posted id of 7
        /// that matches a choice titled "Check" gives IntValue 7 and StringValue "Check". An id
        /// with no match keeps an empty title.
        /// </summary>
        public List<SubmittedValue> ParseSubmittedValues()
        {
            var submittedValues = new List<SubmittedValue>();

            foreach (var field in ViewModel.Fields)
            {
                var selectedValueId = ValueHelper.ToNullableInt(FormFieldHelper.GetValueByFieldId(field.Id.Value, Request.Form));
                var selectedValueTitle = string.Empty;
                var ddlChoices = ViewModel.Fields[0].Properties.Choices;
                foreach (var choice in ddlChoices)
                {
                    if (choice.Id == selectedValueId)
                    {
                        selectedValueTitle = choice.Title;
                        break;
                    }
                }

                var sv = new SubmittedValue();
                sv.FormId = ViewModel.FormId;
                sv.ObjectId = ViewModel.Id;
                sv.FieldId = field.Id;
                sv.IntValue = selectedValueId;
                sv.StringValue = selectedValueTitle;

                submittedValues.Add(sv);
            }

            return submittedValues;
        }

        protected override void OnInit(EventArgs e)
        {
            CssClasses.Add("object-box");
            CssClasses.Add("dropdown-box");

            if (this.Mode == FormObjectMode.Build)
            {
                var markup = ViewModel.Fields[0].FormBuilderMarkup();

                var lit = new Literal();
                lit.Text = markup;
                phField.Controls.Add(lit);
            }
            else if (this.Mode == FormObjectMode.View)
            {
                var panel = new Panel();
                // The configured width becomes a CSS pixel width, so a Width of 200 gives 200px.
                panel.Style.Add("width", ViewModel.Fields[0].Properties.Width + "px");

                // Only the stored value for the first field is shown; when none is stored, the
                // panel stays empty.
                var sv = SubmittedValues.Find(x => x.FieldId == ViewModel.Fields[0].Id);
                if (sv != null)
                {
                    var lit = new Literal();
                    // The stored title is HTML-encoded because a Literal writes its text as raw
                    // markup.
                    lit.Text = HttpUtility.HtmlEncode(sv.StringValue);
                    panel.Controls.Add(lit);
                }

                phField.Controls.Add(panel);
            }
            else if (this.Mode == FormObjectMode.Edit)
            {
                var ddl = new DropDownList();
                // The ID is "Field" plus the field id, so 12 gives Field12. It must stay the same
                // across requests so the posted selection binds back to this list.
                ddl.ID = "Field" + ViewModel.Fields[0].Id;
                ddl.Style.Add("width", ViewModel.Fields[0].Properties.Width + "px");

                foreach (var choice in ViewModel.Fields[0].Properties.Choices)
                {
                    ddl.Items.Add(new ListItem(choice.Title, choice.Id.ToString()));
                }

                var sv = SubmittedValues.Find(x => x.FieldId == ViewModel.Fields[0].Id);
                if (sv != null)
                {
                    // Restores the saved choice by matching its id against the item values, which
                    // hold each choice id as text.
                    ddl.SelectedValue = sv.IntValue.ToString();
                }

                phField.Controls.Add(ddl);
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            if (this.Page.IsPostBack)
            {
                // validate the object
                if (this.Mode == FormObjectMode.Edit && ViewModel.Properties.Required)
                {
                    // Relies on Edit mode having added the DropDownList as phField's only child in
                    // OnInit. Posted data is applied to it before OnLoad, so SelectedValue already
                    // reflects the user's choice.
                    var ddl = (DropDownList)phField.Controls[0];
                    if (string.IsNullOrEmpty(ddl.SelectedValue))
                    {
                        // An empty selection on a required object clears IsValid and tags the box
                        // with the invalid class.
                        this.IsValid = false;
                        this.CssClasses.Add("object-box-invalid");
                    }
                }
            }
        }

        /// <summary>
        /// Returns the asterisk span for required objects and an empty string otherwise.
        /// </summary>
        protected string RequiredIndicatorMarkup()
        {
            var retVal = string.Empty;

            if (ViewModel.Properties.Required)
            {
                retVal += "<span class=\"required-indicator\">*</span>";
            }

            return retVal;
        }
    }
}
