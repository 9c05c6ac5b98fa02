/*
 * Reads the DEVELOPER environment variable once, on the first read of either property, and serves
 * both values from static fields after that. A value starting with TRUE in any case turns the flag
 * on, and a value of the form TRUE;name also picks the log level whose enum name matches, ignoring
 * case. Any other case leaves the level at Debug.
 */
using SO.Logging;
using System;


namespace SO.ApplicationSettings
{
    public static class DeveloperFlag
    {
        private static bool s_dataCached = false;
        private static bool s_cachedIsSet;
        /// <summary>
        /// Stays Debug when the variable is plain TRUE, because CacheData only assigns the level on
        /// the TRUE; path.
        /// </summary>
        private static LogLevel s_cachedLevel = LogLevel.Debug;


        public static bool IsSet
        {
            get
            {
                if (!s_dataCached)
                {
                    CacheData();
                }
                return s_cachedIsSet;
            }
        }


        public static LogLevel LogLevel
        {
            get
            {
                if (!s_dataCached)
                {
                    CacheData();
                }
                return s_cachedLevel;
            }
        }


        private static void CacheData()
        {
            string envVarData = Environment.GetEnvironmentVariable("DEVELOPER");
            // Only the prefix is checked, so "true" and "TRUEx" both set the flag, while an empty
            // or missing variable clears it.
            s_cachedIsSet = !String.IsNullOrEmpty(envVarData) && envVarData.StartsWith("TRUE", StringComparison.OrdinalIgnoreCase);
            // Example: "True;Warning" splits into ["True","Warning"], and the second part is
            // parsed into the level. A name that does not parse falls back to Debug below.
            if (s_cachedIsSet && envVarData.StartsWith("TRUE;", StringComparison.CurrentCultureIgnoreCase)
                 && !Enum.TryParse<LogLevel>(envVarData.Split(';')[1], true, out s_cachedLevel))
            {
                // Fall back to the debug level if the given level cannot be parsed.
                s_cachedLevel = LogLevel.Debug;
            }
            s_dataCached = true;
        }
    }
}
