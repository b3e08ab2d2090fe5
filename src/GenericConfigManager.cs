using System;
using System.Configuration;

namespace FT.GenericBL
{
    // Settings shared by the site's layers, read from Web.config's appSettings.
    public static class GenericConfigManager
    {
        public static bool EXCEPTION_STACKTRACE_STATUS
        {
            get { return Convert.ToBoolean(ConfigurationManager.AppSettings["EXCEPTION_STACKTRACE_STATUS"]); }
        }
    }
}
