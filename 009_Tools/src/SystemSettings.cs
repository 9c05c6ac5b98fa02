/*
 * Builds one process-wide settings object from an XML settings file, three environment variables
 * and a sensor calibration folder. The object is created on first access to Instance. The
 * constructor then configures logging and checks that the numeric culture uses a comma decimal
 * separator. It loads the XML document into NamedKey and creates one key per setting, with its
 * path and default string. Last, it finds or copies the calibration folder and loads the device
 * description from it. Most public properties convert their key's string value again on every
 * read. Errors during the XML load or key creation show a message box and end the process, while a
 * missing calibration directory throws.
 */
using SO.ApplicationSettings;
using SO.ApplicationSettings.Enumerations;
using SO.ApplicationSettings.Oem;
using SO.ApplicationSettings.Properties;
using SO.Logging;
using SO_Reflection;
using SO.Resources;
using BelvoVex;
using SO_Text;
using RalsaVia;
using System;
using System.Xml.Schema;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml;
using System.Globalization;
using System.Reflection;
using System.Linq;

namespace Tools {
	/// <summary>
	/// Singleton holder for all system parameters. The only constructor is private and runs only
	/// through the Lazy in m_instance, so reading Instance is the one way to get an object. The
	/// constructor runs when Instance is first read, and by then every static field, s_logger and
	/// s_resources included, has been initialized. After construction the only values that change
	/// are the settable plain properties and the ViewBar key.
	/// </summary>
	sealed public class SystemSettings {
	
