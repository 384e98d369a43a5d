/*
 * Loads, saves and deletes application submissions and their per-field submitted values in SQL
 * Server, using a SqlCommand that the caller supplies. Each fetch sends one batch of two SELECTs.
 * The first result set fills Submission objects column by column through ValueHelper. The second
 * fills SubmittedValue objects, which are attached to their parent by SubmissionId. Save builds
 * either an UPDATE or an INSERT, depending on whether Id is set, then deletes and reinserts every
 * submitted value in the same batch and reads the row id back. Every method adds its parameters to
 * the given command's collection and leaves them there after returning.
 */
using System;
using System.Data.SqlClient;
using System.Web.UI.WebControls;
using System.Collections.Generic;
using System.Text;

using CourseRegistration.Helpers;

namespace CourseRegistration.Models
{
    /// <summary>
    /// The Submission class represents a single Submission in the database.
    /// </summary>
    public class Submission
    {
        #region Public Properties

        /// <summary>
        /// Get/set the id of the submission.
        /// </summary>
        public int? Id { get; set; }

        /// <summary>
        /// Get/set the form id.
        /// </summary>
        public int? FormId { get; set; }

        /// <summary>
        /// Get/set whether the application is complete.
        /// </summary>
        public Boolean? ApplicationComplete { get; set; } 

        /// <summary>
        /// Get/set the date and time the applicant
        /// was notified about their acceptance.
        /// </summary>
        public DateTime? ApplicantNotified { get; set; }

        /// <summary>
        /// Get/set whether the applicant was accepted.
        /// </summary>
        public Boolean? ApplicantAccepted { get; set; }

        /// <summary>
        /// Get/set whether the applicant is on the waiting list.
        /// </summary>
        public Boolean? ApplicantOnWaitList { get; set; }

        /// <summary>
        /// Get/set whether the application declined.
        /// </summary>
        public Boolean? ApplicantDeclined { get; set; }

        /// <summary>
        /// Get/set whether supporting materials were received.
        /// </summary>
        public Boolean? SupportingMaterialsOneReceived { get; set; }

        /// <summary>
        /// Get/set the type of supporting materials that
        /// was sent in.
        /// </summary>
        public string SupportingMaterialsOneType { get; set; }

        /// <summary>
        /// Get/set whether the second set of supporting
        /// materials were received.
        /// </summary>
        public Boolean? SupportingMaterialsTwoReceived { get; set; }

        /// <summary>
        /// Get/set the type of the second set of supporting
        /// materials received.
        /// </summary>
        public string SupportingMaterialsTwoType { get; set; }

        /// <summary>
        /// Get/set whether the third set of supporting materials were received.
        /// </summary>
        public Boolean? SupportingMaterialsThreeReceived { get; set; }

        /// <summary>
        /// Get/set the type of the third set of supporting materials received.
        /// </summary>
        public string SupportingMaterialsThreeType { get; set; }

        /// <summary>
        /// Get/set whether the first letter of recommendation was received.
        /// </summary>
        public Boolean? LetterOfRecommendationOneReceived { get; set; }

        /// <summary>
        /// Get/set whether the second letter of recommendation was received.
        /// </summary>
        public Boolean? LetterOfRecommendationTwoReceived { get; set; }

        /// <summary>
        /// Get/set whether the third letter of recommendation was received.
        /// </summary>
        public Boolean? LetterOfRecommendationThreeReceived { get; set; }

        /// <summary>
        /// Get/set whether payment was received.
        /// </summary>
        public Boolean? PaymentReceived { get; set; }

        /// <summary>
        /// Get/set the type of payment that was sent in.
        /// </summary>
        public string PaymentType { get; set; }

        /// <summary>
        /// Get/set whether the receipt was sent.
        /// </summary>
        public Boolean? ReceiptSent { get; set; }

        /// <summary>
        /// Get/set notes about this application.
        /// </summary>
        public string Notes { get; set; }

        /// <summary>
        /// Get/set the id of the user
        /// that submitted the data.
        /// </summary>
        public int? SubmittedBy { get; set; }

        /// <summary>
        /// Get/set the date the submission was
        /// submitted on.
        /// </summary>
        public DateTime? SubmittedOn { get; set; }

        /// <summary>
        /// Get/set the id of the user that
        /// modified the data the last time.
        /// </summary>
        public int? ModifiedBy { get; set; }

        /// <summary>
        /// Get/set the date the submission was
        /// modified on.
        /// </summary>
        public DateTime? ModifiedOn { get; set; }

        /// <summary>
        /// Get/set the IP Address of the machine
        /// the submitted the data.
        /// </summary>
        public string IpAddress { get; set; }

        /// <summary>
        /// Get/set the submitted values.
        /// </summary>
        public List<SubmittedValue> SubmittedValues { get; set; }

        #endregion

        /// <summary>
        /// Define a list converter
        /// for converting items to strings
        /// </summary>
        private static readonly Converter<int, string> toAlpha =
            new Converter<int, string>(x => x.ToString());

        /// <summary>
        /// Constructor
        /// </summary>
        public Submission()
        {
            // The list is created here so that the fetch loops and Save can call Add or foreach on
            // it without checking for null; a new submission starts with zero values.
            SubmittedValues = new List<SubmittedValue>();
        }

