/*
 * Holds the settings of a single-line text object: label text and formatting, the required and
 * voucher flags, and a width.
 */
namespace CourseRegistration.Models
{
    public class SingleLineTextObjectProperties : IFormObjectProperties
    {
        #region Class-level fields

        private string labelText;
        /// <summary>
        /// Stays null until assigned, unlike the bool and int fields, which default to false and 0.
        /// </summary>
        private FormObjectLabelFormatting labelFormatting;
        private bool required;
        private bool showOnVoucher;
        private int width;

        #endregion

        #region Properties

        public string LabelText { get { return labelText; } set { labelText = value; } }

        public FormObjectLabelFormatting LabelFormatting { get { return labelFormatting; } set { labelFormatting = value; } }

        public bool Required { get { return required; } set { required = value; } }

        public bool ShowOnVoucher { get { return showOnVoucher; } set { showOnVoucher = value; } }

        public int Width { get { return width; } set { width = value; } }

        #endregion
    }
}
