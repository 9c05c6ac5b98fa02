/*
 * Maps device flags, OEM settings, the project provider and the articulator scan mode to scan
 * strategy names returned as plain strings. Each method stands alone and reads DeviceInfo.Current
 * or OemSettings on every call. Where they are checked, the tilted-object-holder and
 * detachable-spin-axis flags override the other inputs.
 */
using SO.ApplicationSettings.Oem;
using SO.ScannerInfo;
using System;
using TorneLin;
using Tools;

namespace Activity
{
    using DentInfoModul;

    internal static class ScanStrategyExpert
    {
        public static String GetVestibularImpressionScanStrategy()
        {
            if (DeviceInfo.Current.UsesTiltedObjectHolder)
                return "ImpressionVestTiltedObjectHolder";

            return "ImpressionVest";
        }

        public static String GetMultiCaseGlobalScanStrategy()
        {
            return "MultiCaseGlobal";
        }

        public static String GetHybridScanStrategy()
        {
            return "HybridScan";
        }

        public static String GetMushBiteScanStrategy()
        {
            return "MushBite";
        }

        /// <summary>
        /// A tilted object holder decides the result on its own. Otherwise the toothless strategy
        /// is chosen when either provider-specific condition holds. One is a full-impression
        /// project whose arch contains ReconTemp; the other is a full denture on the requested jaw,
        /// where isUpper selects which jaw's IsFullDenture is read. Example: the INLAB provider,
        /// isUpper false and a full denture on the lower jaw give "ImpressionToothless".
        /// </summary>
        public static String GetImpressionScanStrategy(DentalProjectModel projectModel, DentalArch arch, bool isUpper)
        {

            if (DeviceInfo.Current.UsesTiltedObjectHolder)
                return "ImpressionScanTiltedObjectHolder";

            bool mustScanImpressions =
                projectModel.Provider == DentalProjectProvider.CEREC
                && arch.ContainsReconstruction(ReconstructionType.ReconTemp)
                && projectModel.DentalDefinition.IsFullImpressionProject;

            bool scanDenture =
                projectModel.Provider == DentalProjectProvider.INLAB &&
                (isUpper && projectModel.DentalDefinition.Jaws.Upper.IsFullDenture ||
                !isUpper && projectModel.DentalDefinition.Jaws.Lower.IsFullDenture);
            
            return mustScanImpressions || scanDenture ? "ImpressionToothless" : "ImpressionScan";

        }

        /// <summary>
        /// Without a physical articulator the result is always "Vestibular". With one, the
        /// spin-axis flag wins first. A non-AG OEM, or the SCAN_MODE_CAD_REGI_ARTEX_CR mode, then
        /// gets its name from scanModeToArticulatorName, and only the AG OEM in other modes gets
        /// "ArticulatorStandard".
        /// </summary>
        public static String GetVestibularScanStrategy(
                ScanModeTypes scanMode,
                bool basedOnPhysicalArticulator)
        {
            if (DeviceInfo.Current.HasDetachableSpinAxis && basedOnPhysicalArticulator)
                return "SingleShotArticulator";

            if (!basedOnPhysicalArticulator)
                return "Vestibular";

            if (!OemSettings.IsAG || scanMode == ScanModeTypes.SCAN_MODE_CAD_REGI_ARTEX_CR)
                return GlobalMembers.scanModeToArticulatorName(scanMode);

            return "ArticulatorStandard";
        }

        /// <summary>
        /// Here basedOnPhysicalArticulator is checked before the spin axis. Example: a physical
        /// articulator, no spin axis, a non-AG OEM and SCAN_MODE_CAD_REGI_SAM give
        /// "RegistrarToothlessSAM", while the AG OEM gives "RegistrarToothlessArticulatorStandard".
        /// Scan modes that are not listed fall back to the same standard name.
        /// </summary>
        public static String GetRegistrarToothlessScanStrategy(
            ScanModeTypes scanMode,
            bool basedOnPhysicalArticulator)
        {
            if (!basedOnPhysicalArticulator)
                return "RegistrarToothless";

            if (DeviceInfo.Current.HasDetachableSpinAxis)
                return "SingleShotArticulator";

            if (OemSettings.IsAG && scanMode != ScanModeTypes.SCAN_MODE_CAD_REGI_ARTEX_CR)
                return "RegistrarToothlessArticulatorStandard";

            return scanMode switch
            {
                ScanModeTypes.SCAN_MODE_CAD_REGI_ARTEX_CR => "RegistrarToothlessArtexCR",
                ScanModeTypes.SCAN_MODE_CAD_REGI_ARTEX_CN => "RegistrarToothlessArtexCN",
                ScanModeTypes.SCAN_MODE_CAD_REGI_SAM => "RegistrarToothlessSAM",
                ScanModeTypes.SCAN_MODE_CAD_REGI_SAM_3 => "RegistrarToothlessSAM3",
                ScanModeTypes.SCAN_MODE_CAD_REGI_SAM_GAMMA => "RegistrarToothlessGamma",
                ScanModeTypes.SCAN_MODE_CAD_REGI_SAM_1E => "RegistrarToothlessTypeP",
                ScanModeTypes.SCAN_MODE_CAD_REGI_ADESSO_SPLIT => "RegistrarToothlessAdessoSplit",
                ScanModeTypes.SCAN_MODE_CAD_REGI_DENAR_MARK => "RegistrarToothlessDenarMark",
                _ => "RegistrarToothlessArticulatorStandard"
            };
        }
    }
}
