namespace CourseRegistration.Forms.Partials
{
    public partial class CheckboxesView
    {
        protected global::System.Web.UI.WebControls.PlaceHolder phField;
    }
}
