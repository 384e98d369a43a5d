/*
 * Builds HTML snippets for form-builder inputs and looks up posted values by field id.
 */
using System.Collections.Specialized;
using System.Web;

namespace CourseRegistration.Helpers
{
    public class FormFieldHelper
    {
        public static string TextBoxMarkup(string id, string value, int width)
        {
            string result = string.Empty;
            // Id and value are attribute-encoded; width is an int, so it is written as plain
            // digits, and 150 gives "width: 150px;".
            result += string.Format("<input id=\"{0}\" type=\"textbox\" value=\"{1}\" style=\"width: {2}px;\" />", HttpUtility.HtmlAttributeEncode(id), HttpUtility.HtmlAttributeEncode(value), width);
            return result;
        }

        public static string CheckboxMarkup(string id, string label, bool isChecked)
        {
            string result = string.Empty;

            if (isChecked == true)
            {
                result += string.Format("<input id=\"{0}\" type=\"checkbox\" checked=\"true\" />", id);
            }
            else
            {
                result += string.Format("<input id=\"{0}\" type=\"checkbox\" />", id);
            }

            result += string.Format("<label for=\"{0}\">{1}</label>", id, label);

            return result;
        }

        public static string GetValueByFieldId(int fieldId, NameValueCollection postedValues)
        {
            for (int i = 0; i < postedValues.Keys.Count; i++)
            {
                // Matches any key that ends with Field plus the id, such as a container-prefixed
                // name; with fieldId 3, a key ending in Field3 matches while one ending in Field13
                // does not. The first match in key order wins, and null means that no key matched.
                if (postedValues.Keys[i].EndsWith("Field" + fieldId.ToString()))
                {
                    return postedValues[postedValues.Keys[i]];
                }
            }

            return null;
        }
    }
}
