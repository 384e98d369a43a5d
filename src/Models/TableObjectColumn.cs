/*
 * One table column, an Id and a Title; TableSettings renders each column as an editable row keyed
 * by its Id.
 */
using System.Web;

namespace CourseRegistration.Models
{
    public class TableObjectColumn
    {
        public int Id { get; set; }
        public string Title { get; set; }
    }
}
