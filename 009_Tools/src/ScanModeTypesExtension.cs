/*
 * Maps scan modes to user-facing text from the shared ResourceManager, and gives the integer a
 * project stores for the closed-denture variant of a mode. Description returns null for modes that
 * have no text.
 */
using SO.Resources;
namespace Tools
{

  public static class ScanModeTypesExtension
  {
    /// <summary>
    /// Captured once when the class is first used; each Description call reads its property again,
    /// so the text follows that manager's current state.
    /// </summary>
    static readonly ResourceManager s_resources = ResourceManager.Instance;

    /// <summary>
    /// The value a project stores as its scan mode for the closed-denture variant of a mode. No
    /// project file or code marks that variant apart, so it is the mode's own value.
    /// </summary>
    public static int CreateCloseDentureValue(ScanModeTypes scanMode)
    {
      return (int)scanMode;
    }

    /// <summary>
    /// Returns the localized text for a mode by reading a ResourceManager property. Undefined,
    /// TwoJawsInOtherArticulator, BalticDenture, MultiCase, TwoJawsInFAG and any value not listed
    /// all return null, so callers must handle null before showing or formatting the result.
    /// </summary>
    public static string Description(this ScanModeTypes val)
    {
      switch (val)
      {
        case ScanModeTypes.Undefined:
          return null;
        case ScanModeTypes.OneJaw:
          return s_resources.OneStoneModel;
        case ScanModeTypes.TwoJaws:
          return s_resources.TwoStoneModels;
        case ScanModeTypes.TripleTray:
          return s_resources.TripleTray;
        case ScanModeTypes.TwoJawsInOcclusion:
          return s_resources.TwoStoneModelsInOcclusion;
        case ScanModeTypes.TwoJawsInArtexCR:
          return s_resources.TwoStoneModelsInArtexCR;
        case ScanModeTypes.TwoJawsInArtexCN:
          return s_resources.TwoStoneModelsInArtexCN;
        case ScanModeTypes.TwoJawsInOtherArticulator:
          return null;
        case ScanModeTypes.TwoJawsInSAM:
          return s_resources.TwoStoneModelsInSAM;
        case ScanModeTypes.TwoJawsInGamma:
          return s_resources.TwoStoneModelsInGamma;
        case ScanModeTypes.TwoJawsInProtar:
          return s_resources.TwoStoneModelsInProtar;
        case ScanModeTypes.TwoJawsInAdessoSplit:
          return s_resources.TwoStoneModelsInArtistArto;
        case ScanModeTypes.TwoJawsInDenar:
          return s_resources.TwoStoneModelsInDenar;
        case ScanModeTypes.TwoJawsInGenericArticulator:
          return s_resources.Articulator;
        case ScanModeTypes.AllIn:
          return s_resources.AllIn;
        case ScanModeTypes.FullImpression:
          return s_resources.ScanModeImpression;
        case ScanModeTypes.TwoJawsInSAM3:
          return s_resources.TwoStoneModelsInSAM3;
        case ScanModeTypes.BalticDenture:
          return null;
        case ScanModeTypes.FullImpressionInOcclusion:        
          return s_resources.VestibularImpressionsAvailable;
        case ScanModeTypes.MultiCase:
          return null;
        case ScanModeTypes.TwoJawsInFAG:  
          return null;
        // Also covers integers cast to ScanModeTypes that match no named member.
        default:
          return null;
      }
    }
  }
}
