/*
 * Lists the submissions for one registration form as an HTML table. OnPreInit reads formId, and
 * OnInit checks for a login, fills the sender dropdown on the first request and calls
 * LoadSubmissions. LoadSubmissions picks up to four form fields as columns and writes the header
 * cells. It then uses an XmlWriter to build the rows, each with name and email data attributes, a
 * fixed set of status columns and a delete link. DeleteHandler removes the submission named in
 * hfDeleteId and builds the table again.
 */
namespace CourseRegistration.Registrations
{
	using System;
	using CourseRegistration.Helpers;
	using CourseRegistration.Models;
	using System.Collections.Generic;
  using System.Configuration;
  using System.Data.SqlClient;
	using System.IO;
	using System.Text;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Xml;

	public class List : System.Web.UI.Page
	{
		protected HiddenField hfFormHasEmailAddressObject;
		protected Literal ltrHeaderColumns;
		protected Literal ltrDataRows;
		protected HiddenField hfDeleteId;
		protected Button btnDelete;
		protected Label lblEmailTo;
		protected TextBox tbEmailTo;
		protected Label lblEmailFrom;
		protected DropDownList ddlEmailFrom;
		protected Label lblEmailSubject;
		protected TextBox tbEmailSubject;
		protected TextBox tbEmailBody;

		/// <summary>
		/// Stays null when the query string has no formId. LoadSubmissions reads .Value, so the
		/// page needs a formId.
		/// </summary>
		private int? formId;

		/// <summary>
		/// Read in OnPreInit so the value is ready before OnInit calls LoadSubmissions.
		/// </summary>
		protected override void OnPreInit(EventArgs e)
		{
			if (!string.IsNullOrEmpty(Request.QueryString["formId"]))
			{
				this.formId = ValueHelper.ToNullableInt(Request.QueryString["formId"]);
			}
		}

		protected override void OnInit(EventArgs e)
		{
			if (Session["login"] == null)
			{
				Response.Redirect("~/Login.aspx");
			}

      // The sender addresses are added only on the first request, not on postbacks.
      if (!Page.IsPostBack)
      {
        // The setting is split on commas with no trimming, so "a, b" yields "a" and " b". Each
        // entry becomes both the text and the value of an item.
        string[] emailAddresses = ConfigurationManager.AppSettings["SenderEmailAddresses"].Split(',');
        foreach (string emailAddress in emailAddresses)
        {
          this.ddlEmailFrom.Items.Add(new ListItem(emailAddress, emailAddress));
        }
      }

			// Runs on every request, postbacks included. This is why DeleteHandler has to rebuild
			// the table itself after deleting.
			this.LoadSubmissions();
		}

		protected void DeleteHandler(object sender, EventArgs e)
		{
			using (SqlConnection conn = new SqlConnection(DbHelper.ConnectionString()))
			{
				conn.Open();
				using (SqlCommand cmd = new SqlCommand(string.Empty, conn))
				{
					// Nothing happens unless the hidden field yields an id. After the delete the
					// field is cleared, so a later postback does not repeat it, and the table is
					// rebuilt.
					int? submissionId = ValueHelper.ToNullableInt(this.hfDeleteId.Value);
					if (submissionId.HasValue)
					{
						Submission submission = Submission.FetchById(cmd, submissionId.Value);
						cmd.Parameters.Clear();
						submission.Delete(cmd);
						cmd.Parameters.Clear();
						this.hfDeleteId.Value = string.Empty;
						this.LoadSubmissions();
					}
				}
			}
		}

