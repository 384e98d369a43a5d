/*
 * Reads runtime settings from the web application's appSettings and resolves paths under the
 * site's bin folder; the path methods need a live HttpContext, so they only work during a request.
 */
using System;
using System.Configuration;
using System.Reflection;
using System.Web;

namespace CourseRegistration.Helpers
{
    public static class EnvironmentHelper
    {
        public static string BinFolderPath()
        {
            return HttpContext.Current.Server.MapPath("~/bin");
        }

        public static string MainAssemblyPath()
        {
            return BinFolderPath() + "\\" + Assembly.GetExecutingAssembly().ManifestModule.Name;
        }

        public static RuntimeEnvironment CurrentRuntimeEnvironment()
        {
            string value = ConfigurationManager.AppSettings["RuntimeEnvironment"];

            if (string.IsNullOrEmpty(value))
            {
                return RuntimeEnvironment.Development;
            }
            else
            {
                // Enum.Parse is case-sensitive here and throws ArgumentException for a name that
                // is not in RuntimeEnvironment.
                return (RuntimeEnvironment)Enum.Parse(typeof(RuntimeEnvironment), value);
            }
        }

        public static int AutoLoginUserId()
        {
            // A missing key gives 0, because Convert.ToInt32 maps a null string to zero;
            // non-numeric text throws FormatException.
            return Convert.ToInt32(ConfigurationManager.AppSettings["AutoLoginUserId"]);
        }
    }
}
