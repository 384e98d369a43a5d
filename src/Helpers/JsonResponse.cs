/*
 * Property bag for JSON replies, holding a status, a To value, an HTML fragment, arbitrary data
 * and a message.
 */
namespace CourseRegistration.Helpers
{
    public class JsonResponse
    {
        public string Status { get; set; }
        public string To { get; set; }
        public string Html { get; set; }
        public object Data { get; set; }
        public string Message { get; set; }
    }
}
