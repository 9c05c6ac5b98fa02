/*
 * Builds the measurement object for one scan step of a dental workflow, choosing a builder by the
 * instruction's measurement type. Most builders clone the upper or lower arch from the shared
 * DentalArches, set each of the 16 teeth's type to mark what this scan covers, and pass the clone
 * to CreateDentDefineMeasurement, which fills in a missing name, creates segments and sets the
 * scan layer and category. Later builders then adjust ScanInfo, such as strategy, presentation
 * mode and holder type. Some builders also write measurement names or mesh file names into the
 * project's Articulation, so the order in which steps are created affects what the articulation
 * holds. The antagonist, single-scan and multi-case builders construct their measurement objects
 * directly.
 */
using System.Collections.Generic;
using System.Linq;
using ActivityControl;
using DentInfoModul;
using TorneLin;
using SO.Resources;
using SO.ScannerInfo;
using ScanModeling.Objects;
using Tools;
using static DentInfoModul.eMType;
using static TorneLin.MeasurementDescription;
using Articulation = TorneLin.Articulation;

namespace Activity.Workflow
{
  /// <summary>
  /// Stateless apart from the shared resource manager, so its methods can be called in any order,
  /// except that articulation fields keep the value from the last builder that wrote them.
  /// </summary>
  static class MeasurementFactory
  {
    /// <summary>
    /// Returns null for any measurement type not listed, so callers must handle a missing
    /// measurement. Only the master-layer and impression builders read hasVestibularReference, and
    /// only the single-scan case ignores the arches entirely and uses just the instruction's name.
    /// </summary>
    public static Measurement CreateMeasurement(DentalProjectModel projectModel, DentalArches dentalArches, IEnumerable<Measurement> existingMeasurements, WorkflowInstruction workflowInstruction, bool hasVestibularReference)
    {
      switch (workflowInstruction.MeasurementType.Type)
      {
        case MeasurementType.AntagonistOfUpperJaw:
        case MeasurementType.AntagonistOfLowerJaw:
        case MeasurementType.Mushbite:
          return CreateAntagonistMeasurement(projectModel, dentalArches, existingMeasurements, workflowInstruction);
        case MeasurementType.GingivaOfUpperJaw:
        case MeasurementType.GingivaOfLowerJaw:
          return CreateGingivaMeasurement(projectModel, dentalArches, existingMeasurements, workflowInstruction);
        case MeasurementType.AbutmentOfUpperJaw:
        case MeasurementType.AbutmentOfLowerJaw:
          return CreateAbutmentMeasurement(projectModel, dentalArches, existingMeasurements, workflowInstruction);
        case MeasurementType.SituOfUpperJaw:
        case MeasurementType.SituOfLowerJaw:
          return CreateSituMeasurement(projectModel, dentalArches, workflowInstruction);
        case MeasurementType.MovementMarkerOfUpperJaw:
          return CreateMovementMarkerMeasurement(projectModel, dentalArches, workflowInstruction);
        case MeasurementType.WaxupOfUpperJaw:
        case MeasurementType.WaxupOfLowerJaw:
          return CreateWaxUpMeasurement(projectModel, dentalArches, existingMeasurements, workflowInstruction);
        case MeasurementType.LowerJaw:
        case MeasurementType.UpperJaw:
          return CreateMasterLayerMeasurement(projectModel, dentalArches, workflowInstruction, hasVestibularReference);
        case MeasurementType.Vestibular:
          return CreateVestibularMeasurement(projectModel, workflowInstruction);
        case MeasurementType.MultiScan:
          return CreateMultiCaseMeasurement(projectModel, dentalArches, existingMeasurements, workflowInstruction);
        case MeasurementType.AestheticPlateLowerJaw:
        case MeasurementType.AestheticPlate:
        case MeasurementType.AestheticPlateUpperJaw:
          return CreateAestheticPlateMeasurement(projectModel, dentalArches, existingMeasurements, workflowInstruction);
        case MeasurementType.SingleScan:
          return CreateSingleScanMeasurement(projectModel, workflowInstruction.MeasurementName);
        case MeasurementType.HybridScanLowerJaw:
        case MeasurementType.HybridScanUpperJaw:
          return CreateHybridMeasurement(projectModel, dentalArches, workflowInstruction);

        case MeasurementType.ImpressionUpper:
        case MeasurementType.ImpressionLower:
          return CreateImpressionMeasurement(projectModel, dentalArches, workflowInstruction, hasVestibularReference);

        case MeasurementType.VestibularImpression:
          return CreateVestibularImpressionMeasurement(projectModel, workflowInstruction);

        case MeasurementType.CopyDentureUpperTop:
        case MeasurementType.CopyDentureUpperBottom:
        case MeasurementType.CopyDentureLowerTop:
        case MeasurementType.CopyDentureLowerBottom:
        case MeasurementType.CopyDentureVestibular:
          return CreateCopyDentureMeasurement(projectModel, dentalArches, workflowInstruction);

        default:
          return null;
      }
    }

