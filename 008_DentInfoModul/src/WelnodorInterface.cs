/*
 * Turns XML nodes into scan settings. ReadAntagonistType maps the antagonist text to an
 * articulator category and a scan mode. GetToothInfoFromToothNode builds a ToothInfo from a tooth
 * element's children in two phases: the loop collects raw values, then derived fields are set in a
 * fixed order. In that order the preparation derived from the reconstruction comes first, and the
 * implant and substructure rules overwrite it. Localized preparation names come from the shared
 * ResourceManager instance.
 */
namespace DentInfoModul
{
  using System;
  using System.Globalization;
  using System.Linq;
  using System.Xml;
  using System.Xml.Schema;
  using SO.Logging;
  using Logger = SO.Logging.Logger;
  using SO.Resources;
  using Tools;

  public static class WelnodorInterface
  {
    private static readonly ResourceManager s_resources = ResourceManager.Instance;

    /// <summary>
    /// Example: "ArticulatorSendling" becomes "ARTICULATORSENDLING" and yields
    /// Articulator_SAMLegacy with SAM3; text not in the table maps to Articulator_Unknown with
    /// Unknown.
    /// </summary>
    public static (WelnodorScanModeCategory articulatorCategory, ScanModeTypes scanModeType) ReadAntagonistType(XmlNode antagonistTypeNode)
    {
      // Compare caseless, so it is easier to add additional values for different appearences
      // like Sendling that can be written as SENDLING as well as Sendling
      string antagonistType = antagonistTypeNode.InnerText.ToUpperInvariant();
      (WelnodorScanModeCategory articulatorCategory, ScanModeTypes scanModeType) result = antagonistType switch
      {
        "ARTICULATORPFORZHEIM" => (WelnodorScanModeCategory.Articulator_ArtexFamily, ScanModeTypes.GammaArtex),
        "ARTICULATORPFORZHEIMFULLDENTURESINGLEARCH" => (WelnodorScanModeCategory.Articulator_ArtexFamily, ScanModeTypes.GammaArtex),
        "ARTICULATORPFORZHEIMOTHER" => (WelnodorScanModeCategory.Articulator_ArtexFamily, ScanModeTypes.FachgeraeteFreeScanning),
        "ARTICULATORMUNICH" => (WelnodorScanModeCategory.Articulator_SAMLegacy, ScanModeTypes.SAM3),
        "ARTICULATORSENDLING" => (WelnodorScanModeCategory.Articulator_SAMLegacy, ScanModeTypes.SAM3),
        "ARTICULATORGAUTING" => (WelnodorScanModeCategory.Articulator_SAM3, ScanModeTypes.Sam3RobotModule_Upkeep),
        "ARTICULATORPLANEGG" => (WelnodorScanModeCategory.Articulator_SAM3, ScanModeTypes.Sam3RobotModule_Upkeep),
        "ARTICULATORKLOSTERNEUBURG" => (WelnodorScanModeCategory.Articulator_Gamma, ScanModeTypes.Gamma),
        "DENAR MARK 330" => (WelnodorScanModeCategory.Articulator_Denar, ScanModeTypes.Denar),
        "ARTICULATORLOUISVILLE" => (WelnodorScanModeCategory.Articulator_Denar, ScanModeTypes.Denar),
        "ARTICULATORBIBERACH" => (WelnodorScanModeCategory.Articulator_Protar, ScanModeTypes.Protar),
        "ARTICULATORBIBERACH2" => (WelnodorScanModeCategory.Articulator_Protar, ScanModeTypes.Protar),
        "ARTICULATORKOBLACH" => (WelnodorScanModeCategory.Articulator_AdessoSplit, ScanModeTypes.AdessoSplit),
        "ARTICULATORCLUSES" => (WelnodorScanModeCategory.Articulator_FAG, ScanModeTypes.FAG),
        "ARTICULATOR" => (WelnodorScanModeCategory.Articulator_Unknown, ScanModeTypes.Unknown),
        "DIGITALIMPRESSIONSCAN" => (WelnodorScanModeCategory.DigitalImpression, ScanModeTypes.DigitalImpression),
        "DIGITALIMPRESSIONSCANFULL" => (WelnodorScanModeCategory.DigitalImpressionFull, ScanModeTypes.DigitalImpression_full),
        "REGISTEREDJAWS" => (WelnodorScanModeCategory.RegisteredJaws, ScanModeTypes.RegisteredJaws),
        "MUSHBITE" => (WelnodorScanModeCategory.OneStoneModel, ScanModeTypes.SinglearchModel),
        // also unknown articulator types (from upcoming welnodor versions) should be handled as ordinary articulator types
        _ => (WelnodorScanModeCategory.Articulator_Unknown, ScanModeTypes.Unknown)
      };


      // The check is on the category rather than the text, so the bare "ARTICULATOR" value is
      // logged as well, with the original casing.
      if (result.articulatorCategory == WelnodorScanModeCategory.Articulator_Unknown)
      {
        Logger.GetClassLogger().Warn("Unrecognized Antagonist Type: {0}", antagonistTypeNode.InnerText);
      }

      return result;
    }

