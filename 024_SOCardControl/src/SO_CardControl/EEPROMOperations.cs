/*
 * Describes fixed address windows in a card's EEPROM and reads or writes each window as one block
 * through the SO_Card it was built with. The base class stores an inclusive byte range and a
 * description, checks the range once at construction, and turns a false result from the card into
 * an exception. Subclasses differ in their fixed range and in whether their writes take a
 * password, and some also convert the raw bytes to sensor IDs, month timestamps or single-byte
 * codes. Authenticated subclasses add a write that forwards a password, while the inherited public
 * write sends null.
 */
using System;
using IxbeLix;
using DalroTec;
using SO.Resources;

namespace SO_CardControl
{
  public class EEPROM_Operation
  {
    private SO_Card             myCard;

    private string              myDescription;

    private Byte                myLowestAddressInRange;

    private Byte                myHighestAddressInRange;

    /// <summary>
    /// Both bounds are inclusive, so equal bounds give a one-byte window, as ScannerResellerCode
    /// does at 0xDD.
    /// </summary>
    protected EEPROM_Operation(SO_Card card, string description, Byte lowestAddressInRange, Byte highestAddressInRange)
    {
      myCard                = card;
      myDescription         = description;
      myLowestAddressInRange = lowestAddressInRange;
      myHighestAddressInRange = highestAddressInRange;
      
      // The fields are already assigned when this check throws, but the failed object never
      // reaches the caller.
      if(lowestAddressInRange > highestAddressInRange)
      {
        throw new ArgumentException(
        "The address indicated to be at the bottom of the range, \""
        + "0x" + lowestAddressInRange.ToString("X2") + "\", to be read by the operation \"" + description + "\""
        + " is higher than that indicated to be at the top of the range, \""
        + "0x" + highestAddressInRange.ToString("X2") + "\"",
        "lowestAddressInRange");
      }
    }

    public string Description
    {
      get
      {
        return myDescription;
      }
    }

    public Byte LowestAddressInRange
    {
      get
      {
        return myLowestAddressInRange;
      }
    }

    public Byte HighestAddressInRange
    {
      get
      {
        return myHighestAddressInRange;
      }
    }

    /// <summary>
    /// Plain operations report false, and AuthenticatedEEPROM_Operation overrides this to report
    /// true.
    /// </summary>
    public virtual bool IsAuthenticationReqired
    {
      get
      {
        return false;
      }
    }

    public SO_ByteArray ReadBytesInRange()
    {
      // The byte operands are promoted to int, so the subtraction cannot wrap, and the constructor
      // check keeps the count at least 1. For example, 0xC0 to 0xCC gives 0xCC - 0xC0 + 1 = 13
      // bytes, and 0x00 to 0xFF would give 256.
      int bytesToRead = myHighestAddressInRange - myLowestAddressInRange + 1;
      Byte[] result = new Byte[bytesToRead];
      
      // The card reads the counted bytes starting at the low bound into the buffer passed by ref.
      // A false return becomes a generic Exception that names the operation.
      if(!myCard.readEEPROMBytes(myLowestAddressInRange, ref result, bytesToRead))
      {
        throw new Exception("Failed to perform a \"Read " + myDescription + "\" operation in the EEPROM");
      }

      return new SO_ByteArray(result);
    }

    public void WriteBytesInRange(SO_ByteArray bytesToWrite)
    {
      // Writes through this entry point carry no password.
      writeBytesInRange(bytesToWrite, null);
    }

    protected virtual void writeBytesInRange(SO_ByteArray bytesToWrite, string password)
    {
      // The array must fill the window exactly. A shorter or longer one is rejected before any
      // card call, and the message says whether it was too long or too short.
      int bytesInRange = myHighestAddressInRange - myLowestAddressInRange + 1;

      if(bytesInRange != bytesToWrite.Count)
      {
        throw new ArgumentOutOfRangeException(
        string.Format(s_resources.EEPROMWriteIncorrectByteLength, myDescription, bytesToWrite.Count,
                      bytesToWrite.Count > bytesInRange ? s_resources.LongNotCapitalized : s_resources.ShortNotCapitalized),
        "bytesToWrite");
      }

      // The card receives the operation object itself rather than an address, together with the
      // raw bytes and the password.
      if(!myCard.writeEEPROMBytes(this, bytesToWrite.ToBytes(), password))
      {
        throw new Exception(string.Format(s_resources.EEPROMWriteFailure, myDescription));
      }
    }

