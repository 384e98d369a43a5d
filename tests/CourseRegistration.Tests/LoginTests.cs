/*
 * Checks sign-in through Login.aspx in two setups, chosen by trait: in Development a plain visit
 * signs in, while in Testing the posted login and password decide the outcome. Each test uses a
 * fresh WebSession. SignIn loads the page and then posts the two fields and the sign-in button,
 * and the tests read the resulting path and panels.
 */
using System.Collections.Generic;
using Xunit;

namespace CourseRegistration.Tests
{
    public class LoginTests
    {
        [Fact]
        [Trait("Environment", "Development")]
        public void DevelopmentSignsInAsTheAutoLoginUser()
        {
            WebSession session = new WebSession();
            session.Get("/Login.aspx");
            // A plain GET lands on the course list, so the visit itself signed the session in.
            Assert.Equal("/Courses/List.aspx", session.Path);

            // The session holds the login, so a staff page opens without going to Login.aspx.
            session.Get("/Users/List.aspx");
            Assert.Equal("/Users/List.aspx", session.Path);
        }

        private static WebSession SignIn(string login, string password)
        {
            WebSession session = new WebSession();
            session.Get("/Login.aspx");
            session.PostBack(new Dictionary<string, string> { { "tbLogin", login }, { "tbPassword", password }, { "btnLogin", "Sign In" } });
            return session;
        }

        [Fact]
        [Trait("Environment", "Testing")]
        public void ValidPasswordSignsInThroughTheAuthenticationService()
        {
            WebSession session = SignIn("admin", "admin-password");
            Assert.Equal("/Courses/List.aspx", session.Path);
            session.Get("/Users/List.aspx");
            Assert.Equal("/Users/List.aspx", session.Path);
        }

        [Fact]
        [Trait("Environment", "Testing")]
        public void EmptyPasswordShowsTheRequiredFieldError()
        {
            WebSession session = SignIn("admin", "");
            // An empty password keeps the login page and shows only the required-field panel, not
            // the login-error panel.
            Assert.Equal("/Login.aspx", session.Path);
            Assert.Contains("pnlRequiredFieldError", session.Html);
            Assert.DoesNotContain("pnlLoginError", session.Html);
        }

        [Theory]
        [Trait("Environment", "Testing")]
        [InlineData("admin", "wrong-password")]
        [InlineData("nobody", "admin-password")]
        public void RefusedPasswordOrUnknownLoginShowsTheLoginError(string login, string password)
        {
            WebSession session = SignIn(login, password);
            Assert.Equal("/Login.aspx", session.Path);
            Assert.Contains("pnlLoginError", session.Html);
        }
    }
}
