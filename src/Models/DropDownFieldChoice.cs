/*
 * One drop-down choice: a numeric Id with a Title.
 */
using CourseRegistration.Helpers;

namespace CourseRegistration.Models
{
    public class DropDownFieldChoice
    {
        public int Id { get; set; }
        public string Title { get; set; }
    }
}
