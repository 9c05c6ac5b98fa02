/*
 * Sets up process-wide configuration for the application as static NamedKey fields on a partial
 * class, and the static constructor runs InitClass once. InitClass fixes the numeric culture to
 * de-DE and insists on a comma decimal separator. It can hand focus to an already running instance
 * of the same program and stop early, and it reads three environment variables. It then creates a
 * few keys with string defaults, loads the settings XML through NamedKey.LoadXmlDocument and calls
 * makeXmlKeys. Any failure inside that stage shows a message box and ends the process.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using CommonWin32.API;
using System.Xml.Schema;
using SO.Resources;
using SO_Reflection;
using BelvoVex;
using SO_Text;

namespace Tools
{
    public partial class ActivityRegKey : ResourceDirectories
    {
        /// <summary>
        /// Assigned in the static constructor before InitClass runs, because InitClass logs on its
        /// first line.
        /// </summary>
        protected static Logger log;

        /// <summary>
        /// Supplies the localized texts for the error messages and message boxes below; as a static
        /// field initializer it is set before the static constructor body runs.
        /// </summary>
        static readonly ResourceManager s_resources = ResourceManager.Instance;

        /// <summary>
        /// Starts as null; nothing in the code shown here assigns it.
        /// </summary>
        public static XmlInterface DeviceInterface = null;
        /// <summary>
        /// Hides the inherited LastKey with 'new' and simply forwards to NamedKey.LastKey.
        /// </summary>
        public new static NamedKey LastKey => NamedKey.LastKey;
        public static string Activity = "Activity";

        /// <summary>
        /// Cleared at the start of every InitClass call and set to true only after the settings
        /// file has loaded and makeXmlKeys has returned; it stays false when InitClass returns
        /// early because another instance was found.
        /// </summary>
        public static bool bInitialized = false;

        public static NamedKey ObjectDetectionRegionMinimumCoverage;
        public static NamedKey ObjectDetectionRegionMaxCoverageChangeBetweenFrames;
        public static NamedKey ObjectDetectionRegionMaxAverageZShiftMM;
        public static NamedKey ObjectDetectionRegionMaxChangeOfSmoothedAverageZMM;
        public static NamedKey MultiDieCuttingMinThickness;
        public static NamedKey MultiDieCuttingMinArea;
        public static NamedKey MultiDieCuttingRelMinDensity;
        public static NamedKey MultiDieCuttingMinFragSizeRatio;
        public static NamedKey UseCylinderCuttingForMultiDie;
        public static NamedKey InvertImpressionUpperJaw;
        public static NamedKey InvertImpressionLowerJaw;
        public static NamedKey InvertImpressionVestibular;

        /// <summary>
        /// These three hold raw environment variable values and are null when the variable is not
        /// defined.
        /// </summary>
        public static string CalDirOverwrite;
        public static string SSPActivationKeyURL;
        public static string SSPSharePath;

        public static NamedKey ServiceDir;
        public static NamedKey CalDir;
        public static NamedKey CameraName;
        public static NamedKey ComPortNrSearchList;
        public static NamedKey ComPortInterface;
        public static NamedKey ComPortAfterCommandDelay;

        public static NamedKey ConfigFile;
        public static NamedKey Version;
        public static NamedKey ProjectSTLName;
        public static NamedKey ProjectZipFile;
        public static NamedKey BiteExtension;
        public static NamedKey DataFormat;
        public static NamedKey PlasterFactor;
        public static NamedKey MultiScanAngle;
        public static NamedKey NumThreads;

        public static bool bMirrorSensor = false;

        public static NamedKey AxesParallel;
        public static NamedKey ScannerMode;

        public static NamedKey HasSingleFrontLED;

        public static NamedKey SpringForce;
        public static NamedKey SubtractionMaxAllowedDistanceDiffInMM;
        public static NamedKey MushbiteSubtractionMaxAllowedDistanceDiffInMM;
        public static NamedKey WaxupSubtractionMaxAllowedDistanceDiffInMM;
        public static NamedKey AbutmentSubtractionMaxAllowedDistanceDiffInMM;
        public static NamedKey GingivaSubtractionMaxAllowedDistanceDiffInMM;
        public static NamedKey AestheticPlateSubtractionMaxAllowedDistanceDiffInMM;
        public static NamedKey SubtractionMaxAllowdNormalDiff;
        public static NamedKey MushbiteSubtractionMaxAllowedNormalDiff;
        public static NamedKey WaxupSubtractionMaxAllowedNormalDiff;
        public static NamedKey AbutmentSubtractionMaxAllowedNormalDiff;
        public static NamedKey GingivaSubtractionMaxAllowedNormalDiff;
        public static NamedKey AestheticPlateSubtractionMaxAllowedNormalDiff;
        public static NamedKey SubtractMinNumOfTriangles;
        public static NamedKey MushbiteSubtractMinNumOfTriangles;
        public static NamedKey WaxupSubtractMinNumOfTriangles;
        public static NamedKey AbutmentSubtractMinNumOfTriangles;
        public static NamedKey GingivaSubtractMinNumOfTriangles;
        public static NamedKey AestheticPlateSubtractMinNumOfTriangles;
        public static NamedKey BorderFilter;
        public static NamedKey MaxFillSize;
        public static NamedKey WaxUpMaxFillSize;
        public static NamedKey BiteMaxFillSize;
        public static NamedKey GingivaMaxFillSize;
        public static NamedKey GreatHoleMaxFillSize;
        public static NamedKey ScanSituFirst;
        public static NamedKey ShowScanMushbiteFirstOption;
        public static NamedKey CloseSoftwareAfterFinishingAction;

        public static NamedKey ShowMultiCaseAlignmentOption;

        public static NamedKey MultiDieHolderUsesRandomColors;

        public static NamedKey NumberOfMeasurementsForNoiseReduction;
        public static NamedKey NumberOfValidMeasurePointsToIncreaseSkipValue;
        public static NamedKey EvaluateCalibration;

        public static NamedKey AutoRegister;

        public static NamedKey Viewer3DConfidenceFilter;
        public static NamedKey Viewer3DDefaultZoomFactor;
        public static NamedKey Viewer3DFlipMouseButtons;
        public static NamedKey Viewer3DMode;
        public static NamedKey DeleteScandataOnExit;
        public static NamedKey EnableLogging;
        public static NamedKey Logfile;

        public static NamedKey Viewer3DViewBar;

        public static NamedKey Helligkeit2D;
        public static NamedKey DebugInfo;

        public static NamedKey CreateRegisteredVestibularMeshAvailable;

        public static NamedKey FitIntoReferenceBeforeMeshingForWaxupMultiCase;
        public static NamedKey FitIntoReferenceBeforeMeshingForWaxup;
        public static NamedKey FitIntoReferenceBeforeMeshingForAbutment;
        public static NamedKey FitIntoReferenceBeforeMeshingForGingiva;
        public static NamedKey FitIntoReferenceBeforeMeshingForMushbite;
        public static NamedKey FitIntoReferenceBeforeMeshingForAestheticPlate;

        public static NamedKey FitIntoReferenceBeforeMeshingSearchRadForWaxupMultiCase;
        public static NamedKey FitIntoReferenceBeforeMeshingSearchRadForWaxup;
        public static NamedKey FitIntoReferenceBeforeMeshingSearchRadForAbutment;
        public static NamedKey FitIntoReferenceBeforeMeshingSearchRadForGingiva;
        public static NamedKey FitIntoReferenceBeforeMeshingSearchRadForMushbite;
        public static NamedKey FitIntoReferenceBeforeMeshingSearchRadForAestheticPlate;

        public static NamedKey SubtractReferenceMeasurementFromWaxupMultiCase;
        public static NamedKey SubtractReferenceMeasurementFromWaxup;
        public static NamedKey SubtractReferenceMeasurementFromAbutment;
        public static NamedKey SubtractReferenceMeasurementFromGingiva;
        public static NamedKey SubtractReferenceMeasurementFromMushbite;
        public static NamedKey SubtractReferenceMeasurementFromAestheticPlate;

        public static NamedKey HeightMapGaussBlurKernelSize;
        public static NamedKey HeightMapGaussBlurSigma;

        public static NamedKey StandardZ;
        public static NamedKey HighZ;
        public static NamedKey LowZ;
        public static NamedKey CalibrationZ;

        public static NamedKey MultiDieZ;
        public static NamedKey ArticulatorStandardZ;
        public static NamedKey ArticulatorArtexCarbonZ;
        public static NamedKey ArticulatorArtexCNZ;
        public static NamedKey ArticulatorTypePZ;
        public static NamedKey ArticulatorSAMZ;
        public static NamedKey ArticulatorSAM3Z;
        public static NamedKey ArticulatorGammaZ;
        public static NamedKey ArticulatorAdessoSplitZ;
        public static NamedKey ArticulatorDenarMarkZ;
        public static NamedKey TripleTrayZ;
        public static NamedKey AllInVestZ;
        public static NamedKey AllInZ;

        public static NamedKey AntagonistArticulatorAxisPoint1;
        public static NamedKey AntagonistArticulatorAxisPoint2;
        public static NamedKey AntagonistArticulatorTrafo;
        public static NamedKey AntagonistArticulatorTrafoLower;

        public static NamedKey FringeImageSharpenIterations;
        public static NamedKey FringeImageSharpenKernelSize;
        public static NamedKey FringeImageSharpenSigma;

        public static NamedKey SearchRadFac;

        public static NamedKey CarrierMaxCombiningDistance;
        public static NamedKey ExcenterMaxCombiningDistance;
        public static NamedKey SpinMaxCombiningDistance;
        public static NamedKey WedgeMaxCombiningDistance;
        public static NamedKey MaxCombiningDistance;

        public static NamedKey AlwaysAddMeasurementToEverySlot;

        public static NamedKey WarnIfCalibrationIsNotOK;

        public static NamedKey OemProductVersion;

        public static NamedKey BaseAppName;

        public static NamedKey ShowVerboseSecondDieText;

        public static NamedKey AllowCustomProjectorLogo;

        public static NamedKey SegmentationRadius;

        public static NamedKey MultiDieAdapterCuttingOffsetInMicroMeter;
        public static NamedKey UniversalPlateCuttingOffsetInMicroMeter;
        public static NamedKey SlotBarCuttingOffsetInMicroMeter;

        public static NamedKey MaximumSizeOfMeshHolesToBeFilled;

        /// <summary>
        /// A plain float array rather than a NamedKey, so it is not created by the key set-up shown
        /// in InitClass.
        /// </summary>
        public static float[] Viewer3DRescanSpinOffsets;
        public static NamedKey Viewer3DRescan360DegreeNumberOfAngles;

        public static NamedKey MinimumFreeDriveStorageInMegaBytes;

        static NamedKey m_useDualSensorMerging;

        protected static NamedKey CompanyMode;

        #region Static initialization

        /// <summary>
        /// Initializes this class
        /// </summary>
        static ActivityRegKey()
        {
            // The logger must exist before InitClass, which logs immediately.
            log = Logger.GetLogger("ActivityRegKey");

            // When no application object has been set yet, a default SO_ActivityApp is created
            // with a null argument before initialization continues.
            if (SO_App.Current == null)
            {
                SO_App.Current = new SO_ActivityApp(null);
            }

            // Both flags are true here, so the first touch of this class may focus another running
            // instance. In that case InitClass returns false, the static constructor completes
            // anyway, and bInitialized stays false.
            InitClass(true, true);
        }

        public static bool InitClass(bool setForegroundWindow, bool showfileCopyDialog)
        {
            log.Trace("ActRegKey::InitClass()");
            // The culture is fixed to de-DE rather than taken from the machine, so numbers are
            // serialized the same way on every computer.
            string locale = "de-DE";
            bInitialized = false;
            NumericalSerializer.Culture = new CultureInfo(locale);

            // A CultureInfo built from a name uses the user's regional overrides when that name is
            // the current Windows culture. A user on de-DE who changed the separator to '.'
            // therefore fails here. The throw happens before the try block below, so it is not
            // turned into a message box and escapes InitClass; from the static constructor it
            // surfaces as a TypeInitializationException.
            if (! NumericalSerializer.Culture.NumberFormat.NumberDecimalSeparator.Equals(","))
            {
                throw new Exception($"The character '{NumericalSerializer.Culture.NumberFormat.NumberDecimalSeparator}' has been chosen to replace the comma character ',' as the number decimal separator for the \"{locale}\" region on this operating system. Please restore the comma character as the number decimal separator for the region on this computer to allow for the reliable operation of Activity.");
            }

            log.Debug("3D process name checking");
            // Only when asked does it look for another instance. A match ends InitClass with false
            // before any settings are read.
            if (setForegroundWindow)
            {
                Process p = SetForegroundWindowRunning3DScannerProcess();
                if (p != null)
                { // don't start a new process
                    log.Warn("ActivityRegKey::InitClass() premature return.");
                    return false;
                }
            }
            log.Debug("DONE.");

            log.Debug("Reading environment variables");
            // Step 2 - read environment- variables
            CalDirOverwrite = GetEnvVariable("ActivityKalibration_Dental_CalibrationDirectory");
            SSPActivationKeyURL = GetEnvVariable("ActivityKalibration_Dental_SSPActivationKeyURL");
            SSPSharePath = GetEnvVariable("ActivityKalibration_Dental_SSPSharePath");
            // Both catch blocks below show a message box and call Environment.Exit, so after a
            // failure in this block control never reaches the return at the end.
            try
            { // to catch file not found and other problems reading the config  file
                // These keys are constructed with string defaults before the settings document is
                // loaded. The combining distances default to "-1", and the camera name and
                // antagonist keys default to an empty string.
                EvaluateCalibration = new NamedKey("EvaluateCalibration", "false");

                CarrierMaxCombiningDistance = new NamedKey("CarrierMaxCombiningDistance", "-1");
                ExcenterMaxCombiningDistance = new NamedKey("ExcenterMaxCombiningDistance", "-1");
                SpinMaxCombiningDistance = new NamedKey("SpinMaxCombiningDistance", "-1");
                WedgeMaxCombiningDistance = new NamedKey("WedgeMaxCombiningDistance", "-1");
                MaxCombiningDistance = new NamedKey("MaxCombiningDistance", "-1");

                HasSingleFrontLED = new NamedKey("HasSingleFrontLED", "false");

                SpringForce = new NamedKey("SpringForce", "0.9833333333333333333");

                CameraName = new NamedKey("CameraName", "");

                AntagonistArticulatorAxisPoint1 = new NamedKey("AntagonistArticulatorAxisPoint1", "");
                AntagonistArticulatorAxisPoint2 = new NamedKey("AntagonistArticulatorAxisPoint2", "");
                AntagonistArticulatorTrafo = new NamedKey("AntagonistArticulatorTrafo", "");
                AntagonistArticulatorTrafoLower = new NamedKey("AntagonistArticulatorTrafoLower", "");
                log.Debug("DONE.");
                try
                {  // to read the config with additional missing key exception
                    // Step 4 - read config file
                    log.Debug("Loading settings from [{0}]", ResourceDirectories.PathToSettingsFile.Path);
                    // Loads the settings document from the configured path. Any exception here is
                    // rethrown as a plain Exception carrying the localized text and the original
                    // as inner exception.
                    NamedKey.LoadXmlDocument(ResourceDirectories.PathToSettingsFile);
                    log.Debug("DONE.");
                }
                catch (Exception ex)
                {
                    // The message is filled with the lowercase system name, the settings path and
                    // the original message. Because the wrap is a plain Exception, a schema
                    // validation error raised while loading lands in the generic catch below, not
                    // in the XmlSchemaValidationException catch; that catch only sees such errors
                    // from the rest of this block, such as makeXmlKeys.
                    throw new Exception(
                                        String.Format(s_resources.ErrorWhenReadingSettingsFile,
                                                      s_resources.SystemLowerCase,
                                                      ResourceDirectories.PathToSettingsFile,
                                                      ex.Message),
                                        ex
                                        );
                }


            #region Parameters read out by DeviceConfigurationForm::InputSection
                log.Debug("Making XML keys");
                // Called only after the settings document has loaded successfully.
                makeXmlKeys();
                log.Debug("DONE.");
            #endregion

                // Reached only when every step above has succeeded.
                bInitialized = true;
                log.Debug("ActRegKey::InitClass() DONE.");
            }
            catch (XmlSchemaValidationException XmlSchemaException)
            {
                // Line and column of the schema error are logged and repeated in the message box
                // so the faulty spot in the XML can be found.
                log.Error(XmlSchemaException, "XmlSchemaValidationException at line {0}, column {1}", XmlSchemaException.LineNumber, XmlSchemaException.LinePosition);
                string messageBoxText = $"At line {XmlSchemaException.LineNumber}, column {XmlSchemaException.LinePosition}: '{XmlSchemaException.Message}'";
                System.Windows.Forms.MessageBox.Show(s_resources.ErrorWhenInitializingApplication + messageBoxText,
                s_resources.ErrorWhenInitializingApplicationTitle, System.Windows.Forms.MessageBoxButtons.OK, MessageBoxIcon.Error);
                // Ends the whole process with exit code 0 right after the user closes the message
                // box.
                Environment.Exit(0);
            }         
            catch (Exception exception)
            {
                // Only the message text is logged, at debug level, before the user sees it.
                log.Debug("Exception [{0}]", exception.Message);
                System.Windows.Forms.MessageBox.Show(s_resources.ErrorWhenInitializingApplication + exception.Message,
                s_resources.ErrorWhenInitializingApplicationTitle, System.Windows.Forms.MessageBoxButtons.OK, MessageBoxIcon.Error);
                // Ends the process the same way as a schema error, with exit code 0.
                Environment.Exit(0);
            }
            // Returns true on the success path, or false if bInitialized was never set because the
            // try block failed before its end.
            return bInitialized;
        }
        #endregion

        #region Environment variable reading
        /// <summary>
        /// Reads an environment variable for name.
        /// Returns null if variable named name is not defined.
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public static string GetEnvVariable(string  name)
        {
            // Returns null for an undefined variable. A defined variable is logged at info level
            // together with its value, including an empty value.
            string value = Environment.GetEnvironmentVariable(name);
            if( value != null )
                log.Info("Found '" + name + "': '" + value + "'");
            return value;
        }
        #endregion
        #region other functions

        /// <summary>
        /// Uses the first command-line argument as the program path. It returns the file name
        /// without extension only when that path names an existing file, so "Activity.exe" gives
        /// "Activity", while a path that cannot be found gives an empty string.
        /// </summary>
        static public string GetExeName()
        {
            string s = Environment.GetCommandLineArgs()[0];

            if ((s != null)
                && (s.Length > 0)
                && System.IO.File.Exists(s))
            {
                return System.IO.Path.GetFileNameWithoutExtension(s);
            }
            return "";
        }

        /// <summary>
        /// Looks for another instance of the current program and gives it focus. Each other process
        /// is first tested for one of the listed name fragments, then its ToString text is compared
        /// with the current process's ToString text, which for Process includes the process name.
        /// It returns the matching process or null.
        /// </summary>
        public static Process SetForegroundWindowRunning3DScannerProcess()
        {
            try
            {
                Process pCurrent = Process.GetCurrentProcess();
                Process[] pRunning = Process.GetProcesses();
                // Guards against missing process data; null means "no other instance", so
                // InitClass carries on normally.
                if (pCurrent == null)
                {
                    return null;
                }
                if (pRunning == null)
                {
                    return null;
                }

                // Walks every running process except the current one, found by comparing process
                // Ids.
                for (int i = 0; i < pRunning.Length; i++)
                {
                    if (pRunning[i].Id != pCurrent.Id)
                    {
                        string pRunningString = pRunning[i].ToString().ToUpperInvariant();
                        string pCurrentString = pCurrent.ToString().ToUpperInvariant();
                        // bCheck starts true and turns false at the first name fragment found. The
                        // later tests are skipped once one matches, and because the second through
                        // fourth fragments all contain "ACTIVITY", those three can only match when
                        // the first already has.
                        bool bCheck = true;
                        if (bCheck && pRunningString.IndexOf("ACTIVITY") >= 0)
                        {
                            bCheck = false;
                        }
                        if (bCheck && pRunningString.IndexOf("ACTIVITYSPEEDSCAN") >= 0)
                        {
                            bCheck = false;
                        }
                        if (bCheck && pRunningString.IndexOf("ACTIVITYKALIBRATION") >= 0)
                        {
                            bCheck = false;
                        }
                        if (bCheck && pRunningString.IndexOf("ACTIVITYDEMO") >= 0)
                        {
                            bCheck = false;
                        }
                        if (bCheck && pRunningString.IndexOf("OPENSCAN") >= 0)
                        {
                            bCheck = false;
                        }
                        if (bCheck && pRunningString.IndexOf("ANYSCAN") >= 0)
                        {
                            bCheck = false;
                        }

                        // Both conditions are needed. If the current process is
                        // "ActivitySpeedScan", another "ActivitySpeedScan" matches and gets focus.
                        // An "AnyScan" process fails the equality test. A process with the same
                        // name but none of the fragments keeps bCheck true and is ignored.
                        if (bCheck == false && pCurrentString == pRunningString)
                        { // is already in front, in foreground and without focus => set focus, don't start a new process
                            // Brings the found instance's main window to the front and returns
                            // that process, which makes InitClass stop without starting a second
                            // copy.
                            User32.SetForegroundWindow(pRunning[i].MainWindowHandle);
                            return pRunning[i];
                        }
                    }
                }

            } catch
            {
            }
            // Reached when no other instance matched, or when any exception was thrown during the
            // scan; that exception is swallowed by the empty catch above.
            return null;
        }
        #endregion
    }
}
