// Stands in for the class that ASP.NET generates from Global.asax in a web-site build: in this compiled
// build nothing generates it before the code needs it. Ship no Global.asax beside it.
namespace ASP
{
    public class global_asax : System.Web.HttpApplication
    {
    }
}
