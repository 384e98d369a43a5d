using System.Web.UI;
using System.Web.UI.WebControls;

namespace CourseRegistration.MasterPages
{
    public partial class CourseScope : System.Web.UI.MasterPage
    {

    }
}
