/*
 * Renders and collects a single file-upload field, always working with only the first entry of the
 * object's Fields. OnLoad builds controls according to Mode. Build mode shows builder markup and
 * View mode shows a download link for a stored file name. Edit mode adds a hidden field holding
 * the stored name, an optional link and an upload control, then applies the required rule on
 * postback. ParseSubmittedValues, SaveUploadedFile and GetUnsavedFileStream find those controls
 * again by the Field and FileNameField IDs that OnLoad gave them, so they need an Edit-mode load
 * first.
 */
using System;
using System.Data.SqlClient;
using System.Collections.Generic;
using System.Net.Mail;
using System.IO;
using System.Web.UI;
using System.Web.UI.WebControls;
using CourseRegistration.Models;
using CourseRegistration.Helpers;

namespace CourseRegistration.Forms.Partials
{
	public class FileUploadView : FormObjectViewBase, IFormObjectView
	{
		protected PlaceHolder phField;

		public FileUploadObject ViewModel { get; set; }

		/// <summary>
		/// A form object of any other type is ignored, and ViewModel keeps its previous value.
		/// </summary>
		public void SetFormObject(IFormObject formObject)
		{
			if (formObject is FileUploadObject)
			{
				ViewModel = (FileUploadObject)formObject;
			}
		}

		/// <summary>
		/// A newly posted file wins. Otherwise the hidden field's stored name is submitted again,
		/// so editing without choosing a file keeps the earlier attachment. The stored value is the
		/// file name the client sent, and with neither a file nor a stored name the list is empty.
		/// </summary>
		public List<SubmittedValue> ParseSubmittedValues()
		{
			int fieldId = ViewModel.Fields[0].Id.Value;
			var hfFilename = (HiddenField)phField.FindControl("FileNameField" + fieldId);
			var fuField = (FileUpload)phField.FindControl("Field" + fieldId);
			
			var submittedValues = new List<SubmittedValue>();
			if (fuField.HasFile)
			{
				var submittedValue = new SubmittedValue();
				submittedValue.FormId = ViewModel.FormId;
				submittedValue.ObjectId = ViewModel.Id;
				submittedValue.FieldId = ViewModel.Fields[0].Id;
				submittedValue.StringValue = fuField.FileName;
				submittedValues.Add(submittedValue);
				
			}
			else if (!string.IsNullOrEmpty(hfFilename.Value))
			{
				var submittedValue = new SubmittedValue();
				submittedValue.FormId = ViewModel.FormId;
				submittedValue.ObjectId = ViewModel.Id;
				submittedValue.FieldId = ViewModel.Fields[0].Id;
				submittedValue.StringValue = hfFilename.Value;
				submittedValues.Add(submittedValue);
			}
			
			return submittedValues;
		}

		/// <summary>
		/// Returns what FileHelper.SaveAttachment returns when a file was posted, or an empty
		/// string when none was, so callers can test for empty.
		/// </summary>
		public string SaveUploadedFile(int submissionId)
		{
			int fieldId = ViewModel.Fields[0].Id.Value;
			var fuField = (FileUpload)phField.FindControl("Field" + fieldId);
			if (fuField.HasFile)
			{
				// give the field id to the save function
				return FileHelper.SaveAttachment(submissionId, ViewModel.Fields[0].Id.Value, fuField.FileName, fuField.FileContent);
			}
			else return string.Empty;
		}

		public Stream GetUnsavedFileStream()
		{
			int fieldId = ViewModel.Fields[0].Id.Value;
			var fuField = (FileUpload)phField.FindControl("Field" + fieldId);
			return fuField.FileContent;
		}

		#region Methods
		protected override void OnInit(EventArgs e)
		{
			CssClasses.Add("object-box");
			CssClasses.Add("fileupload-box");
		}

		protected override void OnLoad(EventArgs e)
		{
			if (Mode == FormObjectMode.Build)
			{
				string markup = ViewModel.Fields[0].FormBuilderMarkup();
				var ltrMarkup = new Literal();
				ltrMarkup.Text = markup;
				phField.Controls.Add(ltrMarkup);
			}
			else if (Mode == FormObjectMode.View)
			{
				// Only a non-empty stored name produces a link; otherwise View mode adds nothing
				// for this field.
				SubmittedValue submittedValue = SubmittedValues.Find(x => (x.FieldId == ViewModel.Fields[0].Id));
				if (submittedValue != null && !string.IsNullOrEmpty(submittedValue.StringValue))
				{
					var hlDownload = new HyperLink();
					hlDownload.Text = "Download File";
					hlDownload.NavigateUrl = FileHelper.GetAttachmentUrl(submittedValue.StringValue);
					hlDownload.Target = "_blank";
					phField.Controls.Add(hlDownload);
				}
			}
			else if (Mode == FormObjectMode.Edit)
			{
				SubmittedValue submittedValue = SubmittedValues.Find(x => (x.FieldId == ViewModel.Fields[0].Id));
				var hfFile = new HiddenField();
				hfFile.ID = "FileNameField" + ViewModel.Fields[0].Id;
				phField.Controls.Add(hfFile);
				if (submittedValue != null && !string.IsNullOrEmpty(submittedValue.StringValue))
				{	
					hfFile.Value = submittedValue.StringValue;
					var hlDownload = new HyperLink();
					hlDownload.Text = "Download File";
					hlDownload.NavigateUrl = FileHelper.GetAttachmentUrl(submittedValue.StringValue);
					hlDownload.Target = "_blank";
					hlDownload.CssClass = "download-link";
					phField.Controls.Add(hlDownload);
				}
				var fuField = new FileUpload();
				fuField.ID = "Field" + ViewModel.Fields[0].Id;
				// A Width of 250 gives the style width:250px.
				fuField.Style.Add("width", ViewModel.Fields[0].Properties.Width.ToString() + "px");
				phField.Controls.Add(fuField);
			}
			if (Page.IsPostBack)
			{
				if (Mode == FormObjectMode.Edit && ViewModel.Properties.Required)
				{
					// The indexes follow the Edit layout. Index 0 is the hidden field, and the
					// download link is added only together with a non-empty hidden value. So when
					// the && reaches the cast, index 1 is the FileUpload. A required field fails
					// only when there is neither a stored name nor a new file.
					var hfFile = (HiddenField)phField.Controls[0];
					if (string.IsNullOrEmpty(hfFile.Value) && !((FileUpload)phField.Controls[1]).HasFile)
					{
						IsValid = false;
						CssClasses.Add("object-box-invalid");
					}
				}
			}
		}

		protected string RequiredIndicatorMarkup()
		{
			string markup = string.Empty;
			if (ViewModel.Properties.Required)
			{
				markup += "<span class=\"required-indicator\">*</span>";
			}
			return markup;
		}
		#endregion
	}
}