    /// <summary>
    /// Builds the main upper or lower jaw scan on the Master layer from a clone of the arch, with
    /// no reference measurement.
    /// </summary>
    private static DentDefineMeasurement CreateMasterLayerMeasurement(DentalProjectModel projectModel, DentalArches dentalArches, WorkflowInstruction workflowInstruction, bool hasVestibularMeasurement)
    {
      var isUpperJaw = workflowInstruction.MeasurementType.IsUpperJaw;
      var dentalArch = (isUpperJaw
          ? dentalArches.Upper.Clone()
          : dentalArches.Lower.Clone());

      var title = isUpperJaw ? s_resources.UpperJawShort : s_resources.LowerJawShort;
      
      // Remove references from MasterLayer
      for (var i = 0; i < 16; i++)
      {
        // Reference types become their plain counterparts, so ReferenceWaxUp turns into WaxUp and
        // LiveAdjustmentReference into LiveAdjustment; every other type is left unchanged. The
        // wax-up builder does the reverse mapping on its own clone.
        if (dentalArch.GetSingleTooth(i).Type == ReferenceWaxUp)
        {
          dentalArch.GetSingleTooth(i).Type = WaxUp;
        }
        else if (dentalArch.GetSingleTooth(i).Type == LiveAdjustmentReference)
        {
          dentalArch.GetSingleTooth(i).Type = LiveAdjustment;
        }
      }

      var measurement = CreateDentDefineMeasurement(projectModel, ScanLayerType.Master, workflowInstruction.MeasurementType.Type, dentalArch, workflowInstruction.MeasurementName, title, null);

      // Runs after construction because GetPresentationMode reads the category and scan layer set
      // by CreateDentDefineMeasurement; on the Master layer it returns the jaw's configured mode
      // unchanged.
      measurement.ScanInfo.PresentationMode = GetPresentationMode(projectModel, measurement);

      // Set the measurement names referenced from the articulation, so that the articulation can be updated on save.
      if (hasVestibularMeasurement)
      {
        // Only the jaw being scanned is written, so an upper-jaw step leaves
        // LowerJawMeasurementName as it was.
        if (isUpperJaw)
        {
          projectModel.Articulation.UpperJawMeasurementName = workflowInstruction.MeasurementName;
        }
        else
        {
          projectModel.Articulation.LowerJawMeasurementName = workflowInstruction.MeasurementName;
        }
      }

      return measurement;
    }

    /// <summary>
    /// Same shape as the master-layer builder but for impression scans: no reference-tooth
    /// remapping, a fixed Original presentation and the device's impression holder type.
    /// </summary>
    private static DentDefineMeasurement CreateImpressionMeasurement(DentalProjectModel projectModel, DentalArches dentalArches, WorkflowInstruction workflowInstruction, bool hasVestibularMeasurement)
    {
      var isUpperJaw = workflowInstruction.MeasurementType.IsUpperJaw;
      // Like the other builders this arch is cloned, so CreateSegments in
      // CreateDentDefineMeasurement leaves the shared DentalArches object untouched.
      var dentalArch = isUpperJaw ? dentalArches.Upper.Clone() : dentalArches.Lower.Clone();
      var title = isUpperJaw ? s_resources.UpperJawShort : s_resources.LowerJawShort;

      var measurement = CreateDentDefineMeasurement(projectModel, ScanLayerType.Master, workflowInstruction.MeasurementType.Type, dentalArch, workflowInstruction.MeasurementName, title, null);

      // The impression strategy is picked from the project, the cloned arch and the jaw side,
      // after CreateDentDefineMeasurement has already called CreateSegments on that clone.
      measurement.ScanInfo.ScanStrategy = ScanStrategyExpert.GetImpressionScanStrategy(projectModel, dentalArch, isUpperJaw);
      measurement.ScanInfo.PresentationMode = PresentationType.Original;
      measurement.ScanInfo.HolderType = DeviceInfo.Current.ImpressionScanHolderType;

      // Set the measurement names referenced from the articulation, so that the articulation can be updated on save.
      if (!hasVestibularMeasurement)
      {
        return measurement;
      }

      if (isUpperJaw)
      {
        projectModel.Articulation.UpperJawMeasurementName = workflowInstruction.MeasurementName;
      }
      else
      {
        projectModel.Articulation.LowerJawMeasurementName = workflowInstruction.MeasurementName;
      }

      return measurement;
    }

