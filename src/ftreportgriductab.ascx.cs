/*
 * Wraps a GridView with print, Excel, CSV and email tools and a page-size picker, so a host page
 * can show a report table. The host sets the appearance properties, then calls one of the
 * BindReportGrid overloads with its data. Paging, row commands, export clicks and email clicks are
 * raised as events back to the host. The host answers with ReportGridPageChange, ExportReportGrid
 * or EmailReportGrid, passing the data again so the grid can be rebound. ColumnSize and
 * ColumnAlignment are comma lists that RowDataBound applies to cells by position.
 */
using System;
using System.Data;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.IO;
using System.Web.UI.HtmlControls;
using System.Drawing;
using System.Collections.Generic;

using System.Globalization;
using FT;
using FT.GenericBL;
using FTWebControl;
using SendEmail;
public class FTReportGridUC : BaseUC
{
    /// <summary>
    /// Starts true, so until the host sets CustomPaging to false, every BindReportGrid call takes
    /// the page size from ddlPageSize.
    /// </summary>
    bool bCustomPaging = true;
    #region Members
    protected ImageButton imgPrintPreview;
    protected ImageButton imgPrint;
    protected ImageButton imgExcel;
    protected ImageButton imgEmail;
    protected DropDownList ddlPageSize;
    protected HtmlGenericControl lblPageSize;
    protected HtmlGenericControl divControls;
    protected FTWebLabel lblEmail;
    protected TextBox txtEmail;
    protected Button btnEmail;
    protected HtmlGenericControl divEmail;
    protected FTWebLabel lblMessage;
    protected GridView gvFTGrid;

    string strFromAddress, strToAddress, strSubject;
    /// <summary>
    /// bPageChange is set only by ReportGridPageChange and is cleared by the next bind, so it keeps
    /// the chosen page index for exactly one BindReportGrid call.
    /// </summary>
    bool bPageChange, bGridPaging, bExcelClick;

    string strColumnAlignment, strColumnSize;
    /// <summary>
    /// Filled by the ColumnAlignment and ColumnSize setters; entry n applies to cell n of each
    /// header and data row.
    /// </summary>
    string[] strArrColumnAlign;
    string[] strArrColumnSize;
    #endregion