    private static readonly ResourceManager
    s_resources = ResourceManager.Instance;
  }

  public class AuthenticatedEEPROM_Operation : EEPROM_Operation
  {
    protected AuthenticatedEEPROM_Operation(SO_Card card, string description, Byte lowestAddressInRange, Byte highestAddressInRange) :
      base(card, description, lowestAddressInRange, highestAddressInRange)
    {
    }

    public override bool IsAuthenticationReqired
    {
      get
      {
        return true;
      }
    }

    /// <summary>
    /// This write forwards the caller's password, whereas the inherited single-argument
    /// WriteBytesInRange still sends null.
    /// </summary>
    public void WriteBytesInRange(SO_ByteArray bytesToWrite, string password)
    {
      base.writeBytesInRange(bytesToWrite, password);
    }
  }

  public class StandardEEPROM_Operation : EEPROM_Operation
  {
    public StandardEEPROM_Operation(SO_Card card) :
      base(card, "standard", 0x80, 0xFF)
    {
    }
  }

  public class DeviceNumberOperation : EEPROM_Operation
  {
    public DeviceNumberOperation(SO_Card card) :
      base(card, "device number", 0xB0, 0xBF)
    {
    }
  }

  public class SensorNumberPastOperation : EEPROM_Operation
  {
    public SensorNumberPastOperation(SO_Card card) :
      base(card, "sensor number (past)", 0xC0, 0xCF)
    {
    }
  }

  public class SensorNumberOperation : AuthenticatedEEPROM_Operation
  {
    public SensorNumberOperation(SO_Card card) :
      base(card, "sensor number", 0xC0, 0xCC)
    {
    }
  }

  public class EncodedDongleOperation : AuthenticatedEEPROM_Operation
  {
    public EncodedDongleOperation(SO_Card card) :
      base(card, "encoded dongle characteristics hash", 0x80, 0x9F)
    {
    }
  }

  public class ScanCountOperation : EEPROM_Operation
  {
    public ScanCountOperation(SO_Card card) :
      base(card, "scan count", 0xA0, 0xA1)
    {
    }
  }

  public class SoftwareUsageTimestampVerificationOperation : AuthenticatedEEPROM_Operation
  {
    public SoftwareUsageTimestampVerificationOperation(SO_Card card) :
      base(card, "software usage timestamp verification", 0xA2, 0xA3)
    {
    }
  }

  public class SoftwareUsageTimestampOperation : AuthenticatedEEPROM_Operation
  {
    public SoftwareUsageTimestampOperation(SO_Card card) :
      base(card, "software usage timestamp", 0xA4, 0xA6)
    {
    }

    public const Int16 VERIFICATIONFLAG = 0x5a3c;

    public MonthTimestamp GetLastUsageDate()
    {
      // The window 0xA4 to 0xA6 yields three bytes. A zero is appended so BitConverter.ToInt32 has
      // the four bytes it needs, and on a little-endian host that zero is the most significant
      // byte. The result is a month count that is added to IxbeLixgrapher.DeploymentDate.
      SO_ByteArray timestampBytes = ReadBytesInRange();
      timestampBytes.Add(0);
    
      return IxbeLixgrapher.DeploymentDate.GetTimestampInFuture(BitConverter.ToInt32(timestampBytes.ToBytes(), 0));
    }

    public void WriteLastUsageDate(MonthTimestamp timestampToWrite, string password)
    {
      // The month count since IxbeLixgrapher.DeploymentDate becomes four bytes, and only the first
      // three are written to match the three-byte window. The length check in writeBytesInRange
      // rejects any other size.
      SO_ByteArray timestampBytes = new SO_ByteArray(BitConverter.GetBytes(timestampToWrite.GetMonthsSince(IxbeLixgrapher.DeploymentDate)));
      writeBytesInRange(timestampBytes.Sub(0, 3), password);
    }
  }

  public class EfficientSensorIdOperation : AuthenticatedEEPROM_Operation
  {
    public EfficientSensorIdOperation(SO_Card card) :
      base(card, "sensor ID", 0xA7, 0xAC)
    {
    }

