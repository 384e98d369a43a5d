namespace CourseRegistration.Forms
{
    public partial class Build
    {
        protected global::System.Web.UI.WebControls.HiddenField hfFormId;
        protected global::System.Web.UI.WebControls.HiddenField hfFormObjectsJson;
        protected global::System.Web.UI.WebControls.HiddenField hfDeletedFormObjectsJson;
        protected global::System.Web.UI.WebControls.HiddenField hfLastFormScopeUniqueId;
        protected global::System.Web.UI.WebControls.Button btnPreviewForm;
        protected global::System.Web.UI.WebControls.Button btnSaveForm;
        protected global::System.Web.UI.WebControls.PlaceHolder phPreviewLauncher;
    }
}
