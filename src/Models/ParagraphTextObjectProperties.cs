/*
 * Plain settings holder implementing IFormObjectProperties, with label, validation, display and
 * size values behind simple accessors. The defaults are null, false and zero, so LabelFormatting
 * must be assigned before anything reads its flags.
 */
using System.Data.SqlClient;
using CourseRegistration.Helpers;

namespace CourseRegistration.Models
{
	public class ParagraphTextObjectProperties : IFormObjectProperties
	{
		private string labelText = null;
		private FormObjectLabelFormatting labelFormatting = null;
		private bool required = false;
		private bool showOnVoucher = false;
		private int width = 0;
		private int height = 0;

		public string LabelText { get { return labelText; } set { labelText = value; } }
		public FormObjectLabelFormatting LabelFormatting { get { return labelFormatting; } set { labelFormatting = value; } }
		public bool Required { get { return required; } set { required = value; } }
		public bool ShowOnVoucher { get { return showOnVoucher; } set { showOnVoucher = value; } }
		public int Width { get { return width; } set { width = value; } }
		public int Height { get { return height; } set { height = value; } }
	}
}
