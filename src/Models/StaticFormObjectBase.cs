using System;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
using System.Xml;
using Newtonsoft.Json;
using CourseRegistration.Helpers;

namespace CourseRegistration.Models
{
    /// <summary>
    /// A base class for a static object in a registration form.
    /// </summary>
    /// <typeparam name="PropertiesType">The type of object the field properties are.</typeparam>
    public class StaticFormObjectBase<PropertiesType> : IFormObject
    {
        #region Class-level fields

        private int? id;
        private int? formId;
        private string objectType;
        private string name;
        private int position;
        private PropertiesType properties;

        #endregion
        
        #region Properties

        /// <summary>
        /// Unique identifier of the form object.
        /// </summary>
        public int? Id { get { return id; } set { id = value; } }

        /// <summary>
        /// Unique identifier of the form.
        /// </summary>
        public int? FormId { get { return formId; } set { formId = value; } }

        /// <summary>
        /// The type name describing the class of form object.
        /// </summary>
        public string ObjectType { get { return objectType; } set { objectType = value; } }

        /// <summary>
        /// The name of the form object.
        /// </summary>
        public string Name { get { return name; } set { name = value; } }

        /// <summary>
        /// The position of the form object.
        /// </summary>
        public int Position { get { return position; } set { position = value; } }


        /// <summary>
        /// The properties of the form object.
        /// </summary>
        public PropertiesType Properties { get { return properties; } set { properties = value; } }

        #endregion
        
        #region Data access methods

        /// <summary>
        /// Save the form object to the database.
        /// </summary>
        /// <param name="command">The System.Data.SqlClient.SqlCommand to use for querying the database.</param>
        public void Save(SqlCommand command)
        {
            StringBuilder query = new StringBuilder();

            #region Build the query

            // Only a positive Id counts as an existing row. A null, zero or negative Id inserts a
            // new one.
            if (this.Id.HasValue && this.Id.Value > 0)
            {
                // UPDATE
                query.Append("UPDATE Objects SET ");
                query.Append("    FormId = @formId, ObjectType = @objectType, Position = @position, ");
                query.Append("    Properties = @properties ");
                query.Append("WHERE ");
                query.Append("    Id = @id ");
                // Both branches end with a SELECT, so ExecuteScalar returns an id either way. An
                // update returns @id even when no row matched.
                query.Append("SELECT @id ");
            }
            else
            {
                // INSERT
                query.Append("INSERT INTO ");
                query.Append("    Objects (FormId, ObjectType, Position, Properties) ");
                query.Append("VALUES ");
                query.Append("    (@formId, @objectType, @position, @properties)");
                // The closing parenthesis before SELECT separates the two statements, so the batch
                // still parses without a space.
                query.Append("SELECT SCOPE_IDENTITY() ");
            }

            #endregion

            #region Set query parameters

            // @id is bound in both branches even though the insert text does not use it.
            // Parameters are added without being cleared, so callers clear them before reusing the
            // command.
            command.Parameters.Add("@id", System.Data.SqlDbType.Int).Value = this.Id.ToDbInt();
            command.Parameters.Add("@formId", System.Data.SqlDbType.Int).Value = this.FormId;
            command.Parameters.Add("@objectType", System.Data.SqlDbType.NVarChar, 100).Value = this.ObjectType;
            command.Parameters.Add("@position", System.Data.SqlDbType.Int).Value = this.Position;

            JsonSerializerSettings options = new JsonSerializerSettings { ContractResolver = new Newtonsoft.Json.Serialization.CamelCasePropertyNamesContractResolver() };
            // Properties are stored as indented JSON with camelCase keys, e.g. ShowOnVoucher
            // becomes "showOnVoucher".
            command.Parameters.Add("@properties", System.Data.SqlDbType.NText).Value = Newtonsoft.Json.JsonConvert.SerializeObject(this.Properties, Newtonsoft.Json.Formatting.Indented, options);

            #endregion

            command.CommandText = query.ToString();
            // Writes the returned id back, so after an insert this object holds the new identity
            // and a second Save becomes an update.
            this.Id = Convert.ToInt32(command.ExecuteScalar());
        }

        /// <summary>
        /// Delete a form object from the database.
        /// </summary>
        /// <param name="command">The System.Data.SqlClient.SqlCommand to use for querying the database.</param>
        public void Delete(SqlCommand command)
        {
            StringBuilder query = new StringBuilder();

            #region Build the query

            // DELETE form object
            query.Append("DELETE FROM ");
            query.Append("    Objects ");
            query.Append("WHERE ");
            // Both deletes run in one batch and share a single parameter. They are atomic only if
            // the command carries a transaction.
            query.Append("    Id = @objectId ");

            // DELETE any corresponding submitted values
            query.Append("DELETE FROM ");
            query.Append("    SubmissionValues ");
            query.Append("WHERE ");
            query.Append("    ObjectId = @objectId ");

            #endregion

            command.Parameters.Add("@objectId", System.Data.SqlDbType.Int).Value = this.Id.ToDbInt();

            command.CommandText = query.ToString();
            command.ExecuteNonQuery();
        }

        #endregion
    }
}
