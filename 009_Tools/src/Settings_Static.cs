/*
 * Holds the process-wide Settings singleton and its static entry points. getInstance builds the
 * single instance on first use, and the static properties read or write its fields through it. The
 * constructor picks the reseller and resource OEM from sCompanyMode, layers user settings from
 * several XML files so that each later file overwrites the values it contains, and writes the
 * merged result back to the per-user file. Static helpers map reseller names to and from company
 * mode strings, and presentation types to and from the stored presentation text. Other helpers
 * choose camera binning and texture scan modes from settings and the current device. Code reached
 * from the constructor must not call getInstance, which throws while initialization runs.
 */
using System;
using System.Linq;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Xml;
using System.Xml.Schema;
using System.Windows.Forms;
using BelvoVex;
using SO_Text;
using SO_Reflection;
using SO.ScannerInfo;

namespace Tools {
	public partial class Settings : ActivityRegKey
    {
		/// <summary>
		/// The single instance. It stays null until the first getInstance call has finished
		/// constructing it.
		/// </summary>
		private static Settings m_Settings = null;
		/// <summary>
		/// True only while getInstance runs the constructor. During that time getInstance throws
		/// instead of starting a second construction.
		/// </summary>
		private static bool m_initializing = false;

		/// <summary>
		/// Set by readUserSettingsFile to the file being read and cleared afterwards.
		/// readFolderPathValue appends relative folder texts to this file's directory, so it is
		/// only valid during a read.
		/// </summary>
		private BelvoVex.FilePath m_PathToCurrentUserSettingsFile = null;
		/// <summary>
		/// Mirrors the bComplete argument of readUserSettingsFile during a read.
		/// readGeneralUserSettings passes it as isMandatory for the device characteristics and
		/// project repository paths, so an empty path text throws only in a complete read.
		/// </summary>
		private bool m_bSettingsComplete = true;

		/// <summary>
		/// Cache for getPathToUserSettingsFile, built on its first call and kept for the rest of
		/// the process.
		/// </summary>
		private static BelvoVex.FilePath m_PathToUserSettingsFile = null;
        /// <summary>
        /// The default settings file uses the internal document culture.
        /// </summary>
        private static CultureInfo ourInternalDocumentNumericalCulture = new CultureInfo("en-US");
        /// <summary>
        /// We always use this date format in our settings file.
        /// </summary>
        private static string ourDateFormat = "yyyy.MM.dd";
        /// <summary>
        /// Initial value of m_flexeraServerUrl. writeGeneralUserSettings compares against it and
        /// leaves FlexeraServerUrl out of the file while the URL still equals this value.
        /// </summary>
        private static string m_defaultFlexeraUrl = @"https://FLEXNET_TENANT_ID.flexnetoperations.com/flexnet/deviceservices";

        #region user settings - flag
        private bool myIsGuiEnabled = true;
        #endregion
        #region user settings - reseller
        /// <summary>
        /// Shared resource manager. The constructor sets its OEM, and its localized strings build
        /// the messages shown to the user or thrown here.
        /// </summary>
        private static readonly SO.Resources.ResourceManager s_resources = SO.Resources.ResourceManager.Instance;

        /// <summary>
        /// True when the reseller is TelviRen, which is the value resellerFromCompanyMode gives for
        /// the text "AG". Like the two properties below, it goes through getInstance.
        /// </summary>
        public static bool isResellerAG { get { return getInstance().m_Reseller == ResellerName.TelviRen; } }
        public static bool isResellerZenvirio { get { return getInstance().m_Reseller == ResellerName.Zenvirio; } }
        public static bool isResellerGC { get { return getInstance().m_Reseller == ResellerName.GC; } }

        /// <summary>
        /// Replaced in the constructor by the value mapped from sCompanyMode, which is
        /// InvalidReseller for unknown or null text.
        /// </summary>
        private ResellerName m_Reseller = ResellerName.SelnoTia;
        #endregion

        #region user settings - scanning

        public static bool PencilScanModeEnabled
        {
            get { return getInstance().m_usePencilScanMode; }
            set { getInstance().m_usePencilScanMode = value; }
        }

        private bool m_usePencilScanMode = false;
        #endregion
        #region user settings - general
        /// <summary>
        /// Reseller Name for which the software is. 
        /// </summary>
        /// <value>
        /// TelviRen or SelnoTia
        /// </value>
        public static ResellerName Reseller
        {
            get { return getInstance().m_Reseller; }
            // The setter only assigns the field; it does not redo the OEM choice that the
            // constructor made in s_resources.
            set
            {
                if ( getInstance().m_Reseller != value )
                {
                    getInstance().m_Reseller = value;
                }
            }
        }

