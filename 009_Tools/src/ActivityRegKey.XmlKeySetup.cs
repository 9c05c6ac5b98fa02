/*
 * Creates the application's configuration keys and loads scanner-specific device data. makeXmlKeys
 * builds the CompanyMode key first, and a nonblank sCompanyMode then replaces
 * NamedKey.AttributeName. After that it derives a reseller flag and constructs every other key in
 * sequence, each from a section path, an element name and a default string.
 * loadDeviceCharacteristics sets ServiceDir and requires the calibration directory to initialize,
 * or it throws. It then loads Scanner.xml from sCalDir into DeviceInterface if that file exists,
 * and registers the 3D viewer control when bAutoRegister is set.
 */
using System;
using System.IO;
using BelvoVex;
using System.Windows.Media.Media3D;

namespace Tools
{
    public partial class ActivityRegKey : ResourceDirectories
    {
        /// <summary>
        /// Takes no arguments and returns nothing; its only effect is assigning the static key
        /// fields of ActivityRegKey. All defaults are strings, so the default's text is what is
        /// handed over, whether it is a number, a boolean, a list or a format.
        /// </summary>
        private static void makeXmlKeys()
        {
            // CompanyMode is created before any other key, and sCompanyMode is read immediately
            // afterwards.
            CompanyMode = new NamedKey(0x55, "Activity/", null, "CompanyMode", "");
            // The value is trimmed before the length check, so a mode of only spaces leaves
            // NamedKey.AttributeName unchanged. A value such as " Lab " is stored as "Lab". The
            // assignment happens before any key below is constructed.
            if (sCompanyMode.Trim().Length > 0)
            {
                NamedKey.AttributeName = sCompanyMode.Trim();
            }
            // isRalrovo is true only when the reseller mapped from sCompanyMode equals the one
            // ResellerName value compared here. It is computed once and then passed as the last
            // constructor argument to several articulator, height-map blur and sharpening keys.
            bool isRalrovo = Settings.resellerFromCompanyMode(sCompanyMode) == ResellerName.TelviRen;
            WaxUpMaxFillSize = new NamedKey(0x44, "Activity/WaxUp/", null, "WaxUpMaxFillSize", "12");
            // Six object kinds get the same trio of subtraction keys, all under
            // Activity/Subtraction/: a maximum distance difference in millimetres, a maximum
            // normal difference, and a minimum triangle count. The kinds are plain, Mushbite,
            // Waxup, Abutment, Gingiva and AestheticPlate. Each kind has its own defaults; for
            // example, Abutment allows "0,075" mm and 1200 triangles while Waxup allows "0,11" and
            // 2400.
            SubtractionMaxAllowedDistanceDiffInMM = new NamedKey(0x55, "Activity/Subtraction/", null, "SubtractionMaxAllowedDistanceDiffInMM", "0,2");
            // The element name is spelled "SubtractionMaxAllowdNormalDiff" exactly as written, and
            // the field matches that spelling.
            SubtractionMaxAllowdNormalDiff = new NamedKey(0x55, "Activity/Subtraction/", null, "SubtractionMaxAllowdNormalDiff", "45");
            SubtractMinNumOfTriangles = new NamedKey(0x55, "Activity/Subtraction/", null, "SubtractMinNumOfTriangles", "2000");
            MushbiteSubtractionMaxAllowedDistanceDiffInMM = new NamedKey(0x55, "Activity/Subtraction/", null, "MushbiteSubtractionMaxAllowedDistanceDiffInMM", "0,2");
            MushbiteSubtractionMaxAllowedNormalDiff = new NamedKey(0x55, "Activity/Subtraction/", null, "MushbiteSubtractionMaxAllowedNormalDiff", "45");
            MushbiteSubtractMinNumOfTriangles = new NamedKey(0x55, "Activity/Subtraction/", null, "MushbiteSubtractMinNumOfTriangles", "2000");
            WaxupSubtractionMaxAllowedDistanceDiffInMM = new NamedKey(0x55, "Activity/Subtraction/", null, "WaxupSubtractionMaxAllowedDistanceDiffInMM", "0,11");
            // Only the Waxup, Abutment and Gingiva normal-difference keys pass the extra true
            // argument. The plain, Mushbite and AestheticPlate versions use the shorter
            // constructor.
            WaxupSubtractionMaxAllowedNormalDiff = new NamedKey(0x55, "Activity/Subtraction/", null, "WaxupSubtractionMaxAllowedNormalDiff", "45", true);
            WaxupSubtractMinNumOfTriangles = new NamedKey(0x55, "Activity/Subtraction/", null, "WaxupSubtractMinNumOfTriangles", "2400");
            AbutmentSubtractionMaxAllowedDistanceDiffInMM = new NamedKey(0x55, "Activity/Subtraction/", null, "AbutmentSubtractionMaxAllowedDistanceDiffInMM", "0,075");
            AbutmentSubtractionMaxAllowedNormalDiff = new NamedKey(0x55, "Activity/Subtraction/", null, "AbutmentSubtractionMaxAllowedNormalDiff", "45", true);
            AbutmentSubtractMinNumOfTriangles = new NamedKey(0x55, "Activity/Subtraction/", null, "AbutmentSubtractMinNumOfTriangles", "1200");
            GingivaSubtractionMaxAllowedDistanceDiffInMM = new NamedKey(0x55, "Activity/Subtraction/", null, "GingivaSubtractionMaxAllowedDistanceDiffInMM", "0,065");
            GingivaSubtractionMaxAllowedNormalDiff = new NamedKey(0x55, "Activity/Subtraction/", null, "GingivaSubtractionMaxAllowedNormalDiff", "45", true);
            GingivaSubtractMinNumOfTriangles = new NamedKey(0x55, "Activity/Subtraction/", null, "GingivaSubtractMinNumOfTriangles", "2400");
            AestheticPlateSubtractionMaxAllowedDistanceDiffInMM = new NamedKey(0x55, "Activity/Subtraction/", null, "AestheticPlateSubtractionMaxAllowedDistanceDiffInMM", "0,11");
            AestheticPlateSubtractionMaxAllowedNormalDiff = new NamedKey(0x55, "Activity/Subtraction/", null, "AestheticPlateSubtractionMaxAllowedNormalDiff", "45");
            AestheticPlateSubtractMinNumOfTriangles = new NamedKey(0x55, "Activity/Subtraction/", null, "AestheticPlateSubtractMinNumOfTriangles", "600");
            // The Viewer3D element names drop the "Viewer3D" prefix that the fields carry. For
            // example, the field Viewer3DDefaultZoomFactor reads the element DefaultZoomFactor
            // under Activity/Viewer3D/.
            Viewer3DConfidenceFilter = new NamedKey(0x44, "Activity/Viewer3D/", null, "ConfidenceFilter", "-1");
            Viewer3DDefaultZoomFactor = new NamedKey(0x44, "Activity/Viewer3D/", null, "DefaultZoomFactor", "1");
            Viewer3DFlipMouseButtons = new NamedKey(0x44, "Activity/Viewer3D/", null, "FlipMouseButtons", "false");
            Viewer3DViewBar = new NamedKey(0x44, "Activity/Viewer3D/", null, "ViewBar", "true");
            // Like ServiceDir below, this uses the two-argument constructor with only a name and a
            // default, with no section path.
            Viewer3DMode = new NamedKey("Viewer3DMode", "0");
            // Unlike its neighbours, this is not a NamedKey. It is parsed straight from
            // NamedKey.XmlDoc at the full path "Activity/Viewer3D/RescanSpinOffsets" with
            // parseSemicolonSeparatedFloats. A one-element array holding 0 is passed as the
            // default.
            Viewer3DRescanSpinOffsets = tryParseFromXml(NamedKey.XmlDoc, "Activity/Viewer3D/RescanSpinOffsets", parseSemicolonSeparatedFloats, new float[] { 0f });
            Viewer3DRescan360DegreeNumberOfAngles = new NamedKey(0x44, "Activity/Viewer3D/", null, "Rescan360DegreeNumberOfAngles", "5");
            PlasterFactor = new NamedKey(0x44, "Activity/", null, "PlasterFactor", "1,0");
            DeleteScandataOnExit = new NamedKey(0x44, "Activity/", null, "DeleteScandataOnExit", "false");
            // The default is a semicolon-separated list of the numbers 1 through 9, kept as a
            // single string.
            ComPortNrSearchList = new NamedKey(0x44, "Activity/", null, "ComPortNrSearchList", "1;2;3;4;5;6;7;8;9");
            ComPortInterface = new NamedKey(0x44, "Activity/", null, "ComPortInterface", "0");
            ComPortAfterCommandDelay = new NamedKey(0x44, "Activity/", null, "ComPortAfterCommandDelay", "0");
            ConfigFile = new NamedKey(0x44, "Activity/", null, "ConfigFileName", "Scanner.xml");
            Version = new NamedKey(0x44, "Activity/", null, "Version", "1.x");
            ProjectSTLName = new NamedKey(0x55, "Activity/", null, "ProjectSTLName", "true");
            ProjectZipFile = new NamedKey(0x55, "Activity/", null, "ProjectZipFile", "false");
            // The default is a custom date format string: four-digit year, two-digit month and
            // two-digit day, separated by dots.
            DataFormat = new NamedKey(0x44, "Activity/", null, "DataFormat", "yyyy.MM.dd");
            BiteExtension = new NamedKey(0x44, "Activity/", null, "BiteExtension", "Bite");
            MultiScanAngle = new NamedKey(0x55, "Activity/", null, "MultiScanAngle", "25");
            // A number of keys here and below default to "-1", including NumThreads and the five
            // combining-distance keys. This method does not interpret that value.
            NumThreads = new NamedKey(0x44, "Activity/", null, "NumThreads", "-1");
            AutoRegister = new NamedKey(0x44, "Activity/", null, "AutoRegister", "true");
            AxesParallel = new NamedKey(0x55, "Activity/", null, "AxesParallel", "false");
            ScannerMode = new NamedKey(0x55, "Activity/", null, "ScannerMode", "");
            NumberOfValidMeasurePointsToIncreaseSkipValue = new NamedKey(0x44, "Activity/", null, "NumberOfValidMeasurePointsToIncreaseSkipValue", "57");
            ScanSituFirst = new NamedKey(0x44, "Activity/", null, "ScanSituFirst", "false");
            ShowScanMushbiteFirstOption = new NamedKey(0x44, "Activity/", null, "ShowScanMushbiteFirstOption", "false");
            NumberOfMeasurementsForNoiseReduction = new NamedKey(0x44, "Activity/", null, "NumberOfMeasurementsForNoiseReduction", "1");
            CloseSoftwareAfterFinishingAction = new NamedKey(0x44, "Activity/", null, "CloseSoftwareAfterFinishingAction", "true");
            ShowMultiCaseAlignmentOption = new NamedKey(0x44, "Activity/", null, "ShowMultiCaseAlignmentOption", "true");
            MultiDieHolderUsesRandomColors = new NamedKey(0x44, "Activity/", null, "MultiDieHolderUsesRandomColors", "true");
            AlwaysAddMeasurementToEverySlot = new NamedKey(0x55, "Activity/", null, "AlwaysAddMeasurementToEverySlot", "false");
            WarnIfCalibrationIsNotOK = new NamedKey(0x55, "Activity/", null, "WarnIfCalibrationIsNotOK", "false");
            CarrierMaxCombiningDistance = new NamedKey(0x44, "Activity/", null, "CarrierMaxCombiningDistance", "-1");
            ExcenterMaxCombiningDistance = new NamedKey(0x44, "Activity/", null, "ExcenterMaxCombiningDistance", "-1");
            SpinMaxCombiningDistance = new NamedKey(0x44, "Activity/", null, "SpinMaxCombiningDistance", "-1");
            WedgeMaxCombiningDistance = new NamedKey(0x44, "Activity/", null, "WedgeMaxCombiningDistance", "-1");
            MaxCombiningDistance = new NamedKey(0x44, "Activity/", null, "MaxCombiningDistance", "-1");
            ShowVerboseSecondDieText = new NamedKey(0x44, "Activity/", null, "ShowVerboseSecondDieText", "false");
            MinimumFreeDriveStorageInMegaBytes = new NamedKey(0x44, "Activity/", null, "MinimumFreeDriveStorageInMegaBytes", "1000");
            // The target is the field m_useDualSensorMerging rather than a public-style name,
            // while the element is named UseDualSensorMerging.
            m_useDualSensorMerging = new NamedKey(0x44, "Activity/", null, "UseDualSensorMerging", "true");
            // The ElevatorAxis keys hold Z defaults per holder or articulator type, for example
            // StandardZ 30, HighZ 35 and LowZ 15.
            StandardZ = new NamedKey(0x44, "Activity/ElevatorAxis/", null, "StandardZ", "30");
            HighZ = new NamedKey(0x44, "Activity/ElevatorAxis/", null, "HighZ", "35");
            LowZ = new NamedKey(0x44, "Activity/ElevatorAxis/", null, "LowZ", "15");
            CalibrationZ = new NamedKey(0x44, "Activity/ElevatorAxis/", null, "CalibrationZ", "30");
            MultiDieZ = new NamedKey(0x44, "Activity/ElevatorAxis/", null, "MultiDieZ", "20");
            ArticulatorStandardZ = new NamedKey(0x44, "Activity/ElevatorAxis/", null, "ArticulatorStandardZ", "0");
            ArticulatorArtexCarbonZ = new NamedKey(0x44, "Activity/ElevatorAxis/", null, "ArticulatorArtexCarbonZ", "0");
            // From here through ArticulatorDenarMarkZ the last argument is isRalrovo.
            // ArticulatorStandardZ and ArticulatorArtexCarbonZ above, and TripleTrayZ and the
            // AllIn keys below, use the shorter form.
            ArticulatorArtexCNZ = new NamedKey(0x44, "Activity/ElevatorAxis/", null, "ArticulatorArtexCNZ", "0", isRalrovo);
            ArticulatorTypePZ = new NamedKey(0x44, "Activity/ElevatorAxis/", null, "ArticulatorTypePZ", "0", isRalrovo);
            ArticulatorSAMZ = new NamedKey(0x44, "Activity/ElevatorAxis/", null, "ArticulatorSAMZ", "10", isRalrovo);
            ArticulatorSAM3Z = new NamedKey(0x44, "Activity/ElevatorAxis/", null, "ArticulatorSAM3Z", "10", isRalrovo);
            ArticulatorGammaZ = new NamedKey(0x44, "Activity/ElevatorAxis/", null, "ArticulatorGammaZ", "0", isRalrovo);
            ArticulatorAdessoSplitZ = new NamedKey(0x44, "Activity/ElevatorAxis/", null, "ArticulatorAdessoSplitZ", "0", isRalrovo);
            ArticulatorDenarMarkZ = new NamedKey(0x44, "Activity/ElevatorAxis/", null, "ArticulatorDenarMarkZ", "10", isRalrovo);
            TripleTrayZ = new NamedKey(0x44, "Activity/ElevatorAxis/", null, "TripleTrayZ", "10");
            AllInVestZ = new NamedKey(0x44, "Activity/ElevatorAxis/", null, "AllInVestZ", "35");
            AllInZ = new NamedKey(0x44, "Activity/ElevatorAxis/", null, "AllInZ", "35");
            // Both height-map blur keys use the generic element names KernelSize and Sigma. Only
            // the section path tells them apart from the sharpening keys further down that share
            // those names.
            HeightMapGaussBlurKernelSize = new NamedKey(0x44, "Activity/PencilScanMode/HeightMapGaussBlur/", null, "KernelSize", "7", isRalrovo);
            HeightMapGaussBlurSigma = new NamedKey(0x44, "Activity/PencilScanMode/HeightMapGaussBlur/", null, "Sigma", "2.0", isRalrovo);
            // The element names in this Service section differ from the field names. EnableLogging
            // reads MakeMatchingLogfile and DebugInfo reads SaveDebugInformation, so a search for
            // a field name will not find the XML entry.
            EnableLogging = new NamedKey(0x44, "Activity/Service/", null, "MakeMatchingLogfile", "false");
            DebugInfo = new NamedKey(0x44, "Activity/Service/", null, "SaveDebugInformation", "false");
            Logfile = new NamedKey(0x44, "Activity/Service/", null, "Logfile", "false");
            // The three sharpening keys take isRalrovo as their last argument, like the height-map
            // blur keys.
            FringeImageSharpenIterations = new NamedKey(0x44, "Activity/PencilScanMode/Sharpening/", null, "Iterations", "5", isRalrovo);
            FringeImageSharpenKernelSize = new NamedKey(0x44, "Activity/PencilScanMode/Sharpening/", null, "KernelSize", "7", isRalrovo);
            FringeImageSharpenSigma = new NamedKey(0x44, "Activity/PencilScanMode/Sharpening/", null, "Sigma", "100", isRalrovo);
            // The cutting-offset values are in micrometres, so the default "2000" here is 2 mm.
            MultiDieAdapterCuttingOffsetInMicroMeter = new NamedKey(0x44, "Activity/", null, "MultiDieAdapterCuttingOffsetInMicroMeter", "2000");
            UniversalPlateCuttingOffsetInMicroMeter = new NamedKey(0x44, "Activity/", null, "UniversalPlateCuttingOffsetInMicroMeter", "0");
            SlotBarCuttingOffsetInMicroMeter = new NamedKey(0x44, "Activity/", null, "SlotBarCuttingOffsetInMicroMeter", "0");
            MaximumSizeOfMeshHolesToBeFilled = new NamedKey(0x44, "Activity/ScanWorkflow/", null, "MaximumSizeOfMeshHolesToBeFilled", "15.0");
            // The Matching section mixes the two leading constructor values: some keys pass 0x55
            // and others 0x44.
            BorderFilter = new NamedKey(0x55, "Activity/Matching/", null, "BorderFilter", "0");
            Helligkeit2D = new NamedKey(0x44, "Activity/Matching/", null, "Helligkeit2D", "100");
            BiteMaxFillSize = new NamedKey(0x44, "Activity/Matching/", null, "BiteMaxFillSize", "12");
            GingivaMaxFillSize = new NamedKey(0x44, "Activity/Matching/", null, "GingivaMaxFillSize", "100");
            GreatHoleMaxFillSize = new NamedKey(0x44, "Activity/Matching/", null, "GreatHoleMaxFillSize", "12");
            MaxFillSize = new NamedKey(0x44, "Activity/Matching/", null, "MaxFillSize", "4");
            SearchRadFac = new NamedKey(0x55, "Activity/Matching/", null, "SearchRadFac", "10");
            CreateRegisteredVestibularMeshAvailable = new NamedKey(0x55, "Activity/Matching/", null, "CreateRegisteredVestibularMeshAvailable", "false");
            FitIntoReferenceBeforeMeshingForWaxupMultiCase = new NamedKey(0x55, "Activity/Matching/", null, "FitIntoReferenceBeforeMeshingForWaxupMultiCase", "true");
            FitIntoReferenceBeforeMeshingForWaxup = new NamedKey(0x55, "Activity/Matching/", null, "FitIntoReferenceBeforeMeshingForWaxup", "false");
            FitIntoReferenceBeforeMeshingForAbutment = new NamedKey(0x55, "Activity/Matching/", null, "FitIntoReferenceBeforeMeshingForAbutment", "true");
            FitIntoReferenceBeforeMeshingForGingiva = new NamedKey(0x55, "Activity/Matching/", null, "FitIntoReferenceBeforeMeshingForGingiva", "true");
            FitIntoReferenceBeforeMeshingForMushbite = new NamedKey(0x55, "Activity/Matching/", null, "FitIntoReferenceBeforeMeshingForMushbite", "true");
            FitIntoReferenceBeforeMeshingForAestheticPlate = new NamedKey(0x55, "Activity/Matching/", null, "FitIntoReferenceBeforeMeshingForAestheticPlate", "true");
            // Each object kind gets its own search radius, and all default to "5" except Gingiva,
            // which defaults to "10".
            FitIntoReferenceBeforeMeshingSearchRadForWaxupMultiCase = new NamedKey(0x55, "Activity/Matching/", null, "FitIntoReferenceBeforeMeshingSearchRadForWaxupMultiCase", "5");
            FitIntoReferenceBeforeMeshingSearchRadForWaxup = new NamedKey(0x55, "Activity/Matching/", null, "FitIntoReferenceBeforeMeshingSearchRadForWaxup", "5");
            FitIntoReferenceBeforeMeshingSearchRadForAbutment = new NamedKey(0x55, "Activity/Matching/", null, "FitIntoReferenceBeforeMeshingSearchRadForAbutment", "5");
            FitIntoReferenceBeforeMeshingSearchRadForGingiva = new NamedKey(0x55, "Activity/Matching/", null, "FitIntoReferenceBeforeMeshingSearchRadForGingiva", "10");
            FitIntoReferenceBeforeMeshingSearchRadForMushbite = new NamedKey(0x55, "Activity/Matching/", null, "FitIntoReferenceBeforeMeshingSearchRadForMushbite", "5");
            FitIntoReferenceBeforeMeshingSearchRadForAestheticPlate = new NamedKey(0x55, "Activity/Matching/", null, "FitIntoReferenceBeforeMeshingSearchRadForAestheticPlate", "5");
            // Every SubtractReferenceMeasurementFrom key defaults to "true".
            SubtractReferenceMeasurementFromWaxupMultiCase = new NamedKey(0x55, "Activity/Matching/", null, "SubtractReferenceMeasurementFromWaxupMultiCase", "true");
            SubtractReferenceMeasurementFromWaxup = new NamedKey(0x55, "Activity/Matching/", null, "SubtractReferenceMeasurementFromWaxup", "true");
            SubtractReferenceMeasurementFromAbutment = new NamedKey(0x55, "Activity/Matching/", null, "SubtractReferenceMeasurementFromAbutment", "true");
            SubtractReferenceMeasurementFromGingiva = new NamedKey(0x55, "Activity/Matching/", null, "SubtractReferenceMeasurementFromGingiva", "true");
            SubtractReferenceMeasurementFromMushbite = new NamedKey(0x55, "Activity/Matching/", null, "SubtractReferenceMeasurementFromMushbite", "true");
            SubtractReferenceMeasurementFromAestheticPlate = new NamedKey(0x55, "Activity/Matching/", null, "SubtractReferenceMeasurementFromAestheticPlate", "true");
            // The inverting keys pass true as the last argument regardless of reseller, unlike the
            // articulator keys, which pass isRalrovo.
            InvertImpressionLowerJaw = new NamedKey(0x44, "Activity/Inverting/", null, "InvertImpressionLowerJaw", "true", true);
            InvertImpressionUpperJaw = new NamedKey(0x44, "Activity/Inverting/", null, "InvertImpressionUpperJaw", "true", true);
            InvertImpressionVestibular = new NamedKey(0x44, "Activity/Inverting/", null, "InvertImpressionVestibular", "true", true);
            // These two keys share the empty default but pass opposite final flags: true for
            // OemProductVersion and false for BaseAppName.
            OemProductVersion = new NamedKey(0x44, "Activity/", null, "OemProductVersion", "", true);
            BaseAppName = new NamedKey(0x44, "Activity/", null, "BaseAppName", "", false);
            AllowCustomProjectorLogo = new NamedKey(0x44, "Activity/Projection/", null, "AllowCustomProjectorLogo", "false", true);
            SegmentationRadius = new NamedKey(0x44, "Activity/", null, "SegmentationRadius", "", false);
            // The four object-detection keys read MinimumCoverage, MaxCoverageChange,
            // MaxAverageZShiftMM and MaxChangeOfSmoothedAverageZMM. These are shorter than the
            // field names.
            ObjectDetectionRegionMinimumCoverage = new NamedKey(0x44, "Activity/CabinMonitor/ObjectDetection", null, "MinimumCoverage", "0,15");
            ObjectDetectionRegionMaxCoverageChangeBetweenFrames = new NamedKey(0x44, "Activity/CabinMonitor/ObjectDetection", null, "MaxCoverageChange", "0,1");
            ObjectDetectionRegionMaxAverageZShiftMM = new NamedKey(0x44, "Activity/CabinMonitor/ObjectDetection", null, "MaxAverageZShiftMM", "0,5");
            ObjectDetectionRegionMaxChangeOfSmoothedAverageZMM = new NamedKey(0x44, "Activity/CabinMonitor/ObjectDetection", null, "MaxChangeOfSmoothedAverageZMM", "2");
            // The MultiDie cutting thresholds use comma decimals ("5,00", "12,00", "0,01", "0,1"),
            // and UseCylinderCutting is a boolean defaulting to "false".
            MultiDieCuttingMinThickness = new NamedKey(0x44, "Activity/MultiDie/", null, "MinThickness", "5,00");
            MultiDieCuttingMinArea = new NamedKey(0x44, "Activity/MultiDie/", null, "MinArea", "12,00");
            MultiDieCuttingRelMinDensity = new NamedKey(0x44, "Activity/MultiDie/", null, "RelMinDensity", "0,01");
            MultiDieCuttingMinFragSizeRatio = new NamedKey(0x44, "Activity/MultiDie/", null, "MinFragSizeRatio", "0,1");
            UseCylinderCuttingForMultiDie = new NamedKey(0x44, "Activity/MultiDie/", null, "UseCylinderCutting", "false");
        }
        /// <summary>
        /// Must run with a path that ends in a directory separator, because ServiceDir is built by
        /// plain concatenation. It throws if the calibration directory can't be initialized. A
        /// missing or unloadable Scanner.xml does not stop the method, and a registration failure
        /// is only logged.
        /// </summary>
        public static void loadDeviceCharacteristics(string path, ResellerName reseller)
        {
            // Plain concatenation: "C:\App\" yields "C:\App\Service", while "C:\App" would yield
            // "C:\AppService".
            ServiceDir = new NamedKey("ServiceDir", path + "Service");
            log.Debug("Initializing calibration dir");
            // A false result aborts the method before Scanner.xml is looked at. The thrown
            // exception carries the resource string ScannerCharacteristicsNotFoundTitle as its
            // message.
            if (!initCalibrationDirectory(path, reseller))
            {
                throw new Exception(s_resources.ScannerCharacteristicsNotFoundTitle);
            }
            log.Info("Loading scanner.xml (if any)");
            // The lookup runs only if sCalDir is set; this method does not assign sCalDir.
            if (sCalDir != null)
            {
                // Path.Combine inserts a separator if sCalDir lacks one, unlike the ServiceDir
                // concatenation above.
                string str = Path.Combine(sCalDir, "Scanner.xml");
                if (File.Exists(str))
                {
                    string[] args = new string[] { str };
                    log.Debug("File: [{0}]", args);
                    try
                    {
                        // DeviceInterface is assigned only inside this branch. If Scanner.xml does
                        // not exist, the field keeps whatever value it had before the call.
                        DeviceInterface = new XmlInterface(str);
                        DeviceInterface.load();
                        log.Debug("DONE.");
                    }
                    catch (Exception)
                    {
                        // Any exception from constructing or loading the file is swallowed without
                        // logging. DeviceInterface becomes null, so callers must handle a null
                        // interface.
                        DeviceInterface = null;
                    }
                }
            }
            // bAutoRegister is read here but not set in this method.
            if (bAutoRegister)
            {
                try
                {
                    // The control file is addressed by concatenating the application directory
                    // path with the file name, so that path must end with a separator.
                    Files.DllRegisterServer(SO_Reflection.SO_App.AppDirectory.Path + "SO_3DVControl.ocx");
                }
                catch (Exception exception)
                {
                    // The exception is logged and not rethrown, so loadDeviceCharacteristics still
                    // returns normally when registration fails.
                    log.Error(exception, "Failed to register the 3D viewer due to an exception.");
                }
            }
        }
    }
}
