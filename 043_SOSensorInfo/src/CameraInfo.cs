/*
 * Holds fixed settings for one camera: index, output folder, serial communication flag, serial
 * number, required bus speed and triangulation angle. The legacy factory fills in defaults with a
 * placeholder serial number, and IsLegacy recognises a legacy camera by comparing against that
 * same placeholder.
 */
using UnitsNet;

namespace SO.SensorInfo {
  public struct CameraInfo {
    public readonly int Index;
    public readonly string OutputFolder;
    public readonly bool SerialCom;
    public readonly string SerialNumber;
    public readonly BitRate RequiredBusSpeed;
    public readonly float TriangulationAngle;
    public const float DefaultDentalTriangulationAngle = 22f;
    private static readonly string UndefinedSerialNumber = "Undefined";

    public CameraInfo(
      int index,string outputFolder, bool serialCom, string serialNumber, 
      BitRate requiredBusSpeed, float triangulationAngle) {
      Index = index;
      OutputFolder = outputFolder;
      SerialCom = serialCom;
      SerialNumber = serialNumber;
      RequiredBusSpeed = requiredBusSpeed;
      TriangulationAngle = triangulationAngle;
    }

    public static CameraInfo CreateLegacyCameraInfo() =>
      new CameraInfo(0, "output", true, UndefinedSerialNumber, BitRate.Zero,
        DefaultDentalTriangulationAngle);

    /// <summary>
    /// In a default-constructed struct SerialNumber is null, so this Equals call throws
    /// NullReferenceException.
    /// </summary>
    public bool IsLegacy() =>
      SerialNumber.Equals(UndefinedSerialNumber);
  }
}
