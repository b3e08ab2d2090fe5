/*
 * Drives the example page over HTTP against the site the fixture starts, checking paging, page
 * size, column styling, the mobile layout, the Excel download and email. Postbacks copy a fresh
 * page's view state and event validation and post them with the fields a browser would send. Row
 * checks read the order numbers that appear alone as element text.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.RegularExpressions;
using Xunit;

// The report grid's jobs, through the example page over HTTP.
public class ReportPageTests : IClassFixture<SiteFixture>
{
    const string Url = "http://127.0.0.1:8080/Default.aspx";
    static readonly HttpClient client = new HttpClient();
    /// <summary>
    /// The local SMTP server writes each delivered message as one file in this folder.
    /// </summary>
    static readonly string Maildir = Path.Combine(SiteFixture.Root, ".run", "Maildir", "new");

    static string Get(string strUrl)
    {
        return client.GetStringAsync(strUrl).Result;
    }

    // Posts the page back as a browser would: the state of a fresh page and the given name, value pairs.
    static HttpResponseMessage PostBack(params string[] fields)
    {
        Dictionary<string, string> form = new Dictionary<string, string>();
        // Each postback starts from a new GET, so no test depends on page state left by another;
        // ASP.NET needs these two hidden values to accept the post.
        foreach (Match m in Regex.Matches(Get(Url), "name=\"(__VIEWSTATE|__EVENTVALIDATION)\"[^>]*value=\"([^\"]*)\""))
            form[m.Groups[1].Value] = m.Groups[2].Value;
        // Arguments come in name, value pairs: fields[0] is a name and fields[1] its value.
        for (int i = 0; i < fields.Length; i += 2)
            form[fields[i]] = fields[i + 1];
        return client.PostAsync(Url, new FormUrlEncodedContent(form)).Result;
    }

    static string Body(HttpResponseMessage response)
    {
        return response.Content.ReadAsStringAsync().Result;
    }

    // The order numbers shown, in order.
    static int[] Orders(string html)
    {
        // Matches 1000 to 1099 standing alone between tags, such as >1001< in a cell or link;
        // dates and amounts never form that text.
        return Regex.Matches(html, ">(10\\d\\d)<").Cast<Match>().Select(m => int.Parse(m.Groups[1].Value)).ToArray();
    }

    static int[] Range(int iFirst, int iLast)
    {
        // Inclusive at both ends: Range(1001, 1010) gives ten numbers.
        return Enumerable.Range(iFirst, iLast - iFirst + 1).ToArray();
    }

    [Fact]
    public void FirstPageShowsSelectedPageSize()
    {
        // A fresh page shows ten rows, so the default page size is 10.
        Assert.Equal(Range(1001, 1010), Orders(Get(Url)));
    }

    [Fact]
    public void PagerShowsNextRowsAndRaisesPageCommand()
    {
        // Page$2 is the pager's argument for the second page, giving rows 1011 to 1020; the row
        // command handler also receives the pager's Page command.
        string html = Body(PostBack("__EVENTTARGET", "grid$gvFTGrid", "__EVENTARGUMENT", "Page$2"));
        Assert.Equal(Range(1011, 1020), Orders(html));
        Assert.Contains("Command: Page", html);
    }

    [Fact]
    public void OtherPageSizeShowsThatManyRows()
    {
        // Choosing 20 in the page size list shows the first 20 rows.
        string html = Body(PostBack("__EVENTTARGET", "grid$ddlPageSize", "grid$ddlPageSize", "20"));
        Assert.Equal(Range(1001, 1020), Orders(html));
    }

    [Fact]
    public void DesktopCellsCarryWidthsAndAlignments()
    {
        string html = Get(Url);
        // The sizes 80,40%,120,100 come out as 80px, 40%, 120px and 100px, each with the alignment
        // in the same position.
        Assert.Contains("<td style=\"width:80px;text-align:center;\">1001</td><td style=\"width:40%;text-align:left;\">Customer 1</td>"
            + "<td style=\"width:120px;text-align:center;\">2026-11-01</td><td style=\"width:100px;text-align:right;\">", html);
    }

    [Fact]
    public void MobileShowsHeadersLinksAndPercentWidths()
    {
        string html = Get(Url + "?device=mobile");
        // Mobile widths are the ColumnAttributes values taken as percents, and the order column
        // links through its URL format.
        Assert.Contains("<th scope=\"col\" style=\"width:20%;\">Order</th><th scope=\"col\" style=\"width:40%;\">Customer</th>", html);
        Assert.Contains("<a href=\"Default.aspx?order=1001\">1001</a>", html);
        Assert.Equal(Range(1001, 1010), Orders(html));
    }

    [Fact]
    public void ExcelDownloadHoldsEveryRowAndNothingAfter()
    {
        // Posting x and y coordinates for the image button is how a browser sends its click.
        HttpResponseMessage response = PostBack("grid$imgExcel.x", "3", "grid$imgExcel.y", "3");
        string body = Body(response);
        // Report name, then two-digit day, three-letter English month and four-digit year, with
        // .xls.
        string strName = "Orders_" + DateTime.Now.ToString("ddMMMyyyy", new CultureInfo("en-GB")) + ".xls";
        Assert.Equal(strName, response.Content.Headers.ContentDisposition.FileName);
        Assert.Equal("application/excel", response.Content.Headers.ContentType.MediaType);
        Assert.Equal(Range(1001, 1025), Orders(body));
        // No pager text, since paging was off for the render; the body must begin with the style
        // block and end at the closing div, so nothing of the page follows.
        Assert.DoesNotContain("Page$", body);
        Assert.Matches("^<style>[^<]*</style><div>\\s*<table[^<]*>", body);
        Assert.Matches("</table>\\s*</div>$", body);
    }

    [Fact]
    public void EmailSendsTheWholeReport()
    {
        // A recipient made unique by the tick count lets the test find its own message among
        // earlier ones.
        string strTo = "boss" + DateTime.Now.Ticks + "@example.org";
        string html = Body(PostBack("grid$txtEmail", strTo, "grid$btnEmail", "Send"));
        Assert.Contains("Email sent successfully", html);
        // The page itself still shows the first page after sending.
        Assert.Equal(Range(1001, 1010), Orders(html));
        string mail = Directory.GetFiles(Maildir).Select(File.ReadAllText).Single(m => m.Contains("To: " + strTo));
        Assert.Contains("From: admin@reports.example", mail);
        Assert.Contains("Subject: Orders report", mail);
        // The mail body holds all 25 orders, not just the page shown.
        Assert.Equal(Range(1001, 1025), Orders(mail));
    }

    [Fact]
    public void EmailToNoAddressSendsNothingAndLogsTheFailure()
    {
        string strLog = Path.Combine(SiteFixture.Root, "src", "App_Data", "ErrorLog.txt");
        // Counts taken before the post, so only what this post adds is checked.
        int iMails = Directory.GetFiles(Maildir).Length;
        int iLogged = File.Exists(strLog) ? File.ReadAllText(strLog).Length : 0;
        string html = Body(PostBack("grid$txtEmail", "", "grid$btnEmail", "Send"));
        Assert.DoesNotContain("Email sent successfully", html);
        Assert.Equal(iMails, Directory.GetFiles(Maildir).Length);
        // Only the text this post appended is read: the source and method labels, plus a stack
        // frame in MailSend showing that traces are logged.
        string strEntry = File.ReadAllText(strLog).Substring(iLogged);
        Assert.Contains("FTReportGridUC.ascx EmailReportGrid: ", strEntry);
        Assert.Contains("at SendEmail.clsSMTPEmail.MailSend", strEntry);
    }
}
