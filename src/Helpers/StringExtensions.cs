using System;
using System.Web;

namespace CourseRegistration.Helpers
{
    /// <summary>
    /// None of these conversions throw on bad input. Null or unparsable strings give 0, false or
    /// null.
    /// </summary>
    public static class StringExtensions
    {
        /// <summary>
        /// Determine if a string value is null or empty.
        /// </summary>
        /// <param name="value">The string instance to parse.</param>
        /// <returns>Boolean indicating if the value is null or empty.</returns>
        public static bool IsNullOrEmpty(this string value)
        {
            return string.IsNullOrEmpty(value);
        }

        /// <summary>
        /// Determine if a string value is not null or empty.
        /// </summary>
        /// <param name="value">The string instance to parse.</param>
        /// <returns>Boolean indicating if the value is not null or empty.</returns>
        public static bool IsNotNullOrEmpty(this string value)
        {
            return !string.IsNullOrEmpty(value);
        }

        /// <summary>
        /// Convert a string into an Integer.
        /// </summary>
        /// <param name="value">The string to parse.</param>
        /// <returns>The parsed Integer value, or 0 if parsing fails.</returns>
        public static int ToInt(this string value)
        {
            int converted = 0;
            // TryParse leaves 0 on failure, so null, "abc" and an overflowing "99999999999" all
            // return 0, the same as "0". Parsing follows the current culture.
            int.TryParse(value, out converted);

            return converted;
        }

        /// <summary>
        /// Convert a string into a nullable Integer.
        /// </summary>
        /// <param name="value">The string to parse.</param>
        /// <returns>A nullable Integer representation of the value.</returns>
        public static int? ToNullableInt(this string value)
        {
            int converted = 0;

            // Unlike ToInt, failure gives null, so "0" and "abc" can be told apart.
            if (int.TryParse(value, out converted))
            {
                return converted;
            }
            else
                return null;
        }

        /// <summary>
        /// Convert a string into a Decimal.
        /// </summary>
        /// <param name="value">The string to parse.</param>
        /// <returns>The parsed Decimal value.</returns>
        public static decimal ToDecimal(this string value)
        {
            decimal converted = 0;
            // The decimal separator and group separator come from the current culture. Failure
            // gives 0.
            decimal.TryParse(value, out converted);

            return converted;
        }

        /// <summary>
        /// Convert a string into a DateTime.
        /// </summary>
        /// <param name="value">The string to parse.</param>
        /// <returns>The parsed DateTime value.</returns>
        public static DateTime? ToNullableDateTime(this string value)
        {
            DateTime converted;

            // Parsing follows the server's current culture, so day and month order depends on it.
            if (DateTime.TryParse(value, out converted))
            {
                return converted;
            }
            else
                return null;
        }

        /// <summary>
        /// Convert a string to Boolean.
        /// </summary>
        /// <param name="value">The string to parse.</param>
        /// <returns>The parsed Boolean</returns>
        public static bool ToBool(this string value)
        {
            bool converted = false;
            // Only "true" or "false" parse, in any letter case and with surrounding whitespace
            // allowed. "1", "yes" and null give false.
            bool.TryParse(value, out converted);

            return converted;
        }
    }
}
