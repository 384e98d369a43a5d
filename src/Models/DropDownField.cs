/*
 * Renders a drop-down field as a disabled HTML select for the form builder, with one option per
 * choice. Each option takes the choice id as its value and the choice title as its text.
 */
using System;
using System.Text;
using System.Xml;

namespace CourseRegistration.Models
{
	public class DropDownField : FormFieldBase<DropDownFieldProperties>
    {
        public String FormBuilderMarkup()
        {
            StringBuilder output = new StringBuilder();
            // Omitting the declaration makes the result a bare fragment that can sit inside a
            // page.
            XmlWriterSettings settings = new XmlWriterSettings() { OmitXmlDeclaration = true };
            XmlWriter writer = XmlWriter.Create(output, settings);

            writer.WriteStartElement("select");
                writer.WriteAttributeString("id", this.Id.ToString());
                writer.WriteAttributeString("disabled", "true");
                // Width is written in pixels, so a width of 150 gives "width: 150px;".
                writer.WriteAttributeString("style", String.Format("width: {0}px;", this.Properties.Width));

                foreach (DropDownFieldChoice choice in this.Properties.Choices)
                {
                    writer.WriteStartElement("option");
                        writer.WriteAttributeString("value", choice.Id.ToString());
                        // WriteString escapes the title, so characters such as < and & become
                        // entities.
                        writer.WriteString(choice.Title);
                    writer.WriteEndElement();
                }

            writer.WriteEndElement();

            // Flush pushes buffered output into the StringBuilder; without it the returned string
            // could be incomplete.
            writer.Flush();

            return output.ToString();
        }
    }
}
