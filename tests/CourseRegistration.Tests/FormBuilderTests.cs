/*
 * Checks the form builder end to end: block JSON is posted through the hidden fields of
 * Forms/Build.aspx, the saved form is read back through the models, and the JSON the page writes
 * into its hidden field is read again. Most tests start from NineBlocks.json, whose nine blocks,
 * one of each type in Types order, are saved through Db.BuildNineBlockForm. Other tests post
 * single blocks straight to the render pages over HTTP, parse block JSON with FormObjectHelper,
 * and rewrite stored answers with Form.UpdateSubmissionData after the blocks have changed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using CourseRegistration.Helpers;
using CourseRegistration.Models;
using Newtonsoft.Json.Linq;
using Xunit;

namespace CourseRegistration.Tests
{
    /// <summary>
    /// Tagged for Development because these tests sign in just by visiting Login.aspx.
    /// </summary>
    [Trait("Environment", "Development")]
    public class FormBuilderTests
    {
        /// <summary>
        /// The expected block types in position order 1 to 9, as NineBlocks.json lists them.
        /// </summary>
        private static readonly string[] Types = { "SingleLineText", "EmailAddress", "ParagraphText", "Checkboxes", "DropDown", "Table", "FileUpload", "PredefinedText", "LineBreak" };

        private static JArray HiddenBlocks(WebSession session)
        {
            // Takes the value attribute of the hfFormObjectsJson input. The page HTML-encodes the
            // JSON, so the value is decoded before parsing. If the input is missing, the empty
            // string makes Parse throw.
            string value = Regex.Match(session.Html, "<input[^>]*hfFormObjectsJson\"[^>]*value=\"([^\"]*)\"").Groups[1].Value;
            return JArray.Parse(WebUtility.HtmlDecode(value));
        }

        [Fact]
        public void SavedBlocksOfEveryTypeReadBackInTheBuilder()
        {
            WebSession session = new WebSession();
            session.Get("/Login.aspx");
            Course course = Db.NewCourse(Db.UniqueName("Builder"), null, null);
            Form form = Db.BuildNineBlockForm(session, course);
            // Saving the form returns to the course list.
            Assert.Equal("/Courses/List.aspx", session.Path);

            Assert.Equal(Types, form.FormObjects.Select(x => x.ObjectType));
            Assert.Equal(Enumerable.Range(1, 9), form.FormObjects.Select(x => x.Position));
            // The posted value 15 is stored unchanged.
            Assert.Equal(15, form.LastFormScopeUniqueId);
            // Spot checks that braces, quotes and HTML in the text survive the save.
            Assert.Equal("Sessions {pick any}", ((CheckboxesObject)form.FormObjects[3]).Properties.LabelText);
            Assert.Equal("<p>Bring \"your\" badge.</p>", ((PredefinedTextObject)form.FormObjects[7]).Properties.BodyText);
            // The table's fourth field points back to the table's own saved id.
            Assert.Equal(form.FormObjects[5].Id, ((TableObject)form.FormObjects[5]).Fields[3].ObjectId);

            session.Get("/Forms/Build.aspx?formId=" + form.Id);
            JArray blocks = HiddenBlocks(session);
            Assert.Equal(Types, blocks.Select(x => (string)x["objectType"]));
            // The page carries each saved block id, in position order.
            Assert.Equal(form.FormObjects.Select(x => x.Id), blocks.Select(x => (int?)x["id"]));
            Assert.Contains("value=\"15\"", Regex.Match(session.Html, "<input[^>]*hfLastFormScopeUniqueId[^>]*>").Value);
        }

        [Fact]
        public void RemovedBlockIsDeletedOnSave()
        {
            WebSession session = new WebSession();
            session.Get("/Login.aspx");
            Form form = Db.BuildNineBlockForm(session, Db.NewCourse(Db.UniqueName("Remove"), null, null));

            session.Get("/Forms/Build.aspx?formId=" + form.Id);
            JArray blocks = HiddenBlocks(session);
            // The block at index 3 is the Checkboxes block.
            JToken removed = blocks[3];
            removed.Remove();
            // The remaining eight blocks are posted back as the form, and the removed block, still
            // holding its id, is posted as a one-element array of deletions.
            session.PostBack(new Dictionary<string, string>
            {
                { "hfFormObjectsJson", blocks.ToString() }, { "hfDeletedFormObjectsJson", new JArray(removed).ToString() }, { "btnSaveForm", "Save" }
            });

            form = Db.Run(command => Form.FetchById(command, form.Id.Value));
            Assert.Equal(Types.Where(x => x != "Checkboxes"), form.FormObjects.Select(x => x.ObjectType));
            // The removed id must not appear among the saved blocks.
            Assert.DoesNotContain(form.FormObjects, x => x.Id == (int)removed["id"]);
        }

        [Fact]
        public void PreviewSavesTheFormAndOpensIt()
        {
            WebSession session = new WebSession();
            session.Get("/Login.aspx");
            Course course = Db.NewCourse(Db.UniqueName("Preview form"), null, null);
            session.Get("/Forms/Build.aspx?formId=" + course.RegistrationForm.Id);
            // Only the first block is posted, with its formId set to this form.
            JToken block = JArray.Parse(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "NineBlocks.json")))[0];
            block["formId"] = course.RegistrationForm.Id;
            session.PostBack(new Dictionary<string, string> { { "hfFormObjectsJson", "[" + block + "]" }, { "hfLastFormScopeUniqueId", "1" }, { "btnPreviewForm", "Preview" } });

            // Preview opens Submit.aspx for this form in a new window.
            Assert.Contains("window.open('/Submit.aspx?formId=" + course.RegistrationForm.Id + "'", session.Html);
            // The block comes back in the hidden field with an id, the same id as the one block
            // now saved.
            int? savedId = (int?)HiddenBlocks(session)[0]["id"];
            Assert.NotNull(savedId);
            Assert.Equal(savedId, Assert.Single(Db.Run(command => Form.FetchById(command, course.RegistrationForm.Id.Value)).FormObjects).Id);
        }

        [Fact]
        public void RenderPagesAnswerForEveryType()
        {
            // No WebSession and no login: each block's JSON is posted straight to the render pages
            // as the formObject field.
            HttpClient client = new HttpClient();
            JArray blocks = JArray.Parse(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "NineBlocks.json")));
            foreach (JToken block in blocks)
            {
                FormUrlEncodedContent content = new FormUrlEncodedContent(new Dictionary<string, string> { { "formObject", block.ToString() } });
                string view = client.PostAsync(WebSession.Site + "/Forms/RenderObject.aspx", content).Result.Content.ReadAsStringAsync().Result;
                // The view wraps each block in a box class made from its type in lower case. For
                // example, DropDown gives "object-box dropdown-box".
                Assert.Contains("object-box " + ((string)block["objectType"]).ToLower() + "-box", view);
                string settings = client.PostAsync(WebSession.Site + "/Forms/RenderSettings.aspx", content).Result.Content.ReadAsStringAsync().Result;
                // The settings page must echo the label text, or else the body text, HTML-encoded.
                // A block with neither is checked by its show-on-voucher checkbox instead.
                string text = (string)block["properties"]["labelText"] ?? (string)block["properties"]["bodyText"];
                Assert.Contains(text == null ? "id=\"show-on-voucher\" type=\"checkbox\"" : WebUtility.HtmlEncode(text), settings);
            }

            // Index 5 is the table. A column title that contains markup must appear encoded in its
            // header cell.
            JToken table = blocks[5];
            table["properties"]["columns"][1]["title"] = "Age <i>years</i>";
            FormUrlEncodedContent tableContent = new FormUrlEncodedContent(new Dictionary<string, string> { { "formObject", table.ToString() } });
            Assert.Contains("<th>Age &lt;i&gt;years&lt;/i&gt;</th>", client.PostAsync(WebSession.Site + "/Forms/RenderObject.aspx", tableContent).Result.Content.ReadAsStringAsync().Result);
        }

        [Fact]
        public void DeserializeFromJsonArrayKeepsBracesAndQuotesInsideStrings()
        {
            // The text values hold braces and escaped quotes, and these must stay inside the
            // strings rather than end or start an object. For example, the second value must come
            // back as say "}" {.
            string json = "[{\"objectType\":\"SingleLineText\",\"properties\":{\"labelText\":\"a } b {\"}},"
                        + "{\"objectType\":\"PredefinedText\",\"properties\":{\"bodyText\":\"say \\\"}\\\" {\"}}]";
            List<IFormObject> objects = FormObjectHelper.DeserializeFromJsonArray(json);
            Assert.Equal(2, objects.Count);
            Assert.Equal("a } b {", ((SingleLineTextObject)objects[0]).Properties.LabelText);
            Assert.Equal("say \"}\" {", ((PredefinedTextObject)objects[1]).Properties.BodyText);
        }

        [Fact]
        public void UpdateSubmissionDataDropsRemovedCheckboxesAndRenamesAnswers()
        {
            Course course = Db.NewCourse(Db.UniqueName("Answers"), null, null);
            // Two checkbox fields (ids 1 and 2) and a drop-down (field 3, with choices 4 and 5)
            // give the stored answers something to change.
            CheckboxesObject checkboxes = new CheckboxesObject
            {
                FormId = course.RegistrationForm.Id, ObjectType = "Checkboxes", Position = 1, Properties = new CheckboxesObjectProperties(),
                Fields = new List<CheckboxField>
                {
                    new CheckboxField { Id = 1, Properties = new CheckboxFieldProperties { LabelText = "Morning" } },
                    new CheckboxField { Id = 2, Properties = new CheckboxFieldProperties { LabelText = "Afternoon" } }
                }
            };
            DropDownObject dropDown = new DropDownObject
            {
                FormId = course.RegistrationForm.Id, ObjectType = "DropDown", Position = 2, Properties = new DropDownObjectProperties(),
                Fields = new List<DropDownField> { new DropDownField { Id = 3, Properties = new DropDownFieldProperties { Choices = new List<DropDownFieldChoice> { new DropDownFieldChoice { Id = 4, Title = "Fish" }, new DropDownFieldChoice { Id = 5, Title = "Soup" } } } } }
            };
            Submission submission = new Submission { FormId = course.RegistrationForm.Id };
            Db.Run(command =>
            {
                checkboxes.Save(command);
                command.Parameters.Clear();
                dropDown.Save(command);
                command.Parameters.Clear();
                // Block ids are read after Save has set them.
                submission.SubmittedValues.Add(new SubmittedValue { FieldId = 1, ObjectId = checkboxes.Id, BoolValue = true, StringValue = "Morning" });
                submission.SubmittedValues.Add(new SubmittedValue { FieldId = 2, ObjectId = checkboxes.Id, BoolValue = true, StringValue = "Afternoon" });
                // A drop-down answer keeps the chosen choice id in IntValue and that choice's
                // title in StringValue.
                submission.SubmittedValues.Add(new SubmittedValue { FieldId = 3, ObjectId = dropDown.Id, IntValue = 4, StringValue = "Fish" });
                submission.Save(command);
                return 0;
            });

            // These changes are made in memory only: field 2 is dropped, field 1 is relabelled and
            // choice 4 is retitled. A Form built from these objects is then passed to
            // UpdateSubmissionData without saving the blocks.
            checkboxes.Fields.RemoveAt(1);
            checkboxes.Fields[0].Properties.LabelText = "Early Morning";
            dropDown.Fields[0].Properties.Choices[0].Title = "Salmon";
            Form form = new Form { Id = course.RegistrationForm.Id, FormObjects = new List<IFormObject> { checkboxes, dropDown } };
            Db.Run(command => { form.UpdateSubmissionData(command); return 0; });

            List<SubmittedValue> values = Db.Run(command => Submission.FetchById(command, submission.Id.Value)).SubmittedValues;
            // Field 2's answer is gone. The other answers take the new label and the new choice
            // title, matched by their ids.
            Assert.Equal(new int?[] { 1, 3 }, values.Select(x => x.FieldId).OrderBy(x => x));
            Assert.Equal("Early Morning", values.Single(x => x.FieldId == 1).StringValue);
            Assert.Equal("Salmon", values.Single(x => x.FieldId == 3).StringValue);
        }
    }
}
