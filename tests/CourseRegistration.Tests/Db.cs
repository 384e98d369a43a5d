/*
 * Test helpers that reach the site's database through the site's own model classes and find the
 * site's folder on disk. Run opens a fresh connection and one SqlCommand with empty text for each
 * call and passes that command to a delegate; every other helper here queries through it. When one
 * command saves several models in turn, its parameters must be cleared between saves. NewCourse
 * and BuildNineBlockForm set up data the way the site's pages do, and FindCourse reads a course
 * back by name.
 */
using System;
using System.Data.SqlClient;
using System.IO;
using CourseRegistration.Models;

namespace CourseRegistration.Tests
{
    /// <summary>
    /// The running site's database and folders, read and set up through the site's own models.
    /// </summary>
    public static class Db
    {
        public const string ConnectionString = "Data Source=127.0.0.1,1433;Initial Catalog=CourseRegistration;User ID=tests;Password=tests;Encrypt=false";

        /// <summary>
        /// Goes five folders up from the test output folder and then into src, which is the site's
        /// folder; uploaded banners go in its Content/Banners.
        /// </summary>
        public static readonly string SiteFolder = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../../src"));

        /// <summary>
        /// The delegate sets the command text and parameters itself. The command and the connection
        /// are disposed as soon as it returns, so it must finish reading before it returns.
        /// </summary>
        public static T Run<T>(Func<SqlCommand, T> query)
        {
            using (SqlConnection connection = new SqlConnection(ConnectionString))
            {
                connection.Open();
                using (SqlCommand command = new SqlCommand(string.Empty, connection))
                {
                    return query(command);
                }
            }
        }

        public static string UniqueName(string prefix)
        {
            // Keeps the first eight hex digits of a new GUID, for example "Course 3f2a9c1b", which
            // makes a name that is unique in practice.
            return prefix + " " + Guid.NewGuid().ToString("N").Substring(0, 8);
        }

        /// <summary>
        /// A course with its (empty) form, as Courses/Edit.aspx saves a new one.
        /// </summary>
        public static Course NewCourse(string name, DateTime? start, DateTime? end)
        {
            return Run(command =>
            {
                Course course = new Course { Name = name, RegistrationStartDate = start, RegistrationEndDate = end, SubmitterAction = "Register", AdminEmail = "registrations@medcenter.example" };
                course.Save(command);
                // Clearing the parameters lets the same command save the form next.
                command.Parameters.Clear();
                // The form needs the course's id, so the course must be saved first.
                Form form = new Form { CourseId = course.Id };
                form.Save(command);
                command.Parameters.Clear();
                // The returned course carries its form, so callers can read RegistrationForm.Id.
                course.RegistrationForm = form;
                return course;
            });
        }

        /// <summary>
        /// The nine blocks of NineBlocks.json, saved into the course's form through
        /// Forms/Build.aspx as its script posts them.
        /// </summary>
        public static Form BuildNineBlockForm(WebSession session, Course course)
        {
            int formId = course.RegistrationForm.Id.Value;
            session.Get("/Forms/Build.aspx?formId=" + formId);
            // Every "formId": 0 in the file is rewritten to the real form id before posting. The
            // text must match exactly, including the space, or Replace changes nothing.
            string blocks = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "NineBlocks.json")).Replace("\"formId\": 0", "\"formId\": " + formId);
            // The builder tests expect to read back the value 15 posted in
            // hfLastFormScopeUniqueId.
            session.PostBack(new System.Collections.Generic.Dictionary<string, string>
            {
                { "hfFormObjectsJson", blocks }, { "hfLastFormScopeUniqueId", "15" }, { "btnSaveForm", "Save" }
            });
            // Reads the form back from the database rather than from the page.
            return Run(command => Form.FetchById(command, formId));
        }

        public static Course FindCourse(string name)
        {
            // Searches all courses in turn and returns null when no name matches. The delete test
            // relies on that null.
            return Run(command => Course.FetchAll(command).Find(x => x.Name == name));
        }
    }
}
