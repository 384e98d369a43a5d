/*
 * Shows one registration submission read-only. OnPreInit parses submissionId from the query
 * string. OnInit sends users without a session login to the login page and loads the submission
 * and its form. It then marks each status panel checked or unchecked and adds one View-mode
 * control per form object, carrying that object's submitted values. OnLoad points the edit link at
 * the same submission.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data.SqlClient;
using CourseRegistration.Helpers;
using CourseRegistration.Models;
using CourseRegistration.Forms.Partials;

namespace CourseRegistration.Registrations
{
    public partial class View : System.Web.UI.Page
    {
        #region Class-level fields

        private Submission submission = null;
        private Form form = null;
        /// <summary>
        /// OnInit reads submissionId.Value, so a usable id has to arrive in the query string.
        /// </summary>
        private int? submissionId;

        #endregion

        #region Event handlers

        /// <summary>
        /// PreInit runs before Init, so the id is ready for the database load in OnInit.
        /// </summary>
        protected override void OnPreInit(EventArgs e)
        {
            if (!string.IsNullOrEmpty(Request.QueryString["submissionId"]))
            {
                submissionId = ValueHelper.ToNullableInt(Request.QueryString["submissionId"]);
            }
        }

        protected override void OnInit(EventArgs e)
        {
            if (Session["login"] == null)
            {
                // Response.Redirect with one argument ends the response, so the rest of OnInit
                // does not run for that request.
                Response.Redirect("~/Login.aspx");
            }

            using (SqlConnection connection = new SqlConnection(DbHelper.ConnectionString()))
            {
                connection.Open();
                using (SqlCommand command = new SqlCommand(string.Empty, connection))
                {
                    // Fetch the Submission and related Form.
                    submission = Submission.FetchById(command, submissionId.Value);
                    // Clearing here keeps anything the first fetch left on the shared command from
                    // carrying into the second fetch.
                    command.Parameters.Clear();
                    form = CourseRegistration.Models.Form.FetchById(command, submission.FormId.Value);
                    command.Parameters.Clear();

                    // GetValueOrDefault(false) shows a null flag the same way as false, as
                    // unchecked.
                    pnlApplicationComplete.CssClass = submission.ApplicationComplete.GetValueOrDefault(false) ? "checkbox-checked" : "checkbox-unchecked";
                    ltrApplicantNotified.Text = submission.ApplicantNotified.ToString("MM/dd/yyyy");
                    pnlApplicantAccepted.CssClass = submission.ApplicantAccepted.GetValueOrDefault(false) ? "checkbox-checked" : "checkbox-unchecked";
                    pnlApplicantOnWaitList.CssClass = submission.ApplicantOnWaitList.GetValueOrDefault(false) ? "checkbox-checked" : "checkbox-unchecked";
                    pnlApplicantDeclined.CssClass = submission.ApplicantDeclined.GetValueOrDefault(false) ? "checkbox-checked" : "checkbox-unchecked";

                    pnlSupportingMaterialsOneReceived.CssClass = submission.SupportingMaterialsOneReceived.GetValueOrDefault(false) ? "checkbox-checked" : "checkbox-unchecked";
                    pnlSupportingMaterialsTwoReceived.CssClass = submission.SupportingMaterialsTwoReceived.GetValueOrDefault(false) ? "checkbox-checked" : "checkbox-unchecked";
                    pnlSupportingMaterialsThreeReceived.CssClass = submission.SupportingMaterialsThreeReceived.GetValueOrDefault(false) ? "checkbox-checked" : "checkbox-unchecked";
                    ltrSupportingMaterialsOneType.Text = submission.SupportingMaterialsOneType;
                    ltrSupportingMaterialsTwoType.Text = submission.SupportingMaterialsTwoType;
                    ltrSupportingMaterialsThreeType.Text = submission.SupportingMaterialsThreeType;

                    pnlLetterOneReceived.CssClass = submission.LetterOfRecommendationOneReceived.GetValueOrDefault(false) ? "checkbox-checked" : "checkbox-unchecked";
                    pnlLetterTwoReceived.CssClass = submission.LetterOfRecommendationTwoReceived.GetValueOrDefault(false) ? "checkbox-checked" : "checkbox-unchecked";
                    pnlLetterThreeReceived.CssClass = submission.LetterOfRecommendationThreeReceived.GetValueOrDefault(false) ? "checkbox-checked" : "checkbox-unchecked";

                    pnlPaymentReceived.CssClass = submission.PaymentReceived.GetValueOrDefault(false) ? "checkbox-checked" : "checkbox-unchecked";
                    ltrPaymentType.Text = submission.PaymentType;

                    pnlReceiptSent.CssClass = submission.ReceiptSent.GetValueOrDefault(false) ? "checkbox-checked" : "checkbox-unchecked";

                    ltrNotes.Text = submission.Notes;
                }
            }

            foreach (IFormObject formObject in form.FormObjects)
            {
                // ObjectType picks the control; for example, "ParagraphText" loads
                // ParagraphTextView.ascx. That control must derive from FormObjectViewBase and
                // implement IFormObjectView.
                FormObjectViewBase ucView = (FormObjectViewBase)LoadControl(string.Format("~/Forms/Partials/{0}View.ascx", formObject.ObjectType));
                ucView.Mode = FormObjectMode.View;
                ((IFormObjectView)ucView).SetFormObject(formObject);
                // Each view receives only the values whose ObjectId equals this object's Id.
                ucView.SubmittedValues = submission.SubmittedValues.FindAll(x => x.ObjectId == formObject.Id);

                // Mode, view model and values are all set before adding, because a control added
                // during Init catches up on Init at once, and ParagraphTextView's OnInit reads all
                // three.
                phFormObjects.Controls.Add(ucView);
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            // Uses the submission loaded in OnInit; for example, Id 15 gives
            // ~/Registrations/Edit.aspx?submissionId=15.
            hlEdit.NavigateUrl = string.Format("~/Registrations/Edit.aspx?submissionId={0}", submission.Id);
        }

        #endregion
    }
}
