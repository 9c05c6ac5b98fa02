/*
 * Names the context an action belongs to; None is zero, the default.
 */
namespace ActivityControl.Actions
{
  public enum Context
  {
    None,
    PresentationScans,
    ScanModelRequested,
    PreScan,
    PrepareScanning,
    CCS_SCAN,
    FinishStage,
    IMPRESSION_SCAN,
    Measurement,
    Teeth,
  }
}
