/*
 * Holds the state shared by the per-object view controls: validity, render mode, the submitted
 * values to display, and a list of CSS classes. Subclasses add to that list and then emit it as
 * one space-separated string.
 */
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using CourseRegistration.Helpers;
using CourseRegistration.Models;

namespace CourseRegistration.Forms.Partials
{
    public partial class FormObjectViewBase : System.Web.UI.UserControl
    {
        #region Class-level fields

        private bool isValid;
        private FormObjectMode mode;
        private List<SubmittedValue> submittedValues;
        private List<string> cssClasses;

        #endregion

        #region Properties

        /// <summary>
        /// Indicates whether the information submitted for this form object is valid (if validation is applicable).
        /// </summary>
        public bool IsValid { get { return isValid; } set { isValid = value; } }

        public FormObjectMode Mode { get { return mode; } set { mode = value; } }

        public List<SubmittedValue> SubmittedValues { get { return submittedValues; } set { submittedValues = value; } }

        protected List<string> CssClasses { get { return cssClasses; } set { cssClasses = value; } }

        protected string FormattedCssClasses
        {
            get
            {
                return CssClasses.AsDelimited(" ");
            }
        }

        #endregion

        #region Constructors

        public FormObjectViewBase()
        {
            // Starts out valid, and only a subclass's validation sets it to false, for example
            // ParagraphTextView when a required field is empty.
            IsValid = true;
            // Starting with empty lists lets subclasses call Find and Add without null checks when
            // no values are ever assigned.
            SubmittedValues = new List<SubmittedValue>();
            CssClasses = new List<string>();
        }

        #endregion
    }
}
