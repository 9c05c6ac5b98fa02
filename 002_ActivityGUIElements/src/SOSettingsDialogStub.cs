/*
 * Adds to the settings dialog a list item that pairs a scan quality value with the text shown for
 * it.
 */
using SO.ApplicationSettings;
using SO.ApplicationSettings.Enumerations;
using SO.Licensing;
using SO.Logging;
using SO.Resources;
using SO.ScannerInfo;
using SO.SensorInfo;
using System.Windows.Forms;

namespace ActivityGUIElements;

public partial class SOSettingsDialog : Form, ISettingsDialog
{
    private record struct MatchingQualityItem(ScanQualityTypes ScanQualityType, string DisplayName)
    {
        /// <summary>
        /// List controls display ToString, so only DisplayName appears instead of the record's
        /// member dump.
        /// </summary>
        public override string ToString() => DisplayName;
    }
}
