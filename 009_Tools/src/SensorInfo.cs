/*
 * Reads a sensor's calibration settings from the sensor.xml file under its calibration directory
 * and exposes them through getters, with one shared instance reachable through Current. Load
 * resets every field through Init, checks the file's Version, builds the camera list with
 * parseCameras, then reads each optional setting element, so any element missing from the XML
 * keeps its Init default. The shutter getters pass stored times through WithShutterTimeCorrection.
 * IsMirrorSensor takes mirror mode from the XML flag or, when that is unset, matches the directory
 * name against MirrorSensorList. Binning availability can be changed after Load only when the XML
 * did not set it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;

using UnitsNet;
using BelvoVex;

namespace Tools
{
  /// <summary>
  /// Holds one sensor's settings; every value starts from Init and is replaced only by a successful
  /// read in Load, so a maintainer adding a setting must give it a default in Init and a parse step
  /// in Load.
  /// </summary>
  public class SensorInfo
  {
    /// <summary>
    /// Stays null until updateMirrorSensorList runs, either from Current or lazily from
    /// IsMirrorSensor; entries are compared as upper-case prefixes of the calibration directory
    /// name.
    /// </summary>
    public static String[] MirrorSensorList = null;
    /// <summary>
    /// Backing field for Current, created on the first read of that property.
    /// </summary>
    private static SensorInfo ourInstance = null;
    /// <summary>
    /// Highest sensor.xml version the parser handles; Load rejects only a higher major number, so a
    /// file marked 1.5 is still read.
    /// </summary>
    public static readonly Version LatestXmlVersion = new Version(1, 2);

    /// <summary>
    /// Set by Load from the Version element, or 1.0 when that element is missing; it also selects
    /// legacy camera parsing and the RGB default branch.
    /// </summary>
    public Version Version { get; private set; }

    /// <summary>
    /// Replaces the whole array on each call, so calling it again yields the same content rather
    /// than appending duplicates.
    /// </summary>
    private static void updateMirrorSensorList()
    {
      MirrorSensorList = new String[]
      {
        "SO-20216.0-06-11",
        "SO-20216.00-06-017",
        "SO-20216.00-06-076",
        "SO-20216.00-06-079",
        "SO-20216.00-07-008",
        "SO-20216.00-07-010",
        "SO-20216.00-07-011",
        "SO-20216.00-07-074",
        "SO-20216.00-07-078",

        "SO-20216.01-07-089",
        "SO-20216.01-07-090",
        "SO-20216.01-07-098",
        "SO-20216.01-07-099",
        "SO-20216.01-07-118",
        "SO-20216.01-07-119",
        "SO-20216.01-07-120",
        "SO-20216.01-07-121",
        "SO-20216.01-07-122",
        "SO-20216.01-07-123",
        "SO-20216.01-07-124",
        "SO-20216.01-07-125",
        "SO-20216.01-07-126",
        "SO-20216.01-07-127",
        "SO-20216.01-07-128",
        "SO-20216.01-07-129",
        "SO-20216.01-07-130",
        "SO-20216.01-07-131",
        "SO-20216.01-07-132_Demoscanner",
        "SO-20216.01-07-133",
        "SO-20216.01-07-134",
        "SO-20216.01-07-135",
        "SO-20216.01-07-136",
        "SO-20216.01-07-137",
        "SO-20216.01-07-138",
        "SO-20216.01-07-139",
        "SO-20216.01-07-140",
        "SO-20216.01-07-141",
        "SO-20216.01-07-142",
        "SO-20216.01-07-143",
        "SO-20216.01-07-144",
        "SO-20216.01-07-145",
        "SO-20216.01-07-146",
        "SO-20216.01-07-147",
        "SO-20216.01-07-148",
        "SO-20216.01-07-149",
        "SO-20216.01-07-150",
        "SO-20216.01-07-151",
        "SO-20216.01-07-152",
        "SO-20216.01-07-153",
        "SO-20216.01-07-154",
        "SO-20216.01-07-155",
        "SO-20216.01-07-156",
        "SO-20216.01-07-157",
        "SO-20216.01-07-159",
        "SO-20216.01-07-160",
        "SO-20216.01-07-161",
        "SO-20216.01-07-162",
        "SO-20216.01-07-163",
        "SO-20216.01-07-164",
        "SO-20216.01-07-165",
        "SO-20216.01-07-166",
        "SO-20216.01-07-167",
        "SO-20216.01-07-168",
        "SO-20216.01-07-169",
        "SO-20216.01-07-170",
        "SO-20216.01-07-171",
        "SO-20216.01-07-172",
        "SO-20216.01-07-173",
        "SO-20216.01-07-174",
        "SO-20216.01-07-175",

        "SO-20216.00-08-096",
        "SO-20216.00-08-101",
        "SO-20216.00-08-102",
        "SO-20216.00-08-103",
        "SO-20216.00-08-104",
        "SO-20216.00-08-105",
        "SO-20216.00-08-111",
        "SO-20216.00-08-112",
        "SO-20216.00-08-113",
        "SO-20216.00-08-114",
        "SO-20216.00-08-115",
        "SO-20216.00-08-116",
        "SO-20216.00-08-117",
        "SO-20216.00-08-119",
        "SO-20216.00-08-120",
        "SO-20216.00-08-121",
        "SO-20216.00-08-122",
        "SO-20216.00-08-123",
        "SO-20216.00-08-124",
        "SO-20216.00-08-125",
        "SO-20216.00-08-126",
        "SO-20216.00-08-128",
        "SO-20216.00-08-129",
        "SO-20216.00-08-130",
        "SO-20216.00-08-131",
        "SO-20216.00-08-132",
        "SO-20216.00-08-133",
        "SO-20216.00-08-134",
        "SO-20216.00-08-135",
        "SO-20216.00-08-136",
        "SO-20216.00-08-137",
        "SO-20216.00-08-139",
        "SO-20216.00-08-140",
        "SO-20216.00-08-141",
        "SO-20216.00-08-142",
        "SO-20216.00-08-143",
        "SO-20216.00-08-144",
        "SO-20216.00-08-145",
        "SO-20216.00-08-146",
        "SO-20216.00-08-147",
        "SO-20216.00-08-149",
        "SO-20216.00-08-150",
        "SO-20216.00-08-152",

        "SO-20216.01-08-001",
        "SO-20216.01-08-002",
        "SO-20216.01-08-003",
        "SO-20216.01-08-004",
        "SO-20216.01-08-005",
        "SO-20216.01-08-006",
        "SO-20216.01-08-008",
        "SO-20216.01-08-009",
        "SO-20216.01-08-010",
        "SO-20216.01-08-011",
        "SO-20216.01-08-012",
        "SO-20216.01-08-013",
        "SO-20216.01-08-014",
        "SO-20216.01-08-015",
        "SO-20216.01-08-016",
        "SO-20216.01-08-017",
        "SO-20216.01-08-018",
        "SO-20216.01-08-019",
        "SO-20216.01-08-020",
        "SO-20216.01-08-021",
        "SO-20216.01-08-022",
        "SO-20216.01-08-023",
        "SO-20216.01-08-024",
        "SO-20216.01-08-025",
        "SO-20216.01-08-026",
        "SO-20216.01-08-027",
        "SO-20216.01-08-028",
        "SO-20216.01-08-029",
        "SO-20216.01-08-030",
        "SO-20216.01-08-031",
        "SO-20216.01-08-032",
        "SO-20216.01-08-033",
        "SO-20216.01-08-034",
        "SO-20216.01-08-035",
        "SO-20216.01-08-036",
        "SO-20216.01-08-037",
        "SO-20216.01-08-038",
        "SO-20216.01-08-039",
        "SO-20216.01-08-040",
        "SO-20216.01-08-041",
        "SO-20216.01-08-042",
        "SO-20216.01-08-043",
        "SO-20216.01-08-044",
        "SO-20216.01-08-045",
        "SO-20216.01-08-047",
        "SO-20216.01-08-048",
        "SO-20216.01-08-049",
        "SO-20216.01-08-050",
        "SO-20216.01-08-052",
        "SO-20216.01-08-053",
        "SO-20216.01-08-054",
        "SO-20216.01-08-055",
        "SO-20216.01-08-056",
        "SO-20216.01-08-057",
        "SO-20216.01-08-058",
        "SO-20216.01-08-059",
        "SO-20216.01-08-060",
        "SO-20216.01-08-062",
        "SO-20216.01-08-063",
        "SO-20216.01-08-064",
        "SO-20216.01-08-065",
        "SO-20216.01-08-066",
        "SO-20216.01-08-067",
        "SO-20216.01-08-068",
        "SO-20216.01-08-069",
        "SO-20216.01-08-070",
        "SO-20216.01-08-071",
        "SO-20216.01-08-072",
        "SO-20216.01-08-073",
        "SO-20216.01-08-074",
        "SO-20216.01-08-075",
        "SO-20216.01-08-076",
        "SO-20216.01-08-077",
        "SO-20216.01-08-078",
        "SO-20216.01-08-079",
        "SO-20216.01-08-080",
        "SO-20216.01-08-081",
        "SO-20216.01-08-083",
        "SO-20216.01-08-084",
        "SO-20216.01-08-085",
        "SO-20216.01-08-086",
        "SO-20216.01-08-087",
        "SO-20216.01-08-088",
        "SO-20216.01-08-089",
        "SO-20216.01-08-090",
        "SO-20216.01-08-091",
        "SO-20216.01-08-092",
        "SO-20216.01-08-094",
        "SO-20216.01-08-095",
        "SO-20216.01-08-097",
        "SO-20216.01-08-098",
        "SO-20216.01-08-099",
        "SO-20216.01-08-100",
        "SO-20216.01-08-106",

        "SO-20216.02-08-061",

        "SO-20216.03-08-108",
        "SO-20216.03-08-109",
        "SO-20216.03-08-110",

        "SO-20218.00-07-002",
        "SO-20218.01-07-009",
        "SO-20218.01-07-010",

        "SO-20223.00-08-001",
        "SO-20223.00-08-002",

        "SO-20216.05-08-172"

      };
    }

    /// <summary>
    /// Mirror state as decided by the XML: None means no Mirror element was read, and
    /// IsMirrorSensor then falls back to the name list.
    /// </summary>
    public enum eCalibrationType
    {
      None = 100,
      NoMirror = 101,
      Mirror = 102
    }

    /// <summary>
    /// Thrown by Load when the file's major version exceeds LatestXmlVersion.Major, before any
    /// camera or setting is parsed.
    /// </summary>
    public class SensorInfoVersionTooNew : Exception
    {
      public SensorInfoVersionTooNew(string message) : base(message) { }
    }

    /// <summary>
    /// Immutable description of one camera, built either from a Cameras child element or as the
    /// single legacy entry for files older than 1.1.
    /// </summary>
    public struct CameraInfo
    {
      public readonly int Index;
      public readonly string OutputFolder;
      public readonly bool SerialCom;
      public readonly string SerialNumber;
      public readonly BitRate RequiredBusSpeed;
      public readonly float TriangulationAngle;

      /// <summary>
      /// Used both by the legacy entry and for any camera element without a TriangulationAngle
      /// attribute.
      /// </summary>
      public const float defaultTriangulationAngle = 22f;
      /// <summary>
      /// Marker serial number; IsLegacy compares against it, so a camera read from XML with this
      /// exact serial also reports itself as legacy.
      /// </summary>
      private static string UndefinedSerialNumber = "Undefined";

      public CameraInfo(int index, string outputFolder, bool serialCom, string serialNumber, BitRate requiredBusSpeed, float triangulationAngle)
      {
        Index = index;
        OutputFolder = outputFolder;
        SerialCom = serialCom;
        SerialNumber = serialNumber;
        RequiredBusSpeed = requiredBusSpeed;
        TriangulationAngle = triangulationAngle;
      }

      /// <summary>
      /// Legacy entry: index 0, output folder "output", serial communication on, the marker serial,
      /// a zero required bus speed and the default angle.
      /// </summary>
      public static CameraInfo CreateLegacyCameraInfo()
      {
        return new CameraInfo(0, @"output", true, UndefinedSerialNumber, BitRate.Zero, defaultTriangulationAngle);
      }

      /// <summary>
      /// Case-sensitive string comparison against the marker serial.
      /// </summary>
      public bool IsLegacy()
      {
        return SerialNumber.Equals(UndefinedSerialNumber);
      }
    }

    /// <summary>
    /// Shared instance; the first read builds it through the constructor, which runs Init, and also
    /// fills MirrorSensorList. It is not loaded here, so callers must still call Load.
    /// </summary>
    public static SensorInfo Current
    {
      get
      {
        if (ourInstance == null)
        {
          ourInstance = new SensorInfo();
          updateMirrorSensorList();
        }
        return ourInstance;
      }
    }

    /// <summary>
    /// Replaced as a whole by Load with the list from parseCameras; it is empty until then.
    /// </summary>
    List<CameraInfo> m_cameraInfo = new List<CameraInfo>();

    /// <summary>
    /// Returns a new array each call, and since CameraInfo is a struct, changes to the returned
    /// entries do not reach this instance.
    /// </summary>
    public CameraInfo[] getCameraInfo() { return m_cameraInfo.ToArray(); }


    /// <summary>
    /// Runs Init so a new instance holds the same defaults that Load starts from.
    /// </summary>
    public SensorInfo() { Init(); }


    /// <summary>
    /// Set only after Load has confirmed the directory exists; IsMirrorSensor returns false while
    /// it is null.
    /// </summary>
    private String myCalibrationDataDirectory;
    private eCalibrationType myMirrorType;

    private bool m_rotateCameraOutput180Degree;

    private int myGain2D;
    private bool myHasGain2D;

    /// <summary>
    /// Stored as read from XML; 0 means no trigger shutter, see getHasTriggerShutter.
    /// </summary>
    private Double myTriggerShutter;

    private int myWidth;
    private int myHeight;

    private Boolean myBackwardFringePattern;

    /// <summary>
    /// Sixteen entries for GAMMA0 to GAMMA15; an entry not present in the XML keeps -1.
    /// </summary>
    private int[] myGammaField;

    private int myVCOM;
    private bool myHasGamma;
    private bool myHasVCOM;

    private UInt32 m_TriggerSource;
    private UInt32 m_TriggerMode;

    private Single m_FastScanGain;
    private Single m_FastScanShutter;
    private Boolean m_shutterTimeCorrection;

    /// <summary>
    /// Defaults to 3; Load replaces it only when the element's text parses as an int, so a bad
    /// value silently keeps the default.
    /// </summary>
    public int FastScanNumDlpFrames { get; private set; }

    private Single m_AdditionalGain;
    private Single m_ShutterTime2DScan;

    private RgbImageCaptureSettings m_rgbImageCaptureSettings;

    private Single m_GainRED;
    private Single m_GainGRN;
    private Single m_GainBLU;

    /// <summary>
    /// Null unless the matching Balanced element was present; otherwise it always holds exactly
    /// three gains.
    /// </summary>
    private Single[] m_BalancedGainRED;
    private Single[] m_BalancedGainGRN;
    private Single[] m_BalancedGainBLU;

    private bool myUseBrightnessCorrection;

    /// <summary>
    /// Holds -1 while m_hasLateralResolution is false; check hasLateralResolution before using the
    /// value.
    /// </summary>
    private Single m_lateralResolution;
    private bool m_hasLateralResolution;
    private bool m_binningAvailable;
    /// <summary>
    /// True once the XML has supplied BinningAvailable, which locks m_binningAvailable against
    /// setBinningAvailable.
    /// </summary>
    private bool m_binningModeForcedByXML;

    public enum TriggerPolarity
    {
      Raising,
      Falling,
      CameraDefault,
    }
    /// <summary>
    /// CameraDefault unless the TriggerPolarity element names one of the enum members.
    /// </summary>
    private TriggerPolarity m_triggerPolarity;

    /// <summary>
    /// Default value of option shutter time correction
    /// </summary>
    public static bool ShutterTimeCorrectionDefault
    {
      get { return false; }
    }

    public String getCalibrationDirectory()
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

    public Boolean getBackwardFringePattern()
    {
      return myBackwardFringePattern;
    }

    public Boolean getUseBrightnessCorrection()
    {
      return myUseBrightnessCorrection;
    }

    public bool hasLateralResolution()
    {
      return m_hasLateralResolution;
    }

    public Single getLateralResolution()
    {
      return m_lateralResolution;
    }

    public void setLateralResolution(Single lateralResolution)
    {
      m_lateralResolution = lateralResolution;
      m_hasLateralResolution = true;
    }

    /// <summary>
    /// True only for a positive stored value, so the default 0 and any negative value both report
    /// no trigger shutter.
    /// </summary>
    public bool getHasTriggerShutter()
    {
      Boolean Corrected = (myTriggerShutter > 0);
      return ((Corrected));
    }

    /// <summary>
    /// The value is floored when shutter time correction is on, e.g. 12.8 becomes 12.0; otherwise
    /// it is returned unchanged.
    /// </summary>
    public Double getTriggerShutter()
    {
      Double Corrected = WithShutterTimeCorrection(myTriggerShutter);
      return ((Corrected));
    }

    public bool rotateCameraOutput180Degree()
    {
      return m_rotateCameraOutput180Degree;
    }

    public Boolean hasGamma()
    {
      return (myHasGamma);
    }

    /// <summary>
    /// fieldNo is used directly as an index into the 16-entry array, so valid numbers are 0 to 15;
    /// -1 means that field was not in the XML.
    /// </summary>
    public int getGammaValue(int fieldNo)
    {
      return (myGammaField[fieldNo]);
    }

    public bool hasVCOM()
    {
      return (myHasVCOM);
    }

    public int getVCOM()
    {
      return (myVCOM);
    }

    public Single getFastScanGain()
    {
      return (m_FastScanGain);
    }

    public Single getAdditionalGain()
    {
      return (m_AdditionalGain);
    }

    public Single getShutterTime2DScan()
    {
      return m_ShutterTime2DScan;
    }

    public RgbImageCaptureSettings GetRgbImageCaptureSettings()
    {
      return (m_rgbImageCaptureSettings);
    }

    public Single getRedGain()
    {
      return (m_GainRED);
    }

    public Single getGreenGain()
    {
      return (m_GainGRN);
    }

    public Single getBlueGain()
    {
      return (m_GainBLU);
    }

    /// <summary>
    /// Returns the stored array itself, or null when BalancedRED was absent; the green and blue
    /// getters behave the same way.
    /// </summary>
    public Single[] getRedBalancedGain()
    {
      return (m_BalancedGainRED);
    }

    public Single[] getGreenBalancedGain()
    {
      return (m_BalancedGainGRN);
    }

    public Single[] getBlueBalancedGain()
    {
      return (m_BalancedGainBLU);
    }

    /// <summary>
    /// The correction works as for getTriggerShutter; with it on, the default 54.0 stays 54.0 and
    /// 54.7 becomes 54.0 before the cast to Single.
    /// </summary>
    public Single getFastScanShutter()
    {
      Single Corrected = (Single)WithShutterTimeCorrection(m_FastScanShutter);
      return (Corrected);
    }

    /// <summary>
    /// Returns false only for a null or missing directory; a missing or unreadable sensor.xml, an
    /// unsupported version or a malformed element throws instead. sensorNumber is used only to
    /// choose the default RGB LED time.
    /// </summary>
    public bool Load(String sCalDir, String sensorNumber)
    {
      // Resets every setting first, so values from an earlier Load cannot leak into this one; if
      // parsing throws partway, fields read before the throw keep their new values.
      Init();
      if ((sCalDir == null) || (!Directory.Exists(sCalDir))) return false;

      myCalibrationDataDirectory = sCalDir;

      // The file is expected in an output subfolder of the calibration directory.
      String sSensorInfoPath = Path.Combine(myCalibrationDataDirectory, @"output\sensor.xml");

      if (!File.Exists(sSensorInfoPath))
      {
        throw new FileNotFoundException("Sensor.xml not found");
      }

      XmlInterface xmlInterface = new XmlInterface(sSensorInfoPath);
      // Any failure inside the XML load is rethrown as FileLoadException, and the original
      // exception is not kept.
      try
      {
        xmlInterface.load();
      }
      catch (Exception)
      {
        throw new FileLoadException("Failed to load Sensor.xml");
      }

      // Invariant culture keeps decimal points parsing the same on machines with other regional
      // settings, e.g. "1.5" stays 1.5 rather than failing or becoming 15.
      CultureInfo culture = CultureInfo.InvariantCulture;

      // Parse Version -------------------------------------------
      XmlNode xmlVersion = xmlInterface.Document.DocumentElement.SelectSingleNode("Version");

      // A Version element needs both Major and Minor attributes; a file without the element is
      // treated as 1.0 and therefore gets the legacy camera.
      if (xmlVersion != null)
      {
        Version = new Version(Int32.Parse(xmlVersion.Attributes.GetNamedItem("Major").Value, culture),
                              Int32.Parse(xmlVersion.Attributes.GetNamedItem("Minor").Value, culture));
      }
      else
      {
        Version = new Version(1, 0);
      }

      // Only the major part is compared, e.g. 2.0 throws while 1.9 passes.
      if (Version.Major > LatestXmlVersion.Major)
      {
        throw new SensorInfoVersionTooNew($"SensorInfo major version {Version.Major} is higher than supported by the parser ({LatestXmlVersion.Major})");
      }

      // Parse Cameras -------------------------------------------
      m_cameraInfo = parseCameras(Version, xmlInterface.Document.DocumentElement);

      // Parse all other properties ------------------------------
      XmlNode xmlGain2D = xmlInterface.getElement("Gain2D");
      if (xmlGain2D != null)
      {
        myGain2D = Convert.ToInt32(xmlGain2D.Attributes["Value"].Value);
        myHasGain2D = true;
      }

      XmlNode xmlNode = xmlInterface.getElement("TriggerShutter");
      if (xmlNode != null)
      {
        myTriggerShutter = Convert.ToSingle(xmlNode.Attributes["Value"].Value, culture);
      }

      XmlNode widthNode = xmlInterface.getElement("Width");
      if (widthNode != null)
      {
        myWidth = Convert.ToInt32(widthNode.Attributes["Value"].Value);
      }

      XmlNode heightNode = xmlInterface.getElement("Height");
      if (heightNode != null)
      {
        myHeight = Convert.ToInt32(heightNode.Attributes["Value"].Value);
      }

      XmlNode fringePatternNode = xmlInterface.getElement("BackwardFringePattern");
      if (fringePatternNode != null)
      {
        myBackwardFringePattern = Convert.ToBoolean(fringePatternNode.Attributes["Value"].Value);
      }

      XmlNode brightnessCorrectionNode = xmlInterface.getElement("UseBrightnessCorrection");
      if (brightnessCorrectionNode != null)
      {
        myUseBrightnessCorrection = Convert.ToBoolean(brightnessCorrectionNode.Attributes["Value"].Value);
      }

      XmlNode xMNode = xmlInterface.getElement("Mirror");
      if (xMNode != null)
      {
        Boolean isMirror = Convert.ToBoolean(xMNode.Attributes["Value"].Value);
        myMirrorType = (isMirror ? eCalibrationType.Mirror : eCalibrationType.NoMirror);
      }

      XmlNode xRotate180Node = xmlInterface.getElement("RotateOutput180Degree");
      if (xRotate180Node != null)
      {
        m_rotateCameraOutput180Degree = Convert.ToBoolean(xRotate180Node.Attributes["Value"].Value);
      }

      // Probes GAMMA0 through GAMMA15 one by one, so a file may give any subset; a single present
      // field makes hasGamma true.
      for (int iField = 0; iField < 16; iField++)
      {
        String sField = "GAMMA" + Convert.ToString(iField);
        XmlNode sNode = xmlInterface.getElement(sField);

        if (sNode != null)
        {
          myGammaField[iField] = Convert.ToInt32(sNode.Attributes["Value"].Value);
          myHasGamma = true;
        }
      }

      XmlNode xmlVCOMNode = xmlInterface.getElement("VCOM");
      if (xmlVCOMNode != null)
      {
        myVCOM = Convert.ToInt32(xmlVCOMNode.Attributes["Value"].Value);
        myHasVCOM = true;
      }

      XmlNode xmlTriggerSource = xmlInterface.getElement("TriggerSource");
      if (xmlTriggerSource != null)
      {
        m_TriggerSource = Convert.ToUInt32(xmlTriggerSource.Attributes["Value"].Value);
      }

      XmlNode xmlTriggerMode = xmlInterface.getElement("TriggerMode");
      if (xmlTriggerMode != null)
      {
        m_TriggerMode = Convert.ToUInt32(xmlTriggerMode.Attributes["Value"].Value);
      }

      // Reset here as well as in Init so a failed or unknown value always ends as CameraDefault.
      m_triggerPolarity = TriggerPolarity.CameraDefault;
      var xmlTriggerPolarity = xmlInterface.getElement("TriggerPolarity");
      // Matching ignores case, e.g. "falling" gives Falling; text that is not an enum name or
      // number keeps CameraDefault.
      if (xmlTriggerPolarity != null && Enum.TryParse(xmlTriggerPolarity.Attributes["Value"].Value, true, out TriggerPolarity triggerPolarity))
      {
        m_triggerPolarity = triggerPolarity;
      }

      XmlNode xmlFastScanGain = xmlInterface.getElement("FastScanGain");
      if (xmlFastScanGain != null)
      {
        m_FastScanGain = (Single)TConvert.ToDoubleCheck((String)(xmlFastScanGain.Attributes["Value"].Value));
      }

      XmlNode xmlAdditionalGain = xmlInterface.getElement("AdditionalGain");
      if (xmlAdditionalGain != null)
      {
        m_AdditionalGain = (Single)TConvert.ToDoubleCheck((String)(xmlAdditionalGain.Attributes["Value"].Value));
      }

      XmlNode xmlShutterTime2DScan = xmlInterface.getElement("ShutterTime2DScan");
      if (xmlShutterTime2DScan != null)
      {
        m_ShutterTime2DScan = (Single)TConvert.ToDoubleCheck((String)(xmlShutterTime2DScan.Attributes["Value"].Value));
      }

      XmlNode xmlFastScanShutter = xmlInterface.getElement("FastScanShutter");
      if (xmlFastScanShutter != null)
      {
        m_FastScanShutter = (Single)TConvert.ToDoubleCheck((String)(xmlFastScanShutter.Attributes["Value"].Value));
      }

      XmlNode xmlFastScanNumDlpFrames = xmlInterface.getElement("FastScanNumDlpFrames");
      if (xmlFastScanNumDlpFrames != null && int.TryParse(xmlFastScanNumDlpFrames.Attributes["Value"].Value, out int fastScanNumDlpFrames))
      {
        FastScanNumDlpFrames = fastScanNumDlpFrames;
      }

      // Read before any getter runs, so it controls the flooring done by getTriggerShutter and
      // getFastScanShutter.
      XmlNode xmlShutterTimeCorrection = xmlInterface.getElement("ShutterTimeCorrection");
      if (xmlShutterTimeCorrection != null)
      {
        m_shutterTimeCorrection = Convert.ToBoolean(xmlShutterTimeCorrection.Attributes["Value"].Value);
      }

      XmlNode xmlGainRED = xmlInterface.getElement("GainRED");
      if (xmlGainRED != null)
      {
        m_GainRED = (Single)TConvert.ToDoubleCheck((String)(xmlGainRED.Attributes["Value"].Value));
      }

      XmlNode xmlGainGRN = xmlInterface.getElement("GainGRN");
      if (xmlGainGRN != null)
      {
        m_GainGRN = (Single)TConvert.ToDoubleCheck((String)(xmlGainGRN.Attributes["Value"].Value));
      }

      XmlNode xmlGainBLU = xmlInterface.getElement("GainBLU");
      if (xmlGainBLU != null)
      {
        m_GainBLU = (Single)TConvert.ToDoubleCheck((String)(xmlGainBLU.Attributes["Value"].Value));
      }

      XmlNode xmlBalancedRED = xmlInterface.getElement("BalancedRED");
      if (xmlBalancedRED != null)
      {
        // The Value text must split on semicolons into exactly three parts, e.g. "1.0;1.1;0.9"; a
        // trailing semicolon gives four parts and throws.
        char[] delimiters = { ';' };
        string[] redList = xmlBalancedRED.Attributes["Value"].Value.Split(delimiters);
        if (redList.Length == 3)
        {
          m_BalancedGainRED = new float[3];
          m_BalancedGainRED[0] = (float)TConvert.ToDoubleCheck(redList[0]);
          m_BalancedGainRED[1] = (float)TConvert.ToDoubleCheck(redList[1]);
          m_BalancedGainRED[2] = (float)TConvert.ToDoubleCheck(redList[2]);
        }
        else
        {
          throw new Exception($"BalancedRED should have parameter 'Value' with a list of 3 floats seperated by semicolons. But {redList.Length} floats could be parsed!");
        }
      }

      XmlNode xmlBalancedGRN = xmlInterface.getElement("BalancedGRN");
      if (xmlBalancedGRN != null)
      {
        char[] delimiters = { ';' };
        string[] GRNList = xmlBalancedGRN.Attributes["Value"].Value.Split(delimiters);
        if (GRNList.Length == 3)
        {
          m_BalancedGainGRN = new float[3];
          m_BalancedGainGRN[0] = (float)TConvert.ToDoubleCheck(GRNList[0]);
          m_BalancedGainGRN[1] = (float)TConvert.ToDoubleCheck(GRNList[1]);
          m_BalancedGainGRN[2] = (float)TConvert.ToDoubleCheck(GRNList[2]);
        }
        else
        {
          throw new Exception($"BalancedGRN should have parameter 'Value' with a list of 3 floats seperated by semicolons. But {GRNList.Length} floats could be parsed!");
        }
      }

      XmlNode xmlBalancedBLU = xmlInterface.getElement("BalancedBLU");
      if (xmlBalancedBLU != null)
      {
        char[] delimiters = { ';' };
        string[] bluList = xmlBalancedBLU.Attributes["Value"].Value.Split(delimiters);
        if (bluList.Length == 3)
        {
          m_BalancedGainBLU = new float[3];
          m_BalancedGainBLU[0] = (float)TConvert.ToDoubleCheck(bluList[0]);
          m_BalancedGainBLU[1] = (float)TConvert.ToDoubleCheck(bluList[1]);
          m_BalancedGainBLU[2] = (float)TConvert.ToDoubleCheck(bluList[2]);
        }
        else
        {
          throw new Exception($"BalancedBLU should have parameter 'Value' with a list of 3 floats seperated by semicolons. But {bluList.Length} floats could be parsed!");
        }
      }

      // An explicit RgbImageCaptureSettings element needs CameraGain, CameraExposure and
      // TimePerLed children; TimePerLed must fit a byte, 0 to 255.
      var xmlColorSettings = xmlInterface.getElement("RgbImageCaptureSettings");
      if (xmlColorSettings != null)
      {
        m_rgbImageCaptureSettings = new RgbImageCaptureSettings(
          double.Parse(xmlColorSettings.SelectSingleNode("CameraGain").Attributes["Value"].Value, culture),
          double.Parse(xmlColorSettings.SelectSingleNode("CameraExposure").Attributes["Value"].Value, culture),
          byte.Parse(xmlColorSettings.SelectSingleNode("TimePerLed").Attributes["Value"].Value, culture));
      }
      else if (m_GainRED != 1 && m_GainGRN != 1 && m_GainBLU != 1 || m_BalancedGainRED != null && m_BalancedGainGRN != null && m_BalancedGainBLU != null)
      {
        // Reached when none of the three plain gains is 1, or when all three balanced gain arrays
        // were read (&& binds before ||). Only files up to 1.2 get default settings; a later 1.x
        // file leaves the settings null.
        if (Version <= new Version(1, 2))
        {
          byte defaultTimePerLed = 0;
          // The sensor number takes priority over width, e.g. "20267" gets 30 even at width 1920;
          // otherwise width 1920 or more gets 108, and the default width 1024 gets 57.
          if (sensorNumber == "20267" || sensorNumber == "20278")
          {
            defaultTimePerLed = 30;
          }
          else if (myWidth >= 1920)
          {
            defaultTimePerLed = 108;
          }
          else
          {
            defaultTimePerLed = 57;
          }

          // The gain 0 and exposure 15 defaults apply to every sensor; only the LED time differs.
          m_rgbImageCaptureSettings = new RgbImageCaptureSettings(0, 15, defaultTimePerLed); // Set default Calibration Settings
        }
      }

      var xmlLateralResolution = xmlInterface.getElement("LateralResolution");
      if (xmlLateralResolution != null)
      {
        // Sets the value and its flag together, as setLateralResolution does, so
        // hasLateralResolution stays in step.
        m_lateralResolution = (float)TConvert.ToDoubleCheck(xmlLateralResolution.Attributes["Value"].Value);
        m_hasLateralResolution = true;
      }

      var xmlBinningAvailable = xmlInterface.getElement("BinningAvailable");
      if (xmlBinningAvailable != null)
      {
        // Both the value and the lock flag are set, so later setBinningAvailable calls return
        // false and change nothing.
        m_binningAvailable = Convert.ToBoolean(xmlBinningAvailable.Attributes["Value"].Value);
        m_binningModeForcedByXML = true;
      }

      return true;
    }

    /// <summary>
    /// Checks in order: no loaded directory gives false, then an explicit Mirror element decides,
    /// and only with no such element does the directory name matter.
    /// </summary>
    public bool IsMirrorSensor()
    {
      if (myCalibrationDataDirectory == null) return false;
      if (myMirrorType == eCalibrationType.NoMirror) return false;
      if (myMirrorType == eCalibrationType.Mirror) return true;

      // Only the last path segment is compared, upper-cased, so letter case in the folder name
      // does not matter.
      String fileName = Path.GetFileName(myCalibrationDataDirectory).ToUpperInvariant();
      // MirrorSensorList is filled when Current first creates the singleton, or here when an
      // instance built with new SensorInfo() is used before Current has been read.
      if (MirrorSensorList == null) updateMirrorSensorList();
      for (int i = 0; i < MirrorSensorList.Length; i++)
      {
        String sensorNumber = MirrorSensorList[i].ToUpperInvariant();
        // A prefix match, so a folder named with a list entry plus any suffix counts, e.g.
        // "SO-20216.01-08-001_old" matches "SO-20216.01-08-001".
        if (fileName.StartsWith(sensorNumber)) return true;
      }

      return false;
    }

    public bool HasGain2D()
    {
      return myHasGain2D;
    }

    public int GetGain2D()
    {
      return myGain2D;
    }

    /// <summary>
    /// To be called after Load();
    /// </summary>
    public bool isBinningAvailable()
    {
      return m_binningAvailable;
    }

    /// <summary>
    /// To be called after Load();
    /// only works when not container forced in Load();
    /// </summary>
    public bool setBinningAvailable(bool _binningAvailable)
    {
      // Without a BinningAvailable element in the XML the caller's value is stored and true
      // returned; with one, the XML value stays and false is returned.
      if (!m_binningModeForcedByXML)
      {
        m_binningAvailable = _binningAvailable;
        return true;
      }
      return false;
    }

    /// <summary>
    /// Sets every field Load can change to its default; the constructor and Load both rely on it,
    /// so a field left out here would keep a stale value between loads.
    /// </summary>
    void Init()
    {
      myCalibrationDataDirectory = null;
      myMirrorType = eCalibrationType.None;

      myGain2D = 0;
      myHasGain2D = false;

      myTriggerShutter = 0;

      // Width 1024 is also what the RGB default in Load sees when no Width element exists, which
      // gives the 57 LED time.
      myWidth = 1024;
      myHeight = 768;

      myGammaField = new int[16];

      myBackwardFringePattern = false;
      myUseBrightnessCorrection = false;
      for (int iField = 0; iField < 16; iField++)
        myGammaField[iField] = -1;

      myHasGamma = false;
      myVCOM = -1;
      myHasVCOM = false;

      m_TriggerSource = 0;
      // Used as the trigger mode whenever the XML has no TriggerMode element.
      m_TriggerMode = 14;

      m_FastScanGain = 3.0f;
      m_FastScanShutter = 54.0f;
      FastScanNumDlpFrames = 3;
      m_shutterTimeCorrection = ShutterTimeCorrectionDefault;
      m_AdditionalGain = 0.0f;
      m_ShutterTime2DScan = 20f;

      m_rgbImageCaptureSettings = null;

      // Plain gains default to 1, which keeps the RGB default branch in Load from firing unless
      // all three are changed.
      m_GainRED = 1.0f;
      m_GainBLU = 1.0f;
      m_GainGRN = 1.0f;
      m_BalancedGainRED = null;
      m_BalancedGainGRN = null;
      m_BalancedGainBLU = null;

      // -1 marks no lateral resolution; the flag below is what callers should test.
      m_lateralResolution = -1;
      m_hasLateralResolution = false;
      m_binningAvailable = false;
      m_binningModeForcedByXML = false;
      m_triggerPolarity = TriggerPolarity.CameraDefault;
    }

    /// <summary>
    /// Flooring rounds toward negative infinity, so a negative time such as -0.5 becomes -1.
    /// </summary>
    private double WithShutterTimeCorrection(double timeMs)
    {
      if (m_shutterTimeCorrection)
      {
        return Math.Floor(timeMs);
      }
      return timeMs;
    }

    /// <summary>
    /// Returns the cameras in the order of the Cameras element's children; Index values are stored
    /// as given and not checked for gaps or duplicates.
    /// </summary>
    private List<CameraInfo> parseCameras(Version version, XmlNode xml)
    {
      List<CameraInfo> cameraInfo = new List<CameraInfo>();

      // Files older than 1.1 carry no camera data, so exactly one legacy camera is returned for
      // them.
      if (version < new Version(1, 1))
      {
        // Create Legacy CameraInfo
        var legacyCamInfo = CameraInfo.CreateLegacyCameraInfo();
        cameraInfo.Add(legacyCamInfo);
      }
      else
      {
        XmlNode xCams = xml.SelectSingleNode("Cameras");

        if (xCams == null)
        {
          throw new Exception("sensor.xml version 1.1 and above MUST have a 'Cameras' entry");
        }

        // Comments and whitespace nodes inside Cameras are skipped by the element check below.
        foreach (XmlNode node in xCams.ChildNodes)
        {
          if (node.NodeType == XmlNodeType.Element)
          {
            int index = int.Parse(node.Attributes.GetNamedItem("Index").Value, CultureInfo.InvariantCulture);
            string outputFolder = node.Attributes.GetNamedItem("OutputFolder").Value;
            // Only the text "true" in any letter case turns serial communication on; any other
            // text turns it off.
            bool serialCom = node.Attributes.GetNamedItem("SerialCom").Value.Equals("true", StringComparison.InvariantCultureIgnoreCase);
            string serialNumber = node.Attributes.GetNamedItem("SerialNumber").Value;
            // The attribute is a whole number of megabytes per second, converted to a UnitsNet
            // BitRate, e.g. 400 becomes BitRate.FromMegabytesPerSecond(400).
            uint reqBusSpeedMB = uint.Parse(node.Attributes.GetNamedItem("RequiredBusSpeedInMB").Value, CultureInfo.InvariantCulture);
            XmlNode xTriAngle = node.Attributes.GetNamedItem("TriangulationAngle");
            // TriangulationAngle is the only optional camera attribute; every other one listed
            // above must be present.
            float triAngle = (xTriAngle == null) ? CameraInfo.defaultTriangulationAngle : float.Parse(xTriAngle.Value, CultureInfo.InvariantCulture);

            CameraInfo camInfo = new CameraInfo(index, outputFolder, serialCom, serialNumber, BitRate.FromMegabytesPerSecond(reqBusSpeedMB), triAngle);

            cameraInfo.Add(camInfo);
          }
        }
      }

      return cameraInfo;
    }
  }
}
