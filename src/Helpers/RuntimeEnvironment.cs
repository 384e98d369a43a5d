/*
 * Lists the deployment stages the application can run under.
 */
namespace CourseRegistration.Helpers
{
  public enum RuntimeEnvironment
  {
    Development,
    Testing,
    Production
  }
}
