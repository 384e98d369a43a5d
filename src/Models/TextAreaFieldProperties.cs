/*
 * Width and height settings for a text-area form field.
 */
namespace CourseRegistration.Models
{
	public class TextAreaFieldProperties
	{
        public int Width { get; set; }
        public int Height { get; set; }
	}
}
