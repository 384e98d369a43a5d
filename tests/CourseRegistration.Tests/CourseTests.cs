/*
 * Drives the course pages of a running site through a WebSession and checks the results both in
 * the returned HTML and in the database, read back through the Db helpers. Each test names its
 * data with Db.UniqueName, so courses saved by other tests or runs cannot satisfy or break its
 * Contains checks. SignedIn gives a signed-in session without posting credentials, because in
 * Development a visit to Login.aspx signs in and moves to the course list. Tests then move through
 * the pages with Get, Click and PostBack and read Path and Html after each call.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using CourseRegistration.Models;
using Xunit;

namespace CourseRegistration.Tests
{
    /// <summary>
    /// Tagged for the Development environment because SignedIn needs the site to sign in on a bare
    /// visit to Login.aspx. A test run can select these tests by this trait.
    /// </summary>
    [Trait("Environment", "Development")]
    public class CourseTests
    {
        /// <summary>
        /// No login or password is posted. The GET alone signs the session in, and the session
        /// keeps that login for every later request it makes.
        /// </summary>
        private static WebSession SignedIn()
        {
            WebSession session = new WebSession();
            session.Get("/Login.aspx");
            return session;
        }

        [Fact]
        public void ListShowsCoursesByTheirRegistrationWindow()
        {
            // Unique names stop other courses in the shared database from matching Contains or
            // DoesNotContain.
            string active = Db.UniqueName("Active");
            string inactive = Db.UniqueName("Inactive");
            // The active course's window runs from yesterday to tomorrow. The inactive course's
            // window opens tomorrow, so it has not started when the page is requested.
            Db.NewCourse(active, DateTime.Now.AddDays(-1), DateTime.Now.AddDays(1));
            Db.NewCourse(inactive, DateTime.Now.AddDays(1), DateTime.Now.AddDays(2));
            WebSession session = SignedIn();

            // A filter that is not known lists the active courses.
            session.Get("/Courses/List.aspx?filter=bogus");
            // The list falls back to the Active filter. The selected tab marker shows which filter
            // was applied, not only which courses appear.
            Assert.Contains(active, session.Html);
            Assert.DoesNotContain(inactive, session.Html);
            Assert.Contains("class=\"selected\">Active", session.Html);

            session.Get("/Courses/List.aspx?filter=Inactive");
            Assert.DoesNotContain(active, session.Html);
            Assert.Contains(inactive, session.Html);
            Assert.Contains("class=\"selected\">Inactive", session.Html);

            // ALL lists both courses, so each name is checked inside its own name-active or
            // name-inactive cell. The pattern allows whitespace and the link's attributes between
            // the cell and the name.
            session.Get("/Courses/List.aspx?filter=ALL");
            Assert.Matches("name-active\">\\s*<a[^>]*>" + active, session.Html);
            Assert.Matches("name-inactive\">\\s*<a[^>]*>" + inactive, session.Html);
        }

        [Fact]
        public void AddCourseWithDatesAndBannerThenEditIt()
        {
            string name = Db.UniqueName("Course");
            DateTime today = DateTime.Today;
            WebSession session = SignedIn();
            session.Get("/Courses/List.aspx");
            // The add link must open Edit.aspx with no courseId, which is a new course.
            session.Click("lbAddCourse");
            Assert.Equal("/Courses/Edit.aspx", session.Path);

            // The test checks only that the saved banner file holds exactly these bytes
            // afterwards.
            byte[] banner = { 0xFF, 0xD8, 0xFF, 0xE0, 1, 2, 3 };
            // Dates are posted as MM/dd/yyyy, with separate hour and AM/PM drop-downs. A checked
            // box posts "on". The upload uses an upper-case extension, and the saved name must
            // come back in lower case.
            session.PostBack(new Dictionary<string, string>
            {
                { "tbName", name }, { "tbDateAndTime", "Mondays at noon" },
                { "tbRegistrationStartDate", today.AddDays(-1).ToString("MM/dd/yyyy") }, { "ddlRegistrationStartHour", "12" }, { "ddlRegistrationStartPeriod", "AM" },
                { "tbRegistrationEndDate", today.AddDays(1).ToString("MM/dd/yyyy") }, { "ddlRegistrationEndHour", "12" }, { "ddlRegistrationEndPeriod", "PM" },
                { "tbDescription", "About the course" }, { "cbUsesVoucher", "on" }, { "ddlSubmitterAction", "Apply" },
                { "ddlAdminEmail", "courses@medcenter.example" }, { "btnSave", "Save" }
            }, "fuBannerImage", "Banner.JPG", banner);
            // A successful save returns to the course list.
            Assert.Equal("/Courses/List.aspx", session.Path);

            Course course = Db.FindCourse(name);
            // 12 AM is hour 0 and 12 PM is hour 12.
            Assert.Equal(today.AddDays(-1), course.RegistrationStartDate);
            Assert.Equal(today.AddDays(1).AddHours(12), course.RegistrationEndDate);
            Assert.True(course.UsesVoucher);
            Assert.Equal("Apply", course.SubmitterAction);
            Assert.Equal("courses@medcenter.example", course.AdminEmail);
            // Saving a new course from the page also creates its registration form.
            Assert.NotNull(course.RegistrationForm.Id);
            // The stored banner name is the course id plus the lower-cased extension, whatever the
            // file was called. For example, course 42 gets 42.jpg.
            Assert.Equal(course.Id + ".jpg", course.BannerImage);
            Assert.Equal(banner, File.ReadAllBytes(Path.Combine(Db.SiteFolder, "Content/Banners", course.BannerImage)));

            session.Get("/Courses/Edit.aspx?courseId=" + course.Id);
            Assert.Contains("value=\"" + name + "\"", session.Html);
            // Only the end period was PM, so this selected option must belong to the end time.
            Assert.Matches("<option selected=\"selected\" value=\"PM\">", session.Html);
            // The end period stays PM, so hour 03 means 15:00 and the end becomes tomorrow plus 15
            // hours. The start must come back unchanged.
            session.PostBack(new Dictionary<string, string> { { "tbName", name + " edited" }, { "ddlRegistrationEndHour", "03" }, { "btnSave", "Save" } });

            course = Db.FindCourse(name + " edited");
            Assert.Equal(today.AddDays(1).AddHours(15), course.RegistrationEndDate);
            Assert.Equal(today.AddDays(-1), course.RegistrationStartDate);
        }

        [Fact]
        public void PreviewingANewCourseTwiceSavesOneCourseAndOpensItsListing()
        {
            string name = Db.UniqueName("Preview");
            WebSession session = SignedIn();
            // Without a courseId the page starts a new course.
            session.Get("/Courses/Edit.aspx");
            string[] opened = new string[2];
            // Preview is posted twice from the same page. The first post must save the course, and
            // the second must reuse it instead of inserting another.
            for (int i = 0; i < 2; i++)
            {
                session.PostBack(new Dictionary<string, string> { { "tbName", name }, { "ddlAdminEmail", "courses@medcenter.example" }, { "btnPreview", "Preview" } });
                // Takes the courseId from the script that opens the listing in a new window. If
                // there is no match the value is an empty string, which fails the checks below.
                opened[i] = Regex.Match(session.Html, "window.open\\('/Courses/Listing.aspx\\?courseId=(\\d+)'").Groups[1].Value;
            }

            Course course = Db.FindCourse(name);
            Assert.Equal(course.Id.ToString(), opened[0]);
            Assert.Equal(opened[0], opened[1]);
            // Counting every course with this name proves that only one row was saved.
            Assert.Equal(1, Db.Run(command => Course.FetchAll(command)).FindAll(x => x.Name == name).Count);
        }

        [Fact]
        public void DuplicateCopiesTheCourseItsBannerAndItsForm()
        {
            string name = Db.UniqueName("Original");
            Course course = Db.NewCourse(name, DateTime.Now.AddDays(-1), DateTime.Now.AddDays(1));
            // Writes the banner file straight into the site's banner folder, named after the
            // course id as the site names uploaded banners.
            File.WriteAllBytes(Path.Combine(Db.SiteFolder, "Content/Banners", course.Id + ".png"), new byte[] { 7, 8, 9 });
            // One SqlCommand serves several saves, so its parameters are cleared before the next
            // model saves with it.
            Db.Run(command =>
            {
                course.BannerImage = course.Id + ".png";
                course.Save(command);
                command.Parameters.Clear();
                // One text block gives the form content that the duplicate must carry over.
                SingleLineTextObject block = new SingleLineTextObject
                {
                    FormId = course.RegistrationForm.Id, ObjectType = "SingleLineText", Name = "first-name", Position = 1,
                    Properties = new SingleLineTextObjectProperties { LabelText = "First Name", LabelFormatting = new FormObjectLabelFormatting(), Width = 200 },
                    Fields = new List<TextBoxField> { new TextBoxField { Id = 1, FieldType = "TextBox", Properties = new TextBoxFieldProperties { Width = 200 } } }
                };
                block.Save(command);
                return 0;
            });

            WebSession session = SignedIn();
            session.Get("/Courses/List.aspx");
            // Posts the Duplicate button of this course's row. The key is looked up from the page
            // through session.Name using the course name.
            session.PostBack(new Dictionary<string, string> { { session.Name("btnDuplicate", name), "Duplicate" } });

            // The copy is named after the original with the " ### Duplicate ###" suffix.
            Course copy = Db.FindCourse(name + " ### Duplicate ###");
            Assert.Contains(copy.Name, session.Html);
            // The banner is copied to a new file named after the copy's id, keeping the extension
            // and the bytes.
            Assert.Equal(copy.Id + ".png", copy.BannerImage);
            Assert.Equal(new byte[] { 7, 8, 9 }, File.ReadAllBytes(Path.Combine(Db.SiteFolder, "Content/Banners", copy.BannerImage)));
            Form form = Db.Run(command => Form.FetchById(command, copy.RegistrationForm.Id.Value));
            // The copy has its own form, which holds one block of the same type and label. That
            // block's field points to the new form.
            Assert.NotEqual(course.RegistrationForm.Id, form.Id);
            SingleLineTextObject copied = Assert.IsType<SingleLineTextObject>(Assert.Single(form.FormObjects));
            Assert.Equal("First Name", copied.Properties.LabelText);
            Assert.Equal(form.Id, copied.Fields[0].FormId);
        }

        [Fact]
        public void DeleteRemovesTheCourseItsFormAndItsSubmissions()
        {
            string name = Db.UniqueName("Doomed");
            Course course = Db.NewCourse(name, DateTime.Now.AddDays(-1), DateTime.Now.AddDays(1));
            // A submission on the course's form lets the test check that deleting the course also
            // removes the form and the form's submissions.
            int submissionId = Db.Run(command =>
            {
                Submission submission = new Submission { FormId = course.RegistrationForm.Id };
                submission.Save(command);
                return submission.Id.Value;
            });

            WebSession session = SignedIn();
            session.Get("/Courses/List.aspx");
            session.PostBack(new Dictionary<string, string> { { session.Name("btnDelete", name), "Delete" } });

            Assert.DoesNotContain(name, session.Html);
            // Each lookup returns null once its row is gone.
            Assert.Null(Db.FindCourse(name));
            Assert.Null(Db.Run(command => Form.FetchById(command, course.RegistrationForm.Id.Value)));
            Assert.Null(Db.Run(command => Submission.FetchById(command, submissionId)));
        }
    }
}