        /// <summary>
        /// Fetch a specific submission
        /// </summary>
        /// <param name="command"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public static Submission FetchById(SqlCommand command, int id)
        {
            // Stays null unless the first result set returns a row, so callers get null for an id
            // with no Submissions row.
            Submission submission = null;

            // Both SELECT statements go into one command text, so a single ExecuteReader round
            // trip returns two result sets in this order: the submission row first, then its
            // values.
            StringBuilder sql = new StringBuilder();
            sql.Append("SELECT ");
            sql.Append("    Id, FormId, ");
            sql.Append("    ApplicationComplete, ApplicantNotified, ");
            sql.Append("    ApplicantAccepted, ApplicantOnWaitList, ApplicantDeclined, ");
            sql.Append("    SupportingMaterialsOneReceived, SupportingMaterialsOneType, ");
            sql.Append("    SupportingMaterialsTwoReceived, SupportingMaterialsTwoType, ");
            sql.Append("    SupportingMaterialsThreeReceived, SupportingMaterialsThreeType, ");
            sql.Append("    LetterOfRecommendationOneReceived, LetterOfRecommendationTwoReceived, ");
            sql.Append("    LetterOfRecommendationThreeReceived, ");
            sql.Append("    PaymentReceived, PaymentType, ReceiptSent, Notes, ");
            sql.Append("    SubmittedBy, SubmittedOn, ModifiedBy, ModifiedOn, IpAddress ");
            sql.Append("FROM ");
            sql.Append("    Submissions ");
            sql.Append("WHERE ");
            sql.Append("    Id = @submissionId ");

            // The values query filters on the same @submissionId parameter as the first query, so
            // one parameter serves both statements.
            sql.Append("SELECT ");
            sql.Append("    Id, SubmissionId, FieldId, ObjectId, FormId, ");
            sql.Append("    IntValue, StringValue, BoolValue, DateTimeValue ");
            sql.Append("FROM ");
            sql.Append("    SubmissionValues ");
            sql.Append("WHERE ");
            sql.Append("    SubmissionId = @submissionId ");
            sql.Append("ORDER BY ");
            sql.Append("    SubmissionId ");

            // The id is sent as a typed Int parameter rather than being joined into the text, and
            // both statements in the batch refer to it by name.
            command.Parameters.Add(
                "@submissionId",
                System.Data.SqlDbType.Int).Value = id;
            // The command text is set only after the parameter is added; the command does not run
            // until ExecuteReader below.
            command.CommandText = sql.ToString();

            // ExecuteReader needs the command's connection to be open already; the using block
            // closes the reader even if a conversion below throws.
            using (SqlDataReader reader = command.ExecuteReader())
            {
                // Only the first row is read, because an Id match is expected to give at most one
                // submission; any further rows in this result set are skipped when NextResult is
                // called.
                if (reader.Read())
                {
                    submission = new Submission();
                    // Every column is turned into a string and then parsed back by ValueHelper; a
                    // database NULL arrives as DBNull, whose ToString is the empty string, so the
                    // helper receives "" for missing values.
                    submission.Id = ValueHelper.ToNullableInt(reader["Id"].ToString());
                    submission.FormId = ValueHelper.ToNullableInt(reader["FormId"].ToString());
                    submission.ApplicationComplete = ValueHelper.ToNullableBool(reader["ApplicationComplete"].ToString());
                    submission.ApplicantNotified = ValueHelper.ToNullableDateTime(reader["ApplicantNotified"].ToString());
                    submission.ApplicantAccepted = ValueHelper.ToNullableBool(reader["ApplicantAccepted"].ToString());
                    submission.ApplicantOnWaitList = ValueHelper.ToNullableBool(reader["ApplicantOnWaitList"].ToString());
                    submission.ApplicantDeclined = ValueHelper.ToNullableBool(reader["ApplicantDeclined"].ToString());
                    submission.SupportingMaterialsOneReceived = ValueHelper.ToNullableBool(reader["SupportingMaterialsOneReceived"].ToString());
                    // Text columns are assigned straight from ToString, so a NULL in the database
                    // becomes an empty string here rather than null.
                    submission.SupportingMaterialsOneType = reader["SupportingMaterialsOneType"].ToString();
                    submission.SupportingMaterialsTwoReceived = ValueHelper.ToNullableBool(reader["SupportingMaterialsTwoReceived"].ToString());
                    submission.SupportingMaterialsTwoType = reader["SupportingMaterialsTwoType"].ToString();
                    submission.SupportingMaterialsThreeReceived = ValueHelper.ToNullableBool(reader["SupportingMaterialsThreeReceived"].ToString());
                    submission.SupportingMaterialsThreeType = reader["SupportingMaterialsThreeType"].ToString();
                    submission.LetterOfRecommendationOneReceived = ValueHelper.ToNullableBool(reader["LetterOfRecommendationOneReceived"].ToString());
                    submission.LetterOfRecommendationTwoReceived = ValueHelper.ToNullableBool(reader["LetterOfRecommendationTwoReceived"].ToString());
                    submission.LetterOfRecommendationThreeReceived = ValueHelper.ToNullableBool(reader["LetterOfRecommendationThreeReceived"].ToString());
                    submission.PaymentReceived = ValueHelper.ToNullableBool(reader["PaymentReceived"].ToString());
                    submission.PaymentType = reader["PaymentType"].ToString();
                    submission.ReceiptSent = ValueHelper.ToNullableBool(reader["ReceiptSent"].ToString());
                    submission.Notes = reader["Notes"].ToString();
                    submission.SubmittedBy = ValueHelper.ToNullableInt(reader["SubmittedBy"].ToString());
                    submission.SubmittedOn = ValueHelper.ToNullableDateTime(reader["SubmittedOn"].ToString());
                    submission.ModifiedBy = ValueHelper.ToNullableInt(reader["ModifiedBy"].ToString());
                    submission.ModifiedOn = ValueHelper.ToNullableDateTime(reader["ModifiedOn"].ToString());
                    submission.IpAddress = reader["IpAddress"].ToString();
                }

                // Moves the reader to the second SELECT in the batch, the SubmissionValues rows;
                // without this call the loop below would keep reading the first result set.
                reader.NextResult();

                // Each value row gets the same string-then-parse treatment as the submission
                // columns, and StringValue becomes "" when it is NULL.
                while (reader.Read())
                {
                    SubmittedValue value = new SubmittedValue();
                    value.Id = ValueHelper.ToNullableInt(reader["Id"].ToString());
                    value.SubmissionId = ValueHelper.ToNullableInt(reader["SubmissionId"].ToString());
                    value.FieldId = ValueHelper.ToNullableInt(reader["FieldId"].ToString());
                    value.ObjectId = ValueHelper.ToNullableInt(reader["ObjectId"].ToString());
                    value.FormId = ValueHelper.ToNullableInt(reader["FormId"].ToString());
                    value.IntValue = ValueHelper.ToNullableInt(reader["IntValue"].ToString());
                    value.StringValue = reader["StringValue"].ToString();
                    value.BoolValue = ValueHelper.ToNullableBool(reader["BoolValue"].ToString());
                    value.DateTimeValue = ValueHelper.ToNullableDateTime(reader["DateTimeValue"].ToString());
                    // All value rows in this result set belong to the one requested id, so each
                    // one is added directly to the single submission without matching.
                    submission.SubmittedValues.Add(value);
                }
            }

            // Returns the submission with its SubmittedValues filled from the second result set,
            // or null as described above.
            return submission;
        }

