/*
 * Shows a course's registration form, saves a submission, and can then redisplay the answers as a
 * voucher. OnPreInit reads formId from the query string, and OnInit calls LoadObjects to build one
 * edit-mode view control per form object. Because the controls are rebuilt on every request, a
 * postback finds them in place with their posted data. SubmitHandler saves an empty submission
 * first so that uploads can be named after its id. It then collects every control's values and
 * validity, and either saves and emails or deletes that row again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data.SqlClient;
using CourseRegistration.Helpers;
using CourseRegistration.Forms.Partials;
using CourseRegistration.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace CourseRegistration
{
    public partial class Submit : System.Web.UI.Page
    {
        /// <summary>
        /// Null unless the query string carries a non-empty formId; LoadObjects reads formId.Value,
        /// which throws InvalidOperationException when this is null.
        /// </summary>
        private int? formId;
        private CourseRegistration.Models.Course course;
        private CourseRegistration.Models.Form form;

        protected override void OnPreInit(EventArgs e)
        {
            if (!string.IsNullOrEmpty(Request.QueryString["formId"]))
            {
                this.formId = Helpers.ValueHelper.ToNullableInt(Request.QueryString["formId"]);
            }
        }

        protected override void OnInit(EventArgs e)
        {
            LoadObjects(false, null);
        }

        /// <summary>
        /// Loads the form and its course over one connection and sets the banner, the JSON hidden
        /// field and the button text. It then rebuilds phFormObjects: in edit mode it adds every
        /// object, and as a voucher it adds only the objects whose type is listed below and whose
        /// ShowOnVoucher is true.
        /// </summary>
        private void LoadObjects(bool showAsVoucher, List<SubmittedValue> values)
        {
            using (SqlConnection conn = new SqlConnection(Helpers.DbHelper.ConnectionString()))
            {
                conn.Open();
                using (SqlCommand cmd = new SqlCommand(string.Empty, conn))
                {
                    this.form = Models.Form.FetchById(cmd, this.formId.Value);
                    // Clears any parameters the previous fetch left on the shared command before
                    // the command is reused for the next query.
                    cmd.Parameters.Clear();
                    this.course = Models.Course.FetchById(cmd, this.form.CourseId.Value);
                    cmd.Parameters.Clear();

                    if (!string.IsNullOrEmpty(this.course.BannerImage))
                    {
                        this.imgBanner.ImageUrl = Helpers.FileHelper.GetBannerUrl(this.course.BannerImage);
                    }
                    else
                    {
                        // A course with no banner name falls back to the fixed "default.jpg" in
                        // the Banners bucket.
                        this.imgBanner.ImageUrl = Helpers.FileHelper.GetBannerUrl("default.jpg");
                    }

                    JsonSerializerSettings serializerSettings = new JsonSerializerSettings();
                    serializerSettings.ContractResolver = new CamelCasePropertyNamesContractResolver();
                    // Writes the form objects with camelCase property names into a hidden field,
                    // so the page carries a JSON copy of the form's structure.
                    this.hfFormObjectsJson.Value = JsonConvert.SerializeObject(form.FormObjects, Newtonsoft.Json.Formatting.Indented, serializerSettings);

                    this.btnSubmit.Text = this.course.SubmitterAction;
                }
            }
            
            // Clearing matters when this runs a second time for the voucher, so that the edit
            // controls from OnInit are replaced rather than followed by the voucher controls.
            this.phFormObjects.Controls.Clear();
            foreach (IFormObject formObject in this.form.FormObjects)
            {
                // The control path comes from the object type; for example, ObjectType
                // "Checkboxes" loads "~/Forms/Partials/CheckboxesView.ascx".
                Control control = this.LoadControl(string.Format("~/Forms/Partials/{0}View.ascx", formObject.ObjectType));

                // Mode, the model and, for vouchers, SubmittedValues are set before the control is
                // added. Adding a control runs its OnInit, which reads all of these. Each voucher
                // control receives only the values whose ObjectId matches its object.
                if (!showAsVoucher)
                {
                    ((FormObjectViewBase)control).Mode = FormObjectMode.Edit;
                    ((IFormObjectView)control).SetFormObject(formObject);
                    this.phFormObjects.Controls.Add(control);
                }
                else
                {
                    ((FormObjectViewBase)control).Mode = FormObjectMode.View;
                    ((IFormObjectView)control).SetFormObject(formObject);
                    (control as FormObjectViewBase).SubmittedValues = values.FindAll(x => x.ObjectId == formObject.Id);

                    // A control for any other object type, or one with ShowOnVoucher off, is
                    // loaded and configured but never added to the page.
                    if (formObject is CheckboxesObject && ((CheckboxesObject)formObject).Properties.ShowOnVoucher)
                    {
                        this.phFormObjects.Controls.Add(control);
                    }
                    else if (formObject is DropDownObject && ((DropDownObject)formObject).Properties.ShowOnVoucher)
                    {
                        this.phFormObjects.Controls.Add(control);
                    }
                    else if (formObject is LineBreakObject && ((LineBreakObject)formObject).Properties.ShowOnVoucher)
                    {
                        this.phFormObjects.Controls.Add(control);
                    }
                    else if (formObject is ParagraphTextObject && ((ParagraphTextObject)formObject).Properties.ShowOnVoucher)
                    {
                        this.phFormObjects.Controls.Add(control);
                    }
                    else if (formObject is PredefinedTextObject && ((PredefinedTextObject)formObject).Properties.ShowOnVoucher)
                    {
                        this.phFormObjects.Controls.Add(control);
                    }
                    else if (formObject is SingleLineTextObject && ((SingleLineTextObject)formObject).Properties.ShowOnVoucher)
                    {
                        this.phFormObjects.Controls.Add(control);
                    }
                    else if (formObject is TableObject && ((TableObject)formObject).Properties.ShowOnVoucher)
                    {
                        this.phFormObjects.Controls.Add(control);
                    }
                }
            }
        }

        /// <summary>
        /// Runs after every control's OnLoad, so each IsValid already reflects this postback. First
        /// and last names come from single-line text objects named "first-name"/"last-name", or
        /// labelled "first name" or "last name", with or without a trailing colon, ignoring case.
        /// Any control that is invalid makes the whole submission invalid.
        /// </summary>
        protected void SubmitHandler(object sender, EventArgs e)
        {
            Models.Submission sub = new Models.Submission();
            sub.FormId = this.form.Id;

            string email = string.Empty;
            string firstNameValue = string.Empty;
            string lastNameValue = string.Empty;

            using (SqlConnection conn = new SqlConnection(Helpers.DbHelper.ConnectionString()))
            {
                conn.Open();
                using (SqlCommand cmd = new SqlCommand(string.Empty, conn))
                {
                    // This first save happens before any values are collected; it gives sub an Id,
                    // which SaveUploadedFile uses below.
                    sub.Save(cmd);
                }
            }

            List<SubmittedValue> submittedValues = new List<SubmittedValue>();
            bool valid = true;

            // Every child of phFormObjects is cast to IFormObjectView, so only view controls may
            // be placed in it.
            foreach (IFormObjectView control in this.phFormObjects.Controls)
            {
                List<SubmittedValue> values = control.ParseSubmittedValues();

                if (control is SingleLineTextView)
                {
                    SingleLineTextObject model = (control as SingleLineTextView).ViewModel;

                    if (model.Name == "first-name" || model.Properties.LabelText.ToLower().Equals("first name") || model.Properties.LabelText.ToLower().Equals("first name:"))
                    {
                        firstNameValue = values.Count > 0 ? values[0].StringValue : string.Empty;
                    }
                    else if (model.Name == "last-name" || model.Properties.LabelText.ToLower().Equals("last name") || model.Properties.LabelText.ToLower().Equals("last name:"))
                    {
                        lastNameValue = values.Count > 0 ? values[0].StringValue : string.Empty;
                    }
                }
                else if (control is EmailAddressView)
                {
                    // The first email control that yields a value sets the address; later ones are
                    // skipped unless that value was empty.
                    if (values.Count > 0 && string.IsNullOrEmpty(email))
                    {
                        email = values[0].StringValue;
                    }
                }
                else if (control is FileUploadView)
                {
                    // The file is saved to disk before validity is known. Its stored name, such as
                    // "40-7.docx", replaces the first value's StringValue.
                    string fileName = ((FileUploadView)control).SaveUploadedFile(sub.Id.Value);
                    if (!string.IsNullOrEmpty(fileName) && values.Count > 0)
                    {
                        values[0].StringValue = fileName;
                    }
                }

                foreach (SubmittedValue value in values)
                {
                    submittedValues.Add(value);
                }

                if (!((FormObjectViewBase)control).IsValid)
                    valid = false;
            }

            sub.SubmittedValues = submittedValues;

            if (valid)
            {
                using (SqlConnection conn = new SqlConnection(Helpers.DbHelper.ConnectionString()))
                {
                    conn.Open();
                    using (SqlCommand cmd = new SqlCommand(string.Empty, conn))
                    {
                        // The second save writes the submission again, now with SubmittedValues
                        // attached.
                        sub.Save(cmd);

                        // send user confirmation email
                        try
                        {
                            // Subject example: SubmitterActionSingularNoun "Registration" gives
                            // "Course Registration Confirmation". Any exception from either send
                            // is caught and dropped, so a mail failure still lets the page show
                            // the confirmation.
                            Helpers.EmailHelper.SendEmail(
                                email,
                                this.course.AdminEmail,
                                string.Format("Course {0} Confirmation", this.course.SubmitterActionSingularNoun),
                                string.Format(
                                    "Your {0} for \"{1}\" has been submitted successfully.",
                                    this.course.SubmitterActionSingularNoun.ToLower(),
                                    this.course.Name));
                        }
                        catch (Exception)
                        {
                        }

                        // send admin action email
                        try
                        {
                            Helpers.EmailHelper.SendEmail(
                                this.course.AdminEmail,
                                this.course.AdminEmail,
                                string.Format("Course {0} Confirmation", this.course.SubmitterActionSingularNoun),
                                BuildAdminNotificationBody(this.course, firstNameValue, lastNameValue, email));
                        }
                        catch (Exception)
                        {
                        }
                    }
                }

                this.phDoneText.Visible = true;

                // The confirmation message replaces ltrDoneText only when it is non-empty;
                // otherwise the literal keeps its existing text.
                if (!string.IsNullOrEmpty(this.course.ConfirmationMessage))
                {
                    this.ltrDoneText.Text = this.course.ConfirmationMessage;
                }

                if (this.course.UsesVoucher)
                {
                    // Rebuilds the controls in read-only View mode from the values just collected,
                    // instead of showing the edit form again.
                    LoadObjects(true, submittedValues);
                }
                else
                {
                    this.phFormObjects.Visible = false;
                }

                this.phValidationErrorMessage.Visible = false;
                this.btnSubmit.Visible = false;
            }
            else
            {
                // The row saved above for the attachment names is removed, so a failed attempt
                // leaves no empty registration behind.
                using (SqlConnection conn = new SqlConnection(Helpers.DbHelper.ConnectionString()))
                {
                    conn.Open();
                    using (SqlCommand cmd = new SqlCommand(string.Empty, conn))
                    {
                        sub.Delete(cmd);
                    }
                }

                // The form controls stay as they were, so the user can correct the input and
                // submit again.
                this.phValidationErrorMessage.Visible = true;
            }
        }

        /// <summary>
        /// Joins whichever of first name, last name and "(email)" are non-empty with single spaces.
        /// For example, first name F and email E with no last name give "... has been submitted by
        /// F (E).", and with all three empty the "by" clause is left out.
        /// </summary>
        private string BuildAdminNotificationBody(Course course, string submitterFirstName, string submitterLastName, string submitterEmail)
        {
            List<string> parts = new List<string>();

            if (!string.IsNullOrEmpty(submitterFirstName))
            {
                parts.Add(submitterFirstName);
            }

            if (!string.IsNullOrEmpty(submitterLastName))
            {
                parts.Add(submitterLastName);
            }

            if (!string.IsNullOrEmpty(submitterEmail))
            {
                parts.Add(string.Format("({0})", submitterEmail));
            }

            if (parts.Count > 0)
                return string.Format("An {0} for \"{1}\" has been submitted by {2}.", course.SubmitterActionSingularNoun.ToLower(), course.Name, string.Join(" ", parts.ToArray()));
            else
                return string.Format("An {0} for \"{1}\" has been submitted.", course.SubmitterActionSingularNoun.ToLower(), course.Name);
        }
    }
}