    /// <summary>
    /// Element names are matched without regard to case, and unknown elements are ignored. A flag
    /// element becomes true only when its text reads TRUE in any casing; any other text sets it
    /// false.
    /// </summary>
    public static ToothInfo GetToothInfoFromToothNode(XmlNode toothNode)
    {
      var toothInfo = new ToothInfo();
      string preparationType = string.Empty;
      bool isImplantScan = false;

      foreach (XmlNode child in toothNode.ChildNodes)
      {
        var paramName = child.Name.ToUpperInvariant();
        var paramValue = child.InnerText;
        switch (paramName)
        {
          case "NUMBER":
            // ISO-Test
            toothInfo.IsoNumber = Convert.ToInt32(paramValue, CultureInfo.InvariantCulture);
            break;
          case "RECONSTRUCTIONTYPE":
            // Enum.Parse ignores case but throws ArgumentException for a name that is not a
            // ReconstructionType member.
            toothInfo.Reconstruction = (ReconstructionType)Enum.Parse(typeof(ReconstructionType), paramValue, true);
            break;
          case "AESTHETICPLATESCAN":
            toothInfo.AestheticPlate = paramValue.ToUpperInvariant().Equals("TRUE");
            break;
          case "SEPARATEGINGIVASCAN":
            toothInfo.Gingiva = paramValue.ToUpperInvariant().Equals("TRUE");
            break;
          case "SEPARATEWAXUPSCAN":
            toothInfo.Waxup = paramValue.ToUpperInvariant().Equals("TRUE");
            break;
          // Three element names share the Situ flag, so whichever of them comes last in the node
          // wins.
          case "PROVISIONALPONTIC":
          case "SITUSCAN":
          case "PROVISIONALCROWN":
            toothInfo.Situ = paramValue.ToUpperInvariant().Equals("TRUE");
            break;
          case "IMPLANTTYPE":
            // Only the value SUBSTRUCTURESCAN, in any casing, marks a substructure here; an
            // OffsetSubstructure reconstruction sets it after the loop regardless.
            toothInfo.Substructure = paramValue.ToUpperInvariant().Equals("SUBSTRUCTURESCAN");
            break;
          case "DIEDESCRIPTION":
            toothInfo.Description = paramValue;
            break;
          case "PREPARATIONTYPE":
            // legacy
            preparationType = paramValue;
            break;
          case "MESIALCONNECTOR":
            toothInfo.Connector = paramValue.ToUpperInvariant().Equals("TRUE");
            break;
          case "SCANABUTMENTSCAN":
            // legacy
            isImplantScan = paramValue.ToUpperInvariant().Equals("TRUE");
            break;
          case "POSTMARKERSCAN":
            isImplantScan = paramValue.ToUpperInvariant().Equals("TRUE");
            break;
        }
      }

      // For multicase teeth the description gets a localized prefix for the legacy preparation
      // text. For example, "Crown" with description "A" gives the Crown resource followed by ",
      // A". An unknown or absent preparation leaves the prefix empty, so the text starts with ",
      // ".
      if (toothInfo.IsMulticase())
      {
        // This uppercasing uses the current culture, unlike the invariant casing used for element
        // names.
        var preparationMedical = preparationType.ToUpper(CultureInfo.CurrentCulture) switch
        {
          "CROWN" => s_resources.Crown,
          "INLAY" => s_resources.Inlay,
          "PONTIC" => s_resources.Pontic,
          "MISSING" => s_resources.MissingTooth,
          "HEALTHY" => s_resources.Healthy,
          "ANTAGONIST" => s_resources.Antagonist,
          _ => string.Empty
        };

        toothInfo.Description = $"{preparationMedical}, {toothInfo.Description}";
      }

      // Preparation is recomputed from the final Reconstruction, so this has to run after the
      // loop; the implant rule below can then replace it.
      toothInfo.Preparation = MapReconstructionTypeToPreparationType(toothInfo.Reconstruction);

      if (isImplantScan)
      {
        // overwrite setting from Reconstruction by MOD-11
        toothInfo.Preparation = PreparationType.Implant;
      }

      // Sets Substructure whatever the IMPLANTTYPE element said.
      if (toothInfo.Reconstruction == ReconstructionType.OffsetSubstructure)
      {
        // explicit condition since MOD-209
        toothInfo.Substructure = true;
      }

      return toothInfo;
    }

