/*
 * Builds an HTML table of the selected registration submissions and sends it to the browser as an
 * Excel download. OnPreInit reads the comma-separated submissionIds from the query string. OnInit
 * then checks the session login and loads those submissions, along with the form of the first one.
 * It writes a header row of Date, one or more columns per form object and a fixed set of tracking
 * columns, then one body row per submission with the same column order. The small Write helpers
 * each emit one cell. The header and body loops depend on the same form instance, which keeps
 * their columns aligned.
 */
using CourseRegistration.Helpers;
using CourseRegistration.Models;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Web.UI;

namespace CourseRegistration.Registrations
{
    public partial class Export : Page
    {
        /// <summary>
        /// Initialised to a new instance rather than null, because OnInit iterates form.FormObjects
        /// even when no fetch replaces it.
        /// </summary>
        private Form form = new Form();
        /// <summary>
        /// Set only in OnPreInit and left null when the query value is missing or empty; OnInit
        /// passes it to FetchByIds as is.
        /// </summary>
        private List<int> submissionIds;
        /// <summary>
        /// Loaded once in OnInit; each element becomes one body row, in the order the fetch returns
        /// them.
        /// </summary>
        private List<Submission> submissions;

        /// <summary>
        /// PreInit runs before Init, so the parsed ids are ready when OnInit fetches the
        /// submissions.
        /// </summary>
        protected override void OnPreInit(EventArgs e)
        {
            if (!String.IsNullOrEmpty(Request.QueryString["submissionIds"]))
            {
                // RemoveEmptyEntries drops blanks, so "4,,17," yields "4" and "17";
                // Convert.ToInt32 then throws FormatException on a non-numeric entry and
                // OverflowException on one beyond the int range.
                string[] ids = Request.QueryString["submissionIds"].Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                submissionIds = ids.ToList().ConvertAll(x => Convert.ToInt32(x));
            }
        }

        /// <summary>
        /// All work happens here and the request ends with Response.End, so the page's own markup
        /// is never rendered.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            if (Session["login"] == null)
            {
                // The single-argument Redirect ends the response, so an anonymous request stops
                // here.
                Response.Redirect("~/Login.aspx");
            }

            using (SqlConnection connection = new SqlConnection(DbHelper.ConnectionString()))
            {
                connection.Open();

                // One command object serves both fetches; clearing its parameters after each call
                // keeps the second fetch from seeing the first one's parameters.
                using (SqlCommand command = new SqlCommand(String.Empty, connection))
                {
                    submissions = Submission.FetchByIds(command, submissionIds);
                    command.Parameters.Clear();

                    // With no matching submissions the form stays empty, so only the fixed
                    // columns are written.
                    if (submissions.Count > 0)
                    {
                        // The column layout comes from the first submission's form only; other
                        // submissions are matched by field id, and fields they lack produce empty
                        // cells. FormId.Value throws if that FormId is null.
                        form = Models.Form.FetchById(command, submissions[0].FormId.Value);
                    }
                    command.Parameters.Clear();
                }
            }

            // The whole table is built in memory and written to the response only once it is
            // complete.
            StringWriter sw = new StringWriter();
            HtmlTextWriter htw = new HtmlTextWriter(sw);

            // The table, thead and header tr opened here are closed in reverse order after the
            // fixed header columns.
            htw.RenderBeginTag(HtmlTextWriterTag.Table);
            htw.RenderBeginTag(HtmlTextWriterTag.Thead);
            htw.RenderBeginTag(HtmlTextWriterTag.Tr);

            // Header cells must come in exactly the order the body loop writes data cells, or
            // values land under the wrong titles.
            WriteHeaderColumn(htw, "Date");

