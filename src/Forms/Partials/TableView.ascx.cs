/*
 * Lays out a table object's fields as a grid of Rows by column count. Depending on Mode, each cell
 * holds builder markup, an encoded read-only value or a text box. The controls are built in
 * OnInit, so the edit text boxes exist before postback data loads, and OnLoad sees the posted text
 * when it checks the required rule. ParseSubmittedValues reads one value per field, in Fields
 * order, straight from Request.Form.
 */
using System;
using System.Data.SqlClient;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using CourseRegistration.Models;
using CourseRegistration.Helpers;

namespace CourseRegistration.Forms.Partials
{
	public class TableView : FormObjectViewBase, IFormObjectView
	{
		protected Literal ltrTableHead;
		protected PlaceHolder phFields;

		public TableObject ViewModel { get; set; }

		public void SetFormObject(IFormObject formObject)
		{
			if (formObject is TableObject)
			{
				ViewModel = (TableObject)formObject;
			}
		}

		public List<SubmittedValue> ParseSubmittedValues()
		{	
			var submittedValues = new List<SubmittedValue>();
			foreach (var ff in ViewModel.Fields)
			{
				var submittedValue = new SubmittedValue();
				submittedValue.FormId = ViewModel.FormId;
				submittedValue.ObjectId = ViewModel.Id;
				submittedValue.FieldId = ff.Id;
				submittedValue.StringValue = FormFieldHelper.GetValueByFieldId(ff.Id.Value, Request.Form);
				submittedValues.Add(submittedValue);
			}
			return submittedValues;
		}
		
		#region Methods
		protected override void OnInit(EventArgs e)
		{
			CssClasses.Add("object-box");
			CssClasses.Add("table-box");
			// Column titles are HTML-encoded, so any markup in a title shows as text.
			ltrTableHead.Text = "<tr>";
			foreach (var column in ViewModel.Properties.Columns)
			{
				ltrTableHead.Text += string.Format("<th>{0}</th>", HttpUtility.HtmlEncode(column.Title));
			}
			ltrTableHead.Text += "</tr>";

			int numCols = ViewModel.Properties.Columns.Count;
			int numRows = ViewModel.Properties.Rows;
			for (int rowCount = 0; rowCount < numRows; rowCount++)
			{
				// every second row gets the 'alternate' class
				if (rowCount % 2 == 0)
					phFields.Controls.Add(new Literal() { Text = "<tr>" });
				else
					phFields.Controls.Add(new Literal() { Text = "<tr class=\"alternate\">" });

				// Inside this loop each field's Width is overwritten. With 3 columns it becomes
				// 600/3-16 = 184, and integer division makes 7 columns give 85-16 = 69. The
				// division sits inside the column loop, so zero columns never reaches it.
				for (int colCount = 0; colCount < numCols; colCount++)
				{
					// Fields are taken in row-major order: with 3 columns, row 1 column 2 uses
					// index 1*3+2 = 5. Fields must therefore hold at least Rows times columns
					// entries.
					int fieldIndex = rowCount * numCols + colCount;
					if (colCount == numCols - 1)
					{
						phFields.Controls.Add(new Literal() { Text = "<td class=\"last\">" });
					}
					else
					{
						phFields.Controls.Add(new Literal() { Text = "<td>" });
					}
					// the table width is hardcoded to 600px
					ViewModel.Fields[fieldIndex].Properties.Width = 600 / numCols - 16;
					if (Mode == FormObjectMode.Build)
					{
						string markup = ViewModel.Fields[fieldIndex].FormBuilderMarkup();
						var ltrMarkup = new Literal();
						ltrMarkup.Text = markup;
						phFields.Controls.Add(ltrMarkup);
					}
					else if (Mode == FormObjectMode.View)
					{
						SubmittedValue submittedValue = SubmittedValues.Find(x => (x.FieldId == ViewModel.Fields[fieldIndex].Id));
						if (submittedValue != null)
						{
							var ltrValue = new Literal();
							ltrValue.Text = HttpUtility.HtmlEncode(submittedValue.StringValue);
							phFields.Controls.Add(ltrValue);
						}
					}
					else if (Mode == FormObjectMode.Edit)
					{
						// OnLoad's FindControl looks the box up by this ID. On postback, the text
						// set below from SubmittedValues is replaced by the posted text.
						var tbValue = new TextBox();
						tbValue.ID = "Field" + ViewModel.Fields[fieldIndex].Id;
						tbValue.Style.Add("width", ViewModel.Fields[fieldIndex].Properties.Width.ToString() + "px");
						SubmittedValue submittedValue = SubmittedValues.Find(x => (x.FieldId == ViewModel.Fields[fieldIndex].Id));
						if (submittedValue != null)
						{
							tbValue.Text = submittedValue.StringValue;
						}
						phFields.Controls.Add(tbValue);
					}
					phFields.Controls.Add(new Literal() { Text = "</td>" });
				}
				phFields.Controls.Add(new Literal() { Text = "</tr>" });
			}
		}

		protected override void OnLoad(EventArgs e)
		{
			if (Page.IsPostBack)
			{
				if (Mode == FormObjectMode.Edit && ViewModel.Properties.Required)
				{
					IsValid = false;
					// Required here means at least one non-empty cell: IsValid starts false, and
					// any filled text box sets it true. Each field is cast to TextBoxField, so a
					// field of another type throws InvalidCastException.
					foreach (TextBoxField tbf in ViewModel.Fields)
					{
						var tbValue = (TextBox)phFields.FindControl("Field" + tbf.Id);
						if (tbValue != null && !string.IsNullOrEmpty(tbValue.Text))
						{
							IsValid = true; // if any TextBox is not empty
						}
					}
					if (!IsValid)
					{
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
