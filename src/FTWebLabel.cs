using System.Web.UI.WebControls;

namespace FTWebControl
{
    // The site's label control.
    public class FTWebLabel : Label
    {
    }
}