    #region Properties
    public bool CSVReport
    {
        set { imgExcel.Visible = value; }
    }
    public bool ExcelClick
    {
        get { return bExcelClick; }
        set { bExcelClick = value; }
    }
    public bool EmailReport
    {
        set
        {
            imgEmail.Visible = value;
            divEmail.Visible = value;
        }
    }
    public bool PrintReport
    {
        set{ imgPrint.Visible = value; }
    }
    public Unit Width
    {
        set { gvFTGrid.Width = value; }
    }
    public bool CustomPaging
    {
        get { return bCustomPaging; }
        // Also shows or hides the page-size label together with the flag.
        set {  bCustomPaging = value; lblPageSize.Visible = value; }
    }
    public string FromEmailAddress
    {
        get { return strFromAddress; }
        set { strFromAddress = value; }
    }
    public string ToEmailAddress
    {
        get { return strToAddress; }
        set { strToAddress = value; }
    }
    public string EmailSubject
    {
        get { return strSubject; }
        set { strSubject = value; }
    }
    public bool GridPaging
    {
        get { return bGridPaging; }
        // Keeps its own copy of the flag because ExportReportGrid and EmailReportGrid reapply it
        // to the grid's AllowPaging before rebinding.
        set {
            bGridPaging = value; 
            gvFTGrid.AllowPaging = value; 
        }
    }
    public bool GridPagerSettings
    {
        get { return gvFTGrid.PagerSettings.Visible; }
        set
        {
            gvFTGrid.PagerSettings.Visible  = value;
        }
    }
    public GridView ReportGrid
    {
        get { return this.gvFTGrid; }
    }
    public string GridRowCss
    {
        set { gvFTGrid.RowStyle.CssClass  = value; }
    } 
    public string GridAltRowCss
    {
        set { gvFTGrid.AlternatingRowStyle.CssClass  = value; }
    }   
    public string GridLines
    {
        // The match ignores case, so "both" and "Both" both give GridLines.Both; any other text
        // gives None. A null value throws on ToUpper.
        set {
            System.Web.UI.WebControls.GridLines objGrid;
            if (value.ToUpper() == "BOTH")
            {
                objGrid = System.Web.UI.WebControls.GridLines.Both;
            }
            else if (value.ToUpper() == "HORIZONTAL")
            {
                objGrid = System.Web.UI.WebControls.GridLines.Horizontal;
            }
            else if (value.ToUpper() == "VERTICAL")
            {
                objGrid = System.Web.UI.WebControls.GridLines.Vertical;
            }
            else
            {
                objGrid = System.Web.UI.WebControls.GridLines.None;
            }
            gvFTGrid.GridLines = objGrid;
        }
    }
    public string CssClass
    {
        set { gvFTGrid.CssClass = value; }
    }    
    public string GridHeaderCss
    {
        set { gvFTGrid.HeaderStyle.CssClass  = value; }
    }    
    public string GridPagerCss
    {
        set { gvFTGrid.PagerStyle.CssClass = value; }
    }   
    public string GridEditRowCss
    {
        set { gvFTGrid.EditRowStyle.CssClass = value; }
    }    
    public string GridSelectRowCss
    {
        set { gvFTGrid.SelectedRowStyle.CssClass = value; }
    }
    public string GridFooterCss
    {
        set { gvFTGrid.FooterStyle.CssClass = value; }
    }
    public string EmptyGridCss
    {
        set { gvFTGrid.EmptyDataRowStyle.CssClass = value; }
    }
    public int BorderWidth
    {
        set { gvFTGrid.BorderWidth = Unit.Pixel(value); }
    }
    public string BorderColor
    {
        set { gvFTGrid.BorderColor = Color.FromName(value); }
    } 
    public PagerButtons PagerSettingsMode
    {
        set { gvFTGrid.PagerSettings.Mode = value; }
    }
    public int PagerButtonCount
    {
        set { gvFTGrid.PagerSettings.PageButtonCount = value; }
    }
    public int CellPadding
    {
        set { gvFTGrid.CellPadding = value; }
    }
    public int CellSpacing
    {
        set { gvFTGrid.CellSpacing = value; }
    }
    public bool ViewControls
    {
        set { divControls.Visible = value; }
    }
    public int GridPageSize
    {
        set { 
                gvFTGrid.PageSize = value;                          
            }
    }
    public string EmptyDataText
    {
        set { gvFTGrid.EmptyDataText = value; }
    }
    public string ColumnAlignment
    {
        // Splits on commas with no trimming, so "left, center" stores " center" as the second
        // entry; a null value throws on Split.
        set 
            { 
                strColumnAlignment = value;
                strArrColumnAlign = strColumnAlignment.Split(',');                                        
            }
    } 
    public string ColumnSize
    {
        // Entries are pixel counts or percentages, for example "100,25%,0": "0" or an empty entry
        // leaves that column's width alone.
        set 
            { 
                strColumnSize = value;
                strArrColumnSize = strColumnSize.Split(',');
            }
    }
    public bool ShowFooter
    {
        set { gvFTGrid.ShowFooter = value; }
    } 
    #endregion
   
    #region Event
    protected void Page_Load(object sender, EventArgs e)
    {
        // Icon paths are rebuilt on every request from the base control's image folder.
        imgPrintPreview.ImageUrl = IMAGESFolder + "printPreview.gif";
        imgPrint.ImageUrl = IMAGESFolder + "print.gif";
        imgExcel.ImageUrl = IMAGESFolder + "excel.gif";
        imgEmail.ImageUrl = IMAGESFolder + "email.gif";

        // The status message is cleared on every request, so a result shown by EmailReportGrid
        // lasts for only one response.
        lblMessage.Text = "";
        if (!IsPostBack)
            txtEmail.Text = "";
    }
    #endregion

