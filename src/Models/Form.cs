/*
 * Models a form and its ordered form objects, and persists them through a SqlCommand supplied by
 * the caller. FetchById loads the form row and its objects in one batch, choosing each object's
 * concrete type from its ObjectType column and filling it from JSON. Save inserts or updates the
 * form row and writes the key back to Id. UpdateSubmissionData brings stored submission values in
 * line with edited checkbox, table and drop-down objects. The Find methods pick out name and email
 * objects by name or label. Each database method adds parameters to the command it is given, so
 * that command must not already hold those names.
 */
using CourseRegistration.Helpers;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
using System.Web;

namespace CourseRegistration.Models
{
    public class Form
    {
        private Int32? _id = null;
        private Int32? _courseId = null;
        /// <summary>
        /// Saved and reloaded with the form row; no method here changes it.
        /// </summary>
        private Int32 _lastFormScopeUniqueId = 0;
        private List<IFormObject> _formObjects = null;

        public Int32? Id { get { return _id; } set { _id = value; } }
        public Int32? CourseId { get { return _courseId; } set { _courseId = value; } }
        public Int32 LastFormScopeUniqueId { get { return _lastFormScopeUniqueId; } set { _lastFormScopeUniqueId = value; } }
        public List<IFormObject> FormObjects { get { return _formObjects; } set { _formObjects = value; } }

        /// <summary>
        /// Starts with an empty object list, so FormObjects is not null unless the setter is given
        /// null.
        /// </summary>
        public Form()
        {
            FormObjects = new List<IFormObject>();
        }

        public void Save(SqlCommand command)
        {
            StringBuilder sql = new StringBuilder();

            if (Id.HasValue)
            {
                sql.Append("UPDATE Forms SET ");
                sql.Append("    CourseId = @courseId, ");
                sql.Append("    LastFormScopeUniqueId = @lastFormScopeUniqueId ");
                sql.Append("WHERE ");
                sql.Append("    Id = @id ");
                sql.Append("SELECT @id ");
            }
            else
            {
                sql.Append("INSERT INTO ");
                sql.Append("    Forms (CourseId, LastFormScopeUniqueId) ");
                sql.Append("VALUES ( ");
                sql.Append("    @courseId, @lastFormScopeUniqueId ");
                sql.Append(") ");
                sql.Append("SELECT SCOPE_IDENTITY() ");
            }

            // @id is added in both branches and holds DBNull.Value for a new form; the INSERT
            // branch does not refer to it.
            command.Parameters.Add("@id", System.Data.SqlDbType.Int).Value = ValueHelper.ToDbInt(Id);
            command.Parameters.Add("@courseId", System.Data.SqlDbType.Int).Value = ValueHelper.ToDbInt(CourseId);
            // The non-nullable counter converts to Int32? here, so it is always passed as a
            // number, never DBNull.
            command.Parameters.Add("@lastFormScopeUniqueId", System.Data.SqlDbType.Int).Value = ValueHelper.ToDbInt(LastFormScopeUniqueId);
            command.CommandText = sql.ToString();
            // Convert.ToInt32 accepts both the decimal that SCOPE_IDENTITY returns and the int
            // from SELECT @id.
            Id = Convert.ToInt32(command.ExecuteScalar());
        }

