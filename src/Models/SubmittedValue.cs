/*
 * One stored answer for one field of a form object within a submission. Views fill whichever typed
 * slot fits the field, such as IntValue plus StringValue for a drop-down, and leave the others
 * null.
 */
using System;
using System.Web;
using System.Data.SqlClient;
using CourseRegistration.Helpers;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace CourseRegistration.Models
{
    public class SubmittedValue
    {
        public int? Id { get; set; }
        public int? SubmissionId { get; set; }
        public int? FieldId { get; set; }
        public int? ObjectId { get; set; }
        public int? FormId { get; set; }
        public int? IntValue { get; set; }
        public string StringValue { get; set; }
        public bool? BoolValue { get; set; }
        public DateTime? DateTimeValue { get; set;}
    }
}
