/*
 * Builds a 25-row orders table on every load, wires the grid control's page, command, export and
 * email events to handlers, then binds the grid. BindGrid picks a column layout from the device
 * query value. RenderGrid rebinds with paging off, so the export and the email hold every row
 * rather than the current page.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Web.UI;
using System.Web.UI.WebControls;
using FTWebControl;

// The example page: an orders report made in code, shown through the report grid control.
public class DefaultPage : Page
{
    protected Label lblCommand;
    protected FTReportGridUC grid;
    DataTable dtOrders;

    protected void Page_Load(object sender, EventArgs e)
    {
        // Rebuilt on every request, postbacks included, because the handlers below read this same
        // instance.
        dtOrders = new DataTable("Orders");
        dtOrders.Columns.Add("OrderID", typeof(int));
        dtOrders.Columns.Add("Customer");
        dtOrders.Columns.Add("OrderDate");
        dtOrders.Columns.Add("Amount", typeof(decimal));
        // Orders 1001 to 1025, dated the 1st to the 25th, with amount i times 12.5 (i = 4 gives
        // 50.0); row 3's customer holds a comma and quotes.
        for (int i = 1; i <= 25; i++)
            dtOrders.Rows.Add(1000 + i, i == 3 ? "Smith, \"Junior\" Ltd" : "Customer " + i,
                new DateTime(2026, 11, i).ToString("yyyy-MM-dd"), i * 12.5m);

        grid.GridPaging = true;
        grid.CSVReport = true;
        grid.EmailReport = true;
        grid.PrintReport = true;
        grid.EmailSubject = "Orders report";
        // A page change rebinds the same table at the index the pager asked for.
        grid.gvPageEvent += delegate(object s, GridViewPageEventArgs ev) { grid.ReportGridPageChange(dtOrders, ev.NewPageIndex); };
        grid.gvRowCommandEvent += delegate(object s, GridViewCommandEventArgs ev) { lblCommand.Text = "Command: " + ev.CommandName; };
        grid.gvExportEvent += delegate
        {
            grid.ExcelClick = true;
            grid.ExportReportGrid(RenderGrid(), dtOrders, "Orders");
        };
        grid.gvEmailEvent += delegate { grid.EmailReportGrid(RenderGrid(), dtOrders); };
        BindGrid();
    }

    void BindGrid()
    {
        string strDevice = Request.QueryString["device"];
        // Only these two values give the template-column layout, and the two flags tell the grid
        // which one it is; any other value, or none, gives the desktop layout.
        if (strDevice == "mobile" || strDevice == "tablet")
        {
            List<ColumnAttributes> lstColumns = new List<ColumnAttributes>();
            lstColumns.Add(Column("OrderID", "Order", "Default.aspx?order={0}", 20, HorizontalAlign.Center));
            lstColumns.Add(Column("Customer", "Customer", null, 40, HorizontalAlign.Left));
            lstColumns.Add(Column("OrderDate", "Date", null, 20, HorizontalAlign.Center));
            lstColumns.Add(Column("Amount", "Amount", null, 20, HorizontalAlign.Right));
            grid.BindReportGrid(dtOrders, lstColumns, strDevice == "mobile", strDevice == "tablet");
        }
        else
        {
            // Widths and alignments are comma lists matched to the columns in order; the tests
            // show a bare number rendered as pixels and a percent kept as is.
            grid.ColumnSize = "80,40%,120,100";
            grid.ColumnAlignment = "center,left,center,right";
            grid.BindReportGrid(dtOrders.DefaultView);
        }
    }

    static ColumnAttributes Column(string strField, string strHeader, string strURLFormat, int iWidth, HorizontalAlign align)
    {
        ColumnAttributes objColumn = new ColumnAttributes();
        objColumn.strDataField = strField;
        objColumn.strHeaderText = strHeader;
        objColumn.strURLFormat = strURLFormat;
        objColumn.iColWidth = iWidth;
        objColumn.HorizontalAlign = align;
        return objColumn;
    }

    // The whole report, every row, as the grid's HTML.
    StringWriter RenderGrid()
    {
        // Paging goes off before the rebind, so the rendered HTML holds all 25 rows and no pager.
        grid.ReportGrid.AllowPaging = false;
        BindGrid();
        StringWriter swGrid = new StringWriter();
        grid.ReportGrid.RenderControl(new HtmlTextWriter(swGrid));
        return swGrid;
    }

    /// <summary>
    /// Left empty so RenderControl can render the grid outside the page's form without the
    /// server-form check throwing.
    /// </summary>
    public override void VerifyRenderingInServerForm(Control control)
    {
    }
}
