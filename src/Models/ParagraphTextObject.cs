/*
 * Paragraph text form object, FormObjectBase over TextAreaField and ParagraphTextObjectProperties;
 * objectType ParagraphText maps here.
 */
namespace CourseRegistration.Models
{
    public class ParagraphTextObject : FormObjectBase<TextAreaField, ParagraphTextObjectProperties>
    {
    }
}
