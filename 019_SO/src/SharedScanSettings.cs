/*
 * Groups the shared texture scan mode and HD camera binning settings, and applies one scan's
 * choices to both. Each setting is fixed or only suggested, depending on its own Use...Fixing
 * flag. The flags default to false, so FixOrSuggest suggests until a flag is set. ResetFixBy
 * releases the given scan's fix on both settings.
 */
using MelbeRix;
using Tools;
using SO.ScannerInfo;

namespace SO
{
    public class SharedScanSettings
    {
        /// <summary>
        /// Passing existing setting objects lets several SharedScanSettings instances share the
        /// same values and fixes.
        /// </summary>
        public SharedScanSettings(SharedFixableScanSetting<TextureScanMode> textureScanMode,
            SharedFixableScanSetting<CameraBinning> hdScanMode)
        {
            SharedTextureScanMode = textureScanMode;
            SharedHDScanMode = hdScanMode;
        }

        public SharedScanSettings(Optional<TextureScanMode> textureScanMode, Optional<CameraBinning> hdScanMode)
        {
            SharedTextureScanMode = new SharedFixableScanSetting<TextureScanMode>(textureScanMode);
            SharedHDScanMode = new SharedFixableScanSetting<CameraBinning>(hdScanMode);
        }

        public SharedFixableScanSetting<TextureScanMode> SharedTextureScanMode { get; }
        public bool UseTextureScanModeFixing { get; set; }

        public SharedFixableScanSetting<CameraBinning> SharedHDScanMode { get; }
        public bool UseHDScanModeFixing { get; set; }

        public void FixOrSuggest(Scan by, TextureScanMode textureScanMode, CameraBinning hdScanMode)
        {
            FixOrSuggestHelper(SharedTextureScanMode, UseTextureScanModeFixing, textureScanMode, by);
            FixOrSuggestHelper(SharedHDScanMode, UseHDScanModeFixing, hdScanMode, by);
        }

        public void ResetFixBy(Scan by)
        {
            SharedTextureScanMode.ResetFixBy(by);
            SharedHDScanMode.ResetFixBy(by);
        }

        /// <summary>
        /// A suggestion is dropped while anyone holds a fix. Fixing always overwrites the value and
        /// adds one entry for the scan, which ResetFixBy with that same scan undoes.
        /// </summary>
        static void FixOrSuggestHelper<T>(SharedFixableScanSetting<T> setting, bool useFixing, T value, Scan by)
        {
            if (useFixing)
            {
                setting.FixToValue(value, by);
            } else
            {
                setting.SuggestPreselected(value);
            }
        }
    }
}
