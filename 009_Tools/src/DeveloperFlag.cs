/*
 * Reads the DEVELOPER environment variable and caches whether it starts with TRUE, plus an
 * optional log level after a semicolon. Both properties run the same lazy parse on their first
 * read and then return the cached fields, so later changes to the environment are not seen.
 */
using System;

namespace Tools
{
    /// <summary>
    ///   Provides access to the environment variable "DEVELOPER"
    /// </summary>
    public static class DeveloperFlag
    {
        /// <summary>
        ///   Gets a value indicating whether this is a developer machine
        /// </summary>
        ///
        /// <value>
        ///   True if this IsDeveloper, false if this is a customer machine.
        /// </value>
        public static bool IsSet
        {
            get
            {
                if (!s_dataCached)
                {
                    cacheData();
                }
                return s_cachedIsSet;
            }
        }

        public static InfoText.EInfoTextType LogLevel
        {
            get
            {
                if (!s_dataCached)
                {
                    cacheData();
                }
                return s_cachedLevel;
            }
        }

        /// <summary>
        ///   Cache data.
        /// </summary>
        private static void cacheData()
        {
            // The result is null when the variable is undefined, which leaves IsSet false. Only
            // the prefix is checked, so a value such as "TRUEX" also counts as set.
            string envVarValue = Environment.GetEnvironmentVariable(EnvVariableName);
            // Note: Not checking for other errors/inconsistencies!
            s_cachedIsSet = !string.IsNullOrEmpty(envVarValue) && envVarValue.StartsWith(EnvVarConstTrue, StringComparison.OrdinalIgnoreCase);
            // A level is read only from a value of the form TRUE;LEVEL. For example, "true;warn"
            // splits into ["true","warn"], and element 1 maps to ITT_WARN.
            if (s_cachedIsSet && envVarValue.StartsWith(EnvVarConstTrue + ";", StringComparison.CurrentCultureIgnoreCase))
            {
                // Text after a second semicolon is ignored. "TRUE;" gives an empty string here,
                // which falls through to the final else.
                string logLevel = envVarValue.Split(';')[1];
                if (logLevel.Equals(EnvVarConstLevelTrace, StringComparison.OrdinalIgnoreCase))
                {
                    s_cachedLevel = InfoText.EInfoTextType.ITT_TRACE;
                }
                else if (logLevel.Equals(EnvVarConstLevelDebug, StringComparison.OrdinalIgnoreCase))
                {
                    s_cachedLevel = InfoText.EInfoTextType.ITT_DEBUG;
                }
                else if (logLevel.Equals(EnvVarConstLevelInfo, StringComparison.OrdinalIgnoreCase))
                {
                    s_cachedLevel = InfoText.EInfoTextType.ITT_INFO;
                }
                else if (logLevel.Equals(EnvVarConstLevelWarn, StringComparison.OrdinalIgnoreCase))
                {
                    s_cachedLevel = InfoText.EInfoTextType.ITT_WARN;
                }
                else if (logLevel.Equals(EnvVarConstLevelError, StringComparison.OrdinalIgnoreCase))
                {
                    s_cachedLevel = InfoText.EInfoTextType.ITT_ERR;
                }
                else if (logLevel.Equals(EnvVarConstLevelFatal, StringComparison.OrdinalIgnoreCase))
                {
                    s_cachedLevel = InfoText.EInfoTextType.ITT_FATAL;
                }
                else
                {
                    // An unknown level name falls back to ITT_DEBUG. That is also the field's
                    // initial value, used when no level is given.
                    s_cachedLevel = InfoText.EInfoTextType.ITT_DEBUG;
                }
            }
            // This flag is set after parsing, so later property reads return the cached fields
            // without reading the environment again.
            s_dataCached = true;
        }

        private static readonly string EnvVariableName = "DEVELOPER";
        private static readonly string EnvVarConstTrue = "TRUE";
        private static readonly string EnvVarConstLevelTrace = "TRACE";
        private static readonly string EnvVarConstLevelDebug = "DEBUG";
        private static readonly string EnvVarConstLevelInfo = "INFO";
        private static readonly string EnvVarConstLevelWarn = "WARN";
        private static readonly string EnvVarConstLevelError = "ERROR";
        private static readonly string EnvVarConstLevelFatal = "FATAL";
        private static bool s_dataCached = false;
        private static bool s_cachedIsSet = false;
        private static InfoText.EInfoTextType s_cachedLevel = InfoText.EInfoTextType.ITT_DEBUG;
    }
}
