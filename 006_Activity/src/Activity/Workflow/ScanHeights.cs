/*
 * Looks up the configured height (Z) for scanning with the articulator that belongs to a scan
 * mode. GetScanHeight returns null when no physical articulator is used. Otherwise it reads one of
 * the articulator Z settings from SystemSettings, falling back to the standard articulator height.
 */
using ActivityControl;
using Tools;

using static SO.ApplicationSettings.Properties.Settings;
using static Tools.SystemSettings;
using static SO.ApplicationSettings.Oem.OemSettings;
using SO;

namespace Activity.Workflow
{
    public static class ScanHeights
    {
        /// <summary>
        /// Gets the scan height based on the scan mode respectively the used articulator.
        /// </summary>
        /// <param name="basedOnPhysicalArticulator"> Return is null if the scanning is not performed on a physical articulator</param>
        public static float? GetScanHeight(ScanModeTypes scanMode, bool basedOnPhysicalArticulator)
        {
            // This is tested first, so when basedOnPhysicalArticulator is false the scan mode is
            // ignored and no setting is read.
            if (!basedOnPhysicalArticulator)
            {
                return null;
            }

            // Under the AG OEM setting only the C articulator mode gets its own height. For
            // example, ARTEX_CN there yields ArticulatorStandardZ rather than ArticulatorArtexCNZ.
            if (IsAG && scanMode != ScanModeTypes.SNSCAN_SCANNER_MODE_C_ARTICULATOR)
            {
                return (float)SystemSettings.Instance.ArticulatorStandardZ;
            }
            float returnVal;

            // Each listed mode reads its own articulator Z setting, and the C articulator mode
            // reads the Artex carbon height.
            switch (scanMode)
            {
                case ScanModeTypes.SNSCAN_SCANNER_MODE_C_ARTICULATOR:
                    returnVal = (float)SystemSettings.Instance.ArticulatorArtexCarbonZ;
                    break;

                case ScanModeTypes.SNSCAN_SCANNER_MODE_ARTEX_CN:
                    returnVal = (float)SystemSettings.Instance.ArticulatorArtexCNZ;
                    break;

                case ScanModeTypes.SNSCAN_SCANNER_MODE_FIX_SAM_ARTICULATOR1:
                    returnVal = (float)SystemSettings.Instance.ArticulatorSAMZ;
                    break;

                case ScanModeTypes.SNSCAN_SCANNER_MODE_FIX_SAM_ARTICULATOR3:
                    returnVal = (float)SystemSettings.Instance.ArticulatorSAM3Z;
                    break;

                case ScanModeTypes.SNSCAN_SCANNER_MODE_FIX_GAMMA_ARTICULATOR:
                    returnVal = (float)SystemSettings.Instance.ArticulatorGammaZ;
                    break;

                case ScanModeTypes.SNSCAN_SCANNER_MODE_TYPE_P_ARTICULATOR:
                    returnVal = (float)SystemSettings.Instance.ArticulatorTypePZ;
                    break;

                case ScanModeTypes.SNSCAN_SCANNER_MODE_TYPE_ADESSO_SPLIT:
                    returnVal = (float)SystemSettings.Instance.ArticulatorAdessoSplitZ;
                    break;

                case ScanModeTypes.SNSCAN_SCANNER_MODE_DENAR_MARK:
                    returnVal = (float)SystemSettings.Instance.ArticulatorDenarMarkZ;
                    break;

                // Any mode without a case here uses the standard height, the same value the AG
                // branch returns.
                default:
                    returnVal = (float)SystemSettings.Instance.ArticulatorStandardZ;
                    break;
            }

            return returnVal;
        }
    }
}
