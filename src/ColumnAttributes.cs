using System.Web.UI.WebControls;

namespace FTWebControl
{
    // One column of a report grid built from templates.
    public class ColumnAttributes
    {
        public string strDataField;
        public string strHeaderText;
        public string strURLFormat;
        public string strCssClass;
        public string strItemCss;
        public HorizontalAlign HorizontalAlign;
        public int iColWidth;
    }
}
