/*
 * Holds process-wide static state: the current ScanInfo, which starts as a default ScanInfo and
 * can be replaced, and a flag for an interrupted scan.
 */
namespace Tools {
  public class ProjectInfo {
		public static bool IsScanInterupted = false;
    public static ScanInfo CurrentScan {
      get {
        return myCurrentScanInfo;
      }
			set 
			{
  			myCurrentScanInfo = value;
      }
    }
    static ScanInfo myCurrentScanInfo = new ScanInfo();
  }
}