        /// <summary>
        /// Fetch submissions based on a list
        /// of submission ids.
        /// </summary>
        /// <param name="command"></param>
        /// <param name="ids"></param>
        /// <returns></returns>
        public static List<Submission> FetchByIds(SqlCommand command, List<int> ids)
        {
            // Starts empty and is returned as it is when there are no ids to look up.
            List<Submission> submissions = new List<Submission>();

            // Turns the ids into a comma-separated list through toAlpha; for example, [3, 7, 12]
            // becomes "3,7,12" and an empty list becomes "".
            string idString = string.Join(",", ids.ConvertAll(toAlpha).ToArray());

            // An empty id list skips the query entirely, which keeps an empty "IN ()" clause out
            // of the SQL and returns the empty list.
            if (string.IsNullOrEmpty(idString) == false)
            {
                StringBuilder sql = new StringBuilder();
                sql.Append("SELECT ");
                sql.Append("    Id, FormId, ");
                sql.Append("    ApplicationComplete, ApplicantNotified, ");
                sql.Append("    ApplicantAccepted, ApplicantOnWaitList, ApplicantDeclined, ");
                sql.Append("    SupportingMaterialsOneReceived, SupportingMaterialsOneType, ");
                sql.Append("    SupportingMaterialsTwoReceived, SupportingMaterialsTwoType, ");
                sql.Append("    SupportingMaterialsThreeReceived, SupportingMaterialsThreeType, ");
                sql.Append("    LetterOfRecommendationOneReceived, LetterOfRecommendationTwoReceived, ");
                sql.Append("    LetterOfRecommendationThreeReceived, ");
                sql.Append("    PaymentReceived, PaymentType, ReceiptSent, Notes, ");
                sql.Append("    SubmittedBy, SubmittedOn, ModifiedBy, ModifiedOn, IpAddress ");
                sql.Append("FROM ");
                sql.Append("    Submissions ");
                sql.Append("WHERE ");
                // The joined ids are written straight into the IN clause; with "3,7,12" this reads
                // "Id IN (3,7,12)". Because the ids are ints formatted by ToString, only digits,
                // minus signs and commas reach the text.
                sql.Append("    Id IN (" + idString + ") ");

                sql.Append("SELECT ");
                sql.Append("    Id, SubmissionId, FieldId, ObjectId, FormId, ");
                sql.Append("    IntValue, StringValue, BoolValue, DateTimeValue ");
                sql.Append("FROM ");
                sql.Append("    SubmissionValues ");
                sql.Append("WHERE ");
                // The values query uses the same id list, so both result sets cover the same set
                // of submissions.
                sql.Append("    SubmissionId IN (" + idString + ") ");
                sql.Append("ORDER BY ");
                sql.Append("    SubmissionId ");

                // No parameters are added in this method; the whole query is carried by the
                // command text.
                command.CommandText = sql.ToString();

                using (SqlDataReader reader = command.ExecuteReader())
                {
                    // Unlike FetchById, this reads every matching row, and each one becomes a
                    // separate Submission added in the order the database returns them. Ids with
                    // no row are simply absent from the result.
                    while (reader.Read())
                    {
                        Submission submission = new Submission();
                        submission.Id = ValueHelper.ToNullableInt(reader["Id"].ToString());
                        submission.FormId = ValueHelper.ToNullableInt(reader["FormId"].ToString());
                        submission.ApplicationComplete = ValueHelper.ToNullableBool(reader["ApplicationComplete"].ToString());
                        submission.ApplicantNotified = ValueHelper.ToNullableDateTime(reader["ApplicantNotified"].ToString());
                        submission.ApplicantAccepted = ValueHelper.ToNullableBool(reader["ApplicantAccepted"].ToString());
                        submission.ApplicantOnWaitList = ValueHelper.ToNullableBool(reader["ApplicantOnWaitList"].ToString());
                        submission.ApplicantDeclined = ValueHelper.ToNullableBool(reader["ApplicantDeclined"].ToString());
                        submission.SupportingMaterialsOneReceived = ValueHelper.ToNullableBool(reader["SupportingMaterialsOneReceived"].ToString());
                        submission.SupportingMaterialsOneType = reader["SupportingMaterialsOneType"].ToString();
                        submission.SupportingMaterialsTwoReceived = ValueHelper.ToNullableBool(reader["SupportingMaterialsTwoReceived"].ToString());
                        submission.SupportingMaterialsTwoType = reader["SupportingMaterialsTwoType"].ToString();
                        submission.SupportingMaterialsThreeReceived = ValueHelper.ToNullableBool(reader["SupportingMaterialsThreeReceived"].ToString());
                        submission.SupportingMaterialsThreeType = reader["SupportingMaterialsThreeType"].ToString();
                        submission.LetterOfRecommendationOneReceived = ValueHelper.ToNullableBool(reader["LetterOfRecommendationOneReceived"].ToString());
                        submission.LetterOfRecommendationTwoReceived = ValueHelper.ToNullableBool(reader["LetterOfRecommendationTwoReceived"].ToString());
                        submission.LetterOfRecommendationThreeReceived = ValueHelper.ToNullableBool(reader["LetterOfRecommendationThreeReceived"].ToString());
                        submission.PaymentReceived = ValueHelper.ToNullableBool(reader["PaymentReceived"].ToString());
                        submission.PaymentType = reader["PaymentType"].ToString();
                        submission.ReceiptSent = ValueHelper.ToNullableBool(reader["ReceiptSent"].ToString());
                        submission.Notes = reader["Notes"].ToString();
                        submission.SubmittedBy = ValueHelper.ToNullableInt(reader["SubmittedBy"].ToString());
                        submission.SubmittedOn = ValueHelper.ToNullableDateTime(reader["SubmittedOn"].ToString());
                        submission.ModifiedBy = ValueHelper.ToNullableInt(reader["ModifiedBy"].ToString());
                        submission.ModifiedOn = ValueHelper.ToNullableDateTime(reader["ModifiedOn"].ToString());
                        submission.IpAddress = reader["IpAddress"].ToString();
                        submissions.Add(submission);
                    }

                    // Switches to the SubmissionValues result set, which was sent in the same
                    // batch.
                    reader.NextResult();

                    while (reader.Read())
                    {
                        SubmittedValue value = new SubmittedValue();
                        value.Id = ValueHelper.ToNullableInt(reader["Id"].ToString());
                        value.SubmissionId = ValueHelper.ToNullableInt(reader["SubmissionId"].ToString());
                        value.FieldId = ValueHelper.ToNullableInt(reader["FieldId"].ToString());
                        value.ObjectId = ValueHelper.ToNullableInt(reader["ObjectId"].ToString());
                        value.FormId = ValueHelper.ToNullableInt(reader["FormId"].ToString());
                        value.IntValue = ValueHelper.ToNullableInt(reader["IntValue"].ToString());
                        value.StringValue = reader["StringValue"].ToString();
                        value.BoolValue = ValueHelper.ToNullableBool(reader["BoolValue"].ToString());
                        value.DateTimeValue = ValueHelper.ToNullableDateTime(reader["DateTimeValue"].ToString());

                        // Each value is matched to its parent by a linear search over the loaded
                        // submissions, so n submissions and m values cost up to n times m
                        // comparisons. If Id were duplicated, Find would return the first match.
                        Submission submission = submissions.Find(x => x.Id == value.SubmissionId);

                        // A value whose SubmissionId matches no loaded submission is read and then
                        // dropped instead of raising an error.
                        if (submission != null)
                        {
                            submission.SubmittedValues.Add(value);
                        }
                    }
                }
            }

            // Each submission in the list carries only the values whose SubmissionId matched its
            // Id.
            return submissions;
        }

