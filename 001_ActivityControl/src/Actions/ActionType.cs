/*
 * Enumerates action kinds, from dialog answers such as Cancel, Ok and Yes to scanning, reload,
 * save and stop commands.
 */
namespace ActivityControl.Actions
{
  public enum ActionType
  {// DON'T CHANGE THE ORDER!! Add new actions at the end of the enum.
    /// <summary>
    /// Cancel is pinned to 0 and each later member counts up by one, so Ok is 1 and ScanStop is 42;
    /// inserting a member anywhere but the end gives every member after it a new number.
    /// </summary>
    Cancel=0,
    Ok,
    Yes,
    No,
    Retry,
    Abort,
    StartOver,
    Continue,
    Scan2D,
    Scan3D,
    Repeat,
    RescanMode,
    Skip,
    Settings,
    CopyScan2D,
    Delete,
    Matching,
    StandardScan,
    AllInScan,
    FullImpression,
    FullImpressionInOcclusion,
    IntercuspArticulation,
    StartVestibularScan,
    StartFreeMode,
    Ignore,
    Start3DCaptureInterrupt,
    Close,
    AbortHeightWaitScan,
    ANATOMY,
    ANTAGON,
    OpenIntercusp,
    REGISTAR,
    Reset,
    Back,
    Error,
    Exit,
    Escape,
    ReloadNormally,
    ReloadNewScanWorkflow,
    Save,
    Normal,
    ScanBite,
    ScanStop,
  }
}