        public static bool IsGuiEnabled
        {
            get { return getInstance().myIsGuiEnabled; }
            set { getInstance().myIsGuiEnabled = value; }
        }

        public static BelvoVex.FilePath PathToUserSettingsFile { get { return getPathToUserSettingsFile(); } }

        public static CultureInfo NumericalCulture { get { return NumericalSerializer.Culture; } }

        private SO.ApplicationSettings.Enumerations.DentalJobTypes m_defaultProjectMode = SO.ApplicationSettings.Enumerations.DentalJobTypes.PatientBased;
        private string m_versionNumber = null;
        private BelvoVex.FolderPath m_pathToDeviceCharacteristics = null;
        /// <summary>
        /// Starts from DefaultPathToProjectRepository, so its last folder is the year at
        /// construction time. The constructor may later replace a stored year of 2018 or earlier.
        /// </summary>
        private BelvoVex.FolderPath m_pathToProjectRepository = DefaultPathToProjectRepository;
        private BelvoVex.FolderPath m_pathToFileCache = DefaultPathToFileCache;
        private bool m_useFileCache = false;
        private bool m_alwaysDeletePcmFilesInFinishedProjects = false;
        private BelvoVex.FolderPath m_pathToLastProject = null;
        private DentalNotationSystem m_dentalNotation = null;
        private PlasterType m_plasterType = null;
        private bool m_includeNameInProjectFolder = false;
        private bool m_enableClipPlane = false;

        private bool m_skipForcedCalibration = false;

        private string m_flexeraServerUrl = m_defaultFlexeraUrl;

        public static BelvoVex.FolderPath DefaultPathToProjectRepository
        {
            get
            {
                // Built anew on each call from the current year, so the path ends in
                // ...\Work\<year>\ and moves on at a year change. writeGeneralUserSettings omits
                // PathToProjectRepository while it equals this value, which lets the stored
                // setting follow the year.
                return new BelvoVex.FolderPath(BelvoVex.MacroAssistant.ExpandPathText(String.Format("%UserDocuments%3D-Scanner\\Work\\{0}\\", DateTime.Now.Year)));
            }
        }

        public static BelvoVex.FolderPath DefaultPathToFileCache
        {
            get
            {
                // Path.GetTempPath ends with a directory separator, so appending the folder name
                // gives a folder below the temp directory.
                return new BelvoVex.FolderPath(Path.GetTempPath() + "3D-Scanner\\");
            }
        }

        public static string ScannerXmlFilePath { get { return Path.Combine(sCalDir, sConfigFile); } }

