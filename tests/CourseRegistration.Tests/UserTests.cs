/*
 * Drives the user administration pages through one WebSession. The test adds a user, checks the
 * list and the stored record, edits only the first name, and then deletes the user from the list
 * row. Each step depends on the state left by the one before it.
 */
using System.Collections.Generic;
using CourseRegistration.Models;
using Xunit;

namespace CourseRegistration.Tests
{
    [Trait("Environment", "Development")]
    public class UserTests
    {
        [Fact]
        public void AddEditAndDeleteAUser()
        {
            // The login is unique per run, with spaces removed. The upper-cased copy used as last
            // name makes this user's list row text distinct from every other row.
            string login = Db.UniqueName("login").Replace(" ", "");
            string lastName = login.ToUpper();
            WebSession session = new WebSession();
            session.Get("/Login.aspx");
            session.Get("/Users/List.aspx");
            session.Click("lbAddUser");
            Assert.Equal("/Users/Edit.aspx", session.Path);
            // The ampersand in the first name checks that the list HTML-encodes it as "&amp;".
            session.PostBack(new Dictionary<string, string> { { "tbFirstName", "Ada & Bo" }, { "tbLastName", lastName }, { "tbLogin", login }, { "btnSave", "Save" } });
            Assert.Equal("/Users/List.aspx", session.Path);
            User user = Db.Run(command => User.FetchByLogin(command, login));
            Assert.Contains(lastName + ", Ada &amp; Bo", session.Html);

            session.Get("/Users/Edit.aspx?userId=" + user.Id);
            Assert.Contains("value=\"" + login + "\"", session.Html);
            // Only the first name is given; PostBack keeps the page's other values, so the login
            // must stay unchanged.
            session.PostBack(new Dictionary<string, string> { { "tbFirstName", "Augusta" }, { "btnSave", "Save" } });
            Assert.Equal("Augusta", Db.Run(command => User.FetchById(command, user.Id.Value)).FirstName);
            Assert.Equal(login, Db.Run(command => User.FetchById(command, user.Id.Value)).Login);

            // The text after which to search picks the delete button that follows this user's row,
            // not the first one on the page.
            session.PostBack(new Dictionary<string, string> { { session.Name("btnDelete", lastName + ", Augusta"), "Delete" } });
            Assert.DoesNotContain(lastName + ", Augusta", session.Html);
            Assert.Null(Db.Run(command => User.FetchById(command, user.Id.Value)));
        }
    }
}
