/// <summary>
/// Distinguishes building, viewing and editing modes for form objects, numbered from one.
/// </summary>
public enum FormObjectMode
{
  Build = 1,
  View = 2,
  Edit = 3
}
