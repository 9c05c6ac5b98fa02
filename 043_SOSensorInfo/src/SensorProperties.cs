/*
 * Reads a sensor's settings from output\sensor.xml in a calibration directory and exposes them
 * through getters, with a lazily created shared instance in Current. Load first resets every
 * setting to its default through Init. It then checks the directory and file, reads and checks the
 * file version, parses the camera list by that version, and lets each optional element override
 * its default. Some values are derived rather than read: RGB capture settings for older files,
 * floored shutter times, and mirror status, which falls back to matching the directory name
 * against a static prefix list. Lateral resolution and binning can also be set at runtime, but the
 * next Load clears both, and a BinningAvailable entry in the file blocks later runtime changes to
 * binning.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;
using UnitsNet;
using BelvoVex;
using MelbeRix;


namespace SO.SensorInfo
{
    /// <summary>
    /// Holds one sensor's settings at a time. Calling Load again replaces all of them, so callers
    /// sharing Current all see whichever file was loaded last.
    /// </summary>
    public sealed class SensorProperties
    {
        /// <summary>
        /// Null until Load has confirmed that the directory exists, so IsMirrorSensor returns false
        /// after a failed or missing Load.
        /// </summary>
        private string myCalibrationDataDirectory = null;
        /// <summary>
        /// None means the file had no Mirror element, and IsMirrorSensor then falls back to the
        /// directory-name prefix list.
        /// </summary>
        private CalibrationType myMirrorType = CalibrationType.None;
        private bool m_rotateCameraOutput180Degree = false;

        private int myGain2D = 0;
        private bool myHasGain2D = false;
        private double myTriggerShutter = 0;
        /// <summary>
        /// These defaults of 1024 by 768 stay in effect when the file has no Width or Height. The
        /// width also picks the per-LED time in the RGB fallback in Load.
        /// </summary>
        private int myWidth = 1024;
        private int myHeight = 768;
        private bool myBackwardFringePattern = false;
        /// <summary>
        /// -1 is only a placeholder value, and myHasVCOM tells whether the file actually supplied
        /// VCOM.
        /// </summary>
        private int myVCOM = -1;
        private bool myHasVCOM = false;

        private UInt32 m_TriggerSource = 0;
        private UInt32 m_TriggerMode = 14;
        private float m_FastScanGain = 3;
        private float m_FastScanShutter = 54;
        /// <summary>
        /// Set to 3 by Init, which the constructor calls. Load overrides it only with a value that
        /// parses as an integer.
        /// </summary>
        public int FastScanNumDlpFrames { get; private set; }

        /// <summary>
        /// When this is true, getTriggerShutter and getFastScanShutter floor their values to whole
        /// milliseconds. The stored values are left unchanged.
        /// </summary>
        private bool m_shutterTimeCorrection = ShutterTimeCorrectionDefault;

        private float m_AdditionalGain = 0;
        private float m_ShutterTime2DScan = 20;

        private RgbImageCaptureSettings m_rgbImageCaptureSettings = null;

        private float m_GainRED = 1;
        private float m_GainGRN = 1;
        private float m_GainBLU = 1;
        /// <summary>
        /// These three stay null unless the file has a BalancedRED, BalancedGRN or BalancedBLU
        /// element with exactly three semicolon-separated values.
        /// </summary>
        private float[] m_BalancedGainRED = null;
        private float[] m_BalancedGainGRN = null;
        private float[] m_BalancedGainBLU = null;
        private bool myUseBrightnessCorrection = false;
        /// <summary>
        /// -1 is only a placeholder, and m_hasLateralResolution tells whether a real value came
        /// from the file or from setLateralResolution.
        /// </summary>
        private float m_lateralResolution = -1.0f;
        private bool m_hasLateralResolution = false;
        private bool m_binningAvailable = false;
        /// <summary>
        /// Set only when the file contains BinningAvailable. While it is set, setBinningAvailable
        /// is ignored until the next Load clears it through Init.
        /// </summary>
        private bool m_binningModeForcedByXML = false;
        private TriggerPolarity m_triggerPolarity = TriggerPolarity.CameraDefault;

        private List<CameraInfo> m_cameraInfo = new List<CameraInfo>();

        public SensorProperties()
        {
            Init();
        }

        /// <summary>
        /// Not reset by Init. After a Load that returns false or throws before the version is read,
        /// this still holds the previous file's version, or null if no file was loaded.
        /// </summary>
        public System.Version Version { get; private set; }


        /// <summary>
        /// ToArray gives the caller a new array, so changing it does not alter the stored camera
        /// list.
        /// </summary>
        public CameraInfo[] getCameraInfo()
        {
            return m_cameraInfo.ToArray();
        }

        public string getCalibrationDirectory()
        {
            return myCalibrationDataDirectory;
        }

        public UInt32 getTriggerSource()
        {
            return m_TriggerSource;
        }

        public UInt32 getTriggerMode()
        {
            return m_TriggerMode;
        }

        public TriggerPolarity getTriggerPolarity()
        {
            return m_triggerPolarity;
        }

        public int getWidth()
        {
            return myWidth;
        }

        public int getHeight()
        {
            return myHeight;
        }

        public bool getBackwardFringePattern()
        {
            return myBackwardFringePattern;
        }

        public bool getUseBrightnessCorrection()
        {
            return myUseBrightnessCorrection;
        }

        public bool hasLateralResolution()
        {
            return m_hasLateralResolution;
        }


        /// <summary>
        /// Builds a new array on each call and replaces the static reference. IsMirrorSensor
        /// compares entries as case-insensitive prefixes of the calibration directory name, so an
        /// entry also matches names that continue past it.
        /// </summary>
        private static void updateMirrorSensorList()
        {
            MirrorSensorList = new string[] { 
                "SO-20216.0-06-11", "SO-20216.00-06-017", "SO-20216.00-06-076", "SO-20216.00-06-079", "SO-20216.00-07-008", 
                "SO-20216.00-07-010", "SO-20216.00-07-011", "SO-20216.00-07-074", "SO-20216.00-07-078", "SO-20216.01-07-089", 
                "SO-20216.01-07-090", "SO-20216.01-07-098", "SO-20216.01-07-099", "SO-20216.01-07-118", "SO-20216.01-07-119", 
                "SO-20216.01-07-120", "SO-20216.01-07-121", "SO-20216.01-07-122", "SO-20216.01-07-123", "SO-20216.01-07-124", 
                "SO-20216.01-07-125", "SO-20216.01-07-126", "SO-20216.01-07-127", "SO-20216.01-07-128", "SO-20216.01-07-129", 
                "SO-20216.01-07-130", "SO-20216.01-07-131", "SO-20216.01-07-132_Demoscanner", "SO-20216.01-07-133", "SO-20216.01-07-134", 
                "SO-20216.01-07-135", "SO-20216.01-07-136", "SO-20216.01-07-137", "SO-20216.01-07-138", "SO-20216.01-07-139", 
                "SO-20216.01-07-140", "SO-20216.01-07-141", "SO-20216.01-07-142", "SO-20216.01-07-143", "SO-20216.01-07-144", 
                "SO-20216.01-07-145", "SO-20216.01-07-146", "SO-20216.01-07-147", "SO-20216.01-07-148", "SO-20216.01-07-149", 
                "SO-20216.01-07-150", "SO-20216.01-07-151", "SO-20216.01-07-152", "SO-20216.01-07-153", "SO-20216.01-07-154", 
                "SO-20216.01-07-155", "SO-20216.01-07-156", "SO-20216.01-07-157", "SO-20216.01-07-159", "SO-20216.01-07-160", 
                "SO-20216.01-07-161", "SO-20216.01-07-162", "SO-20216.01-07-163", "SO-20216.01-07-164", "SO-20216.01-07-165", 
                "SO-20216.01-07-166", "SO-20216.01-07-167", "SO-20216.01-07-168", "SO-20216.01-07-169", "SO-20216.01-07-170", 
                "SO-20216.01-07-171", "SO-20216.01-07-172", "SO-20216.01-07-173", "SO-20216.01-07-174", "SO-20216.01-07-175", 
                "SO-20216.00-08-096", "SO-20216.00-08-101", "SO-20216.00-08-102", "SO-20216.00-08-103", "SO-20216.00-08-104", 
                "SO-20216.00-08-105", "SO-20216.00-08-111", "SO-20216.00-08-112", "SO-20216.00-08-113", "SO-20216.00-08-114", 
                "SO-20216.00-08-115", "SO-20216.00-08-116", "SO-20216.00-08-117", "SO-20216.00-08-119", "SO-20216.00-08-120", 
                "SO-20216.00-08-121", "SO-20216.00-08-122", "SO-20216.00-08-123", "SO-20216.00-08-124", "SO-20216.00-08-125", 
                "SO-20216.00-08-126", "SO-20216.00-08-128", "SO-20216.00-08-129", "SO-20216.00-08-130", "SO-20216.00-08-131", 
                "SO-20216.00-08-132", "SO-20216.00-08-133", "SO-20216.00-08-134", "SO-20216.00-08-135", "SO-20216.00-08-136", 
                "SO-20216.00-08-137", "SO-20216.00-08-139", "SO-20216.00-08-140", "SO-20216.00-08-141", "SO-20216.00-08-142", 
                "SO-20216.00-08-143", "SO-20216.00-08-144", "SO-20216.00-08-145", "SO-20216.00-08-146", "SO-20216.00-08-147", 
                "SO-20216.00-08-149", "SO-20216.00-08-150", "SO-20216.00-08-152", "SO-20216.01-08-001", "SO-20216.01-08-002", 
                "SO-20216.01-08-003", "SO-20216.01-08-004", "SO-20216.01-08-005", "SO-20216.01-08-006", "SO-20216.01-08-008", 
                "SO-20216.01-08-009", "SO-20216.01-08-010", "SO-20216.01-08-011", "SO-20216.01-08-012", "SO-20216.01-08-013", 
                "SO-20216.01-08-014", "SO-20216.01-08-015", "SO-20216.01-08-016", "SO-20216.01-08-017", "SO-20216.01-08-018", 
                "SO-20216.01-08-019", "SO-20216.01-08-020", "SO-20216.01-08-021", "SO-20216.01-08-022", "SO-20216.01-08-023", 
                "SO-20216.01-08-024", "SO-20216.01-08-025", "SO-20216.01-08-026", "SO-20216.01-08-027", "SO-20216.01-08-028", 
                "SO-20216.01-08-029", "SO-20216.01-08-030", "SO-20216.01-08-031", "SO-20216.01-08-032", "SO-20216.01-08-033", 
                "SO-20216.01-08-034", "SO-20216.01-08-035", "SO-20216.01-08-036", "SO-20216.01-08-037", "SO-20216.01-08-038", 
                "SO-20216.01-08-039", "SO-20216.01-08-040", "SO-20216.01-08-041", "SO-20216.01-08-042", "SO-20216.01-08-043", 
                "SO-20216.01-08-044", "SO-20216.01-08-045", "SO-20216.01-08-047", "SO-20216.01-08-048", "SO-20216.01-08-049", 
                "SO-20216.01-08-050", "SO-20216.01-08-052", "SO-20216.01-08-053", "SO-20216.01-08-054", "SO-20216.01-08-055", 
                "SO-20216.01-08-056", "SO-20216.01-08-057", "SO-20216.01-08-058", "SO-20216.01-08-059", "SO-20216.01-08-060", 
                "SO-20216.01-08-062", "SO-20216.01-08-063", "SO-20216.01-08-064", "SO-20216.01-08-065", "SO-20216.01-08-066", 
                "SO-20216.01-08-067", "SO-20216.01-08-068", "SO-20216.01-08-069", "SO-20216.01-08-070", "SO-20216.01-08-071", 
                "SO-20216.01-08-072", "SO-20216.01-08-073", "SO-20216.01-08-074", "SO-20216.01-08-075", "SO-20216.01-08-076", 
                "SO-20216.01-08-077", "SO-20216.01-08-078", "SO-20216.01-08-079", "SO-20216.01-08-080", "SO-20216.01-08-081", 
                "SO-20216.01-08-083", "SO-20216.01-08-084", "SO-20216.01-08-085", "SO-20216.01-08-086", "SO-20216.01-08-087", 
                "SO-20216.01-08-088", "SO-20216.01-08-089", "SO-20216.01-08-090", "SO-20216.01-08-091", "SO-20216.01-08-092", 
                "SO-20216.01-08-094", "SO-20216.01-08-095", "SO-20216.01-08-097", "SO-20216.01-08-098", "SO-20216.01-08-099", 
                "SO-20216.01-08-100", "SO-20216.01-08-106", "SO-20216.02-08-061", "SO-20216.03-08-108", "SO-20216.03-08-109",
                "SO-20216.03-08-110", "SO-20218.00-07-002", "SO-20218.01-07-009", "SO-20218.01-07-010", "SO-20223.00-08-001",
                "SO-20223.00-08-002", "SO-20216.05-08-172"
            };
        }

        /// <summary>
        /// Public, writable and null until Current or IsMirrorSensor fills it. Anything assigned
        /// here in the meantime is used as the prefix list.
        /// </summary>
        public static string[] MirrorSensorList = null;
        private static SensorProperties ourInstance = null;

        /// <summary>
        /// Lazily created shared instance. The mirror list is filled on the first access, so
        /// MirrorSensorList stays null until Current or IsMirrorSensor has filled it. The null check is not
        /// locked, so first access from two threads at once may build two instances.
        /// </summary>
        public static SensorProperties Current
        {
            get
            {
                if (ourInstance == null)
                {
                    ourInstance = new SensorProperties();
                    updateMirrorSensorList();
                }
                return ourInstance;
            }
        }

        /// <summary>
        /// Only the major part is checked during Load. Any 1.x file is accepted, while 2.0 or
        /// higher throws SensorXmlVersionMismatchException.
        /// </summary>
        public static readonly System.Version LatestXmlVersion = new System.Version(1, 2);

        public Single getFastScanGain() { return m_FastScanGain; }

        public Single getAdditionalGain() { return m_AdditionalGain; }

        public Single getShutterTime2DScan() { return m_ShutterTime2DScan; }

        /// <summary>
        /// Because this is false, flooring of shutter times stays off unless the file contains
        /// ShutterTimeCorrection with the value true.
        /// </summary>
        public static bool ShutterTimeCorrectionDefault
        {
            get
            {
                return false;
            }
        }


        public RgbImageCaptureSettings GetRgbImageCaptureSettings()
        {
            return m_rgbImageCaptureSettings;
        }

        public bool hasVCOM() { return myHasVCOM; }

        public Int32 getVCOM() { return myVCOM; }

        /// <summary>
        /// True only for a positive value. Both the default of 0 and any negative value read from
        /// the file count as no trigger shutter.
        /// </summary>
        public bool getHasTriggerShutter() { return myTriggerShutter > 0; }

        /// <summary>
        /// With correction off, 12.8 is returned as 12.8. With ShutterTimeCorrection true in the
        /// file, it comes back as 12.
        /// </summary>
        public double getTriggerShutter() { return WithShutterTimeCorrection(myTriggerShutter); }

        public Single getRedGain() { return m_GainRED; }

        public Single getGreenGain() { return m_GainGRN; }

        public Single getBlueGain() { return m_GainBLU; }

        /// <summary>
        /// Returns the stored array itself, not a copy, or null when the file had no BalancedRED.
        /// The same holds for the green and blue getters.
        /// </summary>
        public Single[] getRedBalancedGain() { return m_BalancedGainRED; }

        public Single[] getGreenBalancedGain() { return m_BalancedGainGRN; }

        public Single[] getBlueBalancedGain() { return m_BalancedGainBLU; }

        public bool rotateCameraOutput180Degree() { return m_rotateCameraOutput180Degree; }

        /// <summary>
        /// Returns -1 when no resolution has been loaded or set, so check hasLateralResolution
        /// first.
        /// </summary>
        public float getLateralResolution()
        {
            return m_lateralResolution;
        }

        /// <summary>
        /// Marks the value as present. A later Load resets it to -1 through Init unless the file
        /// has LateralResolution.
        /// </summary>
        public void setLateralResolution(float lateralResolution)
        {
            m_lateralResolution = lateralResolution;
            m_hasLateralResolution = true;

        }

        /// <summary>
        /// The stored float is widened to double, floored if correction is on, and narrowed back:
        /// 54.7 stays 54.7 by default and becomes 54 with correction on.
        /// </summary>
        public float getFastScanShutter() { return (float)(WithShutterTimeCorrection(m_FastScanShutter)); }

        /// <summary>
        /// Math.Floor rounds toward negative infinity, so a negative value such as -0.5 becomes -1,
        /// not 0.
        /// </summary>
        private double WithShutterTimeCorrection(double timeMs)
        {
            if (!m_shutterTimeCorrection) return timeMs;

            return Math.Floor(timeMs);
        }

        /// <summary>
        /// Returns false only when the directory is null or missing, and throws for a missing,
        /// unreadable or malformed file. Because Init runs first, fields not yet reached when an
        /// exception is thrown keep their defaults. Fields already parsed keep the new file's
        /// values.
        /// </summary>
        public bool Load(string sCalDir, string sensorNumber)
        {
            // Runs before the directory check, so even a call that returns false discards the
            // previous sensor's settings, apart from Version.
            Init();

            //protection
            if ((sCalDir == null) || !Directory.Exists(sCalDir))
            {
                return false;
            }
            myCalibrationDataDirectory = sCalDir;

            // The file is always looked up in the output subfolder of the given directory.
            string sSensorFile = Path.Combine(myCalibrationDataDirectory, @"output\sensor.xml");
            if (!File.Exists(sSensorFile))
            {
                throw new FileNotFoundException("Sensor.xml not found");
            }

            XmlInterface sensorXML = new XmlInterface(sSensorFile);
            // Any exception from loading is replaced by a FileLoadException with a fixed message,
            // and the original exception is not kept as the inner exception.
            try
            {
                sensorXML.load();
            }
            catch (Exception)
            {
                throw new FileLoadException("Failed to load Sensor.xml");
            }

            // The invariant culture is used wherever c is passed, so decimal points parse the same
            // on every machine locale.
            CultureInfo c = CultureInfo.InvariantCulture;
            XmlNode curNode;
            //if version element is missing, it's assumed to be version 1.0 (1.0 does not have a version element)
            XmlNode versionNode = sensorXML.Document.DocumentElement.SelectSingleNode("Version");
            if (versionNode != null)
            {
                // Both Major and Minor attributes are required once a Version element exists. A
                // missing one fails with an exception instead of falling back to 1.0.
                Version = new System.Version(
                    int.Parse(versionNode.Attributes.GetNamedItem("Major").Value, c),
                    int.Parse(versionNode.Attributes.GetNamedItem("Minor").Value, c));
            }
            else
            {
                Version = new System.Version(1, 0);
            }

            // For example, a file with Major 1 and Minor 7 passes this check, while Major 2 is
            // rejected before any other setting is read.
            if (Version.Major > LatestXmlVersion.Major)
            {
                throw new SensorXmlVersionMismatchException($"SensorInfo major version {Version.Major} is higher than supported by the parser ({LatestXmlVersion.Major})");
            }


            // Runs before the scalar elements, so a malformed camera list aborts Load with those
            // settings still at their defaults.
            m_cameraInfo = parseCameras(Version, sensorXML.Document.DocumentElement);

            curNode = sensorXML.getElement("Gain2D");
            if (curNode != null)
            {
                myGain2D = Convert.ToInt32(curNode.Attributes["Value"].Value);
                myHasGain2D = true;
            }
            curNode = sensorXML.getElement("TriggerShutter");
            if (curNode != null)
            {
                // Parsed as a float with the invariant culture and then stored as a double.
                myTriggerShutter = Convert.ToSingle(curNode.Attributes["Value"].Value, CultureInfo.InvariantCulture);
            }
            curNode = sensorXML.getElement("Width");
            if (curNode != null)
            {
                myWidth = Convert.ToInt32(curNode.Attributes["Value"].Value);
            }
            curNode = sensorXML.getElement("Height");
            if (curNode != null)
            {
                myHeight = Convert.ToInt32(curNode.Attributes["Value"].Value);
            }
            curNode = sensorXML.getElement("BackwardFringePattern");
            if (curNode != null)
            {
                // Convert.ToBoolean accepts "true" or "false" in any letter case. Other text such
                // as "1" throws a FormatException and aborts Load.
                myBackwardFringePattern = Convert.ToBoolean(curNode.Attributes["Value"].Value);
            }
            curNode = sensorXML.getElement("UseBrightnessCorrection");
            if (curNode != null)
            {
                myUseBrightnessCorrection = Convert.ToBoolean(curNode.Attributes["Value"].Value);
            }
            curNode = sensorXML.getElement("Mirror");
            if (curNode != null)
            {
                // An explicit value here overrides the prefix list in IsMirrorSensor in both
                // directions. Without the element, the type stays None.
                bool isMirror = Convert.ToBoolean(curNode.Attributes["Value"].Value);
                myMirrorType = isMirror ? CalibrationType.Mirror : CalibrationType.NoMirror;
            }
            curNode = sensorXML.getElement("RotateOutput180Degree");
            if (curNode != null) {
                m_rotateCameraOutput180Degree = Convert.ToBoolean(curNode.Attributes["Value"].Value);
            }
            curNode = sensorXML.getElement("VCOM");
            if (curNode != null)
            {
                myVCOM = Convert.ToInt32(curNode.Attributes["Value"].Value);
                myHasVCOM = true;
            }
            curNode = sensorXML.getElement("TriggerSource");
            if (curNode != null)
            {
                m_TriggerSource = Convert.ToUInt32(curNode.Attributes["Value"].Value);
            }
            curNode = sensorXML.getElement("TriggerMode");
            if (curNode != null)
            {
                m_TriggerMode = Convert.ToUInt32(curNode.Attributes["Value"].Value);
            }
            // Parsing ignores case, so "falling" gives Falling. A missing element or unrecognised
            // text leaves CameraDefault.
            m_triggerPolarity = TriggerPolarity.CameraDefault;
            curNode = sensorXML.getElement("TriggerPolarity");
            TriggerPolarity polarity;
            if ((curNode != null) && Enum.TryParse(curNode.Attributes["Value"].Value, true, out polarity))
            {
                m_triggerPolarity = polarity;
            }
            curNode = sensorXML.getElement("FastScanGain");
            if (curNode != null)
            {
                m_FastScanGain = (float)curNode.Attributes["Value"].Value.ToDoubleCheck();
            }
            curNode = sensorXML.getElement("AdditionalGain");
            if (curNode != null)
            {
                m_AdditionalGain = (float)curNode.Attributes["Value"].Value.ToDoubleCheck();
            }
            curNode = sensorXML.getElement("ShutterTime2DScan");
            if (curNode != null)
            {
                m_ShutterTime2DScan = (float)curNode.Attributes["Value"].Value.ToDoubleCheck();
            }
            curNode = sensorXML.getElement("FastScanShutter");
            if (curNode != null)
            {
                m_FastScanShutter = (float)curNode.Attributes["Value"].Value.ToDoubleCheck();
            }
            
            curNode = sensorXML.getElement("FastScanNumDlpFrames");
            // A non-integer value is skipped silently, so the count stays at the default of 3
            // rather than failing Load.
            if (curNode != null && int.TryParse(curNode.Attributes["Value"].Value, out int numFrames))
            {
                FastScanNumDlpFrames = numFrames;
            }

            curNode = sensorXML.getElement("ShutterTimeCorrection");
            if (curNode != null)
            {
                // It does not matter that this is read after the shutter values, because
                // correction is applied only when the getters are called.
                m_shutterTimeCorrection = Convert.ToBoolean(curNode.Attributes["Value"].Value);
            }
            curNode = sensorXML.getElement("GainRED");
            if (curNode != null)
            {
                m_GainRED = (float)curNode.Attributes["Value"].Value.ToDoubleCheck();
            }
            curNode = sensorXML.getElement("GainGRN");
            if (curNode != null)
            {
                m_GainGRN = (float)curNode.Attributes["Value"].Value.ToDoubleCheck();
            }
            curNode = sensorXML.getElement("GainBLU");
            if (curNode != null)
            {
                m_GainBLU = (float)curNode.Attributes["Value"].Value.ToDoubleCheck();
            }
            curNode = sensorXML.getElement("BalancedRED");
            if (curNode != null)
            {
                // "1.0;0.9;1.1" gives three values. "1;2", or "1;2;3;" with a trailing semicolon,
                // splits into 2 or 4 words and throws FormatException. The green and blue blocks
                // below follow the same rule.
                string[] words = curNode.Attributes["Value"].Value.Split(';');
                if (words.Length == 3)
                {
                    m_BalancedGainRED = new float[3];
                    m_BalancedGainRED[0] = (float)words[0].ToDoubleCheck();
                    m_BalancedGainRED[1] = (float)words[1].ToDoubleCheck();
                    m_BalancedGainRED[2] = (float)words[2].ToDoubleCheck();
                }
                else
                {
                    throw new FormatException(String.Format("BalancedRED should have parameter 'Value' with a list of 3 floats separated by semicolons. But {0} floats could be parsed.", words.Length));
                }
            }
            curNode = sensorXML.getElement("BalancedGRN");
            if (curNode != null)
            {
                string[] words = curNode.Attributes["Value"].Value.Split(';');
                if (words.Length == 3)
                {
                    m_BalancedGainGRN = new float[3];
                    m_BalancedGainGRN[0] = (float)words[0].ToDoubleCheck();
                    m_BalancedGainGRN[1] = (float)words[1].ToDoubleCheck();
                    m_BalancedGainGRN[2] = (float)words[2].ToDoubleCheck();
                }
                else
                {
                    throw new FormatException(String.Format("BalancedGRN should have parameter 'Value' with a list of 3 floats separated by semicolons. But {0} floats could be parsed.", words.Length));
                }
            }
            curNode = sensorXML.getElement("BalancedBLU");
            if (curNode != null)
            {
                string[] words = curNode.Attributes["Value"].Value.Split(';');
                if (words.Length == 3)
                {
                    m_BalancedGainBLU = new float[3];
                    m_BalancedGainBLU[0] = (float)words[0].ToDoubleCheck();
                    m_BalancedGainBLU[1] = (float)words[1].ToDoubleCheck();
                    m_BalancedGainBLU[2] = (float)words[2].ToDoubleCheck();
                }
                else
                {
                    throw new FormatException(String.Format("BalancedBLU should have parameter 'Value' with a list of 3 floats separated by semicolons. But {0} floats could be parsed.", words.Length));
                }
            }

            curNode = sensorXML.getElement("RgbImageCaptureSettings");
            if (curNode != null)
            {
                // CameraExposure is read as a double in milliseconds. A missing child element or
                // Value attribute here throws and aborts Load.
                var exposure = TimeSpan.FromMilliseconds(double.Parse(curNode.SelectSingleNode("CameraExposure").Attributes["Value"].Value, c));
                // Parsing as a byte limits TimePerLed to whole milliseconds from 0 to 255. Larger
                // values throw OverflowException.
                var timePerLed = TimeSpan.FromMilliseconds(byte.Parse(curNode.SelectSingleNode("TimePerLed").Attributes["Value"].Value, c));

                // The transfer time is the per-LED time minus the exposure. For example,
                // TimePerLed 57 with CameraExposure 15 gives an estimated transfer time of 42 ms.
                m_rgbImageCaptureSettings = new RgbImageCaptureSettings(
                    cameraGain: double.Parse(curNode.SelectSingleNode("CameraGain").Attributes["Value"].Value, c),
                    cameraExposure: exposure,
                    estimatedTransferTime: timePerLed - exposure
                );
            }
            else if (((m_GainRED != 1) && (m_GainGRN != 1) && (m_GainBLU != 1)) || ((m_BalancedGainRED != null) && (m_BalancedGainGRN != null) && (m_BalancedGainBLU != null)))
            {
                // Fallback for sensor.xml-files before version 1.3.
                // Default RGB image capture settings were as follows:
                // - Image exposure time: 15 ms
                // - Time per LED (incl image exposure): 57 ms for cameras with width < 1920 px, else 108 ms

                if (Version <= new System.Version(1, 2))
                {
                    // This is reached only when the file has no RgbImageCaptureSettings element,
                    // and either all three plain gains differ from 1 or all three balanced arrays
                    // were read. For version 1.3 and above, the settings stay null here.
                    var exposure = TimeSpan.FromMilliseconds(15);
                    // sensorNumber is compared as an exact string, so only these two values select
                    // the fixed 15 ms transfer time.
                    bool isUEyeCamera = sensorNumber == "20267" || sensorNumber == "20278";
                    // Apart from those two sensor numbers, a width of 1920 gives 108 − 15 = 93 ms
                    // and the default width of 1024 gives 57 − 15 = 42 ms. The Width element has
                    // already been read above.
                    var timePerLed = isUEyeCamera ? TimeSpan.FromMilliseconds(15)
                                                  : (myWidth >= 1920 ? TimeSpan.FromMilliseconds(108) : TimeSpan.FromMilliseconds(57)) - exposure;

                    // Older files carried no camera gain for RGB capture, so the fallback always
                    // uses 0.
                    m_rgbImageCaptureSettings = new RgbImageCaptureSettings(
                        cameraGain: 0,
                        cameraExposure: exposure,
                        estimatedTransferTime: timePerLed
                    );
                }
            }

            curNode = sensorXML.getElement("LateralResolution");
            if (curNode != null)
            {
                // This replaces any value set earlier through setLateralResolution, although Init
                // has already cleared it at the start of Load.
                m_lateralResolution = (float)curNode.Attributes["Value"].Value.ToDoubleCheck();
                m_hasLateralResolution = true;
            }
            curNode = sensorXML.getElement("BinningAvailable");
            if (curNode != null)
            {
                // Whether true or false, this value locks binning until the next Load, because the
                // forced flag is set along with it.
                m_binningAvailable = Convert.ToBoolean(curNode.Attributes["Value"].Value);
                m_binningModeForcedByXML = true;
            }
            // This is the only path that returns true. It is reached after every element has
            // parsed without an exception.
            return true;

        }

        /// <summary>
        /// An explicit Mirror entry in the file decides. Without one, the directory name is matched
        /// against the known mirror prefixes. The list is filled here if Current has not filled it
        /// yet.
        /// </summary>
        public bool IsMirrorSensor()
        {
            // Without a successfully started Load, there is no directory name to match.
            if (myCalibrationDataDirectory == null)
            {
                return false;
            }
            // An explicit Mirror element decides before the prefix list is consulted.
            if (myMirrorType == CalibrationType.NoMirror)
            {
                return false;
            }
            if (myMirrorType == CalibrationType.Mirror)
            {
                return true;
            }
            // GetFileName takes the last path segment, so a directory path ending in a separator
            // yields an empty name that matches none of the entries.
            string fileName = Path.GetFileName(myCalibrationDataDirectory).ToUpperInvariant();
            // The list is filled here when IsMirrorSensor runs on an instance created with new
            // rather than through Current.
            if (MirrorSensorList == null)
            {
                updateMirrorSensorList();
            }
            for (int i = 0; i < MirrorSensorList.Length; i++)
            {
                // Both sides are upper-cased, so the comparison is a case-insensitive prefix test
                // rather than an exact match.
                string sub = MirrorSensorList[i].ToUpperInvariant();
                if (fileName.StartsWith(sub))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Gets if binning Mode is available in the Scan-Cam
        /// </summary>
        /// <returns>If binning is available</returns>
        public bool isBinningAvailable()
        {
            return m_binningAvailable;
        }

        /// <summary>
        /// Set the availability of binning mode. This might be overridden by a setting in the XML. If the setting in the XML exists
        /// function will always return false but setting is not changed. Internal variable is only changed when no entry is
        /// available in the xml
        /// </summary>
        /// <param name="_binningAvailable"></param>
        /// <returns>true if faible is actually set, false if it was ignored (e.g. because it was forced by XML setting)</returns>
        public bool setBinningAvailable(bool _binningAvailable)
        {
            // Before any Load, or after a Load whose file lacks BinningAvailable, the runtime
            // value is stored. Otherwise the file's value is kept.
            if (!m_binningModeForcedByXML)
            {
                m_binningAvailable = _binningAvailable;
                return true;
            }
            return false;            
        }




        /// <summary>
        /// Shared by the constructor and Load, so both start from identical defaults. Version and
        /// the static mirror list are not touched here.
        /// </summary>
        private void Init()
        {
            myCalibrationDataDirectory = null;
            myMirrorType = CalibrationType.None;
            myGain2D = 0;
            myHasGain2D = false;
            myTriggerShutter = 0;
            myWidth = 1024;
            myHeight = 768;
            myBackwardFringePattern = false;
            myUseBrightnessCorrection = false;
            myVCOM = -1;
            myHasVCOM = false;
            m_TriggerSource = 0;
            m_TriggerMode = 14;
            m_FastScanGain = 3;
            m_FastScanShutter = 54;
            FastScanNumDlpFrames = 3;
            m_shutterTimeCorrection = ShutterTimeCorrectionDefault;
            m_AdditionalGain = 0;
            m_ShutterTime2DScan = 20;
            m_rgbImageCaptureSettings = null;
            m_GainRED = 1;
            m_GainBLU = 1;
            m_GainGRN = 1;
            m_BalancedGainRED = null;
            m_BalancedGainGRN = null;
            m_BalancedGainBLU = null;
            m_lateralResolution = -1.0f;
            m_hasLateralResolution = false;
            m_binningAvailable = false;
            m_binningModeForcedByXML = false;
            m_triggerPolarity = TriggerPolarity.CameraDefault;
        }

        /// <summary>
        /// Returns a new list that Load assigns in place of the old one, with cameras in the order
        /// they appear in the file.
        /// </summary>
        private static List<CameraInfo> parseCameras(System.Version version, XmlNode xml)
        {
            List<CameraInfo> cameraInfo = new List<CameraInfo>();
            // Files older than 1.1, including those without a Version element that are treated as
            // 1.0, get exactly one legacy camera and any Cameras element is ignored.
            if (version < new System.Version(1, 1))
            {
                cameraInfo.Add(CameraInfo.CreateLegacyCameraInfo());
            }
            else
            {
                XmlNode camerasNode = xml.SelectSingleNode("Cameras");
                if (camerasNode == null)
                {
                    // From 1.1 onward, a missing Cameras element fails Load instead of falling
                    // back to the legacy camera.
                    throw new XmlException("sensor.xml version 1.1 and above MUST have a 'Cameras' entry");
                }
                foreach (XmlNode camNode in camerasNode.ChildNodes)
                {
                    // Comments and whitespace nodes among the children are skipped, so only
                    // element children become cameras. Each element counts, whatever its name.
                    if (camNode.NodeType == XmlNodeType.Element)
                    {
                        // Index, OutputFolder, SerialCom, SerialNumber and RequiredBusSpeedInMB
                        // are required attributes, and a missing one throws. Duplicate indices are
                        // not checked.
                        int index = int.Parse(camNode.Attributes.GetNamedItem("Index").Value, CultureInfo.InvariantCulture);
                        string outputfolder = camNode.Attributes.GetNamedItem("OutputFolder").Value;
                        // Only "true" in any letter case gives true. Any other text, such as "1"
                        // or "yes", gives false rather than an error.
                        bool hasCom = camNode.Attributes.GetNamedItem("SerialCom").Value.Equals("true", StringComparison.InvariantCultureIgnoreCase);
                        string serialNumber = camNode.Attributes.GetNamedItem("SerialNumber").Value;
                        // The speed is parsed as an unsigned integer, so a fractional value such
                        // as "12.5" throws rather than rounding.
                        UInt32 mbs = UInt32.Parse(camNode.Attributes.GetNamedItem("RequiredBusSpeedInMB").Value, CultureInfo.InvariantCulture);
                        XmlNode angleNode = camNode.Attributes.GetNamedItem("TriangulationAngle");
                        // TriangulationAngle is the only optional attribute. Without it the angle
                        // is 22, and with it a value such as "18.5" is parsed in the invariant
                        // culture.
                        float angle = angleNode == null ? 22 : float.Parse(angleNode.Value, CultureInfo.InvariantCulture);
                        CameraInfo info = new CameraInfo(
                            index, 
                            outputfolder, 
                            hasCom, 
                            serialNumber, 
                            BitRate.FromMegabytesPerSecond(mbs),
                            angle
                        );
                        cameraInfo.Add(info);
                    }
                }
            }
            return cameraInfo;
        }
    }
}
