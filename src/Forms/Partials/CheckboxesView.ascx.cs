/*
 * Renders a form's checkbox group as an HTML table grid and reads its posted values back. The host
 * page sets Mode and calls SetFormObject before the control joins the page, because OnInit reads
 * both. OnInit builds the cells: builder markup in Build mode, disabled checkboxes in View mode,
 * and live checkboxes in Edit mode, each with the ID "Field" plus the field Id. On postback,
 * OnLoad finds those same IDs to check the Required rule. ParseSubmittedValues turns each checked
 * box into a SubmittedValue, and two helpers return HTML strings for a static preview and a
 * required marker.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace CourseRegistration.Forms.Partials
{
    public partial class CheckboxesView : FormObjectViewBase, IFormObjectView
    {
        /// <summary>
        /// Stays null until SetFormObject receives a CheckboxesObject; OnInit, OnLoad and the
        /// markup helpers all dereference it without a check.
        /// </summary>
        private Models.CheckboxesObject viewModel;
        public Models.CheckboxesObject ViewModel
        {
            get { return this.viewModel; }
            set { this.viewModel = value; }
        }

        /// <summary>
        /// Any other IFormObject type is ignored and leaves the current ViewModel as it was.
        /// </summary>
        public void SetFormObject(Models.IFormObject formObject)
        {
            if (formObject is Models.CheckboxesObject)
            {
                this.ViewModel = (Models.CheckboxesObject)formObject;
            }
        }

        /// <summary>
        /// Builds one SubmittedValue for each checked field and none for an unchecked one, so an
        /// empty list means nothing was ticked. A browser posts "on" for a checked checkbox that
        /// has no value attribute and posts nothing for an unchecked one; the match ignores case.
        /// </summary>
        public List<Models.SubmittedValue> ParseSubmittedValues()
        {
            List<Models.SubmittedValue> values = new List<Models.SubmittedValue>();

            foreach (Models.CheckboxField field in this.ViewModel.Fields)
            {
                string value = Helpers.FormFieldHelper.GetValueByFieldId((int)field.Id, this.Request.Form);

                if (!string.IsNullOrEmpty(value) && value.ToLower() == "on")
                {
                    Models.SubmittedValue submittedValue = new Models.SubmittedValue();
                    submittedValue.FormId = this.ViewModel.FormId;
                    submittedValue.ObjectId = this.ViewModel.Id;
                    submittedValue.FieldId = field.Id;
                    submittedValue.BoolValue = true;
                    // Copies the label into StringValue so the stored answer can be read without
                    // looking up the field.
                    submittedValue.StringValue = field.Properties.LabelText;
                    values.Add(submittedValue);
                }
            }

            return values;
        }

        /// <summary>
        /// Sets the CSS classes, then writes the grid as a series of Literal and CheckBox controls
        /// into phField. The checkboxes are created here, during Init, so that on postback ASP.NET
        /// loads their posted checked state before OnLoad reads it.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            this.CssClasses.Add("object-box");
            this.CssClasses.Add("checkboxes-box");

            // determine grid display for rendering
            int columns = this.ViewModel.Properties.LayoutColumns;
            // Rounds up so a partial last row still gets a row, for example 7 fields in 3 columns
            // gives ceil(7/3) = 3 rows.
            int numRows = (int)Math.Ceiling((double)this.ViewModel.Fields.Count / (double)columns);

            this.phField.Controls.Add(new Literal() { Text = "<table>" });

            for (int row = 0; row < numRows; row++)
            {
                this.phField.Controls.Add(new Literal() { Text = "<tr>" });

                for (int col = 0; col < columns; col++)
                {
                    // Cells are filled row by row; for example, row 1 and column 2 with 3 columns
                    // gives index 5.
                    int fieldIndex = row * columns + col;

                    this.phField.Controls.Add(new Literal() { Text = "<td>" });
                    // Indexes past the last field still get an empty td, so every row has exactly
                    // LayoutColumns cells; with 7 fields in 3 columns, indexes 7 and 8 stay blank.
                    if (fieldIndex < this.ViewModel.Fields.Count)
                    {
                        // In Build mode the field supplies its own HTML, and no server-side
                        // CheckBox is created for it.
                        if (this.Mode == FormObjectMode.Build)
                        {
                            string html = this.ViewModel.Fields[fieldIndex].FormBuilderMarkup();

                            Literal ltr = new Literal();
                            ltr.Text = html;
                            this.phField.Controls.Add(ltr);
                        }
                        else if (this.Mode == FormObjectMode.View)
                        {
                            // Shows a read-only checkbox ticked from SubmittedValues. Its ID uses
                            // the same "Field" + Id pattern that OnLoad searches for.
                            CheckBox cb = new CheckBox();
                            cb.ID = "Field" + this.ViewModel.Fields[fieldIndex].Id;
                            cb.Text = this.ViewModel.Fields[fieldIndex].Properties.LabelText;
                            cb.Enabled = false;

                            Models.SubmittedValue value = this.SubmittedValues.Find(x => x.FieldId == this.ViewModel.Fields[fieldIndex].Id);
                            // The box is ticked only when a value exists for this field and its
                            // BoolValue is explicitly true; a missing value or a null BoolValue
                            // leaves it unticked.
                            if (value != null && value.BoolValue.HasValue && value.BoolValue.Value)
                            {
                                cb.Checked = true;
                            }

                            this.phField.Controls.Add(cb);
                        }
                        else if (this.Mode == FormObjectMode.Edit)
                        {
                            // Edit mode builds the same checkbox as View mode but leaves it
                            // enabled, so the user can change it; any stored true value pre-ticks
                            // it.
                            CheckBox cb = new CheckBox();
                            cb.ID = "Field" + this.ViewModel.Fields[fieldIndex].Id;
                            cb.Text = this.ViewModel.Fields[fieldIndex].Properties.LabelText;

                            Models.SubmittedValue value = this.SubmittedValues.Find(x => x.FieldId == this.ViewModel.Fields[fieldIndex].Id);
                            if (value != null && value.BoolValue.HasValue && value.BoolValue.Value)
                            {
                                cb.Checked = true;
                            }

                            this.phField.Controls.Add(cb);
                        }
                    }
                    this.phField.Controls.Add(new Literal() { Text = "</td>" });
                }

                this.phField.Controls.Add(new Literal() { Text = "</tr>" });
            }

            this.phField.Controls.Add(new Literal() { Text = "</table>" });
        }

        /// <summary>
        /// On postback in Edit mode with Required set, the control is valid only if at least one of
        /// its checkboxes is checked. A FindControl result of null is treated as unchecked. An
        /// invalid control gets the object-box-invalid class.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            if (this.Page.IsPostBack)
            {
                if (this.Mode == FormObjectMode.Edit && this.ViewModel.Properties.Required)
                {
                    // Starts as invalid, and any single checked box below flips it back, so the
                    // rule is "at least one".
                    this.IsValid = false;

                    foreach (Models.CheckboxField field in this.ViewModel.Fields)
                    {
                        CheckBox cb = (CheckBox)this.phField.FindControl("Field" + field.Id);
                        if (cb != null && cb.Checked)
                        {
                            this.IsValid = true;
                        }
                    }

                    if (!this.IsValid)
                    {
                        this.CssClasses.Add("object-box-invalid");
                    }
                }
            }
        }

        /// <summary>
        /// Produces the same row and column layout as OnInit, using the same ceiling arithmetic,
        /// but as one HTML string. Every box is unchecked and carries only its label, whatever the
        /// mode or the submitted values.
        /// </summary>
        protected string CheckboxControlsMarkup()
        {
            string html = string.Empty;

            // determine grid display for rendering
            int columns = this.ViewModel.Properties.LayoutColumns;
            int numRows = (int)Math.Ceiling((double)this.ViewModel.Fields.Count / (double)columns);

            html += "<table>";

            for (int row = 0; row < numRows; row++)
            {
                html += "<tr>";

                for (int col = 0; col < columns; col++)
                {
                    int fieldIndex = row * columns + col;

                    html += "<td>";
                    if (fieldIndex < this.ViewModel.Fields.Count)
                    {
                        html += Helpers.FormFieldHelper.CheckboxMarkup(string.Empty, this.ViewModel.Fields[fieldIndex].Properties.LabelText, false);
                    }
                    html += "</td>";
                }

                html += "</tr>";
            }

            html += "</table>";

            return html;
        }

        /// <summary>
        /// Returns an asterisk span when the group is Required, and an empty string otherwise.
        /// </summary>
        protected string RequiredIndicatorMarkup()
        {
            string html = string.Empty;
            if (this.ViewModel.Properties.Required)
            {
                html += "<span class=\"required-indicator\">*</span>";
            }
            return html;
        }
    }
}
