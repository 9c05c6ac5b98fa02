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
    DENTAL_MULTIDIE_CROWN_BRIDGE,
    EvaluatedProject,
    INTERMEDIATELY_JAW_CASE,
    MULTI_DIE_CASE,
    MultiDieHolder,
    REGISTRATION_CASE,
    Model,
    MODEL_SCAN,
    MESIAL_BITE,
    PlasticJig,
    IndirectJaw,
    NightGuard,
    SmileReboundingStl,
    HybridALF,
    Arch,
  }
}
