using System.Data.SqlClient;
using CourseRegistration.Helpers;

namespace CourseRegistration.Models
{
    /// <summary>
    /// Shared storage for form fields. PropertiesType is the settings class for one field type.
    /// Every id is nullable, and callers that read Id.Value throw when it is null. Properties and
    /// Value stay null until assigned, or hold the default for a value type.
    /// </summary>
    public class FormFieldBase<PropertiesType> : IFormField
    {
        #region Class-level fields

        private int? id;
        private int? objectId;
        private int? formId;
        private string fieldType;
        private PropertiesType properties;
        private SubmittedValue submittedValue;

        #endregion

        #region Properties

        /// <summary>
        /// Unique identifier of the form field.
        /// </summary>
        public int? Id { get { return id; } set { id = value; } }

        /// <summary>
        /// The unique identifier of the form object this field belongs to.
        /// </summary>
        public int? ObjectId { get { return objectId; } set { objectId = value; } }

        /// <summary>
        /// Unique identifier of the form.
        /// </summary>
        public int? FormId { get { return formId; } set { formId = value; } }

        /// <summary>
        /// The type of form field.
        /// </summary>
        public string FieldType { get { return fieldType; } set { fieldType = value; } }

        /// <summary>
        /// The properties of the form field.
        /// </summary>
        public PropertiesType Properties { get { return properties; } set { properties = value; } }

        /// <summary>
        /// A submitted value that may be associated with this field.
        /// </summary>
        public SubmittedValue Value { get { return submittedValue; } set { submittedValue = value; } }

        #endregion
    }
}
