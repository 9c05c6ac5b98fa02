namespace DentInfoModul
{
  /// <summary>
  /// Scan mode category of a design order's antagonist type (articulator family or impression kind).
  /// </summary>
  public enum WelnodorScanModeCategory
  {
    Articulator_Unknown,
    Articulator_ArtexFamily,
    Articulator_SAMLegacy,
    Articulator_SAM3,
    Articulator_Gamma,
    Articulator_Denar,
    Articulator_Protar,
    Articulator_AdessoSplit,
    Articulator_FAG,
    DigitalImpression,
    DigitalImpressionFull,
    RegisteredJaws,
    OneStoneModel,
    SinterFrame,
    Transfer,
    ArtexFamily,
    Articulator038Pmma,
    ArticulatorNdh1,
    ArticulatorOnCam,
    ARTICULATED,
    IMPRESSIONS_IN_OCCLUSION,
  }
}
