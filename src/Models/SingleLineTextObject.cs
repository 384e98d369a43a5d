/*
 * Single-line text form object, FormObjectBase over TextBoxField and
 * SingleLineTextObjectProperties; objectType SingleLineText maps here.
 */
namespace CourseRegistration.Models
{
    public class SingleLineTextObject : FormObjectBase<TextBoxField, SingleLineTextObjectProperties>
    {
    }
}
