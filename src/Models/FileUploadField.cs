/*
 * Renders a disabled file input as the form-builder preview of a file upload field, with id Field
 * plus the field's Id, the pattern that FormFieldHelper.GetValueByFieldId looks for.
 */
using System.Text;
using System.Web;
using System.Web.UI.HtmlControls;
using System.Xml;

namespace CourseRegistration.Models
{
    public class FileUploadField : FormFieldBase<FileUploadFieldProperties>
    {
        public string FormBuilderMarkup()
        {
            StringBuilder builder = new StringBuilder();

            XmlWriterSettings settings = new XmlWriterSettings();
            settings.OmitXmlDeclaration = true;

            XmlWriter writer = XmlWriter.Create(builder, settings);

            writer.WriteStartElement("input");
            writer.WriteAttributeString("type", "file");
            writer.WriteAttributeString("id", "Field" + this.Id.ToString());
            writer.WriteAttributeString("disabled", "true");
            // A Width of 200 gives the style "width: 200px;".
            writer.WriteAttributeString("style", string.Format("width: {0}px;", Properties.Width));
            writer.WriteEndElement();

            // The writer is not closed, so Flush is needed to push its buffered output into the
            // builder before reading it.
            writer.Flush();

            return builder.ToString();
        }
    }
}
