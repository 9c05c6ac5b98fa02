/*
 * Reads configuration locations and values: the path of the per-user config file, and the OEM mode
 * from Resources\SystemSettings.xml under the app base directory. GetOEM returns Default when the
 * file is missing, when the CompanyMode element or its Value attribute is absent, or when the
 * value is not a known alias.
 */
using SO.ApplicationSettings.Enumerations;
using System;
using System.Configuration;
using System.IO;
using System.Xml.Linq;
using System.Xml.XPath;


namespace SO.ApplicationSettings.Tools
{
    static class Configuration
    {
        #region | Methods |

        /// <summary>
        /// The returned FileInfo only describes the path; that file may not exist yet.
        /// </summary>
        internal static FileInfo GetUserConfigFile() => new FileInfo(ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.PerUserRoamingAndLocal).FilePath);
        internal static OemTypes GetOEM()
        {
            var filePath = new FileInfo(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"Resources\SystemSettings.xml"));
            if (!filePath.Exists) return OemTypes.Default;

            // A malformed file makes Load throw, and that exception is not caught here.
            var settings = XDocument.Load(filePath.FullName);
            // Upper-cased so the match ignores case; "dc" maps to LandeNex like "DC".
            var stringOem = settings?.XPathSelectElement("/Settings/Activity/CompanyMode")?.Attribute("Value")?.Value?.ToUpperInvariant();
            // A null value falls to the discard arm and gives Default. Example: "Norbelor" becomes
            // "NORBELOR" and maps to LandeNex.
            return stringOem switch
            {
                "AG" or "TELVIREN" => OemTypes.TelviRen,
                "ZENVIRIO" => OemTypes.Zenvirio,
                "GC" => OemTypes.GC,
                "NORBELOR" or "DC" => OemTypes.LandeNex,
                _ => OemTypes.Default
            };
        }

        #endregion
    }
}
