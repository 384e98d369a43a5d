/*
 * Renders a disabled textarea as the form-builder preview of a text area field, with id Field plus
 * the field's Id and a pixel size taken from its properties.
 */
using System.Text;
using System.Web;
using System.Xml;

namespace CourseRegistration.Models
{
    public class TextAreaField : FormFieldBase<TextAreaFieldProperties>
    {
        public string FormBuilderMarkup()
        {
            StringBuilder builder = new StringBuilder();

            XmlWriterSettings settings = new XmlWriterSettings();
            settings.OmitXmlDeclaration = true;

            XmlWriter writer = XmlWriter.Create(builder, settings);

            writer.WriteStartElement("textarea");
            writer.WriteAttributeString("id", "Field" + this.Id.ToString());
            writer.WriteAttributeString("disabled", "true");
            // A width of 300 and a height of 80 give "width: 300px; height: 80px;".
            writer.WriteAttributeString("style", string.Format("width: {0}px; height: {1}px;", Properties.Width, Properties.Height));
            // A full end tag, since HTML reads "<textarea />" as an open text area.
            writer.WriteFullEndElement();

            // The writer is never closed, so this flush is what moves its output into the builder.
            writer.Flush();

            return builder.ToString();
        }
    }
}
