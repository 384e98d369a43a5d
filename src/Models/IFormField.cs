/*
 * Contract for a form field row, with nullable keys to object and form.
 */
using System.Data.Sql;
using System.Data.SqlClient;

namespace CourseRegistration.Models
{
  public interface IFormField
  {
    int? Id { get; set; }
    int? ObjectId { get; set; }
    int? FormId { get; set; }
    string FieldType { get; set; }
  }
}
