namespace CourseRegistration.Courses
{
    public partial class Edit
    {
        protected global::System.Web.UI.WebControls.HiddenField hfCourseId;
        protected global::System.Web.UI.WebControls.TextBox tbName;
        protected global::System.Web.UI.WebControls.TextBox tbDateAndTime;
        protected global::System.Web.UI.WebControls.TextBox tbRegistrationStartDate;
        protected global::System.Web.UI.WebControls.DropDownList ddlRegistrationStartHour;
        protected global::System.Web.UI.WebControls.DropDownList ddlRegistrationStartPeriod;
        protected global::System.Web.UI.WebControls.TextBox tbRegistrationEndDate;
        protected global::System.Web.UI.WebControls.DropDownList ddlRegistrationEndHour;
        protected global::System.Web.UI.WebControls.DropDownList ddlRegistrationEndPeriod;
        protected global::System.Web.UI.WebControls.Image imgInfo;
        protected global::System.Web.UI.WebControls.FileUpload fuBannerImage;
        protected global::System.Web.UI.WebControls.TextBox tbDescription;
        protected global::System.Web.UI.WebControls.TextBox tbConfirmationMessage;
        protected global::System.Web.UI.WebControls.CheckBox cbUsesVoucher;
        protected global::System.Web.UI.WebControls.DropDownList ddlSubmitterAction;
        protected global::System.Web.UI.WebControls.DropDownList ddlAdminEmail;
        protected global::System.Web.UI.WebControls.Button btnPreview;
        protected global::System.Web.UI.WebControls.Button btnSave;
        protected global::System.Web.UI.WebControls.PlaceHolder phPreviewLauncher;
    }
}
