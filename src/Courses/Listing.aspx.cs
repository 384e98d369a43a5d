/*
 * Shows one course's public page. OnPreInit reads the course id from the query string into
 * courseId, OnInit loads the matching Course from the database into course, and OnLoad fills the
 * banner, text and registration window into the controls on the first request only. SubmitHandler
 * later reads course to redirect to the submission page for the course's form. ASP.NET runs
 * PreInit, then Init, then Load, so each step sees the previous step's field. The course is loaded
 * again on every postback, which is what keeps it available to SubmitHandler.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using CourseRegistration.Helpers;
using System.Data.SqlClient;
using CourseRegistration.Models;

namespace CourseRegistration.Courses
{
    public class Listing : System.Web.UI.Page
    {
        /// <summary>
        /// Stays null when the query string has no courseId; OnInit then skips the database and
        /// OnLoad leaves every control unfilled.
        /// </summary>
        private int? courseId = null;
        /// <summary>
        /// Set in OnInit on every request, including postbacks; stays null when there is no id or
        /// FetchById finds no row.
        /// </summary>
        private Course course = null;

        protected Image imgBanner;
        protected Literal ltrName;
        protected Literal ltrDateAndTime;
        protected Literal ltrDescription;
        protected Literal ltrRegistrationDates;
        protected Button btnSubmit;
        
        protected override void OnPreInit(EventArgs e)
        {
            // Fetch course from the external course id
            if (!string.IsNullOrEmpty(Request.QueryString["courseId"]))
            {
                courseId = ValueHelper.ToNullableInt(Request.QueryString["courseId"]);
            }
        }


        protected override void OnInit(EventArgs e)
        {
            // Fetch Course
            if (this.courseId.HasValue)
            {
                // The connection is opened and disposed within this block, so course holds only
                // plain values once it ends.
                using (var connection = new SqlConnection(DbHelper.ConnectionString()))
                {
                    connection.Open();
                    using (var cmd = new SqlCommand(string.Empty, connection))
                    {
                        this.course = Course.FetchById(cmd, this.courseId.Value);
                        // FetchById adds its @id parameter to this command, and this call removes
                        // it again.
                        cmd.Parameters.Clear();
                    }
                }
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            // Controls are filled only on the first GET; on postback they keep their values
            // through view state.
            if (!this.Page.IsPostBack)
            {
                if (this.course != null)
                {
                    // Banner
                    if (!string.IsNullOrEmpty(this.course.BannerImage))
                    {
                        // A course with no banner image, including one whose column was NULL and
                        // so was read as an empty string, falls back to the default banner.
                        this.imgBanner.ImageUrl = FileHelper.GetBannerUrl(this.course.BannerImage);
                    }
                    else
                    {
                        this.imgBanner.ImageUrl = FileHelper.GetBannerUrl("default.jpg");
                    }

                    // Name
                    this.ltrName.Text = this.course.Name;

                    // Date And Time
                    this.ltrDateAndTime.Text = this.course.DateAndTime;

                    // Description
                    this.ltrDescription.Text = this.course.Description;

                    // Registration Dates
                    if (this.course.RegistrationStartDate != null && this.course.RegistrationEndDate != null)
                    {
                        // The "MM/dd/yyyy htt" format prints month/day/year and a 12-hour hour
                        // with AM/PM but no minutes. With SubmitterAction "Apply", the text begins
                        // "Applications accepted from".
                        this.ltrRegistrationDates.Text = string.Format("{0} accepted from {1} to {2}.",
                            this.course.SubmitterActionPluralNoun,
                            (this.course.RegistrationStartDate.Value.ToString("MM/dd/yyyy htt")),
                            (this.course.RegistrationEndDate.Value.ToString("MM/dd/yyyy htt")));
                    }

                    // Hide Submit Button if Registration is closed
                    var now = DateTime.Now;
                    this.btnSubmit.Text = this.course.SubmitterAction;
                    // Comparisons with a null DateTime? are false, so a missing bound never hides
                    // the button. With only an end date set, just the end check can hide it.
                    if (now < this.course.RegistrationStartDate || now > this.course.RegistrationEndDate)
                    {
                        this.btnSubmit.Visible = false;
                    }
                }
            }
        }

        protected void SubmitHandler(object sender, EventArgs e)
        {
            // This relies on course having been reloaded in OnInit during the postback;
            // RegistrationForm carries only its Id.
            this.Response.Redirect(string.Format("~/Submit.aspx?formId={0}", this.course.RegistrationForm.Id));
        }
    }
}
