/*
 * Settings for a fixed-text form object: the text to show and whether it also appears on the
 * voucher.
 */
using System.Web;
using System.Data.SqlClient;
using CourseRegistration.Helpers;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace CourseRegistration.Models
{
    public class PredefinedTextObjectProperties
    {
        public string BodyText { get; set; }
        public bool ShowOnVoucher { get; set; }
    }
}