		private void LoadSubmissions()
		{
			Form form = null;
			List<Submission> submissions = null;
			using (SqlConnection conn = new SqlConnection(DbHelper.ConnectionString()))
			{
				conn.Open();
				using (SqlCommand cmd = new SqlCommand(string.Empty, conn))
				{
					form = Models.Form.FetchById(cmd, this.formId.Value);
					cmd.Parameters.Clear();
					submissions = Submission.FetchAllForForm(cmd, form.Id.Value);
					cmd.Parameters.Clear();
				}
			}

      // Set to "true" only when the form has an email address object; otherwise the field is left
      // untouched.
      IFormObject emailAddressObject = form.FindEmailAddressObject();
      if (emailAddressObject != null)
      {
        hfFormHasEmailAddressObject.Value = "true";
      }

			IFormObject firstNameObject = form.FindFirstNameObject();
			IFormObject middleNameObject = form.FindMiddleNameObject();
			IFormObject lastNameObject = form.FindLastNameObject();
			IFormObject fullNameObject = form.FindFullNameObject();

			// The name objects are dropped from form.FormObjects in memory only, since the name
			// appears in the first column instead. The middle name is always dropped and never
			// shown. The full name is dropped only when there is neither a first nor a last name
			// object; otherwise it stays and can become a normal column.
			if (firstNameObject != null) form.FormObjects.Remove(firstNameObject);
			if (middleNameObject != null) form.FormObjects.Remove(middleNameObject);
			if (lastNameObject != null) form.FormObjects.Remove(lastNameObject);
			if (fullNameObject != null && firstNameObject == null && lastNameObject == null) form.FormObjects.Remove(fullNameObject);

			List<string> columnTitles = new List<string>();
			List<IFormField> formFields = new List<IFormField>();
			// Collects titles and fields in form order until four fields are chosen. Text, email,
			// paragraph and drop-down objects add their first field; checkboxes add one column per
			// box; other types are skipped. Example: a text box, a drop-down and a three-box
			// checkbox group give the text, the drop-down and the first two boxes.
			foreach (IFormObject formObject in form.FormObjects)
			{
				if (formObject is SingleLineTextObject)
				{
					columnTitles.Add(((SingleLineTextObject)formObject).Properties.LabelText);
					formFields.Add(((SingleLineTextObject)formObject).Fields[0]);
				}
				else if (formObject is EmailAddressObject)
				{
					columnTitles.Add(((EmailAddressObject)formObject).Properties.LabelText);
					formFields.Add(((EmailAddressObject)formObject).Fields[0]);
				}
				else if (formObject is ParagraphTextObject)
				{
					columnTitles.Add(((ParagraphTextObject)formObject).Properties.LabelText);
					formFields.Add(((ParagraphTextObject)formObject).Fields[0]);
				}
				else if (formObject is DropDownObject)
				{
					columnTitles.Add(((DropDownObject)formObject).Properties.LabelText);
					formFields.Add(((DropDownObject)formObject).Fields[0]);
				}
				else if (formObject is CheckboxesObject)
				{
					foreach (CheckboxField checkbox in ((CheckboxesObject)formObject).Fields)
					{
						columnTitles.Add(checkbox.Properties.LabelText);
						formFields.Add(checkbox);
						// This break only ends the checkbox loop. The check after it stops the
						// loop over form objects.
						if (formFields.Count >= 4)
						{
							break;
						}
					}
				}

				if (formFields.Count >= 4)
				{
					break;
				}
			}

			// One sortable header per chosen column, in the same order as formFields, so the
			// headers line up with the data cells below.
			this.ltrHeaderColumns.Text = string.Empty;
			for (int i = 0; i < columnTitles.Count; i++)
			{
				string title = columnTitles[i];
				this.ltrHeaderColumns.Text += string.Format("<th class=\"sortable\"><span>{0}<span class=\"sort-icon\" /></span></th>", title);
			}

			StringBuilder sb = new StringBuilder();
			XmlWriterSettings settings = new XmlWriterSettings();
			settings.OmitXmlDeclaration = true;
			// Fragment conformance and no declaration let many sibling tr elements be written with
			// no root element.
			settings.ConformanceLevel = ConformanceLevel.Fragment;
			XmlWriter writer = XmlWriter.Create(sb, settings);
			for (int r = 0; r < submissions.Count; r++)
			{
				Submission submission = submissions[r];
				string _firstName = string.Empty;
				string _lastName = string.Empty;
				string _fullName = string.Empty;
				string _eMail = string.Empty;

        if (firstNameObject != null)
        {
          // The name and email values are matched by ObjectId. When no value is found, the empty
          // string is kept.
          SubmittedValue firstNameValue = submission.SubmittedValues.Find(x => x.ObjectId == firstNameObject.Id);
          if (firstNameValue != null)
          {
            _firstName = firstNameValue.StringValue;
          }
				}

        if (lastNameObject != null)
        {
          SubmittedValue lastNameValue = submission.SubmittedValues.Find(x => x.ObjectId == lastNameObject.Id);
          if (lastNameValue != null)
          {
            _lastName = lastNameValue.StringValue;
          }
				}

        if (fullNameObject != null)
        {
          SubmittedValue fullNameValue = submission.SubmittedValues.Find(x => x.ObjectId == fullNameObject.Id);
          if (fullNameValue != null)
          {
            _fullName = fullNameValue.StringValue;
          }
        }

        if (emailAddressObject != null)
        {
          SubmittedValue emailAddressValue = submission.SubmittedValues.Find(x => x.ObjectId == emailAddressObject.Id);
          if (emailAddressValue != null)
          {
            _eMail = emailAddressValue.StringValue;
          }
        }

				// Each row carries the submission id, the name parts and the email in data
				// attributes. Values that are missing come out as empty strings.
				writer.WriteStartElement("tr");
				writer.WriteAttributeString("data-id", submission.Id.ToString());
				writer.WriteAttributeString("data-first-name", _firstName);
				writer.WriteAttributeString("data-last-name", _lastName);
				writer.WriteAttributeString("data-full-name", _fullName);
				writer.WriteAttributeString("data-email-address", _eMail);

        writer.WriteStartElement("td");
        writer.WriteAttributeString("class", "select-column");
        writer.WriteStartElement("label");
          // The name text is written after the input starts. The three WriteEndElement calls then
          // close the input, the label and the cell, in that order.
          writer.WriteStartElement("input");
          writer.WriteAttributeString("type", "checkbox");
          writer.WriteAttributeString("id", "select-" + submission.Id.ToString());
          writer.WriteAttributeString("name", "select-" + submission.Id.ToString());
        WriteNameText(writer, firstNameObject, lastNameObject, fullNameObject, submission);
          writer.WriteEndElement();
        writer.WriteEndElement();
        writer.WriteEndElement();

        writer.WriteStartElement("td");
        writer.WriteString(submission.Id.ToString());
        writer.WriteEndElement();

        writer.WriteStartElement("td");
        // In this custom format, "/" is the current culture's date separator, so the output can
        // vary by culture.
        writer.WriteString(submission.SubmittedOn.ToString("MM/dd/yyyy"));
        writer.WriteEndElement();

				// One cell per chosen field, matched by FieldId. A missing value gives an empty
				// span, so the cell count always matches the headers.
				foreach (IFormField field in formFields)
				{
					SubmittedValue value = submission.SubmittedValues.Find(x => x.FieldId == field.Id);
					writer.WriteStartElement("td");
						writer.WriteStartElement("span");
						if (value != null)
						{
							writer.WriteString(value.StringValue);
						}
						else
						{
							writer.WriteString("");
						}
						writer.WriteEndElement();
					writer.WriteEndElement();
				}

				// The fixed status columns follow in a set order. Only the Notes cell gets the
				// class "last"; the others get an empty class attribute.
				this.WriteBooleanColumn(writer, string.Empty, submission.ApplicationComplete);
				this.WriteDateTimeColumn(writer, string.Empty, submission.ApplicantNotified);
				this.WriteBooleanColumn(writer, string.Empty, submission.ApplicantAccepted);
				this.WriteBooleanColumn(writer, string.Empty, submission.ApplicantOnWaitList);
				this.WriteBooleanColumn(writer, string.Empty, submission.ApplicantDeclined);
				this.WriteBooleanColumn(writer, string.Empty, submission.SupportingMaterialsOneReceived);
				this.WriteStringColumn(writer, string.Empty, submission.SupportingMaterialsOneType);
				this.WriteBooleanColumn(writer, string.Empty, submission.SupportingMaterialsTwoReceived);
				this.WriteStringColumn(writer, string.Empty, submission.SupportingMaterialsTwoType);
				this.WriteBooleanColumn(writer, string.Empty, submission.SupportingMaterialsThreeReceived);
				this.WriteStringColumn(writer, string.Empty, submission.SupportingMaterialsThreeType);
				this.WriteBooleanColumn(writer, string.Empty, submission.LetterOfRecommendationOneReceived);
				this.WriteBooleanColumn(writer, string.Empty, submission.LetterOfRecommendationTwoReceived);
				this.WriteBooleanColumn(writer, string.Empty, submission.LetterOfRecommendationThreeReceived);
				this.WriteBooleanColumn(writer, string.Empty, submission.PaymentReceived);
				this.WriteStringColumn(writer, string.Empty, submission.PaymentType);
				this.WriteBooleanColumn(writer, string.Empty, submission.ReceiptSent);
				this.WriteStringColumn(writer, "last", submission.Notes);
				
				writer.WriteStartElement("td");
				writer.WriteAttributeString("class", "action");
					writer.WriteStartElement("a");
					writer.WriteAttributeString("class", "delete-link");
					writer.WriteAttributeString("href", "");
					writer.WriteString("Delete");
					writer.WriteEndElement();
				writer.WriteEndElement();

				writer.WriteEndElement();
			}
			// Flush moves the writer's buffered output into sb before the text is read.
			writer.Flush();
			this.ltrDataRows.Text = sb.ToString();
		}

