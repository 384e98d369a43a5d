/*
 * Line-break form object; its behaviour comes wholly from StaticFormObjectBase typed with
 * LineBreakObjectProperties.
 */
using System.Web;

namespace CourseRegistration.Models
{
    public class LineBreakObject : StaticFormObjectBase<LineBreakObjectProperties>
    {
    }
}
