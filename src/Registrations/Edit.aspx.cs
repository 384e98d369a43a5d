/*
 * Lets a logged-in user review and update one registration submission: its administrative status
 * fields and the answers to its form objects. OnPreInit reads the submission id from the query
 * string. OnInit loads the submission and its form on every request, fills the status controls on
 * the first request, and builds one Edit-mode view per form object. On postback, SaveHandler
 * copies the controls into the loaded submission, collects each view's parsed values, saves
 * everything and returns to that form's list.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Data.SqlClient;
using CourseRegistration.Helpers;
using CourseRegistration.Forms.Partials;
using CourseRegistration.Models;

namespace CourseRegistration.Registrations
{
    public class Edit : System.Web.UI.Page
    {
        protected Label lblApplicationComplete;
        protected CheckBox cbApplicationComplete;
        protected Label lblApplicantNotified;
        protected TextBox tbApplicantNotified;
        protected CheckBox cbApplicantAccepted;
        protected CheckBox cbApplicantOnWaitList;
        protected CheckBox cbApplicantDeclined;
        protected CheckBox cbSupportingMaterialsOneReceived;
        protected CheckBox cbSupportingMaterialsTwoReceived;
        protected CheckBox cbSupportingMaterialsThreeReceived;
        protected Label lblSupportingMaterialsOneType;
        protected TextBox tbSupportingMaterialsOneType;
        protected Label lblSupportingMaterialsTwoType;
        protected TextBox tbSupportingMaterialsTwoType;
        protected Label lblSupportingMaterialsThreeType;
        protected TextBox tbSupportingMaterialsThreeType;
        protected CheckBox cbLetterOneReceived;
        protected CheckBox cbLetterTwoReceived;
        protected CheckBox cbLetterThreeReceived;
        protected Label lblPaymentReceived;
        protected CheckBox cbPaymentReceived;
        protected Label lblPaymentType;
        protected DropDownList ddlPaymentType;
        protected Label lblReceiptSent;
        protected CheckBox cbReceiptSent;
        protected Label lblNotes;
        protected TextBox tbNotes;
        protected PlaceHolder phFormObjects;
        protected Button btnSave;

        /// <summary>
        /// Set in OnPreInit from the submissionId query value; stays null when that value is
        /// absent.
        /// </summary>
        private int? submissionId;

        /// <summary>
        /// Loaded fresh in OnInit on every request, so SaveHandler changes the record read during
        /// this same postback.
        /// </summary>
        private Submission submission = null;
        private Form form = null;

        protected override void OnPreInit(EventArgs e)
        {
            if (!string.IsNullOrEmpty(Request.QueryString["submissionId"]))
            {
                submissionId = ValueHelper.ToNullableInt(Request.QueryString["submissionId"]);
            }
        }

        protected override void OnInit(EventArgs e)
        {
            // make sure user is logged in
            if (Session["login"] == null)
            {
                // Anonymous visitors are sent to the login page, and Response.Redirect ends the
                // request.
                Response.Redirect("~/Login.aspx");
            }

            // load the current submission
            using (SqlConnection conn = new SqlConnection(DbHelper.ConnectionString()))
            {
                conn.Open();

                // One command serves both fetches, so its parameters are cleared after each one.
                using (SqlCommand cmd = new SqlCommand(string.Empty, conn))
                {
                    submission = Submission.FetchById(cmd, submissionId.Value);
                    cmd.Parameters.Clear();

                    // The form definition supplies the objects whose views are built below.
                    form = Models.Form.FetchById(cmd, submission.FormId.Value);
                    cmd.Parameters.Clear();

                    // Controls are filled only on the first request; on postback they keep the
                    // posted values that SaveHandler reads.
                    if (!this.Page.IsPostBack)
                    {
                        // populate the form			
                        cbApplicationComplete.Checked = submission.ApplicationComplete.GetValueOrDefault(false);
                        // The notified date is shown as month/day/four-digit year, and SaveHandler
                        // parses this text back with ValueHelper.ToNullableDateTime.
                        tbApplicantNotified.Text = submission.ApplicantNotified.ToString("MM/dd/yyyy");
                        cbApplicantAccepted.Checked = submission.ApplicantAccepted.GetValueOrDefault(false);
                        cbApplicantOnWaitList.Checked = submission.ApplicantOnWaitList.GetValueOrDefault(false);
                        cbApplicantDeclined.Checked = submission.ApplicantDeclined.GetValueOrDefault(false);
                        cbSupportingMaterialsOneReceived.Checked = submission.SupportingMaterialsOneReceived.GetValueOrDefault(false);
                        cbSupportingMaterialsTwoReceived.Checked = submission.SupportingMaterialsTwoReceived.GetValueOrDefault(false);
                        cbSupportingMaterialsThreeReceived.Checked = submission.SupportingMaterialsThreeReceived.GetValueOrDefault(false);
                        tbSupportingMaterialsOneType.Text = submission.SupportingMaterialsOneType;
                        tbSupportingMaterialsTwoType.Text = submission.SupportingMaterialsTwoType;
                        tbSupportingMaterialsThreeType.Text = submission.SupportingMaterialsThreeType;
                        cbLetterOneReceived.Checked = submission.LetterOfRecommendationOneReceived.GetValueOrDefault(false);
                        cbLetterTwoReceived.Checked = submission.LetterOfRecommendationTwoReceived.GetValueOrDefault(false);
                        cbLetterThreeReceived.Checked = submission.LetterOfRecommendationThreeReceived.GetValueOrDefault(false);
                        cbPaymentReceived.Checked = submission.PaymentReceived.GetValueOrDefault(false);
                        // The stored payment type must match one of the list's item values for
                        // SelectedValue to accept it.
                        ddlPaymentType.SelectedValue = submission.PaymentType;
                        cbReceiptSent.Checked = submission.ReceiptSent.GetValueOrDefault(false);
                        tbNotes.Text = submission.Notes;
                    }
                }
            }

            // add the form object controls
            foreach (var formObject in form.FormObjects)
            {
                // Views are rebuilt in OnInit on every request, postbacks included, so their
                // controls exist with the same IDs when posted data is loaded and SaveHandler
                // runs. Mode, the form object and that object's stored values must be set before
                // the view is added, because adding it runs its OnInit. For example, ObjectType
                // EmailAddress loads EmailAddressView.ascx.
                var objCtrl = LoadControl("~/Forms/Partials/" + formObject.ObjectType + "View.ascx");
                ((FormObjectViewBase)objCtrl).Mode = FormObjectMode.Edit;
                ((IFormObjectView)objCtrl).SetFormObject(formObject);
                ((FormObjectViewBase)objCtrl).SubmittedValues = submission.SubmittedValues.FindAll(x => x.ObjectId == formObject.Id);
                phFormObjects.Controls.Add(objCtrl);
            }
        }

        /// <summary>
        /// Runs as a postback event handler after Load, so every view has already bound its posted
        /// data and run its required check.
        /// </summary>
        protected void SaveHandler(object sender, EventArgs e)
        {
            // send class data to the submission object
            submission.ApplicationComplete = cbApplicationComplete.Checked;
            submission.ApplicantNotified = ValueHelper.ToNullableDateTime(tbApplicantNotified.Text);
            submission.ApplicantAccepted = cbApplicantAccepted.Checked;
            submission.ApplicantOnWaitList = cbApplicantOnWaitList.Checked;
            submission.ApplicantDeclined = cbApplicantDeclined.Checked;
            submission.SupportingMaterialsOneReceived = cbSupportingMaterialsOneReceived.Checked;
            submission.SupportingMaterialsTwoReceived = cbSupportingMaterialsTwoReceived.Checked;
            submission.SupportingMaterialsThreeReceived = cbSupportingMaterialsThreeReceived.Checked;
            submission.SupportingMaterialsOneType = tbSupportingMaterialsOneType.Text;
            submission.SupportingMaterialsTwoType = tbSupportingMaterialsTwoType.Text;
            submission.SupportingMaterialsThreeType = tbSupportingMaterialsThreeType.Text;
            submission.LetterOfRecommendationOneReceived = cbLetterOneReceived.Checked;
            submission.LetterOfRecommendationTwoReceived = cbLetterTwoReceived.Checked;
            submission.LetterOfRecommendationThreeReceived = cbLetterThreeReceived.Checked;
            submission.PaymentReceived = cbPaymentReceived.Checked;
            submission.PaymentType = ddlPaymentType.SelectedValue;
            submission.ReceiptSent = cbReceiptSent.Checked;
			submission.Notes = tbNotes.Text;
			
            var submittedValues = new List<SubmittedValue>();
            // Each child of phFormObjects is cast to IFormObjectView, which holds because only
            // form object views are added to it in OnInit.
            foreach (IFormObjectView formObject in phFormObjects.Controls)
            {
                var svs = formObject.ParseSubmittedValues();
                if (formObject is FileUploadView)
                {
                    // SaveUploadedFile receives the submission id. When it returns a non-empty
                    // name and the view produced at least one value, that name becomes the first
                    // value's StringValue.
                    var fileName = ((FileUploadView)formObject).SaveUploadedFile(submission.Id.Value);
                    if (!string.IsNullOrEmpty(fileName) && svs.Count > 0)
                    {
                        svs[0].StringValue = fileName;
                    }
                }

                foreach (var sv in svs)
                {
                    submittedValues.Add(sv);
                }
            }

            // The collected list replaces the submission's values as a whole, so every object's
            // values come from this postback.
            submission.SubmittedValues = submittedValues;

            // create/update the submission
            using (SqlConnection conn = new SqlConnection(DbHelper.ConnectionString()))
            {
                conn.Open();
                using (SqlCommand cmd = new SqlCommand(string.Empty, conn))
                {
                    submission.Save(cmd);
                }
            }

            // redirect to submission list
            Response.Redirect(string.Format("~/Registrations/List.aspx?formId={0}", form.Id));
        }
    }
}
