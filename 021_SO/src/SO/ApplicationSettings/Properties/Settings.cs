/*
 * Holds the user-scoped settings as typed properties over one shared ApplicationSettingsBase
 * instance. Every property reads and writes by its own name through the base indexer. The indexer
 * returns the stored user value or, when there is none, the DefaultSettingValue text converted to
 * the property type. Custom converters are registered in the constructor, before s_default is
 * handed out. Three properties, FileCachePath, ProjectRepositoryExtendedPath and OEM, compute a
 * value elsewhere instead of relying on a default attribute.
 */
using System.Configuration;
using System.Drawing;
using System.Globalization;
using System.IO;
using SO.ApplicationSettings.Converters;
using SO.ApplicationSettings.Enumerations;
using SO.ApplicationSettings.Records;
using Configuration = SO.ApplicationSettings.Tools.Configuration;

namespace SO.ApplicationSettings.Properties
{
    /// <summary>
    /// The user's application settings. Each value is kept in the user.config file of the
    /// program (see <see cref="UserConfigFile"/>); <see cref="ApplicationSettingsBase.Save"/>
    /// writes the changed ones back.
    /// </summary>
    public sealed class Settings : ApplicationSettingsBase
    {
        /// <summary>
        /// Default always returns this one instance, whose indexer access Synchronized makes
        /// synchronized across threads; a separately constructed Settings keeps its own copy of the
        /// values and runs the registration again.
        /// </summary>
        private static readonly Settings s_default = (Settings)Synchronized(new Settings());

        public static Settings Default => s_default;

        /// <summary>
        /// Registration runs while s_default is being built, so it is done before any property of
        /// Default can be read.
        /// </summary>
        public Settings()
        {
            // The folder, file and mesh transformation settings are stored as text through these converters.
            DirectoryInfoConverter.Register();
            FileInfoConverter.Register();
            MeshTransformationConverter.Register();
        }

        /// <summary>
        /// Not a setting: with no setting attribute it is never stored, and each read asks
        /// Configuration for the file again.
        /// </summary>
        public FileInfo UserConfigFile => Configuration.GetUserConfigFile();

        /// <summary>
        /// Each setter stores through the base indexer, which raises SettingChanging, where a
        /// handler can cancel the change, and then PropertyChanged. The default text "Normal" is
        /// parsed by member name into ScanQualityTypes, the enum whose value
        /// ScannerControl.StartScan turns into a skip value.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("Normal")]
        public ScanQualityTypes BiteScanQualityType
        {
            get { return (ScanQualityTypes)this[nameof(BiteScanQualityType)]; }
            set { this[nameof(BiteScanQualityType)] = value; }
        }

        /// <summary>
        /// Without DefaultSettingValue there is no text to convert, so the getter yields only what
        /// was stored under this name.
        /// </summary>
        [UserScopedSetting]
        public string BrowseButtonTemplate
        {
            get { return (string)this[nameof(BrowseButtonTemplate)]; }
            set { this[nameof(BrowseButtonTemplate)] = value; }
        }

        /// <summary>
        /// Enum defaults such as "HighResolution" must name a member of the property's enum for the
        /// conversion to succeed.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("HighResolution")]
        public CameraBinningTypes CameraBinningType
        {
            get { return (CameraBinningTypes)this[nameof(CameraBinningType)]; }
            set { this[nameof(CameraBinningType)] = value; }
        }