		/// <summary>
		/// A null or false value writes a raw non-breaking space, and true writes the checked div.
		/// WriteRaw keeps both from being escaped.
		/// </summary>
		private void WriteBooleanColumn(XmlWriter writer, string cssClass, bool? value)
		{
			writer.WriteStartElement("td");
			writer.WriteAttributeString("class", cssClass);
				writer.WriteStartElement("span");
				if (value.GetValueOrDefault(false))
				{
					writer.WriteRaw("<div class=\"checkbox-checked\">&nbsp;</div>");
				}
				else
				{
					writer.WriteRaw("&nbsp;");
				}
				writer.WriteEndElement();
			writer.WriteEndElement();
		}

		/// <summary>
		/// A null or empty value gives a non-breaking space. Any other text goes through
		/// WriteString, which escapes it.
		/// </summary>
		private void WriteStringColumn(XmlWriter writer, string cssClass, string value)
		{
			writer.WriteStartElement("td");
			writer.WriteAttributeString("class", cssClass);
				writer.WriteStartElement("span");
				if (!string.IsNullOrEmpty(value))
				{
					writer.WriteString(value);
				}
				else
				{
					writer.WriteRaw("&nbsp;");
				}
				writer.WriteEndElement();
			writer.WriteEndElement();
		}

		/// <summary>
		/// A date is formatted like the submission date, and a null value gives a non-breaking
		/// space.
		/// </summary>
		private void WriteDateTimeColumn(XmlWriter writer, string cssClass, DateTime? value)
		{
			writer.WriteStartElement("td");
			writer.WriteAttributeString("class", cssClass);
				writer.WriteStartElement("span");
				if (value.HasValue)
				{
					writer.WriteString(value.Value.ToString("MM/dd/yyyy"));
				}
				else
				{
					writer.WriteRaw("&nbsp;");
				}
				writer.WriteEndElement();
			writer.WriteEndElement();
		}

