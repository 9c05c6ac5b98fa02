using System;

namespace SO.ApplicationSettings.Enumerations
{
    /// <summary>
    /// Member order fixes the numeric values (Default is 0, GC is 4); reordering changes any value
    /// stored as a number.
    /// </summary>
    [Serializable]
    public enum OemTypes
    {
        /// <summary>
        /// SelnoTia own default settings
        /// </summary>
        Default,
        /// <summary>
        /// TelviRen
        /// </summary>
        TelviRen,
        /// <summary>
        /// Zenvirio scanner
        /// </summary>
        Zenvirio,
        /// <summary>
        /// LandeNex
        /// </summary>
        LandeNex,
        /// <summary>
        /// GC Continuous Scanner
        /// </summary>
        GC,
        Talroto,
    }
}
