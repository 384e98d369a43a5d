/*
 * Drop-down form object with DropDownField fields and DropDownObjectProperties.
 */
namespace CourseRegistration.Models
{
    public class DropDownObject : FormObjectBase<DropDownField, DropDownObjectProperties>
    {

    }
}
