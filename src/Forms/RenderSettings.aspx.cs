/*
 * Renders the settings control for one form object posted as JSON. OnLoad deserializes the object
 * and loads the user control named by its ObjectType plus "Settings". It then hands the control
 * the object as its view model and adds the control to the page.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using CourseRegistration.Forms.Partials;
using CourseRegistration.Helpers;
using CourseRegistration.Models;

namespace CourseRegistration.Forms
{
    public partial class RenderSettings : System.Web.UI.Page
    {
        protected override void OnLoad(EventArgs e)
        {
            IFormObject formObject = FormObjectHelper.DeserializeFromJson(Request.Form["formObject"]);
            // ObjectType picks the file; for example, "EmailAddress" loads
            // ~/Forms/Partials/EmailAddressSettings.ascx. The runtime type of formObject must
            // match that control, or the cast below throws InvalidCastException.
            UserControl ucSettings = (UserControl)LoadControl(string.Format("~/Forms/Partials/{0}Settings.ascx", formObject.ObjectType));

            #region Set the view model

            // A type not matched here still gets its control added, but with ViewModel left unset.
            if (formObject is SingleLineTextObject)
            {
                ((SingleLineTextSettings)ucSettings).ViewModel = (SingleLineTextObject)formObject;
            }
            else if (formObject is EmailAddressObject)
            {
                ((EmailAddressSettings)ucSettings).ViewModel = (EmailAddressObject)formObject;
            }
            else if (formObject is ParagraphTextObject)
            {
                ((ParagraphTextSettings)ucSettings).ViewModel = (ParagraphTextObject)formObject;
            }
            else if (formObject is CheckboxesObject)
            {
                ((CheckboxesSettings)ucSettings).ViewModel = (CheckboxesObject)formObject;
            }
            else if (formObject is DropDownObject)
            {
                ((DropDownSettings)ucSettings).ViewModel = (DropDownObject)formObject;
            }
            else if (formObject is TableObject)
            {
                ((TableSettings)ucSettings).ViewModel = (TableObject)formObject;
            }
            else if (formObject is FileUploadObject)
            {
                ((FileUploadSettings)ucSettings).ViewModel = (FileUploadObject)formObject;
            }
            else if (formObject is PredefinedTextObject)
            {
                ((PredefinedTextSettings)ucSettings).ViewModel = (PredefinedTextObject)formObject;
            }
            else if (formObject is LineBreakObject)
            {
                ((LineBreakSettings)ucSettings).ViewModel = (LineBreakObject)formObject;
            }

            #endregion

            // The control is added only after its view model is set, because the settings
            // controls' markup helpers read ViewModel.
            Controls.Add(ucSettings);
        }
    }
}