        /// <summary>
        /// Fetch all submissions for a given form.
        /// </summary>
        /// <param name="command"></param>
        /// <param name="formId"></param>
        /// <returns></returns>
        public static List<Submission> FetchAllForForm(SqlCommand command, int formId)
        {
            // Returned empty when the form has no submissions.
            List<Submission> submissions = new List<Submission>();

            StringBuilder sql = new StringBuilder();
            sql.Append("SELECT ");
            sql.Append("    Id, FormId, ");
            sql.Append("    ApplicationComplete, ApplicantNotified, ");
            sql.Append("    ApplicantAccepted, ApplicantOnWaitList, ApplicantDeclined, ");
            sql.Append("    SupportingMaterialsOneReceived, SupportingMaterialsOneType, ");
            sql.Append("    SupportingMaterialsTwoReceived, SupportingMaterialsTwoType, ");
            sql.Append("    SupportingMaterialsThreeReceived, SupportingMaterialsThreeType, ");
            sql.Append("    LetterOfRecommendationOneReceived, LetterOfRecommendationTwoReceived, ");
            sql.Append("    LetterOfRecommendationThreeReceived, ");
            sql.Append("    PaymentReceived, PaymentType, ReceiptSent, Notes, ");
            sql.Append("    SubmittedBy, SubmittedOn, ModifiedBy, ModifiedOn, IpAddress ");
            sql.Append("FROM ");
            sql.Append("    Submissions ");
            sql.Append("WHERE ");
            // Submissions are chosen by their own FormId column.
            sql.Append("    FormId = @formId ");

            sql.Append("SELECT ");
            sql.Append("    Id, SubmissionId, FieldId, ObjectId, FormId, ");
            sql.Append("    IntValue, StringValue, BoolValue, DateTimeValue ");
            sql.Append("FROM ");
            sql.Append("    SubmissionValues ");
            sql.Append("WHERE ");
            // Values are filtered by their own FormId column rather than through a join on
            // Submissions, so this relies on each values row carrying its parent's form id; Save
            // writes it from the submission's FormId.
            sql.Append("    FormId = @formId ");
            sql.Append("ORDER BY ");
            sql.Append("    SubmissionId ");

            // One Int parameter serves both statements in the batch.
            command.Parameters.Add(
                "@formId",
                System.Data.SqlDbType.Int).Value = formId;
            command.CommandText = sql.ToString();

            using (SqlDataReader reader = command.ExecuteReader())
            {
                // Every row for the form becomes a Submission, and the loop ends when the first
                // result set is used up.
                while (reader.Read())
                {
                    Submission submission = new Submission();
                    submission.Id = ValueHelper.ToNullableInt(reader["Id"].ToString());
                    submission.FormId = ValueHelper.ToNullableInt(reader["FormId"].ToString());
                    submission.ApplicationComplete = ValueHelper.ToNullableBool(reader["ApplicationComplete"].ToString());
                    submission.ApplicantNotified = ValueHelper.ToNullableDateTime(reader["ApplicantNotified"].ToString());
                    submission.ApplicantAccepted = ValueHelper.ToNullableBool(reader["ApplicantAccepted"].ToString());
                    submission.ApplicantOnWaitList = ValueHelper.ToNullableBool(reader["ApplicantOnWaitList"].ToString());
                    submission.ApplicantDeclined = ValueHelper.ToNullableBool(reader["ApplicantDeclined"].ToString());
                    submission.SupportingMaterialsOneReceived = ValueHelper.ToNullableBool(reader["SupportingMaterialsOneReceived"].ToString());
                    submission.SupportingMaterialsOneType = reader["SupportingMaterialsOneType"].ToString();
                    submission.SupportingMaterialsTwoReceived = ValueHelper.ToNullableBool(reader["SupportingMaterialsTwoReceived"].ToString());
                    submission.SupportingMaterialsTwoType = reader["SupportingMaterialsTwoType"].ToString();
                    submission.SupportingMaterialsThreeReceived = ValueHelper.ToNullableBool(reader["SupportingMaterialsThreeReceived"].ToString());
                    submission.SupportingMaterialsThreeType = reader["SupportingMaterialsThreeType"].ToString();
                    submission.LetterOfRecommendationOneReceived = ValueHelper.ToNullableBool(reader["LetterOfRecommendationOneReceived"].ToString());
                    submission.LetterOfRecommendationTwoReceived = ValueHelper.ToNullableBool(reader["LetterOfRecommendationTwoReceived"].ToString());
                    submission.LetterOfRecommendationThreeReceived = ValueHelper.ToNullableBool(reader["LetterOfRecommendationThreeReceived"].ToString());
                    submission.PaymentReceived = ValueHelper.ToNullableBool(reader["PaymentReceived"].ToString());
                    submission.PaymentType = reader["PaymentType"].ToString();
                    submission.ReceiptSent = ValueHelper.ToNullableBool(reader["ReceiptSent"].ToString());
                    submission.Notes = reader["Notes"].ToString();
                    submission.SubmittedBy = ValueHelper.ToNullableInt(reader["SubmittedBy"].ToString());
                    submission.SubmittedOn = ValueHelper.ToNullableDateTime(reader["SubmittedOn"].ToString());
                    submission.ModifiedBy = ValueHelper.ToNullableInt(reader["ModifiedBy"].ToString());
                    submission.ModifiedOn = ValueHelper.ToNullableDateTime(reader["ModifiedOn"].ToString());
                    submission.IpAddress = reader["IpAddress"].ToString();
                    submissions.Add(submission);
                }

                reader.NextResult();

                while (reader.Read())
                {
                    SubmittedValue value = new SubmittedValue();
                    value.Id = ValueHelper.ToNullableInt(reader["Id"].ToString());
                    value.SubmissionId = ValueHelper.ToNullableInt(reader["SubmissionId"].ToString());
                    value.FieldId = ValueHelper.ToNullableInt(reader["FieldId"].ToString());
                    value.ObjectId = ValueHelper.ToNullableInt(reader["ObjectId"].ToString());
                    value.FormId = ValueHelper.ToNullableInt(reader["FormId"].ToString());
                    value.IntValue = ValueHelper.ToNullableInt(reader["IntValue"].ToString());
                    value.StringValue = reader["StringValue"].ToString();
                    value.BoolValue = ValueHelper.ToNullableBool(reader["BoolValue"].ToString());
                    value.DateTimeValue = ValueHelper.ToNullableDateTime(reader["DateTimeValue"].ToString());

                    // Matching works as in FetchByIds: a linear Find by Id, and values with no
                    // loaded parent are skipped.
                    Submission submission = submissions.Find(x => x.Id == value.SubmissionId);

                    if (submission != null)
                    {
                        submission.SubmittedValues.Add(value);
                    }
                }
            }

            // Returns all submissions for the form with their values attached; the list is empty
            // when none exist.
            return submissions;
        }