        /// <summary>
        /// Builds one batch for the objects in FormObjects and runs it once. For a checkboxes or
        /// table object, that object's rows whose FieldId is no longer among its fields are
        /// deleted. For a drop-down, rows whose IntValue is not a current choice Id are deleted.
        /// Checkbox rows then take each field's current label as StringValue, and drop-down rows
        /// each choice's current title. Other object types add nothing.
        /// </summary>
        public void UpdateSubmissionData(SqlCommand command)
        {
            // Shared by all objects so parameter names stay unique within the batch, e.g. two
            // checkbox objects with 2 and 3 fields use @stringValue1 to @stringValue5.
            int parameterNumber = 1;
            StringBuilder sql = new StringBuilder();
            List<String> fieldIds = null, choicesIds = null;

            foreach (IFormObject formObject in FormObjects)
            {
                if (formObject is CheckboxesObject)
                {
                    fieldIds = ((CheckboxesObject)formObject).Fields.Select(x => x.Id.Value.ToString()).ToList();

                    sql.Append("DELETE FROM ");
                    sql.Append("    SubmissionValues ");
                    sql.Append("WHERE ");
                    sql.Append("    ObjectId = " + formObject.Id.Value + " ");
                    // e.g. field Ids 4 and 9 produce NOT IN (4,9), keeping only those two fields'
                    // rows for this object.
                    sql.Append("    AND FieldId NOT IN (" + String.Join(",", fieldIds.ToArray()) + ") ");

                    // Each checkbox field's stored rows get its current label, so renamed
                    // checkboxes show the new text in existing submissions.
                    foreach (CheckboxField field in ((CheckboxesObject)formObject).Fields)
                    {
                        sql.Append("UPDATE ");
                        sql.Append("    SubmissionValues ");
                        sql.Append("SET ");
                        sql.Append("    StringValue = @stringValue" + parameterNumber.ToString() + " ");
                        sql.Append("WHERE ");
                        sql.Append("    ObjectId = " + formObject.Id.Value + " ");
                        sql.Append("    AND FieldId = " + field.Id + " ");
                        // NText parameter named from the shared counter, e.g. @stringValue3 for
                        // the third update in the batch.
                        command.Parameters.Add("@stringValue" + parameterNumber.ToString(), System.Data.SqlDbType.NText).Value = ValueHelper.ToDbString(field.Properties.LabelText);
                        parameterNumber++;
                    }
                }
                else if (formObject is TableObject)
                {
                    // Table rows are only pruned here, not relabelled.
                    fieldIds = ((TableObject)formObject).Fields.Select(x => x.Id.Value.ToString()).ToList();

                    sql.Append("DELETE FROM ");
                    sql.Append("    SubmissionValues ");
                    sql.Append("WHERE ");
                    sql.Append("    ObjectId = " + formObject.Id.Value + " ");
                    sql.Append("    AND FieldId NOT IN (" + String.Join(",", fieldIds.ToArray()) + ") ");
                }
                else if (formObject is DropDownObject)
                {
                    // Only the first field's choices are used; a stored drop-down answer is
                    // matched by its IntValue against these choice Ids.
                    choicesIds = ((DropDownObject)formObject).Fields[0].Properties.Choices.Select(x => x.Id.ToString()).ToList();

                    sql.Append("DELETE FROM ");
                    sql.Append("    SubmissionValues ");
                    sql.Append("WHERE ");
                    sql.Append("    ObjectId = " + formObject.Id.Value + " ");
                    sql.Append("    AND IntValue NOT IN (" + String.Join(",", choicesIds.ToArray()) + ") ");

                    foreach (DropDownFieldChoice choice in ((DropDownObject)formObject).Fields[0].Properties.Choices)
                    {
                        sql.Append("UPDATE ");
                        sql.Append("    SubmissionValues ");
                        sql.Append("SET ");
                        sql.Append("    StringValue = @stringValue" + parameterNumber.ToString() + " ");
                        sql.Append("WHERE ");
                        sql.Append("    ObjectId = " + formObject.Id.Value + " ");
                        sql.Append("    AND IntValue = " + choice.Id + " ");
                        command.Parameters.Add("@stringValue" + parameterNumber.ToString(), System.Data.SqlDbType.NText).Value = ValueHelper.ToDbString(choice.Title);
                        parameterNumber++;
                    }
                }
            }

            // Skips the database call when no checkbox, table or drop-down object added SQL.
            if (!String.IsNullOrEmpty(sql.ToString()))
            {
                command.CommandText = sql.ToString();
                command.ExecuteNonQuery();
            }
        }

        public void Delete(SqlCommand command)
        {
            StringBuilder sql = new StringBuilder();

            sql.Append("DELETE FROM ");
            sql.Append("    Forms ");
            sql.Append("WHERE ");
            sql.Append("    Id = @formId ");

            sql.Append("DELETE FROM ");
            sql.Append("    Objects ");
            sql.Append("WHERE ");
            sql.Append("    FormId = @formId ");

            command.Parameters.Add("@formId", System.Data.SqlDbType.Int).Value = ValueHelper.ToDbInt(Id);
            command.CommandText = sql.ToString();
            command.ExecuteNonQuery();
        }

        public static Form FetchById(SqlCommand command,
                                     Int32 id)
        {
            Form result = null;
            StringBuilder sql = new StringBuilder();

            sql.Append("SELECT ");
            sql.Append("    f.Id, f.CourseId, f.LastFormScopeUniqueId ");
            sql.Append("FROM ");
            sql.Append("    Forms f ");
            sql.Append("WHERE ");
            sql.Append("    f.Id = @id ");

            sql.Append("SELECT ");
            sql.Append("    Id, FormId, ObjectType, Fields, Properties, Name, Position ");
            sql.Append("FROM ");
            sql.Append("    Objects o ");
            sql.Append("WHERE ");
            sql.Append("    FormId = @id ");
            sql.Append("ORDER BY ");
            sql.Append("    Position ");

            command.Parameters.Add("@id", System.Data.SqlDbType.Int).Value = id;
            command.CommandText = sql.ToString();

            using (SqlDataReader reader = command.ExecuteReader())
            {
                if (reader.Read())
                {
                    result = PopulateFormWithData(reader);
                }

                // Advances to the second result set; without this the object rows would never be
                // read.
                reader.NextResult();
                while (reader.Read())
                {
                    IFormObject formObject = PopulateFormObjectWithData(reader);
                    result.FormObjects.Add(formObject);
                }
            }

            return result;
        }

