/*
 * Names the course states a listing can filter by, including All.
 */
using System.Data.Sql;
using System.Data.SqlClient;

namespace CourseRegistration.Courses
{
  public enum CourseStatus
  {
    All,
    Active,
    Inactive
  }
}
