/*
 * Holds one course row and its data access. The static fetch methods set SQL text and parameters
 * on a caller-supplied SqlCommand, run it, and map each row through PopulateCourseWithData. Save
 * chooses between UPDATE and INSERT by whether Id has a value, then writes the resulting id back
 * to Id. Delete removes the Courses row by Id. The caller owns the command and its open
 * connection, and each method adds parameters without clearing them, so a command reused across
 * calls keeps parameters from earlier calls unless the caller clears them.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data;
using CourseRegistration.Helpers;
using System.Text;

namespace CourseRegistration.Models
{
    public class Course
    {
        #region Fields and Properties
        /// <summary>
        /// Null until the course is saved or fetched; Save uses it to pick INSERT or UPDATE.
        /// </summary>
        private int? _id;
        private string _name;
        private string _dateAndTime;
        private string _description;
        private string _confirmationMessage;
        /// <summary>
        /// Null start or end dates are stored as NULL and excluded from both the active and the
        /// inactive lists.
        /// </summary>
        private DateTime? _registrationStartDate;
        private DateTime? _registrationEndDate;
        private string _bannerImage;
        private bool _usesVoucher;
        private string _submitterAction;
        private string _adminEmail;
        /// <summary>
        /// Fetched courses get a Form holding only its Id, taken from the joined Forms row.
        /// </summary>
        private Form _registrationForm;

        public int? Id { get { return this._id; } set { this._id = value; } }
        public string Name { get { return this._name; } set { this._name = value; } }
        public string DateAndTime { get { return this._dateAndTime; } set { this._dateAndTime = value; } }
        public string Description { get { return this._description; } set { this._description = value; } }
        public string ConfirmationMessage { get { return this._confirmationMessage; } set { this._confirmationMessage = value; } }
        public DateTime? RegistrationStartDate { get { return this._registrationStartDate; } set { this._registrationStartDate = value; } }
        public DateTime? RegistrationEndDate { get { return this._registrationEndDate; } set { this._registrationEndDate = value; } }
        public string BannerImage { get { return this._bannerImage; } set { this._bannerImage = value; } }
        public bool UsesVoucher { get { return this._usesVoucher; } set { this._usesVoucher = value; } }

        /// <summary>
        /// Stores an action, which is a verb, such as Submit, Nominate, Register or Apply.
        /// </summary>
        public string SubmitterAction {
            get {
                return this._submitterAction;
            }
            set {
                this._submitterAction = value;
            }
        }

        /// <summary>
        /// Returns the SubmitterAction value, mapped to a singular noun.
        /// </summary>
        public string SubmitterActionSingularNoun {
            // The match is exact and case-sensitive. "Nominate" gives "Nomination", but "apply",
            // "Register", an empty string or null all give "Registration".
            get {
                if (this.SubmitterAction == "Apply") return "Application";
                else if (this.SubmitterAction == "Nominate") return "Nomination";
                else return "Registration";
            }
        }

        /// <summary>
        /// Returns the SubmitterAction value, mapped to a plural noun.
        /// </summary>
        public string SubmitterActionPluralNoun {
            // Same mapping as the singular noun, pluralised; the course page uses it in its
            // registration-dates sentence.
            get {
                if (this.SubmitterAction == "Apply") return "Applications";
                else if (this.SubmitterAction == "Nominate") return "Nominations";
                else return "Registrations";
            }
        }

        public string AdminEmail { get { return this._adminEmail; } set { this._adminEmail = value; } }

        public Form RegistrationForm { get { return this._registrationForm; } set { this._registrationForm = value; } }

        #endregion

        #region Fetch Methods

        /// <summary>
        /// Fetches a course by id.
        /// </summary>
        /// <param name="command">SQL command</param>
        /// <param name="id">Course id</param>
        /// <returns>A course object</returns>
        public static Course FetchById(SqlCommand command, int id)
        {
            // Stays null when no row matches, which callers must handle.
            Course course = null;

            var sql = new StringBuilder();
            sql.Append("SELECT ");
            sql.Append("    c.Id, c.Name, c.DateAndTime, c.RegistrationStartDate, ");
            sql.Append("    c.RegistrationEndDate, c.Description, c.ConfirmationMessage, ");
            sql.Append("    c.BannerImage, c.UsesVoucher, c.SubmitterAction, c.AdminEmail, ");
            sql.Append("    f.Id AS FormId ");
            sql.Append("FROM ");
            sql.Append("    Courses c ");
            // Because of the inner join, a course with no Forms row is never returned. A course
            // with several forms produces one row per form, and this method reads only the first.
            sql.Append("    INNER JOIN Forms f ON c.Id = f.CourseId ");
            sql.Append("WHERE ");
            sql.Append("    c.Id = @id ");

            command.Parameters.Add("@id", SqlDbType.Int).Value = id;
            command.CommandText = sql.ToString();

            using (var reader = command.ExecuteReader())
            {
                // Only the first row is read; any further joined rows are ignored.
                if (reader.Read())
                {
                    course = PopulateCourseWithData(reader);
                }
            }

            return course;
        }

        /// <summary>
        /// Fetches all active courses.
        /// </summary>
        /// <param name="command">SQL command</param>
        /// <returns>A list of courses</returns>
        public static List<Course> FetchActive(SqlCommand command)
        {
            // Ordered by name; an empty list, never null, when nothing matches.
            var courses = new List<Course>();

            var sql = new StringBuilder();
            sql.Append("SELECT ");
            sql.Append("    c.Id, c.Name, c.DateAndTime, c.RegistrationStartDate, ");
            sql.Append("    c.RegistrationEndDate, c.Description, c.ConfirmationMessage, ");
            sql.Append("    c.BannerImage, c.UsesVoucher, c.SubmitterAction, c.AdminEmail, ");
            sql.Append("    f.Id AS FormId ");
            sql.Append("FROM ");
            sql.Append("    Courses c ");
            sql.Append("    INNER JOIN Forms f ON c.Id = f.CourseId ");
            sql.Append("WHERE ");
            // BETWEEN includes both ends, so a course is active from its start instant through its
            // end instant. A row with a NULL start or end compares as unknown and is left out.
            sql.Append("    @today BETWEEN c.RegistrationStartDate AND c.RegistrationEndDate ");
            sql.Append("ORDER BY ");
            sql.Append("    c.Name ");

            // Uses the web server's local clock, not the database server's.
            command.Parameters.Add("@today", SqlDbType.DateTime).Value = DateTime.Now;
            command.CommandText = sql.ToString();

            using (var reader = command.ExecuteReader())
            {
                while (reader.Read())
                {
                    var course = PopulateCourseWithData(reader);
                    courses.Add(course);
                }
            }

            return courses;
        }

        /// <summary>
        /// Fetches all inactive courses.
        /// </summary>
        /// <param name="command">SQL command</param>
        /// <returns>A list of courses</returns>
        public static List<Course> FetchInactive(SqlCommand command)
        {
            // Holds courses outside their registration window, ordered by name.
            var courses = new List<Course>();

            var sql = new StringBuilder();
            sql.Append("SELECT ");
            sql.Append("    c.Id, c.Name, c.DateAndTime, c.RegistrationStartDate, ");
            sql.Append("    c.RegistrationEndDate, c.Description, c.ConfirmationMessage, ");
            sql.Append("    c.BannerImage, c.UsesVoucher, c.SubmitterAction, c.AdminEmail, ");
            sql.Append("    f.Id AS FormId ");
            sql.Append("FROM ");
            sql.Append("    Courses c ");
            sql.Append("    INNER JOIN Forms f ON c.Id = f.CourseId ");
            sql.Append("WHERE ");
            // NOT BETWEEN with a NULL bound is also unknown. A course missing either date
            // therefore appears in neither this list nor the active one, only in FetchAll.
            sql.Append("    @today NOT BETWEEN c.RegistrationStartDate AND c.RegistrationEndDate ");
            sql.Append("ORDER BY ");
            sql.Append("    c.Name ");

            command.Parameters.Add("@today", SqlDbType.DateTime).Value = DateTime.Now;
            command.CommandText = sql.ToString();

            using (var reader = command.ExecuteReader())
            {
                while (reader.Read())
                {
                    var course = PopulateCourseWithData(reader);
                    courses.Add(course);
                }
            }

            return courses;
        }

        /// <summary>
        /// Fetches all courses.
        /// </summary>
        /// <param name="command">SQL command</param>
        /// <returns>A list of courses</returns>
        public static List<Course> FetchAll(SqlCommand command)
        {
            // Returns every course that has a form, regardless of dates, ordered by name.
            var courses = new List<Course>();

            var sql = new StringBuilder();
            sql.Append("SELECT ");
            sql.Append("    c.Id, c.Name, c.DateAndTime, c.RegistrationStartDate, ");
            sql.Append("    c.RegistrationEndDate, c.Description, c.ConfirmationMessage, ");
            sql.Append("    c.BannerImage, c.UsesVoucher, c.SubmitterAction, c.AdminEmail, ");
            sql.Append("    f.Id AS FormId ");
            sql.Append("FROM ");
            sql.Append("    Courses c ");
            sql.Append("    INNER JOIN Forms f ON c.Id = f.CourseId ");
            sql.Append("ORDER BY ");
            sql.Append("    c.Name ");

            command.Parameters.Add("@today", SqlDbType.DateTime).Value = DateTime.Now;
            command.CommandText = sql.ToString();

            using (var reader = command.ExecuteReader())
            {
                while (reader.Read())
                {
                    var course = PopulateCourseWithData(reader);
                    courses.Add(course);
                }
            }

            return courses;
        }

        /// <summary>
        /// Populates a course object from a reader.
        /// </summary>
        private static Course PopulateCourseWithData(SqlDataReader reader)
        {
            // Every column is read through ToString(). A database NULL therefore becomes an empty
            // string for the text properties rather than null, and the ValueHelper conversions
            // receive an empty string for NULL ids, dates and flags.
            var course = new Course {
                Id = ValueHelper.ToNullableInt(reader["Id"].ToString()),
                Name = reader["Name"].ToString(),
                DateAndTime = reader["DateAndTime"].ToString(),
                RegistrationStartDate = ValueHelper.ToNullableDateTime(reader["RegistrationStartDate"].ToString()),
                RegistrationEndDate = ValueHelper.ToNullableDateTime(reader["RegistrationEndDate"].ToString()),
                Description = reader["Description"].ToString(),
                ConfirmationMessage = reader["ConfirmationMessage"].ToString(),
                BannerImage = reader["BannerImage"].ToString(),
                RegistrationForm = new Form {
                    Id = ValueHelper.ToNullableInt(reader["FormId"].ToString())
                },
                UsesVoucher = ValueHelper.ToBool(reader["UsesVoucher"].ToString()),
                SubmitterAction = reader["SubmitterAction"].ToString(),
                AdminEmail = reader["AdminEmail"].ToString()
            };
            
            return course;
        }

        #endregion

        #region Save

        /// <summary>
        /// Saves a course object.
        /// </summary>
        /// <param name="command">The SQL command</param>
        public void Save(SqlCommand command)
        {
            // Both branches end with a SELECT so that ExecuteScalar returns the row's id either
            // way.
            var sql = new StringBuilder();

            // Save Course
            if (Id.HasValue) {
                // The trailing SELECT @id returns the same id even when no row matched, so Id is
                // unchanged after an update.
                sql.Append("UPDATE Courses SET ");
                sql.Append("    Name = @name, DateAndTime = @dateAndTime, ");
                sql.Append("    RegistrationStartDate = @registrationStartDate, ");
                sql.Append("    RegistrationEndDate = @registrationEndDate, ");
                sql.Append("    Description = @description, ConfirmationMessage = @confirmationMessage, ");
                sql.Append("    BannerImage = @bannerImage, UsesVoucher = @usesVoucher, ");
                sql.Append("    SubmitterAction = @submitterAction, AdminEmail = @adminEmail ");
                sql.Append("WHERE ");
                sql.Append("    Id = @id ");
                sql.Append("SELECT @id ");
            } else {
                // SCOPE_IDENTITY returns the identity value generated by this INSERT in the
                // current scope, unaffected by inserts made in other sessions.
                sql.Append("INSERT INTO ");
                sql.Append("    Courses ( Name, DateAndTime, RegistrationStartDate, ");
                sql.Append("    RegistrationEndDate, Description, ConfirmationMessage, ");
                sql.Append("    BannerImage, UsesVoucher, SubmitterAction, AdminEmail ) ");
                sql.Append("VALUES ( ");
                sql.Append("    @name, @dateAndTime, @registrationStartDate, ");
                sql.Append("    @registrationEndDate, @description, @confirmationMessage, ");
                sql.Append("    @bannerImage, @usesVoucher, @submitterAction, @adminEmail ");
                sql.Append(") ");
                sql.Append("SELECT SCOPE_IDENTITY() ");
            }

            
            // Bound in both branches, although the INSERT text does not reference @id.
            command.Parameters.Add("@id", SqlDbType.Int).Value = ValueHelper.ToDbInt(this.Id);
            command.Parameters.Add("@name", SqlDbType.NVarChar, 500).Value = ValueHelper.ToDbString(this.Name);
            command.Parameters.Add("@dateAndTime", SqlDbType.NVarChar, 500).Value = ValueHelper.ToDbString(this.DateAndTime);
            // A missing date is sent as DBNull, so the column is stored as NULL rather than a
            // default date.
            command.Parameters.Add("@registrationStartDate", SqlDbType.DateTime, 100).Value = (object)this.RegistrationStartDate ?? DBNull.Value;
            command.Parameters.Add("@registrationEndDate", SqlDbType.DateTime, 100).Value = (object)this.RegistrationEndDate ?? DBNull.Value;
            command.Parameters.Add("@description", SqlDbType.NVarChar).Value = ValueHelper.ToDbString(this.Description);
            command.Parameters.Add("@confirmationMessage", SqlDbType.NVarChar).Value = ValueHelper.ToDbString(this.ConfirmationMessage);
            command.Parameters.Add("@bannerImage", SqlDbType.NVarChar).Value = ValueHelper.ToDbString(this.BannerImage);
            // The bool maps directly to a SQL bit (true → 1).
            command.Parameters.Add("@usesVoucher", SqlDbType.Bit).Value = this.UsesVoucher;
            command.Parameters.Add("@submitterAction", SqlDbType.NVarChar, 50).Value = ValueHelper.ToDbString(this.SubmitterAction);
            command.Parameters.Add("@adminEmail", SqlDbType.NVarChar, 100).Value = ValueHelper.ToDbString(this.AdminEmail);
            command.CommandText = sql.ToString();

            // For an insert, SCOPE_IDENTITY comes back as a decimal, and Convert.ToInt32 turns it
            // into the new int id. For an update, it is the existing id passed back.
            this.Id = Convert.ToInt32(command.ExecuteScalar());
        }

        #endregion

        /// <summary>
        /// Deletes a course.
        /// </summary>
        /// <param name="command">The SQL command</param>
        public void Delete(SqlCommand command)
        {
            // Removes only the Courses row; this statement does nothing to the Forms rows that
            // reference the course.
            var sql = new StringBuilder();
            sql.Append("DELETE FROM ");
            sql.Append("    Courses ");
            sql.Append("WHERE ");
            sql.Append("    Id = @courseId ");

            command.Parameters.Add("@courseId", SqlDbType.Int).Value = ValueHelper.ToDbInt(this.Id);
            command.CommandText = sql.ToString();
            // The number of affected rows is ignored, so deleting an id that no longer exists is
            // silent.
            command.ExecuteNonQuery();
        }
    }
}
