/*
 * Shows the course list for logged-in users, filtered by a status chosen through the query string.
 * OnInit sends visitors without a login session to the login page and reads the filter. OnLoad
 * renders the filter links with the current choice marked, then binds the repeater through
 * PopulateCourseList. CourseItemDataBound fills in each row. The duplicate and delete handlers
 * change the database and then call PopulateCourseList again, so the page shows the result. Each
 * database task opens its own connection and reuses one SqlCommand, clearing its parameters
 * between calls.
 */
namespace CourseRegistration.Courses
{
	using System;
	using CourseRegistration.Helpers;
	using CourseRegistration.Models;
	using System.Collections.Generic;
	using System.Data.SqlClient;
	using System.Web.UI;
	using System.Web.UI.WebControls;

	public class List : System.Web.UI.Page
	{
		protected Literal ltrFilters;
		protected LinkButton lbAddCourse;
		protected Repeater rptCourses;

		/// <summary>
		/// Active is the default. It is kept when the filter parameter is missing or empty, and it
		/// is chosen for any value other than "all" or "inactive".
		/// </summary>
		private CourseStatus courseStatusFilter = CourseStatus.Active;
		/// <summary>
		/// Read once per request, so every row is compared against the same instant.
		/// </summary>
		private DateTime now = DateTime.Now;

		protected override void OnInit(EventArgs e)
		{
			if (Session["login"] == null)
			{
				// Response.Redirect with only a URL ends the response, so the rest of the page
				// does not run without a login session.
				Response.Redirect("~/Login.aspx");
			}

			// The comparison ignores case, so "?filter=ALL" selects All, while "?filter=archived"
			// falls through to Active.
			if (!string.IsNullOrEmpty(Request.QueryString["filter"]))
			{
				if (Request.QueryString["filter"].ToLower() == "all")
				{
					this.courseStatusFilter = CourseStatus.All;
				}
				else if (Request.QueryString["filter"].ToLower() == "inactive")
				{
					this.courseStatusFilter = CourseStatus.Inactive;
				}
				else
				{
					this.courseStatusFilter = CourseStatus.Active;
				}
			}
		}

		protected override void OnLoad(EventArgs e)
		{
			// The placeholders {0}, {1} and {2} take the CSS class of the Active, Inactive and All
			// links, in that order. Each branch below marks exactly one of them "selected".
			string filterLinkMarkup = "<a href=\"List.aspx?filter=active\" class=\"{0}\">Active</a><a href=\"List.aspx?filter=inactive\" class=\"{1}\">Inactive</a><a href=\"List.aspx?filter=all\" class=\"{2}\">All</a>";
			if (this.courseStatusFilter == CourseStatus.All)
			{
				filterLinkMarkup = string.Format(filterLinkMarkup, "unselected", "unselected", "selected");
			}
			else if (this.courseStatusFilter == CourseStatus.Inactive)
			{
				filterLinkMarkup = string.Format(filterLinkMarkup, "unselected", "selected", "unselected");
			}
			else
			{
				filterLinkMarkup = string.Format(filterLinkMarkup, "selected", "unselected", "unselected");
			}
			this.ltrFilters.Text = filterLinkMarkup;

			// OnLoad runs before postback event handlers, so after a duplicate or delete the
			// handler binds the list again to show the changed data.
			this.PopulateCourseList();
		}

		private void PopulateCourseList()
		{
			List<Course> courses = new List<Course>();
			using (SqlConnection conn = new SqlConnection(DbHelper.ConnectionString()))
			{
				conn.Open();
				// The command starts with empty text and is handed to a Course fetch method
				// together with its open connection. Which method is used follows the filter.
				using (SqlCommand cmd = new SqlCommand(string.Empty, conn))
				{
					if (this.courseStatusFilter == CourseStatus.All)
					{
						courses = Course.FetchAll(cmd);
					}
					else if (this.courseStatusFilter == CourseStatus.Inactive)
					{
						courses = Course.FetchInactive(cmd);
					}
					else
					{
						courses = Course.FetchActive(cmd);
					}
				}
			}

			// When nothing matches, the repeater is bound to an empty list.
			this.rptCourses.DataSource = courses;
			this.rptCourses.DataBind();
		}

		protected void AddCourseHandler(object sender, EventArgs e)
		{
			Response.Redirect("~/Courses/Edit.aspx");
		}