    /// <summary>
    /// Hybrid scans keep the arch's tooth types as they are, use no reference measurement and do
    /// not write to the articulation.
    /// </summary>
    private static DentDefineMeasurement CreateHybridMeasurement(DentalProjectModel projectModel, DentalArches dentalArches, WorkflowInstruction workflowInstruction)
    {
      var isUpperJaw = workflowInstruction.MeasurementType.IsUpperJaw;
      // For an upper jaw the title is UpperJawShort followed by "-hybrid"; it contains no "WAXUP",
      // so segments are created with isWaxUp false.
      var title = isUpperJaw ? s_resources.UpperJawShort + "-hybrid" : s_resources.LowerJawShort + "-hybrid";
      var dentalArch = isUpperJaw ? dentalArches.Upper.Clone() : dentalArches.Lower.Clone();

      var measurement = CreateDentDefineMeasurement(projectModel, ScanLayerType.Master, workflowInstruction.MeasurementType.Type, dentalArch, workflowInstruction.MeasurementName, title, null);

      measurement.ScanInfo.ScanStrategy = ScanStrategyExpert.GetHybridScanStrategy();
      measurement.ScanInfo.PresentationMode = PresentationType.Original;
      measurement.ScanInfo.HolderType = DeviceInfo.Current.ImpressionScanHolderType;

      return measurement;
    }

    /// <summary>
    /// Builds a bite registration scan for the jaw being measured, marking the teeth of the
    /// opposite jaw. It constructs DentDefineMeasurement directly instead of going through
    /// CreateDentDefineMeasurement, so it gets no name fallback and CreateSegments is not called
    /// here.
    /// </summary>
    private static DentDefineMeasurement CreateAntagonistMeasurement(DentalProjectModel projectModel, DentalArches dentalArches, IEnumerable<Measurement> existingMeasurements, WorkflowInstruction workflowInstruction)
    {
      var isUpperJaw = workflowInstruction.MeasurementType.IsUpperJaw;
      var measurementJaw = isUpperJaw ? dentalArches.Upper : dentalArches.Lower;
      var oppositJaw = isUpperJaw ? dentalArches.Lower : dentalArches.Upper;

      // The new arch is built from the opposite jaw but takes the measured jaw's JawType, which
      // the fallback title below then reads.
      var oppositJawMushBite = new DentalArch(oppositJaw);
      oppositJawMushBite.JawType = measurementJaw.JawType;

      // set scanarea
      for (var i = 0; i < 16; i++)
      {
        // Teeth are mirrored by index: slot i takes the data of opposite slot 15 - i, so slot 0
        // gets slot 15 and slot 15 gets slot 0.
        oppositJawMushBite.GetSingleTooth(i).Type = oppositJaw.GetSingleTooth(15 - i).Type;
        // Every mirrored tooth that is not WaxUpNone becomes emt_ANTAGONIST, so the scan area is
        // the opposite jaw's selected teeth whatever their original type.
        if (oppositJawMushBite.GetSingleTooth(i).Type != eMType.WaxUpNone)
        {
          oppositJawMushBite.GetSingleTooth(i).Type = eMType.emt_ANTAGONIST;
        }

        // Reconstruction type and presentation mode are mirrored with the same 15 - i index so
        // they stay on the same tooth as the type.
        oppositJawMushBite.GetSingleTooth(i).ReconstructionType = oppositJaw.GetSingleTooth(15 - i).ReconstructionType;
        oppositJawMushBite.GetSingleTooth(i).PresentationMode = oppositJaw.GetSingleTooth(15 - i).PresentationMode;
      }

      var type = isUpperJaw ? MeasurementType.UpperJaw : MeasurementType.LowerJaw;
      // The reference is the first master scan of the measured jaw, for example the first UpperJaw
      // measurement when scanning against the upper jaw; null if none exists yet.
      var masterMeasurement = existingMeasurements.GetFirstOfType(type);
      // With a master scan the title is the master's title plus "-" and the Mushbite text; without
      // one it falls back to the short name of the arch's jaw type plus the same suffix.
      var title = masterMeasurement == null
          ? (oppositJawMushBite.JawType == JawType.UpperJaw ? s_resources.UpperJawShort : s_resources.LowerJawShort) + "-" + s_resources.Mushbite
          : masterMeasurement.Title + "-" + s_resources.Mushbite;

      // ScanInfo is set in a nested initializer, so it assigns layer, presentation and strategy on
      // the ScanInfo the constructor created rather than replacing it.
      var measurement = new DentDefineMeasurement(
          workflowInstruction.MeasurementName,
          title,
          masterMeasurement,
          projectModel,
          Scanner.Instance,
          oppositJawMushBite)
      {
        MeasurementCategory = workflowInstruction.MeasurementType,
        ScanInfo =
              {
                  ScanLayer = ScanLayerType.MushBite,
                  PresentationMode = PresentationType.MushBite,
                  ScanStrategy = ScanStrategyExpert.GetMushBiteScanStrategy()
              },
        IsPlanModeTab = true,
        OwnerControlledClosing = true
      };

      return measurement;
    }

