namespace ActivityControl.Actions
{
  /// <summary>
  /// Context in which an action is raised.
  /// </summary>
  public enum Context
  {
    None,
    PresentationScans,
    ScanModelRequested,
    Measurement,
    Teeth
  }
}