    /// <summary>
    /// Groups reconstruction types by the preparation the tooth needs. MissingTooth and
    /// ProstheticTooth both map to MissingTooth, which Jaw.IsFullDenture relies on. Any type not
    /// listed falls back to Void, like None.
    /// </summary>
    private static PreparationType MapReconstructionTypeToPreparationType(ReconstructionType reconstruction)
    {
      switch (reconstruction)
      {
        case ReconstructionType.None:
          return PreparationType.Void;
        case ReconstructionType.MissingTooth:
        case ReconstructionType.ProstheticTooth:
          return PreparationType.MissingTooth;
        case ReconstructionType.AnatomicCrown:
        case ReconstructionType.Coping:
        case ReconstructionType.OffsetCoping:
        case ReconstructionType.BarPillar:
        case ReconstructionType.PrimaryTelescope:
        case ReconstructionType.AnatomicWaxup:
        case ReconstructionType.ReducedWaxup:
        case ReconstructionType.OverpressCrown:
        case ReconstructionType.PremanufacturedCrown:
        case ReconstructionType.ProvisionalCrown:
        case ReconstructionType.SecondaryTelescope:
          return PreparationType.Stump;
        case ReconstructionType.BiteSplint:
        case ReconstructionType.BiteSplintGap:
        case ReconstructionType.BiteSplintTooth:
        case ReconstructionType.HealthyTooth:
        case ReconstructionType.MockupTooth:
        case ReconstructionType.OffsetSubstructure:
        case ReconstructionType.PartialFramework:
          return PreparationType.Healthy;
        case ReconstructionType.AnatomicInlay:
        case ReconstructionType.ReducedInlay:
        case ReconstructionType.OffsetInlay:
        case ReconstructionType.OverlayCrown:
          return PreparationType.InlayOnlay;
        case ReconstructionType.Veneer:
          return PreparationType.Veneer;
        case ReconstructionType.Antagonist:
          return PreparationType.Antagonist;
        case ReconstructionType.AnatomicPontic:
        case ReconstructionType.ReducedPontic:
        case ReconstructionType.OverpressPontic:
        case ReconstructionType.WaxupPontic:
        case ReconstructionType.Attachment:
        case ReconstructionType.BarSegment:
        case ReconstructionType.ProvisionalPontic:
          return PreparationType.Pontic;
        default:
          return PreparationType.Void;
      }
    }
  }
}