            // A checkbox group expands to one column per checkbox, and a table object to rows ×
            // columns; every other handled object type takes a single column.
            foreach (IFormObject formObject in form.FormObjects)
            {
                if (formObject is CheckboxesObject)
                {
                    foreach (CheckboxField field in ((CheckboxesObject)formObject).Fields)
                    {
                        htw.RenderBeginTag(HtmlTextWriterTag.Th);
                        htw.WriteEncodedText(field.Properties.LabelText);
                        htw.RenderEndTag();
                    }
                }

                if (formObject is DropDownObject)
                {
                    htw.RenderBeginTag(HtmlTextWriterTag.Th);
                    htw.WriteEncodedText(((DropDownObject)formObject).Properties.LabelText);
                    htw.RenderEndTag();
                }

                if (formObject is EmailAddressObject)
                {
                    htw.RenderBeginTag(HtmlTextWriterTag.Th);
                    htw.WriteEncodedText(((EmailAddressObject)formObject).Properties.LabelText);
                    htw.RenderEndTag();
                }

                if (formObject is FileUploadObject)
                {
                    htw.RenderBeginTag(HtmlTextWriterTag.Th);
                    htw.WriteEncodedText(((FileUploadObject)formObject).Properties.LabelText);
                    htw.RenderEndTag();
                }

                if (formObject is ParagraphTextObject)
                {
                    htw.RenderBeginTag(HtmlTextWriterTag.Th);
                    htw.WriteEncodedText(((ParagraphTextObject)formObject).Properties.LabelText);
                    htw.RenderEndTag();
                }

                if (formObject is SingleLineTextObject)
                {
                    htw.RenderBeginTag(HtmlTextWriterTag.Th);
                    htw.WriteEncodedText(((SingleLineTextObject)formObject).Properties.LabelText);
                    htw.RenderEndTag();
                }

                if (formObject is TableObject)
                {
                    TableObject tableObject = (TableObject)formObject;
                    // With Rows = 2 and columns "Name" and "Age", the headers are "Row 1: Name",
                    // "Row 1: Age", "Row 2: Name" and "Row 2: Age", in row-major order.
                    int cols = tableObject.Properties.Columns.Count;
                    int rows = tableObject.Properties.Rows;
                    for (int i = 0; i < rows; i++)
                    {
                        for (int j = 0; j < cols; j++)
                        {
                            htw.RenderBeginTag(HtmlTextWriterTag.Th);
                            htw.WriteEncodedText(String.Format("Row {0}: {1}", i + 1, tableObject.Properties.Columns[j].Title));
                            htw.RenderEndTag();
                        }
                    }
                }
            }

            // These fixed columns mirror the Write calls after the form-object loop in the body,
            // one for one; each of the three "Type" columns follows its supporting-materials
            // column.
            WriteHeaderColumn(htw, "Application Complete");
            WriteHeaderColumn(htw, "Applicant Notified");
            WriteHeaderColumn(htw, "Accepted");
            WriteHeaderColumn(htw, "Wait Listed");
            WriteHeaderColumn(htw, "Declined");
            WriteHeaderColumn(htw, "Supporting Materials 1 Received");
            WriteHeaderColumn(htw, "Type");
            WriteHeaderColumn(htw, "Supporting Materials 2 Received");
            WriteHeaderColumn(htw, "Type");
            WriteHeaderColumn(htw, "Supporting Materials 3 Received");
            WriteHeaderColumn(htw, "Type");
            WriteHeaderColumn(htw, "Letter 1 Received");
            WriteHeaderColumn(htw, "Letter 2 Received");
            WriteHeaderColumn(htw, "Letter 3 Received");
            WriteHeaderColumn(htw, "Payment Received");
            WriteHeaderColumn(htw, "Payment Type");
            WriteHeaderColumn(htw, "Receipt Sent");
            WriteHeaderColumn(htw, "Notes");

            // Closes the header tr, then the thead.
            htw.RenderEndTag();
            htw.RenderEndTag();

