/*
 * Displays a line-break form object: it contributes no submitted values and only picks a CSS class
 * by mode. The class is visible while the form is being built and hidden when the form is viewed
 * or edited.
 */
using CourseRegistration.Helpers;
using CourseRegistration.Models;
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;

namespace CourseRegistration.Forms.Partials
{
    public class LineBreakView : FormObjectViewBase, IFormObjectView
    {
        private LineBreakObject _lineBreakObject;

        public LineBreakObject ViewModel { get { return _lineBreakObject; } set { _lineBreakObject = value; } }

        /// <summary>
        /// Only a LineBreakObject replaces ViewModel; any other type leaves the current view model
        /// unchanged.
        /// </summary>
        public void SetFormObject(IFormObject formObject)
        {
            if (formObject is LineBreakObject)
            {
                this.ViewModel = ((LineBreakObject)formObject);
            }
        }

        /// <summary>
        /// A line break has no input, so the list is always empty.
        /// </summary>
        public List<SubmittedValue> ParseSubmittedValues()
        {
            List<SubmittedValue> result = new List<SubmittedValue>();
            return result;
        }

        protected override void OnInit(EventArgs e)
        {
            this.CssClasses.Add("object-box");
            this.CssClasses.Add(this.CssClass());
        }

        /// <summary>
        /// Any mode other than View or Edit, Build included, keeps the visible class set at the
        /// start.
        /// </summary>
        protected String CssClass()
        {
            String result = "linebreak-box";

            if (this.Mode == FormObjectMode.Build)
            {
                result = "linebreak-box";
            }
            else if (this.Mode == FormObjectMode.View)
            {
                result = "linebreak-box-hidden";
            }
            else if (this.Mode == FormObjectMode.Edit)
            {
                result = "linebreak-box-hidden";
            }

            return result;
        }
    }
}
