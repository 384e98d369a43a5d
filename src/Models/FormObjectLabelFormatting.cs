/*
 * Three label style flags; FormObjectHelper.LabelCssClass adds one CSS class for each flag that is
 * true.
 */
namespace CourseRegistration.Models
{
    public class FormObjectLabelFormatting
    {
        public bool Bold { get; set; }
        public bool Italics { get; set; }
        public bool Underline { get; set; }
    }
}
