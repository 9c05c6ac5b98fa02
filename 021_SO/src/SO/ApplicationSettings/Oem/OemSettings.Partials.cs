using System;

namespace SO.ApplicationSettings.Oem
{
    /// <summary>
    /// Reads the edition from the stored OEM setting on every access, so a changed setting takes
    /// effect without a restart.
    /// </summary>
    public static class OemSettings
    {
        /// <summary>
        /// Tells whether the <see cref="Enumerations.OemTypes"/> is TelviRen. Can be used at run-time.
        /// </summary>
        public static bool IsAG
        {
            get { return (Properties.Settings.Default.OEM == Enumerations.OemTypes.TelviRen); }
        }
        /// <summary>
        /// Tells whether the <see cref="Enumerations.OemTypes"/> is GC. Can be used at run-time.
        /// </summary>
        public static bool IsGC
        {
            get { return (Properties.Settings.Default.OEM == Enumerations.OemTypes.GC); }
        }

        /// <summary>
        /// Gets the company mode given the specified <paramref name="oemType"/>.
        /// </summary>
        /// <param name="oemType"></param>
        /// <returns></returns>
        public static string GetCompanyMode(Enumerations.OemTypes oemType)
        {
            // Not an exact inverse of GetOemType: Default maps to "SelnoTia", which GetOemType
            // does not list and so falls back to Default anyway, and LandeNex maps to "DC", not its
            // enum name.
            switch (oemType)
            {
                case Enumerations.OemTypes.Default:
                    return "SelnoTia";
                case Enumerations.OemTypes.TelviRen:
                    return nameof(Enumerations.OemTypes.TelviRen);
                case Enumerations.OemTypes.Zenvirio:
                    return nameof(Enumerations.OemTypes.Zenvirio);
                case Enumerations.OemTypes.LandeNex:
                    return "DC";
                case Enumerations.OemTypes.GC:
                    return nameof(Enumerations.OemTypes.GC);
                // Null for any value outside the enum, such as an integer cast; callers must
                // handle it.
                default:
                    return null;
            }
        }
        /// <summary>
        /// Gets the <see cref="Enumerations.OemTypes"/>. given the specified <paramref name="companyMode"/>.
        /// </summary>
        /// <param name="companyMode"></param>
        /// <returns></returns>
        public static Enumerations.OemTypes GetOemType(string companyMode)
        {
            // Matching ignores case and a null name falls through to Default, so this never throws
            // and every unknown name means Default.
            switch (companyMode?.ToUpperInvariant())
            {
                // Several spellings map to one edition; "AG" and "DC" are short forms, and "DC" is
                // what GetCompanyMode writes for LandeNex.
                case "AG":
                case "TELVIREN":
                    return Enumerations.OemTypes.TelviRen;
                case "ZENVIRIO":
                    return Enumerations.OemTypes.Zenvirio;
                case "GC":
                    return Enumerations.OemTypes.GC;
                case "NORBELOR":
                case "DC":
                    return Enumerations.OemTypes.LandeNex;
                default:
                    return Enumerations.OemTypes.Default;
            }
        }
    }
}
