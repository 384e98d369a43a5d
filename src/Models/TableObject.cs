/*
 * Table form object with TextBoxField fields and TableObjectProperties.
 */
namespace CourseRegistration.Models
{
    public class TableObject : FormObjectBase<TextBoxField, TableObjectProperties>
    {

    }
}
