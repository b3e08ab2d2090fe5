using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace FTWebControl
{
    // Template of one report grid column: the header text in the header row; in a data row the column's
    // value, as a link built from the column's URL format when it has one, else as plain text.
    public class DynamicGridViewURLTemplate : ITemplate
    {
        ColumnAttributes objColAttr;
        DataControlRowType rowType;

        public DynamicGridViewURLTemplate(ColumnAttributes colAttr, DataControlRowType type,
            bool frmMobile, DataTable dtReportGrid, bool frmTablet)
        {
            objColAttr = colAttr;
            rowType = type;
        }

        public void InstantiateIn(Control container)
        {
            if (rowType == DataControlRowType.Header)
            {
                container.Controls.Add(new LiteralControl(HttpUtility.HtmlEncode(objColAttr.strHeaderText)));
            }
            else if (String.IsNullOrEmpty(objColAttr.strURLFormat))
            {
                Literal litValue = new Literal();
                litValue.Mode = LiteralMode.Encode;
                litValue.DataBinding += delegate { litValue.Text = GetValue(litValue); };
                container.Controls.Add(litValue);
            }
            else
            {
                HyperLink lnkValue = new HyperLink();
                lnkValue.DataBinding += delegate
                {
                    string strValue = GetValue(lnkValue);
                    lnkValue.Text = HttpUtility.HtmlEncode(strValue);
                    lnkValue.NavigateUrl = String.Format(objColAttr.strURLFormat, HttpUtility.UrlEncode(strValue));
                };
                container.Controls.Add(lnkValue);
            }
        }

        string GetValue(Control ctlValue)
        {
            object objRow = ((IDataItemContainer)ctlValue.NamingContainer).DataItem;
            return Convert.ToString(DataBinder.Eval(objRow, objColAttr.strDataField));
        }
    }
}