    /// <summary>
    /// Scan-body scan: only teeth flagged as Abutment are marked AbutmentScan, all others are
    /// cleared to WaxUpNone. The first existing scan of the same jaw becomes the reference, or null
    /// if there is none.
    /// </summary>
    private static DentDefineMeasurement CreateAbutmentMeasurement(DentalProjectModel projectModel, DentalArches dentalArches, IEnumerable<Measurement> existingMeasurements, WorkflowInstruction workflowInstruction)
    {
      var isUpperJaw = workflowInstruction.MeasurementType.IsUpperJaw;
      var title = isUpperJaw ? s_resources.UpperJawShort + "-scanbody" : s_resources.LowerJawShort + "-scanbody";
      var dentalArch = isUpperJaw ? dentalArches.Upper.Clone() : dentalArches.Lower.Clone();
      for (var i = 0; i < 16; i++)
      {
        var type = dentalArch.GetSingleTooth(i).Abutment ? eMType.AbutmentScan : eMType.WaxUpNone;
        dentalArch.GetSingleTooth(i).Type = type;
      }

      var masterMeasurement = isUpperJaw
                              ? existingMeasurements.GetFirstUpperJaw()
                              : existingMeasurements.GetFirstLowerJaw();

      var measurement = CreateDentDefineMeasurement(projectModel, ScanLayerType.Abutment, workflowInstruction.MeasurementType.Type, dentalArch, workflowInstruction.MeasurementName, title, masterMeasurement);
      // On the Abutment layer an Auto presentation mode for the jaw is turned into WaxUp; any
      // other configured mode is kept.
      measurement.ScanInfo.PresentationMode = GetPresentationMode(projectModel, measurement);
      return measurement;
    }

    /// <summary>
    /// Gingiva scan: teeth with the Gingiva flag become type Gingiva and all others WaxUpNone,
    /// referenced to the first existing scan of the same jaw.
    /// </summary>
    private static DentDefineMeasurement CreateGingivaMeasurement(DentalProjectModel projectModel, DentalArches dentalArches, IEnumerable<Measurement> existingMeasurements, WorkflowInstruction workflowInstruction)
    {
      var isUpperJaw = workflowInstruction.MeasurementType.IsUpperJaw;
      var title = isUpperJaw ? s_resources.UpperJawShort + "-gingiva" : s_resources.LowerJawShort + "-gingiva";
      var dentalArch = isUpperJaw ? dentalArches.Upper.Clone() : dentalArches.Lower.Clone();
      for (var i = 0; i < 16; i++)
      {
        var type = dentalArch.GetSingleTooth(i).Gingiva ? eMType.Gingiva : eMType.WaxUpNone;
        dentalArch.GetSingleTooth(i).Type = type;
      }

      var masterMeasurement = isUpperJaw
                              ? existingMeasurements.GetFirstUpperJaw()
                              : existingMeasurements.GetFirstLowerJaw();

      var measurement = CreateDentDefineMeasurement(projectModel, ScanLayerType.Gingiva, workflowInstruction.MeasurementType.Type, dentalArch, workflowInstruction.MeasurementName, title, masterMeasurement);
      measurement.ScanInfo.PresentationMode = GetPresentationMode(projectModel, measurement);

      return measurement;
    }

    /// <summary>
    /// Situ scan: teeth with the SituScan flag become type SituScan and the rest WaxUpNone. Unlike
    /// the abutment and gingiva builders it passes no reference measurement.
    /// </summary>
    private static DentDefineMeasurement CreateSituMeasurement(DentalProjectModel projectModel, DentalArches dentalArches, WorkflowInstruction workflowInstruction)
    {
      var isUpperJaw = workflowInstruction.MeasurementType.IsUpperJaw;
      var title = isUpperJaw ? s_resources.UpperJawShort + "-situ" : s_resources.LowerJawShort + "-situ";
      var dentalArch = isUpperJaw ? dentalArches.Upper.Clone() : dentalArches.Lower.Clone();
      for (var i = 0; i < 16; i++)
      {
        var type = dentalArch.GetSingleTooth(i).SituScan ? eMType.SituScan : eMType.WaxUpNone;
        dentalArch.GetSingleTooth(i).Type = type;
      }

      var measurement = CreateDentDefineMeasurement(projectModel, ScanLayerType.Situ, workflowInstruction.MeasurementType.Type, dentalArch, workflowInstruction.MeasurementName, title, null);
      measurement.ScanInfo.PresentationMode = GetPresentationMode(projectModel, measurement);

      return measurement;
    }