    #region Methods
    public void SetTabIndexes(short printIdx,short excelIdx)
    {
        imgPrint.TabIndex = printIdx;        
        imgExcel.TabIndex = excelIdx;        
    }
    public void BindReportGrid(DataTable dtReportGrid)
    {
        try
        {
            // If the selected page size isn't numeric, Convert throws and the catch logs it, so
            // the grid is not bound on that call.
            if (bCustomPaging)
                gvFTGrid.PageSize = Convert.ToInt32(ddlPageSize.SelectedValue);
            // Unless ReportGridPageChange asked for a page, each new bind goes back to the first
            // page.
            if (!bPageChange)
                gvFTGrid.PageIndex = 0;

            bPageChange = false;
            gvFTGrid.DataSource = dtReportGrid;
            gvFTGrid.DataBind();
        }
        catch (Exception ex)
        {
            ErrorLog.WriteLog("FTReportGridUC.ascx", "BindReportGrid",
                           GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
        }
    }
    public void BindReportGrid(System.Data.DataView dvReportGrid)
    {
        try
        {
            if (bCustomPaging)
                gvFTGrid.PageSize = Convert.ToInt32(ddlPageSize.SelectedValue);
            if (!bPageChange)
                gvFTGrid.PageIndex = 0;

            bPageChange = false;
            gvFTGrid.DataSource = dvReportGrid;
            gvFTGrid.DataBind();
        }
        catch (Exception ex)
        {
            ErrorLog.WriteLog("FTReportGridUC.ascx", "BindReportGrid",
                           GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
        }
    }

    /// <summary>
    /// Builds all columns by hand from lstColAttr instead of letting the grid generate them, so the
    /// result depends on the order and count of that list.
    /// </summary>
    public void BindReportGrid(System.Data.DataTable dtReportGrid, List<ColumnAttributes> lstColAttr, bool frmMobile, bool frmTablet)
    {
        try
        {
            if (bCustomPaging)
                gvFTGrid.PageSize = Convert.ToInt32(ddlPageSize.SelectedValue);
            if (!bPageChange)
                gvFTGrid.PageIndex = 0;

            bPageChange = false;
            int i = 0;
            // Columns are cleared first so that calling this again doesn't add a second set of
            // columns.
            this.gvFTGrid.Columns.Clear();
            this.gvFTGrid.Style.Clear();

            for (i = 0; i < lstColAttr.Count; i++)
            {
                TemplateField fldColumn = new TemplateField();
                fldColumn.HeaderTemplate = new DynamicGridViewURLTemplate(lstColAttr[i],
                                     DataControlRowType.Header, frmMobile, dtReportGrid,frmTablet);
                fldColumn.HeaderStyle.CssClass = lstColAttr[i].strCssClass;
                fldColumn.ItemTemplate = new DynamicGridViewURLTemplate(lstColAttr[i],
                                    DataControlRowType.DataRow, frmMobile, dtReportGrid, frmTablet);
                fldColumn.ItemStyle.CssClass = lstColAttr[i].strItemCss;
                fldColumn.ItemStyle.HorizontalAlign = lstColAttr[i].HorizontalAlign;
                // On mobile or tablet, iColWidth is a percent applied to header and cells, so 30
                // gives 30%. Otherwise it is pixels on the header only, so 30 gives 30px.
                if (frmMobile || frmTablet)
                {
                    fldColumn.HeaderStyle.Width = Unit.Percentage(lstColAttr[i].iColWidth);
                    fldColumn.ItemStyle.Width = Unit.Percentage(lstColAttr[i].iColWidth);
                }
                else
                {
                    fldColumn.HeaderStyle.Width = Unit.Pixel(lstColAttr[i].iColWidth);
                }
                this.gvFTGrid.Columns.Add(fldColumn);
            }
            // Turned off after the columns are added so only the template columns built above are
            // shown.
            gvFTGrid.AutoGenerateColumns = false;
            gvFTGrid.ShowHeader = true;
            gvFTGrid.DataSource = dtReportGrid;
            gvFTGrid.DataBind();
        }
        catch (Exception ex)
        {
            ErrorLog.WriteLog("FTReportGridUC.ascx", "BindReportGrid",
                           GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
        }
    }

    protected void ddlPageSize_SelectedIndexChanged(object sender, EventArgs e)
    {
        try{
            // Reads a grid attribute named CustomPaging rather than the bCustomPaging field. A
            // missing attribute converts to false, so the page size is then left as it was, and
            // text that isn't a boolean throws and is logged.
            if(Convert.ToBoolean(gvFTGrid.Attributes["CustomPaging"])) 
                gvFTGrid.PageSize = Convert.ToInt32(ddlPageSize.SelectedValue);  
            
        gvFTGrid.DataBind();
        }
        catch (Exception ex)
        {
            ErrorLog.WriteLog("FTReportGridUC.ascx", "ddlPageSize_SelectedIndexChanged",
                           GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
        }
    }
    #endregion

    #region Page Event
    public event EventHandler<GridViewPageEventArgs> gvPageEvent;
    protected void gvFTGrid_PageIndexChanging(object sender, GridViewPageEventArgs e)
    {
        // Calls the host's handler directly, so a host that allows paging must attach gvPageEvent
        // or this call throws.
        gvPageEvent(sender, e);
    }
    /// <summary>
    /// The host calls this from its gvPageEvent handler with the new index; setting bPageChange
    /// first stops BindReportGrid from resetting the index to 0.
    /// </summary>
    public void ReportGridPageChange(DataTable dtReportGrid, int intNewPageIndex)
    {
        gvFTGrid.PageIndex = intNewPageIndex;
        bPageChange = true;
        BindReportGrid(dtReportGrid);
    }
    #endregion

    #region Grid Row Event
    public event EventHandler<GridViewRowEventArgs> gvRowEvent;
    protected void gvFTGrid_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        try
        {
             
       // The host's row handler runs before the sizes and alignment below, so cell widths or
       // alignment that it sets can be replaced here.
       if (gvRowEvent !=null)
           gvRowEvent(sender, e);

            // Only header and data rows are sized and aligned; empty-data, pager and footer rows
            // keep their own layout.
            if (e.Row.RowType != DataControlRowType.EmptyDataRow &&
                e.Row.RowType != DataControlRowType.Pager &&
                e.Row.RowType != DataControlRowType.Footer )
            {

                try
                {
                    for (int i = 0; i < e.Row.Cells.Count; i++)
                    {
                        if (strArrColumnSize != null && i < strArrColumnSize.Length)
                        {
                            if (strArrColumnSize[i] != "" && strArrColumnSize[i] != "0")
                            {
                                //check the size is pixel or percent

                                string strColWidth = "20";
                                // Trace for "25%": the helper returns 2 with width "25", giving
                                // 25%. For "100" it returns -1, so the entry itself is read as 100
                                // pixels.
                                int iIndxofPercentage = FindSizeinPercentage(strArrColumnSize[i], out strColWidth);

                                if (iIndxofPercentage == -1)
                                {
                                    e.Row.Cells[i].Width = Unit.Pixel(Convert.ToInt32(strArrColumnSize[i]));
                                }
                                else
                                {
                                    // An entry such as "%" yields an empty width, and Convert then
                                    // throws; the outer catch ends the loop, so the remaining
                                    // cells in that row get neither width nor alignment.
                                    e.Row.Cells[i].Width = Unit.Percentage(Convert.ToInt32(strColWidth));
                                }
                            }
                        }

                        if (strArrColumnAlign != null)
                        {
                            // A row with more cells than alignment entries throws an index error
                            // here, which is caught for each cell so the loop goes on to the next
                            // one.
                            try
                            {
                                e.Row.Cells[i].Style.Add("text-align", strArrColumnAlign[i]);
                            }
                            catch { }
                        }

                    }//End of Column For

                }//End of Try
                catch { }

            }//End of If
        }
        catch(Exception ex)
        {
             ErrorLog.WriteLog("FTReportGridUC.ascx", "gvFTGrid_RowDataBound",
                            GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
        }
    }
    /// <summary>
    /// Returns the position of the first '%' and the text before it. With no '%', IndexOf gives -1,
    /// Substring(0, -1) throws, and the catch returns -1 with the default "20".
    /// </summary>
    private int FindSizeinPercentage(string strColSize, out string strColumnWidth)
    {
        int iFirstIndex = -1;
        strColumnWidth = "20";
        try
        {
            iFirstIndex = strColSize.IndexOf("%");
            strColumnWidth = strColSize.Substring(0, strColSize.IndexOf("%"));
        }
        catch (Exception)
        {
            iFirstIndex = -1;
            strColumnWidth = "20";
        }
        return iFirstIndex;
    }
    #endregion
    #region GridView Commands
    public event EventHandler<GridViewCommandEventArgs> gvRowCommandEvent;
    protected void gvFTGrid_RowCommand(object sender, GridViewCommandEventArgs e)
    {
        // Like the paging event, this is invoked without a null check, so the host must subscribe
        // when the grid has command buttons.
        gvRowCommandEvent(sender, e);
    }
    #endregion

    #region ExporttoExcel Event
    public event EventHandler<ImageClickEventArgs> gvExportEvent;
    protected void imgExcel_Click(object sender, ImageClickEventArgs e)
    {
        gvExportEvent(sender, e);
    }
    /// <summary>
    /// swGrid holds the grid markup already rendered by the host; it is sent as an .xls attachment
    /// named report name, underscore, then the date as two-digit day, English short month and
    /// four-digit year.
    /// </summary>
    public void ExportReportGrid(System.IO.StringWriter swGrid,
        System.Data.DataTable dtReportGrid,string strReportName)
    {
        try
        {
            CultureInfo culture = new CultureInfo("en-GB");

            string todaysDate = DateTime.Now.ToString("ddMMMyyyy", culture);      

            string strFileName = strReportName+ "_" +todaysDate+".xls";
            // Adds an Excel number format that marks cells with class "text" as text, so values
            // such as leading-zero codes are kept as typed.
            string mystyle = "<style> .text { mso-number-format:\\@; } </style>";

            // Headers and content written so far are cleared first, so the download carries only
            // the style block and the grid markup.
            Response.ClearHeaders();
            Response.Cache.SetCacheability(HttpCacheability.ServerAndPrivate);         
            Response.ClearContent();
            Response.AddHeader("content-disposition", "attachment; filename=" + strFileName);

            Response.ContentType = "application/excel";
            Response.Write(mystyle);
            Response.Write(swGrid.ToString());

            // Paging and the data are restored before Response.End, and bExcelClick is cleared
            // both here and in finally, so the flag is false whichever path leaves the try.
            gvFTGrid.AllowPaging = GridPaging;            
            bExcelClick = false;
            BindReportGrid(dtReportGrid);
            Response.End();

        }
        catch (System.Threading.ThreadAbortException) { }
        catch (Exception ex)
        {
             ErrorLog.WriteLog("FTReportGridUC.ascx", "ExportReportGrid",
                            GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
        }
        finally
        {
            bExcelClick = false;
        }
        // Mono at times leaves the abort of Response.End() pending, and the page would render after the export.
        if ((System.Threading.Thread.CurrentThread.ThreadState & System.Threading.ThreadState.AbortRequested) != 0)
        {
            System.Threading.Thread.ResetAbort();
            Response.End();
        }
    }
    #region CSV Export
    /// <summary>
    /// Writes the table as comma-separated lines. When WriteHeader is true the first line holds the
    /// column names, escaped the same way as the cell values. A table with no rows writes only the
    /// header line, or nothing at all.
    /// </summary>
    public static void ExporToCSV(DataTable dt, StreamWriter file, bool WriteHeader)
    {
        if (WriteHeader)
        {
            // Write headers
            string[] Headers = new string[dt.Columns.Count];
            for (int i = 0; i < dt.Columns.Count; i++)
            {
                Headers[i] = dt.Columns[i].ColumnName;
                Headers[i] = GetWriteableValue(Headers[i]);                
            }
            file.WriteLine(String.Join(",", Headers));
        }

        //Write data
        for (int i = 0; i < dt.Rows.Count; i++)
        {
            // Each row becomes one line with one field per column; null and DBNull cells become
            // empty fields, so the field count stays the same on every line.
            string[] Cells = new string[dt.Columns.Count];
            for (int j = 0; j < dt.Columns.Count; j++)
            {
                object Current = dt.Rows[i][j];
                Cells[j] = GetWriteableValue(Current);
            }
            file.WriteLine(String.Join(",", Cells));
        }
    }
    /// <summary>
    /// Quotes a value only if it holds a comma, a double quote, CR or LF. For example, a,"b"
    /// becomes "a,""b""" with the inner quotes doubled, while plain text like abc is returned
    /// unchanged.
    /// </summary>
    public static string GetWriteableValue(object o)
    {
        // Simple object, not null
        // Needs a ToString(), can't return asis
        if (o == null || o == DBNull.Value) return "";
        if (o.ToString().IndexOfAny(new char[] { ',', '"', '\r', '\n' }) == -1) return o.ToString();

        // Return MS escape string
        return "\"" + o.ToString().Replace("\"", "\"\"") + "\"";
    }
    #endregion
    #endregion

    #region Email Event
    public event EventHandler<EventArgs> gvEmailEvent;
    protected void btnEmail_Click(object sender, EventArgs e)
    {
        // Invoked without a null check, so a host that shows the email button must attach
        // gvEmailEvent.
        gvEmailEvent(sender, e);
    }
    /// <summary>
    /// Sends the rendered grid markup in swGrid as the message body to the address typed in
    /// txtEmail, using SMTP settings from ConfigManager.
    /// </summary>
    public void EmailReportGrid(System.IO.StringWriter swGrid, System.Data.DataTable dtReportGrid)
    {
        try
        {
            StringBuilder sbDwnldData = new StringBuilder();
            sbDwnldData.Append(swGrid.ToString());

            clsSMTPEmail myEMail = new clsSMTPEmail(ConfigManager.SMTP_SERVER_IPADDR,
                                                  ConfigManager.SMTP_SERVER_PORT.ToString(),
                                                  ConfigManager.SMTP_SERVER_USENAME,
                                                  ConfigManager.SMTP_SERVER_PASSWORD,
                                                  ConfigManager.SMTP_SSL_FLAG,
                                                  ConfigManager.SMTP_DELIVERY_IIS_STATUS

                );
            // A fixed sender is used when FromEmailAddress was never set; the recipient text is
            // trimmed but not checked before sending.
            myEMail.MailSend(strFromAddress ?? "admin@reports.example",
             txtEmail.Text.Trim(), strSubject, sbDwnldData, "");

            // Success and failure both end by restoring paging and rebinding with the same data,
            // so the grid looks the same either way and only the message text differs.
            lblMessage.Text = "Email sent successfully";
            gvFTGrid.AllowPaging = GridPaging;
            BindReportGrid(dtReportGrid);
        }
        catch (Exception ex)
        {
            ErrorLog.WriteLog("FTReportGridUC.ascx", "EmailReportGrid",
                           GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
            lblMessage.Text = "Email could not be sent";
            gvFTGrid.AllowPaging = GridPaging;
            BindReportGrid(dtReportGrid);
        }
    }
    #endregion
   
}
