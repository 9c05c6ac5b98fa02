/*
 * Typed static accessors for ActivityRegKey settings. Each accessor converts between a key's
 * stored value and an int, bool, double or string through the NamedKey TO_TYPE_/FROM_TYPE_
 * helpers. CompanyMode is exposed four ways: as the current value, as an indexed item, as the
 * extern value and as an indexed extern item. Two private helpers support parsing: one turns a
 * semicolon-separated string into floats, and the other reads a Value attribute from an XML
 * document and falls back to a default.
 */
using System;
using System.Xml;
using System.Linq;
using SO_Text;

namespace Tools
{
    public partial class ActivityRegKey : ResourceDirectories
    {
        // maximum size of holes to be detected and closed after 3d measurement, measure in mm
        public void set_dMaximumSizeOfMeshHolesToBeFilledExternItem(int i, double value) 
        {
            // The double is converted with FROM_TYPE_DOUBLE before it is written into item i of
            // the extern store of the key.
            ActivityRegKey.MaximumSizeOfMeshHolesToBeFilled.set_ValueExternItem(i, NamedKey.FROM_TYPE_DOUBLE(value));
        }

        // viewer 3d rescan image and rotating table angle
        public static int iViewer3DRescan360DegreeNumberOfAngles
        {
            get { return NamedKey.TO_TYPE_INT(ActivityRegKey.Viewer3DRescan360DegreeNumberOfAngles.Value); }
            set { ActivityRegKey.Viewer3DRescan360DegreeNumberOfAngles.Value = NamedKey.FROM_TYPE_INT(value); }
        }

        // feature flag if dual sensor merging should be used
        public static bool UseDualSensorMerging
        {
            get { return NamedKey.TO_TYPE_BOOL(ActivityRegKey.m_useDualSensorMerging.Value); }
            set { ActivityRegKey.m_useDualSensorMerging.Value = NamedKey.FROM_TYPE_BOOL(value); }
        }
        public static int iMinimumFreeDriveStorageInMegaBytes
        {
            get { return NamedKey.TO_TYPE_INT(ActivityRegKey.MinimumFreeDriveStorageInMegaBytes.Value); }
            set { ActivityRegKey.MinimumFreeDriveStorageInMegaBytes.Value = NamedKey.FROM_TYPE_INT(value); }
        }

        /// <summary>
        /// Every numeric value is assigned explicitly, so the integer stored for each reseller does
        /// not depend on the order of declaration.
        /// </summary>
        public enum ResellerName : int
        {
            TelviRen = 0,
            SelnoTia = 1,
            Zenvirio = 2,
            GC = 3,
            LandeNex = 4,
            InvalidReseller = 5 // must be last
        }
        protected static string sCompanyMode {
            get { return NamedKey.TO_TYPE_STRING(ActivityRegKey.CompanyMode.Value); }
            set { ActivityRegKey.CompanyMode.Value = NamedKey.FROM_TYPE_STRING(value); }
        }
        protected static string get_sCompanyModeItem(int i)
        {
            return NamedKey.TO_TYPE_STRING(ActivityRegKey.CompanyMode.get_ValueItem(i));
        }
        protected void set_sCompanyModeItem(int i, string value)
        {
            ActivityRegKey.CompanyMode.set_ValueItem(i, NamedKey.FROM_TYPE_STRING(value));
        }
        protected static string sCompanyModeExtern {
            get { return NamedKey.TO_TYPE_STRING(ActivityRegKey.CompanyMode.ValueExtern); }
            set { ActivityRegKey.CompanyMode.ValueExtern = NamedKey.FROM_TYPE_STRING(value); }
        }
        protected static string get_sCompanyModeExternItem(int i)
        {
            return NamedKey.TO_TYPE_STRING(ActivityRegKey.CompanyMode.get_ValueExternItem(i));
        }
        protected void set_sCompanyModeExternItem(int i, string value)
        {
            ActivityRegKey.CompanyMode.set_ValueExternItem(i, NamedKey.FROM_TYPE_STRING(value));
        }

        /// <summary>
        /// A null input returns null instead of throwing. Otherwise each piece is parsed by
        /// NumericalParser and narrowed to float, so "1.5;2" gives [1.5f, 2f].
        /// </summary>
        private static float[] parseSemicolonSeparatedFloats(string s)
        {
            if (s == null)
                return null;

            var parts = s.Split(';');
            if (parts.Count() == 0)
                throw new Exception("Expected semicolon-separated floats, got '" + s + "'");

            return parts.Select(e => (float)NumericalParser.ParseFloatingPointValue(e)).ToArray();
        }

        /// <summary>
        /// Looks up the Value attribute of the first node that matches path and hands its text to
        /// parser. When no node matches, parser receives null. If parser returns null,
        /// failureDefault is returned instead. For a non-nullable value type T the result can never
        /// be null, so failureDefault only takes effect for reference or nullable types.
        /// </summary>
        private static T tryParseFromXml<T>(XmlDocument doc, string path, Func<string, T> parser, T failureDefault)
        {
            // path is inserted directly into the XPath, so it can contain several steps such as
            // "A/B". The leading "//" matches at any depth, and SelectSingleNode takes the first
            // match in document order.
            var element = doc.DocumentElement.SelectSingleNode("//" + path + "/@Value");
            var str = element?.Value;

            T result = parser(str);
            return result == null ? failureDefault : result;
        }
    }
}
