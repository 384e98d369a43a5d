/*
 * Formats a nullable DateTime with a format string, returning an empty string instead of failing
 * when it has no value.
 */
using System;

namespace CourseRegistration.Helpers
{
    public static class NullableDateTimeExtensions
    {
        /// <summary>
        /// Converts nullable DateTime to string.
        /// </summary>
        public static string ToString(this DateTime? dateTime, string format)
        {
            if (dateTime.HasValue)
            {
                return dateTime.Value.ToString(format);
            }
            else
            {
                return string.Empty;
            }
        }
    }
}
