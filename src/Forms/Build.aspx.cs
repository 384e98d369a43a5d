/*
 * Lets a logged-in user edit a form's objects in the browser through JSON held in hidden fields.
 * On every request OnInit loads the Form named by the formId query value into a shared field,
 * which both LoadForm and SaveForm use. LoadForm writes the objects as camel-case JSON plus an
 * empty deleted list and the scope counter. SaveForm reads these fields back, saves the form and
 * each object, deletes the listed objects, and then updates submission data. Preview saves and
 * then reloads, so the hidden fields reflect what was stored.
 */
using System;
using System.Collections.Generic;
using System.Web.UI;
using CourseRegistration.Models;
using System.Data.SqlClient;
using Newtonsoft.Json;
using CourseRegistration.Helpers;
using Newtonsoft.Json.Serialization;

namespace CourseRegistration.Forms
{
    public partial class Build : System.Web.UI.Page
    {
        /// <summary>
        /// OnInit and LoadForm use formId.Value directly, so the page expects a numeric formId in
        /// the query string.
        /// </summary>
        private int? formId = null;
        private Form form = null;

        protected override void OnPreInit(EventArgs e)
        {
            if (!String.IsNullOrEmpty(Request.QueryString["formId"]))
            {
                formId = ValueHelper.ToNullableInt(Request.QueryString["formId"]);
            }
        }

        protected override void OnInit(EventArgs e)
        {
            if (Session["login"] == null)
            {
                Response.Redirect("~/Login.aspx");
            }

            // The fetch runs on postbacks too, so SaveForm always has the stored record to update.
            using (SqlConnection connection = new SqlConnection(DbHelper.ConnectionString()))
            {
                connection.Open();
                using (SqlCommand command = new SqlCommand(string.Empty, connection))
                {
                    form = Models.Form.FetchById(command, formId.Value);
                    command.Parameters.Clear();
                }
            }
        }

	    protected void Page_Load(object sender, EventArgs e)
	    {
		    if (!Page.IsPostBack)
		    {
                LoadForm();
            }
	    }

        protected void PreviewFormHandler(Object sender, EventArgs e)
        {
            SaveForm();
            // Reloading after the save puts the ids assigned to newly inserted objects into the
            // JSON and empties the deleted list. Without it, a second save would insert those
            // objects again.
            LoadForm();
            phPreviewLauncher.Visible = true;
        }

        protected void SaveFormHandler(Object sender, EventArgs e)
        {
            SaveForm();
            Response.Redirect("~/Courses/List.aspx");
        }

        protected void LoadForm()
        {
            hfFormId.Value = formId.Value.ToString();

            using (SqlConnection connection = new SqlConnection(DbHelper.ConnectionString()))
            {
                connection.Open();
                using (SqlCommand command = new SqlCommand(String.Empty, connection))
                {
                    JsonSerializerSettings serializerSettings = new JsonSerializerSettings();
                    serializerSettings.ContractResolver = new CamelCasePropertyNamesContractResolver();
                    hfFormObjectsJson.Value = JsonConvert.SerializeObject(form.FormObjects, Formatting.Indented, serializerSettings);
                    // Reset to an empty JSON array on each load; objects the client removes are
                    // listed here and deleted on the next save.
                    hfDeletedFormObjectsJson.Value = "[]";
                    // The counter makes a round trip through the client and is read back in
                    // SaveForm.
                    hfLastFormScopeUniqueId.Value = form.LastFormScopeUniqueId.ToString();
                }
            }
        }

        protected void SaveForm()
        {
            List<IFormObject> objects = FormObjectHelper.DeserializeFromJsonArray(hfFormObjectsJson.Value);
            List<IFormObject> deleted = FormObjectHelper.DeserializeFromJsonArray(hfDeletedFormObjectsJson.Value);
            // Uses .Value directly, so the hidden field must hold an integer.
            int lastFormScopeUniqueId = ValueHelper.ToNullableInt(hfLastFormScopeUniqueId.Value).Value;

            using (SqlConnection connection = new SqlConnection(DbHelper.ConnectionString()))
            {
                connection.Open();
                using (SqlCommand command = new SqlCommand(String.Empty, connection))
                {
                    form.FormObjects = objects;
                    form.LastFormScopeUniqueId = lastFormScopeUniqueId;
                    // The form is saved first, then each posted object is saved and each deleted
                    // one removed. UpdateSubmissionData runs last so it sees the final set of
                    // objects.
                    form.Save(command);
                    command.Parameters.Clear();

                    foreach (IFormObject obj in objects)
                    {
                        obj.Save(command);
                        command.Parameters.Clear();
                    }

                    foreach (IFormObject obj in deleted)
                    {
                        // Delete removes the object row together with its SubmissionValues rows.
                        obj.Delete(command);
                        command.Parameters.Clear();
                    }

                    form.UpdateSubmissionData(command);
                    command.Parameters.Clear();
                }
            }
        }
	}
}
