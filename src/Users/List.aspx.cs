/*
 * Signed-in page that lists every user in a repeater, with edit links and delete buttons. The list
 * is loaded from the database in OnLoad on every request. The delete handler reloads it afterwards
 * because button events run after Load, so the first binding would still include the deleted user.
 */
using CourseRegistration.Helpers;
using CourseRegistration.Models;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace CourseRegistration.Users
{
    public class List : Page
    {
        protected LinkButton lbAddUser;
        protected Repeater rptUsers;

        protected override void OnInit(EventArgs e)
        {
            // Visitors without Session["login"] are sent to the login page before any data is
            // read.
            if (Session["login"] == null)
            {
                Response.Redirect("~/Login.aspx");
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            PopulateUserList();
        }

        private void PopulateUserList()
        {
            List<User> users = new List<User>();

            using (SqlConnection connection = new SqlConnection(DbHelper.ConnectionString()))
            {
                connection.Open();

                using (SqlCommand command = new SqlCommand(string.Empty, connection))
                {
                    users = CourseRegistration.Models.User.FetchAll(command);
                }
            }

            this.rptUsers.DataSource = users;
            this.rptUsers.DataBind();
        }

        protected void AddUserHandler(object sender, EventArgs e)
        {
            Response.Redirect("~/Users/Edit.aspx");
        }

        protected void DeleteUserHandler(object sender, CommandEventArgs e)
        {
            // If parsing the command argument gives no value, nothing is deleted, but the list is
            // still rebound.
            int? userId = ValueHelper.ToNullableInt(e.CommandArgument.ToString());

            if (userId.HasValue)
            {
                using (SqlConnection connection = new SqlConnection(DbHelper.ConnectionString()))
                {
                    connection.Open();

                    using (SqlCommand command = new SqlCommand(string.Empty, connection))
                    {
                        User user = CourseRegistration.Models.User.FetchById(command, userId.Value);
                        command.Parameters.Clear();

                        user.Delete(command);
                        command.Parameters.Clear();
                    }
                }
            }

            PopulateUserList();
        }

        protected void UserItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            User user = (User)e.Item.DataItem;

            Literal ltrDisplayName = (Literal)e.Item.FindControl("ltrDisplayName");
            // Shown as last name, comma, first name, and HTML-encoded because a Literal writes its
            // text unescaped.
            ltrDisplayName.Text = HttpUtility.HtmlEncode(string.Format("{0}, {1}", user.LastName, user.FirstName));

            HyperLink hlEdit = (HyperLink)e.Item.FindControl("hlEdit");
            hlEdit.Text = "Edit";
            // Each edit link passes the user's Id as the userId query value.
            hlEdit.NavigateUrl = PageHelper.WebRoot(this) + "/Users/Edit.aspx?userId=" + user.Id;

            Button btnDelete = (Button)e.Item.FindControl("btnDelete");
            // The delete button carries the user's Id, which DeleteUserHandler parses back to find
            // the user.
            btnDelete.CommandArgument = user.Id.Value.ToString();
        }
    }
}
