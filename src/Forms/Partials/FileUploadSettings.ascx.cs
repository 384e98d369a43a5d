/*
 * Builds checkbox markup for a file upload object's settings: the label's bold, italics and
 * underline flags and its required flag, each checked from the current ViewModel. ViewModel must
 * be set before either method runs, and OnLoad does nothing.
 */
using System;
using System.Data.SqlClient;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using CourseRegistration.Models;
using CourseRegistration.Helpers;

namespace CourseRegistration.Forms.Partials
{
	public class FileUploadSettings : System.Web.UI.UserControl
	{
		public FileUploadObject ViewModel { get; set; }

		#region Methods
		protected override void OnLoad(EventArgs e)
		{ }

		/// <summary>
		/// Concatenates the three checkboxes in the fixed order bold, italics, underline, so
		/// LabelFormatting must be non-null.
		/// </summary>
		protected string LabelFormattingControlsMarkup()
		{
			string markup = string.Empty;
			markup += FormFieldHelper.CheckboxMarkup("field-label-bold", "Bold", ViewModel.Properties.LabelFormatting.Bold);
			markup += FormFieldHelper.CheckboxMarkup("field-label-italics", "Italics", ViewModel.Properties.LabelFormatting.Italics);
			markup += FormFieldHelper.CheckboxMarkup("field-label-underline", "Underline", ViewModel.Properties.LabelFormatting.Underline);
			return markup;
		}

		protected string RequiredControlMarkup()
		{
			string markup = string.Empty;
			markup += FormFieldHelper.CheckboxMarkup("field-is-required", "Required", ViewModel.Properties.Required);
			return markup;
		}
		#endregion
	}
}