    /// <summary>
    /// Movement-marker scans always use the upper arch, whatever the jaw, and mark all 16 teeth as
    /// SituScan so the whole arch is in scope.
    /// </summary>
    private static DentDefineMeasurement CreateMovementMarkerMeasurement(DentalProjectModel projectModel, DentalArches dentalArches, WorkflowInstruction workflowInstruction)
    {
      var dentalArch = dentalArches.Upper.Clone();
      for (var i = 0; i < 16; i++)
      {
        dentalArch.GetSingleTooth(i).Type = eMType.SituScan;
      }

      var measurement = CreateDentDefineMeasurement(projectModel, ScanLayerType.SphereDefinement, workflowInstruction.MeasurementType.Type, dentalArch, workflowInstruction.MeasurementName, s_resources.MOVEMENTMARKER_ABBREV, null);
      
      // The strategy is set by name after construction and overrides nothing else in ScanInfo;
      // presentation mode is left as the constructor set it.
      measurement.ScanInfo.ScanStrategy = "MovementMarker";

      return measurement;
    }

    /// <summary>
    /// Wax-up scan: teeth with the WaxUp flag become ReferenceWaxUp unless they already hold
    /// ReferenceWaxUp or LiveAdjustmentReference, and every tooth without the flag becomes
    /// WaxUpNone.
    /// </summary>
    private static DentDefineMeasurement CreateWaxUpMeasurement(DentalProjectModel projectModel, DentalArches dentalArches, IEnumerable<Measurement> existingMeasurements, WorkflowInstruction workflowInstruction)
    {
      var isUpperJaw = workflowInstruction.MeasurementType.IsUpperJaw;
      var title = isUpperJaw ? s_resources.UpperJawShort + "-waxup" : s_resources.LowerJawShort + "-waxup";
      var dentalArch = isUpperJaw ? dentalArches.Upper.Clone() : dentalArches.Lower.Clone();
      for (var i = 0; i < 16; i++)
      {
        if (dentalArch.GetSingleTooth(i).WaxUp)
        {
          // A tooth already marked LiveAdjustmentReference keeps that type instead of being turned
          // into ReferenceWaxUp.
          if (dentalArch.GetSingleTooth(i).Type == eMType.ReferenceWaxUp ||
              dentalArch.GetSingleTooth(i).Type == eMType.LiveAdjustmentReference)
          {
            continue;
          }

          dentalArch.GetSingleTooth(i).Type = eMType.ReferenceWaxUp;
        }
        else
        {
          dentalArch.GetSingleTooth(i).Type = eMType.WaxUpNone;
        }
      }

      var masterMeasurement = isUpperJaw
                              ? existingMeasurements.GetFirstUpperJaw()
                              : existingMeasurements.GetFirstLowerJaw();

      // The title ends in "-waxup", so CreateDentDefineMeasurement finds "WAXUP" in its
      // upper-cased form and creates the segments in wax-up mode.
      var measurement = CreateDentDefineMeasurement(projectModel, ScanLayerType.WaxUp, workflowInstruction.MeasurementType.Type, dentalArch, workflowInstruction.MeasurementName, title, masterMeasurement);
      measurement.ScanInfo.PresentationMode = GetPresentationMode(projectModel, measurement);

      return measurement;
    }

    /// <summary>
    /// Aesthetic plates use the upper arch and the first upper scan only for
    /// AestheticPlateUpperJaw; both AestheticPlateLowerJaw and the plain AestheticPlate type use
    /// the lower arch and the first lower scan.
    /// </summary>
    private static DentDefineMeasurement CreateAestheticPlateMeasurement(DentalProjectModel projectModel, DentalArches dentalArches, IEnumerable<Measurement> existingMeasurements, WorkflowInstruction workflowInstruction)
    {
      Measurement masterMeasurement = null;
      DentalArch dentalArch = null;
      switch (workflowInstruction.MeasurementType.Type)
      {
        case MeasurementType.AestheticPlateUpperJaw:
          masterMeasurement = existingMeasurements.GetFirstUpperJaw();
          dentalArch = dentalArches.Upper.Clone();
          break;
        case MeasurementType.AestheticPlateLowerJaw:
        case MeasurementType.AestheticPlate:
          masterMeasurement = existingMeasurements.GetFirstLowerJaw();
          dentalArch = dentalArches.Lower.Clone();
          break;
      }

      // Any type not listed here leaves dentalArch null, and this loop would then throw. Marked
      // teeth become AestheticPlateScan, unmarked ones stay WaxUpNone.
      for (var i = 0; i < 16; i++)
      {
        if (dentalArch.GetSingleTooth(i).Type != eMType.WaxUpNone)
        {
          dentalArch.GetSingleTooth(i).Type = eMType.AestheticPlateScan;
        }
      }

      // The title and name come from fixed values rather than the instruction: the name is
      // Measurement.ProjectName plus the naming suffix for AestheticPlateLowerJaw, for each of the
      // three plate types.
      var title = s_resources.AestheticPlate;
      var name = Measurement.ProjectName + DentalFileNames.CreateWelnodorNamingSuffix(MeasurementType.AestheticPlateLowerJaw);
      // Only AestheticPlateLowerJaw gets the Vestibular layer; the both-jaw and upper plates get
      // None.
      var scanLayerType = workflowInstruction.MeasurementType == MeasurementType.AestheticPlateLowerJaw
          ? ScanLayerType.Vestibular
          : ScanLayerType.None;

      return CreateDentDefineMeasurement(projectModel, scanLayerType, workflowInstruction.MeasurementType.Type, dentalArch, name, title, masterMeasurement);
    }

