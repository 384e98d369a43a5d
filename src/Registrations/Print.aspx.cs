/*
 * Shows several submissions side by side, read-only. OnPreInit turns the comma-separated
 * submissionIds query value into ints. OnInit sends sessions without a login to Login.aspx and
 * loads the submissions and the form of the first one. It then adds one panel per submission
 * holding a View-mode control for each form object, given only that object's values.
 */
using System;
using System.Data.SqlClient;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using CourseRegistration.Models;
using CourseRegistration.Helpers;
using CourseRegistration.Forms.Partials;

namespace CourseRegistration.Registrations
{
	public class Print : System.Web.UI.Page
	{
		protected PlaceHolder phFormObjects;

		private List<int> submissionIds = null;
		private List<Submission> submissions = null;
		
		private Form form = null;

		protected override void OnPreInit(EventArgs e)
		{
			if (!string.IsNullOrEmpty(Request.QueryString["submissionIds"]))
			{
				string sSubmissionIds = Request.QueryString["submissionIds"];
				string[] sSubmissionIdArray = sSubmissionIds.Split(',');
				// "3,7" gives [3, 7], while a blank or non-numeric piece, as in "3,,7", makes
				// Convert.ToInt32 throw FormatException.
				submissionIds = sSubmissionIdArray.ToList().ConvertAll(x => Convert.ToInt32(x));
			}
		}

		protected override void OnInit(EventArgs e)
		{
			if (Session["login"] == null)
			{
				Response.Redirect("~/Login.aspx");
			}
			using (var connection = new SqlConnection(DbHelper.ConnectionString()))
			{
				connection.Open();
				using (var command = new SqlCommand(string.Empty, connection))
				{
					submissions = Submission.FetchByIds(command, submissionIds);
					command.Parameters.Clear();
					// form stays null for an empty result, and the loop below then has nothing to
					// render.
					if (submissions.Count > 0)
					{
						form = Models.Form.FetchById(command, submissions[0].FormId.Value);
					}
					command.Parameters.Clear();
				}
			}
			foreach (Submission submission in submissions)
			{
				// the columns
				Panel pnlFormObjectCol = new Panel();
				if (submission == submissions.First())
					pnlFormObjectCol.CssClass = "field-list field-list-first clearfix";
				else
					pnlFormObjectCol.CssClass = "field-list field-list-n clearfix";
				phFormObjects.Controls.Add(pnlFormObjectCol);
				foreach (IFormObject formObject in form.FormObjects)
				{
					// The ObjectType picks the control, so Table loads TableView.ascx. Mode, form
					// object and values are set before Controls.Add, because adding the control
					// runs its OnInit, and TableView's OnInit already reads them.
					Control ucFormObjectView = LoadControl(string.Format("~/Forms/Partials/{0}View.ascx", formObject.ObjectType));
					((FormObjectViewBase)ucFormObjectView).Mode = FormObjectMode.View;
					((IFormObjectView)ucFormObjectView).SetFormObject(formObject);
					((FormObjectViewBase)ucFormObjectView).SubmittedValues = submission.SubmittedValues.FindAll(x => x.ObjectId == formObject.Id);
					pnlFormObjectCol.Controls.Add(ucFormObjectView);
				}
			}
		}
	}
}
