/*
 * Persists a form object to the Objects table, storing scalar columns directly and Fields and
 * Properties as camel-case JSON text. Save updates when Id is positive; otherwise it inserts,
 * takes the new identity, stamps FormId and the new ObjectId on every field, and rewrites the row
 * so the stored field JSON carries those ids. Delete removes the object row and its submission
 * values in one batch. Callers supply an open SqlCommand and clear its parameters between calls.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
using CourseRegistration.Helpers;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace CourseRegistration.Models
{
    /// <summary>
    /// FieldType has no constraint, but an insert casts each field to IFormField, so any field type
    /// used here must implement it.
    /// </summary>
    public class FormObjectBase<FieldType, PropertiesType> : IFormObject
    {
        public int? Id { get; set; }
        public int? FormId { get; set; }
        public String ObjectType { get; set; }
        public String Name { get; set; }
        public int Position { get; set; }

        public List<FieldType> Fields { get; set; }
        public PropertiesType Properties { get; set; }

        public void Save(SqlCommand command)
        {
            StringBuilder query = new StringBuilder();
            bool isInsert = false;
            // A null, zero or negative Id takes the insert branch, so an object created on the
            // client with Id 0 is inserted.
            if (this.Id.HasValue && this.Id.Value > 0)
            {
                query.Append("UPDATE Objects SET ");
                query.Append("    FormId = @formId, ObjectType = @objectType, Name = @name, ");
                query.Append("    Position = @position, Fields = @fields, Properties = @properties ");
                query.Append("WHERE ");
                query.Append("    Id = @id ");
                query.Append("SELECT @id ");
            }
            else
            {
                isInsert = true;
                query.Append("INSERT INTO ");
                query.Append("    Objects (FormId, ObjectType, Name, Position, Fields, Properties) ");
                query.Append("VALUES ");
                query.Append("    (@formId, @objectType, @name, @position, @fields, @properties)");
                // SCOPE_IDENTITY returns the identity created by this insert as a decimal, which
                // Convert.ToInt32 turns into the new Id.
                query.Append("SELECT SCOPE_IDENTITY() ");
            }

            command.Parameters.Add("@id", SqlDbType.Int).Value = this.Id.ToDbInt();
            command.Parameters.Add("@formId", SqlDbType.Int).Value = this.FormId;
            command.Parameters.Add("@objectType", SqlDbType.NVarChar, 100).Value = this.ObjectType;
            command.Parameters.Add("@name", SqlDbType.NVarChar, 100).Value = this.Name.ToDbString();
            command.Parameters.Add("@position", SqlDbType.Int).Value = this.Position;

            JsonSerializerSettings serializerSettings = new JsonSerializerSettings();
            serializerSettings.ContractResolver = new CamelCasePropertyNamesContractResolver();
            command.Parameters.Add("@fields", SqlDbType.NText).Value = JsonConvert.SerializeObject(this.Fields, Formatting.Indented, serializerSettings);
            command.Parameters.Add("@properties", SqlDbType.NText).Value = JsonConvert.SerializeObject(this.Properties, Formatting.Indented, serializerSettings);

            command.CommandText = query.ToString();

            this.Id = Convert.ToInt32(command.ExecuteScalar());

            // The fields did not know their object id when the insert ran, so the JSON it wrote
            // lacks them. This second pass records the ids.
            if (isInsert)
            {
                foreach (FieldType field in Fields)
                {
                    IFormField formField = (IFormField)field;
                    formField.FormId = FormId;
                    formField.ObjectId = Id;
                }
                // The same parameter names are added again below, so the list is cleared first.
                command.Parameters.Clear();

                query = new StringBuilder();
                query.Append("UPDATE Objects SET ");
                // Name is not in this update because the insert has just written it.
                query.Append("    FormId = @formId, ObjectType = @objectType, Position = @position, ");
                query.Append("    Fields = @fields, Properties = @properties ");
                query.Append("WHERE ");
                query.Append("    Id = @id ");

                command.Parameters.Add("@id", SqlDbType.Int).Value = this.Id.ToDbInt();
                command.Parameters.Add("@formId", SqlDbType.Int).Value = this.FormId;
                command.Parameters.Add("@objectType", SqlDbType.NVarChar, 100).Value = this.ObjectType;
                command.Parameters.Add("@position", SqlDbType.Int).Value = this.Position;
                command.Parameters.Add("@fields", SqlDbType.NText).Value = JsonConvert.SerializeObject(this.Fields, Formatting.Indented, serializerSettings);
                command.Parameters.Add("@properties", SqlDbType.NText).Value = JsonConvert.SerializeObject(this.Properties, Formatting.Indented, serializerSettings);

                command.CommandText = query.ToString();

                command.ExecuteNonQuery();
            }
        }

        public void Delete(SqlCommand command)
        {
            StringBuilder query = new StringBuilder();
            query.Append("DELETE FROM ");
            query.Append("    Objects ");
            query.Append("WHERE ");
            query.Append("    Id = @objectId ");

            query.Append("DELETE FROM ");
            query.Append("    SubmissionValues ");
            query.Append("WHERE ");
            query.Append("    ObjectId = @objectId ");

            // One parameter serves both statements, and a single ExecuteNonQuery runs both
            // deletes.
            command.Parameters.Add("@objectId", SqlDbType.Int).Value = this.Id.ToDbInt();

            command.CommandText = query.ToString();
            command.ExecuteNonQuery();
        }
    }
}