        /// <summary>
        /// Save the submission.
        /// </summary>
        /// <param name="command"></param>
        public void Save(SqlCommand command)
        {
            // The statement text is built up in stages. First comes the UPDATE or INSERT, then a
            // delete of the existing values, then one INSERT per value, and last a SELECT of the
            // id. All of it runs as one batch on a single ExecuteScalar.
            StringBuilder sql = new StringBuilder();
            // A set Id means the row already exists and is updated; a null Id means a new row is
            // inserted and its identity is read back.
            if (this.Id.HasValue)
            {
                // The UPDATE rewrites the status, document, payment and notes columns and stamps
                // ModifiedOn. It leaves FormId, SubmittedOn, SubmittedBy, ModifiedBy and IpAddress
                // as they are in the database.
                sql.Append("UPDATE Submissions SET ");
                sql.Append("    ApplicationComplete = @applicationComplete, ApplicantNotified = @applicantNotified, ");
                sql.Append("    ApplicantAccepted = @applicantAccepted, ApplicantOnWaitList = @applicantOnWaitList, ");
                sql.Append("    ApplicantDeclined = @applicantDeclined, ");
                sql.Append("    SupportingMaterialsOneReceived = @supportingMaterialsOneReceived, ");
                sql.Append("    SupportingMaterialsOneType = @supportingMaterialsOneType, ");
                sql.Append("    SupportingMaterialsTwoReceived = @supportingMaterialsTwoReceived, ");
                sql.Append("    SupportingMaterialsTwoType = @supportingMaterialsTwoType, ");
                sql.Append("    SupportingMaterialsThreeReceived = @supportingMaterialsThreeReceived, ");
                sql.Append("    SupportingMaterialsThreeType = @supportingMaterialsThreeType, ");
                sql.Append("    LetterOfRecommendationOneReceived = @letterOfRecommendationOneReceived, ");
                sql.Append("    LetterOfRecommendationTwoReceived = @letterOfRecommendationTwoReceived, ");
                sql.Append("    LetterOfRecommendationThreeReceived = @letterOfRecommendationThreeReceived, ");
                sql.Append("    PaymentReceived = @paymentReceived, PaymentType = @paymentType, ReceiptSent = @receiptSent, Notes = @notes, ");
                sql.Append("    ModifiedOn = @modifiedOn ");
                sql.Append("WHERE ");
                sql.Append("    Id = @id ");
            }
            else
            {
                // The INSERT writes FormId and both timestamps along with the status columns.
                // SubmittedBy, ModifiedBy and IpAddress are not among the inserted columns.
                sql.Append("INSERT INTO ");
                sql.Append("    Submissions ( ");
                sql.Append("        FormId, ApplicationComplete, ApplicantNotified, ");
                sql.Append("        ApplicantAccepted, ApplicantOnWaitList, ApplicantDeclined, ");
                sql.Append("        SupportingMaterialsOneReceived, SupportingMaterialsOneType, ");
                sql.Append("        SupportingMaterialsTwoReceived, SupportingMaterialsTwoType, ");
                sql.Append("        SupportingMaterialsThreeReceived, SupportingMaterialsThreeType, ");
                sql.Append("        LetterOfRecommendationOneReceived, LetterOfRecommendationTwoReceived, LetterOfRecommendationThreeReceived, ");
                sql.Append("        PaymentReceived, PaymentType, ReceiptSent, Notes, ");
                sql.Append("        SubmittedOn, ModifiedOn ");
                sql.Append("    ) ");
                sql.Append("VALUES ");
                sql.Append("    (");
                sql.Append("        @formId, @applicationComplete, @applicantNotified, ");
                sql.Append("        @applicantAccepted, @applicantOnWaitList, @applicantDeclined, ");
                sql.Append("        @supportingMaterialsOneReceived, @supportingMaterialsOneType, ");
                sql.Append("        @supportingMaterialsTwoReceived, @supportingMaterialsTwoType, ");
                sql.Append("        @supportingMaterialsThreeReceived, @supportingMaterialsThreeType, ");
                sql.Append("        @letterOfRecommendationOneReceived, @letterOfRecommendationTwoReceived, @letterOfRecommendationThreeReceived, ");
                sql.Append("        @paymentReceived, @paymentType, @receiptSent, @notes, ");
                sql.Append("        @submittedOn, @modifiedOn ");
                sql.Append("    )");
                // SCOPE_IDENTITY gives the identity created by the INSERT above in this scope.
                // Assigning it to @id lets the value statements and the final SELECT use the new
                // row's id within the same batch.
                sql.Append("SET @id = SCOPE_IDENTITY() ");
            }

            // @id is added in both branches. For an update it holds the existing Id; for an insert
            // it starts from the null Id and is overwritten by SCOPE_IDENTITY before anything
            // reads it.
            command.Parameters.Add("@id", System.Data.SqlDbType.Int).Value =
                ValueHelper.ToDbInt(this.Id);
            // FormId is assigned to the parameter directly rather than through a ValueHelper
            // conversion like the other columns. The same @formId is reused for every values row
            // inserted below.
            command.Parameters.Add(
                "@formId",
                System.Data.SqlDbType.Int).Value = this.FormId;
            command.Parameters.Add(
                "@applicationComplete",
                System.Data.SqlDbType.Bit).Value = ValueHelper.ToDbBool(this.ApplicationComplete);
            command.Parameters.Add(
                "@applicantNotified",
                System.Data.SqlDbType.DateTime).Value = ValueHelper.ToDbDateTime(this.ApplicantNotified);
            command.Parameters.Add(
                "@applicantAccepted",
                System.Data.SqlDbType.Bit).Value = ValueHelper.ToDbBool(this.ApplicantAccepted);
            command.Parameters.Add(
                "@applicantOnWaitList",
                System.Data.SqlDbType.Bit).Value = ValueHelper.ToDbBool(this.ApplicantOnWaitList);
            command.Parameters.Add(
                "@applicantDeclined",
                System.Data.SqlDbType.Bit).Value = ValueHelper.ToDbBool(this.ApplicantDeclined);
            command.Parameters.Add(
                "@supportingMaterialsOneReceived",
                System.Data.SqlDbType.Bit).Value = ValueHelper.ToDbBool(this.SupportingMaterialsOneReceived);
            // The text parameters declare sizes of 100 for the material types, 50 for the payment
            // type and 4000 for notes.
            command.Parameters.Add(
                "@supportingMaterialsOneType",
                System.Data.SqlDbType.NVarChar, 100).Value = ValueHelper.ToDbString(this.SupportingMaterialsOneType);
            command.Parameters.Add(
                "@supportingMaterialsTwoReceived",
                System.Data.SqlDbType.Bit).Value = ValueHelper.ToDbBool(this.SupportingMaterialsTwoReceived);
            command.Parameters.Add(
                "@supportingMaterialsTwoType",
                System.Data.SqlDbType.NVarChar, 100).Value = ValueHelper.ToDbString(this.SupportingMaterialsTwoType);
            command.Parameters.Add(
                "@supportingMaterialsThreeReceived",
                System.Data.SqlDbType.Bit).Value = ValueHelper.ToDbBool(this.SupportingMaterialsThreeReceived);
            command.Parameters.Add(
                "@supportingMaterialsThreeType",
                System.Data.SqlDbType.NVarChar, 100).Value = ValueHelper.ToDbString(this.SupportingMaterialsThreeType);
            command.Parameters.Add(
                "@letterOfRecommendationOneReceived",
                System.Data.SqlDbType.Bit).Value = ValueHelper.ToDbBool(this.LetterOfRecommendationOneReceived);
            command.Parameters.Add(
                "@letterOfRecommendationTwoReceived",
                System.Data.SqlDbType.Bit).Value = ValueHelper.ToDbBool(this.LetterOfRecommendationTwoReceived);
            command.Parameters.Add(
                "@letterOfRecommendationThreeReceived",
                System.Data.SqlDbType.Bit).Value = ValueHelper.ToDbBool(this.LetterOfRecommendationThreeReceived);
            command.Parameters.Add(
                "@paymentReceived",
                System.Data.SqlDbType.Bit).Value = ValueHelper.ToDbBool(this.PaymentReceived);
            command.Parameters.Add(
                "@paymentType",
                System.Data.SqlDbType.NVarChar, 50).Value = ValueHelper.ToDbString(this.PaymentType);
            command.Parameters.Add(
                "@receiptSent",
                System.Data.SqlDbType.Bit).Value = ValueHelper.ToDbBool(this.ReceiptSent);
            command.Parameters.Add(
                "@notes",
                System.Data.SqlDbType.NVarChar, 4000).Value = ValueHelper.ToDbString(this.Notes);
            // Both branches add the submission time from the web server's local clock, but only
            // the INSERT text references @submittedOn, so an update keeps the original time.
            command.Parameters.Add(
                "@submittedOn",
                System.Data.SqlDbType.DateTime).Value = DateTime.Now;
            // ModifiedOn is set from the local clock on every save, whether the row is inserted or
            // updated.
            command.Parameters.Add(
                "@modifiedOn",
                System.Data.SqlDbType.DateTime).Value = DateTime.Now;

            // Every existing value for this submission is removed before the current list is
            // inserted. The in-memory SubmittedValues therefore replaces the stored set
            // completely, and an empty list clears it.
            sql.Append("DELETE FROM SubmissionValues WHERE SubmissionId = @id ");
            // Starts at 1 and gives each value's parameters a unique suffix, so several INSERTs
            // can share one command without their names colliding.
            int counter = 1;

            // Each value adds one INSERT statement and six numbered parameters; a value's own Id,
            // SubmissionId and FormId properties are not written.
            foreach (SubmittedValue value in this.SubmittedValues)
            {
                sql.Append("INSERT INTO ");
                sql.Append("    SubmissionValues (SubmissionId, FieldId, ObjectId, ");
                sql.Append("    FormId, IntValue, StringValue, BoolValue, DateTimeValue) ");
                sql.Append("VALUES ( ");
                // With three values, the first INSERT uses @fieldId1, @objectId1 and so on, and
                // the third uses @fieldId3; every INSERT shares the single @id and @formId.
                sql.Append("    @id, @fieldId" + counter + ", ");
                sql.Append("    @objectId" + counter + ", @formId, ");
                sql.Append("    @intValue" + counter + ", ");
                sql.Append("    @stringValue" + counter + ", ");
                sql.Append("    @boolValue" + counter + ", ");
                sql.Append("    @dateTimeValue" + counter + ") ");

                // The parameters are added right after each INSERT's text and use the same suffix,
                // so the names in the text and in the collection match one for one.
                command.Parameters.Add("@fieldId" + counter, System.Data.SqlDbType.Int).Value = ValueHelper.ToDbInt(value.FieldId);
                command.Parameters.Add("@objectId" + counter, System.Data.SqlDbType.Int).Value = ValueHelper.ToDbInt(value.ObjectId);
                command.Parameters.Add("@intValue" + counter, System.Data.SqlDbType.Int).Value = ValueHelper.ToDbInt(value.IntValue);
                // StringValue is sent as NText, unlike the sized NVarChar parameters used for the
                // submission's own text columns.
                command.Parameters.Add("@stringValue" + counter, System.Data.SqlDbType.NText).Value = ValueHelper.ToDbString(value.StringValue);
                command.Parameters.Add("@boolValue" + counter, System.Data.SqlDbType.Bit).Value = ValueHelper.ToDbBool(value.BoolValue);
                command.Parameters.Add("@dateTimeValue" + counter, System.Data.SqlDbType.DateTime).Value = ValueHelper.ToDbDateTime(value.DateTimeValue);

                // Incremented only after both the text and the parameters for this value have been
                // added, so the suffixes run 1, 2, 3 and so on without gaps.
                counter++;
            }

            // Adds a final SELECT so the batch returns the id that the values were written under.
            sql.Append("SELECT @id ");

            // The command text is set only here, after every statement and parameter has been
            // added.
            command.CommandText = sql.ToString();
            // ExecuteScalar returns the first column of the first row, which is the one SELECT @id
            // in the batch. For an insert this gives the object its new identity, so a later Save
            // takes the update branch.
            this.Id = Convert.ToInt32(command.ExecuteScalar());
        }

