/*
 * Settings for one drop-down field: a pixel-free integer Width and its list of choices. These are
 * plain properties with no checks, so Choices stays null until assigned.
 */
using System.Collections.Generic;
using System.Web;

namespace CourseRegistration.Models
{
    public class DropDownFieldProperties
    {
        private int width;
        public int Width
        {
            get { return width; }
            set { width = value; }
        }

        private List<DropDownFieldChoice> choices;
        public List<DropDownFieldChoice> Choices
        {
            get { return choices; }
            set { choices = value; }
        }
    }
}
