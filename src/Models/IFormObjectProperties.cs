namespace CourseRegistration.Models
{
  /// <summary>
  /// Marks the properties class of a form object.
  /// </summary>
  public interface IFormObjectProperties
  {
  }
}
