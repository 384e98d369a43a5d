/*
 * Checkbox-group form object and its settings; FormObjectHelper maps the objectType name
 * Checkboxes to CheckboxesObject, which pairs CheckboxField with these properties through
 * FormObjectBase.
 */
using System.Web;

namespace CourseRegistration.Models
{
    public class CheckboxesObjectProperties : IFormObjectProperties
    {
        public string LabelText { get; set; }
        public FormObjectLabelFormatting LabelFormatting { get; set; }
        public bool Required { get; set; }
        public bool ShowOnVoucher { get; set; }
        public int LayoutColumns { get; set; } 
    }

    public class CheckboxesObject : FormObjectBase<CheckboxField, CheckboxesObjectProperties>
    {
        
    }
}
