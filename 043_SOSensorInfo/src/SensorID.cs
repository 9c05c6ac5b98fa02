using System;
using System.Text.RegularExpressions;
using DalroTec;

namespace SO.SensorInfo {
  /// <summary>
  /// The identity of a sensor: model number (20200 and up), revision, production year and
  /// production number. Its text form SO-MMMMMRRYYPPPP is also the name of the sensor's
  /// calibration folder; its compact form (licences) packs the four fields into 3 bytes:
  /// 6 bits model - 20200, 2 bits revision, 6 bits year, 10 bits production number.
  /// </summary>
  public class SensorID {
    public const uint ModelNumberBase = 20200;
    public const int ByteCount = 3;
    public static readonly Regex Regex = new Regex(@"SO-\d{13}");
    private static readonly Regex Digits = new Regex(@"\d{13}");

    public uint ModelNumber { get; }
    public uint Revision { get; }
    public uint Year { get; }
    public uint ProductionNumber { get; }

    public SensorID(uint modelNumber, uint revision, uint year, uint productionNumber) {
      if (modelNumber < ModelNumberBase || modelNumber > 99999 || revision > 99 || year > 99 || productionNumber > 9999)
        throw new ArgumentOutOfRangeException(nameof(modelNumber), "The sensor ID fields do not fit MMMMMRRYYPPPP.");
      ModelNumber = modelNumber;
      Revision = revision;
      Year = year;
      ProductionNumber = productionNumber;
    }

    public SensorID(SensorID other)
      : this(other.ModelNumber, other.Revision, other.Year, other.ProductionNumber) {
    }

    public SensorID(ulong digits)
      : this((uint)(digits / 100000000UL), (uint)(digits / 1000000UL % 100UL), (uint)(digits / 10000UL % 100UL), (uint)(digits % 10000UL)) {
    }

    /// <summary>
    /// Takes the last 13-digit group of the text, so a calibration folder path gives the ID of its
    /// folder name, with or without the "SO-" in front. Throws ArgumentException when the text
    /// holds none.
    /// </summary>
    public SensorID(string text)
      : this(ParseDigits(text)) {
    }

    /// <summary>The ID a calibration folder is named by.</summary>
    public SensorID(BelvoVex.FolderPath calibrationFolder)
      : this(calibrationFolder.Path) {
    }

    /// <summary>The compact 3-byte form, most significant byte first.</summary>
    public SensorID(byte[] compactBytes)
      : this(Unpack(compactBytes)) {
    }

    private static ulong ParseDigits(string text) {
      MatchCollection matches = Digits.Matches(text ?? string.Empty);
      if (matches.Count == 0)
        throw new ArgumentException("No sensor ID in \"" + text + "\".", nameof(text));
      return ulong.Parse(matches[matches.Count - 1].Value);
    }

    private static ulong Unpack(byte[] compactBytes) {
      if (compactBytes == null || compactBytes.Length != ByteCount)
        throw new ArgumentException("A sensor ID takes " + ByteCount + " bytes.", nameof(compactBytes));
      uint bits = ((uint)compactBytes[0] << 16) | ((uint)compactBytes[1] << 8) | compactBytes[2];
      ulong model = ModelNumberBase + (bits >> 18);
      ulong revision = (bits >> 16) & 0x3;
      ulong year = (bits >> 10) & 0x3f;
      ulong production = bits & 0x3ff;
      return ((model * 100 + revision) * 100 + year) * 10000 + production;
    }

    /// <summary>
    /// The compact form; each field is reduced to its width, as AccessSentinel's synonym check
    /// expects.
    /// </summary>
    public byte[] ToBytes() {
      uint bits = ((ModelNumber - ModelNumberBase) % 64 << 18) | (Revision % 4 << 16) | (Year % 64 << 10) | (ProductionNumber % 1024);
      return new byte[] { (byte)(bits >> 16), (byte)(bits >> 8), (byte)bits };
    }

    public SO_ByteArray Encode() {
      return new SO_ByteArray(ToBytes());
    }

    public override string ToString() {
      return string.Format("SO-{0:D5}{1:D2}{2:D2}{3:D4}", ModelNumber, Revision, Year, ProductionNumber);
    }

    public override bool Equals(object obj) {
      return obj is SensorID other && other.ModelNumber == ModelNumber && other.Revision == Revision
        && other.Year == Year && other.ProductionNumber == ProductionNumber;
    }

    public override int GetHashCode() {
      return ToString().GetHashCode();
    }
  }
}
