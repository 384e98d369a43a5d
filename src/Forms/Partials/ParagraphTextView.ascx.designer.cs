namespace CourseRegistration.Forms.Partials
{
    public partial class ParagraphTextView
    {
        protected global::System.Web.UI.WebControls.PlaceHolder phField;
        protected global::System.Web.UI.WebControls.PlaceHolder phScripts;
        protected global::System.Web.UI.WebControls.Literal ltrTextAreaId;
        protected global::System.Web.UI.WebControls.Literal ltrTextAreaHeight;
        protected global::System.Web.UI.WebControls.Literal ltrTextAreaWidth;
    }
}
