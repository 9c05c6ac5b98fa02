namespace DentInfoModul
{
  /// <summary>
  /// How a dental arch is scanned.
  /// </summary>
  public enum DentalArchScanType
  {
    None,
    Standard,
    CompleteJaw,
    CompleteJawFast,
    Antagonist,
    Bite,
    Gingiva,
    WaxUp,
    TrayScanModel,
    BalticDenture,
    PLICATEI_REOCCL,
    PLICATEN,
    Articulated,
  }
}
