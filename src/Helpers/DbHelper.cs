/*
 * Returns the CourseRegistrationDb connection string from the application configuration.
 */
using System.Configuration;
using System.Web;

namespace CourseRegistration.Helpers
{
	public class DbHelper
	{
		public static string ConnectionString()
		{
			return ConfigurationManager.ConnectionStrings["CourseRegistrationDb"].ConnectionString;
		}
	}
}
