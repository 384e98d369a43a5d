/*
 * Lets a logged-in user create or edit a course. The course id comes from the query string, or
 * after a first save from hfCourseId, so later saves in the same page session update that row
 * instead of inserting another. On first load the admin-email list is filled from configuration
 * and the stored course is copied into the controls. On save the controls are copied back into a
 * Course, which is saved, saved again with any uploaded banner, and given a new Form row when the
 * course is new. Registration times move between 24-hour DateTime values and a date box, a 12-hour
 * drop-down and an AM/PM drop-down.
 */
using System;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;
using CourseRegistration.Models;
using System.Web.UI.HtmlControls;
using CourseRegistration.Helpers;
using System.Data.SqlClient;
using System.Configuration;
namespace CourseRegistration.Courses
{
    public partial class Edit : System.Web.UI.Page
    {
        /// <summary>
        /// Null means a new course. It is set from the query string in OnPreInit, or from
        /// hfCourseId during a save on postback.
        /// </summary>
        private int? courseId = null;

        protected override void OnPreInit(EventArgs e)
        {
            if (!String.IsNullOrEmpty(Request.QueryString["courseId"]))
            {
                // An empty or missing query value leaves courseId null, so the page treats the
                // request as a new course.
                courseId = ValueHelper.ToNullableInt(Request.QueryString["courseId"]);
            }
        }

        protected override void OnInit(EventArgs e)
        {
            if (Session["login"] == null)
            {
                // Response.Redirect with only a URL ends the current response, so the rest of the
                // page does not run for a request without a login.
                Response.Redirect("~/Login.aspx");
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                // The list is bound only on the first request; on postback its items come back
                // from view state. Each comma-separated entry in the setting becomes one item.
                ddlAdminEmail.DataSource = ConfigurationManager.AppSettings["SenderEmailAddresses"].Split(',');
                ddlAdminEmail.DataBind();

                // Runs after the bind, so setting ddlAdminEmail.SelectedValue can find the
                // configured addresses among the items.
                LoadCourse();
            }
        }

        protected void PreviewCourseHandler(Object sender, EventArgs e)
        {
            // Saves first so the preview shows the current edits. A new course keeps its id in
            // hfCourseId, so a second click updates it and the launcher opens its listing.
            SaveCourse();
            // Reached only after SaveCourse returns, so the launcher always follows a completed
            // save.
            phPreviewLauncher.Visible = true;
        }

        protected void SaveCourseHandler(Object sender, EventArgs e)
        {
            SaveCourse();
            // Save returns to the course list, while preview stays on this page.
            Response.Redirect("~/Courses/List.aspx");
        }

        private void LoadCourse()
        {
            // With no id, or when FetchById returns null, the controls keep their empty defaults
            // for a new course.
            if (courseId.HasValue)
            {
                using (SqlConnection connection = new SqlConnection(DbHelper.ConnectionString()))
                {
                    connection.Open();
                    // The command starts with no text; each model call sets its own CommandText
                    // and parameters on this shared command.
                    using (SqlCommand command = new SqlCommand(String.Empty, connection))
                    {
                        Course course = Course.FetchById(command, courseId.Value);
                        if (course != null)
                        {
                            hfCourseId.Value = course.Id.Value.ToString();
                            tbName.Text = course.Name;
                            tbDateAndTime.Text = course.DateAndTime;
                            tbDescription.Text = course.Description;
                            PopulateDateTimeControls(course);
                            tbConfirmationMessage.Text = course.ConfirmationMessage;
                            cbUsesVoucher.Checked = course.UsesVoucher;
                            ddlSubmitterAction.SelectedValue = course.SubmitterAction;
                            // Lowercased to match the item values bound from configuration. A null
                            // address selects the empty value instead.
                            ddlAdminEmail.SelectedValue = course.AdminEmail != null ? course.AdminEmail.ToLower() : String.Empty;
                        }
                    }
                }
            }
        }

