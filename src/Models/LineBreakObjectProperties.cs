/*
 * Holds the settings of a line break object: only the Show On Voucher flag, which defaults to
 * false.
 */
namespace CourseRegistration.Models
{
    public class LineBreakObjectProperties : IFormObjectProperties
    {
        #region Class-level fields

        private bool showOnVoucher;

        #endregion

        #region Properties

        public bool ShowOnVoucher { get { return showOnVoucher; } set { showOnVoucher = value; } }

        #endregion
    }
}