        /// <summary>
        /// Checks SingleLineText objects in list order and returns the first one named first-name
        /// or whose lower-cased label is exactly "first name" or "first name:". Each object is
        /// checked against every test before the next, so an earlier object labelled "First Name"
        /// wins over a later one named first-name. Returns null when none match.
        /// </summary>
        public IFormObject FindFirstNameObject()
        {
            List<SingleLineTextObject> singleLineTextObjects = FormObjects.Where(x => x is SingleLineTextObject).Select(x => (x as SingleLineTextObject)).ToList();
            foreach (SingleLineTextObject singleLineTextObject in singleLineTextObjects)
            {
                if (singleLineTextObject.Name == "first-name") return singleLineTextObject;
                else if (singleLineTextObject.Properties.LabelText.ToLower().Equals("first name")) return singleLineTextObject;
                else if (singleLineTextObject.Properties.LabelText.ToLower().Equals("first name:")) return singleLineTextObject;
            }
            return null;
        }

        /// <summary>
        /// Same search as FindFirstNameObject, also accepting the labels "mi" and "mi:", e.g. a
        /// label "MI" matches.
        /// </summary>
        public IFormObject FindMiddleNameObject()
        {
            List<SingleLineTextObject> singleLineTextObjects = FormObjects.Where(x => x is SingleLineTextObject).Select(x => (x as SingleLineTextObject)).ToList();
            foreach (SingleLineTextObject singleLineTextObject in singleLineTextObjects)
            {
                if (singleLineTextObject.Name == "middle-name") return singleLineTextObject;
                else if (singleLineTextObject.Properties.LabelText.ToLower().Equals("middle name")) return singleLineTextObject;
                else if (singleLineTextObject.Properties.LabelText.ToLower().Equals("middle name:")) return singleLineTextObject;
                else if (singleLineTextObject.Properties.LabelText.ToLower().Equals("mi")) return singleLineTextObject;
                else if (singleLineTextObject.Properties.LabelText.ToLower().Equals("mi:")) return singleLineTextObject;
            }
            return null;
        }

        /// <summary>
        /// Same search for the name last-name or the labels "last name" and "last name:".
        /// </summary>
        public IFormObject FindLastNameObject()
        {
            List<SingleLineTextObject> singleLineTextObjects = FormObjects.Where(x => x is SingleLineTextObject).Select(x => (x as SingleLineTextObject)).ToList();
            foreach (SingleLineTextObject singleLineTextObject in singleLineTextObjects)
            {
                if (singleLineTextObject.Name == "last-name") return singleLineTextObject;
                else if (singleLineTextObject.Properties.LabelText.ToLower().Equals("last name")) return singleLineTextObject;
                else if (singleLineTextObject.Properties.LabelText.ToLower().Equals("last name:")) return singleLineTextObject;
            }
            return null;
        }

        /// <summary>
        /// Label matching uses StartsWith, so a label such as "Full Name (as on ID)" also matches.
        /// </summary>
        public IFormObject FindFullNameObject()
        {
            List<SingleLineTextObject> singleLineTextObjects = FormObjects.Where(x => x is SingleLineTextObject).Select(x => (x as SingleLineTextObject)).ToList();
            foreach (SingleLineTextObject singleLineTextObject in singleLineTextObjects)
            {
                if (singleLineTextObject.Name == "full-name") return singleLineTextObject;
                else if (singleLineTextObject.Properties.LabelText.ToLower().StartsWith("full name")) return singleLineTextObject;
            }
            return null;
        }

        /// <summary>
        /// Unlike the name searches, this falls back to the first email object when none is named
        /// email or has a label starting with "email". It returns null only when the form has no
        /// email object.
        /// </summary>
        public IFormObject FindEmailAddressObject()
        {
            List<EmailAddressObject> emailAddressObjects = FormObjects.Where(x => x is EmailAddressObject).Select(x => (x as EmailAddressObject)).ToList();
            foreach (EmailAddressObject emailAddressObject in emailAddressObjects)
            {
                if (emailAddressObject.Name == "email") return emailAddressObject;
                else if (emailAddressObject.Properties.LabelText.ToLower().StartsWith("email")) return emailAddressObject;
            }
            return emailAddressObjects.FirstOrDefault();
        }

