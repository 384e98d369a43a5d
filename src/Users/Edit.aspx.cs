/*
 * Lets a logged-in user create or edit a user record. OnPreInit reads userId from the query
 * string, and on first load an existing user's values fill the text boxes. The save handler
 * fetches the user again or creates one, copies the box values, saves and redirects to the list.
 * Without userId, every save inserts a new user.
 */
using System;
using System.Data.SqlClient;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using CourseRegistration.Models;
using CourseRegistration.Helpers;

namespace CourseRegistration.Users
{
	public class Edit : System.Web.UI.Page
	{
		protected TextBox tbFirstName;
		protected TextBox tbLastName;
		protected TextBox tbLogin;
		protected Button btnSave;

		private Nullable<int> userId = null;
		private User user = null;

		protected override void OnPreInit(EventArgs e)
		{
			if (!string.IsNullOrEmpty(Request.QueryString["userId"]))
			{
				userId = ValueHelper.ToNullableInt(Request.QueryString["userId"]);
			}
		}
		
		protected override void OnInit(EventArgs e)
		{
			if (Session["login"] == null)
			{
				Response.Redirect("~/Login.aspx");
			}
		}
		
		protected override void OnLoad(EventArgs e)
		{
			// Filling the boxes only on the first request keeps posted edits from being
			// overwritten by database values before SaveUserHandler runs.
			if (!Page.IsPostBack)
			{
				if (userId.HasValue)
				{
					using (var connection = new SqlConnection(DbHelper.ConnectionString()))
					{
						connection.Open();
						using (var command = new SqlCommand(string.Empty, connection))
						{
							user = Models.User.FetchById(command, userId.Value);
							command.Parameters.Clear();
							if (user != null)
							{
								tbFirstName.Text = user.FirstName;
								tbLastName.Text = user.LastName;
								tbLogin.Text = user.Login;
							}
						}
					}
				}
			}
		}

		protected void SaveUserHandler(object sender, EventArgs e)
		{
			using (var connection = new SqlConnection(DbHelper.ConnectionString()))
			{
				connection.Open();
				using (var command = new SqlCommand(string.Empty, connection))
				{
					if (userId.HasValue)
					{
						// The user is fetched again because page fields do not survive between
						// requests; the one loaded in OnLoad exists only on the first request.
						user = Models.User.FetchById(command, userId.Value);
						command.Parameters.Clear();
					}
					else
					{
						user = new User();
					}
					user.FirstName = tbFirstName.Text;
					user.LastName = tbLastName.Text;
					user.Login = tbLogin.Text;
					user.Save(command);
					command.Parameters.Clear();
				}
			}
			Response.Redirect("~/Users/List.aspx");
		}
	}
}
