/*
 * Static form object that carries only its properties; Form loads no fields for it.
 */
namespace CourseRegistration.Models
{
    public class PredefinedTextObject : StaticFormObjectBase<PredefinedTextObjectProperties>
    {
    }
}