        /// <summary>
        /// Reads the form row. LastFormScopeUniqueId must hold an integer, since .Value on a null
        /// parse result throws InvalidOperationException.
        /// </summary>
        private static Form PopulateFormWithData(SqlDataReader reader)
        {
            Form result = new Form();
            result.Id = ValueHelper.ToNullableInt(reader["Id"].ToString());
            result.CourseId = ValueHelper.ToNullableInt(reader["CourseId"].ToString());
            result.LastFormScopeUniqueId = ValueHelper.ToNullableInt(reader["LastFormScopeUniqueId"].ToString()).Value;
            return result;
        }

        /// <summary>
        /// ObjectType picks the concrete type. Its Properties, and for all but PredefinedText and
        /// LineBreak its Fields, are deserialized from the JSON columns using camel-case property
        /// names. The common columns are then copied onto the object; Position must hold an
        /// integer.
        /// </summary>
        private static IFormObject PopulateFormObjectWithData(SqlDataReader reader)
        {
            IFormObject result = null;

            String objectType = reader["ObjectType"].ToString();
            JsonSerializerSettings settings = new JsonSerializerSettings();
            settings.ContractResolver = new CamelCasePropertyNamesContractResolver();

            if (objectType == "SingleLineText")
            {
                result = new SingleLineTextObject();
                ((SingleLineTextObject)result).Properties = JsonConvert.DeserializeObject<SingleLineTextObjectProperties>(reader["Properties"].ToString(), settings);
                ((SingleLineTextObject)result).Fields = JsonConvert.DeserializeObject<List<TextBoxField>>(reader["Fields"].ToString(), settings);
            }
            else if (objectType == "EmailAddress")
            {
                result = new EmailAddressObject();
                ((EmailAddressObject)result).Properties = JsonConvert.DeserializeObject<EmailAddressObjectProperties>(reader["Properties"].ToString(), settings);
                ((EmailAddressObject)result).Fields = JsonConvert.DeserializeObject<List<TextBoxField>>(reader["Fields"].ToString(), settings);
            }
            else if (objectType == "ParagraphText")
            {
                result = new ParagraphTextObject();
                ((ParagraphTextObject)result).Properties = JsonConvert.DeserializeObject<ParagraphTextObjectProperties>(reader["Properties"].ToString(), settings);
                ((ParagraphTextObject)result).Fields = JsonConvert.DeserializeObject<List<TextAreaField>>(reader["Fields"].ToString(), settings);
            }
            else if (objectType == "Checkboxes")
            {
                result = new CheckboxesObject();
                ((CheckboxesObject)result).Properties = JsonConvert.DeserializeObject<CheckboxesObjectProperties>(reader["Properties"].ToString(), settings);
                ((CheckboxesObject)result).Fields = JsonConvert.DeserializeObject<List<CheckboxField>>(reader["Fields"].ToString(), settings);
            }
            else if (objectType == "DropDown")
            {
                result = new DropDownObject();
                ((DropDownObject)result).Properties = JsonConvert.DeserializeObject<DropDownObjectProperties>(reader["Properties"].ToString(), settings);
                ((DropDownObject)result).Fields = JsonConvert.DeserializeObject<List<DropDownField>>(reader["Fields"].ToString(), settings);
            }
            else if (objectType == "Table")
            {
                result = new TableObject();
                ((TableObject)result).Properties = JsonConvert.DeserializeObject<TableObjectProperties>(reader["Properties"].ToString(), settings);
                ((TableObject)result).Fields = JsonConvert.DeserializeObject<List<TextBoxField>>(reader["Fields"].ToString(), settings);
            }
            else if (objectType == "FileUpload")
            {
                result = new FileUploadObject();
                ((FileUploadObject)result).Properties = JsonConvert.DeserializeObject<FileUploadObjectProperties>(reader["Properties"].ToString(), settings);
                ((FileUploadObject)result).Fields = JsonConvert.DeserializeObject<List<FileUploadField>>(reader["Fields"].ToString(), settings);
            }
            else if  (objectType == "PredefinedText")
            {
                result = new PredefinedTextObject();
                ((PredefinedTextObject)result).Properties = JsonConvert.DeserializeObject<PredefinedTextObjectProperties>(reader["Properties"].ToString(), settings);
            }
            else if (objectType == "LineBreak")
            {
                result = new LineBreakObject();
                ((LineBreakObject)result).Properties = JsonConvert.DeserializeObject<LineBreakObjectProperties>(reader["Properties"].ToString(), settings);
            }

            result.Id = ValueHelper.ToNullableInt(reader["Id"].ToString());
            result.FormId = ValueHelper.ToNullableInt(reader["FormId"].ToString());
            result.ObjectType = reader["ObjectType"].ToString();
            result.Name = reader["Name"].ToString();
            result.Position = ValueHelper.ToNullableInt(reader["Position"].ToString()).Value;
            return result;
        }
    }
}