    /// <summary>
    /// Applies the same full-name rule as LoadSubmissions: the full name is used only when there is
    /// neither a first nor a last name object. With both parts present it writes "Last, First", so
    /// first "Ann" and last "Lee" give "Lee, Ann". With one part it writes only that part, and with
    /// none an empty string.
    /// </summary>
    private void WriteNameText(XmlWriter writer, IFormObject firstNameObject, IFormObject lastNameObject, IFormObject fullNameObject, Submission submission)
    {
      SubmittedValue firstName = null;
      SubmittedValue lastName = null;
      SubmittedValue fullName = null;

      if (firstNameObject != null)
      {
        firstName = submission.SubmittedValues.Find(x => x.ObjectId == firstNameObject.Id);
      }

      if (lastNameObject != null)
      {
        lastName = submission.SubmittedValues.Find(x => x.ObjectId == lastNameObject.Id);
      }

      if (fullNameObject != null && firstNameObject == null && lastNameObject == null)
      {
        fullName = submission.SubmittedValues.Find(x => x.ObjectId == fullNameObject.Id);
      }

      if (fullName != null) writer.WriteString(fullName.StringValue);
      if (firstName != null && lastName != null) writer.WriteString(lastName.StringValue + ", " + firstName.StringValue);
      else if (firstName != null) writer.WriteString(firstName.StringValue);
      else if (lastName != null) writer.WriteString(lastName.StringValue);
      else writer.WriteString(string.Empty);
    }
	}
}
