/*
 * Carries one integer Width setting with no range enforced here.
 */
namespace CourseRegistration.Models
{
	public class FileUploadFieldProperties
	{
		public int Width { get; set; }
	}
}
