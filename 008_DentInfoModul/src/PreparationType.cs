namespace DentInfoModul
{
  /// <summary>
  /// What is at a tooth position to be scanned (Void: nothing).
  /// </summary>
  public enum PreparationType
  {
    Void,
    Stump,
    Inlay,
    InlayOnlay,
    Veneer,
    Pontic,
    Implant,
    MissingTooth,
    Healthy,
    Antagonist
  }
}