    /// <summary>
    /// Name and title are the same string; the arch has no jaw (None) and no teeth marked.
    /// </summary>
    private static Measurement CreateSingleScanMeasurement(DentalProjectModel projectModel, string measurementNameAndTitle)
    {
      return new Measurement(measurementNameAndTitle, measurementNameAndTitle, null, projectModel, Scanner.Instance, null)
      {
        DentalArch = new DentalArch(JawType.None),
        MeasurementCategory = new MeasurementDescription(MeasurementType.SingleScan)
      };
    }

    /// <summary>
    /// Builds a multi-die scan from a clone of the MultiCase arch, wrapped in a holder whose slots
    /// follow the marked teeth.
    /// </summary>
    private static MultiCaseMeasurement CreateMultiCaseMeasurement(DentalProjectModel projectModel, DentalArches dentalArches, IEnumerable<Measurement> existingMeasurements, WorkflowInstruction workflowInstruction)
    {
      var dentalArch = dentalArches.MultiCase.Clone();

      // For a reference wax-up pass only teeth already typed ReferenceWaxUp stay marked; every
      // other tooth is cleared so the holder below flags only those slots.
      if (workflowInstruction.ScanLayer == ScanLayerType.ReferenceWaxUp)
      {
        for (var i = 0; i < 16; i++)
        {
          if (dentalArch.GetSingleTooth(i).Type != ReferenceWaxUp)
          {
            dentalArch.GetSingleTooth(i).Type = WaxUpNone;
          }
        }
      }

      var multicaseName = CreateMultiCaseName(projectModel);
      var title = CreateMultiCaseTitle(workflowInstruction.ScanLayer);
      var holderDentalArch = CreateHolderDentalArch(dentalArch, projectModel);
      // The reference wax-up pass refers back to the first existing MultiScan measurement on the
      // Master layer; every other layer has no reference.
      var masterMeasurement = workflowInstruction.ScanLayer == ScanLayerType.ReferenceWaxUp
          ? existingMeasurements.FirstOrDefault(m =>
              m.MeasurementCategory.Type == MeasurementType.MultiScan
              && m.ScanInfo.ScanLayer == ScanLayerType.Master)
          : null;
      var measurement = new MultiCaseMeasurement(multicaseName, title, holderDentalArch, projectModel, Scanner.Instance, workflowInstruction.ScanLayer, masterMeasurement, true);

      // The Z position is only set when the device has a motorized elevator, taking the MultiDieZ
      // system setting; otherwise it stays null.
      measurement.ScanInfo.ScanZPosition = DeviceInfo.Current.hasMotorizedElevator()
                                           ? (float?)SystemSettings.Instance.MultiDieZ
                                           : null;

      // The plan-mode tab and owner-controlled closing flags are set here only for layers other
      // than ReferenceWaxUp; for that layer they keep whatever the constructor gave them.
      if (workflowInstruction.ScanLayer != ScanLayerType.ReferenceWaxUp)
      {
        measurement.IsPlanModeTab = true;
        measurement.OwnerControlledClosing = true;
      }

      return measurement;
    }

    /// <summary>
    /// For a project named P1 this gives "P1_multiCase", unless the provider is ScanFromDentist, in
    /// which case the plain project name is used.
    /// </summary>
    private static string CreateMultiCaseName(DentalProjectModel projectModel)
    {
      var name = projectModel.ProjectName;
      
      if (projectModel.Provider != DentalProjectProvider.ScanFromDentist)
      {
        name = name + "_multiCase";
      }
      
      return name;
    }

    private static string CreateMultiCaseTitle(ScanLayerType scanLayer)
    {
      // The reference wax-up title is a fixed literal; every other layer uses the localized
      // multi-case text.
      return scanLayer == ScanLayerType.ReferenceWaxUp ? "MultiWaxup" : s_resources.MultiCase;
    }

