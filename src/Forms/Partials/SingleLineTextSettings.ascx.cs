/*
 * Renders the settings checkboxes for a single-line text form object. The host must set ViewModel
 * before any markup method runs, because each of them reads ViewModel.Properties. Each method
 * returns an HTML string built from FormFieldHelper.CheckboxMarkup, with the checked state taken
 * from the model.
 */
namespace CourseRegistration.Forms.Partials
{
	using System;
	using System.Data.SqlClient;
	using System.Web.UI.WebControls;
	using CourseRegistration.Helpers;
	using CourseRegistration.Models;
	using CourseRegistration;

	public class SingleLineTextSettings : System.Web.UI.UserControl
	{
		private SingleLineTextObject viewModel;
		public SingleLineTextObject ViewModel
		{
		  get { return viewModel; }
		  set { viewModel = value; }
		}

		protected override void OnLoad(EventArgs e)
		{
			
		}

		/// <summary>
		/// Joins three checkboxes, for bold, italics and underline. Each one starts checked
		/// according to the matching LabelFormatting flag.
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

	  /// <summary>
	  /// Produces a single checkbox whose state comes from Properties.ShowOnVoucher.
	  /// </summary>
	  protected string ShowOnVoucherControlMarkup()
	  {
	    string markup = string.Empty;
	    markup += FormFieldHelper.CheckboxMarkup("show-on-voucher", "Show On Voucher", ViewModel.Properties.ShowOnVoucher);
	    return markup;
	  }
	}
}
