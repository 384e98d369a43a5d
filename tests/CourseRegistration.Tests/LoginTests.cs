using Xunit;

namespace CourseRegistration.Tests
{
    public class LoginTests
    {
        [Fact]
        [Trait("Environment", "Development")]
        public void DevelopmentSignsInAsTheAutoLoginUser()
        {
            WebSession session = new WebSession();
            session.Get("/Login.aspx");
            Assert.Equal("/Courses/List.aspx", session.Path);

            // The session holds the login, so a staff page opens without going to Login.aspx.
            session.Get("/Users/List.aspx");
            Assert.Equal("/Users/List.aspx", session.Path);
        }
    }
}
