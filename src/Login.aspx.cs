/*
 * Login page that sends users who already have a session login straight to the course list. In the
 * Development runtime environment it signs in the configured auto-login user on every request
 * without showing the form. Otherwise the submitted login must exist in the database and also pass
 * a remote web-service check before its text is stored in Session["login"], which other pages test
 * to decide access.
 */
using CourseRegistration.Helpers;
using CourseRegistration.Models;
using Microsoft.Web.Services3.Design;
using System;
using System.Data.SqlClient;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace CourseRegistration
{
    public class Login : Page
    {
        protected Panel pnlRequiredFieldError;
        protected Panel pnlLoginError;
        protected TextBox tbLogin;
        protected TextBox tbPassword;
        protected Button btnLogin;

        protected override void OnInit(EventArgs e)
        {
            if (Session["login"] != null)
            {
                // Response.Redirect ends the response here, so the rest of OnInit does not run for
                // a signed-in user.
                Response.Redirect("~/Courses/List.aspx");
            }

            // This branch runs on postbacks too, so in Development the form's submit handler is
            // never reached.
            if (EnvironmentHelper.CurrentRuntimeEnvironment() == RuntimeEnvironment.Development)
            {
                using (SqlConnection connection = new SqlConnection(DbHelper.ConnectionString()))
                {
                    connection.Open();

                    using (SqlCommand command = new SqlCommand(string.Empty, connection))
                    {
                        User user = CourseRegistration.Models.User.FetchById(command, EnvironmentHelper.AutoLoginUserId());
                        command.Parameters.Clear();

                        Session["login"] = user.Login;
                        Response.Redirect("~/Courses/List.aspx");
                    }
                }
            }
        }

        protected void LoginHandler(object sender, EventArgs e)
        {
            // Both error panels are hidden first so that only the result of this attempt is shown.
            this.pnlRequiredFieldError.Visible = false;
            this.pnlLoginError.Visible = false;

            if (!string.IsNullOrEmpty(this.tbLogin.Text) && !string.IsNullOrEmpty(this.tbPassword.Text))
            {
                using (SqlConnection connection = new SqlConnection(DbHelper.ConnectionString()))
                {
                    connection.Open();

                    using (SqlCommand command = new SqlCommand(string.Empty, connection))
                    {
                        User user = CourseRegistration.Models.User.FetchByLogin(command, this.tbLogin.Text);
                        command.Parameters.Clear();

                        // An unknown login and a failed remote check show the same error panel,
                        // and the remote service is only called for logins that exist locally.
                        if (user != null)
                        {
                            if (AuthenticateUser(this.tbLogin.Text, this.tbPassword.Text))
                            {
                                // The session stores the login as typed, not the database record's
                                // Login value that the Development path uses.
                                Session["login"] = this.tbLogin.Text;
                                Response.Redirect("~/Courses/List.aspx");
                            }
                            else
                            {
                                this.pnlLoginError.Visible = true;
                            }
                        }
                        else
                        {
                            this.pnlLoginError.Visible = true;
                        }
                    }
                }
            }
            else
            {
                this.pnlRequiredFieldError.Visible = true;
            }
        }

        /// <summary>
        /// Sends the domain-qualified login and password to the authentication web service under a
        /// username-over-transport policy; a false reply and any exception both return false.
        /// </summary>
        private static bool AuthenticateUser(string login, string password)
        {
            AuthenticationService service = new AuthenticationService();

            UsernameTokenProvider tokenProvider = new UsernameTokenProvider("exampledomain\\" + login, password);

            UsernameOverTransportAssertion assertion = new UsernameOverTransportAssertion();
            assertion.UsernameTokenProvider = tokenProvider;
            assertion.ServiceActor = "http://security.example/security/webservicesecurity";

            service.SetPolicy(new Policy(new PolicyAssertion[] { assertion }));

            try
            {
                if (service.Authenticate("APPLICATION_ID_PLACEHOLDER"))
                {
                    return true;
                }

                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
