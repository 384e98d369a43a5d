/*
 * File upload form object and its settings: label text and styling, a required flag and a Width.
 */
namespace CourseRegistration.Models
{
    public class FileUploadObject : FormObjectBase<FileUploadField, FileUploadObjectProperties>
    {
        
    }

    public class FileUploadObjectProperties : IFormObjectProperties
    {
        public string LabelText { get; set; }
        public FormObjectLabelFormatting LabelFormatting { get; set; }
        public bool Required { get; set; }
        public int Width { get; set; }
    }
}
