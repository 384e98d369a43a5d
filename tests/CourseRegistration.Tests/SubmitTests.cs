/*
 * Exercises the public registration flow end to end against the running site through WebSession,
 * then checks what the page shows, what was stored and what mail was logged. Each test builds its
 * own uniquely named course, so the tests do not share data. The two private helpers supply a
 * course with its nine-block form and a standard set of answers. The last theory calls the admin
 * notice builder directly by reflection, with no web request.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using CourseRegistration.Models;
using Xunit;

namespace CourseRegistration.Tests
{
    [Trait("Environment", "Development")]
    public class SubmitTests
    {
        /// <summary>
        /// What the SMTP server on 127.0.0.1:25 printed so far, with quoted-printable line breaks
        /// joined.
        /// </summary>
        public static string ReceivedMail()
        {
            // FileShare.ReadWrite lets the log be opened while the mail server still holds it open
            // for writing.
            using (FileStream log = new FileStream(Path.Combine(Db.SiteFolder, "../.run/smtp.log"), FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                // Soft line breaks are removed before the escapes are replaced, so text wrapped by
                // the encoder reads as one line when the assertions search it.
                return new StreamReader(log).ReadToEnd().Replace("=\r\n", "").Replace("=\n", "").Replace("=3D", "=").Replace("=22", "\"");
            }
        }

        /// <summary>
        /// The session visits the login page first so the form builder runs with its cookie. The
        /// course opens yesterday and closes tomorrow, so registration is open during the test.
        /// </summary>
        private static Course NineBlockCourse(bool usesVoucher, out WebSession session)
        {
            session = new WebSession();
            session.Get("/Login.aspx");
            Course course = Db.NewCourse(Db.UniqueName("Public"), DateTime.Now.AddDays(-1), DateTime.Now.AddDays(1));
            Db.Run(command =>
            {
                course.UsesVoucher = usesVoucher;
                course.ConfirmationMessage = "See you there.";
                course.Save(command);
                return 0;
            });
            Db.BuildNineBlockForm(session, course);
            return course;
        }

        /// <summary>
        /// Keys are control IDs, which PostBack resolves to full posted names. Passing an empty
        /// first name makes PostBack leave Field1 out entirely.
        /// </summary>
        private static Dictionary<string, string> Answers(string firstName)
        {
            return new Dictionary<string, string>
            {
                { "Field1", firstName }, { "Field2", "ada@example.com" }, { "Field3", "Vegetarian, please." }, { "Field5", "on" }, { "Field6", "8" },
                { "Field11", "Charles" }, { "Field12", "45" }, { "Field13", "Mary" }, { "btnSubmit", "Register" }
            };
        }

        [Fact]
        public void RegistrationStoresTheAnswersAndTheFileAndSendsBothEmails()
        {
            WebSession session;
            Course course = NineBlockCourse(false, out session);
            session.Get("/Courses/Listing.aspx?courseId=" + course.Id);
            Assert.Contains("Registrations accepted from", session.Html);
            session.PostBack(new Dictionary<string, string> { { "btnSubmit", "Register" } });
            Assert.Equal("/Submit.aspx?formId=" + course.RegistrationForm.Id, session.Path);

            // The log only grows, so its current length marks where this test's mail begins; the
            // Substring call below reads only what came after it.
            int mailBefore = ReceivedMail().Length;
            byte[] resume = { 37, 80, 68, 70, 1, 2 };
            session.PostBack(Answers("Ada"), "Field15", "Resume.PDF", resume);
            Assert.Contains("See you there.", session.Html);
            // After a successful submit, no control name ending in Field2 is left on the page.
            Assert.DoesNotContain("$Field2\"", session.Html);

            Submission submission = Db.Run(command => Submission.FetchAllForForm(command, course.RegistrationForm.Id.Value)).Single();
            Func<int, SubmittedValue> value = fieldId => submission.SubmittedValues.Single(x => x.FieldId == fieldId);
            Assert.Equal("Ada", value(1).StringValue);
            Assert.Equal("ada@example.com", value(2).StringValue);
            Assert.Equal("Vegetarian, please.", value(3).StringValue);
            Assert.True(value(5).BoolValue);
            // The box is posted as "on", yet the stored text is the label shown on the form.
            Assert.Equal("Afternoon", value(5).StringValue);
            Assert.DoesNotContain(submission.SubmittedValues, x => x.FieldId == 4);
            Assert.Equal(8, value(6).IntValue);
            Assert.Equal("Vegetarian", value(6).StringValue);
            // Field 14 is never posted and must be stored as an empty string, which is mapped to
            // null here. A null StringValue would throw at Length instead.
            Assert.Equal(new[] { "Charles", "45", "Mary", null }, new[] { 11, 12, 13, 14 }.Select(x => value(x).StringValue.Length == 0 ? null : value(x).StringValue));
            // The stored file name is the submission id, "-15" and a lower-cased extension; for
            // submission 42 and "Resume.PDF" it is "42-15.pdf".
            string attachment = submission.Id + "-15.pdf";
            Assert.Equal(attachment, value(15).StringValue);
            Assert.Equal(resume, File.ReadAllBytes(Path.Combine(Db.SiteFolder, "Content/Attachments", attachment)));

            string mail = ReceivedMail().Substring(mailBefore);
            Assert.Contains("To: ada@example.com", mail);
            Assert.Contains("Your registration for \"" + course.Name + "\" has been submitted successfully.", mail);
            Assert.Contains("To: registrations@medcenter.example", mail);
            Assert.Contains("An registration for \"" + course.Name + "\" has been submitted by Ada (ada@example.com).", mail);
        }

        [Fact]
        public void VoucherShowsTheMarkedBlocksWithTheAnswers()
        {
            WebSession session;
            Course course = NineBlockCourse(true, out session);
            session.Get("/Submit.aspx?formId=" + course.RegistrationForm.Id);
            session.PostBack(Answers("Grace"));

            Assert.Contains("See you there.", session.Html);
            // First Name, Comments, Sessions and the predefined text are marked Show On Voucher.
            Assert.Matches("First Name<span class=\"required-indicator\">\\*</span></div>\\s*<div class=\"field\"><div style=\"width:200px;\">\\s*Grace", session.Html);
            Assert.Contains("Vegetarian, please.", session.Html);
            Assert.Contains("Bring \"your\" badge.", session.Html);
            // With no text inputs and no Register button, the voucher is a read-only view.
            Assert.DoesNotContain(">E-mail Address<", session.Html);
            Assert.DoesNotContain("type=\"text\"", session.Html);
            Assert.DoesNotContain("value=\"Register\"", session.Html);
        }

        [Fact]
        public void EmptyRequiredBlockShowsTheValidationMessage()
        {
            WebSession session;
            Course course = NineBlockCourse(false, out session);
            session.Get("/Submit.aspx?formId=" + course.RegistrationForm.Id);
            session.PostBack(Answers(""));

            Assert.Contains("validation-error", session.Html);
            Assert.Contains("object-box-invalid", session.Html);
            Assert.DoesNotContain("See you there.", session.Html);
            Assert.Contains("value=\"Register\"", session.Html);
        }

        [Fact]
        public void ListingHidesTheButtonOutsideTheRegistrationWindow()
        {
            // The window opens three days ahead at 9:00 and closes five days ahead at 17:00, so
            // the page is viewed before it opens.
            Course course = Db.NewCourse(Db.UniqueName("Later"), DateTime.Today.AddDays(3).AddHours(9), DateTime.Today.AddDays(5).AddHours(17));
            // The action word "Nominate" becomes "Nominations" in the listing text below.
            Db.Run(command => { course.SubmitterAction = "Nominate"; course.Save(command); return 0; });
            WebSession session = new WebSession();
            session.Get("/Courses/Listing.aspx?courseId=" + course.Id);

            Assert.Contains(course.Name, session.Html);
            // The hours print as "9AM" and "5PM", with no minutes.
            Assert.Contains("Nominations accepted from " + DateTime.Today.AddDays(3).ToString("MM/dd/yyyy") + " 9AM to " + DateTime.Today.AddDays(5).ToString("MM/dd/yyyy") + " 5PM.", session.Html);
            Assert.Contains("/Content/Banners/default.jpg", session.Html);
            Assert.DoesNotContain("btnSubmit", session.Html);
        }

        [Theory]
        [InlineData("Ada", "Lovelace", "ada@example.com", "An application for \"Analysis\" has been submitted by Ada Lovelace (ada@example.com).")]
        [InlineData("", "", "", "An application for \"Analysis\" has been submitted.")]
        public void AdminNoticeNamesTheRegistrantWhenKnown(string firstName, string lastName, string email, string expected)
        {
            // The method is private, so it is found with the NonPublic and Instance flags. Its
            // arguments are passed in the order course, first name, last name and email.
            MethodInfo build = typeof(Submit).GetMethod("BuildAdminNotificationBody", BindingFlags.NonPublic | BindingFlags.Instance);
            Course course = new Course { Name = "Analysis", SubmitterAction = "Apply" };
            Assert.Equal(expected, build.Invoke(new Submit(), new object[] { course, firstName, lastName, email }));
        }
    }
}
