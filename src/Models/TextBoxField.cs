/*
 * Emits the form-builder preview of a text field: a disabled text input whose id is "Field" plus
 * the field Id and whose width comes from Properties.Width in pixels. Id 5 and width 200 give
 * <input type="text" id="Field5" disabled="true" style="width: 200px;" />. The XmlWriter escapes
 * attribute values, and the XML declaration is turned off so that only the element fragment is
 * returned.
 */
using System.Web;
using System.Xml;

namespace CourseRegistration.Models
{
    public class TextBoxField : FormFieldBase<TextBoxFieldProperties>
    {
        public string FormBuilderMarkup()
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            System.Xml.XmlWriterSettings settings = new System.Xml.XmlWriterSettings();
            settings.OmitXmlDeclaration = true;
            System.Xml.XmlWriter writer = System.Xml.XmlWriter.Create(sb, settings);
            writer.WriteStartElement("input");
            writer.WriteAttributeString("type", "text");
            writer.WriteAttributeString("id", "Field" + this.Id.ToString());
            writer.WriteAttributeString("disabled", "true");
            writer.WriteAttributeString("style", string.Format("width: {0}px;", this.Properties.Width));
            writer.WriteEndElement();
            // The writer buffers its output, so it must be flushed before the StringBuilder holds
            // the element.
            writer.Flush();
            return sb.ToString();
        }
    }
}
