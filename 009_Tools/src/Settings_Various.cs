/*
 * Exposes each user setting as a static property that forwards to a field of the singleton, and
 * loads and saves those fields as XML. Reading runs from readUserSettingsFile through
 * readUserSettings to one reader per section (General, Scanning, Processing, UserInterface,
 * Peripherals, InteriorProjector). Most readers assign only the values whose nodes they find, so
 * several files can be layered onto the same fields; a few values are reset when their node is
 * missing. saveToDisk builds a fresh document from the fields with matching writers and swaps it
 * into place, and reads and saves share one named mutex around file access. readFolderPathValue
 * and generalizeFolderPath convert between stored path text, which may hold macros or be relative
 * to the settings file, and absolute folders.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Schema;
using System.Linq;
using SO_Text;
using BelvoVex;
using RalsaVia;
using SO_Reflection;
using SO.Resources;
using SO.ScannerInfo;

namespace Tools {
	/// <summary>
	/// This part contains the settings properties, the nested settings types and the reading and writing of the user settings file.
	/// </summary>
	public partial class Settings : ActivityRegKey
	{
		/// <summary>
		/// Unlike the other properties this one does not touch the singleton. It reads and writes
		/// the culture of the shared resource manager, which readGeneralUserSettings sets and
		/// writeGeneralUserSettings saves as Language.
		/// </summary>
		public static System.Globalization.CultureInfo Language
		{
			get { return SO.Resources.ResourceManager.Instance.Settings.Culture; }
			set { SO.Resources.ResourceManager.Instance.Settings.Culture = value; }
		}

		/// <summary>
		/// Every General section without a parsable DefaultProjectMode resets this to PatientBased,
		/// because readProjectModeSetting always returns a value.
		/// </summary>
		public static SO.ApplicationSettings.Enumerations.DentalJobTypes DefaultProjectMode
		{
			get { return getInstance().m_defaultProjectMode; }
			set { getInstance().m_defaultProjectMode = value; }
		}

		/// <summary>
		/// After a failed complete read of the user file, the constructor treats any value other
		/// than "3.0" as outdated.
		/// </summary>
		public static string VersionNumber
        {
			get { return getInstance().m_versionNumber; }
			set { getInstance().m_versionNumber = value; }
		}

		/// <summary>
		/// Has no setter. readGeneralUserSettings fills it from a path that is mandatory in
		/// complete reads and is created when missing.
		/// </summary>
		public static BelvoVex.FolderPath PathToDeviceCharacteristics { get { return getInstance().m_pathToDeviceCharacteristics; } }

		/// <summary>
		/// The setter performs no existence or access check, unlike
		/// checkWriteAccessToWorkingDirectory in the constructor.
		/// </summary>
		public static BelvoVex.FolderPath PathToProjectRepository
		{
			get { return getInstance().m_pathToProjectRepository; }
			set { getInstance().m_pathToProjectRepository = value; }
		}

		/// <summary>
		/// Optional in the file, and the reader does not create this folder, unlike the repository
		/// and device characteristics paths.
		/// </summary>
		public static BelvoVex.FolderPath PathToFileCache
		{
            get { return getInstance().m_pathToFileCache; }
            set { getInstance().m_pathToFileCache = value; }
        }

		public static bool UseFileCache
		{
			get { return getInstance().m_useFileCache; }
			set { getInstance().m_useFileCache = value; }
		}

		public static bool AlwaysDeletePcmFilesInFinishedProjects
        {
            get { return getInstance().m_alwaysDeletePcmFilesInFinishedProjects; }
            set { getInstance().m_alwaysDeletePcmFilesInFinishedProjects = value; }
        }


		/// <summary>
		/// When a General section lacks PathToLastProject and no value exists yet, the reader sets
		/// it to the project repository and marks the settings as changed.
		/// </summary>
		public static BelvoVex.FolderPath PathToLastProject
		{
			get { return getInstance().m_pathToLastProject; }
			set { getInstance().m_pathToLastProject = value; }
		}

		public static DentalNotationSystem DentalNotation
		{
			// The notation is the one the settings dialog writes.
			get { return DentalNotationSystem.FromText(SO.ApplicationSettings.Properties.Settings.Default.DentalNotationType.ToString()); }
			// The setter fills m_dentalNotation, the field that readGeneralUserSettings loads and
			// writeGeneralUserSettings saves. The getter above reads the application settings
			// instead.
			set { getInstance().m_dentalNotation = value; }
		}

		public static bool IncludeNameInProjectFolder
		{
			get { return getInstance().m_includeNameInProjectFolder; }
			set { getInstance().m_includeNameInProjectFolder = value; }
		}

		public static bool EnableClipPlane
        {
			get { return getInstance().m_enableClipPlane; }
			set { getInstance().m_enableClipPlane = value; }
		}

		public static bool SkipForcedCalibration
		{
			get { return getInstance().m_skipForcedCalibration; }
			set { getInstance().m_skipForcedCalibration = value; }
		}


		/// <summary>
		/// Flexera licensing is used when its core library is present in the application directory.
		/// </summary>
		public static bool UseFlexeraLicensing { get { return (File.Exists(SO_App.AppDirectory.Path + "FlxCore64.dll")); } }

        /// <summary>
        /// The operational server which provides the license backend.
        /// </summary>
        public static string FlexeraServerUrl
		{
			get { return getInstance().m_flexeraServerUrl; }
			set { getInstance().m_flexeraServerUrl = value; }
		}

        public static bool IsStandbyModeEnabled
        {
            get { return getInstance().m_standbyModeEnabled; }
            set { getInstance().m_standbyModeEnabled = value; }
        }

        public static string StandbyIP_Address
        {
            get { return getInstance().m_standbyIPAddress; }
            set { getInstance().m_standbyIPAddress = value; }
        }

        public static uint StandbyPort
        {
            get { return getInstance().m_standbyPort; }
            set { getInstance().m_standbyPort = value; }
        }

        /// <summary>
        /// Stored in the file by PlasterType name; an unrecognized name in any file aborts the
        /// whole read.
        /// </summary>
        public static PlasterType propPlasterType
        {
            get { return getInstance().m_plasterType; }
            set { getInstance().m_plasterType = value; }
        }

        public static bool SaveDebugDataForCurrentSession
        {
            get { return getInstance().m_saveDebugDataForCurrentSession; }
            set { getInstance().m_saveDebugDataForCurrentSession = value; }
        }

        public static bool LogLevelTraceAllForCurrentSession
        {
            get { return getInstance().m_logLevelTraceAllForCurrentSession; }
            set { getInstance().m_logLevelTraceAllForCurrentSession = value; }
        }

        public static bool UseToothPresentationPosition
        {
            get { return getInstance().m_useToothPresentationPosition; }
            set { getInstance().m_useToothPresentationPosition = value; }
        }

        public static bool AreCrosshairsToBeShownInLiveCamView
        {
            get { return getInstance().m_showCrosshairsInLiveView; }
            set { getInstance().m_showCrosshairsInLiveView = value; }
        }

        public static bool IsToAlwaysSwitchToRescanModeAfterToothPresentation
        {
            get { return getInstance().m_alwaysSwitchToRescanModeAfterToothPresentation; }
            set { getInstance().m_alwaysSwitchToRescanModeAfterToothPresentation = value; }
        }

        public static bool HideGlobalScanDuringPresentationScanning
        {
            get { return getInstance().m_hideGlobalScanDuringPresentationScanning; }
            set { getInstance().m_hideGlobalScanDuringPresentationScanning = value; }
        }

        /// <summary>
        /// Reset to AllAvailableCameras whenever a Scanning section lacks the node or holds text
        /// that cannot be mapped back.
        /// </summary>
        public static CameraScanMode DefaultCameraScanMode
        {
            get { return getInstance().m_defaultCameraScanMode; }
            set { getInstance().m_defaultCameraScanMode = value; }
        }

        public static bool IsToDefaultToSecondDieMode
        {
            get { return getInstance().m_defaultToSecondDieMode; }
            set { getInstance().m_defaultToSecondDieMode = value; }
        }

        public static bool IsToScanWaxupFirst
        {
            get { return getInstance().m_scanWaxupFirst; }
            set { getInstance().m_scanWaxupFirst = value; }
        }

        public static bool IsToScanAestheticPlateFirst
        {
            get { return getInstance().m_scanAestheticPlateFirst; }
            set { getInstance().m_scanAestheticPlateFirst = value; }
        }

        public static bool ScanMushbiteFirst
        {
            get { return getInstance().m_scanMushbiteFirst; }
            set { getInstance().m_scanMushbiteFirst = value; }
        }

        /// <summary>
        /// Together with ScanColorTexture and the device's texture modes, GetDefaultTextureScanMode
        /// derives the default texture mode from this.
        /// </summary>
        public static bool ScanTexture
        {
            get { return getInstance().m_scanTexture; }
            set { getInstance().m_scanTexture = value; }
        }

        public static bool ScanColorTexture
        {
            get { return getInstance().m_scanColorTexture; }
            set { getInstance().m_scanColorTexture = value; }
        }

        public static double IsToTextureCutOffFrequency
        {
            get { return getInstance().m_textureCutOffFrequency; }
            set { getInstance().m_textureCutOffFrequency = value; }
        }

        public static double IsToTextureWeight
        {
            get { return getInstance().m_textureWeight; }
            set { getInstance().m_textureWeight = value; }
        }

        public static uint IntermediateScanDataClearingPeriodInDays
        {
            get { return getInstance().m_intermediateScanDataClearingPeriodInDays; }
            set { getInstance().m_intermediateScanDataClearingPeriodInDays = value; }
        }

        public static bool UsePlasterModelScanMode
        {
            get { return getInstance().m_usePlasterModelScanMode; }
            set { getInstance().m_usePlasterModelScanMode = value; }
        }

        public static ScanModeTypes PlasterModelScanMode
        {
            get { return getInstance().m_plasterModelScanMode; }
            set { getInstance().m_plasterModelScanMode = value; }
        }

        public static bool UseFullImpressionDefaultScanMode
        {
            get { return getInstance().m_useFullImpressionDefaultScanMode; }
            set { getInstance().m_useFullImpressionDefaultScanMode = value; }
        }

        public static ScanModeTypes FullImpressionDefaultScanMode
        {
            get { return getInstance().m_fullImpressionDefaultScanMode; }
            set { getInstance().m_fullImpressionDefaultScanMode = value; }
        }

        public static bool IsToCutOutMultiDieHolder
        {
            get { return getInstance().m_cutOutMultiDieHolder; }
            set { getInstance().m_cutOutMultiDieHolder = value; }
        }

        public static bool IsToFillLargeHoles
        {
            get { return getInstance().m_fillLargeHoles; }
            set { getInstance().m_fillLargeHoles = value; }
        }

        /// <summary>
        /// Null until a Processing section supplies OutputFormat, or until the constructor resets
        /// an outdated file to PLY.
        /// </summary>
        public static OutputFormat OutputMeshFormat
        {
            get { return getInstance().m_outputMeshFormat; }
            set { getInstance().m_outputMeshFormat = value; }
        }

        /// <summary>
        /// Has no setter. None of the read or write methods here handle this field, so it keeps the
        /// STL format it was initialized with.
        /// </summary>
        public static OutputFormat InternalMeshFormat
        {
            get { return getInstance().m_internalMeshFormat; }
        }

        /// <summary>
        /// Returns the live object, so changing its public fields changes the settings directly
        /// without going through the setter.
        /// </summary>
        public static OutputTransformation CustomMeshTransformation
        {
            get { return getInstance().m_customMeshTransformation; }
            set { getInstance().m_customMeshTransformation = value; }
        }

        public static double ThinningTolerance
        {
            get { return getInstance().m_thinningToleranceValue; }
            set { getInstance().m_thinningToleranceValue = value; }
        }

        public static bool IsToStartMatchingAutomatically
        {
            get { return getInstance().m_startMatchingAutomatically; }
            set { getInstance().m_startMatchingAutomatically = value; }
        }

        public static bool CreateRegisteredVestibularMesh
        {
            get { return getInstance().m_createRegisteredVestibularMesh; }
            set { getInstance().m_createRegisteredVestibularMesh = value; }
        }

        public static bool IsToMatchAllLayersAtOnce
        {
            get { return getInstance().m_matchAllLayersAtOnce; }
            set { getInstance().m_matchAllLayersAtOnce = value; }
        }

        public static bool IsToUseMatchingDuringScanning
        {
            get { return getInstance().m_useMatchingDuringScanning; }
            set { getInstance().m_useMatchingDuringScanning = value; }
        }

        /// <summary>
        /// When the sensor has no binning, the getter returns a new high-resolution mode each time
        /// and ignores the stored value. The setter still stores its value, and that stored value
        /// is what writeScanningUserSettings saves.
        /// </summary>
        public static CameraBinning CameraBinningMode
        {
            get
            {
                if (!SO.SensorInfo.SensorProperties.Current.isBinningAvailable())
                    return new HighResCameraMode();

                return getInstance().m_cameraBinning;
            }
            set { getInstance().m_cameraBinning = value; }
        }

        /// <summary>
        /// Method form of the CameraBinningMode getter, with the same sensor check.
        /// </summary>
        public static CameraBinning getCameraBinningMode()
        {
            return CameraBinningMode;
        }

        /// <summary>
        /// When DeviceInfo.Current.IsCeramillMap600 is true, the getter returns a new very-high
        /// quality and ignores the stored value, which the setter and the file still keep.
        /// </summary>
        public static ScanQuality StandardScanQuality
        {
            get
            {
                if (DeviceInfo.Current.IsCeramillMap600)
                    return new VeryHighScanQuality();

                return getInstance().m_standardScanQuality;
            }
            set { getInstance().m_standardScanQuality = value; }
        }

        public static ScanQuality getStandardScanQuality()
        {
            return StandardScanQuality;
        }

        public static ScanQuality OpposingJawScanQuality
        {
            get { return getInstance().m_opposingJawScanQuality; }
            set { getInstance().m_opposingJawScanQuality = value; }
        }

        public static ScanQuality WaxupScanQuality
        {
            get { return getInstance().m_waxupScanQuality; }
            set { getInstance().m_waxupScanQuality = value; }
        }

        public static ScanQuality BiteScanQuality
        {
            get { return getInstance().m_biteScanQuality; }
            set { getInstance().m_biteScanQuality = value; }
        }

        public static ScanQuality MarkerScanQuality
        {
            get { return getInstance().m_markerScanQuality; }
            set { getInstance().m_markerScanQuality = value; }
        }

        public static ScanQuality GingivaScanQuality
        {
            get { return getInstance().m_gingivaScanQuality; }
            set { getInstance().m_gingivaScanQuality = value; }
        }

        public static ScanQuality SituScanQuality
        {
            get { return getInstance().m_situScanQuality; }
            set { getInstance().m_situScanQuality = value; }
        }

        public static ScanQuality ImpressionScanQuality
        {
            get { return getInstance().m_impressionScanQuality; }
            set { getInstance().m_impressionScanQuality = value; }
        }

        public static ScanQuality getImpressionScanQuality()
        {
            return ImpressionScanQuality;
        }

        public static bool IsToShowToothNumbers
        {
            get { return getInstance().m_showToothNumbers; }
            set { getInstance().m_showToothNumbers = value; }
        }

        public static bool AutoHideToolbar
        {
            get { return getInstance().m_autoHideToolbar; }
            set { getInstance().m_autoHideToolbar = value; }
        }

        /// <summary>
        /// Stays "System" while no file supplies Theme; an empty Theme element gives an empty
        /// string, because readStringSetting copies the text as is.
        /// </summary>
        public static string Theme
        {
            get { return getInstance().m_theme; }
            set { getInstance().m_theme = value; }
        }

        public static bool ShowLogoWithInteriorProjector
        {
            get { return getInstance().m_showLogoWithInteriorProjector; }
            set { getInstance().m_showLogoWithInteriorProjector = value; }
        }

        /// <summary>
        /// Read with the en-US culture and written with at least two decimals, for example 1.75 as
        /// "1.75".
        /// </summary>
        public static double IlluminateTeethCircleRadius
        {
            get { return getInstance().m_illuminateTeethCircleRadius; }
            set { getInstance().m_illuminateTeethCircleRadius = value; }
        }

        public static bool IlluminateTeethToKeep
        {
            get { return getInstance().m_illuminateTeethToKeep; }
            set { getInstance().m_illuminateTeethToKeep = value; }
        }

        public static bool IlluminateTeethToRemove
        {
            get { return getInstance().m_illuminateTeethToRemove; }
            set { getInstance().m_illuminateTeethToRemove = value; }
        }

        public static Color TeethToRemoveColor
        {
            get { return getInstance().m_teethToRemoveColor; }
            set { getInstance().m_teethToRemoveColor = value; }
        }

        public static Color TeethToKeepColor
        {
            get { return getInstance().m_teethToKeepColor; }
            set { getInstance().m_teethToKeepColor = value; }
        }

        public static bool ProjectAnimationDuringMeshing
        {
            get { return getInstance().m_projectAnimationDuringMeshing; }
            set { getInstance().m_projectAnimationDuringMeshing = value; }
        }

        public static ProjectedButtonAlignment ButtonAlignment
        {
            get { return getInstance().m_projectedButtonAlignment; }
            set { getInstance().m_projectedButtonAlignment = value; }
        }

        public static bool UseShadowRenderingInRescanMode
        {
            get { return getInstance().m_useShadowRenderingInRescanMode; }
            set { getInstance().m_useShadowRenderingInRescanMode = value; }
        }

        public static bool IsToReduceViewDetailWhenRotating
        {
            get { return getInstance().m_reduceViewDetailWhenRotating; }
            set { getInstance().m_reduceViewDetailWhenRotating = value; }
        }

        public static bool IsToEnableViewerIGD_MouseRotationMode
        {
            get { return getInstance().m_enableViewerIGDMouseRotationMode; }
            set { getInstance().m_enableViewerIGDMouseRotationMode = value; }
        }

        /// <summary>
        /// The file stores the integer factor; the reader clamps it into 1..8.
        /// </summary>
        public static PointSkippingFactor ViewerPointSkippingFactor
        {
            get { return getInstance().m_pointSkippingFactor; }
            set { getInstance().m_pointSkippingFactor = value; }
        }

        public static bool IsToAllowCuttingOfIndividualMeasurements
        {
            get { return getInstance().m_allowCuttingOfIndividualMeasurements; }
            set { getInstance().m_allowCuttingOfIndividualMeasurements = value; }
        }

        public static Color ViewerSegmentationColor1
        {
            get { return getInstance().m_viewerSegmentationColor1; }
            set { getInstance().m_viewerSegmentationColor1 = value; }
        }

        public static Color ViewerSegmentationColor2
        {
            get { return getInstance().m_viewerSegmentationColor2; }
            set { getInstance().m_viewerSegmentationColor2 = value; }
        }

        public static Color StatusLEDIdleStateColor
        {
            get { return getInstance().m_statusLEDIdleStateColor; }
            set { getInstance().m_statusLEDIdleStateColor = value; }
        }

        public static Color StatusLEDWaitingStateColor
        {
            get { return getInstance().m_statusLEDWaitingStateColor; }
            set { getInstance().m_statusLEDWaitingStateColor = value; }
        }

        public static Color StatusLEDOffStateColor
        {
            get { return getInstance().m_statusLEDOffStateColor; }
            set { getInstance().m_statusLEDOffStateColor = value; }
        }

        public static Color StatusLEDBusyStateColor
        {
            get { return getInstance().m_statusLEDBusyStateColor; }
            set { getInstance().m_statusLEDBusyStateColor = value; }
        }

        public static double ViewerObjectReflectionBrightness
        {
            get { return getInstance().m_viewerObjectReflectionBrightness; }
            set { getInstance().m_viewerObjectReflectionBrightness = value; }
        }

        public static double ViewerObjectReflectionShiningFactor
        {
            get { return getInstance().m_viewerObjectReflectionShiningFactor; }
            set { getInstance().m_viewerObjectReflectionShiningFactor = value; }
        }

        public static Color ViewerTopLeftColor
        {
            get { return getInstance().m_viewerTopLeftColor; }
            set { getInstance().m_viewerTopLeftColor = value; }
        }

        public static Color ViewerTopRightColor
        {
            get { return getInstance().m_viewerTopRightColor; }
            set { getInstance().m_viewerTopRightColor = value; }
        }

        public static Color ViewerBottomLeftColor
        {
            get { return getInstance().m_viewerBottomLeftColor; }
            set { getInstance().m_viewerBottomLeftColor = value; }
        }

        public static Color ViewerBottomRightColor
        {
            get { return getInstance().m_viewerBottomRightColor; }
            set { getInstance().m_viewerBottomRightColor = value; }
        }

        public static Color ViewerObjectColor
        {
            get { return getInstance().m_viewerObjectColor; }
            set { getInstance().m_viewerObjectColor = value; }
        }

        public static Color ViewerRescanColor
        {
            get { return getInstance().m_viewerRescanColor; }
            set { getInstance().m_viewerRescanColor = value; }
        }

        public static Color ViewerShadowColor
        {
            get { return getInstance().m_viewerShadowColor; }
            set { getInstance().m_viewerShadowColor = value; }
        }

        /// <summary>
        /// Stored under UserInterface/UIFlags and loaded by readUserInterfaceFlags.
        /// </summary>
        public static bool CutPerformanceHintAlreadyShown
        {
            get { return getInstance().m_cutPerformanceHintAlreadyShown; }
            set { getInstance().m_cutPerformanceHintAlreadyShown = value; }
        }

        /// <summary>
        /// These three are read from General/Automation/Standby. IP_Address is written back only
        /// when it is not null.
        /// </summary>
        private bool m_standbyModeEnabled = false;
        private string m_standbyIPAddress = null;
        private uint m_standbyPort = 0;

        private bool m_saveDebugDataForCurrentSession = false;
        private bool m_logLevelTraceAllForCurrentSession = false;

        private bool m_useToothPresentationPosition = false;
        private bool m_showCrosshairsInLiveView = false;
        private bool m_alwaysSwitchToRescanModeAfterToothPresentation = false;
        private bool m_hideGlobalScanDuringPresentationScanning = false;
        private CameraScanMode m_defaultCameraScanMode = CameraScanMode.AllAvailableCameras;
        private bool m_defaultToSecondDieMode = false;
        private bool m_scanWaxupFirst = false;
        private bool m_scanAestheticPlateFirst = false;
        /// <summary>
        /// Thirty days apply until a Scanning section supplies
        /// IntermediateScanDataClearingPeriodInDays; readUInt32Setting throws on negative or
        /// non-numeric text.
        /// </summary>
        private uint m_intermediateScanDataClearingPeriodInDays = 30;
        private bool m_scanMushbiteFirst = false;
        private bool m_scanTexture = true;
        private bool m_scanColorTexture = true;
        private double m_textureCutOffFrequency = 0.0;
        private double m_textureWeight = 0.0;
        /// <summary>
        /// Lower-case presentation text that getDefaultPresentationMode interprets and
        /// setDefaultPresentationMode writes. It is null when no file supplied
        /// DefaultPresentationMode.
        /// </summary>
        private string m_defaultPresentationModeAsString;
        private bool m_usePlasterModelScanMode = false;
        /// <summary>
        /// This initializer does not survive a Scanning read: a missing PlasterModelScanMode node
        /// yields the enum value 0.
        /// </summary>
        private ScanModeTypes m_plasterModelScanMode = ScanModeTypes.TwoJawsInOcclusion;
        private bool m_useFullImpressionDefaultScanMode = false;
        private ScanModeTypes m_fullImpressionDefaultScanMode = ScanModeTypes.FullImpression;

        private bool m_cutOutMultiDieHolder = true;
        private bool m_fillLargeHoles = false;
        private double m_thinningToleranceValue = 0.0;
        /// <summary>
        /// writeProcessingUserSettings calls getText on this field, so some file must provide
        /// Processing/OutputFormat before the first save.
        /// </summary>
        private OutputFormat m_outputMeshFormat = null;
        /// <summary>
        /// readCustomMeshTransformationSetting either fills this object's fields in place or
        /// replaces it with a new default instance.
        /// </summary>
        private OutputTransformation m_customMeshTransformation = new OutputTransformation();
        private OutputFormat m_internalMeshFormat = new StlOutputFormat();
        private bool m_startMatchingAutomatically = false;
        private bool m_createRegisteredVestibularMesh = false;
        private bool m_matchAllLayersAtOnce = false;
        private bool m_checkCylinderTop = false;
        private double m_cylinderTop = 0.0;
        private bool m_checkCylinderBottom = false;
        private double m_cylinderBottom = 0.0;
        private bool m_useMatchingDuringScanning = false;
        /// <summary>
        /// These start null and are filled by the readers. The writers read Type from each of them,
        /// so the Scanning and Processing sections must supply the camera binning and all eight
        /// scan qualities before a save.
        /// </summary>
        private CameraBinning m_cameraBinning = null;
        private ScanQuality m_standardScanQuality = null;
        private ScanQuality m_opposingJawScanQuality = null;
        private ScanQuality m_waxupScanQuality = null;
        private ScanQuality m_biteScanQuality = null;
        private ScanQuality m_markerScanQuality = null;
        private ScanQuality m_gingivaScanQuality = null;
        private ScanQuality m_situScanQuality = null;
        private ScanQuality m_impressionScanQuality = null;

        private bool m_showToothNumbers = false;
        private bool m_autoHideToolbar = false;

        /// <summary>
        /// Custom logo from the InteriorProjector section. It is cleared on each read of that
        /// section when the element is missing or the file does not exist.
        /// </summary>
        private BelvoVex.FilePath m_customLogoForInteriorProjector = null;

        /// <summary>
        /// Cache for the logo found in the projection resources folder; see
        /// DefaultLogoForInteriorProjector.
        /// </summary>
        private BelvoVex.FilePath m_defaultLogoForInteriorProjector = null;

        private double m_illuminateTeethCircleRadius = 1.75;

        private bool m_illuminateTeethToKeep = true;

        private bool m_illuminateTeethToRemove = true;

        private Color m_teethToKeepColor = Color.Green;

        private Color m_teethToRemoveColor = Color.Red;

        private bool m_projectAnimationDuringMeshing = true;

        private ProjectedButtonAlignment m_projectedButtonAlignment = ProjectedButtonAlignment.Left;

        private string m_theme = "System";

        private bool m_reduceViewDetailWhenRotating = false;

        private bool m_useShadowRenderingInRescanMode = true;

        private bool m_enableViewerIGDMouseRotationMode = true;

        /// <summary>
        /// Starts as None, whose integer value is 1, the lower bound the reader clamps to.
        /// </summary>
        private PointSkippingFactor m_pointSkippingFactor = PointSkippingFactor.None;

        private bool m_allowCuttingOfIndividualMeasurements = false;

        private Color m_viewerSegmentationColor1 = Color.White;

        private Color m_viewerSegmentationColor2 = Color.White;

        /// <summary>
        /// These four have no initializer, so they hold default(Color), which is Color.Empty, until
        /// set through their properties.
        /// </summary>
        private Color m_statusLEDIdleStateColor;

        private Color m_statusLEDWaitingStateColor;


        private Color m_statusLEDOffStateColor;


        private Color m_statusLEDBusyStateColor;


        private double m_viewerObjectReflectionBrightness = 0.0;

        private double m_viewerObjectReflectionShiningFactor = 0.0;

        private Color m_viewerTopLeftColor = Color.FromArgb(30, 60, 130);

        private Color m_viewerTopRightColor = Color.FromArgb(30, 60, 130);

        private Color m_viewerBottomLeftColor = Color.FromArgb(180, 180, 180);

        private Color m_viewerBottomRightColor = Color.FromArgb(180, 180, 180);

        private Color m_viewerObjectColor = Color.White;

        private Color m_viewerRescanColor = Color.FromArgb(224, 224, 224);

        private Color m_viewerShadowColor = Color.FromArgb(0, 0, 102);

        private bool m_cutPerformanceHintAlreadyShown = false;

        /// <summary>
        /// A stored text of STANDARD is read as 0.
        /// </summary>
        private uint m_cameraShutterDelayInMicroseconds = 0;

		/// <summary>
		/// Stays -1 until assigned through ComPortNumber; the settings file readers and writers
		/// here leave it alone.
		/// </summary>
		private int m_comPortNumber = -1;

        private bool m_showLogoWithInteriorProjector = true;

		public static int ComPortNumber
		{
			get { return Settings.getInstance().m_comPortNumber; }
			set { Settings.getInstance().m_comPortNumber = value; }
		}

		public static uint CameraShutterDelayInMicroseconds
		{
			get { return getInstance().m_cameraShutterDelayInMicroseconds; }
			set { getInstance().m_cameraShutterDelayInMicroseconds = value; }
		}


		/// <summary>
		/// A custom logo wins when one is set; otherwise the default logo is used, which may be
		/// null. Setting null returns to the default and makes writeProjectorSettings omit the logo
		/// element.
		/// </summary>
		public static BelvoVex.FilePath LogoForInteriorProjector
		{
            get { return getInstance().m_customLogoForInteriorProjector ?? DefaultLogoForInteriorProjector; }
            set { getInstance().m_customLogoForInteriorProjector = value; }
        }

        public static bool HasCustomLogoForInteriorProjector
        {
            get { return getInstance().m_customLogoForInteriorProjector != null; }
        }

        /// <summary>
        /// Searches the projection resources folder once for files named InteriorProjectorLogo*
        /// that end in PNG, JPG or SVG in any letter case, and caches the first one found. Which
        /// file is first follows the file system's enumeration order. When nothing matches the
        /// field stays null, so every later call searches again.
        /// </summary>
        private static BelvoVex.FilePath DefaultLogoForInteriorProjector
        {
            get
            {
                if (getInstance().m_defaultLogoForInteriorProjector == null)
                {
                    IEnumerable<string> files = Directory.EnumerateFiles(ResourceDirectories.ProjectionsResourcesDir.Path, "InteriorProjectorLogo*").Where(file => file.EndsWith("PNG", StringComparison.InvariantCultureIgnoreCase)
                                                                                                                                                               || file.EndsWith("JPG", StringComparison.InvariantCultureIgnoreCase)
                                                                                                                                                               || file.EndsWith("SVG", StringComparison.InvariantCultureIgnoreCase));
                    getInstance().m_defaultLogoForInteriorProjector = files.ToList().Count > 0 ? new BelvoVex.FilePath(files.First()) : null;
                }
                return getInstance().m_defaultLogoForInteriorProjector;
            }
        }

        /// <summary>
        /// Loads one settings file into the fields. For the duration, the path is kept in
        /// m_PathToCurrentUserSettingsFile and bComplete in m_bSettingsComplete, because
        /// readFolderPathValue needs them for relative paths and mandatory checks. Both are reset
        /// after a successful read and when an exception leaves. bChangedSettings tells the caller
        /// that a section found something a save would write differently.
        /// </summary>
        private void readUserSettingsFile(BelvoVex.FilePath pathToUserSettingsFile, bool bComplete, ref bool bChangedSettings)
		{
			log.Debug("readUserSettingsFile() path to user settings file: [{0}] complete: [{1}]", pathToUserSettingsFile.Path, bComplete ? "yes" : "no");

			m_PathToCurrentUserSettingsFile = pathToUserSettingsFile;
			m_bSettingsComplete = bComplete;
			bChangedSettings = false;

			try
			{
				XmlDocument settingsDoc = null;

				// Force one process accessing at once...
				System.Threading.Mutex mutex = new System.Threading.Mutex(false, "7B05F020-FC5D-48B3-BE69-3720ABF0FD9F");
				try
				{
					// An AbandonedMutexException means a previous owner ended without releasing
					// the mutex. The wait still acquires it, so reading simply continues.
					mutex.WaitOne();
				}
				catch (System.Threading.AbandonedMutexException) { }

				try
				{
					// Validation errors reported to onSettingsDocumentInvalid surface here as an
					// XmlException. It propagates only after the finally block has released the
					// mutex.
					settingsDoc = BelvoVex.SO_XmlDocument.OpenDocument(pathToUserSettingsFile, null, new ValidationEventHandler(onSettingsDocumentInvalid));
				}
				catch (Exception)
				{
					throw;
				}
				finally
				{
					mutex.ReleaseMutex();
				}

				// A null document ends the read without an error, and no section reader runs.
				if (settingsDoc == null)
					return;

				//
				// USER SETTINGS:
				//
				readUserSettings(SO_XML.SearchChildren(settingsDoc.DocumentElement, "UserSettings"), ref bChangedSettings);

				// Cleared so that relative-path resolution and the mandatory flag do not carry
				// over into later calls.
				m_PathToCurrentUserSettingsFile = null;
				m_bSettingsComplete = true;
			}
			catch (Exception)
			{
				m_PathToCurrentUserSettingsFile = null;
				m_bSettingsComplete = true;
				throw;
			}
		}

		/// <summary>
		/// Each section reader first resets the shared flag to false, so bSettingsChanged carries
		/// only that section's result before it is ORed in. A missing section passes null, which
		/// each reader treats as nothing to read.
		/// </summary>
		private void readUserSettings(XmlNode settingsNode, ref bool bChangedSettings)
		{
			bChangedSettings = false;
			if (settingsNode == null)
				return;

			log.Debug("readUserSettings() settings node [{0}]", settingsNode.Name);

			bool bSettingsChanged = false;
			readGeneralUserSettings(SO_XML.SearchChildren(settingsNode, "General"), ref bSettingsChanged);
			bChangedSettings |= bSettingsChanged;

			readScanningUserSettings(SO_XML.SearchChildren(settingsNode, "Scanning"), ref bSettingsChanged);
			bChangedSettings |= bSettingsChanged;

			readProcessingUserSettings(SO_XML.SearchChildren(settingsNode, "Processing"), ref bSettingsChanged);
			bChangedSettings |= bSettingsChanged;

			readUserInterfaceUserSettings(SO_XML.SearchChildren(settingsNode, "UserInterface"), ref bSettingsChanged);
			bChangedSettings |= bSettingsChanged;

			readPeripheralsUserSettings(SO_XML.SearchChildren(settingsNode, "Peripherals"), ref bSettingsChanged);
			bChangedSettings |= bSettingsChanged;

            readProjectorSettings(SO_XML.SearchChildren(settingsNode, "InteriorProjector"), ref bSettingsChanged);
            bChangedSettings |= bSettingsChanged;
		}

		private void readGeneralUserSettings(XmlNode generalSettingsNode, ref bool bChangedSettings)
		{
			bChangedSettings = false;
			if (generalSettingsNode == null)
				return;

			log.Debug("readGeneralUserSettings() general settings node [{0}]", generalSettingsNode.Name);

			// Read language:
			XmlNode languageNode = SO_XML.SearchChildren( generalSettingsNode, "Language" );
			// The culture is assigned even when the Language node is missing, empty or unknown,
			// falling back to the current UI culture. So the last file with a General section
			// decides the language.
			CultureInfo Language = System.Globalization.CultureInfo.CurrentUICulture;
            if( !String.IsNullOrEmpty( languageNode?.InnerText ) )
            {
                try
                {
				    Language = new CultureInfo(languageNode.InnerText);
                }
                catch ( CultureNotFoundException )
                {
                    // An unknown language keeps the current UI culture.
                }
            }

			SO.Resources.ResourceManager.Instance.Settings.Culture = Language;

			// The constructor checks this value against "3.0" after a failed complete read.
			readStringSetting(generalSettingsNode, "VersionNumber", ref m_versionNumber);

			bool bUpdatedPath = false;
			// Device characteristics and project repository paths are mandatory only in a complete
			// read and are created when missing. bUpdatedPath reports that the stored text would
			// be written differently, which counts as a change.
			BelvoVex.FolderPath path = readFolderPathValue(generalSettingsNode, "PathToDeviceCharacteristics", m_bSettingsComplete, true, ref bUpdatedPath);
			if (path != null)
			{
				m_pathToDeviceCharacteristics = path;
				bChangedSettings |= bUpdatedPath;
			}

			path = readFolderPathValue(generalSettingsNode, "PathToProjectRepository", m_bSettingsComplete, true, ref bUpdatedPath);
			if (path != null)
			{
				m_pathToProjectRepository = path;
				bChangedSettings |= bUpdatedPath;
			}

			// The file cache path is optional and is not created: both flags are false.
			path = readFolderPathValue(generalSettingsNode, "PathToFileCache", false, false, ref bUpdatedPath);
			if (path != null)
			{
				m_pathToFileCache = path;
				bChangedSettings |= bUpdatedPath;
			}

			readBooleanSetting(generalSettingsNode, "UseFileCache", ref m_useFileCache);
			readBooleanSetting(generalSettingsNode, "AlwaysDeletePcmFilesInFinishedProjects", ref m_alwaysDeletePcmFilesInFinishedProjects);

			path = readFolderPathValue(generalSettingsNode, "PathToLastProject", false, false, ref bUpdatedPath);
			if (path != null)
			{
				m_pathToLastProject = path;
				bChangedSettings |= bUpdatedPath;
			}
			else if (m_pathToLastProject == null)
			{
				// Without any last project path so far, it starts at the project repository, and
				// the change flag is set so that the value gets written.
				m_pathToLastProject = m_pathToProjectRepository;
				bChangedSettings = true;
			}

			readBooleanSetting(generalSettingsNode, "IncludeNameInProjectFolder", ref m_includeNameInProjectFolder);
			
			readBooleanSetting(generalSettingsNode, "EnableClipPlane", ref m_enableClipPlane);

			readBooleanSetting(generalSettingsNode, "SkipForcedCalibration", ref m_skipForcedCalibration);


			XmlNode dentalNotationNode = SO_XML.SearchChildren(generalSettingsNode, "DentalNotation");
			// An unknown notation text throws, which in the constructor aborts startup with the
			// wrapped error. A missing node keeps the notation from earlier files.
			if (dentalNotationNode != null)
			{
                string dNode = dentalNotationNode.InnerText;
                m_dentalNotation = DentalNotationSystem.FromText(dNode);

				if (m_dentalNotation == null)
					throw new Exception(string.Format("The dental notation \"{0}\" was not recognized", dNode));
			}

			// Standby values are nested as General/Automation/Standby, the same structure
			// writeGeneralUserSettings produces.
			XmlNode automationNode = SO_XML.SearchChildren(generalSettingsNode, "Automation");
			if (automationNode != null)
			{
				XmlNode standbyNode = SO_XML.SearchChildren(automationNode, "Standby");
				if (standbyNode != null)
				{
					readBooleanSetting(standbyNode, "Enabled", ref m_standbyModeEnabled);
                    readStringSetting(standbyNode, "IP_Address", ref m_standbyIPAddress);
                    readUInt32Setting(standbyNode, "Port", ref m_standbyPort);
                }
			}

			// readProjectModeSetting returns PatientBased when the node is missing or cannot be
			// parsed, so each General section resets the mode unless it names one.
			m_defaultProjectMode = readProjectModeSetting(generalSettingsNode);

            readStringSetting(generalSettingsNode, "FlexeraServerUrl", ref m_flexeraServerUrl);
        }

		private void readScanningUserSettings(XmlNode scanningSettingsNode, ref bool wereSettingsChanged)
		{
			wereSettingsChanged = false;
			if (scanningSettingsNode == null)
				return;

			// As with the dental notation, an unknown plaster type throws and a missing node keeps
			// the earlier value.
			XmlNode plasterTypeNode = SO_XML.SearchChildren(scanningSettingsNode, "PlasterType");
			if (plasterTypeNode != null)
			{
				string plasterType = plasterTypeNode.InnerText;
				m_plasterType = PlasterType.FromText(plasterType);
				if (m_plasterType == null)
					throw new Exception(string.Format("The plaster type \"{0}\" was not recognized", plasterType));
			}

            readBooleanSetting(scanningSettingsNode, "PencilScanMode", ref m_usePencilScanMode);

            readBooleanSetting(scanningSettingsNode, "PresentTeeth", ref m_useToothPresentationPosition);

            readBooleanSetting(scanningSettingsNode, "ShowCrosshairsInLiveCamView", ref m_showCrosshairsInLiveView);

            readBooleanSetting(scanningSettingsNode, "AlwaysSwitchToRescanModeAfterToothPresentation", ref m_alwaysSwitchToRescanModeAfterToothPresentation);

            readBooleanSetting(scanningSettingsNode, "HideGlobalScanDuringPresentationScanning", ref m_hideGlobalScanDuringPresentationScanning);

            // Unlike readBooleanSetting, this reader resets the mode to AllAvailableCameras when
            // the node is missing.
            readCameraScanModeSetting(scanningSettingsNode, "DefaultCameraScanMode", ref m_defaultCameraScanMode);
            readBooleanSetting(scanningSettingsNode, "DefaultToSecondDieMode", ref m_defaultToSecondDieMode);
            readBooleanSetting(scanningSettingsNode, "ScanWaxupFirst", ref m_scanWaxupFirst);
            readBooleanSetting(scanningSettingsNode, "ScanAestheticPlateFirst", ref m_scanAestheticPlateFirst);
            readBooleanSetting(scanningSettingsNode, "ScanMushbiteFirst", ref m_scanMushbiteFirst);

            readBooleanSetting(scanningSettingsNode, "ScanTexture", ref m_scanTexture);
            readBooleanSetting(scanningSettingsNode, "ScanColorTexture", ref m_scanColorTexture);
            readDoubleSetting(scanningSettingsNode, "TextureCutOffFrequency", ref m_textureCutOffFrequency);
            readDoubleSetting(scanningSettingsNode, "TextureWeight", ref m_textureWeight);

            // Likewise resets to a new high-resolution mode when the node is missing, so only a
            // Scanning section without CameraBinningMode changes the earlier value.
            readCameraBinningSetting(scanningSettingsNode, "CameraBinningMode", ref m_cameraBinning);

            readUInt32Setting(scanningSettingsNode, "IntermediateScanDataClearingPeriodInDays", ref m_intermediateScanDataClearingPeriodInDays);

            readBooleanSetting(scanningSettingsNode, "UsePlasterModelScanMode", ref m_usePlasterModelScanMode);
            // The local starts at 0, so a missing PlasterModelScanMode node sets the enum value 0
            // instead of keeping the earlier one. The integer is cast to the enum without a range
            // check.
            uint plasterModelScanMode = 0;
            readUInt32Setting(scanningSettingsNode, "PlasterModelScanMode", ref plasterModelScanMode);
            m_plasterModelScanMode = (ScanModeTypes)plasterModelScanMode;

            readBooleanSetting(scanningSettingsNode, "UseFullImpressionDefaultScanMode", ref m_useFullImpressionDefaultScanMode);
            // This local starts from the current value, so here a missing node keeps the value
            // from earlier files.
            uint fullImpressionDefaultScanMode = (uint)m_fullImpressionDefaultScanMode;
            readUInt32Setting(scanningSettingsNode, "FullImpressionDefaultScanMode", ref fullImpressionDefaultScanMode);
            m_fullImpressionDefaultScanMode = (ScanModeTypes)fullImpressionDefaultScanMode;

			readStringSetting(scanningSettingsNode, "DefaultPresentationMode", ref m_defaultPresentationModeAsString);

			// UseCustomMeshTransformation and the CustomMeshTransformation axes are both direct
			// children of Scanning.
			readCustomMeshTransformationSetting(scanningSettingsNode, "CustomMeshTransformation", ref m_customMeshTransformation);
		}

		private void readProcessingUserSettings(XmlNode processingSettingsNode, ref bool wereSettingsChanged)
		{
			wereSettingsChanged = false;
			if (processingSettingsNode == null)
				return;

            readBooleanSetting(processingSettingsNode, "CutOutMultiDieHolder", ref m_cutOutMultiDieHolder);
            readBooleanSetting(processingSettingsNode, "FillLargeHoles", ref m_fillLargeHoles);

            XmlNode outMeshFormat = SO_XML.SearchChildren(processingSettingsNode, "OutputFormat");
            if (outMeshFormat != null)
            {
                // createFromText decides the format from the text. For outdated files the
                // constructor later replaces it with PLY.
                m_outputMeshFormat = OutputFormat.createFromText(outMeshFormat.InnerText);
            }

			readDoubleSetting(processingSettingsNode, "ThinningTolerance", ref m_thinningToleranceValue);

            XmlNode matchingNode = SO_XML.SearchChildren(processingSettingsNode, "Matching");
            if (matchingNode != null)
            {
                readBooleanSetting(matchingNode, "StartMatchingAutomatically", ref m_startMatchingAutomatically);
                readBooleanSetting(matchingNode, "CreateRegisteredVestibularMesh", ref m_createRegisteredVestibularMesh);
                readBooleanSetting(matchingNode, "MatchAllLayersAtOnce", ref m_matchAllLayersAtOnce);
                readBooleanSetting(matchingNode, "UseMatchingDuringScanning", ref m_useMatchingDuringScanning);

                // Scan qualities live at Processing/Matching/Thinning/ScanQuality. Each missing
                // child keeps the quality that an earlier file set.
                XmlNode cropNode = SO_XML.SearchChildren(matchingNode, "Thinning");
                if (cropNode != null)
                {

                    XmlNode thinningVolumeNode = SO_XML.SearchChildren(cropNode, "ScanQuality");
                    if (thinningVolumeNode != null)
                    {
                        readScanQualitySetting(thinningVolumeNode, "Standard", ref m_standardScanQuality);
                        readScanQualitySetting(thinningVolumeNode, "OpposingJaw", ref m_opposingJawScanQuality);
                        readScanQualitySetting(thinningVolumeNode, "Waxup", ref m_waxupScanQuality);
                        readScanQualitySetting(thinningVolumeNode, "Bite", ref m_biteScanQuality);
                        readScanQualitySetting(thinningVolumeNode, "Marker", ref m_markerScanQuality);
                        readScanQualitySetting(thinningVolumeNode, "Gingiva", ref m_gingivaScanQuality);
                        readScanQualitySetting(thinningVolumeNode, "Situ", ref m_situScanQuality);
                        readScanQualitySetting(thinningVolumeNode, "Impression", ref m_impressionScanQuality);
                    }
                }
            }
        }

        private void readUserInterfaceUserSettings(XmlNode interfaceSettingsNode, ref bool wereSettingsChanged)
		{
            wereSettingsChanged = false;
			if (interfaceSettingsNode == null)
				return;

            readBooleanSetting(interfaceSettingsNode, "AutoHideAdvancedToolbar", ref m_autoHideToolbar);
            // readUserInterfaceFlags reads the UIFlags child of this same UserInterface node.
            readUserInterfaceFlags(interfaceSettingsNode);

			readStringSetting(interfaceSettingsNode, "Theme", ref m_theme);

			XmlNode visNode = SO_XML.SearchChildren(interfaceSettingsNode, "Visualization");

			if( visNode != null )
            {
                XmlNode v2dNode = SO_XML.SearchChildren(visNode, "View2D");
                if( v2dNode != null )
                {
                    readBooleanSetting(v2dNode, "ShowToothNumbers", ref m_showToothNumbers);
                }


                XmlNode v3dNode = SO_XML.SearchChildren(visNode, "View3D");
                if( v3dNode != null )
                {
                    readBooleanSetting( v3dNode, "ReduceDetailWhenRotating", ref m_reduceViewDetailWhenRotating );
                    readBooleanSetting(v3dNode, "UseShadowRenderingInRescanMode", ref m_useShadowRenderingInRescanMode);
                    readBooleanSetting(v3dNode, "EnableIGD_MouseRotationMode", ref m_enableViewerIGDMouseRotationMode);

                    XmlNode pointSkippingNode = SO_XML.SearchChildren(v3dNode, "PointSkippingFactor");
                    if (pointSkippingNode != null)
                    {
                        string value = pointSkippingNode.InnerText;
                        if (value != null)
                        {
                            // int.Parse throws on non-numeric text, which ends the whole file
                            // read. Numeric values are clamped into [None, 8]: 0 becomes 1, 12
                            // becomes 8, and 5 is kept even though the enum names only 1 to 4.
                            int val = int.Parse(value);
                            int min = (int)PointSkippingFactor.None;
                            int max = 8;
                            if (val < min || val > max)
                            {
                                string msg = string.Format("The \"PointSkippingFactor\" {0} is out of range: [{1}, {2}]. It will be clamped.", val.ToString(), min.ToString(), max.ToString());
                                val = Math.Min(Math.Max(val, min), max);
                                msg = string.Format("{0} New \"PointSkippingFactor\": {1}", msg, val.ToString());
                                log.Debug(msg);
                            }
                            m_pointSkippingFactor = (PointSkippingFactor)val;
                        }
                    }

                    readBooleanSetting(v3dNode, "AllowCuttingOfIndividualMeasurements", ref m_allowCuttingOfIndividualMeasurements);

                    readColorSetting(v3dNode, "SegmentationColor1", ref m_viewerSegmentationColor1);
                    readColorSetting(v3dNode, "SegmentationColor2", ref m_viewerSegmentationColor2);

                    XmlNode objectsNode = SO_XML.SearchChildren(v3dNode, "Objects");
                    if (objectsNode != null)
                    {
                        readDoubleSetting(objectsNode, "ReflectionBrightness", ref m_viewerObjectReflectionBrightness);
                        readDoubleSetting(objectsNode, "ReflectionShiningFactor", ref m_viewerObjectReflectionShiningFactor);
                    }

                    XmlNode colorsNode = SO_XML.SearchChildren(v3dNode, "Colors");
                    if (colorsNode != null)
                    {
                        readColorSetting(colorsNode, "TopLeft", ref m_viewerTopLeftColor);
                        readColorSetting(colorsNode, "TopRight", ref m_viewerTopRightColor);
                        readColorSetting(colorsNode, "BottomLeft", ref m_viewerBottomLeftColor);
                        readColorSetting(colorsNode, "BottomRight", ref m_viewerBottomRightColor);

                        readColorSetting(colorsNode, "Object", ref m_viewerObjectColor);
                        readColorSetting(colorsNode, "Rescan", ref m_viewerRescanColor);
                        readColorSetting(colorsNode, "Shadow", ref m_viewerShadowColor);
                    }
                }
            }
		}

		private void readPeripheralsUserSettings(XmlNode peripheralsSettingsNode, ref bool wereSettingsChanged)
		{
			wereSettingsChanged = false;
			if (peripheralsSettingsNode == null)
				return;

			XmlNode cameraNode = SO_XML.SearchChildren(peripheralsSettingsNode, "Camera");
			if (cameraNode != null)
            {
                // Accepts the old ShutterDelayInMilliseconds name and marks the settings as
                // changed when it is present. The next save then writes
                // ShutterDelayInMicroseconds, the only name writePeripheralsUserSettings uses.
                XmlNode shutterDelay = findRenamedNode(cameraNode, "ShutterDelayInMilliseconds", "ShutterDelayInMicroseconds", ref wereSettingsChanged);
				if (shutterDelay != null)
				{
					string shutterDelaySetting = shutterDelay.InnerText.Trim().ToUpperInvariant();
					// STANDARD in any letter case, with whitespace trimmed, maps to 0. Any other
					// text must parse as an unsigned integer, or the read throws.
					m_cameraShutterDelayInMicroseconds = shutterDelaySetting.Equals("STANDARD") ? 0 : uint.Parse(shutterDelaySetting);
				}
			}
        }

        /// <summary>
        /// Unlike the other section readers, this one reports a change whenever a value read
        /// differs from the field's previous value, including a plain difference from the built-in
        /// defaults.
        /// </summary>
        private void readProjectorSettings(XmlNode projectorSettingsNode, ref bool wereSettingsChanged)
        {
            wereSettingsChanged = false;
            if (projectorSettingsNode == null)
                return;

            // Logo
            m_customLogoForInteriorProjector = readFilePath(projectorSettingsNode, "LogoForInteriorProjector");
            // The custom logo is replaced on every read of this section. A missing element or a
            // path to a file that does not exist clears it, so LogoForInteriorProjector falls back
            // to the default logo.
            if (m_customLogoForInteriorProjector?.FileExists() == false)
            {
                m_customLogoForInteriorProjector = null;
            }

            bool oldShowLogoWithInteriorProjector = m_showLogoWithInteriorProjector;
            readBooleanSetting(projectorSettingsNode, "ShowLogo", ref m_showLogoWithInteriorProjector);
            wereSettingsChanged |= m_showLogoWithInteriorProjector != oldShowLogoWithInteriorProjector;

            // Interior Projector
            double oldInteriorCircleRadius = m_illuminateTeethCircleRadius;
            readDoubleSetting(projectorSettingsNode, "IlluminateTeethCircleRadius", ref m_illuminateTeethCircleRadius);
            wereSettingsChanged |= m_illuminateTeethCircleRadius != oldInteriorCircleRadius;

            bool oldInteriorTeethToKeepActive = m_illuminateTeethToKeep;
            readBooleanSetting(projectorSettingsNode, "IlluminateTeethToKeep", ref m_illuminateTeethToKeep);
            wereSettingsChanged |= m_illuminateTeethToKeep != oldInteriorTeethToKeepActive;

            bool oldInteriorTeethToRemoveActive = m_illuminateTeethToRemove;
            readBooleanSetting(projectorSettingsNode, "IlluminateTeethToRemove", ref m_illuminateTeethToRemove);
            wereSettingsChanged |= m_illuminateTeethToRemove != oldInteriorTeethToRemoveActive;

            Color oldTeethToKeepColor = m_teethToKeepColor;
            readColorSetting(projectorSettingsNode, "TeethToKeepColor", ref m_teethToKeepColor);
            wereSettingsChanged |= m_teethToKeepColor != oldTeethToKeepColor;

            Color oldTeethToRemoveColor = m_teethToRemoveColor;
            readColorSetting(projectorSettingsNode, "TeethToRemoveColor", ref m_teethToRemoveColor);
            wereSettingsChanged |= m_teethToRemoveColor != oldTeethToRemoveColor;

            //Projector GUI
            bool oldProjectAnimationDuringMeshing = m_projectAnimationDuringMeshing;
            readBooleanSetting(projectorSettingsNode, "ProjectAnimationDuringMeshing", ref m_projectAnimationDuringMeshing);
            wereSettingsChanged |= m_projectAnimationDuringMeshing != oldProjectAnimationDuringMeshing;

            ProjectedButtonAlignment oldProjectedButtonAlignment = m_projectedButtonAlignment;
            // readButtonAlignmentSetting gives Left when the node is missing or unknown, so this
            // value is reset on every read of the section.
            m_projectedButtonAlignment = readButtonAlignmentSetting(projectorSettingsNode);
            wereSettingsChanged |= m_projectedButtonAlignment != oldProjectedButtonAlignment;
        }
        #region helper functions
        /// <summary>
        /// Used to change XML node names while keeping the old ones valid for Settings like user-specific ones, which should not get lost.
        /// </summary>
        private XmlNode findRenamedNode(XmlNode parent, string oldName, string newName, ref bool wereSettingsChanged)
        {
            // When the old name is present, the new one still wins if both exist, and
            // wereSettingsChanged is set so that the file is rewritten under the new name. When
            // only the new name exists, it is returned and the flag is left untouched.
            XmlNode node = SO_XML.SearchChildren(parent, oldName);
            if (node != null)
            {
                XmlNode newNameSetting = SO_XML.SearchChildren(parent, newName);
                if (newNameSetting != null)
                    node = newNameSetting;

                wereSettingsChanged = true;
            }
            else
            {
                node = SO_XML.SearchChildren(parent, newName);
            }

            return node;
        }

        /// <summary>
        /// Makes sure the project repository exists and is writable, then makes it the
        /// application's work directory. If the folder is missing, the user chooses whether to
        /// create it where configured or to switch to the default folder. If the access check
        /// throws, the default folder is created and used, and the constructor's later save stores
        /// that switch.
        /// </summary>
        private void checkWriteAccessToWorkingDirectory()
        {
            BelvoVex.FolderPath pathToDefaultTarget = DefaultPathToProjectRepository;

            BelvoVex.FolderPath pathToTarget = m_pathToProjectRepository;

            if (!pathToTarget.FolderExists())
            {
                string text = String.Format(s_resources.CreatePublicFolderOrUseMorePrivacy, pathToTarget.Path, pathToDefaultTarget.Path, s_resources.CV_gbProjectFolder);
                string caption = s_resources.CreatePuclicFolderTitle;

                // Shown during construction, so the first getInstance call waits for the user's
                // answer. Yes keeps the configured folder, which is created below; No switches to
                // the default, saves at once and creates that folder instead.
                DialogResult dr = System.Windows.Forms.MessageBox.Show(text, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
                if (DialogResult.No == dr)
                {
                    pathToTarget = pathToDefaultTarget;
                    m_pathToProjectRepository = pathToDefaultTarget;

                    saveToDisk(getPathToUserSettingsFile());
                }

                Directory.CreateDirectory(pathToTarget.Path);
            }

            try
            {
                // The quick access check runs first, and TestWritePermission runs only when that
                // check reports no access. An exception from either one leads to the default
                // folder.
                if (SO_Reflection.SO_System.DoesCurrentUserHaveWriteAccess(pathToTarget, false) == false)
                    SO_Reflection.SO_System.TestWritePermission(pathToTarget);
            }
            catch (Exception)
            {
                string text = String.Format(s_resources.InaccessibleWorkFolderChangedToDefault, pathToTarget.Path, BelvoVex.FolderPath.RemoveDirectorySeparatorAtEnd(pathToDefaultTarget.Path));

                if (!pathToDefaultTarget.FolderExists())
                    Directory.CreateDirectory(pathToDefaultTarget.Path);

                // Both the stored setting and the work directory below switch to the default
                // folder.
                m_pathToProjectRepository = pathToDefaultTarget;
                pathToTarget = pathToDefaultTarget;

                log.Debug(text);
            }

            log.Info("Activity is{0} running as an administrator", SO_Reflection.SO_App.IsRunningAsAdministrator ? "" : " NOT");

            SO_App.Current.WorkDirectory = pathToTarget;
        }

        /// <summary>
        /// A missing node leaves the value unchanged, which lets later files override only what
        /// they contain. Boolean.Parse accepts true or false in any letter case with surrounding
        /// whitespace and throws FormatException otherwise, ending the whole file read.
        /// </summary>
        private void readBooleanSetting(XmlNode parentNode, string settingNode, ref bool value)
        {
            XmlNode node = SO_XML.SearchChildren(parentNode, settingNode);
            if (node != null)
                value = Boolean.Parse(node.InnerText);
        }

        /// <summary>
        /// Parses with the current culture's integer rules; a missing node keeps the value.
        /// </summary>
        private void readInt32Setting(XmlNode parentNode, string settingNode, ref int value)
        {
            XmlNode node = SO_XML.SearchChildren(parentNode, settingNode);
            if (node != null)
                value = Int32.Parse(node.InnerText);
        }

        /// <summary>
        /// Throws for negative or non-numeric text such as "-1", ending the file read; a missing
        /// node keeps the value.
        /// </summary>
        private void readUInt32Setting(XmlNode parentNode, string settingNode, ref UInt32 value)
        {
            XmlNode node = SO_XML.SearchChildren(parentNode, settingNode);
            if (node != null)
                value = UInt32.Parse(node.InnerText);
        }

        /// <summary>
        /// Parses with the en-US culture, so the file always uses a decimal point, for example
        /// "1.75", matching serializeDouble regardless of the system locale.
        /// </summary>
        private void readDoubleSetting(XmlNode parentNode, string settingNode, ref double value)
        {
            XmlNode node = SO_XML.SearchChildren(parentNode, settingNode);
            if (node != null)
                value = double.Parse(node.InnerText, ourInternalDocumentNumericalCulture);
        }

        /// <summary>
        /// Copies the text as is, so an empty element yields an empty string rather than keeping
        /// the old value.
        /// </summary>
        private void readStringSetting(XmlNode parentNode, string settingNode, ref string value)
        {
            XmlNode node = SO_XML.SearchChildren(parentNode, settingNode);
            if (node != null)
                value = node.InnerText;
        }

		/// <summary>
		/// Read date setting from XML file.
		/// An empty setting yields the current date and marks the settings as changed.
		/// </summary>
		private void readDateSetting(XmlNode parentNode, string settingNode, ref DateTime dateTimeRead, ref bool wereSettingsChanged)
		{
			XmlNode node = SO_XML.SearchChildren(parentNode, settingNode);
			if (node == null)
				return;

			String sDate = node.InnerText;
            bool bCanConvert = (sDate != null && sDate.Length > 0);
			if (!bCanConvert)
				wereSettingsChanged = true;
			// Non-empty text must match ourDateFormat exactly, or ParseExact throws. A missing
			// node leaves both arguments unchanged.
			dateTimeRead = bCanConvert ? DateTime.ParseExact(sDate, ourDateFormat, null) : DateTime.Now;
		}

        private void readColorSetting(XmlNode parentNode, string settingNode, ref Color value)
        {
            XmlNode node = SO_XML.SearchChildren(parentNode, settingNode);
            if (node != null)
                value = TConvert.ColorFromString(node.InnerText);
        }

        private void readCameraScanModeSetting(XmlNode parentNode, string settingNode, ref CameraScanMode value)
        {
            XmlNode node = SO_XML.SearchChildren(parentNode, settingNode);
            if (node != null)
            {
                try
                {
                    // The text is matched against the enum's descriptions;
                    // writeScanningUserSettings stores that description in lower case. Any failure
                    // falls back to AllAvailableCameras instead of ending the read.
                    value = EnumUtils.GetEnumValueFromDescription<CameraScanMode>(node.InnerText);
                }
                catch (Exception)
                {
                    value = CameraScanMode.AllAvailableCameras;
                }
            }
			else
			{
				value = CameraScanMode.AllAvailableCameras;
			}
        }

        private void readCameraBinningSetting(XmlNode parentNode, string settingNode, ref CameraBinning value)
        {
            XmlNode node = SO_XML.SearchChildren(parentNode, settingNode);
            if (node != null)
            {
                // CameraBinning.FromText interprets the text that writeScanningUserSettings stores
                // from the mode's Type.
                value = CameraBinning.FromText(node.InnerText);
            }
            else
            {
                value = new HighResCameraMode();
            }
        }

		/// <summary>
		/// value.isActive is passed by ref into the existing object's field, so the flag is set in
		/// place. The object is kept only when the CustomMeshTransformation node exists. A missing
		/// node, or any exception such as an unknown axis name from from(), replaces it with a new
		/// inactive identity mapping and discards the flag just read.
		/// </summary>
		private void readCustomMeshTransformationSetting(XmlNode parentNode, string settingNode, ref OutputTransformation value)
        {
			try
			{
				readBooleanSetting(parentNode, "UseCustomMeshTransformation", ref value.isActive);

				// Try read axis setup:
				XmlNode node = SO_XML.SearchChildren(parentNode, settingNode);
				if ( node != null )
				{
					XmlNode xaxisNode = SO_XML.SearchChildren(node, "X");
					if ( xaxisNode != null ) { value.xAs = OutputTransformation.from(xaxisNode.InnerText); }
					XmlNode yaxisNode = SO_XML.SearchChildren(node, "Y");
					if ( yaxisNode != null ) { value.yAs = OutputTransformation.from(yaxisNode.InnerText); }
					XmlNode zaxisNode = SO_XML.SearchChildren(node, "Z");
					if ( zaxisNode != null ) { value.zAs = OutputTransformation.from(zaxisNode.InnerText); }
					return;
				}
			}
			catch( Exception ) {}

			// Take defaults
			value = new OutputTransformation();
		}

		/// <summary>
		/// A missing node keeps the previous quality. ScanQuality.FromText interprets the text that
		/// writeProcessingUserSettings stores from Type.
		/// </summary>
		private void readScanQualitySetting(XmlNode parentNode, string settingNode, ref ScanQuality value)
		{
			XmlNode node = SO_XML.SearchChildren(parentNode, settingNode);
			if (node != null)
			{
				value = ScanQuality.FromText(node.InnerText);
			}
		}

        private SO.ApplicationSettings.Enumerations.DentalJobTypes readProjectModeSetting(XmlNode parentNode)
        {
            SO.ApplicationSettings.Enumerations.DentalJobTypes pmType = SO.ApplicationSettings.Enumerations.DentalJobTypes.PatientBased;
            XmlNode nodeProjectMode = SO_XML.SearchChildren(parentNode, "DefaultProjectMode");
            if (nodeProjectMode != null)
            {
                try
                {
                    // Enum.Parse ignores letter case and also accepts numeric text. Any exception
                    // is swallowed, so the PatientBased start value is returned.
                    pmType = (SO.ApplicationSettings.Enumerations.DentalJobTypes)Enum.Parse(typeof(SO.ApplicationSettings.Enumerations.DentalJobTypes), nodeProjectMode.InnerText, true);
                }
                catch 
                {
                }
            }
            return pmType;
        }

        private ProjectedButtonAlignment readButtonAlignmentSetting(XmlNode parentNode)
        {
            ProjectedButtonAlignment alignment = ProjectedButtonAlignment.Left;
            XmlNode node = SO_XML.SearchChildren(parentNode, "ProjectedButtonAlignment");
            if (node != null)
            {
                try
                {
                    // Same pattern, with Left as the fallback. writeProjectorSettings stores the
                    // name with ToString("G"), which parses back here.
                    alignment = (ProjectedButtonAlignment)Enum.Parse(typeof(ProjectedButtonAlignment), node.InnerText, true);
                }
                catch
                {
                }
            }
            return alignment;
        }

        /// <summary>
        /// Appends the General section under userSettingsNode. pathToTarget lets
        /// generalizeFolderPath store paths below the target file's folder relative to it. Booleans
        /// are written in lower case and read back with Boolean.Parse.
        /// </summary>
        private void writeGeneralUserSettings(XmlDocument userSettingsDoc, XmlNode userSettingsNode, BelvoVex.FilePath pathToTarget)
        {
            if (userSettingsDoc == null || userSettingsNode == null)
                return;

            XmlNode generalNode = userSettingsDoc.CreateElement("General");
            userSettingsNode.AppendChild(generalNode);

            XmlNode newNode = userSettingsDoc.CreateElement("Language");
            generalNode.AppendChild(newNode);
            // Culture name such as "de-DE", which readGeneralUserSettings later passes to new
            // CultureInfo.
            XmlNode ctValue = userSettingsDoc.CreateTextNode(SO.Resources.ResourceManager.Instance.Settings.Culture.Name);
            newNode.AppendChild(ctValue);

			newNode = userSettingsDoc.CreateElement("VersionNumber");
			generalNode.AppendChild(newNode);
			XmlNode vnValue = userSettingsDoc.CreateTextNode(m_versionNumber);
			newNode.AppendChild(vnValue);

			newNode = userSettingsDoc.CreateElement("PathToDeviceCharacteristics");
			generalNode.AppendChild(newNode);
			XmlNode pValue5 = userSettingsDoc.CreateTextNode(generalizeFolderPath(m_pathToDeviceCharacteristics, pathToTarget));
			newNode.AppendChild(pValue5);

			// Omitted while the repository equals the current default, so the file holds no year
			// and the default follows the year on later starts.
			if (!DefaultPathToProjectRepository.Equals(m_pathToProjectRepository))
			{
				newNode = userSettingsDoc.CreateElement("PathToProjectRepository");
				generalNode.AppendChild(newNode);
				XmlNode pValue4 = userSettingsDoc.CreateTextNode(generalizeFolderPath(m_pathToProjectRepository, pathToTarget));
				newNode.AppendChild(pValue4);
			}

			newNode = userSettingsDoc.CreateElement("PathToFileCache");
			generalNode.AppendChild(newNode);
			XmlNode pValue6 = userSettingsDoc.CreateTextNode(generalizeFolderPath(m_pathToFileCache, pathToTarget));
			newNode.AppendChild(pValue6);

			// FileCaching
			newNode = userSettingsDoc.CreateElement("UseFileCache");
			generalNode.AppendChild(newNode);
			XmlNode fileCacheValue = userSettingsDoc.CreateTextNode(m_useFileCache.ToString().ToLowerInvariant());
			newNode.AppendChild(fileCacheValue);

            newNode = userSettingsDoc.CreateElement("AlwaysDeletePcmFilesInFinishedProjects");
            generalNode.AppendChild(newNode);
            XmlNode fileDeleteValue = userSettingsDoc.CreateTextNode(m_alwaysDeletePcmFilesInFinishedProjects.ToString().ToLowerInvariant());
            newNode.AppendChild(fileDeleteValue);

			newNode = userSettingsDoc.CreateElement("PathToLastProject");
			generalNode.AppendChild(newNode);
			XmlNode pValue2 = userSettingsDoc.CreateTextNode(generalizeFolderPath(m_pathToLastProject, pathToTarget));
			newNode.AppendChild(pValue2);

			newNode = userSettingsDoc.CreateElement("DentalNotation");
			generalNode.AppendChild(newNode);
			// m_dentalNotation must have been set by some file before a save, since its Name is
			// read here.
			XmlNode dnValue = userSettingsDoc.CreateTextNode(m_dentalNotation.Name);
			newNode.AppendChild(dnValue);

			newNode = userSettingsDoc.CreateElement("IncludeNameInProjectFolder");
			generalNode.AppendChild(newNode);
			XmlNode dnValue3 = userSettingsDoc.CreateTextNode(m_includeNameInProjectFolder.ToString().ToLowerInvariant());
			newNode.AppendChild(dnValue3);

			newNode = userSettingsDoc.CreateElement("EnableClipPlane");
			generalNode.AppendChild(newNode);
			XmlNode dnValue4 = userSettingsDoc.CreateTextNode(m_enableClipPlane.ToString().ToLowerInvariant());
			newNode.AppendChild(dnValue4);

			// Force Calibration?
			if (m_skipForcedCalibration)
			{
				// Written only when true. Without the element, the next start keeps the field's
				// false initializer unless another file sets it.
				newNode = userSettingsDoc.CreateElement("SkipForcedCalibration");
				generalNode.AppendChild(newNode);
				XmlNode skipForcedCalibration = userSettingsDoc.CreateTextNode(m_skipForcedCalibration.ToString().ToLowerInvariant());
				newNode.AppendChild(skipForcedCalibration);
            }

            // ProjectMode
            newNode = userSettingsDoc.CreateElement("DefaultProjectMode");
            generalNode.AppendChild(newNode);
            XmlNode pmValue = userSettingsDoc.CreateTextNode(m_defaultProjectMode.ToString("G"));
            newNode.AppendChild(pmValue);

            if (UseFlexeraLicensing)
            {
                // The URL is stored only when the licensing library is present and the URL differs
                // from the built-in default, so an unchanged default never reaches the file.
                if (!m_flexeraServerUrl.Equals(m_defaultFlexeraUrl))
                {
                    newNode = userSettingsDoc.CreateElement("FlexeraServerUrl");
                    generalNode.AppendChild(newNode);
                    XmlNode flexUrl = userSettingsDoc.CreateTextNode(m_flexeraServerUrl);
                    newNode.AppendChild(flexUrl);
                }
            }

			// Automation and Standby are always written, even when standby is disabled, matching
			// the nesting that readGeneralUserSettings searches.
			XmlNode automationNode = userSettingsDoc.CreateElement("Automation");
			generalNode.AppendChild(automationNode);
			
			XmlNode standbyNode = userSettingsDoc.CreateElement("Standby");
			automationNode.AppendChild(standbyNode);

			newNode = userSettingsDoc.CreateElement("Enabled");
			standbyNode.AppendChild(newNode);
			XmlNode standbyModeEnabled = userSettingsDoc.CreateTextNode(m_standbyModeEnabled.ToString().ToLowerInvariant());
			newNode.AppendChild(standbyModeEnabled);

            // Written only when a layer provided IP_Address, because the field starts out null.
            if (m_standbyIPAddress != null)
            {
                newNode = userSettingsDoc.CreateElement("IP_Address");
                standbyNode.AppendChild(newNode);
                XmlNode ipAddress = userSettingsDoc.CreateTextNode(m_standbyIPAddress);
                newNode.AppendChild(ipAddress);
            }

            newNode = userSettingsDoc.CreateElement("Port");
            standbyNode.AppendChild(newNode);
            XmlNode port = userSettingsDoc.CreateTextNode(m_standbyPort.ToString());
            newNode.AppendChild(port);
        }

        /// <summary>
        /// Appends the Scanning section with the element names that readScanningUserSettings looks
        /// up. m_plasterType and m_cameraBinning must be non-null here, since Name and Type are
        /// read from them.
        /// </summary>
        private void writeScanningUserSettings(XmlDocument userSettingsDoc, XmlNode userSettingsNode)
        {
            if( userSettingsDoc == null || userSettingsNode == null )
                return;

            XmlNode userSettingsScanningNode = userSettingsDoc.CreateElement("Scanning");
            userSettingsNode.AppendChild( userSettingsScanningNode );

            XmlNode plasterTypeNode = userSettingsDoc.CreateElement("PlasterType");
            userSettingsScanningNode.AppendChild( plasterTypeNode );
            XmlNode plasterTypeValue = userSettingsDoc.CreateTextNode(m_plasterType.Name);
            plasterTypeNode.AppendChild( plasterTypeValue );

            XmlNode pencilScanModeNode = userSettingsDoc.CreateElement( "PencilScanMode" );
            userSettingsScanningNode.AppendChild( pencilScanModeNode );
            XmlNode pencilScanModeValue = userSettingsDoc.CreateTextNode( m_usePencilScanMode.ToString().ToLowerInvariant() );
            pencilScanModeNode.AppendChild( pencilScanModeValue );

            XmlNode toothPresentationPositionNode = userSettingsDoc.CreateElement("PresentTeeth");
            userSettingsScanningNode.AppendChild(toothPresentationPositionNode);
            XmlNode tppValue = userSettingsDoc.CreateTextNode(m_useToothPresentationPosition.ToString().ToLowerInvariant());
            toothPresentationPositionNode.AppendChild(tppValue);

            XmlNode showCrosshairsInLiveView = userSettingsDoc.CreateElement("ShowCrosshairsInLiveCamView");
            userSettingsScanningNode.AppendChild(showCrosshairsInLiveView);
            XmlNode showCrosshairsValue = userSettingsDoc.CreateTextNode(m_showCrosshairsInLiveView.ToString().ToLowerInvariant());
            showCrosshairsInLiveView.AppendChild(showCrosshairsValue);

            XmlNode alwaysSwitchToRescanModeAfterToothPresentationNode = userSettingsDoc.CreateElement("AlwaysSwitchToRescanModeAfterToothPresentation");
            userSettingsScanningNode.AppendChild(alwaysSwitchToRescanModeAfterToothPresentationNode);
            XmlNode alwaysSwitchToRescanModeAfterToothPresentationValue = userSettingsDoc.CreateTextNode(m_alwaysSwitchToRescanModeAfterToothPresentation.ToString().ToLowerInvariant());
            alwaysSwitchToRescanModeAfterToothPresentationNode.AppendChild(alwaysSwitchToRescanModeAfterToothPresentationValue);

            XmlNode hideGlobalScanDuringPresentationScanningNode = userSettingsDoc.CreateElement("HideGlobalScanDuringPresentationScanning");
            userSettingsScanningNode.AppendChild(hideGlobalScanDuringPresentationScanningNode);
            XmlNode hideGlobalScanDuringPresentationScanningValue = userSettingsDoc.CreateTextNode(m_hideGlobalScanDuringPresentationScanning.ToString().ToLowerInvariant());
            hideGlobalScanDuringPresentationScanningNode.AppendChild(hideGlobalScanDuringPresentationScanningValue);

            XmlNode defaultCameraScanModeNode = userSettingsDoc.CreateElement("DefaultCameraScanMode");
            userSettingsScanningNode.AppendChild(defaultCameraScanModeNode);
            // Stored as the enum's description in lower case. readCameraScanModeSetting falls back
            // to AllAvailableCameras if it cannot map this text back.
            XmlNode defaultCameraScanModeValue = userSettingsDoc.CreateTextNode(EnumUtils.GetDescriptionFromEnumValue(m_defaultCameraScanMode).ToLowerInvariant());
            defaultCameraScanModeNode.AppendChild(defaultCameraScanModeValue);

            XmlNode defaultToSecondDieModeNode = userSettingsDoc.CreateElement("DefaultToSecondDieMode");
            userSettingsScanningNode.AppendChild(defaultToSecondDieModeNode);
            XmlNode defaultToSecondDieModeValue = userSettingsDoc.CreateTextNode(m_defaultToSecondDieMode.ToString().ToLowerInvariant());
            defaultToSecondDieModeNode.AppendChild(defaultToSecondDieModeValue);

            XmlNode scanWaxupFirstNode = userSettingsDoc.CreateElement("ScanWaxupFirst");
            userSettingsScanningNode.AppendChild(scanWaxupFirstNode);
            XmlNode scanWaxupFirstValue = userSettingsDoc.CreateTextNode(m_scanWaxupFirst.ToString().ToLowerInvariant());
            scanWaxupFirstNode.AppendChild(scanWaxupFirstValue);

            XmlNode scanAestheticPlateFirstNode = userSettingsDoc.CreateElement("ScanAestheticPlateFirst");
            userSettingsScanningNode.AppendChild(scanAestheticPlateFirstNode);
            XmlNode scanAestheticPlateFirstValue = userSettingsDoc.CreateTextNode(m_scanAestheticPlateFirst.ToString().ToLowerInvariant());
            scanAestheticPlateFirstNode.AppendChild(scanAestheticPlateFirstValue);

            XmlNode scanMushbiteFirstNode = userSettingsDoc.CreateElement("ScanMushbiteFirst");
            userSettingsScanningNode.AppendChild(scanMushbiteFirstNode);
            XmlNode scanMushbiteFirstValue = userSettingsDoc.CreateTextNode(m_scanMushbiteFirst.ToString().ToLowerInvariant());
            scanMushbiteFirstNode.AppendChild(scanMushbiteFirstValue);

			XmlNode scanTextureNode = userSettingsDoc.CreateElement("ScanTexture");
			userSettingsScanningNode.AppendChild(scanTextureNode);
			XmlNode scanTextureValue = userSettingsDoc.CreateTextNode(m_scanTexture.ToString().ToLowerInvariant());
			scanTextureNode.AppendChild(scanTextureValue);

            XmlNode scanColorTextureNode = userSettingsDoc.CreateElement("ScanColorTexture");
            userSettingsScanningNode.AppendChild(scanColorTextureNode);
            XmlNode scanColorTextureValue = userSettingsDoc.CreateTextNode(m_scanColorTexture.ToString().ToLowerInvariant());
            scanColorTextureNode.AppendChild(scanColorTextureValue);

            XmlNode textureCutOffFrequencyNode = userSettingsDoc.CreateElement("TextureCutOffFrequency");
            userSettingsScanningNode.AppendChild(textureCutOffFrequencyNode);
            // At least two decimals and at most eight, so 0.5 is written as "0.50".
            XmlNode textureCutOffFrequencyValue = userSettingsDoc.CreateTextNode(serializeDouble(m_textureCutOffFrequency, 2));
            textureCutOffFrequencyNode.AppendChild(textureCutOffFrequencyValue);

            XmlNode textureWeightNode = userSettingsDoc.CreateElement("TextureWeight");
            userSettingsScanningNode.AppendChild(textureWeightNode);
            XmlNode textureWeightValue = userSettingsDoc.CreateTextNode(serializeDouble(m_textureWeight, 2));
            textureWeightNode.AppendChild(textureWeightValue);

			XmlNode cameraBinningModeNode = userSettingsDoc.CreateElement("CameraBinningMode");
			userSettingsScanningNode.AppendChild(cameraBinningModeNode);
			XmlNode cameraBinningModeValue = userSettingsDoc.CreateTextNode(m_cameraBinning.Type);
			cameraBinningModeNode.AppendChild(cameraBinningModeValue);

			XmlNode intermediateScanDataClearingPeriodInDaysNode = userSettingsDoc.CreateElement("IntermediateScanDataClearingPeriodInDays");
			userSettingsScanningNode.AppendChild(intermediateScanDataClearingPeriodInDaysNode);
			XmlNode intermediateScanDataClearingPeriodInDaysValue = userSettingsDoc.CreateTextNode(m_intermediateScanDataClearingPeriodInDays.ToString());
			intermediateScanDataClearingPeriodInDaysNode.AppendChild(intermediateScanDataClearingPeriodInDaysValue);

            XmlNode usePlasterModelScanMode = userSettingsDoc.CreateElement("UsePlasterModelScanMode");
            userSettingsScanningNode.AppendChild(usePlasterModelScanMode);
            // Written with bool.ToString, giving "True" or "False" rather than lower case;
            // Boolean.Parse reads both forms.
            XmlNode usePlasterModelScanModeValue = userSettingsDoc.CreateTextNode(m_usePlasterModelScanMode.ToString());
            usePlasterModelScanMode.AppendChild(usePlasterModelScanModeValue);

            XmlNode plasterModelScanModeNode = userSettingsDoc.CreateElement("PlasterModelScanMode");
            userSettingsScanningNode.AppendChild(plasterModelScanModeNode);
            // The enum is stored as its integer and read back with readUInt32Setting before being
            // cast.
            XmlNode plasterModelScanModeValue = userSettingsDoc.CreateTextNode(((int)m_plasterModelScanMode).ToString());
            plasterModelScanModeNode.AppendChild(plasterModelScanModeValue);

            XmlNode useFullImpressionDefaultScanMode = userSettingsDoc.CreateElement("UseFullImpressionDefaultScanMode");
            userSettingsScanningNode.AppendChild(useFullImpressionDefaultScanMode);
            XmlNode useFullImpressionDefaultScanModeValue = userSettingsDoc.CreateTextNode(m_useFullImpressionDefaultScanMode.ToString());
            useFullImpressionDefaultScanMode.AppendChild(useFullImpressionDefaultScanModeValue);

            XmlNode fullImpressionDefaultScanModeNode = userSettingsDoc.CreateElement("FullImpressionDefaultScanMode");
            userSettingsScanningNode.AppendChild(fullImpressionDefaultScanModeNode);
            XmlNode fullImpressionDefaultScanModeValue = userSettingsDoc.CreateTextNode(((int)m_fullImpressionDefaultScanMode).ToString());
            fullImpressionDefaultScanModeNode.AppendChild(fullImpressionDefaultScanModeValue);

            XmlNode defaultPresentationModeNode = userSettingsDoc.CreateElement("DefaultPresentationMode");
            userSettingsScanningNode.AppendChild(defaultPresentationModeNode);
            XmlNode defaultPresentationModeValue = userSettingsDoc.CreateTextNode(m_defaultPresentationModeAsString);
            defaultPresentationModeNode.AppendChild(defaultPresentationModeValue);

			// Custom output mesh transformation:
			XmlNode useCustomMeshTransformationNode = userSettingsDoc.CreateElement("UseCustomMeshTransformation");
			userSettingsScanningNode.AppendChild(useCustomMeshTransformationNode);
			XmlNode useCustomMeshTransformationValue = userSettingsDoc.CreateTextNode(m_customMeshTransformation.isActive.ToString());
			useCustomMeshTransformationNode.AppendChild(useCustomMeshTransformationValue);

			XmlNode customMeshTransformationNode = userSettingsDoc.CreateElement( "CustomMeshTransformation" );
			userSettingsScanningNode.AppendChild(customMeshTransformationNode);

			XmlNode axisXNode = userSettingsDoc.CreateElement("X");
			customMeshTransformationNode.AppendChild(axisXNode);
			// Axis names come from Enum.GetName, for example "NegativeX", which
			// OutputTransformation.from parses back ignoring case.
			XmlNode axisXValue = userSettingsDoc.CreateTextNode( Enum.GetName( typeof(OutputTransformation.MappedAxis), m_customMeshTransformation.xAs ) );
			axisXNode.AppendChild( axisXValue );
			XmlNode axisYNode = userSettingsDoc.CreateElement("Y");
			customMeshTransformationNode.AppendChild(axisYNode);
			XmlNode axisYValue = userSettingsDoc.CreateTextNode( Enum.GetName( typeof(OutputTransformation.MappedAxis), m_customMeshTransformation.yAs ) );
			axisYNode.AppendChild( axisYValue );
			XmlNode axisZNode = userSettingsDoc.CreateElement("Z");
			customMeshTransformationNode.AppendChild(axisZNode);
			XmlNode axisZValue = userSettingsDoc.CreateTextNode( Enum.GetName( typeof(OutputTransformation.MappedAxis), m_customMeshTransformation.zAs ) );
			axisZNode.AppendChild( axisZValue );
		}

		/// <summary>
		/// Appends the Processing section. m_outputMeshFormat and all eight scan qualities must be
		/// set, because getText and Type are read from them.
		/// </summary>
		private void writeProcessingUserSettings(XmlDocument userSettingsDoc, XmlNode userSettingsNode)
		{
			if (userSettingsDoc == null || userSettingsNode == null)
				return;


			XmlNode userSettingsProcessingNode = userSettingsDoc.CreateElement("Processing");
			userSettingsNode.AppendChild(userSettingsProcessingNode);


            XmlNode cutOutMultiDieHolderNode = userSettingsDoc.CreateElement("CutOutMultiDieHolder");
            userSettingsProcessingNode.AppendChild(cutOutMultiDieHolderNode);
            XmlNode cutOutMultiDieHolderValue = userSettingsDoc.CreateTextNode(m_cutOutMultiDieHolder.ToString().ToLowerInvariant());
            cutOutMultiDieHolderNode.AppendChild(cutOutMultiDieHolderValue);

            XmlNode fillLargeHolesNode = userSettingsDoc.CreateElement("FillLargeHoles");
            userSettingsProcessingNode.AppendChild(fillLargeHolesNode);
            XmlNode fillLargeHolesValue = userSettingsDoc.CreateTextNode(m_fillLargeHoles.ToString().ToLowerInvariant());
            fillLargeHolesNode.AppendChild(fillLargeHolesValue);

			XmlNode outputMeshFormatNode = userSettingsDoc.CreateElement("OutputFormat");
			userSettingsProcessingNode.AppendChild(outputMeshFormatNode);
            XmlNode outputMeshFormatValue = userSettingsDoc.CreateTextNode(m_outputMeshFormat.getText());
            outputMeshFormatNode.AppendChild(outputMeshFormatValue);

			XmlNode thinningToleranceNode = userSettingsDoc.CreateElement("ThinningTolerance");
			userSettingsProcessingNode.AppendChild(thinningToleranceNode);
			// Three decimals at least here, so 0.05 becomes "0.050".
			XmlNode thinningToleranceValue = userSettingsDoc.CreateTextNode(serializeDouble(m_thinningToleranceValue, 3));
			thinningToleranceNode.AppendChild(thinningToleranceValue);

            XmlNode matchingNode = userSettingsDoc.CreateElement("Matching");
            userSettingsProcessingNode.AppendChild(matchingNode);

            XmlNode startMatchingAutomaticallyNode = userSettingsDoc.CreateElement("StartMatchingAutomatically");
            matchingNode.AppendChild(startMatchingAutomaticallyNode);
            XmlNode smValue = userSettingsDoc.CreateTextNode(m_startMatchingAutomatically.ToString().ToLowerInvariant());
            startMatchingAutomaticallyNode.AppendChild(smValue);

            XmlNode createRegisteredVestibularMeshNode = userSettingsDoc.CreateElement("CreateRegisteredVestibularMesh");
            matchingNode.AppendChild(createRegisteredVestibularMeshNode);
            XmlNode regVestibularValue = userSettingsDoc.CreateTextNode(m_createRegisteredVestibularMesh.ToString().ToLowerInvariant());
            createRegisteredVestibularMeshNode.AppendChild(regVestibularValue);

            XmlNode matchAllLayersAtOnceNode = userSettingsDoc.CreateElement("MatchAllLayersAtOnce");
            matchingNode.AppendChild(matchAllLayersAtOnceNode);
            XmlNode ralValue = userSettingsDoc.CreateTextNode(m_matchAllLayersAtOnce.ToString().ToLowerInvariant());
            matchAllLayersAtOnceNode.AppendChild(ralValue);

			XmlNode checkCylinderTopNode = userSettingsDoc.CreateElement("CheckCylinderTop");
			matchingNode.AppendChild(checkCylinderTopNode);
			XmlNode checkCylinderTopValue = userSettingsDoc.CreateTextNode(m_checkCylinderTop.ToString().ToLowerInvariant());
			checkCylinderTopNode.AppendChild(checkCylinderTopValue);

			XmlNode cylinderTopNode = userSettingsDoc.CreateElement("CylinderTop");
			matchingNode.AppendChild(cylinderTopNode);
			// One decimal at least, so 0.0 is written as "0.0".
			XmlNode cylinderTopValue = userSettingsDoc.CreateTextNode(serializeDouble(m_cylinderTop, 1));
			cylinderTopNode.AppendChild(cylinderTopValue);

			XmlNode checkCylinderBottomNode = userSettingsDoc.CreateElement("CheckCylinderBottom");
			matchingNode.AppendChild(checkCylinderBottomNode);
			XmlNode checkCylinderBottomValue = userSettingsDoc.CreateTextNode(m_checkCylinderBottom.ToString().ToLowerInvariant());
			checkCylinderBottomNode.AppendChild(checkCylinderBottomValue);

			XmlNode cylinderBottomNode = userSettingsDoc.CreateElement("CylinderBottom");
			matchingNode.AppendChild(cylinderBottomNode);
			XmlNode cylinderBottomValue = userSettingsDoc.CreateTextNode(serializeDouble(m_cylinderBottom, 1));
			cylinderBottomNode.AppendChild(cylinderBottomValue);

            XmlNode useMatchingDuringScanningNode = userSettingsDoc.CreateElement("UseMatchingDuringScanning");
            matchingNode.AppendChild(useMatchingDuringScanningNode);
            XmlNode useMatchingDuringScanningValue = userSettingsDoc.CreateTextNode(m_useMatchingDuringScanning.ToString().ToLowerInvariant());
            useMatchingDuringScanningNode.AppendChild(useMatchingDuringScanningValue);

            XmlNode thinningNode = userSettingsDoc.CreateElement("Thinning");
            matchingNode.AppendChild(thinningNode);

            // Nested as Matching/Thinning/ScanQuality to match the path that
            // readProcessingUserSettings searches.
            XmlNode thinningVolumeNode = userSettingsDoc.CreateElement("ScanQuality");
            thinningNode.AppendChild(thinningVolumeNode);

            XmlNode standardNode = userSettingsDoc.CreateElement("Standard");
            thinningVolumeNode.AppendChild(standardNode);
            XmlNode standardValue = userSettingsDoc.CreateTextNode(m_standardScanQuality.Type);
            standardNode.AppendChild(standardValue);

            XmlNode opposingJawNode = userSettingsDoc.CreateElement("OpposingJaw");
            thinningVolumeNode.AppendChild(opposingJawNode);
            XmlNode opposingJawValue = userSettingsDoc.CreateTextNode(m_opposingJawScanQuality.Type);
            opposingJawNode.AppendChild(opposingJawValue);

            XmlNode waxupNode = userSettingsDoc.CreateElement("Waxup");
            thinningVolumeNode.AppendChild(waxupNode);
            XmlNode waxupValue = userSettingsDoc.CreateTextNode(m_waxupScanQuality.Type);
            waxupNode.AppendChild(waxupValue);

            XmlNode biteNode = userSettingsDoc.CreateElement("Bite");
            thinningVolumeNode.AppendChild(biteNode);
            XmlNode biteValue = userSettingsDoc.CreateTextNode(m_biteScanQuality.Type);
            biteNode.AppendChild(biteValue);

            XmlNode markerNode = userSettingsDoc.CreateElement("Marker");
            thinningVolumeNode.AppendChild(markerNode);
            XmlNode markerValue = userSettingsDoc.CreateTextNode(m_markerScanQuality.Type);
            markerNode.AppendChild(markerValue);

            XmlNode gingivaNode = userSettingsDoc.CreateElement("Gingiva");
            thinningVolumeNode.AppendChild(gingivaNode);
            XmlNode gingivaValue = userSettingsDoc.CreateTextNode(m_gingivaScanQuality.Type);
            gingivaNode.AppendChild(gingivaValue);

            XmlNode situNode = userSettingsDoc.CreateElement("Situ");
            thinningVolumeNode.AppendChild(situNode);
            XmlNode situValue = userSettingsDoc.CreateTextNode(m_situScanQuality.Type);
            situNode.AppendChild(situValue);

            XmlNode impressionNode = userSettingsDoc.CreateElement("Impression");
            thinningVolumeNode.AppendChild(impressionNode);
            XmlNode impressionValue = userSettingsDoc.CreateTextNode(m_impressionScanQuality.Type);
            impressionNode.AppendChild(impressionValue);
        }

		/// <summary>
		/// Appends the UserInterface section with the Visualization (View2D, View3D) and UIFlags
		/// children, the layout that readUserInterfaceUserSettings and readUserInterfaceFlags
		/// expect.
		/// </summary>
		private void writeUserInterfaceUserSettings(XmlDocument userSettingsDoc, XmlNode userSettingsNode)
		{
			if (userSettingsDoc == null || userSettingsNode == null)
				return;

			XmlNode uiSettingsNode = userSettingsDoc.CreateElement("UserInterface");
			userSettingsNode.AppendChild(uiSettingsNode);

            XmlNode autoHideToolbarNode = userSettingsDoc.CreateElement("AutoHideAdvancedToolbar");
            uiSettingsNode.AppendChild(autoHideToolbarNode);
            XmlNode autoHideToolbarValue = userSettingsDoc.CreateTextNode(m_autoHideToolbar.ToString().ToLowerInvariant());
            autoHideToolbarNode.AppendChild(autoHideToolbarValue);

            XmlNode themeNode = userSettingsDoc.CreateElement("Theme");
            uiSettingsNode.AppendChild(themeNode);
            XmlNode themeValue = userSettingsDoc.CreateTextNode(m_theme);
            themeNode.AppendChild(themeValue);

			XmlNode uiVisNode = userSettingsDoc.CreateElement("Visualization");
			uiSettingsNode.AppendChild(uiVisNode);

			XmlNode ui2DNode = userSettingsDoc.CreateElement("View2D");
			uiVisNode.AppendChild(ui2DNode);
			XmlNode showToothNumbersNode = userSettingsDoc.CreateElement("ShowToothNumbers");
			ui2DNode.AppendChild(showToothNumbersNode);
			XmlNode showToothNumbersValue = userSettingsDoc.CreateTextNode(m_showToothNumbers.ToString().ToLowerInvariant());
			showToothNumbersNode.AppendChild(showToothNumbersValue);

			XmlNode ui3DNode = userSettingsDoc.CreateElement("View3D");
			uiVisNode.AppendChild(ui3DNode);
			XmlNode reduceViewDetailWhenRotatingNode = userSettingsDoc.CreateElement("ReduceDetailWhenRotating");
			ui3DNode.AppendChild(reduceViewDetailWhenRotatingNode);
			XmlNode reduceViewDetailWhenRotatingValue = userSettingsDoc.CreateTextNode(m_reduceViewDetailWhenRotating.ToString().ToLowerInvariant());
			reduceViewDetailWhenRotatingNode.AppendChild(reduceViewDetailWhenRotatingValue);

            XmlNode useShadowRenderingInRescanModeNode = userSettingsDoc.CreateElement("UseShadowRenderingInRescanMode");
            ui3DNode.AppendChild(useShadowRenderingInRescanModeNode);
            XmlNode useShadowRenderingInRescanModeValue = userSettingsDoc.CreateTextNode(m_useShadowRenderingInRescanMode.ToString().ToLowerInvariant());
            useShadowRenderingInRescanModeNode.AppendChild(useShadowRenderingInRescanModeValue);

            XmlNode enableViewerIGD_MouseRotationModeNode = userSettingsDoc.CreateElement("EnableIGD_MouseRotationMode");
            ui3DNode.AppendChild(enableViewerIGD_MouseRotationModeNode);
            XmlNode enableViewerIGD_MouseRotationModeValue = userSettingsDoc.CreateTextNode(m_enableViewerIGDMouseRotationMode.ToString().ToLowerInvariant());
            enableViewerIGD_MouseRotationModeNode.AppendChild(enableViewerIGD_MouseRotationModeValue);

            XmlNode pointSkippingFactorNode = userSettingsDoc.CreateElement("PointSkippingFactor");
            ui3DNode.AppendChild(pointSkippingFactorNode);
            // Stored as the integer factor, which the reader clamps into 1..8.
            XmlNode pointSkippingFactorValue = userSettingsDoc.CreateTextNode(((int)m_pointSkippingFactor).ToString());
            pointSkippingFactorNode.AppendChild(pointSkippingFactorValue);

			XmlNode allowCuttingOfIndividualMeasurementsNode = userSettingsDoc.CreateElement("AllowCuttingOfIndividualMeasurements");
			ui3DNode.AppendChild(allowCuttingOfIndividualMeasurementsNode);
			XmlNode allowCuttingOfIndividualMeasurementsValue = userSettingsDoc.CreateTextNode(m_allowCuttingOfIndividualMeasurements.ToString().ToLowerInvariant());
			allowCuttingOfIndividualMeasurementsNode.AppendChild(allowCuttingOfIndividualMeasurementsValue);

            XmlNode customSegmentationColor1Node = userSettingsDoc.CreateElement("SegmentationColor1");
            ui3DNode.AppendChild(customSegmentationColor1Node);
            XmlNode customSegmentationColor1Value = userSettingsDoc.CreateTextNode(TConvert.ColorToString(m_viewerSegmentationColor1));
            customSegmentationColor1Node.AppendChild(customSegmentationColor1Value);

            XmlNode customSegmentationColor2Node = userSettingsDoc.CreateElement("SegmentationColor2");
            ui3DNode.AppendChild(customSegmentationColor2Node);
            XmlNode customSegmentationColor2Value = userSettingsDoc.CreateTextNode(TConvert.ColorToString(m_viewerSegmentationColor2));
            customSegmentationColor2Node.AppendChild(customSegmentationColor2Value);

            XmlNode objectsNode = userSettingsDoc.CreateElement("Objects");
			ui3DNode.AppendChild(objectsNode);
			XmlNode objectsReflectionBrightnessNode = userSettingsDoc.CreateElement("ReflectionBrightness");
			objectsNode.AppendChild(objectsReflectionBrightnessNode);
			XmlNode objectsReflectionBrightnessValue = userSettingsDoc.CreateTextNode(serializeDouble(m_viewerObjectReflectionBrightness, 2));
			objectsReflectionBrightnessNode.AppendChild(objectsReflectionBrightnessValue);
			XmlNode objectsReflectionShiningFactorNode = userSettingsDoc.CreateElement("ReflectionShiningFactor");
			objectsNode.AppendChild(objectsReflectionShiningFactorNode);
			// The shining factor keeps at least one decimal, the brightness above at least two.
			XmlNode objectsReflectionShiningFactorValue = userSettingsDoc.CreateTextNode(serializeDouble(m_viewerObjectReflectionShiningFactor, 1));
			objectsReflectionShiningFactorNode.AppendChild(objectsReflectionShiningFactorValue);

			XmlNode ui3DColorNode = userSettingsDoc.CreateElement("Colors");
			ui3DNode.AppendChild(ui3DColorNode);

			XmlNode ui3DColorTopLeftNode = userSettingsDoc.CreateElement("TopLeft");
			ui3DColorNode.AppendChild(ui3DColorTopLeftNode);
			XmlNode ui3DColorTopLeftValue = userSettingsDoc.CreateTextNode(TConvert.ColorToString(m_viewerTopLeftColor));
			ui3DColorTopLeftNode.AppendChild(ui3DColorTopLeftValue);

			XmlNode ui3DColorTopRightNode = userSettingsDoc.CreateElement("TopRight");
			ui3DColorNode.AppendChild(ui3DColorTopRightNode);
			XmlNode ui3DColorTopRightValue = userSettingsDoc.CreateTextNode(TConvert.ColorToString(m_viewerTopRightColor));
			ui3DColorTopRightNode.AppendChild(ui3DColorTopRightValue);

			XmlNode ui3DColorBottomLeftNode = userSettingsDoc.CreateElement("BottomLeft");
			ui3DColorNode.AppendChild(ui3DColorBottomLeftNode);
			XmlNode ui3DColorBottomLeftValue = userSettingsDoc.CreateTextNode(TConvert.ColorToString(m_viewerBottomLeftColor));
			ui3DColorBottomLeftNode.AppendChild(ui3DColorBottomLeftValue);

			XmlNode ui3DColorBottomRightNode = userSettingsDoc.CreateElement("BottomRight");
			ui3DColorNode.AppendChild(ui3DColorBottomRightNode);
			XmlNode ui3DColorBottomRightValue = userSettingsDoc.CreateTextNode(TConvert.ColorToString(m_viewerBottomRightColor));
			ui3DColorBottomRightNode.AppendChild(ui3DColorBottomRightValue);

			XmlNode colorsViewObjectNode = userSettingsDoc.CreateElement("Object");
			ui3DColorNode.AppendChild(colorsViewObjectNode);
			XmlNode colorsViewObjectValue = userSettingsDoc.CreateTextNode(TConvert.ColorToString(m_viewerObjectColor));
			colorsViewObjectNode.AppendChild(colorsViewObjectValue);

			XmlNode colorsViewRescanNode = userSettingsDoc.CreateElement("Rescan");
			ui3DColorNode.AppendChild(colorsViewRescanNode);
			XmlNode colorsViewRescanValue = userSettingsDoc.CreateTextNode(TConvert.ColorToString(m_viewerRescanColor));
			colorsViewRescanNode.AppendChild(colorsViewRescanValue);

			XmlNode colorsViewShadowNode = userSettingsDoc.CreateElement("Shadow");
			ui3DColorNode.AppendChild(colorsViewShadowNode);
			XmlNode colorsViewShadowValue = userSettingsDoc.CreateTextNode(TConvert.ColorToString(m_viewerShadowColor));
			colorsViewShadowNode.AppendChild(colorsViewShadowValue);

			// UIFlags sits directly under UserInterface, not under Visualization, because
			// readUserInterfaceFlags searches the UserInterface node.
			XmlNode UIFlags = userSettingsDoc.CreateElement("UIFlags");
            uiSettingsNode.AppendChild(UIFlags);
			XmlNode perfHintNode = userSettingsDoc.CreateElement("CutPerformanceHintAlreadyShown");
            UIFlags.AppendChild(perfHintNode);
			XmlNode perfHintValue = userSettingsDoc.CreateTextNode(m_cutPerformanceHintAlreadyShown.ToString());
			perfHintNode.AppendChild(perfHintValue);
        }

        /// <summary>
        /// Always writes the new element name ShutterDelayInMicroseconds as a plain number, so a
        /// file that held "STANDARD" comes back as "0".
        /// </summary>
        private void writePeripheralsUserSettings(XmlDocument userSettingsDoc, XmlNode userSettingsNode)
		{
			if (userSettingsDoc == null || userSettingsNode == null)
				return;

			XmlNode peripheralsNode = userSettingsDoc.CreateElement("Peripherals");
			userSettingsNode.AppendChild(peripheralsNode);

			XmlNode cameraNode = userSettingsDoc.CreateElement("Camera");
			peripheralsNode.AppendChild(cameraNode);
			XmlNode cameraShutterDelayNode = userSettingsDoc.CreateElement("ShutterDelayInMicroseconds");
			cameraNode.AppendChild(cameraShutterDelayNode);
			XmlNode cameraShutterDelayValue = userSettingsDoc.CreateTextNode(m_cameraShutterDelayInMicroseconds.ToString());
			cameraShutterDelayNode.AppendChild(cameraShutterDelayValue);
        }

        /// <summary>
        /// Appends InteriorProjector. The logo element appears only for a custom logo, so on the
        /// next read its absence clears the custom logo and the default logo is used.
        /// </summary>
        private void writeProjectorSettings(XmlDocument userSettingsDoc, XmlNode userSettingsNode)
        {
            if (userSettingsDoc == null || userSettingsNode == null)
                return;

            XmlNode projectorNode = userSettingsDoc.CreateElement("InteriorProjector");
            userSettingsNode.AppendChild(projectorNode);

            // Logo
            if (m_customLogoForInteriorProjector != null)
            {
                XmlNode logoNode = userSettingsDoc.CreateElement("LogoForInteriorProjector");
                projectorNode.AppendChild(logoNode);
                // The logo path is written in expanded form rather than generalized like the
                // General folder paths; readFilePath expands macros again when reading.
                XmlNode logoValue = userSettingsDoc.CreateTextNode(m_customLogoForInteriorProjector.Path);
                logoNode.AppendChild(logoValue);
            }

            // Projector
            XmlNode interiorProjectorIlluminateTeethToKeepNode = userSettingsDoc.CreateElement("IlluminateTeethToKeep");
            projectorNode.AppendChild(interiorProjectorIlluminateTeethToKeepNode);
            XmlNode interiorProjectorIlluminateTeethToKeepValue = userSettingsDoc.CreateTextNode(m_illuminateTeethToKeep.ToString().ToLowerInvariant());
            interiorProjectorIlluminateTeethToKeepNode.AppendChild(interiorProjectorIlluminateTeethToKeepValue);

            XmlNode interiorProjectorIlluminateTeethToRemoveNode = userSettingsDoc.CreateElement("IlluminateTeethToRemove");
            projectorNode.AppendChild(interiorProjectorIlluminateTeethToRemoveNode);
            XmlNode interiorProjectorIlluminateTeethToRemoveValue = userSettingsDoc.CreateTextNode(m_illuminateTeethToRemove.ToString().ToLowerInvariant());
            interiorProjectorIlluminateTeethToRemoveNode.AppendChild(interiorProjectorIlluminateTeethToRemoveValue);

            XmlNode interiorProjectorTeethToKeepColorNode = userSettingsDoc.CreateElement("TeethToKeepColor");
            projectorNode.AppendChild(interiorProjectorTeethToKeepColorNode);
            XmlNode interiorProjectorTeethToKeepColorValue = userSettingsDoc.CreateTextNode(TConvert.ColorToString(m_teethToKeepColor));
            interiorProjectorTeethToKeepColorNode.AppendChild(interiorProjectorTeethToKeepColorValue);

            XmlNode interiorProjectorTeethToRemoveColorNode = userSettingsDoc.CreateElement("TeethToRemoveColor");
            projectorNode.AppendChild(interiorProjectorTeethToRemoveColorNode);
            XmlNode interiorProjectorTeethToRemoveColorValue = userSettingsDoc.CreateTextNode(TConvert.ColorToString(m_teethToRemoveColor));
            interiorProjectorTeethToRemoveColorNode.AppendChild(interiorProjectorTeethToRemoveColorValue);

            XmlNode interiorProjectorIlluminateTeethCircleRadiusNode = userSettingsDoc.CreateElement("IlluminateTeethCircleRadius");
            projectorNode.AppendChild(interiorProjectorIlluminateTeethCircleRadiusNode);
            XmlNode interiorProjectorIlluminateTeethCircleRadiusValue = userSettingsDoc.CreateTextNode(serializeDouble(m_illuminateTeethCircleRadius, 2));
            interiorProjectorIlluminateTeethCircleRadiusNode.AppendChild(interiorProjectorIlluminateTeethCircleRadiusValue);

            XmlNode showLogoNode = userSettingsDoc.CreateElement("ShowLogo");
            projectorNode.AppendChild(showLogoNode);
            XmlNode showLogoValue = userSettingsDoc.CreateTextNode(m_showLogoWithInteriorProjector.ToString().ToLowerInvariant());
            showLogoNode.AppendChild(showLogoValue);

            // GUI for Projector
            XmlNode projectAnimationDuringMeshingNode = userSettingsDoc.CreateElement("ProjectAnimationDuringMeshing");
            projectorNode.AppendChild(projectAnimationDuringMeshingNode);
            XmlNode projectAnimationDuringMeshingValue = userSettingsDoc.CreateTextNode(m_projectAnimationDuringMeshing.ToString().ToLowerInvariant());
            projectAnimationDuringMeshingNode.AppendChild(projectAnimationDuringMeshingValue);

            XmlNode projectedButtonAlignmentNode = userSettingsDoc.CreateElement("ProjectedButtonAlignment");
            projectorNode.AppendChild(projectedButtonAlignmentNode);
            // Stored by enum name, for example "Right", for readButtonAlignmentSetting.
            XmlNode projectedButtonAlignmentValue = userSettingsDoc.CreateTextNode(m_projectedButtonAlignment.ToString("G"));
            projectedButtonAlignmentNode.AppendChild(projectedButtonAlignmentValue);
        }


        /// <summary>
        /// Returns null for a missing element or one that is blank after trimming. Otherwise it
        /// expands macros and builds a FilePath; a failure is logged and rethrown as a new
        /// exception naming the nodes, which ends the file read.
        /// </summary>
        private BelvoVex.FilePath readFilePath(XmlNode parentNode, string pathNodeName)
        {
            XmlNode pathNode = SO_XML.SearchChildren(parentNode, pathNodeName);
            string pathText = pathNode?.InnerText.Trim();
            if (string.IsNullOrEmpty(pathText))
                return null;

            try
            {
                return new BelvoVex.FilePath(BelvoVex.MacroAssistant.ExpandPathText(pathText));
            }
            catch (Exception exc)
            {
                log.Error("Failed to read the FilePath given in " + parentNode + "/" + pathNodeName);
                throw new Exception("Failed to read the FilePath given in " + parentNode + "/" + pathNodeName + " Exception: " + exc);
            }
        }

        /// <summary>
        /// Turns one path element into a FolderPath. A missing element gives null and leaves
        /// bUpdatedPath untouched; blank text throws when isMandatory and otherwise gives null.
        /// Otherwise macros are expanded, and text that does not form a FolderPath is treated as
        /// relative and appended to the folder of m_PathToCurrentUserSettingsFile. That is why this
        /// method must only run inside readUserSettingsFile.
        /// </summary>
        private BelvoVex.FolderPath readFolderPathValue(XmlNode parentNode, string pathNodeName, bool isMandatory, bool createIfNonExistent, ref bool bUpdatedPath)
        {
            XmlNode node = SO_XML.SearchChildren(parentNode, pathNodeName);
            if (node == null)
                return null;

            log.Debug("Settings::readFolderPathValue() parent node: [{0}] path node: [{1}]", parentNode.Name, pathNodeName);

            String pathText = node.InnerText;
            if (pathText == null || pathText.Trim().Length < 1)
            {
                if (isMandatory)
                {
                    log.Error("ERROR: no path configured at node. But this path is mandatory.");
                    throw new Exception(String.Format(s_resources.NoPathTextUnderNode, pathNodeName, s_resources.UnderTheNode, s_resources.InTheDocument));
                }

                log.Debug("No path configured at node. This is an optional path, so we just return here.");
                return null;
            }

            log.Debug("A path is configured: [{0}]", pathText);

            string expandedPathText = BelvoVex.MacroAssistant.ExpandPathText(pathText.Trim());

            log.Debug("Expanding path text [{0}] to [{1}]", pathText, expandedPathText);

            BelvoVex.FolderPath path;

            try
            {
                log.Debug("Making a FolderPath from [{0}] ...", expandedPathText);
                path = new BelvoVex.FolderPath(expandedPathText);
                log.Debug("... succeeded.");
            }
            // If we cannot construct the FolderPath the expanded path text may be relative.
            catch (Exception exc)
            {
                log.Warn(exc, "Exception while creating a FolderPath. Could be a relative path, so trying that.");
                try
                {
                    BelvoVex.RelativeFolderPath relativePath = new BelvoVex.RelativeFolderPath(expandedPathText);
                    log.Debug("Created relative folder: [{0}]", relativePath.Path);
                    log.Debug("Concatenating it with current user settings file path: [{0}]", m_PathToCurrentUserSettingsFile.Directory.Path);
                    path = new BelvoVex.FolderPath(m_PathToCurrentUserSettingsFile.Directory.Path + relativePath.Path);
                    log.Debug("Outcome is: [{0}]", path.Path);
                }
                // If that also fails, and the path is mandatory, we screwed up.
                catch (Exception exc2)
                {
                    if (isMandatory)
                    {
                        log.Error(exc2, "Exception occured while constructing a relative path. This is mandatory, so we return with a new exception.");
                        // Only mandatory paths fail here; the thrown message wraps the first
                        // exception, from the absolute attempt.
                        throw new Exception(s_resources.SettingsPropertyPathNotInterpretable, exc);
                    }

                    log.Debug("Exception occured while constructing a relative path. But as this is optional we just return.");
                    return null;
                }
            }

            log.Debug("pathText was: [{0}]", pathText);
            log.Debug("ExpandPathText of path text was: [{0}]", BelvoVex.MacroAssistant.ExpandPathText(pathText, BelvoVex.MacroAssistant.GetExpansionOnlyMacros()));
            log.Debug("Final path (after expansion/construction) is: [{0}]", path.Path);
            log.Debug("GeneralizePathText from above: [{0}]", BelvoVex.MacroAssistant.GeneralizePathText(path.Path));

            log.Debug("If GeneralizePathText != ExpandPathText => path updated");
            // True when the final path, converted back to macro form, differs from the stored text
            // expanded with expansion-only macros, that is, when a save would write different
            // text. Callers OR it into their change flag.
            bUpdatedPath = !BelvoVex.MacroAssistant.GeneralizePathText(path.Path).Equals(BelvoVex.MacroAssistant.ExpandPathText(pathText, BelvoVex.MacroAssistant.GetExpansionOnlyMacros()));

            if (bUpdatedPath)
                log.Debug("Path has been updated.");
            else
                log.Debug("Path has NOT been updated.");

            // With createIfNonExistent, the nearest existing ancestor is looked up first. If none
            // exists, creation is tried at once and a failure throws a localized error; otherwise
            // creation waits until the write-access check below has passed.
            if (createIfNonExistent)
            {
                bool bFolderExists = path.FolderExists();

                BelvoVex.FolderPath parentFolder = null;

                if (!bFolderExists)
                {
                    log.Debug("Path does not exist. Looking for existing parent path.");

                    for (parentFolder = path.Parent; parentFolder != null; parentFolder = parentFolder.Parent)
                    {
                        if (parentFolder.FolderExists())
                        {
                            log.Debug("Existing parent path is: [{0}]", parentFolder.Path);
                            break;
                        }
                    }

                    if (parentFolder == null)
                    {
                        try
                        {
                            log.Debug("Could not determine an existing parent. Trying to create directory [{0}]", path.Path);
                            BelvoVex.SO_Folder.CreateDirectory(path);
                        }
                        catch (Exception exc)
                        {
                            log.Debug("Exception while creating directory [{0}]. Returning with exception.", path.Path);

                            string text = String.Format(s_resources.NeitherFolderNorParentForPropertyExist, pathNodeName.Trim(), path.Path);
                            throw new Exception(String.Format("{0}  {1}", text, exc.Message), exc);
                        }
                    }
                }

                if (!SO_App.IsRunningAsAdministrator)
                {
                    // For a user who is not an administrator, an existing folder is checked
                    // directly and a missing one through its existing ancestor. If that check
                    // fails, TestWritePermission on the path decides, and its failure throws an
                    // error saying the path needs administrative rights.
                    if ((bFolderExists && SO_System.DoesCurrentUserHaveWriteAccess(path, false) == false) ||
                                    (bFolderExists ? false : SO_System.DoesCurrentUserHaveWriteAccess(parentFolder, true) != true))
                    {
                        try
                        {
                            SO_System.TestWritePermission(path);
                        }
                        catch (Exception)
                        {
                            throw new Exception(String.Format(s_resources.PropertyPathRequiresAdministrativeRights, pathNodeName.Trim(), pathText));
                        }
                    }
                }

                if (!bFolderExists)
                {
                    log.Debug("Finally - creating directory [{0}]", path.Path);
                    // Creates the folder in the case where an existing ancestor was found and the
                    // access check passed.
                    BelvoVex.SO_Folder.CreateDirectory(path);
                }
            }

            return path;
        }

        /// <summary>
        /// Null stays null. A path that starts with the target file's folder text is stored as the
        /// remainder: with the folder text C:\Data\, the path C:\Data\Devices\ becomes Devices\,
        /// which readFolderPathValue appends back to the settings file's folder. Any other path is
        /// converted to macro form by GeneralizePathText.
        /// </summary>
        private string generalizeFolderPath(BelvoVex.FolderPath pathToGeneralize, BelvoVex.FilePath pathToTarget)
        {
            if (pathToGeneralize == null)
                return null;

            string fullPath = pathToGeneralize.Path;

            // Paths below the folder of the target file are stored relative to it:
            if (fullPath.StartsWith(pathToTarget.Directory.Path))
                return fullPath.Substring(pathToTarget.Directory.Path.Length);

            return BelvoVex.MacroAssistant.GeneralizePathText(fullPath);
        }

        /// <summary>
        /// Serializes a double as text in the internal document culture
        /// </summary>
        private string serializeDouble(double valueToSerialize)
        {
            // Two decimals are the minimum used when no precision is given.
            return serializeDouble(valueToSerialize, 2);
        }

        /// <summary>
        /// Serializes a double as text in the internal document culture
        /// </summary>
        /// <param name="valueToSerialize">The value to be serialized</param>
        /// <param name="minDecimalPlaces">The minimum precision required for outcome</param>
        private string serializeDouble(double valueToSerialize, uint minDecimalPlaces)
        {
            // Builds a custom format with minDecimalPlaces zeros followed by '#' up to eight
            // decimals in total. For minDecimalPlaces 2 the format is "0.00######", so 1.5 becomes
            // "1.50" and 0.123456789 becomes "0.12345679". A minimum above eight adds no optional
            // digits.
            string outputFormat = "0.";
            // Provide zeros for the minimum precision
            for (uint pos = 1; pos <= minDecimalPlaces; pos++)
            {
                outputFormat += "0";
            }
            // Soft cut digits after this:
            for (uint soft = 8; soft > minDecimalPlaces; soft--)
            {
                outputFormat += "#";
            }
            return valueToSerialize.ToString(outputFormat, ourInternalDocumentNumericalCulture);
        }

        /// <summary>
        /// Writes all user settings to the given file.
        /// </summary>
        private void saveToDisk(BelvoVex.FilePath pathToTarget)
        {
            if (pathToTarget == null)
                return;

            // Create xml document:
            XmlDocument doc = new XmlDocument();
            XmlDeclaration decl = doc.CreateXmlDeclaration("1.0", "UTF-8", null);

            // The document is built in memory from the fields alone, in the same section order
            // that readUserSettings reads, and is not merged with the old file. Elements the
            // writers do not produce are therefore gone after a save.
            XmlNode rootNode = doc.CreateElement("Activity");
            XmlNode userSettingsNode = rootNode.AppendChild( doc.CreateElement( "UserSettings" ) );
            this.writeGeneralUserSettings(doc, userSettingsNode, pathToTarget);
            this.writeScanningUserSettings(doc, userSettingsNode);
            this.writeProcessingUserSettings(doc, userSettingsNode);
            this.writeUserInterfaceUserSettings(doc, userSettingsNode);
            this.writePeripheralsUserSettings(doc, userSettingsNode);
            writeProjectorSettings(doc, userSettingsNode);

            doc.AppendChild(rootNode);

            // The root is appended first and the declaration is then inserted before it, so the
            // declaration becomes the document's first node.
            doc.InsertBefore(decl, doc.DocumentElement);

            // Force one process accessing at once...
            System.Threading.Mutex mutex = new System.Threading.Mutex(false, "7B05F020-FC5D-48B3-BE69-3720ABF0FD9F");
            try
            {
                // Uses the same mutex name as readUserSettingsFile, so reads and saves exclude
                // each other; an abandoned mutex is still acquired.
                mutex.WaitOne();
            }
            catch (System.Threading.AbandonedMutexException) { }

            try
            {
                // Written beside and put in place in one step: under Mono the named mutex is the process's
                // own, and a program started meanwhile (Processing3dApp) reads the old file or the new one.
                string written = pathToTarget.Path + "." + Process.GetCurrentProcess().Id;
                doc.Save( written );
                // File.Replace needs an existing destination, so a first save moves the temporary
                // file into place instead. The process id suffix, as in UserSettings.xml.4242,
                // keeps the temporary files of different processes apart.
                if (File.Exists(pathToTarget.Path))
                    File.Replace(written, pathToTarget.Path, null);
                else
                    File.Move(written, pathToTarget.Path);
            }
            catch (Exception exc)
            {
                throw exc;
            }
            finally
            {
                // Released even when saving fails, so a failed save does not block later reads.
                mutex.ReleaseMutex();
            }
        }
        #endregion

        /// <summary>
        /// Mutable axis mapping with public fields; by default it is inactive, with X, Y and Z
        /// mapped to themselves. readCustomMeshTransformationSetting fills the fields, and
        /// writeScanningUserSettings stores the axes as enum names.
        /// </summary>
        public class OutputTransformation
        {
            /// <summary>
            /// Stored by name in the file; from() parses those names back ignoring case.
            /// </summary>
            [Serializable]
            public enum MappedAxis
            {
                X = 0,
                NegativeX = 1,
                Y = 2,
                NegativeY = 3,
                Z = 4,
                NegativeZ = 5,
            }

            public bool isActive;
            public MappedAxis xAs;
            public MappedAxis yAs;
            public MappedAxis zAs;

            public OutputTransformation()
            {
                xAs = MappedAxis.X;
                yAs = MappedAxis.Y;
                zAs = MappedAxis.Z;
                isActive = false;
            }

            /// <summary>
            /// Checks only the three axes; isActive is not considered.
            /// </summary>
            public static bool isDefaultAxisMapping(OutputTransformation t)
            {
                return t.xAs == MappedAxis.X && t.yAs == MappedAxis.Y && t.zAs == MappedAxis.Z;
            }

            public static bool isDefaultAxisMapping(MappedAxis x, MappedAxis y, MappedAxis z)
            {
                return x == MappedAxis.X && y == MappedAxis.Y && z == MappedAxis.Z;
            }

            /// <summary>
            /// Ignores letter case and also accepts numeric text, so "1" gives NegativeX. Unknown
            /// text such as "W" throws, and readCustomMeshTransformationSetting catches that and
            /// falls back to the default mapping.
            /// </summary>
            public static MappedAxis from(string s)
            {
                return (MappedAxis)Enum.Parse(typeof(MappedAxis), s, true);
            }
        }

        /// <summary>
        /// Starts at 1, so the integer stored in the file is the factor itself; the reader clamps
        /// file values into 1..8.
        /// </summary>
        public enum PointSkippingFactor
        {
            None = 1,
            EverySecond = 2,
            EveryThird = 3,
            EveryFourth = 4,
        }

        /// <summary>
        /// Stored by name and parsed back ignoring case, with Left as the fallback for missing or
        /// unknown text.
        /// </summary>
        public enum ProjectedButtonAlignment
        {
            Left = 0,
            Right = 1,
        }
   }
}
