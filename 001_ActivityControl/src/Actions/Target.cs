/*
 * Lists the scan targets, each carrying a Description attribute whose text can be read at run time
 * through System.ComponentModel instead of the member name. Most texts carry a ScanTarget prefix,
 * while the later members use a text equal to their own name.
 */
using System.ComponentModel;

namespace ActivityControl.Actions
{
  /// <summary>
  /// Members have no explicit values, so each one's number is its position, from UpperJaw at 0 to
  /// LowerJaw3 at 37; moving or inserting a member renumbers everything after it.
  /// </summary>
  public enum Target
  {
    [Description("ScanTargetUpperJaw")]
    UpperJaw,
    [Description("ScanTargetLowerJaw")]
    LowerJaw,
    [Description("ScanTargetFixator")]
    Fixator,
    /// <summary>
    /// The text here does not follow the member name, so a lookup by the text
    /// "ScanTargetRubberband" is the only text route to Vestibular.
    /// </summary>
    [Description("ScanTargetRubberband")]
    Vestibular,
    [Description("ScanTargetArticulator")]
    Articulator,
    /// <summary>
    /// AestheticPlateInArticulator, AestheticPlateUpperJaw and AestheticPlateLowerJaw share this
    /// same text, so searching members by description finds three matches and cannot tell them
    /// apart.
    /// </summary>
    [Description("ScanTargetAestheticPlate")]
    AestheticPlateInArticulator,
    /// <summary>
    /// Unlike its neighbours, this text has no ScanTarget prefix and equals the member name.
    /// </summary>
    [Description("AestheticPlateUnarticulated")]
    AestheticPlateUnarticulated,
    [Description("ScanTargetAestheticPlate")]
    AestheticPlateUpperJaw,
    [Description("ScanTargetAestheticPlate")]
    AestheticPlateLowerJaw,
    [Description("ScanTargetMultiCase")]
    MultiCase,
    [Description("ScanTargetTripleTrayLowerJaw")]
    TripleTrayLowerJaw,
    [Description("ScanTargetTripleTrayUpperJaw")]
    TripleTrayUpperJaw,
    [Description("UniversalPlate")]
    UniversalPlate,
    [Description("UniversalScan")]
    UniversalScan,
    [Description("ImpressionUpperJaw")]
    ImpressionUpperJaw,
    [Description("ImpressionLowerJaw")]
    ImpressionLowerJaw,
    [Description("BalticDentureUpperJaw")]
    BalticDentureUpperJaw,
    [Description("BalticDentureLowerJaw")]
    BalticDentureLowerJaw,
    [Description("AllInVestibular")]
    AllInVestibular,
    [Description("HybridScanUpperJaw")]
    HybridScanUpperJaw,
    [Description("HybridScanLowerJaw")]
    HybridScanLowerJaw,
    [Description("AdditionalSingle")]
    AdditionalSingle,
    [Description("AdditionalOcclusion")]
    AdditionalOcclusion,
    [Description("AdditionalArticulator")]
    AdditionalArticulator,
    [Description("ImpressionVestibular")]
    ImpressionVestibular,
    [Description("TwinTrayVestibular")]
    TwinTrayVestibular,
    [Description("ParkingModelTrayUpperJaw")]
    ParkingModelTrayUpperJaw,
    [Description("ParkingModelTrayLowerJaw")]
    ParkingModelTrayLowerJaw,
    [Description("MultiDieHolder")]
    MultiDieHolder,
    [Description("Registration")]
    Registration,
    [Description("DenturePlatformUpperJaw")]
    DenturePlatformUpperJaw,
    [Description("DenturePlatformLowerJaw")]
    DenturePlatformLowerJaw,
    [Description("DenturePhotoPosition")]
    DenturePhotoPosition,
    [Description("VestibularFixator")]
    VestibularFixator,
    [Description("UpperJawArticulator")]
    UpperJawArticulator,
    [Description("LowerJawArticulator")]
    LowerJawArticulator,
    [Description("UpperJaw3")]
    UpperJaw3,
    [Description("LowerJaw3")]
    LowerJaw3
  }
}