    /// <summary>
    /// Creates a fresh holder and maps arch teeth onto slots by index, slot i reading tooth i.
    /// </summary>
    private static MultiDieHolder CreateHolderDentalArch(DentalArch dentalArch, DentalProjectModel projectModel)
    {
      var holder = new MultiDieHolder();
      for (var i = 0; i < holder.SlotCount; i++)
      {
        // A slot is flagged for scanning only when its tooth has a name and a type other than
        // WaxUpNone; the tooth name is stored as the slot's patient name.
        if (!dentalArch.GetSingleTooth(i).Name.Equals(""))
        {
          if (dentalArch.GetSingleTooth(i).Type != eMType.WaxUpNone)
          {
            holder.GetSlot(i).IsToBeScanned = true;
            holder.GetSlot(i).RelatedPatientName = dentalArch.GetSingleTooth(i).Name;
          }
        }
      }

      holder.ScanStrategy = ScanStrategyExpert.GetMultiCaseGlobalScanStrategy();

      // User may have individual colors
      holder.SlotColors = projectModel?.DentalDefinition?.ProjectType == DentalJobType.MultiDieHolder
                          && projectModel?.DentalDefinition?.Holder?.SlotColors != null
                          ? projectModel.DentalDefinition.Holder.SlotColors
                          : FlatGUIActivityInterfacer.GenerateMultiDieColors(holder.SlotCount);

      return holder;
    }

    /// <summary>
    /// Vestibular scan with no arch passed in, so CreateDentDefineMeasurement skips both the name
    /// fallback and segment creation.
    /// </summary>
    private static DentDefineMeasurement CreateVestibularMeasurement(DentalProjectModel projectModel, WorkflowInstruction workflowInstruction)
    {
      var measurement = CreateDentDefineMeasurement(projectModel, ScanLayerType.Vestibular, workflowInstruction.MeasurementType.Type, null, workflowInstruction.MeasurementName, workflowInstruction.MeasurementTitle, null);
      measurement.DentalArch.SetVestibularDentalArchProperty();
      // Replaces the freshly built category with the instruction's own description object, and
      // sets the Vestibular layer again after construction.
      measurement.MeasurementCategory = workflowInstruction.MeasurementType;
      measurement.ScanInfo.ScanLayer = ScanLayerType.Vestibular;

      // The articulation's mesh file names are set for both jaws at once, from the UpperJaw and
      // LowerJaw types, whichever jaw scans follow.
      projectModel.Articulation.UpperJawMeshFileName = DentalFileNames.GenerateWelnodorFileName(projectModel, MeasurementType.UpperJaw);
      projectModel.Articulation.LowerJawMeshFileName = DentalFileNames.GenerateWelnodorFileName(projectModel, MeasurementType.LowerJaw);
      return measurement;
    }

    /// <summary>
    /// Vestibular scan for impression workflows: same layer as the plain vestibular scan, but with
    /// the impression strategy, Original presentation and impression holder type.
    /// </summary>
    private static DentDefineMeasurement CreateVestibularImpressionMeasurement(DentalProjectModel projectModel, WorkflowInstruction workflowInstruction)
    {
      var measurement = CreateDentDefineMeasurement(projectModel, ScanLayerType.Vestibular, workflowInstruction.MeasurementType.Type, null, workflowInstruction.MeasurementName, s_resources.VESTIBULAR_SHORT, null);

      measurement.MeasurementCategory = workflowInstruction.MeasurementType;
      measurement.ScanInfo.ScanLayer = ScanLayerType.Vestibular;
      measurement.ScanInfo.ScanStrategy = ScanStrategyExpert.GetVestibularImpressionScanStrategy();
      measurement.ScanInfo.PresentationMode = PresentationType.Original;
      measurement.ScanInfo.HolderType = DeviceInfo.Current.ImpressionScanHolderType;

      // Mesh names here are built from the impression types rather than the plain jaw types, and
      // the articulation mode is switched to Correlated.
      projectModel.Articulation.UpperJawMeshFileName = DentalFileNames.GenerateWelnodorFileName(projectModel, MeasurementType.ImpressionUpper);
      projectModel.Articulation.LowerJawMeshFileName = DentalFileNames.GenerateWelnodorFileName(projectModel, MeasurementType.ImpressionLower);

      projectModel.Articulation.Mode = Articulation.ArticulationMode.Correlated;

      return measurement;
    }

