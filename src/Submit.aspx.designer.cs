namespace CourseRegistration
{
    public partial class Submit
    {
        protected global::System.Web.UI.WebControls.Image imgBanner;
        protected global::System.Web.UI.WebControls.HiddenField hfFormObjectsJson;
        protected global::System.Web.UI.WebControls.PlaceHolder phValidationErrorMessage;
        protected global::System.Web.UI.WebControls.PlaceHolder phDoneText;
        protected global::System.Web.UI.WebControls.Literal ltrDoneText;
        protected global::System.Web.UI.WebControls.PlaceHolder phFormObjects;
        protected global::System.Web.UI.WebControls.Button btnSubmit;
    }
}
