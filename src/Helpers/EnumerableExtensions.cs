/*
 * Joins a list's elements into one string, using each element's ToString and a chosen separator.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CourseRegistration.Helpers
{
  public static class EnumerableExtensions
  {
    public static string AsDelimited<T>(this List<T> obj, string delimiter)
    {
      // A null element throws here; for example, [1, 2, 3] with ", " yields "1, 2, 3".
      List<string> list = obj.ConvertAll(x => x.ToString());
      return String.Join(delimiter, list.ToArray());
    }
  }
}
