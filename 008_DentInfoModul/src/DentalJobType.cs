namespace DentInfoModul
{
  /// <summary>
  /// Kind of project: a patient case, a model scan, multicase dies, orthodontics or a universal
  /// project. Written by name into the project file.
  /// </summary>
  public enum DentalJobType
  {
    Scan,
    Patient,
    MultiCase,
    MultiDies,
    Orthodontic,
    SelveLin_Universal,
    Model,
    MODEL_SCAN,
    MESIAL_BITE,
    PlasticJig,
    IndirectJaw,
    NightGuard,
    SmileReboundingStl,
    HybridALF,
    Arch
  }
}
