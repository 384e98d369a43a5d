/*
 * Renders a checkbox field for the form builder as an XML fragment: a disabled checkbox followed
 * by a label tied to it by id. ViewMarkup and EditMarkup return empty strings.
 */
using System.IO;
using System.Text;
using System.Web;
using System.Xml;
using CourseRegistration.Helpers;

namespace CourseRegistration.Models
{
    public class CheckboxField : FormFieldBase<CheckboxFieldProperties>
    {
        #region Markup rendering methods

        public string FormBuilderMarkup()
        {
            StringBuilder builder = new StringBuilder();
            // Fragment conformance allows two sibling root elements, and omitting the XML
            // declaration keeps the string embeddable in HTML.
            XmlWriterSettings settings = new XmlWriterSettings() { OmitXmlDeclaration = true, ConformanceLevel = ConformanceLevel.Fragment };
            XmlWriter writer = XmlWriter.Create(builder, settings);

            writer.WriteStartElement("input");
            writer.WriteAttributeString("type", "checkbox");
            // Id 42 gives "Field42" for both id and for, while a null Id gives just "Field".
            writer.WriteAttributeString("id", "Field" + this.Id.ToString());
            writer.WriteAttributeString("disabled", "true");
            writer.WriteEndElement();

            writer.WriteStartElement("label");
            writer.WriteAttributeString("for", "Field" + this.Id.ToString());
            // WriteString escapes characters such as < and & in the label text.
            writer.WriteString(this.Properties.LabelText);
            writer.WriteEndElement();

            // Flush moves buffered output into the builder before it is read.
            writer.Flush();

            return builder.ToString();
        }

        public string ViewMarkup()
        {
            string markup = string.Empty;

            return markup;
        }

        public string EditMarkup()
        {
            string markup = string.Empty;
            return markup;
        }

        #endregion
    }
}
