/*
 * Contract for a form object that has nullable keys, a type, a name and a position.
 */
using System;
using System.Data.SqlClient;

namespace CourseRegistration.Models
{
  public interface IFormObject
  {
    Nullable<int> Id { get; set; }
    Nullable<int> FormId { get; set; }
    string ObjectType { get; set; }
    string Name { get; set; }
    int Position { get; set; }

    /// <summary>
    /// The caller supplies the SqlCommand, so its connection and transaction come from outside.
    /// </summary>
    void Save(SqlCommand command);
    void Delete(SqlCommand command);
  }
}
