namespace CourseRegistration.Registrations
{
    public partial class View
    {
        protected global::System.Web.UI.WebControls.HyperLink hlEdit;
        protected global::System.Web.UI.WebControls.Label lblApplicationComplete;
        protected global::System.Web.UI.WebControls.Panel pnlApplicationComplete;
        protected global::System.Web.UI.WebControls.Label lblApplicantNotified;
        protected global::System.Web.UI.WebControls.Literal ltrApplicantNotified;
        protected global::System.Web.UI.WebControls.Panel pnlApplicantAccepted;
        protected global::System.Web.UI.WebControls.Panel pnlApplicantOnWaitList;
        protected global::System.Web.UI.WebControls.Panel pnlApplicantDeclined;
        protected global::System.Web.UI.WebControls.Panel pnlSupportingMaterialsOneReceived;
        protected global::System.Web.UI.WebControls.Panel pnlSupportingMaterialsTwoReceived;
        protected global::System.Web.UI.WebControls.Panel pnlSupportingMaterialsThreeReceived;
        protected global::System.Web.UI.WebControls.Label lblSupportingMaterialsOneType;
        protected global::System.Web.UI.WebControls.Literal ltrSupportingMaterialsOneType;
        protected global::System.Web.UI.WebControls.Label lblSupportingMaterialsTwoType;
        protected global::System.Web.UI.WebControls.Literal ltrSupportingMaterialsTwoType;
        protected global::System.Web.UI.WebControls.Label lblSupportingMaterialsThreeType;
        protected global::System.Web.UI.WebControls.Literal ltrSupportingMaterialsThreeType;
        protected global::System.Web.UI.WebControls.Panel pnlLetterOneReceived;
        protected global::System.Web.UI.WebControls.Panel pnlLetterTwoReceived;
        protected global::System.Web.UI.WebControls.Panel pnlLetterThreeReceived;
        protected global::System.Web.UI.WebControls.Label lblPaymentReceived;
        protected global::System.Web.UI.WebControls.Panel pnlPaymentReceived;
        protected global::System.Web.UI.WebControls.Label lblPaymentType;
        protected global::System.Web.UI.WebControls.Literal ltrPaymentType;
        protected global::System.Web.UI.WebControls.Label lblReceiptSent;
        protected global::System.Web.UI.WebControls.Panel pnlReceiptSent;
        protected global::System.Web.UI.WebControls.Label lblNotes;
        protected global::System.Web.UI.WebControls.Literal ltrNotes;
        protected global::System.Web.UI.WebControls.PlaceHolder phFormObjects;
    }
}
