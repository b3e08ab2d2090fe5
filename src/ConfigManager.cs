/*
 * Exposes the mail settings as typed static properties, each reading its appSettings key again on
 * every access, so a changed Web.config value is seen on the next read. The port and the two flags
 * are converted with Convert: a missing key gives 0 or false, while text that is not a number or a
 * boolean throws on read.
 */
using System;
using System.Configuration;

namespace FT
{
    // The site's settings, read from Web.config's appSettings.
    public static class ConfigManager
    {
        public static string SMTP_SERVER_IPADDR
        {
            get { return ConfigurationManager.AppSettings["SMTP_SERVER_IPADDR"]; }
        }
        public static int SMTP_SERVER_PORT
        {
            get { return Convert.ToInt32(ConfigurationManager.AppSettings["SMTP_SERVER_PORT"]); }
        }
        public static string SMTP_SERVER_USENAME
        {
            get { return ConfigurationManager.AppSettings["SMTP_SERVER_USENAME"]; }
        }
        public static string SMTP_SERVER_PASSWORD
        {
            get { return ConfigurationManager.AppSettings["SMTP_SERVER_PASSWORD"]; }
        }
        public static bool SMTP_SSL_FLAG
        {
            get { return Convert.ToBoolean(ConfigurationManager.AppSettings["SMTP_SSL_FLAG"]); }
        }
        public static bool SMTP_DELIVERY_IIS_STATUS
        {
            get { return Convert.ToBoolean(ConfigurationManager.AppSettings["SMTP_DELIVERY_IIS_STATUS"]); }
        }
    }
}
