/*
 * Converts form objects to and from JSON and maps label formatting to CSS classes. Deserialization
 * reads a top-level objectType value from each object's JSON, maps that name to a concrete model
 * type, then lets Json.NET build that type; arrays are first split into single-object texts by
 * brace counting. Both directions use camel-case property names, so JSON written by
 * SerializeToJson reads back through the same resolver.
 */
using CourseRegistration.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Web;

namespace CourseRegistration.Helpers
{
    public class FormObjectHelper
    {
        public static string LabelCssClass(CourseRegistration.Models.FormObjectLabelFormatting formatting)
        {
            // Starts from the base class and appends one class per set flag; with Bold and
            // Underline set, the result is "field-label field-label-bold field-label-underline".
            string result = "field-label";

            if (formatting.Bold == true)
            {
                result += " field-label-bold";
            }

            if (formatting.Italics == true)
            {
                result += " field-label-italics";
            }

            if (formatting.Underline == true)
            {
                result += " field-label-underline";
            }

            return result;
        }
        public static string SerializeToJson<T>(T formObject)
        {
            // Output is indented and property names are camel-cased, so LabelText becomes
            // labelText.
            return Newtonsoft.Json.JsonConvert.SerializeObject(formObject, Newtonsoft.Json.Formatting.Indented, new Newtonsoft.Json.JsonSerializerSettings
            {
                ContractResolver = new Newtonsoft.Json.Serialization.CamelCasePropertyNamesContractResolver()
            });
        }

        public static List<IFormObject> DeserializeFromJsonArray(string value)
        {
            List<CourseRegistration.Models.IFormObject> formObjects = new List<CourseRegistration.Models.IFormObject>();

            // Instead of parsing the whole array, the text is split into top-level objects by
            // tracking brace depth, and each object is deserialized on its own so that each can
            // become a different concrete type.
            StringReader sr = new StringReader(value);

            int ch = 0;
            int level = 0;
            bool inString = false;
            bool escaped = false;
            StringBuilder chars = new StringBuilder();

            // Braces inside JSON strings are not counted, so a label containing "{" or "}" keeps
            // the split; only an unescaped quote ends a string.
            while ((ch = sr.Read()) >= 0)
            {
                if (inString)
                {
                    if (escaped) escaped = false;
                    else if (ch == '\\') escaped = true;
                    else if (ch == '"') inString = false;

                    // String characters are kept only inside an object, so quotes and braces
                    // within a value stay part of its text.
                    if (level > 0) chars.Append((char)ch);
                    continue;
                }

                if (ch == '"')
                {
                    inString = true;
                }

                if (ch == '{')
                {
                    level++;
                }

                // Characters at depth zero, such as the array brackets and commas, are dropped;
                // only text from an opening brace onward is collected.
                if (level > 0)
                {
                    chars.Append((char)ch);
                }

                if (ch == '}')
                {
                    level--;
                }

                // Depth returns to zero right after an outermost closing brace, which completes
                // one object; for [{"a":1},{"b":2}] this fires twice and yields two objects in
                // input order. Resetting Length reuses the buffer for the next object.
                if (level == 0 && chars.Length > 0)
                {
                    formObjects.Add(DeserializeFromJson(chars.ToString()));
                    chars.Length = 0;
                }
            }

            return formObjects;
        }

        public static IFormObject DeserializeFromJson(string value)
        {
            // The type name is read first because the concrete class must be known before Json.NET
            // can deserialize into it.
            string formObjectType = ParseFormObjectTypeFromJson(value);

            Type type = GetFormObjectTypeFromString(formObjectType);

            JsonSerializerSettings settings = new JsonSerializerSettings();
            settings.ContractResolver = new CamelCasePropertyNamesContractResolver();

            CourseRegistration.Models.IFormObject formObject = (CourseRegistration.Models.IFormObject)Newtonsoft.Json.JsonConvert.DeserializeObject(value, type, settings);

            return formObject;
        }

        public static Type GetFormObjectTypeFromString(string value)
        {
            // Exact, case-sensitive match against nine names; any other string, including the
            // empty result when objectType is absent, leaves type null.
            Type type = null;

            if (value == "SingleLineText")
            {
                type = typeof(CourseRegistration.Models.SingleLineTextObject);
            }
            else if (value == "EmailAddress")
            {
                type = typeof(CourseRegistration.Models.EmailAddressObject);
            }
            else if (value == "ParagraphText")
            {
                type = typeof(CourseRegistration.Models.ParagraphTextObject);
            }
            else if (value == "Checkboxes")
            {
                type = typeof(CourseRegistration.Models.CheckboxesObject);
            }
            else if (value == "DropDown")
            {
                type = typeof(CourseRegistration.Models.DropDownObject);
            }
            else if (value == "Table")
            {
                type = typeof(CourseRegistration.Models.TableObject);
            }
            else if (value == "FileUpload")
            {
                type = typeof(CourseRegistration.Models.FileUploadObject);
            }
            else if (value == "PredefinedText")
            {
                type = typeof(CourseRegistration.Models.PredefinedTextObject);
            }
            else if (value == "LineBreak")
            {
                type = typeof(CourseRegistration.Models.LineBreakObject);
            }

            return type;
        }

        private static string ParseFormObjectTypeFromJson(string value)
        {
            StringReader sr = new StringReader(value);

            string result = string.Empty;

            using (JsonTextReader reader = new JsonTextReader(sr))
            {
                // Only top-level properties are inspected: Skip steps over each other property's
                // value, nested objects included, so an objectType inside a nested object is not
                // picked up.
                while (reader.Read())
                {
                    if (reader.TokenType == JsonToken.PropertyName)
                    {
                        if (reader.Value.ToString() == "objectType")
                        {
                            // Advances to the value token after the property name; the first
                            // top-level objectType found ends the scan.
                            reader.Read();
                            result = reader.Value.ToString();
                            break;
                        }
                        else
                        {
                            reader.Skip();
                        }
                    }
                }
            }

            return result;
        }
    }
}
