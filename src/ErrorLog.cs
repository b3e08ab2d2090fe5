/*
 * Builds one line per error from the local time, source, method and message, adds the stack trace
 * when asked, and appends it to the mapped log path. The folder is created first. Each call opens,
 * appends to and closes the file.
 */
using System;
using System.Configuration;
using System.IO;
using System.Web.Hosting;

namespace FT
{
    // Appends the site's errors to the log file that Web.config's ERROR_LOG_PATH names.
    public static class ErrorLog
    {
        public static void WriteLog(string strSource, string strMethod, bool bStackTraceStatus, Exception ex)
        {
            string strPath = HostingEnvironment.MapPath(ConfigurationManager.AppSettings["ERROR_LOG_PATH"]);
            Directory.CreateDirectory(Path.GetDirectoryName(strPath));
            string strEntry = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + strSource + " " + strMethod
                + ": " + ex.Message + Environment.NewLine;
            if (bStackTraceStatus)
                strEntry += ex.StackTrace + Environment.NewLine;
            File.AppendAllText(strPath, strEntry);
        }
    }
}
