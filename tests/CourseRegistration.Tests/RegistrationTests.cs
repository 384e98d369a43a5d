/*
 * Covers the registration pages (list, view, edit, print and export) and the e-mail service, using
 * submissions on the nine-block form. xUnit builds a new instance for each test, so the
 * constructor gives every test its own signed-in session and a fresh course whose form is built
 * from NineBlocks.json. Register saves a completed submission with answers to seven of the blocks,
 * each keyed by field id and by the saved block id at that index. The tests then read how the
 * pages show, change or export that submission.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using CourseRegistration.Models;
using Newtonsoft.Json.Linq;
using Xunit;

namespace CourseRegistration.Tests
{
    [Trait("Environment", "Development")]
    public class RegistrationTests
    {
        private readonly WebSession session = new WebSession();
        /// <summary>
        /// Set in the constructor. It holds the saved block ids that Register needs.
        /// </summary>
        private readonly Form form;

        public RegistrationTests()
        {
            session.Get("/Login.aspx");
            // Building the form needs the signed-in session, so signing in comes first.
            form = Db.BuildNineBlockForm(session, Db.NewCourse(Db.UniqueName("Reviewed"), null, null));
        }

        /// <summary>
        /// A registration to the nine-block form, as Submit.aspx stores one.
        /// </summary>
        private Submission Register(string firstName, string email)
        {
            // Turns a block index (0 is the first block) into that block's saved id.
            Func<int, int?> objectOf = index => form.FormObjects[index].Id;
            Submission submission = new Submission { FormId = form.Id, ApplicationComplete = true, PaymentType = "Check", Notes = "Paid at the door" };
            // Field ids 1, 2, 3, 5, 6, 11, 12 and 15 must match the fields in NineBlocks.json. Of
            // the checkboxes, only field 5 is answered.
            submission.SubmittedValues.Add(new SubmittedValue { FieldId = 1, ObjectId = objectOf(0), StringValue = firstName });
            submission.SubmittedValues.Add(new SubmittedValue { FieldId = 2, ObjectId = objectOf(1), StringValue = email });
            submission.SubmittedValues.Add(new SubmittedValue { FieldId = 3, ObjectId = objectOf(2), StringValue = "Window seat" });
            submission.SubmittedValues.Add(new SubmittedValue { FieldId = 5, ObjectId = objectOf(3), BoolValue = true, StringValue = "Afternoon" });
            // The drop-down answer stores choice id 8 and that choice's title.
            submission.SubmittedValues.Add(new SubmittedValue { FieldId = 6, ObjectId = objectOf(4), IntValue = 8, StringValue = "Vegetarian" });
            // Only the table's first row is answered. Its second row stays empty, which the export
            // test shows as blank cells.
            submission.SubmittedValues.Add(new SubmittedValue { FieldId = 11, ObjectId = objectOf(5), StringValue = "Charles" });
            submission.SubmittedValues.Add(new SubmittedValue { FieldId = 12, ObjectId = objectOf(5), StringValue = "45" });
            // The upload answer is a file name, which the view links under /Content/Attachments.
            submission.SubmittedValues.Add(new SubmittedValue { FieldId = 15, ObjectId = objectOf(6), StringValue = "9-15.pdf" });
            Db.Run(command => { submission.Save(command); return 0; });
            return submission;
        }

        [Fact]
        public void ListShowsNamesFourAnswerColumnsAndStatus()
        {
            Submission submission = Register("Ada", "ada@example.com");
            session.Get("/Registrations/List.aspx?formId=" + form.Id);

            // Cuts out only this submission's row. The lazy .*? with Singleline stops at the first
            // closing tag after the row starts.
            string row = Regex.Match(session.Html, "<tr data-id=\"" + submission.Id + "\".*?</tr>", RegexOptions.Singleline).Value;
            Assert.Contains("data-first-name=\"Ada\"", row);
            Assert.Contains("data-email-address=\"ada@example.com\"", row);
            // The name column is the selection checkbox followed by the first name.
            Assert.Matches("<input [^>]*name=\"select-" + submission.Id + "\"[^>]*>Ada", row);
            // First Name is the name column; the answer columns stop at four.
            Assert.Equal(new[] { "E-mail Address", "Comments", "Morning", "Afternoon" },
                Regex.Matches(session.Html, "<th class=\"sortable\"><span>([^<]*)<span class=\"sort-icon\"").Cast<Match>().Select(x => x.Groups[1].Value));
            Assert.Contains("<span>Window seat</span>", row);
            Assert.Contains("<span>Afternoon</span>", row);
            // The meal answer falls beyond the shown columns, so it must not appear in the row.
            Assert.DoesNotContain("Vegetarian", row);
            Assert.Contains("checkbox-checked", row);
            Assert.Contains("<span>Check</span>", row);
            Assert.Contains("<span>Paid at the door</span>", row);
            // The form has an e-mail block, and the page flags this in a hidden field.
            Assert.Matches("<input[^>]*hfFormHasEmailAddressObject\"[^>]*value=\"true\"", session.Html);
        }

        [Theory]
        [InlineData(new[] { "First Name", "Last Name" }, "Lovelace, Ada")]
        [InlineData(new[] { "Full Name" }, "Ada Lovelace")]
        public void NameColumnIsLastCommaFirstOrTheFullName(string[] labels, string expected)
        {
            Course course = Db.NewCourse(Db.UniqueName("Names"), null, null);
            // With two labels the answers are a first and a last name; with one label the answer
            // is the full name.
            string[] answers = labels.Length == 2 ? new[] { "Ada", "Lovelace" } : new[] { "Ada Lovelace" };
            Submission submission = new Submission { FormId = course.RegistrationForm.Id };
            Db.Run(command =>
            {
                // Each block is saved before its answer so the answer can carry the block's id.
                // Field ids 1 and 2 follow the positions.
                for (int i = 0; i < labels.Length; i++)
                {
                    SingleLineTextObject block = new SingleLineTextObject
                    {
                        FormId = course.RegistrationForm.Id, ObjectType = "SingleLineText", Position = i + 1,
                        Properties = new SingleLineTextObjectProperties { LabelText = labels[i], LabelFormatting = new FormObjectLabelFormatting() },
                        Fields = new List<TextBoxField> { new TextBoxField { Id = i + 1, Properties = new TextBoxFieldProperties() } }
                    };
                    block.Save(command);
                    command.Parameters.Clear();
                    submission.SubmittedValues.Add(new SubmittedValue { FieldId = i + 1, ObjectId = block.Id, StringValue = answers[i] });
                }
                submission.Save(command);
                return 0;
            });

            session.Get("/Registrations/List.aspx?formId=" + course.RegistrationForm.Id);
            // With First Name and Last Name blocks the name reads last, a comma, then first. With
            // a single block it is the full answer as typed.
            Assert.Matches("name=\"select-" + submission.Id + "\"[^>]*>" + expected + "</input>", session.Html);
        }

        [Fact]
        public void DeleteRemovesTheRegistration()
        {
            Submission submission = Register("Doomed", "doomed@example.com");
            session.Get("/Registrations/List.aspx?formId=" + form.Id);
            // hfDeleteId tells the page which registration the Delete button removes.
            session.PostBack(new Dictionary<string, string> { { "hfDeleteId", submission.Id.ToString() }, { "btnDelete", "Delete" } });

            Assert.DoesNotContain("data-id=\"" + submission.Id + "\"", session.Html);
            Assert.Null(Db.Run(command => Submission.FetchById(command, submission.Id.Value)));
        }

        [Fact]
        public void ViewShowsTheAnswersAndTheStatus()
        {
            Submission submission = Register("Grace", "grace@example.com");
            session.Get("/Registrations/View.aspx?submissionId=" + submission.Id);

            Assert.Contains("href=\"Edit.aspx?submissionId=" + submission.Id + "\"", session.Html);
            // ApplicationComplete was saved as true and ApplicantAccepted was left unset, which
            // gives one checked and one unchecked status box.
            Assert.Matches("pnlApplicationComplete\" class=\"checkbox-checked\"", session.Html);
            Assert.Matches("pnlApplicantAccepted\" class=\"checkbox-unchecked\"", session.Html);
            Assert.Contains("Paid at the door", session.Html);
            // The first-name answer appears inside a block 200px wide.
            Assert.Matches("<div style=\"width:200px;\">\\s*Grace", session.Html);
            Assert.Contains("Vegetarian", session.Html);
            Assert.Contains("href=\"/Content/Attachments/9-15.pdf\"", session.Html);
        }

        [Fact]
        public void EditSavesTheStatusAndAnAnswer()
        {
            Submission submission = Register("Edith", "edith@example.com");
            session.Get("/Registrations/Edit.aspx?submissionId=" + submission.Id);
            session.PostBack(new Dictionary<string, string>
            {
                { "cbApplicationComplete", "" }, { "cbApplicantAccepted", "on" }, { "ddlPaymentType", "Credit Card" }, { "tbNotes", "Called back" },
                { "Field3", "Aisle seat" }, { "btnSave", "Save" }
            });
            // Saving returns to the registration list for this form.
            Assert.Equal("/Registrations/List.aspx?formId=" + form.Id, session.Path);

            Submission saved = Db.Run(command => Submission.FetchById(command, submission.Id.Value));
            Assert.False(saved.ApplicationComplete);
            Assert.True(saved.ApplicantAccepted);
            Assert.Equal("Credit Card", saved.PaymentType);
            Assert.Equal("Called back", saved.Notes);
            Func<int, SubmittedValue> value = fieldId => saved.SubmittedValues.Single(x => x.FieldId == fieldId);
            Assert.Equal("Aisle seat", value(3).StringValue);
            // Answers that were not posted keep their stored values.
            Assert.Equal("Edith", value(1).StringValue);
            Assert.Equal(8, value(6).IntValue);
            Assert.Equal("9-15.pdf", value(15).StringValue);
        }

        [Fact]
        public void PrintShowsEachCheckedRegistration()
        {
            Submission first = Register("Ada", "ada@example.com");
            Submission second = Register("Grace", "grace@example.com");
            session.Get("/Registrations/Print.aspx?submissionIds=" + first.Id + "," + second.Id);

            // The first registration and the ones after it use different field-list classes, and
            // the first id's registration comes first.
            Assert.Contains("field-list field-list-first", session.Html);
            Assert.Contains("field-list field-list-n", session.Html);
            Assert.True(session.Html.IndexOf("Ada", StringComparison.Ordinal) < session.Html.IndexOf("Grace", StringComparison.Ordinal));
        }

        [Fact]
        public void ExportWritesTheCheckedRegistrationsAsAnExcelTable()
        {
            Submission submission = Register("Ada", "ada@example.com");
            session.Get("/Registrations/Export.aspx?submissionIds=" + submission.Id);

            // The response has an Excel content type, but its body is an HTML table, which is
            // parsed here with regexes.
            Assert.Equal("application/vnd.ms-excel", session.ContentType);
            string[] headers = Regex.Matches(session.Html, "<th>([^<]*)</th>").Cast<Match>().Select(x => x.Groups[1].Value).ToArray();
            // Date comes first, then one header per answer field in block order. The table expands
            // to "Row n: column" for each cell, and the status columns follow, ending with Notes.
            Assert.Equal(new[] { "Date", "First Name", "E-mail Address", "Comments", "Morning", "Afternoon", "Meal", "Row 1: Name", "Row 1: Age", "Row 2: Name", "Row 2: Age", "Resume", "Application Complete" }, headers.Take(13));
            Assert.Equal("Notes", headers.Last());
            string[] cells = Regex.Matches(session.Html, "<td>(.*?)</td>", RegexOptions.Singleline).Cast<Match>().Select(x => x.Groups[1].Value).ToArray();
            Assert.Equal(DateTime.Today.ToString("MM/dd/yyyy"), cells[0]);
            // The unanswered checkbox exports as No and the checked one as Yes. The two empty
            // strings are the table's unanswered second row.
            Assert.Equal(new[] { "Ada", "ada@example.com", "Window seat", "No", "Yes", "Vegetarian", "Charles", "45", "", "" }, cells.Skip(1).Take(10));
            Assert.Contains("/Content/Attachments/9-15.pdf", cells[11]);
            Assert.Equal("Yes", cells[12]);
            // The single data row has one cell for every header.
            Assert.Equal(headers.Length, cells.Length);

            // An id of 0 still returns the Excel table with its headers ending in Notes.
            session.Get("/Registrations/Export.aspx?submissionIds=0");
            Assert.Equal("application/vnd.ms-excel", session.ContentType);
            Assert.Equal("Notes", Regex.Matches(session.Html, "<th>([^<]*)</th>").Cast<Match>().Last().Groups[1].Value);
        }

        [Fact]
        public void SendEmailSendsToGoodAddressesAndNamesTheInvalidOnes()
        {
            string subject = Db.UniqueName("News");
            // Posts one valid and one invalid address. The valid address is sent to, and the
            // answer is a warning whose message ends by naming the invalid address.
            session.Post("/Services/SendEmail.aspx", new Dictionary<string, string>
            {
                { "toAddresses", "good@example.com,not an address" }, { "fromAddress", "courses@medcenter.example" }, { "subject", subject }, { "body", "See you soon." }
            });
            JObject answer = JObject.Parse(session.Html);
            Assert.Equal("warning", (string)answer["status"]);
            Assert.EndsWith(": not an address", (string)answer["message"]);

            // ReceivedMail returns the captured mail as text. It must hold the message to the good
            // address and a copy to the from address that says whom it was sent to.
            string mail = SubmitTests.ReceivedMail();
            // The pattern may span lines but may not cross an END MESSAGE marker, so the subject
            // and the body must belong to the same message.
            Assert.Matches("To: good@example.com\\s+Subject: " + subject + "((?!END MESSAGE)[\\s\\S])*See you soon\\.", mail);
            Assert.Matches("To: courses@medcenter.example\\s+Subject: " + subject + "((?!END MESSAGE)[\\s\\S])*The following message was sent to good@example.com", mail);
        }

        [Fact]
        public void SendEmailWithoutALoginAnswersTheError()
        {
            // This fresh session never visited Login.aspx, so the service sees no login and
            // answers with status error.
            WebSession anonymous = new WebSession();
            anonymous.Post("/Services/SendEmail.aspx", new Dictionary<string, string> { { "toAddresses", "good@example.com" }, { "fromAddress", "courses@medcenter.example" } });
            Assert.Equal("error", (string)JObject.Parse(anonymous.Html)["status"]);
        }
    }
}
