/*
 * Holds the display label of one checkbox field; Form.UpdateSubmissionData copies it into stored
 * submission values.
 */
using CourseRegistration.Helpers;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System;
using System.Data.SqlClient;
using System.Web;

namespace CourseRegistration.Models
{
    public class CheckboxFieldProperties
    {
        private String _labelText;
        public String LabelText { get { return _labelText; } set { _labelText = value; } }
    }
}