        private void SaveCourse()
        {
            using (SqlConnection connection = new SqlConnection(DbHelper.ConnectionString()))
            {
                connection.Open();
                using (SqlCommand command = new SqlCommand(String.Empty, connection))
                {
                    Course course = null;
                    Form form = null;
                    // The result is written back to courseId, so the branch below and any later
                    // call in this request use the same id.
                    courseId = courseId ?? ValueHelper.ToNullableInt(hfCourseId.Value);
                    if (courseId.HasValue)
                    {
                        course = Course.FetchById(command, courseId.Value);
                        // The same command is reused, so parameters are cleared after each model
                        // call to give the next one an empty list.
                        command.Parameters.Clear();
                    }
                    else
                    {
                        course = new Course();
                        // A Form is created only for a new course. A non-null form below marks
                        // that case.
                        form = new Form();
                    }
                    
                    course.Name = tbName.Text;
                    course.DateAndTime = tbDateAndTime.Text;
                    course.Description = tbDescription.Text;
                    ParseDateTimeControls(course);
                    course.ConfirmationMessage = tbConfirmationMessage.Text;
                    course.UsesVoucher = cbUsesVoucher.Checked;
                    course.SubmitterAction = ddlSubmitterAction.SelectedValue;
                    course.AdminEmail = ddlAdminEmail.SelectedValue;
                    // For a new course this first save assigns course.Id, which the banner file
                    // and the Form row both need.
                    course.Save(command);
                    command.Parameters.Clear();
                    hfCourseId.Value = course.Id.Value.ToString();

                    if (fuBannerImage.HasFile)
                    {
                        // The banner is stored only after the course has an id, because SaveBanner
                        // takes that id. The course is then saved again to record the returned
                        // value.
                        course.BannerImage = FileHelper.SaveBanner(course.Id.Value, fuBannerImage.FileName, fuBannerImage.FileContent);
                        course.Save(command);
                        command.Parameters.Clear();
                    }

                    if (form != null)
                    {
                        form.CourseId = course.Id;
                        // A new form's scope counter starts at zero. The form builder later stores
                        // whatever value the client posts back.
                        form.LastFormScopeUniqueId = 0;
                        form.Save(command);
                        command.Parameters.Clear();
                    }
                }
            }
        }

        protected void PopulateDateTimeControls(Course course)
        {
            if (course.RegistrationStartDate.HasValue)
            {
                // "hh" is a two-digit 12-hour hour and "tt" is the AM/PM designator: 14:00 gives
                // "02" and "PM". Minutes are not shown, and ParseDateTimeControls rebuilds the
                // time on the hour.
                tbRegistrationStartDate.Text = course.RegistrationStartDate.Value.ToString("MM/dd/yyyy");
                ddlRegistrationStartHour.SelectedValue = course.RegistrationStartDate.Value.ToString("hh");
                ddlRegistrationStartPeriod.SelectedValue = course.RegistrationStartDate.Value.ToString("tt");
            }

            if (course.RegistrationEndDate.HasValue)
            {
                tbRegistrationEndDate.Text = course.RegistrationEndDate.Value.ToString("MM/dd/yyyy");
                ddlRegistrationEndHour.SelectedValue = course.RegistrationEndDate.Value.ToString("hh");
                ddlRegistrationEndPeriod.SelectedValue = course.RegistrationEndDate.Value.ToString("tt");
            }
        }

        protected void ParseDateTimeControls(Course course)
        {
            // When the helper returns null, RegistrationStartDate is left at its current value
            // rather than cleared.
            DateTime? registrationStartDate = ValueHelper.ToNullableDateTime(tbRegistrationStartDate.Text);
            if (registrationStartDate.HasValue)
            {
                int hour = Convert.ToInt32(ddlRegistrationStartHour.SelectedValue);
                // Converts 12-hour to 24-hour: 3 PM becomes 15, 12 PM stays 12, 12 AM becomes 0
                // and 9 AM stays 9.
                if (ddlRegistrationStartPeriod.SelectedValue == "PM" && hour != 12)
                    hour += 12;
                else if (ddlRegistrationStartPeriod.SelectedValue == "AM" && hour == 12)
                    hour = 0;

                // Only the date part of the parsed text is kept. The hour comes from the
                // drop-downs, and minutes and seconds are zero.
                course.RegistrationStartDate = new DateTime(
                    registrationStartDate.Value.Year, registrationStartDate.Value.Month, registrationStartDate.Value.Day,
                    hour, 0, 0);
            }

            DateTime? registrationEndDate = ValueHelper.ToNullableDateTime(tbRegistrationEndDate.Text);
            if (registrationEndDate.HasValue)
            {
                // Same 12-to-24-hour conversion as for the start: 12 AM becomes 0 and 12 PM stays
                // 12.
                int hour = Convert.ToInt32(ddlRegistrationEndHour.SelectedValue);
                if (ddlRegistrationEndPeriod.SelectedValue == "PM" && hour != 12)
                    hour += 12;
                else if (ddlRegistrationEndPeriod.SelectedValue == "AM" && hour == 12)
                    hour = 0;

                course.RegistrationEndDate = new DateTime(
                    registrationEndDate.Value.Year, registrationEndDate.Value.Month, registrationEndDate.Value.Day,
                    hour, 0, 0);
            }
        }
    }
}
