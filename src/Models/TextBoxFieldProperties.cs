/*
 * Holds a text box field's width, which the single-line text view renders in pixels.
 */
using CourseRegistration.Helpers;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System;
using System.Data.SqlClient;
using System.Web;

namespace CourseRegistration.Models
{
    public class TextBoxFieldProperties
    {
        private Int32 _width;
        public Int32 Width { get { return _width; } set { _width = value; } }
    }
}
