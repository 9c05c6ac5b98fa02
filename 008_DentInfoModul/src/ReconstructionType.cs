namespace DentInfoModul
{
  /// <summary>
  /// Reconstruction ordered for a tooth, named as in the design order files (parsed by name, case ignored).
  /// </summary>
  public enum ReconstructionType
  {
    None,
    Unknown,
    AnatomicCrown,
    AnatomicInlay,
    AnatomicPontic,
    AnatomicWaxup,
    Antagonist,
    Attachment,
    BarPillar,
    BarSegment,
    BiteSplint,
    BiteSplintGap,
    BiteSplintTooth,
    Coping,
    HealthyTooth,
    MissingTooth,
    MockupTooth,
    OffsetCoping,
    OffsetInlay,
    OffsetSubstructure,
    OverlayCrown,
    OverpressCrown,
    OverpressPontic,
    PartialFramework,
    PremanufacturedCrown,
    PrimaryTelescope,
    ProstheticTooth,
    ProvisionalCrown,
    ProvisionalPontic,
    ReducedInlay,
    ReducedPontic,
    ReducedWaxup,
    SecondaryTelescope,
    Veneer,
    WaxupPontic,
    MultiDieBridge,
    ComplexGlobal
  }
}