        /// <summary>
        /// SerializeAs String writes the value as text, which for FileInfo goes through the
        /// converter registered in the constructor; no default text is given.
        /// </summary>
        [UserScopedSetting]
        [SettingsSerializeAs(SettingsSerializeAs.String)]
        public FileInfo CustomInteriorProjectorLogoPath
        {
            get { return (FileInfo)this[nameof(CustomInteriorProjectorLogoPath)]; }
            set { this[nameof(CustomInteriorProjectorLogoPath)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("AllAvailable")]
        public DefaultCameraScanTypes DefaultCameraScanType
        {
            get { return (DefaultCameraScanTypes)this[nameof(DefaultCameraScanType)]; }
            set { this[nameof(DefaultCameraScanType)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("FullImpression")]
        public DefaultFullImpressionScanTypes DefaultFullImpressionScanType
        {
            get { return (DefaultFullImpressionScanTypes)this[nameof(DefaultFullImpressionScanType)]; }
            set { this[nameof(DefaultFullImpressionScanType)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("TwoJawsInOcclusion")]
        public DefaultPlasterModelScanTypes DefaultPlasterModelScanType
        {
            get { return (DefaultPlasterModelScanTypes)this[nameof(DefaultPlasterModelScanType)]; }
            set { this[nameof(DefaultPlasterModelScanType)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("EveryTooth")]
        public DefaultPresentationTypes DefaultPresentationType
        {
            get { return (DefaultPresentationTypes)this[nameof(DefaultPresentationType)]; }
            set { this[nameof(DefaultPresentationType)] = value; }
        }

        /// <summary>
        /// The key in user.config is nameof(DefaultProjectType), not the enum name; renaming a
        /// property changes its key, so a value stored under the old name is no longer read.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("PatientBased")]
        public DentalJobTypes DefaultProjectType
        {
            get { return (DentalJobTypes)this[nameof(DefaultProjectType)]; }
            set { this[nameof(DefaultProjectType)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("FDI")]
        public DentalNotationTypes DentalNotationType
        {
            get { return (DentalNotationTypes)this[nameof(DentalNotationType)]; }
            set { this[nameof(DentalNotationType)] = value; }
        }

        /// <summary>
        /// Boolean defaults are the texts "True" and "False", which are parsed into bool; the cast
        /// in each getter unboxes the result.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool EnableAutoHideToolbar
        {
            get { return (bool)this[nameof(EnableAutoHideToolbar)]; }
            set { this[nameof(EnableAutoHideToolbar)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool EnableClipPlane
        {
            get { return (bool)this[nameof(EnableClipPlane)]; }
            set { this[nameof(EnableClipPlane)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool EnableCreateRegisteredVestibularMesh
        {
            get { return (bool)this[nameof(EnableCreateRegisteredVestibularMesh)]; }
            set { this[nameof(EnableCreateRegisteredVestibularMesh)] = value; }
        }

        /// <summary>
        /// One of the boolean settings that starts as true rather than false.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool EnableCutOutMultiDieAdapter
        {
            get { return (bool)this[nameof(EnableCutOutMultiDieAdapter)]; }
            set { this[nameof(EnableCutOutMultiDieAdapter)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool EnableCuttingIndividualMeasurements
        {
            get { return (bool)this[nameof(EnableCuttingIndividualMeasurements)]; }
            set { this[nameof(EnableCuttingIndividualMeasurements)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool EnableDeletePcmWhenProjectFinished
        {
            get { return (bool)this[nameof(EnableDeletePcmWhenProjectFinished)]; }
            set { this[nameof(EnableDeletePcmWhenProjectFinished)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool EnableFileCache
        {
            get { return (bool)this[nameof(EnableFileCache)]; }
            set { this[nameof(EnableFileCache)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool EnableIlluminateTeethToKeep
        {
            get { return (bool)this[nameof(EnableIlluminateTeethToKeep)]; }
            set { this[nameof(EnableIlluminateTeethToKeep)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool EnableIlluminateTeethToRemove
        {
            get { return (bool)this[nameof(EnableIlluminateTeethToRemove)]; }
            set { this[nameof(EnableIlluminateTeethToRemove)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool EnableInteriorProjectorLogo
        {
            get { return (bool)this[nameof(EnableInteriorProjectorLogo)]; }
            set { this[nameof(EnableInteriorProjectorLogo)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool EnableMatchAllLayersAtOnce
        {
            get { return (bool)this[nameof(EnableMatchAllLayersAtOnce)]; }
            set { this[nameof(EnableMatchAllLayersAtOnce)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool EnableMatchingDuringScanning
        {
            get { return (bool)this[nameof(EnableMatchingDuringScanning)]; }
            set { this[nameof(EnableMatchingDuringScanning)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool EnableMeshingAnimation
        {
            get { return (bool)this[nameof(EnableMeshingAnimation)]; }
            set { this[nameof(EnableMeshingAnimation)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool EnableNameInProjectPath
        {
            get { return (bool)this[nameof(EnableNameInProjectPath)]; }
            set { this[nameof(EnableNameInProjectPath)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool EnablePencilScanMode
        {
            get { return (bool)this[nameof(EnablePencilScanMode)]; }
            set { this[nameof(EnablePencilScanMode)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool EnableReduceDetailsRotating
        {
            get { return (bool)this[nameof(EnableReduceDetailsRotating)]; }
            set { this[nameof(EnableReduceDetailsRotating)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool EnableScanAestheticPlateFirst
        {
            get { return (bool)this[nameof(EnableScanAestheticPlateFirst)]; }
            set { this[nameof(EnableScanAestheticPlateFirst)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool EnableScanColorTexture
        {
            get { return (bool)this[nameof(EnableScanColorTexture)]; }
            set { this[nameof(EnableScanColorTexture)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool EnableScanTexture
        {
            get { return (bool)this[nameof(EnableScanTexture)]; }
            set { this[nameof(EnableScanTexture)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool EnableScanWaxUpFirst
        {
            get { return (bool)this[nameof(EnableScanWaxUpFirst)]; }
            set { this[nameof(EnableScanWaxUpFirst)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool EnableShadowRenderingRescanMode
        {
            get { return (bool)this[nameof(EnableShadowRenderingRescanMode)]; }
            set { this[nameof(EnableShadowRenderingRescanMode)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool EnableShowMeasurementHighRes
        {
            get { return (bool)this[nameof(EnableShowMeasurementHighRes)]; }
            set { this[nameof(EnableShowMeasurementHighRes)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool EnableShowToothNumbers
        {
            get { return (bool)this[nameof(EnableShowToothNumbers)]; }
            set { this[nameof(EnableShowToothNumbers)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool EnableStandby
        {
            get { return (bool)this[nameof(EnableStandby)]; }
            set { this[nameof(EnableStandby)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool EnableToothPresentationPosition
        {
            get { return (bool)this[nameof(EnableToothPresentationPosition)]; }
            set { this[nameof(EnableToothPresentationPosition)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool EnableVerificationAfterScan
        {
            get { return (bool)this[nameof(EnableVerificationAfterScan)]; }
            set { this[nameof(EnableVerificationAfterScan)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool EnableViewerIgdMouseRotationMode
        {
            get { return (bool)this[nameof(EnableViewerIgdMouseRotationMode)]; }
            set { this[nameof(EnableViewerIgdMouseRotationMode)] = value; }
        }

        /// <summary>
        /// The fallback is evaluated on every read and is not written through the indexer. Each
        /// read without a stored folder builds a new DirectoryInfo, and only an assigned folder is
        /// kept.
        /// </summary>
        [UserScopedSetting]
        [SettingsSerializeAs(SettingsSerializeAs.String)]
        public DirectoryInfo FileCachePath
        {
            // Until the user picks a cache folder, it is the file cache of the user settings.
            get { return (DirectoryInfo)this[nameof(FileCachePath)] ?? new DirectoryInfo(global::Tools.Settings.PathToFileCache.Path); }
            set { this[nameof(FileCachePath)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("High")]
        public ScanQualityTypes GingivaScanQualityType
        {
            get { return (ScanQualityTypes)this[nameof(GingivaScanQualityType)]; }
            set { this[nameof(GingivaScanQualityType)] = value; }
        }

        /// <summary>
        /// The text "1.75" becomes the double 1.75; no unit or range check is applied here.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("1.75")]
        public double IlluminateTeethCircleRadius
        {
            get { return (double)this[nameof(IlluminateTeethCircleRadius)]; }
            set { this[nameof(IlluminateTeethCircleRadius)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("High")]
        public ScanQualityTypes ImpressionScanQualityType
        {
            get { return (ScanQualityTypes)this[nameof(ImpressionScanQualityType)]; }
            set { this[nameof(ImpressionScanQualityType)] = value; }
        }

        /// <summary>
        /// The culture name "en-US" is turned into a CultureInfo by its type converter.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("en-US")]
        public CultureInfo Language
        {
            get { return (CultureInfo)this[nameof(Language)]; }
            set { this[nameof(Language)] = value; }
        }

        /// <summary>
        /// Unlike FileCachePath and ProjectRepositoryExtendedPath it has no fallback, so a reader
        /// gets only what was stored.
        /// </summary>
        [UserScopedSetting]
        [SettingsSerializeAs(SettingsSerializeAs.String)]
        public DirectoryInfo LastProjectPath
        {
            get { return (DirectoryInfo)this[nameof(LastProjectPath)]; }
            set { this[nameof(LastProjectPath)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("High")]
        public ScanQualityTypes MarkerScanQualityType
        {
            get { return (ScanQualityTypes)this[nameof(MarkerScanQualityType)]; }
            set { this[nameof(MarkerScanQualityType)] = value; }
        }

        /// <summary>
        /// The comma-separated default "XYZ,False,False,False" is turned into a MeshTransformation
        /// by the converter registered in the constructor.
        /// </summary>
        [UserScopedSetting]
        [SettingsSerializeAs(SettingsSerializeAs.String)]
        [DefaultSettingValue("XYZ,False,False,False")]
        public MeshTransformation MeshTransformation
        {
            get { return (MeshTransformation)this[nameof(MeshTransformation)]; }
            set { this[nameof(MeshTransformation)] = value; }
        }

        [UserScopedSetting]
        public OemTypes OEM
        {
            // No stored value: the edition follows CompanyMode in Resources\SystemSettings.xml.
            get { return this[nameof(OEM)] is OemTypes oem ? oem : Configuration.GetOEM(); }
            set { this[nameof(OEM)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("Normal")]
        public ScanQualityTypes OpposingJawScanQualityType
        {
            get { return (ScanQualityTypes)this[nameof(OpposingJawScanQualityType)]; }
            set { this[nameof(OpposingJawScanQualityType)] = value; }
        }

        /// <summary>
        /// "PLY" is parsed by member name into OutputFormatTypes.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("PLY")]
        public OutputFormatTypes OutputFormatType
        {
            get { return (OutputFormatTypes)this[nameof(OutputFormatType)]; }
            set { this[nameof(OutputFormatType)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("Standard")]
        public PlasterTypes PlasterType
        {
            get { return (PlasterTypes)this[nameof(PlasterType)]; }
            set { this[nameof(PlasterType)] = value; }
        }

        /// <summary>
        /// As with FileCachePath, the fallback is built again on each read, and only an assigned
        /// folder is kept.
        /// </summary>
        [UserScopedSetting]
        [SettingsSerializeAs(SettingsSerializeAs.String)]
        public DirectoryInfo ProjectRepositoryExtendedPath
        {
            // Until the user picks a work folder, it is the project repository of the user settings.
            get { return (DirectoryInfo)this[nameof(ProjectRepositoryExtendedPath)] ?? new DirectoryInfo(global::Tools.Settings.PathToProjectRepository.Path); }
            set { this[nameof(ProjectRepositoryExtendedPath)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("Left")]
        public ProjectedButtonAlignmentTypes ProjectedButtonAlignmentType
        {
            get { return (ProjectedButtonAlignmentTypes)this[nameof(ProjectedButtonAlignmentType)]; }
            set { this[nameof(ProjectedButtonAlignmentType)] = value; }
        }

        /// <summary>
        /// Like BrowseButtonTemplate, it has no default text.
        /// </summary>
        [UserScopedSetting]
        public string SettingsDialogButtonCancel
        {
            get { return (string)this[nameof(SettingsDialogButtonCancel)]; }
            set { this[nameof(SettingsDialogButtonCancel)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("High")]
        public ScanQualityTypes SituScanQualityType
        {
            get { return (ScanQualityTypes)this[nameof(SituScanQualityType)]; }
            set { this[nameof(SituScanQualityType)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("High")]
        public ScanQualityTypes StandardScanQualityType
        {
            get { return (ScanQualityTypes)this[nameof(StandardScanQualityType)]; }
            set { this[nameof(StandardScanQualityType)] = value; }
        }

        /// <summary>
        /// Named-color defaults such as "Green" and "Red" are read by the Color converter as known
        /// colors.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("Green")]
        public Color TeethToKeepColor
        {
            get { return (Color)this[nameof(TeethToKeepColor)]; }
            set { this[nameof(TeethToKeepColor)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("Red")]
        public Color TeethToRemoveColor
        {
            get { return (Color)this[nameof(TeethToRemoveColor)]; }
            set { this[nameof(TeethToRemoveColor)] = value; }
        }

        /// <summary>
        /// "Default" is the name of a ThemeTypes member, not a request for any fallback.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("Default")]
        public ThemeTypes ThemeType
        {
            get { return (ThemeTypes)this[nameof(ThemeType)]; }
            set { this[nameof(ThemeType)] = value; }
        }

        /// <summary>
        /// The text "5" becomes the ushort 5; as a ushort the value can only lie between 0 and
        /// 65535.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("5")]
        public ushort TimerArticulatorScan
        {
            get { return (ushort)this[nameof(TimerArticulatorScan)]; }
            set { this[nameof(TimerArticulatorScan)] = value; }
        }

        /// <summary>
        /// Written as text through the registered FileInfo converter, with no default text.
        /// </summary>
        [UserScopedSetting]
        [SettingsSerializeAs(SettingsSerializeAs.String)]
        public FileInfo TouchscreenBackgroundImagePath
        {
            get { return (FileInfo)this[nameof(TouchscreenBackgroundImagePath)]; }
            set { this[nameof(TouchscreenBackgroundImagePath)] = value; }
        }

        [UserScopedSetting]
        [SettingsSerializeAs(SettingsSerializeAs.String)]
        public FileInfo TouchscreenLogoPath
        {
            get { return (FileInfo)this[nameof(TouchscreenLogoPath)]; }
            set { this[nameof(TouchscreenLogoPath)] = value; }
        }

        /// <summary>
        /// DisplayableMesh and the point cloud's measurements read this color each time they import
        /// into the viewer. A change shows on the next import, not on objects already displayed.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("White")]
        public Color ViewerObjectColor
        {
            get { return (Color)this[nameof(ViewerObjectColor)]; }
            set { this[nameof(ViewerObjectColor)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public double ViewerObjectReflectionBrightness
        {
            get { return (double)this[nameof(ViewerObjectReflectionBrightness)]; }
            set { this[nameof(ViewerObjectReflectionBrightness)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public double ViewerObjectReflectionShiningFactor
        {
            get { return (double)this[nameof(ViewerObjectReflectionShiningFactor)]; }
            set { this[nameof(ViewerObjectReflectionShiningFactor)] = value; }
        }

        /// <summary>
        /// The color converter reads "224, 224, 224" as red, green and blue components of 224 each;
        /// measurements flagged as rescan are imported in it.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("224, 224, 224")]
        public Color ViewerRescanColor
        {
            get { return (Color)this[nameof(ViewerRescanColor)]; }
            set { this[nameof(ViewerRescanColor)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("White")]
        public Color ViewerSegmentationColor
        {
            get { return (Color)this[nameof(ViewerSegmentationColor)]; }
            set { this[nameof(ViewerSegmentationColor)] = value; }
        }

        /// <summary>
        /// Read the same way: red 0, green 0, blue 102.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("0, 0, 102")]
        public Color ViewerShadowColor
        {
            get { return (Color)this[nameof(ViewerShadowColor)]; }
            set { this[nameof(ViewerShadowColor)] = value; }
        }

        /// <summary>
        /// Like the other scan quality settings, "High" must name a ScanQualityTypes member.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("High")]
        public ScanQualityTypes WaxupScanQualityType
        {
            get { return (ScanQualityTypes)this[nameof(WaxupScanQualityType)]; }
            set { this[nameof(WaxupScanQualityType)] = value; }
        }
    }
}