            htw.RenderBeginTag(HtmlTextWriterTag.Tbody);
            // One tr per submission, with its cells in the same sequence as the header.
            foreach (Submission submission in submissions)
            {
                htw.RenderBeginTag(HtmlTextWriterTag.Tr);

                // Fills the leading "Date" column.
                WriteDateTimeColumn(htw, submission.SubmittedOn);

                foreach (IFormObject formObject in form.FormObjects)
                {
                    if (formObject is CheckboxesObject)
                    {
                        foreach (CheckboxField field in ((CheckboxesObject)formObject).Fields)
                        {
                            htw.RenderBeginTag(HtmlTextWriterTag.Td);
                            // SingleOrDefault throws if one submission holds two values with the
                            // same field id. A missing or unchecked checkbox prints "No", unlike
                            // WriteBooleanColumn, which leaves the cell blank.
                            SubmittedValue value = submission.SubmittedValues.SingleOrDefault(x => x.FieldId == field.Id);
                            if (value != null && value.BoolValue != null && value.BoolValue.Value)
                                htw.WriteEncodedText("Yes");
                            else
                                htw.WriteEncodedText("No");
                            htw.RenderEndTag();
                        }
                    }

                    if (formObject is DropDownObject)
                    {
                        htw.RenderBeginTag(HtmlTextWriterTag.Td);
                        // Only the first field of a drop-down object is read; a missing value
                        // leaves the cell empty but still writes it, which keeps the columns
                        // aligned.
                        DropDownField field = ((DropDownObject)formObject).Fields[0];
                        SubmittedValue value = submission.SubmittedValues.SingleOrDefault(x => x.FieldId == field.Id);
                        if (value != null)
                        {
                            htw.WriteEncodedText(value.StringValue);
                        }
                        htw.RenderEndTag();
                    }

                    if (formObject is EmailAddressObject)
                    {
                        htw.RenderBeginTag(HtmlTextWriterTag.Td);
                        TextBoxField field = ((EmailAddressObject)formObject).Fields[0];
                        SubmittedValue value = submission.SubmittedValues.SingleOrDefault(x => x.FieldId == field.Id);
                        if (value != null)
                        {
                            htw.WriteEncodedText(value.StringValue);
                        }
                        htw.RenderEndTag();
                    }

                    if (formObject is FileUploadObject)
                    {
                        htw.RenderBeginTag(HtmlTextWriterTag.Td);
                        // A stored value becomes a link whose target is the site root plus
                        // /Content/Attachments/ plus the stored string; with no value the cell is
                        // empty.
                        FileUploadField field = ((FileUploadObject)formObject).Fields[0];
                        SubmittedValue value = submission.SubmittedValues.SingleOrDefault(x => x.FieldId == field.Id);
                        if (value != null)
                        {
                            htw.AddAttribute(HtmlTextWriterAttribute.Href, PageHelper.WebRoot(this) + "/Content/Attachments/" + value.StringValue);
                            htw.RenderBeginTag(HtmlTextWriterTag.A);
                            htw.WriteEncodedText("Download File");
                            htw.RenderEndTag();
                        }
                        htw.RenderEndTag();
                    }

                    if (formObject is ParagraphTextObject)
                    {
                        htw.RenderBeginTag(HtmlTextWriterTag.Td);
                        TextAreaField field = ((ParagraphTextObject)formObject).Fields[0];
                        SubmittedValue value = submission.SubmittedValues.SingleOrDefault(x => x.FieldId == field.Id);
                        if (value != null)
                        {
                            htw.WriteEncodedText(value.StringValue);
                        }
                        htw.RenderEndTag();
                    }

                    if (formObject is SingleLineTextObject)
                    {
                        htw.RenderBeginTag(HtmlTextWriterTag.Td);
                        TextBoxField field = ((SingleLineTextObject)formObject).Fields[0];
                        SubmittedValue value = submission.SubmittedValues.SingleOrDefault(x => x.FieldId == field.Id);
                        if (value != null)
                        {
                            htw.WriteEncodedText(value.StringValue);
                        }
                        htw.RenderEndTag();
                    }

                    if (formObject is TableObject)
                    {
                        TableObject tableObject = (TableObject)formObject;

                        int cols = tableObject.Properties.Columns.Count;
                        int rows = tableObject.Properties.Rows;
                        for (int i = 0; i < rows; i++)
                        {
                            for (int j = 0; j < cols; j++)
                            {
                                // Fields are taken as a flat row-major list. With 3 columns, row i
                                // = 1 and column j = 2 give index 1*3+2 = 5, so Fields needs at
                                // least Rows × columns entries.
                                int index = (i * cols) + j;
                                htw.RenderBeginTag(HtmlTextWriterTag.Td);
                                TextBoxField field = tableObject.Fields[index];
                                SubmittedValue value = submission.SubmittedValues.SingleOrDefault(x => x.FieldId == field.Id);
                                if (value != null)
                                {
                                    htw.WriteEncodedText(value.StringValue);
                                }
                                htw.RenderEndTag();
                            }
                        }
                    }
                }

                // This order must match the fixed header titles written after the form-object
                // header loop.
                WriteBooleanColumn(htw, submission.ApplicationComplete);
                WriteDateTimeColumn(htw, submission.ApplicantNotified);
                WriteBooleanColumn(htw, submission.ApplicantAccepted);
                WriteBooleanColumn(htw, submission.ApplicantOnWaitList);
                WriteBooleanColumn(htw, submission.ApplicantDeclined);
                WriteBooleanColumn(htw, submission.SupportingMaterialsOneReceived);
                WriteStringColumn(htw, submission.SupportingMaterialsOneType);
                WriteBooleanColumn(htw, submission.SupportingMaterialsTwoReceived);
                WriteStringColumn(htw, submission.SupportingMaterialsTwoType);
                WriteBooleanColumn(htw, submission.SupportingMaterialsThreeReceived);
                WriteStringColumn(htw, submission.SupportingMaterialsThreeType);
                WriteBooleanColumn(htw, submission.LetterOfRecommendationOneReceived);
                WriteBooleanColumn(htw, submission.LetterOfRecommendationTwoReceived);
                WriteBooleanColumn(htw, submission.LetterOfRecommendationThreeReceived);
                WriteBooleanColumn(htw, submission.PaymentReceived);
                WriteStringColumn(htw, submission.PaymentType);
                WriteBooleanColumn(htw, submission.ReceiptSent);
                WriteStringColumn(htw, submission.Notes);

                // Closes this submission's tr.
                htw.RenderEndTag();
            }
            // Closes tbody; the next RenderEndTag closes the table itself.
            htw.RenderEndTag();