		/// <summary>
		/// Runs for each bound repeater item, whose DataItem is a Course from PopulateCourseList.
		/// It fills that item's controls, which are found by ID.
		/// </summary>
		protected void CourseItemDataBound(object sender, RepeaterItemEventArgs e)
		{
			Course course = (Course)e.Item.DataItem;

			Panel pnlCourseName = (Panel)e.Item.FindControl("pnlCourseName");
			// The name is styled inactive when the current time is before the registration start
			// or after the registration end. Both bounds count as open: a course whose start is
			// exactly now is shown active.
			if (now < course.RegistrationStartDate || now > course.RegistrationEndDate)
			{
				pnlCourseName.CssClass = "name name-inactive";
			}
			else
			{
				pnlCourseName.CssClass = "name name-active";
			}

			HyperLink hlCourseName = (HyperLink)e.Item.FindControl("hlCourseName");
			hlCourseName.Text = course.Name;
			// All row links are built from PageHelper.WebRoot, so they resolve under the site root
			// and not relative to this page.
			hlCourseName.NavigateUrl = PageHelper.WebRoot(this) + "/Courses/Listing.aspx?courseId=" + course.Id.Value.ToString();

			Literal ltrDateAndTime = (Literal)e.Item.FindControl("ltrDateAndTime");
			ltrDateAndTime.Text = course.DateAndTime;

			HyperLink hlCourse = (HyperLink)e.Item.FindControl("hlCourse");
			hlCourse.Text = "Edit Course";
			hlCourse.NavigateUrl = PageHelper.WebRoot(this) + "/Courses/Edit.aspx?courseId=" + course.Id;

			HyperLink hlForm = (HyperLink)e.Item.FindControl("hlForm");
			hlForm.Text = "Edit Form";
			hlForm.NavigateUrl = PageHelper.WebRoot(this) + "/Forms/Build.aspx?formId=" + course.RegistrationForm.Id;

			HyperLink hlRegistrations = (HyperLink)e.Item.FindControl("hlRegistrations");
			hlRegistrations.Text = "Registrations";
			hlRegistrations.NavigateUrl = PageHelper.WebRoot(this) + "/Registrations/List.aspx?formId=" + course.RegistrationForm.Id;

			Button btnDuplicate = (Button)e.Item.FindControl("btnDuplicate");
			// Both buttons carry the course id as text. The duplicate and delete handlers parse it
			// back with ValueHelper.ToNullableInt.
			btnDuplicate.CommandArgument = course.Id.Value.ToString();

			Button btnDelete = (Button)e.Item.FindControl("btnDelete");
			btnDelete.CommandArgument = course.Id.Value.ToString();
		}

		/// <summary>
		/// Loads the course and its registration form, then saves a copy of the course with " ###
		/// Duplicate ###" added to the name. It copies the banner, creates a new form for the copy,
		/// and re-saves every form object under that new form.
		/// </summary>
		protected void DuplicateCourseHandler(object sender, CommandEventArgs e)
		{
			int? courseId = ValueHelper.ToNullableInt(e.CommandArgument.ToString());
			Course course = null;
			Form form = null;

			using (SqlConnection conn = new SqlConnection(DbHelper.ConnectionString()))
			{
				conn.Open();
				using (SqlCommand cmd = new SqlCommand(string.Empty, conn))
				{
					course = Course.FetchById(cmd, courseId.Value);
					cmd.Parameters.Clear();
          form = Models.Form.FetchById(cmd, course.RegistrationForm.Id.Value);
					cmd.Parameters.Clear();

          Course duplicateCourse = new Course();
          duplicateCourse.Name = string.Format("{0} ### Duplicate ###", course.Name);
          duplicateCourse.DateAndTime = course.DateAndTime;
          duplicateCourse.Description = course.Description;
          duplicateCourse.ConfirmationMessage = course.ConfirmationMessage;
          duplicateCourse.RegistrationStartDate = course.RegistrationStartDate;
          duplicateCourse.RegistrationEndDate = course.RegistrationEndDate;
          duplicateCourse.BannerImage = course.BannerImage;
          duplicateCourse.UsesVoucher = course.UsesVoucher;
          duplicateCourse.SubmitterAction = course.SubmitterAction;
          duplicateCourse.AdminEmail = course.AdminEmail;
          // The copy is saved before anything else, because the banner copy and the new form both
          // use duplicateCourse.Id, which is read right after this save.
          duplicateCourse.Save(cmd);
          cmd.Parameters.Clear();

          if (!string.IsNullOrEmpty(course.BannerImage))
          {
            // Runs only when the source course has a banner. The file is duplicated for the new
            // course id, and the course is saved a second time to store the value FileHelper
            // returns.
            duplicateCourse.BannerImage = FileHelper.DuplicateBanner(duplicateCourse.Id.Value, course.BannerImage);
            duplicateCourse.Save(cmd);
            cmd.Parameters.Clear();
          }

          Form duplicateForm = new Form();
					duplicateForm.CourseId = duplicateCourse.Id;
          duplicateForm.LastFormScopeUniqueId = form.LastFormScopeUniqueId;
					duplicateForm.Save(cmd);
					cmd.Parameters.Clear();

					foreach (IFormObject formObject in form.FormObjects)
					{
						// Each object loaded from the source form is changed in memory: its Id is
						// cleared and its FormId is pointed at the new form before Save. This way
						// the records are written for duplicateForm.
						formObject.Id = null;
						formObject.FormId = duplicateForm.Id;
						formObject.Save(cmd);
						cmd.Parameters.Clear();
					}
				}
			}

			this.PopulateCourseList();
		}

		/// <summary>
		/// Removes the course's dependent records first: all submissions for its form, then the
		/// form, and finally the course itself. All of these use one connection.
		/// </summary>
		protected void DeleteCourseHandler(object sender, CommandEventArgs e)
		{
			int? courseId = ValueHelper.ToNullableInt(e.CommandArgument.ToString());
			Course course = null;
			Form form = null;

			using (SqlConnection conn = new SqlConnection(DbHelper.ConnectionString()))
			{
				conn.Open();
				using (SqlCommand cmd = new SqlCommand(string.Empty, conn))
				{
					course = Course.FetchById(cmd, courseId.Value);
					cmd.Parameters.Clear();
					form = Models.Form.FetchById(cmd, course.RegistrationForm.Id.Value);
					cmd.Parameters.Clear();

					Submission.DeleteAllForForm(cmd, form.Id.Value);
					cmd.Parameters.Clear();
					form.Delete(cmd);
					cmd.Parameters.Clear();
					course.Delete(cmd);
					cmd.Parameters.Clear();
				}
			}

			this.PopulateCourseList();
		}
	}
}