    public SO_SensorID ReadSensorId()
    {
      // Six bytes (0xA7 to 0xAC) plus two zero bytes make the eight that BitConverter.ToUInt64
      // requires.
      SO_ByteArray sensorIdBytes = ReadBytesInRange();
      sensorIdBytes.Add(0);
      sensorIdBytes.Add(0);

      return new SO_SensorID(BitConverter.ToUInt64(sensorIdBytes.ToBytes(), 0));
    }

    public void WriteSensorID(SO_SensorID sensorIdToSave, string password)
    {
      // ToNumberBytes must yield exactly six bytes, or the base length check throws.
      writeBytesInRange(sensorIdToSave.ToNumberBytes(), password);
    }
  }

  public class EfficientSensorIdTimestampOperation : AuthenticatedEEPROM_Operation
  {
    public EfficientSensorIdTimestampOperation(SO_Card card) :
      base(card, ourDescription, 0xAD, 0xAF)
    {
    }

    public MonthTimestamp ReadTimestamp()
    {
      // This uses the same three-byte month encoding as SoftwareUsageTimestampOperation, but the
      // count runs from SO_Time.ImplementationBeginDate.
      SO_ByteArray timestampBytes = ReadBytesInRange();
      timestampBytes.Add(0);
    
      return SO_Time.ImplementationBeginDate.GetTimestampInFuture(BitConverter.ToInt32(timestampBytes.ToBytes(), 0));
    }

    public void WriteTimestamp(MonthTimestamp timestampToWrite, string password)
    {
      // Three of the four bytes are kept to fit the window 0xAD to 0xAF.
      SO_ByteArray timestampBytes = new SO_ByteArray(BitConverter.GetBytes(timestampToWrite.GetMonthsSince(SO_Time.ImplementationBeginDate)));
      writeBytesInRange(timestampBytes.Sub(0, 3), password);
    }

    /// <summary>
    /// The field is static, so it is initialized before the base constructor call that reads it.
    /// </summary>
    private static string ourDescription = "sensor ID timestamp";
  }

  public class ScannerResellerCode : AuthenticatedEEPROM_Operation
  {
    public ScannerResellerCode(SO_Card card) :
      base(card, ourDescription, 0xDD, 0xDD)
    {
    }

    public Byte ReadScannerReseller()
    {
      SO_ByteArray resellerBytes = ReadBytesInRange();
      // The window is a single byte, so the first element is the whole value.
      return resellerBytes.ToBytes()[0];
    }

    public void WriteReseller(Reseller reseller, string password)
    {
      // The reseller's code is wrapped in a one-byte array to match the single-address window.
      writeBytesInRange(new SO_ByteArray(new Byte[] {reseller.getCode()}), password);
    }
    
    private static string ourDescription = "Scanner Reseller Code (OEM)"; // (Original Equipment Manufacturer)
  }

  public class ScannerCompatibilityId : AuthenticatedEEPROM_Operation
  {
    public ScannerCompatibilityId(SO_Card card) :
      base(card, ourDescription, 0xDE, 0xDE)
    {
    }

    public Byte ReadScannerCompatibilityId()
    {
      SO_ByteArray compatibilityIdBytes = ReadBytesInRange();
      // A single-address window, so element zero is the entire stored value.
      return compatibilityIdBytes.ToBytes()[0];
    }

    public void WriteScannerCompatibilityId(Byte compatibilityId, string password)
    {
      // A one-element array satisfies the length check for the window at 0xDE.
      writeBytesInRange(new SO_ByteArray(new Byte[] {compatibilityId}), password);
    }
    
    private static string ourDescription = "Scanner compatibility Id";
  }

  public class ScannerHardwareId : AuthenticatedEEPROM_Operation
  {
    public ScannerHardwareId(SO_Card card) :
      base(card, ourDescription, 0xDF, 0xDF)
    {
    }

    public Byte ReadScannerHardwareId()
    {
      SO_ByteArray hardwareIdBytes = ReadBytesInRange();
      // Element zero is the whole value of the single-byte window at 0xDF.
      return hardwareIdBytes.ToBytes()[0];
    }

    public void WriteHardwareId(Byte hardwareId, string password)
    {
      writeBytesInRange(new SO_ByteArray(new Byte[] {hardwareId}), password);
    }
    
    private static string ourDescription = "Scanner Hardware Id";
  }
}
