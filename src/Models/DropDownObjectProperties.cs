/*
 * Object-level settings for a drop-down: label text and formatting, the Required and ShowOnVoucher
 * flags, and a Width. Every property is plain storage with no validation, and the reference-typed
 * ones stay null until set.
 */
using System.Web;

namespace CourseRegistration.Models
{
    public class DropDownObjectProperties : IFormObjectProperties
    {
        private string labelText;
        public string LabelText
        {
            get { return labelText; }
            set { labelText = value; }
        }

        private FormObjectLabelFormatting labelFormatting;
        public FormObjectLabelFormatting LabelFormatting
        {
            get { return labelFormatting; }
            set { labelFormatting = value; }
        }

        private bool required;
        public bool Required
        {
            get { return required; }
            set { required = value; }
        }

        private bool showOnVoucher;
        public bool ShowOnVoucher
        {
            get { return showOnVoucher; }
            set { showOnVoucher = value; }
        }

        private int width;
        public int Width
        {
            get { return width; }
            set { width = value; }
        }
    }
}