		/// <summary>
		/// Read the system settings file and initialize all parameters. Only c'tor
		/// </summary>
		private SystemSettings() {
            // Sets the base directory to the runtime session directory as the very first step,
            // before the log level is chosen and before this constructor writes any message.
            SO.Logging.InfoTextDat.BaseDirectory = SO.ApplicationSettings.Runtime.RuntimeSettings.Instance.SessionDirectory;
            // The developer flag, when set, overrides the level. Otherwise the level is read
            // straight from the settings file path, because NamedKey has not loaded the document
            // yet at this point.
            SO.Logging.Logger.LogLevel = SO.ApplicationSettings.DeveloperFlag.IsSet 
                ? SO.ApplicationSettings.DeveloperFlag.LogLevel 
                : SO.Logging.Logger.ReadLogLevelFromSystemSettingsFile(ResourceDirectories.PathToSettingsFile.Path);

            s_logger.Info(string.Format("LogLevel: {0}", SO.Logging.Logger.LogLevel));

			// Traces the constructor name after the level line above, so it appears only when the
			// chosen level lets trace messages through.
			s_logger.Trace(MethodBase.GetCurrentMethod().Name);
			// Every numeric default string below is written with a comma as decimal separator (for
			// example "0,2" or "1,0"), which matches the number format of this culture.
			const string decimalValue = "de-DE";

            // Stored in a static property, so all users of NumericalSerializer share this culture
            // from here on.
            NumericalSerializer.Culture = new CultureInfo(decimalValue);
            // A user-level regional override on the machine can replace the separator for this
            // culture. The exception is thrown before the outer try, so it does not become a
            // message box. It propagates out of Lazy.Value, and a Lazy built with the default
            // constructor caches that exception, so every later read of Instance rethrows it.
            if (!NumericalSerializer.Culture.NumberFormat.NumberDecimalSeparator.Equals(",")) {
                throw new InvalidOperationException("The character '" 
                    + NumericalSerializer.Culture.NumberFormat.NumberDecimalSeparator 
                    + "' has been chosen to replace the comma character ',' as the number decimal separator for the \"" 
                    + decimalValue + "\" region on this operating system. " 
                    + "Please restore the comma character as the number decimal separator for the region on this computer "
                    + "to allow for the reliable operation of Activity.");
            }
			
			s_logger.Debug("DONE.");

			// Environment variables are read before the XML file, and each one yields null when
			// unset.
			s_logger.Debug("Reading environment variables");
            // Kept only for InitCalibrationDirectory, which uses it as a fallback source folder
            // when no calibration folder exists yet and the registry gives no candidate.
            m_calibrationDirectoryOverwrite = GetEnvironmentVariableWithLogging("ActivityKalibration_Dental_CalibrationDirectory");
            // These two values are exposed unchanged through get-only properties and stay null
            // when the variables are missing.
            SSPActivationKeyURL = GetEnvironmentVariableWithLogging("ActivityKalibration_Dental_SSPActivationKeyURL");
            SSPSharePath = GetEnvironmentVariableWithLogging("ActivityKalibration_Dental_SSPSharePath");
			s_logger.Debug("DONE.");

			// Everything up to the end of key creation runs in this block. A schema validation
			// error is reported with line and column, any other exception with its message, and
			// both handlers end the process with exit code 0 instead of returning.
			try {
                #region Parse system settings file

				try {
                    s_logger.Debug("Loading settings from [{0}]", ResourceDirectories.PathToSettingsFile.Path);
                    // Must run before any key is created, because the keys and the
                    // RescanSpinOffsets lookup below read the loaded document. Any failure is
                    // rethrown as a FileFormatException whose message names the settings file and
                    // the original error, and the outer generic handler shows that text.
                    NamedKey.LoadXmlDocument(ResourceDirectories.PathToSettingsFile);
					s_logger.Debug("DONE.");
				} catch (Exception e) {
                    throw new FileFormatException(string.Format( s_resources.ErrorWhenReadingSettingsFile, 
                                                                 s_resources.SystemLowerCase, 
                                                                 ResourceDirectories.PathToSettingsFile, 
                                                                 e.Message), 
                                                  e);
				}
                #endregion Parse system settings file

                #region Parse the resulting NamedKeys

                // Key creation follows. Each NamedKey receives access flags, a slash-terminated
                // XML path, an element name, a default string and a final boolean flag, in that
                // order. Values stay strings, and the public properties convert them on each read.
                s_logger.Debug("Read keys from settings...");
                // WaxUpMaxFillSize lives under WaxUp, yet its property sits with the other fill
                // sizes that are read from the Matching path.
                m_waxUpMaxFillSize = new NamedKey(NamedKey.Type.Xml,
                    "Activity/WaxUp/", "WaxUpMaxFillSize", "12", false);

                // The subtraction group uses the four explicit Read/Write flags instead of
                // Type.Xml. For each object kind there are three keys: a maximum distance
                // difference in millimetres, a maximum normal difference and a minimum triangle
                // count.
                m_subtractionMaxAllowedDistanceDiffInMM = new NamedKey(NamedKey.Type.ReadIntern | NamedKey.Type.ReadXml | NamedKey.Type.WriteIntern | NamedKey.Type.WriteXml,
                    "Activity/Subtraction/", "SubtractionMaxAllowedDistanceDiffInMM", "0,2", false);

                // The element name keeps the spelling "Allowd", so the XML file must use that
                // exact name for this value to be found.
                m_subtractionMaxAllowdNormalDiff = new NamedKey(NamedKey.Type.ReadIntern | NamedKey.Type.ReadXml | NamedKey.Type.WriteIntern | NamedKey.Type.WriteXml,
                    "Activity/Subtraction/", "SubtractionMaxAllowdNormalDiff", "45", false);

                m_subtractMinNumOfTriangles = new NamedKey(NamedKey.Type.ReadIntern | NamedKey.Type.ReadXml | NamedKey.Type.WriteIntern | NamedKey.Type.WriteXml,
                        "Activity/Subtraction/", "SubtractMinNumOfTriangles", "2000", false);

                m_mushbiteSubtractionMaxAllowedDistanceDiffInMM = new NamedKey(NamedKey.Type.ReadIntern | NamedKey.Type.ReadXml | NamedKey.Type.WriteIntern | NamedKey.Type.WriteXml,
                    "Activity/Subtraction/", "MushbiteSubtractionMaxAllowedDistanceDiffInMM", "0,2", false);

                m_mushbiteSubtractionMaxAllowedNormalDiff = new NamedKey(NamedKey.Type.ReadIntern | NamedKey.Type.ReadXml | NamedKey.Type.WriteIntern | NamedKey.Type.WriteXml,
                    "Activity/Subtraction/", "MushbiteSubtractionMaxAllowedNormalDiff", "45", false);

                m_mushbiteSubtractMinNumOfTriangles = new NamedKey(NamedKey.Type.ReadIntern | NamedKey.Type.ReadXml | NamedKey.Type.WriteIntern | NamedKey.Type.WriteXml,
                        "Activity/Subtraction/", "MushbiteSubtractMinNumOfTriangles", "2000", false);

                // The waxup distance default "0,11" is smaller than the generic "0,2", and the
                // property WaxupSubtractionMaxAllowedDistanceDifferenceInMM converts it to 0.11.
                m_waxupSubtractionMaxAllowedDistanceDiffInMM = new NamedKey(NamedKey.Type.ReadIntern | NamedKey.Type.ReadXml | NamedKey.Type.WriteIntern | NamedKey.Type.WriteXml,
                    "Activity/Subtraction/", "WaxupSubtractionMaxAllowedDistanceDiffInMM", "0,11", false);

                // Waxup, abutment and gingiva normal-difference keys pass true as the last
                // argument, unlike their distance and triangle siblings.
                m_waxupSubtractionMaxAllowedNormalDiff = new NamedKey(NamedKey.Type.ReadIntern | NamedKey.Type.ReadXml | NamedKey.Type.WriteIntern | NamedKey.Type.WriteXml,
                    "Activity/Subtraction/", "WaxupSubtractionMaxAllowedNormalDiff", "45", true);

                m_waxupSubtractMinNumOfTriangles = new NamedKey(NamedKey.Type.ReadIntern | NamedKey.Type.ReadXml | NamedKey.Type.WriteIntern | NamedKey.Type.WriteXml,
                        "Activity/Subtraction/", "WaxupSubtractMinNumOfTriangles", "2400", false);

                // Abutment and gingiva use the finest distance defaults ("0,075" and "0,065"), and
                // each is converted to a double only when its property is read.
                m_abutmentSubtractionMaxAllowedDistanceDiffInMM = new NamedKey(NamedKey.Type.ReadIntern | NamedKey.Type.ReadXml | NamedKey.Type.WriteIntern | NamedKey.Type.WriteXml,
                    "Activity/Subtraction/", "AbutmentSubtractionMaxAllowedDistanceDiffInMM", "0,075", false);

                m_abutmentSubtractionMaxAllowedNormalDiff = new NamedKey(NamedKey.Type.ReadIntern | NamedKey.Type.ReadXml | NamedKey.Type.WriteIntern | NamedKey.Type.WriteXml,
                    "Activity/Subtraction/", "AbutmentSubtractionMaxAllowedNormalDiff", "45", true);

                m_abutmentSubtractMinNumOfTriangles = new NamedKey(NamedKey.Type.ReadIntern | NamedKey.Type.ReadXml | NamedKey.Type.WriteIntern | NamedKey.Type.WriteXml,
                        "Activity/Subtraction/", "AbutmentSubtractMinNumOfTriangles", "1200", false);

                m_gingivaSubtractionMaxAllowedDistanceDiffInMM = new NamedKey(NamedKey.Type.ReadIntern | NamedKey.Type.ReadXml | NamedKey.Type.WriteIntern | NamedKey.Type.WriteXml,
                    "Activity/Subtraction/", "GingivaSubtractionMaxAllowedDistanceDiffInMM", "0,065", false);

                m_gingivaSubtractionMaxAllowedNormalDiff = new NamedKey(NamedKey.Type.ReadIntern | NamedKey.Type.ReadXml | NamedKey.Type.WriteIntern | NamedKey.Type.WriteXml,
                    "Activity/Subtraction/", "GingivaSubtractionMaxAllowedNormalDiff", "45", true);

                m_gingivaSubtractMinNumOfTriangles = new NamedKey(NamedKey.Type.ReadIntern | NamedKey.Type.ReadXml | NamedKey.Type.WriteIntern | NamedKey.Type.WriteXml,
                        "Activity/Subtraction/", "GingivaSubtractMinNumOfTriangles", "2400", false);

                m_aestheticPlateSubtractionMaxAllowedDistanceDiffInMM = new NamedKey(NamedKey.Type.ReadIntern | NamedKey.Type.ReadXml | NamedKey.Type.WriteIntern | NamedKey.Type.WriteXml,
                    "Activity/Subtraction/", "AestheticPlateSubtractionMaxAllowedDistanceDiffInMM", "0,11", false);

                m_aestheticPlateSubtractionMaxAllowedNormalDiff = new NamedKey(NamedKey.Type.ReadIntern | NamedKey.Type.ReadXml | NamedKey.Type.WriteIntern | NamedKey.Type.WriteXml,
                    "Activity/Subtraction/", "AestheticPlateSubtractionMaxAllowedNormalDiff", "45", false);

                m_aestheticPlateSubtractMinNumOfTriangles = new NamedKey(NamedKey.Type.ReadIntern | NamedKey.Type.ReadXml | NamedKey.Type.WriteIntern | NamedKey.Type.WriteXml,
                        "Activity/Subtraction/", "AestheticPlateSubtractMinNumOfTriangles", "600", false);

			    // The Viewer3D keys use Type.Xml. The defaults "-1" and "1" are converted by
			    // Viewer3DConfidenceFilter (double) and Viewer3DDefaultZoomFactor (float).
			    m_viewer3DConfidenceFilter = new NamedKey(NamedKey.Type.Xml,
			            "Activity/Viewer3D/", "ConfidenceFilter", "-1", false);

                m_viewer3DDefaultZoomFactor = new NamedKey(NamedKey.Type.Xml,
                        "Activity/Viewer3D/", "DefaultZoomFactor", "1", false);

                m_viewer3DFlipMouseButtons = new NamedKey(NamedKey.Type.Xml,
                        "Activity/Viewer3D/", "FlipMouseButtons", "false", false);

                m_viewer3DViewBar = new NamedKey(NamedKey.Type.Xml,
                        "Activity/Viewer3D/", "ViewBar", "true", false);

			    // This value bypasses NamedKey and is read directly from the loaded document. The
			    // leading "//" searches the whole document for the element, and the
			    // null-conditional yields null when the element or its Value attribute is absent.
			    var valueOfViewer3DRescanSpinOffsets 
			        = NamedKey.XmlDoc.DocumentElement.SelectSingleNode("//Activity/Viewer3D/RescanSpinOffsets/@Value")?.Value;

                if (valueOfViewer3DRescanSpinOffsets == null) {
                    // With no attribute the array holds a single 0f, so Viewer3DRescanSpinOffsets
                    // has at least one element in both branches.
                    Viewer3DRescanSpinOffsets = new float[1]; // Length must be greater zero.
                } else {
                    // A value such as "10;-10;5" splits into three strings and becomes {10f, -10f,
                    // 5f}. A piece that NumericalParser cannot parse throws, and the outer generic
                    // handler turns that into a message box and process exit.
                    var offsetStrings = valueOfViewer3DRescanSpinOffsets.Split(';');
                    if (offsetStrings.Length == 0) {
                        throw new FormatException("Expected semicolon-separated floats, got '" + valueOfViewer3DRescanSpinOffsets + "'");
                    }
                    // This is the only assignment of the get-only array property, so it stays
                    // fixed for the lifetime of the instance.
                    Viewer3DRescanSpinOffsets = offsetStrings.Select(e => (float) NumericalParser.ParseFloatingPointValue(e)).ToArray();
                }

                m_viewer3DRescan360DegreeNumberOfAngles = new NamedKey(NamedKey.Type.Xml,
                        "Activity/Viewer3D/", "Rescan360DegreeNumberOfAngles", "5", false);

                // Read as a double through PlasterFactor; the default "1,0" becomes 1.0 under the
                // comma culture checked above.
                m_plasterFactor = new NamedKey(NamedKey.Type.Xml,
                        "Activity/", "PlasterFactor", "1,0", false);

				// ScannerXmlFilePath joins this file name with the calibration directory.
				// LoadDeviceCharacteristics uses the literal "Scanner.xml" instead, so the two
				// paths match only while this key keeps its default.
				m_configFile = new NamedKey(NamedKey.Type.Xml,
						"Activity/", "ConfigFileName", "Scanner.xml", false);

                // NumThreads returns this as an int. The default "-1" is passed on unchanged, and
                // no code in this class interprets it.
                m_numThreads = new NamedKey(NamedKey.Type.Xml,
                        "Activity/", "NumThreads", "-1", false);

                m_autoRegister = new NamedKey(NamedKey.Type.Xml,
                        "Activity/", "AutoRegister", "true", false);

                // ScannerMode returns the raw string without conversion, so callers see an empty
                // string when the file has no value.
                m_scannerMode = new NamedKey(NamedKey.Type.ReadIntern | NamedKey.Type.ReadXml | NamedKey.Type.WriteIntern | NamedKey.Type.WriteXml,
                        "Activity/", "ScannerMode", "", false);

                // Converted to an int by NumberOfValidMeasurePointsToIncreaseSkipValue; the
                // default is 57.
                m_numberOfValidMeasurePointsToIncreaseSkipValue = new NamedKey(NamedKey.Type.Xml,
                        "Activity/", "NumberOfValidMeasurePointsToIncreaseSkipValue", "57", false);

                m_scanSituFirst = new NamedKey(NamedKey.Type.Xml,
                        "Activity/", "ScanSituFirst", "false", false);

                m_closeSoftwareAfterFinishingAction = new NamedKey(NamedKey.Type.Xml,
                        "Activity/", "CloseSoftwareAfterFinishingAction", "true", false);

                m_multiDieHolderUsesRandomColors = new NamedKey(NamedKey.Type.Xml,
                        "Activity/", "MultiDieHolderUsesRandomColors", "true", false);

                // The five combining distances all default to "-1" and are exposed as doubles.
                // Carrier, excenter, spin and wedge each have their own key besides the general
                // MaxCombiningDistance.
                m_carrierMaxCombiningDistance = new NamedKey(NamedKey.Type.Xml,
                        "Activity/", "CarrierMaxCombiningDistance", "-1", false);

                m_excenterMaxCombiningDistance = new NamedKey(NamedKey.Type.Xml,
                        "Activity/", "ExcenterMaxCombiningDistance", "-1", false);

                m_spinMaxCombiningDistance = new NamedKey(NamedKey.Type.Xml,
                        "Activity/", "SpinMaxCombiningDistance", "-1", false);

                m_wedgeMaxCombiningDistance = new NamedKey(NamedKey.Type.Xml,
                        "Activity/", "WedgeMaxCombiningDistance", "-1", false);

                m_maxCombiningDistance = new NamedKey(NamedKey.Type.Xml,
                        "Activity/", "MaxCombiningDistance", "-1", false);

                m_showVerboseSecondDieText = new NamedKey(NamedKey.Type.Xml,
                        "Activity/", "ShowVerboseSecondDieText", "false", false);

                // Exposed as an int number of megabytes by MinimumFreeDriveStorageInMegaBytes,
                // with a default of 1000.
                m_minimumFreeDriveStorageInMegaBytes = new NamedKey(NamedKey.Type.Xml,
                    "Activity/", "MinimumFreeDriveStorageInMegaBytes", "1000", false);

                m_useDualSensorMerging = new NamedKey(NamedKey.Type.Xml,
                    "Activity/", "UseDualSensorMerging", "true", false);

                m_showIsolatedPcmFilesDuringVerificationStep = new NamedKey(NamedKey.Type.Xml,
                    "Activity/", "ShowIsolatedPcmFilesDuringVerificationStep", "true", false);

                // The ElevatorAxis keys hold Z values converted to double by the property of the
                // same name. Defaults range from 0 for most articulators to 35 for the high and
                // AllIn positions.
                m_standardZ = new NamedKey(NamedKey.Type.Xml,
                        "Activity/ElevatorAxis/", "StandardZ", "30", false);

                m_highZ = new NamedKey(NamedKey.Type.Xml,
                        "Activity/ElevatorAxis/", "HighZ", "35", false);

                m_lowZ = new NamedKey(NamedKey.Type.Xml,
                        "Activity/ElevatorAxis/", "LowZ", "15", false);

                m_calibrationZ = new NamedKey(NamedKey.Type.Xml,
                        "Activity/ElevatorAxis/", "CalibrationZ", "30", false);

                m_multiDieZ = new NamedKey(NamedKey.Type.Xml,
                        "Activity/ElevatorAxis/", "MultiDieZ", "20", false);

                m_articulatorStandardZ = new NamedKey(NamedKey.Type.Xml,
                        "Activity/ElevatorAxis/", "ArticulatorStandardZ", "0", false);

                m_articulatorArtexCarbonZ = new NamedKey(NamedKey.Type.Xml,
                        "Activity/ElevatorAxis/", "ArticulatorArtexCarbonZ", "0", false);

                // From here on several articulator keys pass OemSettings.IsAG as the final
                // argument, so that flag depends on the OEM setting at construction time instead
                // of being fixed.
                m_articulatorArtexCNZ = new NamedKey(NamedKey.Type.Xml,
                        "Activity/ElevatorAxis/", "ArticulatorArtexCNZ", "0", OemSettings.IsAG);

                m_articulatorTypePZ = new NamedKey(NamedKey.Type.Xml,
                        "Activity/ElevatorAxis/", "ArticulatorTypePZ", "0", OemSettings.IsAG);

                m_articulatorSAMZ = new NamedKey(NamedKey.Type.Xml,
                        "Activity/ElevatorAxis/", "ArticulatorSAMZ", "10", OemSettings.IsAG);

                m_articulatorSAM3Z = new NamedKey(NamedKey.Type.Xml,
                        "Activity/ElevatorAxis/", "ArticulatorSAM3Z", "10", OemSettings.IsAG);

                m_articulatorGammaZ = new NamedKey(NamedKey.Type.Xml,
                        "Activity/ElevatorAxis/", "ArticulatorGammaZ", "0", OemSettings.IsAG);

                m_articulatorAdessoSplitZ = new NamedKey(NamedKey.Type.Xml,
                        "Activity/ElevatorAxis/", "ArticulatorAdessoSplitZ", "0", OemSettings.IsAG);

                m_articulatorDenarMarkZ = new NamedKey(NamedKey.Type.Xml,
                        "Activity/ElevatorAxis/", "ArticulatorDenarMarkZ", "10", OemSettings.IsAG);

                m_tripleTrayZ = new NamedKey(NamedKey.Type.Xml,
                        "Activity/ElevatorAxis/", "TripleTrayZ", "10", false);

                // AllInVestZ and AllInZ are separate elements that share the default 35 but can be
                // set apart in the file.
                m_allInVestZ = new NamedKey(NamedKey.Type.Xml,
                        "Activity/ElevatorAxis/", "AllInVestZ", "35", false);

                 m_allInZ = new NamedKey(NamedKey.Type.Xml,
                        "Activity/ElevatorAxis/", "AllInZ", "35", false);

                // The PencilScanMode keys also pass OemSettings.IsAG. Note that the blur and the
                // sharpening settings both use an element named KernelSize, told apart only by
                // their parent path.
                m_heightMapGaussBlurKernelSize = new NamedKey(NamedKey.Type.Xml,
                        "Activity/PencilScanMode/HeightMapGaussBlur/", "KernelSize", "7", OemSettings.IsAG);

                // The field and the EnableLogging property take their value from the element
                // MakeMatchingLogfile under Service, so searching the XML for "EnableLogging"
                // finds nothing.
                m_enableLogging = new NamedKey(NamedKey.Type.Xml,
                        "Activity/Service/", "MakeMatchingLogfile", "false", false);

                // The fields named m_fingeImage... back the properties
                // FringeImageSharpenIterations and FringeImageSharpenKernelSize. Renaming a field
                // requires changing only this assignment and its property.
                m_fingeImageSharpenIterations = new NamedKey(NamedKey.Type.Xml,
                        "Activity/PencilScanMode/Sharpening/", "Iterations", "5", OemSettings.IsAG);

                m_fingeImageSharpenKernelSize = new NamedKey(NamedKey.Type.Xml,
                        "Activity/PencilScanMode/Sharpening/", "KernelSize", "7", OemSettings.IsAG);

                // Sigma defaults to "100" and is exposed as an int by FringeImageSharpenSigma, so
                // fractional values in the file are not representable in the property type.
                m_fringeImageSharpenSigma = new NamedKey(NamedKey.Type.Xml,
                        "Activity/PencilScanMode/Sharpening/", "Sigma", "100", OemSettings.IsAG);

                // Cutting offsets are in micrometres. The multi-die adapter offset is read as an
                // int, while the universal plate and slot bar offsets are read as floats.
                m_multiDieAdapterCuttingOffsetInMicroMeter = new NamedKey(NamedKey.Type.Xml,
                        "Activity/", "MultiDieAdapterCuttingOffsetInMicroMeter", "2000", false);

                m_universalPlateCuttingOffsetInMicroMeter = new NamedKey(NamedKey.Type.Xml,
                        "Activity/", "UniversalPlateCuttingOffsetInMicroMeter", "0", false);

                m_slotBarCuttingOffsetInMicroMeter = new NamedKey(NamedKey.Type.Xml,
                        "Activity/", "SlotBarCuttingOffsetInMicroMeter", "0", false);

                m_maximumSizeOfMeshHolesToBeFilled = new NamedKey(NamedKey.Type.Xml,
                        "Activity/ScanWorkflow/", "MaximumSizeOfMeshHolesToBeFilled", "15.0", false);

                // BorderFilter and SearchRadFac are the only Matching keys besides the fit and
                // subtract flags that use the explicit Read/Write flags.
                m_borderFilter = new NamedKey(NamedKey.Type.ReadIntern | NamedKey.Type.ReadXml | NamedKey.Type.WriteIntern | NamedKey.Type.WriteXml, 
                        "Activity/Matching/", "BorderFilter", "0", false);

                // The element keeps the name Helligkeit2D, but the public property is
                // Brightness2D, so the names differ between file and code.
                m_helligkeit2D = new NamedKey(NamedKey.Type.Xml,
                        "Activity/Matching/","Helligkeit2D", "100", false);

                m_biteMaxFillSize = new NamedKey(NamedKey.Type.Xml,
                        "Activity/Matching/","BiteMaxFillSize", "12", false);

                m_gingivaMaxFillSize = new NamedKey(NamedKey.Type.Xml,
                        "Activity/Matching/", "GingivaMaxFillSize", "100", false);

                m_greatHoleMaxFillSize = new NamedKey(NamedKey.Type.Xml,
                        "Activity/Matching/", "GreatHoleMaxFillSize", "12", false);

                m_maxFillSize = new NamedKey(NamedKey.Type.Xml,
                        "Activity/Matching/", "MaxFillSize", "4", false);

                m_searchRadFac = new NamedKey(NamedKey.Type.ReadIntern | NamedKey.Type.ReadXml | NamedKey.Type.WriteIntern | NamedKey.Type.WriteXml,
                        "Activity/Matching/", "SearchRadFac", "10", false);

                // The fit-into-reference group has one boolean per object kind plus a separate
                // multi-case waxup flag. Waxup is the only one defaulting to "false".
                m_fitIntoReferenceBeforeMeshingForWaxupMultiCase = new NamedKey(NamedKey.Type.ReadIntern | NamedKey.Type.ReadXml | NamedKey.Type.WriteIntern | NamedKey.Type.WriteXml,
                        "Activity/Matching/", "FitIntoReferenceBeforeMeshingForWaxupMultiCase", "true", false);

                m_fitIntoReferenceBeforeMeshingForWaxup = new NamedKey(NamedKey.Type.ReadIntern | NamedKey.Type.ReadXml | NamedKey.Type.WriteIntern | NamedKey.Type.WriteXml,
                        "Activity/Matching/", "FitIntoReferenceBeforeMeshingForWaxup", "false", false);

                m_fitIntoReferenceBeforeMeshingForAbutment = new NamedKey(NamedKey.Type.ReadIntern | NamedKey.Type.ReadXml | NamedKey.Type.WriteIntern | NamedKey.Type.WriteXml,
                        "Activity/Matching/", "FitIntoReferenceBeforeMeshingForAbutment", "true", false);

                m_fitIntoReferenceBeforeMeshingForGingiva = new NamedKey(NamedKey.Type.ReadIntern | NamedKey.Type.ReadXml | NamedKey.Type.WriteIntern | NamedKey.Type.WriteXml,
                        "Activity/Matching/", "FitIntoReferenceBeforeMeshingForGingiva", "true", false);

                m_fitIntoReferenceBeforeMeshingForMushbite = new NamedKey(NamedKey.Type.ReadIntern | NamedKey.Type.ReadXml | NamedKey.Type.WriteIntern | NamedKey.Type.WriteXml,
                        "Activity/Matching/", "FitIntoReferenceBeforeMeshingForMushbite", "true", false);

                m_fitIntoReferenceBeforeMeshingForAestheticPlate = new NamedKey(NamedKey.Type.ReadIntern | NamedKey.Type.ReadXml | NamedKey.Type.WriteIntern | NamedKey.Type.WriteXml,
                        "Activity/Matching/", "FitIntoReferenceBeforeMeshingForAestheticPlate", "true", false);

                // The search radii pair with the flags above. Gingiva defaults to 10, and the
                // others default to 5.
                m_fitIntoReferenceBeforeMeshingSearchRadForWaxup = new NamedKey(NamedKey.Type.ReadIntern | NamedKey.Type.ReadXml | NamedKey.Type.WriteIntern | NamedKey.Type.WriteXml,
                        "Activity/Matching/", "FitIntoReferenceBeforeMeshingSearchRadForWaxup", "5", false);

                m_fitIntoReferenceBeforeMeshingSearchRadForAbutment = new NamedKey(NamedKey.Type.ReadIntern | NamedKey.Type.ReadXml | NamedKey.Type.WriteIntern | NamedKey.Type.WriteXml,
                        "Activity/Matching/", "FitIntoReferenceBeforeMeshingSearchRadForAbutment", "5", false);

                m_fitIntoReferenceBeforeMeshingSearchRadForGingiva = new NamedKey(NamedKey.Type.ReadIntern | NamedKey.Type.ReadXml | NamedKey.Type.WriteIntern | NamedKey.Type.WriteXml,
                        "Activity/Matching/", "FitIntoReferenceBeforeMeshingSearchRadForGingiva", "10", false);

                m_fitIntoReferenceBeforeMeshingSearchRadForMushbite = new NamedKey(NamedKey.Type.ReadIntern | NamedKey.Type.ReadXml | NamedKey.Type.WriteIntern | NamedKey.Type.WriteXml,
                        "Activity/Matching/", "FitIntoReferenceBeforeMeshingSearchRadForMushbite", "5", false);

                m_fitIntoReferenceBeforeMeshingSearchRadForAestheticPlate = new NamedKey(NamedKey.Type.ReadIntern | NamedKey.Type.ReadXml | NamedKey.Type.WriteIntern | NamedKey.Type.WriteXml,
                        "Activity/Matching/", "FitIntoReferenceBeforeMeshingSearchRadForAestheticPlate", "5", false);

                // The subtract-reference flags all default to "true" and are exposed as booleans
                // per object kind.
                m_subtractReferenceMeasurementFromWaxup = new NamedKey(NamedKey.Type.ReadIntern | NamedKey.Type.ReadXml | NamedKey.Type.WriteIntern | NamedKey.Type.WriteXml,
                        "Activity/Matching/", "SubtractReferenceMeasurementFromWaxup", "true", false);

                m_subtractReferenceMeasurementFromAbutment = new NamedKey(NamedKey.Type.ReadIntern | NamedKey.Type.ReadXml | NamedKey.Type.WriteIntern | NamedKey.Type.WriteXml,
                        "Activity/Matching/", "SubtractReferenceMeasurementFromAbutment", "true", false);

                m_subtractReferenceMeasurementFromGingiva = new NamedKey(NamedKey.Type.ReadIntern | NamedKey.Type.ReadXml | NamedKey.Type.WriteIntern | NamedKey.Type.WriteXml,
                        "Activity/Matching/", "SubtractReferenceMeasurementFromGingiva", "true", false);

                m_subtractReferenceMeasurementFromMushbite = new NamedKey(NamedKey.Type.ReadIntern | NamedKey.Type.ReadXml | NamedKey.Type.WriteIntern | NamedKey.Type.WriteXml,
                        "Activity/Matching/", "SubtractReferenceMeasurementFromMushbite", "true", false);

                m_subtractReferenceMeasurementFromAestheticPlate = new NamedKey(NamedKey.Type.ReadIntern | NamedKey.Type.ReadXml | NamedKey.Type.WriteIntern | NamedKey.Type.WriteXml,
                        "Activity/Matching/", "SubtractReferenceMeasurementFromAestheticPlate", "true", false);

                // Both strings default to empty and are returned by OemProductVersion and
                // BaseAppName without conversion.
                m_oemProductVersion = new NamedKey(NamedKey.Type.Xml,
                        "Activity/", "OemProductVersion", "", true);

                m_baseAppName = new NamedKey(NamedKey.Type.Xml,
                        "Activity/", "BaseAppName", "", false);

                // Projector Logo muss zur Ausrichtung entfernt werden.

                m_allowCustomProjectorLogo = new NamedKey(NamedKey.Type.Xml,
                        "Activity/Projection/", "AllowCustomProjectorLogo", "false", true);

                // Segmentation for Fine-Gingiva
                m_segmentationRadius = new NamedKey(NamedKey.Type.Xml,
                        "Activity/", "SegmentationRadius", "", false);

                // Cabin-Monitor
                m_objectDetectionRegionMinimumCoverage = new NamedKey(NamedKey.Type.Xml,
                        "Activity/CabinMonitor/ObjectDetection", "MinimumCoverage", "0,15", false);

                // The CabinMonitor paths are written without a trailing slash, unlike every other
                // path passed here, and all four detection limits are exposed as doubles.
                m_objectDetectionRegionMaxCoverageChangeBetweenFrames = new NamedKey(NamedKey.Type.Xml, 
                        "Activity/CabinMonitor/ObjectDetection", "MaxCoverageChange", "0,1", false);

                m_objectDetectionRegionMaxAverageZShiftMM = new NamedKey(NamedKey.Type.Xml,
                        "Activity/CabinMonitor/ObjectDetection", "MaxAverageZShiftMM", "0,5", false);

                m_objectDetectionRegionMaxChangeOfSmoothedAverageZMM = new NamedKey(NamedKey.Type.Xml, 
                        "Activity/CabinMonitor/ObjectDetection", "MaxChangeOfSmoothedAverageZMM", "2", false);

                // Cutting-Parameters Multi-Die
                m_multiDieCuttingMinThickness = new NamedKey(NamedKey.Type.Xml,
                        "Activity/MultiDie/", "MinThickness", "5,00", false);

                // The multi-die cutting defaults "5,00", "12,00", "0,01" and "0,1" convert to 5.0,
                // 12.0, 0.01 and 0.1 in the matching properties.
                m_multiDieCuttingMinArea = new NamedKey(NamedKey.Type.Xml,
                        "Activity/MultiDie/", "MinArea", "12,00", false);

                m_multiDieCuttingRelMinDensity = new NamedKey(NamedKey.Type.Xml,
                        "Activity/MultiDie/", "RelMinDensity", "0,01", false);

                m_multiDieCuttingMinFragSizeRatio = new NamedKey(NamedKey.Type.Xml,
                        "Activity/MultiDie/", "MinFragSizeRatio", "0,1", false);

                // Registration-Parameters MultiDie Plus
                m_multiDiePlusInitialIcp = new NamedKey(NamedKey.Type.Xml,
                        "Activity/MultiDiePlus/", "InitialIcp", "true", false);

                // FinalIcp defaults to "false" while InitialIcp defaults to "true", and the radii
                // and sigma of this group are read as doubles.
                m_multiDiePlusFinalIcp = new NamedKey(NamedKey.Type.Xml,
                    "Activity/MultiDiePlus/", "FinalIcp", "false", false);

                m_multiDiePlusSubtractRadius = new NamedKey(NamedKey.Type.Xml,
                        "Activity/MultiDiePlus/", "SubtractRadius", "0,2", false);

                m_multiDiePlusReduceSigma = new NamedKey(NamedKey.Type.Xml,
                        "Activity/MultiDiePlus/", "ReduceSigma", "0,025", false);

                m_multiDiePlusReduceRadius = new NamedKey(NamedKey.Type.Xml,
                        "Activity/MultiDiePlus/", "ReduceRadius", "0,2", false);

                // Reaching this log line means every readonly NamedKey field has been assigned,
                // which the property getters rely on.
                s_logger.Debug("DONE.");
                #endregion Parse the resulting NamedKeys			
			
			} catch (XmlSchemaValidationException e) {
                // Logs the schema position, then builds the text "At line L, column C: 'message'".
                // The format indices place the message last even though it is the first argument.
                s_logger.Error(e, "XmlSchemaValidationException at line {0}, column {1}", e.LineNumber, e.LinePosition);
				string errmsg = String.Format("At line {1}, column {2}: '{0}'", e.Message, e.LineNumber, e.LinePosition);
                DialogResult result = MessageBox.Show( s_resources.ErrorWhenInitializingApplication + errmsg, 
                                                       s_resources.ErrorWhenInitializingApplicationTitle, 
                                                       MessageBoxButtons.OK, 
                                                       MessageBoxIcon.Error );

                // Ends the process with exit code 0, so the constructor never returns and Lazy
                // never hands out a partly built instance.
                Environment.Exit(0);
			} catch (Exception e) {
                // The generic failure is logged only at Debug level, and the dialog shows the
                // exception message appended to the resource text.
                s_logger.Debug("Exception [{0}]", e.Message);
                DialogResult result = MessageBox.Show( s_resources.ErrorWhenInitializingApplication + e.Message, 
                                                       s_resources.ErrorWhenInitializingApplicationTitle, 
                                                       MessageBoxButtons.OK, 
                                                       MessageBoxIcon.Error );
				Environment.Exit(0);
			}
			
			s_logger.Debug("Initializing calibration dir");
            // Runs only after every key exists and may show dialogs and copy files. The base path
            // comes from the runtime settings, not from the XML file.
            CalibrationDirectory = InitCalibrationDirectory(SO.ApplicationSettings.Runtime.RuntimeSettings.Instance.DeviceCharacteristicsPath.Path);
			// InitCalibrationDirectory returns null only when more than one candidate folder
			// exists. This throw is outside the try above, so it propagates out of Instance
			// instead of ending the process. It also means every constructed instance has a
			// non-null CalibrationDirectory.
			if( CalibrationDirectory == null ) {
				throw new FileNotFoundException(s_resources.ScannerCharacteristicsNotFoundTitle);
			}
			// Must follow InitCalibrationDirectory, because it needs CalibrationDirectory and
			// reads the AutoRegister key.
			LoadDeviceCharacteristics();
		}