        /// <summary>
        /// Delete the submission.
        /// </summary>
        /// <param name="command"></param>
        public void Delete(SqlCommand command)
        {
            // The submission row and its values are deleted in one batch that shares a single
            // parameter.
            StringBuilder sql = new StringBuilder();
            sql.Append("DELETE FROM ");
            sql.Append("    Submissions ");
            sql.Append("WHERE ");
            sql.Append("    Id = @submissionId ");

            sql.Append("DELETE FROM ");
            sql.Append("    SubmissionValues ");
            sql.Append("WHERE ");
            sql.Append("    SubmissionId = @submissionId ");

            // The id goes through ValueHelper.ToDbInt, the same conversion Save uses for @id.
            command.Parameters.Add("@submissionId", System.Data.SqlDbType.Int).Value =
                ValueHelper.ToDbInt(this.Id);
            command.CommandText = sql.ToString();
            // ExecuteNonQuery runs both DELETE statements; the object itself, including its Id and
            // values, is left unchanged in memory.
            command.ExecuteNonQuery();
        }

        /// <summary>
        /// Delete all submission for a given form.
        /// </summary>
        /// <param name="command"></param>
        /// <param name="formId"></param>
        public static void DeleteAllForForm(SqlCommand command, int formId)
        {
            // Removes every submission of a form and every values row tagged with that form, in
            // one batch.
            StringBuilder sql = new StringBuilder();
            sql.Append("DELETE FROM ");
            sql.Append("     Submissions ");
            sql.Append("WHERE ");
            sql.Append("    FormId = @formId ");

            sql.Append("DELETE FROM ");
            sql.Append("    SubmissionValues ");
            sql.Append("WHERE ");
            // Values are chosen by their own FormId column, the one Save fills from the parent's
            // FormId, rather than by looking up their parent submissions.
            sql.Append("    FormId = @formId ");

            // The form id is a typed parameter that both DELETE statements share.
            command.Parameters.Add("@formId", System.Data.SqlDbType.Int).Value = formId;
            command.CommandText = sql.ToString();
            // Runs both deletes in one round trip; nothing is returned.
            command.ExecuteNonQuery();
        }
    }
}
