using System.Web.UI;

// The base of the site's user controls.
public class BaseUC : UserControl
{
    // URL of the site's images/ folder; image names are put after it.
    protected string IMAGESFolder
    {
        get { return ResolveUrl("~/images/"); }
    }
}
