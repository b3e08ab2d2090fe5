/*
 * Checks the CSV writer on a two-row table: a header line of column names, fields holding a comma
 * or a quote wrapped in quotes with inner quotes doubled, and DBNull written as an empty field.
 */
using System;
using System.Data;
using System.IO;
using System.Text;
using Xunit;

public class CsvExportTests
{
    [Fact]
    public void ExporToCSVWritesHeaderQuotesCommasAndEmptiesDBNull()
    {
        DataTable dt = new DataTable();
        dt.Columns.Add("Customer");
        dt.Columns.Add("Qty", typeof(int));
        dt.Rows.Add("Smith, \"Junior\" Ltd", 3);
        dt.Rows.Add("Say \"hi\"", DBNull.Value);
        MemoryStream ms = new MemoryStream();
        using (StreamWriter sw = new StreamWriter(ms))
            FTReportGridUC.ExporToCSV(dt, sw, true);
        string strExpected = "Customer,Qty\n\"Smith, \"\"Junior\"\" Ltd\",3\n\"Say \"\"hi\"\"\",\n";
        Assert.Equal(strExpected.Replace("\n", Environment.NewLine), Encoding.UTF8.GetString(ms.ToArray()));
    }
}