        /// <summary>
        /// Wraps Environment.GetEnvironmentVariable. It logs the name and value at Info level only
        /// when the variable exists and returns null unchanged when it does not.
        /// </summary>
        private static string GetEnvironmentVariableWithLogging(string name)
        {
            var value = Environment.GetEnvironmentVariable(name);
            if (value != null) {
                s_logger.Info("Found '" + name + "': '" + value + "'");
            }
            return value;
        }
		
		/**
		 * Reads scanner hardware details from <myCalibrationDir>\\Scanner.xml, if present, and registers the 3D viewer if AutoRegister is set.
         */
		private void LoadDeviceCharacteristics() {
			// Both steps always run: the device description is optional, and a registration
			// failure is only logged.
			s_logger.Info("Loading scanner.xml (if any)");
			if (CalibrationDirectory != null) {
				// Uses the fixed name "Scanner.xml" rather than ConfigFile, so a changed
				// ConfigFileName key does not affect which file is loaded here.
				string pathToScannerXml = Path.Combine(CalibrationDirectory, "Scanner.xml");
				if (File.Exists(pathToScannerXml)) {
					s_logger.Debug("File: [{0}]", pathToScannerXml);
					try {
                        // Any exception from construction or load leaves DeviceInterface null
                        // without a log entry. DeviceInterface is also null when the file does not
                        // exist, so callers must handle a null interface.
                        DeviceInterface = new XmlInterface(pathToScannerXml);
                        DeviceInterface.load();
						s_logger.Debug("DONE.");
					} catch (Exception) {
                        DeviceInterface = null;
					}
				}
			}

			// AutoRegister defaults to true, so registration runs unless the settings file turns
			// it off.
			if (AutoRegister) {
				try {
					// The control file is looked up in the application base directory. Any
					// exception is logged with the error and swallowed, so startup continues
					// without the viewer being registered.
					Files.DllRegisterServer(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SO_3DVControl.ocx"));
				} catch (Exception e) {
					s_logger.Error(e, "Failed to register the 3D viewer due to an exception.");
				}
			}
		}
		
		/// <summary>
		/// check if calibration dir exists otherwise open file browser to copy calibration data from
		/// </summary>
		private string InitCalibrationDirectory(string path) {
			// Returns the sensor calibration folder, or null when several exist. When none exists
			// yet, it copies one from a discovered or user-chosen source. In both non-null cases
			// it loads sensor properties and sets MirrorSensor before returning.
			s_logger.Trace(MethodBase.GetCurrentMethod().Name);

			// Plain concatenation: a base path ending in a separator gets "Sensors\" appended. The
			// method therefore relies on DeviceCharacteristicsPath ending with a separator.
			string calibrationDir = path + "Sensors\\";
			// Creating the folder first lets Directory.GetDirectories below run on a fresh
			// installation without throwing for a missing path.
			if (!Directory.Exists(calibrationDir)) {
				Directory.CreateDirectory(calibrationDir);
			}

			// Calibration folders are recognized only by this name prefix. The same pattern is
			// used when searching candidate source folders.
			var directorySearchPattern = "SO-20*";
			var calibrationFolders = Directory.GetDirectories(calibrationDir, directorySearchPattern);

			// A starting value only: the one-folder and zero-folder branches each assign result,
			// and the several-folder branch returns null.
			string result = calibrationDir;
			// calibration folder found: one
			if (calibrationFolders.Length == 1) {
				// The one-folder case does no copying and goes straight to the serial number and
				// sensor load at the end of the method.
				s_logger.Info("Found exactly *one* calibration directory: [{0}]", calibrationFolders[0]);
				result = calibrationFolders[0];
			}
			// no calibration folder found: browse
			else if (calibrationFolders.Length == 0) {
				s_logger.Info("Found no calibration directory!");
				// oldScanner becomes true only when a source is found automatically among the
				// candidates. It selects the "changed" texts instead of the "copied" texts in the
				// final message.
				bool oldScanner = false;
				var sensorCalibrationFolderCandidates = new List<FolderPath>();
				// The registry key is disposed by the using block. A missing key gives null, and
				// then no registry candidate is added.
				using (var regKeyActivity = RegistryKeyHelper.GetSubKey(Microsoft.Win32.Registry.LocalMachine, 
				                                                        "\\SOFTWARE\\x0003D-Scanner\\Activity", false)) {
					if (regKeyActivity != null) {
						var valueActivityFolder = regKeyActivity.GetValue("InstallationFolder");
						if (valueActivityFolder != null) {
							string activityFolderPath = (string)valueActivityFolder;
							// The InstallationFolder value must be a valid, fully qualified path,
							// and "data\" is appended to it directly. The data folder becomes a
							// candidate only if it exists.
							if (FolderPath.IsValidAndFullyQualified(activityFolderPath)) {
								var dataFolder = new FolderPath(activityFolderPath + @"data\");
								if (dataFolder.FolderExists()) {
									sensorCalibrationFolderCandidates.Add(dataFolder);
								}
							}
						}
					}
				}
				// The empty first block inverts the test. The environment override is considered
				// only when the registry gave no candidate and the override is a valid, fully
				// qualified path, and it is added only if that folder exists.
				if (!(sensorCalibrationFolderCandidates.Count < 1) 
				|| !FolderPath.IsValidAndFullyQualified(m_calibrationDirectoryOverwrite)) { }
				else {
					var directoryForOverwrite = new FolderPath(m_calibrationDirectoryOverwrite);
					if (directoryForOverwrite.FolderExists()) {
						sensorCalibrationFolderCandidates.Add(directoryForOverwrite);
					}
				}
				// If still empty, the former installation path for the OEM (when the switch yields
				// one) and the application's own data folder are added. Existence is checked in
				// the loop that follows.
				if (sensorCalibrationFolderCandidates.Count < 1) {
					FolderPath formerInstall = GetFormerInstallationPathFor();
					if (formerInstall != null) sensorCalibrationFolderCandidates.Add(formerInstall);
					sensorCalibrationFolderCandidates.Add(new FolderPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data")));
				}

				FolderPath calibrationFolderSource = null;
				// Candidates are tried in insertion order. The first existing folder holding
				// exactly one matching subfolder becomes the source, while folders with zero or
				// several matches are skipped.
				foreach (var x in sensorCalibrationFolderCandidates.Where(x => x.FolderExists())) {
					calibrationFolders = Directory.GetDirectories(x.Path, directorySearchPattern);
					if (calibrationFolders.Length == 1) {
						oldScanner = true;
						calibrationFolderSource = new FolderPath(calibrationFolders[0]);
						break;
					}
				}

				// No automatic source was found: a warning names the expected Sensors folder, then
				// the user is asked to pick one.
				if (calibrationFolderSource == null) {
					MessageBox.Show(string.Format(s_resources.ScannerCharacteristicsNotFound, calibrationDir), 
							@s_resources.ScannerCharacteristicsNotFoundTitle, 
							MessageBoxButtons.OK, 
							MessageBoxIcon.Warning);
					bool repeatCalibDirFormSelection = true;
					// Repeats until the user picks an acceptable folder or cancels.
					while (repeatCalibDirFormSelection) {
						var calibDirSelectForm = new SelectFolderPathForm {
								Title = s_resources.BrowseScannerCharacteristicsFormTitle,
								Prompt = s_resources.BrowseScannerCharacteristicsFormPrompt,
								PathDescription = s_resources.BrowseScannerCharacteristicsFormPathDescription,
								IsPathTextDirectlyEditable = true,
								IsFolderExistenceToBeEnforced = true,
								IsCancellable = true
						};
						// Cancel ends the whole process, so the loop never continues after a
						// cancel.
						if (calibDirSelectForm.ShowDialog() == DialogResult.Cancel) {
							s_logger.Warn("User canceled calibration folder browse dialog");
							Environment.Exit(0);
							continue;
						}
						// A pick is rejected when the path is null, does not exist, or has a last
						// folder name that does not start with "SO-20" ignoring case. For example,
						// "so-20abc" passes, while "Data" shows a warning and reopens the form.
						if (calibDirSelectForm.ChosenPath == null || !calibDirSelectForm.ChosenPath.FolderExists() || !calibDirSelectForm.ChosenPath.LastFolderName.StartsWith("SO-20", StringComparison.OrdinalIgnoreCase)) {
							MessageBox.Show(string.Format(s_resources.ScannerCharacteristicsNotFoundTitle, calibrationDir), 
									s_resources.InvalidPath,
									MessageBoxButtons.OK,
									MessageBoxIcon.Warning); 
							continue;
						}
						// user selected valid path, no need to try again
						repeatCalibDirFormSelection = false;
						// A folder picked by hand leaves oldScanner false, so the final message
						// uses the "copied" texts.
						calibrationFolderSource = calibDirSelectForm.ChosenPath;
					}
				}

				// The target keeps the source's last folder name under Sensors. For example, a
				// source ending in "SO-20xyz" yields "<calibrationDir>SO-20xyz".
				var calibrationFolderTarget = new FolderPath(calibrationDir + calibrationFolderSource.LastFolderName);

				FolderPath backupBeforeCopy = null;
				// An existing target is renamed to a unique sibling whose name starts with "_", so
				// earlier data survives before the copy overwrites files.
				if (calibrationFolderTarget.FolderExists()) {
					backupBeforeCopy = FolderPath.GetPathToUniqueFolder(calibrationFolderTarget.Parent, "_" + calibrationFolderTarget.LastFolderName);
					SO_Folder.RenameDirectory(calibrationFolderTarget, backupBeforeCopy);
				}

				s_logger.Info("Copy directories and files of calibration folder");

				// Copy all the directories
				foreach (string dirPath in Directory.GetDirectories(calibrationFolderSource.Path, "*", SearchOption.AllDirectories)) {
					Directory.CreateDirectory(dirPath.Replace(calibrationFolderSource.Path, calibrationFolderTarget.Path));
				}

				// Copy all the files
				foreach (string filePath in Directory.GetFiles(calibrationFolderSource.Path, "*.*", SearchOption.AllDirectories)) {
					s_logger.Debug("Copy file [{0}]", filePath);
					// The true argument overwrites existing files at the destination.
					File.Copy(filePath, filePath.Replace(calibrationFolderSource.Path, calibrationFolderTarget.Path), true);
				}

				// The backup note is filled only when a rename happened above; otherwise an empty
				// string is passed into the message.
				string backupMessage = null != backupBeforeCopy 
					? string.Format(s_resources.ScannerCharacteristicsBackupCopied, calibrationFolderTarget.LastFolderName, backupBeforeCopy.Path) 
					: "";
				// The third format argument depends on oldScanner: the user config file name for
				// an automatically found source, or the backup note for a hand-picked one.
				MessageBox.Show(string.Format(oldScanner 
						? s_resources.ScannerCharacteristicsChanged 
						: s_resources.ScannerCharacteristicsCopied, calibrationFolderSource.Path, calibrationFolderTarget.Path, 
							oldScanner ? SO.ApplicationSettings.Properties.Settings.Default.UserConfigFile.Name : backupMessage), 
						oldScanner 
						? s_resources.ScannerCharacteristicsChangedTitle 
						: s_resources.ScannerCharacteristicsCopiedTitle,
						MessageBoxButtons.OK, 
						MessageBoxIcon.Information);
				// The trailing separator is removed so the returned path and the regex input below
				// end with the folder name.
				result = FolderPath.RemoveDirectorySeparatorAtEnd(calibrationFolderTarget.Path);

			} else if (calibrationFolders.Length > 1) {
				// With several calibration folders the user must delete the extra ones. Returning
				// null skips the sensor load, and the constructor then throws.
				s_logger.Info("Found more than one calibration directories");
				MessageBox.Show(@"More than one '" + calibrationDir + @"\SO-20.....' Calibration directory found, please delete the wrong directories", @"Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return null;
			}

            // Captures the five digits after "SO-" when the folder name ends in the expected
            // pattern. For example, "SO-12345.01-02-123" gives "12345". When nothing matches,
            // Groups[1].Value is an empty string.
            var m_sensorSerialNumber = new Regex("SO-(\\d{5})\\.\\d\\d\\-\\d\\d\\-\\d{3,4}$")
					.Match(FolderPath.RemoveDirectorySeparatorAtEnd(result)).Groups[1].Value;

            // Sensor properties are loaded from the chosen folder with that serial, and
            // MirrorSensor is set from them. This is the only place MirrorSensor gets a value.
            SO.SensorInfo.SensorProperties.Current.Load(result, m_sensorSerialNumber);
			MirrorSensor = SO.SensorInfo.SensorProperties.Current.IsMirrorSensor();

            return result;
		}

		#region Property accessors

		/// <summary>
		/// Both values come from environment variables read once in the constructor, and each is
		/// null when its variable is unset.
		/// </summary>
		public string SSPActivationKeyURL { get; }

	    public string SSPSharePath { get; }

	    /// <summary>
	    /// Set only by the constructor, which throws before completing if no directory is found, so
	    /// any instance holds a non-null path here.
	    /// </summary>
	    public string CalibrationDirectory { get;  }

		/// <summary>
		/// Joins the calibration directory with the ConfigFileName key value. The default result is
		/// "&lt;CalibrationDirectory&gt;\Scanner.xml".
		/// </summary>
		public string ScannerXmlFilePath {
			get {
				return Path.Combine(CalibrationDirectory, ConfigFile);
			}
		}

		public string ConfigFile => m_configFile.Value;

	    /// <summary>
	    /// Like the other key-backed properties, it converts the key's string value again on each
	    /// read instead of caching a parsed value.
	    /// </summary>
	    public double PlasterFactor => NamedKey.TO_TYPE_DOUBLE(m_plasterFactor.Value);

	    public int NumThreads => NamedKey.TO_TYPE_INT(m_numThreads.Value);

	    /// <summary>
	    /// Assigned only inside InitCalibrationDirectory from the loaded sensor properties, and
	    /// false if that method returned before loading.
	    /// </summary>
	    public bool MirrorSensor { get; private set; }

	    public string ScannerMode => m_scannerMode.Value;

	    /// <summary>
	    /// Public names spell out "Difference" while the backing fields use "Diff".
	    /// </summary>
	    public double SubtractionMaxAllowedDistanceDifferenceInMM 
            => NamedKey.TO_TYPE_DOUBLE(m_subtractionMaxAllowedDistanceDiffInMM.Value);

	    public double MushbiteSubtractionMaxAllowedDistanceDifferenceInMM 
            => NamedKey.TO_TYPE_DOUBLE(m_mushbiteSubtractionMaxAllowedDistanceDiffInMM.Value);

	    public double WaxupSubtractionMaxAllowedDistanceDifferenceInMM 
            => NamedKey.TO_TYPE_DOUBLE(m_waxupSubtractionMaxAllowedDistanceDiffInMM.Value);

	    public double AbutmentSubtractionMaxAllowedDistanceDifferenceInMM 
            => NamedKey.TO_TYPE_DOUBLE(m_abutmentSubtractionMaxAllowedDistanceDiffInMM.Value);

	    public double GingivaSubtractionMaxAllowedDistanceDifferenceInMM 
            => NamedKey.TO_TYPE_DOUBLE(m_gingivaSubtractionMaxAllowedDistanceDiffInMM.Value);

	    public double AestheticPlateSubtractionMaxAllowedDistanceDifferenceInMM 
            => NamedKey.TO_TYPE_DOUBLE(m_aestheticPlateSubtractionMaxAllowedDistanceDiffInMM.Value);

	    /// <summary>
	    /// The backing field keeps the spelling "Allowd", matching its XML element name.
	    /// </summary>
	    public double SubtractionMaxAllowedNormalDifference 
            => NamedKey.TO_TYPE_DOUBLE(m_subtractionMaxAllowdNormalDiff.Value);

	    public double MushbiteSubtractionMaxAllowedNormalDifference 
            => NamedKey.TO_TYPE_DOUBLE(m_mushbiteSubtractionMaxAllowedNormalDiff.Value);

	    public double WaxupSubtractionMaxAllowedNormalDifference 
            => NamedKey.TO_TYPE_DOUBLE(m_waxupSubtractionMaxAllowedNormalDiff.Value);

	    public double AbutmentSubtractionMaxAllowedNormalDifference 
            => NamedKey.TO_TYPE_DOUBLE(m_abutmentSubtractionMaxAllowedNormalDiff.Value);

	    public double GingivaSubtractionMaxAllowedNormalDifference 
            => NamedKey.TO_TYPE_DOUBLE(m_gingivaSubtractionMaxAllowedNormalDiff.Value);

	    public double AestheticPlateSubtractionMaxAllowedNormalDifference 
            => NamedKey.TO_TYPE_DOUBLE(m_aestheticPlateSubtractionMaxAllowedNormalDiff.Value);

	    /// <summary>
	    /// The triangle counts are converted to int. The defaults range from 600 for aesthetic
	    /// plates to 2400 for waxup and gingiva.
	    /// </summary>
	    public int SubtractMinNumOfTriangles 
            => NamedKey.TO_TYPE_INT(m_subtractMinNumOfTriangles.Value);

	    public int MushbiteSubtractMinNumOfTriangles 
            => NamedKey.TO_TYPE_INT(m_mushbiteSubtractMinNumOfTriangles.Value);

	    public int WaxupSubtractMinNumOfTriangles 
            => NamedKey.TO_TYPE_INT(m_waxupSubtractMinNumOfTriangles.Value);

	    public int AbutmentSubtractMinNumOfTriangles 
            => NamedKey.TO_TYPE_INT(m_abutmentSubtractMinNumOfTriangles.Value);

	    public int GingivaSubtractMinNumOfTriangles 
            => NamedKey.TO_TYPE_INT(m_gingivaSubtractMinNumOfTriangles.Value);

	    public int AestheticPlateSubtractMinNumOfTriangles 
            => NamedKey.TO_TYPE_INT(m_aestheticPlateSubtractMinNumOfTriangles.Value);

	    /// <summary>
	    /// Converted to an int from the BorderFilter key, whose default is "0".
	    /// </summary>
	    public int BorderFilter 
            => NamedKey.TO_TYPE_INT(m_borderFilter.Value);

	    /// <summary>
	    /// MaxFillSize (default 4) and the specific fill sizes below are separate keys. Nothing in
	    /// this class derives one from another.
	    /// </summary>
	    public double MaxFillSize 
            => NamedKey.TO_TYPE_DOUBLE(m_maxFillSize.Value);

	    public double WaxUpMaxFillSize 
            => NamedKey.TO_TYPE_DOUBLE(m_waxUpMaxFillSize.Value);

	    public double BiteMaxFillSize 
            => NamedKey.TO_TYPE_DOUBLE(m_biteMaxFillSize.Value);

	    public double GingivaMaxFillSize 
            => NamedKey.TO_TYPE_DOUBLE(m_gingivaMaxFillSize.Value);

	    public double GreatHoleMaxFillSize 
            => NamedKey.TO_TYPE_DOUBLE(m_greatHoleMaxFillSize.Value);

	    public bool ScanSituFirst 
            => NamedKey.TO_TYPE_BOOL(m_scanSituFirst.Value);

	    public bool CloseSoftwareAfterFinishingAction 
            => NamedKey.TO_TYPE_BOOL(m_closeSoftwareAfterFinishingAction.Value);

	    public bool MultiDieHolderUsesRandomColors 
            => NamedKey.TO_TYPE_BOOL(m_multiDieHolderUsesRandomColors.Value);

	    public int NumberOfValidMeasurePointsToIncreaseSkipValue 
            => NamedKey.TO_TYPE_INT(m_numberOfValidMeasurePointsToIncreaseSkipValue.Value);

	    /// <summary>
	    /// Not backed by the settings file: it starts false and is set only by callers.
	    /// </summary>
	    public bool EvaluateCalibration { get; set; }

	    /// <summary>
	    /// Read once during construction to decide on control registration. Later reads only report
	    /// the key value.
	    /// </summary>
	    public bool AutoRegister 
            => NamedKey.TO_TYPE_BOOL(m_autoRegister.Value);

	    public double Viewer3DConfidenceFilter 
            => NamedKey.TO_TYPE_DOUBLE(m_viewer3DConfidenceFilter.Value);

	    /// <summary>
	    /// One of the few properties converted to float rather than double.
	    /// </summary>
	    public float Viewer3DDefaultZoomFactor 
            => NamedKey.TO_TYPE_FLOAT(m_viewer3DDefaultZoomFactor.Value);

	    public bool Viewer3DFlipMouseButtons 
            => NamedKey.TO_TYPE_BOOL(m_viewer3DFlipMouseButtons.Value);

	    public bool EnableLogging 
            => NamedKey.TO_TYPE_BOOL(m_enableLogging.Value);

	    /// <summary>
	    /// The only key-backed property with a setter. It writes the FROM_TYPE_BOOL string into the
	    /// key's Value, and the getter converts it back on the next read.
	    /// </summary>
	    public bool Viewer3DViewBar {
			get { return NamedKey.TO_TYPE_BOOL(m_viewer3DViewBar.Value); }
			set { m_viewer3DViewBar.Value = NamedKey.FROM_TYPE_BOOL(value); }
		}

        /// <summary>
        /// Reads the key whose XML element is named Helligkeit2D.
        /// </summary>
        public int Brightness2D 
            => NamedKey.TO_TYPE_INT(m_helligkeit2D.Value);

	    /// <summary>
	    /// The multi-case waxup flag is separate from the plain waxup flag, and the two have
	    /// opposite defaults.
	    /// </summary>
	    public bool FitIntoReferenceBeforeMeshingForWaxupMultiCase 
            => NamedKey.TO_TYPE_BOOL(m_fitIntoReferenceBeforeMeshingForWaxupMultiCase.Value);

	    public bool FitIntoReferenceBeforeMeshingForWaxup 
            => NamedKey.TO_TYPE_BOOL(m_fitIntoReferenceBeforeMeshingForWaxup.Value);

	    public bool FitIntoReferenceBeforeMeshingForAbutment 
            => NamedKey.TO_TYPE_BOOL(m_fitIntoReferenceBeforeMeshingForAbutment.Value);

	    public bool FitIntoReferenceBeforeMeshingForGingiva 
            => NamedKey.TO_TYPE_BOOL(m_fitIntoReferenceBeforeMeshingForGingiva.Value);

	    public bool FitIntoReferenceBeforeMeshingForMushbite 
            => NamedKey.TO_TYPE_BOOL(m_fitIntoReferenceBeforeMeshingForMushbite.Value);

	    public bool FitIntoReferenceBeforeMeshingForAestheticPlate 
            => NamedKey.TO_TYPE_BOOL(m_fitIntoReferenceBeforeMeshingForAestheticPlate.Value);

	    public double FitIntoReferenceBeforeMeshingSearchRadForWaxup 
            => NamedKey.TO_TYPE_DOUBLE(m_fitIntoReferenceBeforeMeshingSearchRadForWaxup.Value);

	    public double FitIntoReferenceBeforeMeshingSearchRadForAbutment 
            => NamedKey.TO_TYPE_DOUBLE(m_fitIntoReferenceBeforeMeshingSearchRadForAbutment.Value);

	    public double FitIntoReferenceBeforeMeshingSearchRadForGingiva 
            => NamedKey.TO_TYPE_DOUBLE(m_fitIntoReferenceBeforeMeshingSearchRadForGingiva.Value);

	    public double FitIntoReferenceBeforeMeshingSearchRadForMushbite 
            => NamedKey.TO_TYPE_DOUBLE(m_fitIntoReferenceBeforeMeshingSearchRadForMushbite.Value);

	    public double FitIntoReferenceBeforeMeshingSearchRadForAestheticPlate 
            => NamedKey.TO_TYPE_DOUBLE(m_fitIntoReferenceBeforeMeshingSearchRadForAestheticPlate.Value);

	    public bool SubtractReferenceMeasurementFromWaxup 
            => NamedKey.TO_TYPE_BOOL(m_subtractReferenceMeasurementFromWaxup.Value);

	    public bool SubtractReferenceMeasurementFromAbutment 
            => NamedKey.TO_TYPE_BOOL(m_subtractReferenceMeasurementFromAbutment.Value);

	    public bool SubtractReferenceMeasurementFromGingiva 
            => NamedKey.TO_TYPE_BOOL(m_subtractReferenceMeasurementFromGingiva.Value);

	    public bool SubtractReferenceMeasurementFromMushbite 
            => NamedKey.TO_TYPE_BOOL(m_subtractReferenceMeasurementFromMushbite.Value);

	    public bool SubtractReferenceMeasurementFromAestheticPlate 
            => NamedKey.TO_TYPE_BOOL(m_subtractReferenceMeasurementFromAestheticPlate.Value);

	    /// <summary>
	    /// Kernel size read as an int from the HeightMapGaussBlur path, with a default of 7.
	    /// </summary>
	    public int HeightMapGaussBlurKernelSize 
            => NamedKey.TO_TYPE_INT(m_heightMapGaussBlurKernelSize.Value);

	    /// <summary>
	    /// The Z properties each convert their own ElevatorAxis key and do not fall back on
	    /// StandardZ.
	    /// </summary>
	    public double StandardZ 
            => NamedKey.TO_TYPE_DOUBLE(m_standardZ.Value);

	    public double HighZ 
            => NamedKey.TO_TYPE_DOUBLE(m_highZ.Value);

	    public double LowZ 
            => NamedKey.TO_TYPE_DOUBLE(m_lowZ.Value);

	    public double CalibrationZ 
            => NamedKey.TO_TYPE_DOUBLE(m_calibrationZ.Value);

	    public double MultiDieZ 
            => NamedKey.TO_TYPE_DOUBLE(m_multiDieZ.Value);

	    /// <summary>
	    /// The articulator Z values default to 0 or 10 depending on the key, as set in the
	    /// constructor.
	    /// </summary>
	    public double ArticulatorStandardZ 
            => NamedKey.TO_TYPE_DOUBLE(m_articulatorStandardZ.Value);

	    public double ArticulatorArtexCarbonZ 
            => NamedKey.TO_TYPE_DOUBLE(m_articulatorArtexCarbonZ.Value);

	    public double ArticulatorArtexCNZ 
            => NamedKey.TO_TYPE_DOUBLE(m_articulatorArtexCNZ.Value);

	    public double ArticulatorTypePZ 
            => NamedKey.TO_TYPE_DOUBLE(m_articulatorTypePZ.Value);

	    public double ArticulatorSAMZ 
            => NamedKey.TO_TYPE_DOUBLE(m_articulatorSAMZ.Value);

	    public double ArticulatorSAM3Z 
            => NamedKey.TO_TYPE_DOUBLE(m_articulatorSAM3Z.Value);

	    public double ArticulatorGammaZ 
            => NamedKey.TO_TYPE_DOUBLE(m_articulatorGammaZ.Value);

	    public double ArticulatorAdessoSplitZ 
            => NamedKey.TO_TYPE_DOUBLE(m_articulatorAdessoSplitZ.Value);

	    public double ArticulatorDenarMarkZ 
            => NamedKey.TO_TYPE_DOUBLE(m_articulatorDenarMarkZ.Value);

	    public double TripleTrayZ 
            => NamedKey.TO_TYPE_DOUBLE(m_tripleTrayZ.Value);

	    public double AllInVestZ 
            => NamedKey.TO_TYPE_DOUBLE(m_allInVestZ.Value);

	    public double AllInZ 
            => NamedKey.TO_TYPE_DOUBLE(m_allInZ.Value);

	    /// <summary>
	    /// Backed by the field spelled m_fingeImageSharpenIterations, which reads
	    /// Sharpening/Iterations.
	    /// </summary>
	    public int FringeImageSharpenIterations 
            => NamedKey.TO_TYPE_INT(m_fingeImageSharpenIterations.Value);

	    public int FringeImageSharpenKernelSize 
            => NamedKey.TO_TYPE_INT(m_fingeImageSharpenKernelSize.Value);

	    public int FringeImageSharpenSigma 
            => NamedKey.TO_TYPE_INT(m_fringeImageSharpenSigma.Value);

	    /// <summary>
	    /// Reads the SearchRadFac element of the Matching path, with a default of 10.
	    /// </summary>
	    public double SearchRadiusFactor 
            => NamedKey.TO_TYPE_DOUBLE(m_searchRadFac.Value);

	    public double CarrierMaxCombiningDistance 
            => NamedKey.TO_TYPE_DOUBLE(m_carrierMaxCombiningDistance.Value);

	    /// <summary>
	    /// The property spells "ExCenter" while the field and the element use "Excenter".
	    /// </summary>
	    public double ExCenterMaxCombiningDistance 
            => NamedKey.TO_TYPE_DOUBLE(m_excenterMaxCombiningDistance.Value);

	    public double SpinMaxCombiningDistance 
            => NamedKey.TO_TYPE_DOUBLE(m_spinMaxCombiningDistance.Value);

	    public double WedgeMaxCombiningDistance 
            => NamedKey.TO_TYPE_DOUBLE(m_wedgeMaxCombiningDistance.Value);

	    public double MaxCombiningDistance 
            => NamedKey.TO_TYPE_DOUBLE(m_maxCombiningDistance.Value);

	    /// <summary>
	    /// Both values are returned as the raw strings from the file, or as empty strings by
	    /// default.
	    /// </summary>
	    public string OemProductVersion => m_oemProductVersion.Value;

	    public string BaseAppName => m_baseAppName.Value;

	    public bool ShowVerboseSecondDieText 
            => NamedKey.TO_TYPE_BOOL(m_showVerboseSecondDieText.Value);

	    public bool AllowCustomProjectorLogo 
            => NamedKey.TO_TYPE_BOOL(m_allowCustomProjectorLogo.Value);

	    /// <summary>
	    /// Reads SegmentationRadius, whose default string is empty, through TO_TYPE_DOUBLE.
	    /// </summary>
	    public double SegmentationRadius 
            => NamedKey.TO_TYPE_DOUBLE(m_segmentationRadius.Value);

	    /// <summary>
	    /// Int for the adapter offset, but float for the two offsets below, although all three are
	    /// in micrometres.
	    /// </summary>
	    public int MultiDieAdapterCuttingOffsetInMicroMeter 
            => NamedKey.TO_TYPE_INT(m_multiDieAdapterCuttingOffsetInMicroMeter.Value);

	    public float UniversalPlateCuttingOffsetInMicroMeter 
            => NamedKey.TO_TYPE_FLOAT(m_universalPlateCuttingOffsetInMicroMeter.Value);

	    public float SlotBarCuttingOffsetInMicroMeter 
            => NamedKey.TO_TYPE_FLOAT(m_slotBarCuttingOffsetInMicroMeter.Value);

	    public double MaximumSizeOfMeshHolesToBeFilled 
            => NamedKey.TO_TYPE_DOUBLE(m_maximumSizeOfMeshHolesToBeFilled.Value);

	    /// <summary>
	    /// Assigned only in the constructor, either from the semicolon list or as a one-element
	    /// array holding 0.
	    /// </summary>
	    public float[] Viewer3DRescanSpinOffsets { get; }

	    /// <summary>
	    /// Converted to an int, with a default of 5 angles.
	    /// </summary>
	    public int Viewer3DRescan360DegreeNumberOfAngles 
            => NamedKey.TO_TYPE_INT(m_viewer3DRescan360DegreeNumberOfAngles.Value);

	    public int MinimumFreeDriveStorageInMegaBytes 
            => NamedKey.TO_TYPE_INT(m_minimumFreeDriveStorageInMegaBytes.Value);

	    public bool UseDualSensorMerging 
            => NamedKey.TO_TYPE_BOOL(m_useDualSensorMerging.Value);

	    public bool ShowIsolatedPcmFilesDuringVerificationStep 
            => NamedKey.TO_TYPE_BOOL(m_showIsolatedPcmFilesDuringVerificationStep.Value);

		#endregion Property accessors

        #region Read-Only Properties

        /// <summary>
        /// Null when Scanner.xml is missing or failed to load. It is set only by
        /// LoadDeviceCharacteristics.
        /// </summary>
        public XmlInterface DeviceInterface { get; private set; }

        #endregion Read Only Properties

        #region Singleton accessor
		/// <summary>
		/// get the single instance.
		/// </summary>
		/// <returns>a reference to the SystemSettings.</returns>
		public static SystemSettings Instance { get { return m_instance.Value; } }
		#endregion Singleton accessor

        /// <summary>
        /// This and the three antagonist strings below are plain settable values with initial
        /// values. They are not read from or written to the settings file.
        /// </summary>
        public double SpringForce { get; set; } = 0.9833333333333333;

        /// <summary>
        /// Start as empty strings and change only through their setters.
        /// </summary>
        public string AntagonistArticulatorAxisPoint1 { get; set; } = "";

        public string AntagonistArticulatorAxisPoint2 { get; set; } = "";

        public string AntagonistArticulatorTrafo { get; set; } = "";

        #region Singleton implementation

        #region Methods and properties
        /// <summary>
		/// use Lazy<T> to handle thread safety.
		/// </summary>
		private static readonly Lazy<SystemSettings> m_instance = new Lazy<SystemSettings>(() => new SystemSettings());
		#endregion Methods and properties

		#endregion Singleton implementation

		#region Private static vars
		
		/// <summary>
		/// reference to the log facility
		/// </summary>
        private static readonly Logger s_logger = Logger.GetLogger("SystemSettings");

		/// <summary>
		/// reference to the resource manager
		/// </summary>
        private static readonly ResourceManager s_resources = ResourceManager.Instance;

        #endregion Private static vars

        /////////////////////
        // Cabin-Monitor Parameters
        /////////////////////

        public double ObjectDetectionRegionMinimumCoverage
            => NamedKey.TO_TYPE_DOUBLE(m_objectDetectionRegionMinimumCoverage.Value);

        /// <summary>
        /// These properties convert their keys from the ObjectDetection path and have no setters.
        /// </summary>
        public double ObjectDetectionRegionMaxCoverageChangeBetweenFrames
            => NamedKey.TO_TYPE_DOUBLE(m_objectDetectionRegionMaxCoverageChangeBetweenFrames.Value);

        public double ObjectDetectionRegionMaxAverageZShiftMM
            => NamedKey.TO_TYPE_DOUBLE(m_objectDetectionRegionMaxAverageZShiftMM.Value);

        public double ObjectDetectionRegionMaxChangeOfSmoothedAverageZMM
            => NamedKey.TO_TYPE_DOUBLE(m_objectDetectionRegionMaxChangeOfSmoothedAverageZMM.Value);

        /////////////////////
        // Multi-Die Parameters
        /////////////////////

        public double MultiDieCuttingMinThickness
            => NamedKey.TO_TYPE_DOUBLE(m_multiDieCuttingMinThickness.Value);

        /// <summary>
        /// Converted from the MultiDie MinArea key, with a default of 12.
        /// </summary>
        public double MultiDieCuttingMinArea
            => NamedKey.TO_TYPE_DOUBLE(m_multiDieCuttingMinArea.Value);

        public double MultiDieCuttingRelMinDensity
            => NamedKey.TO_TYPE_DOUBLE(m_multiDieCuttingRelMinDensity.Value);

        public double MultiDieCuttingMinFragmentSizeRatio
            => NamedKey.TO_TYPE_DOUBLE(m_multiDieCuttingMinFragSizeRatio.Value);


        /////////////////////
        // Multi-Die-Plus Parameters
        /////////////////////

        public bool MultiDiePlusInitialICP
            => NamedKey.TO_TYPE_BOOL(m_multiDiePlusInitialIcp.Value);

        /// <summary>
        /// The two ICP flags are independent booleans: InitialICP defaults to true and FinalICP to
        /// false.
        /// </summary>
        public bool MultiDiePlusFinalICP
            => NamedKey.TO_TYPE_BOOL(m_multiDiePlusFinalIcp.Value);

        public double MultiDiePlusSubtractRadius
            => NamedKey.TO_TYPE_DOUBLE(m_multiDiePlusSubtractRadius.Value);

        /// <summary>
        /// The reduce radius and subtract radius are separate keys that both default to 0.2.
        /// </summary>
        public double MultiDiePlusReduceRadius
            => NamedKey.TO_TYPE_DOUBLE(m_multiDiePlusReduceRadius.Value);

        public double MultiDiePlusReduceSigma
            => NamedKey.TO_TYPE_DOUBLE(m_multiDiePlusReduceSigma.Value);


        /////////////////////
        // All private variables for the Parameters
        /////////////////////
        #region Private System Parameter Variables
        private readonly NamedKey m_objectDetectionRegionMinimumCoverage;
        /// <summary>
        /// All NamedKey fields are readonly and assigned only inside the constructor's try block.
        /// If that block fails, the process exits before any of them is used.
        /// </summary>
        private readonly NamedKey m_objectDetectionRegionMaxCoverageChangeBetweenFrames;
        private readonly NamedKey m_objectDetectionRegionMaxAverageZShiftMM;
        private readonly NamedKey m_objectDetectionRegionMaxChangeOfSmoothedAverageZMM;

        private readonly NamedKey m_multiDieCuttingMinThickness;
        private readonly NamedKey m_multiDieCuttingMinArea;
        private readonly NamedKey m_multiDieCuttingRelMinDensity;
        private readonly NamedKey m_multiDieCuttingMinFragSizeRatio;

        private readonly NamedKey m_multiDiePlusInitialIcp;
        private readonly NamedKey m_multiDiePlusFinalIcp;
        private readonly NamedKey m_multiDiePlusSubtractRadius;
        private readonly NamedKey m_multiDiePlusReduceRadius;
        private readonly NamedKey m_multiDiePlusReduceSigma;

        /// <summary>
        /// Null when the environment variable is unset, in which case the override path check fails
        /// and it is never added as a candidate.
        /// </summary>
        private readonly string m_calibrationDirectoryOverwrite;

		/// <summary>
		/// Backs ConfigFile and ScannerXmlFilePath.
		/// </summary>
		private readonly NamedKey m_configFile;

		private readonly NamedKey m_plasterFactor;
		private readonly NamedKey m_numThreads;
		/// <summary>
		/// The only string key in this group that uses the explicit Read/Write flags.
		/// </summary>
		private readonly NamedKey m_scannerMode;

		// subtraction settings
		private readonly NamedKey m_subtractionMaxAllowedDistanceDiffInMM;
		private readonly NamedKey m_mushbiteSubtractionMaxAllowedDistanceDiffInMM;
		private readonly NamedKey m_waxupSubtractionMaxAllowedDistanceDiffInMM;
		private readonly NamedKey m_abutmentSubtractionMaxAllowedDistanceDiffInMM;
		private readonly NamedKey m_gingivaSubtractionMaxAllowedDistanceDiffInMM;
		private readonly NamedKey m_aestheticPlateSubtractionMaxAllowedDistanceDiffInMM;

		/// <summary>
		/// Spelled "Allowd" like its XML element name.
		/// </summary>
		private readonly NamedKey m_subtractionMaxAllowdNormalDiff;
		private readonly NamedKey m_mushbiteSubtractionMaxAllowedNormalDiff;
		private readonly NamedKey m_waxupSubtractionMaxAllowedNormalDiff;
		private readonly NamedKey m_abutmentSubtractionMaxAllowedNormalDiff;
		private readonly NamedKey m_gingivaSubtractionMaxAllowedNormalDiff;
		private readonly NamedKey m_aestheticPlateSubtractionMaxAllowedNormalDiff;

		private readonly NamedKey m_subtractMinNumOfTriangles;
		private readonly NamedKey m_mushbiteSubtractMinNumOfTriangles;
		private readonly NamedKey m_waxupSubtractMinNumOfTriangles;
		private readonly NamedKey m_abutmentSubtractMinNumOfTriangles;
		private readonly NamedKey m_gingivaSubtractMinNumOfTriangles;
		private readonly NamedKey m_aestheticPlateSubtractMinNumOfTriangles;

		private readonly NamedKey m_borderFilter;
		private readonly NamedKey m_maxFillSize;
		private readonly NamedKey m_waxUpMaxFillSize;
		private readonly NamedKey m_biteMaxFillSize;
		private readonly NamedKey m_gingivaMaxFillSize;
		private readonly NamedKey m_greatHoleMaxFillSize;
		private readonly NamedKey m_scanSituFirst;
		private readonly NamedKey m_closeSoftwareAfterFinishingAction;
		private readonly NamedKey m_multiDieHolderUsesRandomColors;
		private readonly NamedKey m_numberOfValidMeasurePointsToIncreaseSkipValue;
		private readonly NamedKey m_autoRegister;
		private readonly NamedKey m_viewer3DConfidenceFilter;
		private readonly NamedKey m_viewer3DDefaultZoomFactor;
		private readonly NamedKey m_viewer3DFlipMouseButtons;
		private readonly NamedKey m_enableLogging;
		private readonly NamedKey m_viewer3DViewBar;

		/// <summary>
		/// Backs Brightness2D.
		/// </summary>
		private readonly NamedKey m_helligkeit2D;

		private readonly NamedKey m_fitIntoReferenceBeforeMeshingForWaxupMultiCase;
		private readonly NamedKey m_fitIntoReferenceBeforeMeshingForWaxup;
		private readonly NamedKey m_fitIntoReferenceBeforeMeshingForAbutment;
		private readonly NamedKey m_fitIntoReferenceBeforeMeshingForGingiva;
		private readonly NamedKey m_fitIntoReferenceBeforeMeshingForMushbite;
		private readonly NamedKey m_fitIntoReferenceBeforeMeshingForAestheticPlate;

		private readonly NamedKey m_fitIntoReferenceBeforeMeshingSearchRadForWaxup;
		private readonly NamedKey m_fitIntoReferenceBeforeMeshingSearchRadForAbutment;
		private readonly NamedKey m_fitIntoReferenceBeforeMeshingSearchRadForGingiva;
		private readonly NamedKey m_fitIntoReferenceBeforeMeshingSearchRadForMushbite;
		private readonly NamedKey m_fitIntoReferenceBeforeMeshingSearchRadForAestheticPlate;

		private readonly NamedKey m_subtractReferenceMeasurementFromWaxup;
		private readonly NamedKey m_subtractReferenceMeasurementFromAbutment;
		private readonly NamedKey m_subtractReferenceMeasurementFromGingiva;
		private readonly NamedKey m_subtractReferenceMeasurementFromMushbite;
		private readonly NamedKey m_subtractReferenceMeasurementFromAestheticPlate;

		private readonly NamedKey m_heightMapGaussBlurKernelSize;

		private readonly NamedKey m_standardZ;
		private readonly NamedKey m_highZ;
		private readonly NamedKey m_lowZ;
		private readonly NamedKey m_calibrationZ;
		private readonly NamedKey m_multiDieZ;
		private readonly NamedKey m_articulatorStandardZ;
		private readonly NamedKey m_articulatorArtexCarbonZ;
		private readonly NamedKey m_articulatorArtexCNZ;
		private readonly NamedKey m_articulatorTypePZ;
		private readonly NamedKey m_articulatorSAMZ;
		private readonly NamedKey m_articulatorSAM3Z;
		private readonly NamedKey m_articulatorGammaZ;
		private readonly NamedKey m_articulatorAdessoSplitZ;
		private readonly NamedKey m_articulatorDenarMarkZ;
		private readonly NamedKey m_tripleTrayZ;
		private readonly NamedKey m_allInVestZ;
		private readonly NamedKey m_allInZ;

		/// <summary>
		/// The "finge" spelling appears only in these two field names; the properties are spelled
		/// Fringe.
		/// </summary>
		private readonly NamedKey m_fingeImageSharpenIterations;
		private readonly NamedKey m_fingeImageSharpenKernelSize;
		private readonly NamedKey m_fringeImageSharpenSigma;

		private readonly NamedKey m_searchRadFac;

		private readonly NamedKey m_carrierMaxCombiningDistance;
		private readonly NamedKey m_excenterMaxCombiningDistance;
		private readonly NamedKey m_spinMaxCombiningDistance;
		private readonly NamedKey m_wedgeMaxCombiningDistance;
		private readonly NamedKey m_maxCombiningDistance;

		/// <summary>
		/// Both keys are plain strings with empty defaults.
		/// </summary>
		private readonly NamedKey m_oemProductVersion;
		private readonly NamedKey m_baseAppName;

		private readonly NamedKey m_showVerboseSecondDieText;

		private readonly NamedKey m_allowCustomProjectorLogo;
        private readonly NamedKey m_segmentationRadius;

        private readonly NamedKey m_multiDieAdapterCuttingOffsetInMicroMeter;
        /// <summary>
        /// Both of these are read as floats.
        /// </summary>
        private readonly NamedKey m_universalPlateCuttingOffsetInMicroMeter;
        private readonly NamedKey m_slotBarCuttingOffsetInMicroMeter;

        private readonly NamedKey m_maximumSizeOfMeshHolesToBeFilled;

        private readonly NamedKey m_viewer3DRescan360DegreeNumberOfAngles;

        private readonly NamedKey m_minimumFreeDriveStorageInMegaBytes;

        private readonly NamedKey m_useDualSensorMerging;

        private readonly NamedKey m_showIsolatedPcmFilesDuringVerificationStep;
        #endregion Private System Parameter Variables

        /// <summary>
        /// Find a folder to get the sensor calibration from just like in the former versions.
        /// </summary>
        private static FolderPath GetFormerInstallationPathFor() {

            // Starts unassigned; each case of the switch assigns it.
            FolderPath formerInstallationPath;
            // The OEM value comes from the application's default settings, not from the system
            // settings XML.
            switch (SO.ApplicationSettings.Properties.Settings.Default.OEM) {
                case OemTypes.Default:
                    // Environment.ExpandEnvironmentVariables replaces %ProgramFiles% with the
                    // machine's program files folder.
                    formerInstallationPath = new FolderPath(Environment.ExpandEnvironmentVariables(@"%ProgramFiles%\x0003D-Scanner\Activity\"));
                    break;
                case OemTypes.TelviRen:
                    // This case uses %ProgramFiles(x86)%, which is expanded the same way.
                    formerInstallationPath = new FolderPath(Environment.ExpandEnvironmentVariables(@"%ProgramFiles(x86)%\x0003D-Scanner\CeramillMap\"));
                    break;
                default:
                    // Any other OEM value gives null, and the caller adds the former installation
                    // candidate only when it is not null.
                    formerInstallationPath = null;
                    break;
            }

            // The path is returned without checking that it exists. The caller's candidate loop
            // tests existence before searching it.
            return formerInstallationPath;
        }
    }
}
