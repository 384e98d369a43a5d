/*
 * Converts values between CLR types and SQL. ToSqlString builds literal text for SQL written
 * inline. The ToDb methods produce command parameter values, using DBNull.Value for a missing
 * value. The To and ToNullable methods parse strings read back from a data reader.
 */
using System;
using System.Collections.Generic;

namespace CourseRegistration.Helpers
{
    public static class ValueHelper
    {
        public static String ToSqlString(Int32? value)
        {
            if (value.HasValue)
            {
                return value.Value.ToString();
            }
            else
            {
                return "NULL";
            }
        }

        /// <summary>
        /// Null and empty strings both become NULL; otherwise each single quote is doubled inside
        /// the quotes, e.g. O'Neil becomes 'O''Neil'.
        /// </summary>
        public static String ToSqlString(String value)
        {
            if (!String.IsNullOrEmpty(value))
            {
                return "'" + value.Replace("'", "''") + "'";
            }
            else
            {
                return "NULL";
            }
        }

        /// <summary>
        /// True gives 1, false gives 0, and a missing value gives NULL.
        /// </summary>
        public static String ToSqlString(Boolean? value)
        {
            if (value.HasValue)
            {
                if (value.Value)
                {
                    return "1";
                }
                else
                {
                    return "0";
                }
            }
            else
            {
                return "NULL";
            }

        }

        /// <summary>
        /// The date is written with DateTime's default ToString, so its text follows the current
        /// culture.
        /// </summary>
        public static String ToSqlString(DateTime? value)
        {
            if (value.HasValue)
            {
                return "'" + value.Value.ToString() + "'";
            }
            else
            {
                return "NULL";
            }
        }

        /// <summary>
        /// Plain Int32 arguments also reach this overload through implicit conversion, and in that
        /// case the value is always returned.
        /// </summary>
        public static Object ToDbInt(this Int32? value)
        {
            if (value.HasValue)
            {
                return value;
            }
            else
            {
                return DBNull.Value;
            }
        }

        /// <summary>
        /// Null, non-numeric or out-of-range text gives DBNull.Value, e.g. "12" gives 12 and "abc"
        /// gives DBNull.
        /// </summary>
        public static Object ToDbInt(String value)
        {
            Int32 result = 0;
            if (Int32.TryParse(value, out result))
            {
                return result;
            }
            else
            {
                return DBNull.Value;
            }
        }

        /// <summary>
        /// Empty strings are stored as DBNull just like null ones.
        /// </summary>
        public static Object ToDbString(this String value)
        {
            if (!String.IsNullOrEmpty(value))
            {
                return value;
            }
            else
            {
                return DBNull.Value;
            }
        }

        public static Object ToDbBool(Boolean? value)
        {
            if (value.HasValue)
            {
                return value.Value;
            }
            else
            {
                return DBNull.Value;
            }
        }

        public static Object ToDbDateTime(DateTime? value)
        {
            if (value.HasValue)
            {
                return value.Value;
            }
            else
            {
                return DBNull.Value;
            }
        }

        /// <summary>
        /// Any text that Boolean.TryParse rejects yields false, so a missing value cannot be told
        /// apart from "false".
        /// </summary>
        public static Boolean ToBool(String value)
        {
            Boolean result = false;
            if (Boolean.TryParse(value, out result))
            {
                return result;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Returns null instead of false when the text does not parse, so callers can tell a
        /// missing value from false.
        /// </summary>
        public static Boolean? ToNullableBool(String value)
        {
            Boolean result = false;
            Boolean? nullableResult = null;
            if (Boolean.TryParse(value, out result))
            {
                nullableResult = result;
            }
            return nullableResult;
        }

        /// <summary>
        /// Returns null for null or unparseable text, e.g. "42" gives 42 and "" gives null.
        /// </summary>
        public static Int32? ToNullableInt(String value)
        {
            Int32 result = 0;
            Int32? nullableResult = null;
            if (Int32.TryParse(value, out result))
            {
                nullableResult = result;
            }
            return nullableResult;
        }

        /// <summary>
        /// Parses with the current culture; text that fails to parse gives null.
        /// </summary>
        public static DateTime? ToNullableDateTime(String value)
        {
            DateTime result;
            DateTime? nullableResult = null;
            if (DateTime.TryParse(value, out result))
            {
                nullableResult = result;
            }
            return nullableResult;
        }
    }
}
