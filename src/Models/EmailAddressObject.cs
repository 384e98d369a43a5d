/*
 * Form object whose fields are TextBoxField items and whose properties are
 * EmailAddressObjectProperties.
 */
using CourseRegistration.Helpers;
using Newtonsoft.Json;
using System.Data.SqlClient;

namespace CourseRegistration.Models
{
    public class EmailAddressObject : FormObjectBase<TextBoxField, EmailAddressObjectProperties>
    {
    }
}
