/*
 * Shows a predefined block of text in a form. It collects no user input: it only accepts its model
 * and adds its CSS classes during Init.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace CourseRegistration.Forms.Partials
{
    public partial class PredefinedTextView : FormObjectViewBase, IFormObjectView
    {
        private Models.PredefinedTextObject viewModel;
        public Models.PredefinedTextObject ViewModel
        {
            get { return this.viewModel; }
            set { this.viewModel = value; }
        }

        /// <summary>
        /// Only a PredefinedTextObject is accepted; any other object type leaves ViewModel
        /// unchanged.
        /// </summary>
        public void SetFormObject(Models.IFormObject formObject)
        {
            if (formObject is Models.PredefinedTextObject)
            {
                this.ViewModel = (Models.PredefinedTextObject)formObject;
            }
        }

        /// <summary>
        /// Returns a new, empty list each time, so Submit adds no stored values for this object and
        /// its presence never changes what is saved.
        /// </summary>
        public List<Models.SubmittedValue> ParseSubmittedValues()
        {
            List<Models.SubmittedValue> values = new List<Models.SubmittedValue>();
            return values;
        }

        protected override void OnInit(EventArgs e)
        {
            this.CssClasses.Add("object-box");
            this.CssClasses.Add("predefinedtext-box");
        }
    }
}
