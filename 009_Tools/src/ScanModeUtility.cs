/*
 * Translates scan modes into articulator names in two steps: a mode gives an external name string,
 * and an external name gives an internal name. Any value without an entry falls through to an
 * empty string at either step.
 */
namespace Tools {
  public static class ScanModeUtility {
    /// <summary>
    /// A mode with no external name yields "", which the second step also maps to "", so the result
    /// is never null.
    /// </summary>
    public static string InternalArticulatorName(ScanModeTypes scanMode) {
      return InternalArticulatorNameFromExternalName(ExternalArticulatorNameFromScanMode(scanMode));
    }
    
    /// <summary>
    /// Matching is exact and case-sensitive; null or unknown names return "". Two external names
    /// share one internal name, and one external name is produced by no scan mode, so it is only
    /// reachable by calling this method directly.
    /// </summary>
    public static string InternalArticulatorNameFromExternalName(string externalName) {
      switch (externalName) {
        case "ARTICULATORPFORZHEIM":
        case "ARTICULATORPFORZHEIMOTHER":
          return "ArtexCarbon";
        case "ARTICULATORARTEXCN":
          return "ArtexCN";
        case "ARTICULATORPFORZHEIMLEGACY":
          return "ArtexClassic";
        case "ARTICULATORKOBLACH":
          return "Artist";
        case "ARTICULATORMUNICH":
          return "SAM";
        case "ARTICULATORGAUTING":
          return "SAM3";
        case "ARTICULATORBIBERACH":
          return "TypeP";
        case "GAMMA":
          return "Gamma";
        case "DENAR MARK 330":
          return "Denar";
        default:
          return "";
      }
    }

    /// <summary>
    /// TwoJawsInGenericArticulator and every mode not listed return "", so they are not told apart.
    /// </summary>
    public static string ExternalArticulatorNameFromScanMode(ScanModeTypes scanMode) {
      switch (scanMode) {
        case ScanModeTypes.TwoJawsInGenericArticulator:
          return "";
        case ScanModeTypes.TwoJawsInArtexCR:
          return "ARTICULATORPFORZHEIM";
        case ScanModeTypes.TwoJawsInArtexCN:
          return "ARTICULATORARTEXCN";
        case ScanModeTypes.TwoJawsInOtherArticulator:
          return "ARTICULATORPFORZHEIMOTHER";
        case ScanModeTypes.TwoJawsInSAM:
          return "ARTICULATORMUNICH";
        case ScanModeTypes.TwoJawsInSAM3:
          return "ARTICULATORGAUTING";
        case ScanModeTypes.TwoJawsInGamma:
          return "GAMMA";
        case ScanModeTypes.TwoJawsInDenar:
          return "DENAR MARK 330";
        case ScanModeTypes.TwoJawsInProtar:
          return "ARTICULATORBIBERACH";
        case ScanModeTypes.TwoJawsInAdessoSplit:
          return "ARTICULATORKOBLACH";
        default:
          return "";
      }
    }
  }
}