            htw.RenderEndTag();

            // Clear discards anything already buffered, so only the table reaches the client.
            Response.Clear();
            // The Excel content type and the .xls file name make the client treat the HTML table
            // as a spreadsheet; "inline" asks for it to be opened rather than saved.
            Response.ContentType = "application/vnd.ms-excel";
            Response.AddHeader("Content-Disposition", "inline;filename=Export.xls");
            Response.Write(sw.ToString());
            // End stops the rest of the page lifecycle once the table is written.
            Response.End();
        }

        /// <summary>
        /// Writes one encoded th cell.
        /// </summary>
        private void WriteHeaderColumn(HtmlTextWriter writer, string title)
        {
            writer.RenderBeginTag(HtmlTextWriterTag.Th);
            writer.WriteEncodedText(title);
            writer.RenderEndTag();
        }

        /// <summary>
        /// Only true prints "Yes"; both false and null give an empty cell, so the two cannot be
        /// told apart in the export.
        /// </summary>
        private void WriteBooleanColumn(HtmlTextWriter writer, bool? value)
        {
            writer.RenderBeginTag(HtmlTextWriterTag.Td);
            if (value.GetValueOrDefault(false))
            {
                writer.WriteEncodedText("Yes");
            }
            else
            {
                writer.WriteEncodedText("");
            }
            writer.RenderEndTag();
        }

        /// <summary>
        /// A null string becomes an empty cell, so the column count stays fixed.
        /// </summary>
        private void WriteStringColumn(HtmlTextWriter writer, string value)
        {
            writer.RenderBeginTag(HtmlTextWriterTag.Td);
            writer.WriteEncodedText(value ?? string.Empty);
            writer.RenderEndTag();
        }

        /// <summary>
        /// Formatting, including the null case, is left to NullableDateTimeExtensions.ToString with
        /// a month/day/four-digit-year pattern.
        /// </summary>
        private void WriteDateTimeColumn(HtmlTextWriter writer, DateTime? value)
        {
            writer.RenderBeginTag(HtmlTextWriterTag.Td);
            writer.WriteEncodedText(NullableDateTimeExtensions.ToString(value, "MM/dd/yyyy"));
            writer.RenderEndTag();
        }
    }
}