    /// <summary>
    /// Copy-denture scans for top and bottom of each jaw plus a vestibular view, all on the Master
    /// layer with no reference measurement.
    /// </summary>
    private static DentDefineMeasurement CreateCopyDentureMeasurement(DentalProjectModel projectModel, DentalArches dentalArches, WorkflowInstruction workflowInstruction)
    {
      var measurementType = workflowInstruction.MeasurementType.Type;
      // Each of the three switches throws NotImplementedException for a type outside the five
      // copy-denture values, though the dispatcher only sends those five here.
      var title = measurementType switch
      {
          MeasurementType.CopyDentureUpperTop => s_resources.CopyDentureUpperTopTabTitle,
          MeasurementType.CopyDentureUpperBottom => s_resources.CopyDentureUpperBottomTabTitle,
          MeasurementType.CopyDentureLowerTop => s_resources.CopyDentureLowerTopTabTitle,
          MeasurementType.CopyDentureLowerBottom => s_resources.CopyDentureLowerBottomTabTitle,
          MeasurementType.CopyDentureVestibular => s_resources.Vestibular,
          _ => throw new System.NotImplementedException("Trying to create a copy denture measurement for an unknown MeasurementType.")
      };

      // The vestibular variant gets no arch, so no segments are created and the name fallback in
      // CreateDentDefineMeasurement is skipped.
      var dentalArch = measurementType switch
      {
          MeasurementType.CopyDentureUpperTop or MeasurementType.CopyDentureUpperBottom => dentalArches.Upper.Clone(),
          MeasurementType.CopyDentureLowerTop or MeasurementType.CopyDentureLowerBottom => dentalArches.Lower.Clone(),
          MeasurementType.CopyDentureVestibular => null,
          _ => throw new System.NotImplementedException("Trying to create a copy denture measurement for an unknown MeasurementType.")
      };

      var measurement = CreateDentDefineMeasurement(projectModel, ScanLayerType.Master, workflowInstruction.MeasurementType.Type, dentalArch, workflowInstruction.MeasurementName, title, null);

      // Top scans of either jaw share the DentureTop strategy and bottom scans share
      // DentureBottom.
      measurement.ScanInfo.ScanStrategy = measurementType switch
      {
          MeasurementType.CopyDentureUpperTop or MeasurementType.CopyDentureLowerTop => "DentureTop",
          MeasurementType.CopyDentureUpperBottom or MeasurementType.CopyDentureLowerBottom => "DentureBottom",
          MeasurementType.CopyDentureVestibular => "DentureVestibular",
          _ => throw new System.NotImplementedException("Trying to create a copy denture measurement for an unknown MeasurementType.")
      };

      return measurement;
    }

    /// <summary>
    /// Shared constructor path for most builders. It fills in an empty name from the arch's jaw,
    /// creates the arch segments, then sets the layer, a new category for the given type and the
    /// plan-mode and closing flags.
    /// </summary>
    private static DentDefineMeasurement CreateDentDefineMeasurement(DentalProjectModel projectModel, ScanLayerType scanLayer, MeasurementType measurementType, DentalArch dentalArch, string name, string title, Measurement referenceMeasurement)
    {
      // Only runs with an arch and a null or empty name; a JawType other than upper or lower
      // leaves the name empty.
      if (dentalArch != null && string.IsNullOrEmpty(name))
      {
        switch (dentalArch.JawType)
        {
          case JawType.LowerJaw:
            name = s_resources.LowerJaw;
            break;
          case JawType.UpperJaw:
            name = s_resources.UpperJaw;
            break;
        }
      }

      // Wax-up mode is detected from the title text, not the layer: "UJ-waxup" upper-cases to
      // "UJ-WAXUP" and matches, while "-situ" or "-gingiva" titles do not.
      var isWaxUp = title.ToUpperInvariant().Contains("WAXUP");
      // Segments are built on the arch passed in, which is why callers hand over a clone rather
      // than the shared arch.
      dentalArch?.CreateSegments(isWaxUp);

      var measurement = new DentDefineMeasurement(name, title, referenceMeasurement, projectModel, Scanner.Instance, dentalArch)
      {
        ScanInfo = {ScanLayer = scanLayer},
        MeasurementCategory = new MeasurementDescription(measurementType),
        IsPlanModeTab = true,
        OwnerControlledClosing = true
      };
      return measurement;
    }

    /// <summary>
    /// Reads the presentation mode configured for the measurement's jaw in the project definition
    /// and requires the category and scan layer to be set already.
    /// </summary>
    private static PresentationType GetPresentationMode(DentalProjectModel projectModel, Measurement measurement)
    {
      var presentationTypeUsedForScan = measurement.MeasurementCategory.IsUpperJaw
                                        ? projectModel.DentalDefinition.Jaws.Upper.PresentationMode
                                        : projectModel.DentalDefinition.Jaws.Lower.PresentationMode;

      // Off the Master layer an Auto setting resolves to WaxUp, for example an Auto lower-jaw
      // setting on a Gingiva scan gives WaxUp; a non-Auto setting is returned as configured.
      if (measurement.ScanInfo.ScanLayer != ScanLayerType.Master)
      {
        if (presentationTypeUsedForScan == PresentationType.Auto)
        {
          return PresentationType.WaxUp;
        }

        return presentationTypeUsedForScan;        
      }

      return presentationTypeUsedForScan;
    }

    /// <summary>
    /// Single resource manager instance shared by every builder for localized titles and default
    /// names.
    /// </summary>
    private static readonly ResourceManager s_resources = ResourceManager.Instance;
  }
}