        /// <summary>
        /// Returns null for any reseller other than SelnoTia and TelviRen.
        /// </summary>
        public static BelvoVex.FolderPath GetFormerInstallationPathFor(ResellerName reseller)
        {
            switch (reseller)
            {
                case ResellerName.SelnoTia:
                    return new BelvoVex.FolderPath(Environment.ExpandEnvironmentVariables(@"%programfiles%\3D-Scanner\Activity\"));
                case ResellerName.TelviRen:
                    return new BelvoVex.FolderPath(Environment.ExpandEnvironmentVariables(@"%programfiles(x86)%\3D-Scanner\CeramillMap\"));
                default:
                    break;
            }
            return null;
        }
        #endregion


        #region convenience functions
        /// <summary>
        /// Maps a company mode string to a reseller, ignoring case and surrounding whitespace. For
        /// example " ag " and "TelviRen" both give TelviRen. Null or an unknown text gives
        /// InvalidReseller.
        /// </summary>
        public static ResellerName resellerFromCompanyMode(string companyMode)
        {
            if (companyMode == null) { return ResellerName.InvalidReseller; }

            string cmUpper = companyMode.Trim().ToUpperInvariant();

            if (cmUpper.Equals("AG") || cmUpper.Equals("TELVIREN")) { return ResellerName.TelviRen; }
            if (cmUpper.Equals("ZENVIRIO")) { return ResellerName.Zenvirio; }
            if (cmUpper.Equals("SELNOTIA2016") || cmUpper.Equals("SELNOTIA") || cmUpper.Equals("SO")) { return ResellerName.SelnoTia; }
            if (cmUpper.Equals("GC")) { return ResellerName.GC; }
            if (cmUpper.Equals("DC") || cmUpper.Equals("NORBELOR")) { return ResellerName.LandeNex; }

            return ResellerName.InvalidReseller;
        }

        /// <summary>
        /// Not a strict inverse of resellerFromCompanyMode: LandeNex maps to "DC", InvalidReseller
        /// maps to null, and any other value maps to an empty string.
        /// </summary>
        public static string companyModeFromReseller(ResellerName reseller)
        {
            switch (reseller)
            {
                case ResellerName.SelnoTia: return "SelnoTia";
                case ResellerName.TelviRen: return "TelviRen";
                case ResellerName.GC: return "GC";
                case ResellerName.LandeNex: return "DC";
                case ResellerName.Zenvirio: return "Zenvirio";
                case ResellerName.InvalidReseller: return null;
                default: return "";
            }
        }

        public static void SaveToDisk()
        {
            getInstance().saveToDisk(getPathToUserSettingsFile());
        }

        /// <summary>
        /// Reads the stored text from m_Settings directly and matches it case-insensitively. The
        /// second-die and multi-die choices apply only when the device has the matching feature
        /// activated; otherwise the text falls through to the device rules below. Example: a stored
        /// "MultiDie" on a device without MultiDiePresentationFeature goes on to the device checks,
        /// and on a ScanBox with a TelviRen reseller it ends as EveryTooth. Null or unknown text
        /// also reaches the device rules, whose last fallback is EveryTooth.
        /// </summary>
        public static PresentationType getDefaultPresentationMode()
        {
            string strMode = m_Settings.m_defaultPresentationModeAsString;

            if (strMode != null && strMode.ToLower().Equals("singletooth"))
                return PresentationType.EveryTooth;

            if (strMode != null && strMode.ToLower().Equals("secondtooth") && DeviceInfo.Current.ActivatedFeatures.SecondDieFeature)
                return PresentationType.Every2ndTooth;

            if (strMode != null && strMode.ToLower().Equals("multidie") && DeviceInfo.Current.ActivatedFeatures.MultiDiePresentationFeature)
                return PresentationType.MultiDie;

            if (strMode != null && strMode.ToLower().Equals("multidieplus") && DeviceInfo.Current.ActivatedFeatures.MultiDiePresentationFeature)
                return PresentationType.MultiDiePlus;

            if (strMode != null && strMode.ToLower().Equals("completejaw"))
                return PresentationType.AllTeethAtOnce;

            if (strMode != null && strMode.ToLower().Equals("skip"))
                return PresentationType.Skip;

            // Overwrite by device type:
            if (DeviceInfo.Current.IsScanBox && isResellerAG) // AG ScanBox
                return PresentationType.EveryTooth;

            // Reached only when no stored text applied; both of these device types fall back to
            // every second tooth.
            if (DeviceInfo.Current.IsCeramillMap400 || DeviceInfo.Current.IsCeramillMap600)
                return PresentationType.Every2ndTooth;

            return PresentationType.EveryTooth;
        }

        /// <summary>
        /// Inverse of the matching in getDefaultPresentationMode, storing lower-case text. An
        /// unlisted type is stored as "singletooth". It writes m_Settings directly, so the instance
        /// must already exist.
        /// </summary>
        public static void setDefaultPresentationMode(PresentationType newMode)
        {
            string strMode;

            switch (newMode)
            {
                case PresentationType.EveryTooth: strMode = "singletooth"; break;
                case PresentationType.Every2ndTooth: strMode = "secondtooth"; break;
                case PresentationType.MultiDie: strMode = "multidie"; break;
                case PresentationType.MultiDiePlus: strMode = "multidieplus"; break;
                case PresentationType.AllTeethAtOnce: strMode = "completejaw"; break;
                case PresentationType.Skip: strMode = "skip"; break;
                default: strMode = "singletooth"; break;
            }

            m_Settings.m_defaultPresentationModeAsString = strMode;
        }
        #endregion

        #region construction
        /// <summary>
        /// Builds the merged settings in a fixed order, and that order decides which file wins. The
        /// user file is read first as complete, then UserSettings_default.xml as complete, then the
        /// optional UserSettings_custom.xml, then the user file again. Because readers only assign
        /// values whose nodes they find, later files overwrite earlier ones and the user's own
        /// values end up on top.
        /// </summary>
        public Settings()
        {
            // The reseller must be known before any file is read. The switch below maps TelviRen
            // and GC to their own OEM and every other reseller, InvalidReseller included, to
            // SelnoTia.
            m_Reseller = resellerFromCompanyMode(sCompanyMode);

            switch (m_Reseller)
            {
                case ResellerName.TelviRen:
                    s_resources.Settings.OEM = SO.Resources.ResourceManagerSettings.OEMs.TelviRen;
                    break;
                case ResellerName.GC:
                    s_resources.Settings.OEM = SO.Resources.ResourceManagerSettings.OEMs.GC;
                    break;
                default:
                    s_resources.Settings.OEM = SO.Resources.ResourceManagerSettings.OEMs.SelnoTia;
                    break;
            }

            // Tracks which file is being read, so the error message in the catch can name it.
            BelvoVex.FilePath pathToCurrentFile = null;
            BelvoVex.FilePath pathToUserSettingsFile = getPathToUserSettingsFile();
            log.Info("User settings path: [{0}]", pathToUserSettingsFile.Path);

            try
            {
                bool bChangedSettings = false;
                bool bResetOutdatedSettings = false;

                if (pathToUserSettingsFile.FileExists())
                {
                    log.Debug("File exist");
                    pathToCurrentFile = pathToUserSettingsFile;
                    try
                    {
                        // First, complete read of an existing user file. If a section reported a
                        // change, such as a renamed node or a rewritten path, the file is
                        // rewritten at once in the current layout before the other files are
                        // layered on.
                        readUserSettingsFile(pathToUserSettingsFile, true, ref bChangedSettings);
                        if (bChangedSettings)
                        {
                            log.Debug("Settings have been changed. Saving settings file.");
                            saveToDisk(pathToUserSettingsFile);
                        }
                    }
                    catch (XmlNodeNotFoundException exc)
                    {
                        // A complete read that hit a missing node is repeated as a partial read. A
                        // version other than "3.0" then marks the file as outdated, and four
                        // processing and view values are reset after all files have been read.
                        readUserSettingsFile(pathToUserSettingsFile, false, ref bChangedSettings);
                        if (string.IsNullOrEmpty(m_versionNumber) || !m_versionNumber.Equals("3.0"))
                            bResetOutdatedSettings = true;

                        Logger.GetLogger("Startup").Error(exc, "Exception: XML node not found.");
                    }
                }

                log.Info("Reading UserSettings_default.xml...");
                log.Info(s_resources.ReadingDefaultUserSettings);
                // The default file is read as complete, so its mandatory paths must be present.
                // Every value it contains overwrites what the first user-file read set.
                pathToCurrentFile = new BelvoVex.FilePath(ResourceDirectories.ResourcesDir, "UserSettings_default.xml");
                readUserSettingsFile(pathToCurrentFile, true, ref bChangedSettings);

                log.Info("Checking for UserSettings_custom.xml");
                BelvoVex.FilePath pathToCustomSettingsFile = new BelvoVex.FilePath(ResourceDirectories.ResourcesDir, "UserSettings_custom.xml");
                if (pathToCustomSettingsFile.FileExists())
                {
                    log.Debug("File exists. Reading...");
                    pathToCurrentFile = pathToCustomSettingsFile;
                    // Partial read: the custom file may contain any subset of the settings and
                    // leaves the rest as the default file set them.
                    readUserSettingsFile(pathToCustomSettingsFile, false, ref bChangedSettings);
                }

                log.Info("Checking AGAIN for UserSettings. Did we write this while reading the default XML?");
                if (pathToUserSettingsFile.FileExists())
                {
                    log.Debug("File exists. Reading...");
                    pathToCurrentFile = pathToUserSettingsFile;
                    // Partial read of the user file again, so its values override those from the
                    // default and custom files.
                    readUserSettingsFile(pathToUserSettingsFile, false, ref bChangedSettings);

                    // A default work folder of the year 2018 or earlier is replaced by the current year's one.
                    if (m_pathToProjectRepository.Parent != null && m_pathToProjectRepository.Parent.Equals(DefaultPathToProjectRepository.Parent))
                    {
                        int year = 0;
                        // Example: a repository ...\Work\2017\ whose parent matches the default's
                        // ...\Work\ has the last folder 2017, which parses and is at most 2018, so
                        // it becomes the current year's default. A folder named "Cases" fails
                        // int.TryParse and is kept.
                        if (int.TryParse(m_pathToProjectRepository.LastFolderName, out year) && year <= 2018)
                            m_pathToProjectRepository = DefaultPathToProjectRepository;
                    }
                }
                else
                {
                    log.Warn("File does NOT exist.");
                }

                // Runs after all files so it checks the final repository path. It may ask the user
                // to create the folder, and it switches to the default folder if the configured
                // one cannot be written.
                checkWriteAccessToWorkingDirectory();

                // Applied after every layer, so that no file can overwrite these reset values
                // again.
                if (bResetOutdatedSettings)
                {
                    m_textureWeight = 0.0;
                    m_cutOutMultiDieHolder = true;
                    m_outputMeshFormat = new PlyOutputFormat();
                    m_pointSkippingFactor = PointSkippingFactor.EverySecond;
                }

                log.Debug("Saving UserSettings file");
                // On success the user file is rewritten with the merged result, so a first start
                // creates it from the default and custom files.
                saveToDisk(pathToUserSettingsFile);
            }
            catch (Exception exc)
            {
                // Any failure, including one from the dialog step or the save, is rethrown with a
                // localized message naming the file being read at that moment. getInstance then
                // fails and m_Settings stays null.
                log.Error(exc, "Exception reading user settings file [{0}].", pathToCurrentFile.Path);
                throw new Exception(string.Format(s_resources.ErrorWhenReadingSettingsFile, s_resources.UserLowerCase, pathToCurrentFile.Path, exc.Message), exc);
            }

            log.Info("The current UI culture is {0}", CultureInfo.CurrentUICulture.Name);
            log.Info("The selected InterfaceLanguage is {0}", s_resources.Settings.Culture.EnglishName);

            // Runs after the try block, using the device characteristics path that the files
            // supplied.
            loadDeviceCharacteristics(m_pathToDeviceCharacteristics.Path, m_Reseller);
        }
        #endregion

        #region helper functions
        /// <summary>
        /// Lazily creates the single instance. While the constructor runs, m_initializing turns any
        /// reentry into an exception instead of a second construction, for example a static
        /// property that calls getInstance.
        /// </summary>
        public static Settings getInstance()
		{
			if ( m_initializing )
			{
				log.Fatal("Cannot access Settings during initialization!");
				throw new Exception("Cannot access Settings during initialization!");
			}

			if ( m_Settings == null )
			{
				m_initializing = true;

				log.Info("Settings::getInstance() First time. Initializing settings...");
				log.Info("CmdLine: [{0}]", Environment.CommandLine);

				m_Settings = new Settings();

				m_initializing = false;

				log.Info("Successfully read user settings");
            }

			return m_Settings;
		}

		/// <summary>
		/// The path is built and cached on the first call, so later changes to the environment do
		/// not move it.
		/// </summary>
		public static BelvoVex.FilePath getPathToUserSettingsFile()
		{
			if ( m_PathToUserSettingsFile == null )
                m_PathToUserSettingsFile = new BelvoVex.FilePath(new BelvoVex.FolderPath(BelvoVex.MacroAssistant.ExpandPathText(@"%LocalAppData%3D-Scanner\")), "UserSettings.xml");

            return m_PathToUserSettingsFile;
		}

		/// <summary>
		/// Validation callback that readUserSettingsFile passes to OpenDocument. An error throws
		/// XmlException, which ends the document load; warnings are only logged, and a null
		/// argument is ignored.
		/// </summary>
		public static void onSettingsDocumentInvalid(object sender, ValidationEventArgs e)
		{
			if ( e == null )
				return;

			switch ( e.Severity )
			{
				case XmlSeverityType.Error:
					{
						log.Error("Document invalid {0}", e.Message);
						throw new XmlException(e.Message);
					}
				case XmlSeverityType.Warning:
					{
						log.Warn(e.Message);
						break;
					}
				default:
					break;
			}
		}
        #endregion

        #region Helpers for settings
        /// <summary>
        /// Assigns through the CameraBinningMode property, so it needs the instance. The mode is
        /// stored even on sensors where that property's getter ignores it.
        /// </summary>
        public static void setHighResCameraMode(bool enable)
        {
            if (enable)
            {
                CameraBinningMode = new HighResCameraMode();
            }
            else
            {
                CameraBinningMode = new LowResCameraMode();
            }
        }

        /// <summary>
        /// With ScanTexture off the result is Disabled. With it on, colour is used only when
        /// ScanColorTexture is set and the device lists TextureScanMode.Colored; otherwise the
        /// result is Monochrome. Example: ScanTexture true and ScanColorTexture true on a device
        /// without Colored gives Monochrome.
        /// </summary>
        public static TextureScanMode GetDefaultTextureScanMode()
        {
            if (ScanTexture)
            {
                if (ScanColorTexture && DeviceInfo.Current.AvailableTextureScanModes().Contains(TextureScanMode.Colored))
                    return TextureScanMode.Colored;
                else
                    return TextureScanMode.Monochrome;
            }
            else
                return TextureScanMode.Disabled;
        }
        #endregion Helpers
	}
}
