/*
 * Builds the triple-tray (or baltic denture) scan workflow as a graph of geometry tasks and hands
 * back its root, the views it shows and an empty MVR view list. Create picks a holder for the
 * current device, then sets up an upper-jaw scan view, a lower-jaw scan view and a registration
 * view. The lower scan is turned about the holder's flip axis, ICP-registered against the upper
 * scan, and the resulting trafos are applied to a second turned copy of the lower scan. Both jaws
 * are then meshed, inverted or not, and passed through a user interaction step to a finalize
 * operation that saves two files. ApplyStaticTrafo and ApplyTrafo change their input task's Result
 * object in place, so each one is fed by a CloneOperation rather than by a scan directly.
 */
namespace SO
{
  using System;
  using System.Collections.Generic;

  using DentInfoModul;
  using MelbeRix;
  using Tools;
  using SO.ScannerInfo;

  using ActivityControl;
  using ActivityControl.Actions;
  using TorneLin;
  using SO_Data3D;
  using BelvoVex;
  using RaltaTor;
  using MelbeRix.Progress;
  using Logger = SO.Logging.Logger;

  /// <summary>
  /// Stateless factory: its only fields are the shared resource manager and the "Workflow" logger,
  /// and all graph building happens inside the static Create call.
  /// </summary>
  public class TripleTrayDependencyGraphFactory
  {
    private static readonly Resources.ResourceManager s_resources = Resources.ResourceManager.Instance;
    private static readonly Logger logger = Logger.GetLogger("Workflow");

    /// <summary>
    /// Create dependency graph (incl. cropping upper/lower jaw scan) for triple tray
    /// </summary>
    /// <returns></returns>
    public static Tuple<DependencyGraph, List<ViewUI>, List<MVRViewUI>> Create(DentalProjectModel dentalProjectModel, NewScanWorkflow newScanWorkflow, bool balticDenture) 
    {
      // Init Indication ============================================
      var holderType = GuessCorrectTripleTrayHolder(HardwareDb.Reader.ReadAccessories());
      // Called only for its side effect on the dental definition; its return value is not used
      // here, and it runs before any view or scan is built.
      DentalArch.CreateDentalArchesFrom(dentalProjectModel.DentalDefinition);

      // Init list of view UIs ======================================
      var views = new List<ViewUI>();

      // The suffix comes from the chosen holder and is added to the scan strategy names further
      // down.
      var strategySuffix = holderType.ScanStrategySuffix;

      // upper jaw ui definitions ==========================================
      
      var viewUpper = new ViewUI(
        s_resources.UpperJaw,
        s_resources.UpperJawShort,
        Scanner.CreateInterrupt3DScanDialogArgs(),
        String.Format(s_resources.StartOverQuestion, s_resources.UpperJaw),
        balticDenture ? MeasurementType.BalticDentureUpper : MeasurementType.TripleTrayUpper,
        JawType.UpperJaw,
        new Camera(),
        new CompositeProgress(new Progress(), "", WaitMessageMode.OnlyWaitMessageOfSubProgress, s_resources.TutorAdvice_3DScanComplete, s_resources.NextStep_Generic, s_resources.TutorAdvice_HintRescans, false));
      if (holderType.AutoFlip) 
      {
        viewUpper.ApprovesAutomatically = true;
      }
      // Both scan views switch matching off; matching is done later in the registration view by
      // explicit MatchingOperation tasks.
      viewUpper.MatchingEnabled = false;

      var helpMessageUpperJaw = balticDenture ? s_resources.INSERT_BALTIC_DENTURE_UPPER_MESSAGE : s_resources.INSERT_TRIPLE_TRAY_UPPER_MESSAGE;
      // Stays None unless the device has a motorized elevator, in which case the registry value is
      // cast to float and passed to both scans.
      Optional<float> LightRingZ = Optional<float>.None;
      // The triple-tray scans always get true here; baltic denture scans get the reseller setting
      // instead.
      bool IxbenorFlag1 = true;
      bool IxbenorFlag2 = Settings.isResellerAG;

      if (DeviceInfo.Current.hasMotorizedElevator()) {
         LightRingZ = Optional<float>.Some((float)ActivityRegKey.dTripleTrayZ);
         }
       // One texture-mode setting object is shared by both SharedScanSettings, while each jaw gets
       // its own camera-binning setting object built from the same definition value.
       var sharedFixableTextureScanSetting = new SharedFixableScanSetting<TextureScanMode>(dentalProjectModel.DentalDefinition.TextureMode);
        SharedScanSettings settingsMapperinitUpper= new SharedScanSettings(sharedFixableTextureScanSetting,new SharedFixableScanSetting<CameraBinning>(dentalProjectModel .DentalDefinition.CameraBinningMode));
        SharedScanSettings settingsMapperinitLower= new SharedScanSettings(sharedFixableTextureScanSetting,new SharedFixableScanSetting<CameraBinning>(dentalProjectModel .DentalDefinition.CameraBinningMode));
        // Texture scan mode fixing is switched on for both jaws before the Scan objects receive
        // these settings.
        settingsMapperinitUpper.UseTextureScanModeFixing = true;
        settingsMapperinitLower.UseTextureScanModeFixing = true;

      // upper jaw scanning definitions ==========================================

      var scanUpper = new Scan(
        viewUpper,
        balticDenture ? "BalticDentureUpper" : "TripleTrayUpper" + DependencyGraphFactory.GetStrategyStringFromIndication(dentalProjectModel.DentalDefinition.Jaws.Upper) + strategySuffix,
        dentalProjectModel.ProjectDirectory,
        "UpperJaw",
        "UJ Scan",
        balticDenture ? s_resources.INSERT_BALTIC_DENTURE_TITLE_UPPER : s_resources.INSERT_TRIPLE_TRAY_TITLE_UPPER,
        helpMessageUpperJaw,
        s_resources.TutorAdvice_3DScan,
        balticDenture ? Target.BalticDentureUpperJaw : Target.TripleTrayUpperJaw,
        LightRingZ,
        balticDenture? IxbenorFlag2 : IxbenorFlag1,
        settingsMapperinitUpper,
        dentalProjectModel.DentalDefinition.CameraMode,
        () => Settings.getImpressionScanQuality(),
        false,
        ListUtils.createList<BoundingVolume>(holderType.BoundingVolume),0);
      // Wraps scanUpper in a user interaction step; only its result feeds the upper crop clone in
      // the registration view, while the plain scanUpper result feeds the ICP matching.
      var scanUJUserInput = new ScanUserInteractionOperation("UJ User Input", viewUpper, scanUpper);

      // Starting over from the upper view reruns scanUpper.
      viewUpper.AddDependencyGraphItemForStartOver(scanUpper);
      if (holderType.AutoFlip)
      {
        viewUpper.RescanEnabled = true;
      }

      // Views are added in the order upper, lower, registration, and the returned list keeps that
      // order.
      views.Add(viewUpper);
      
      // view ui's definitions ==============================================
      
      var viewLower = new ViewUI(
        s_resources.LowerJaw,
        s_resources.LowerJawShort,
        Scanner.CreateInterrupt3DScanDialogArgs(),
        String.Format(s_resources.StartOverQuestion, s_resources.LowerJaw),
        balticDenture ? MeasurementType.BalticDentureLower : MeasurementType.TripleTrayLower,
        JawType.LowerJaw,
        new Camera(),
        new CompositeProgress(new Progress(), "", WaitMessageMode.OnlyWaitMessageOfSubProgress, s_resources.TutorAdvice_3DScanComplete, s_resources.NextStep_Generic, s_resources.TutorAdvice_HintRescans, false));
      // With auto-flip the lower scan needs no approval and does not wait for the user to start
      // it.
      if (holderType.AutoFlip) 
      { 
        // inverted scanning
        viewLower.ApprovesAutomatically = true;
        viewLower.DoesNotWaitForUserToStartScan = true;
      }
      viewLower.MatchingEnabled = false;

      // For this Scan and for scanUpper, + binds tighter than ?:, so the indication string and
      // holder suffix are added only in the triple-tray branch. The baltic branch passes the bare
      // "BalticDentureLower" or "BalticDentureUpper" literal.
      var scanLower = new Scan(
        viewLower,
        balticDenture ? "BalticDentureLower" : "TripleTrayLower" + DependencyGraphFactory.GetStrategyStringFromIndication(dentalProjectModel.DentalDefinition.Jaws.Lower) + strategySuffix,
        dentalProjectModel.ProjectDirectory,
        "LowerJaw",
        "LJ Scan",
        balticDenture? s_resources.INSERT_BALTIC_DENTURE_TITLE_LOWER : s_resources.INSERT_TRIPLE_TRAY_TITLE_LOWER,
        balticDenture ? s_resources.INSERT_BALTIC_DENTURE_LOWER_MESSAGE : s_resources.INSERT_TRIPLE_TRAY_LOWER_MESSAGE,
        s_resources.TutorAdvice_3DScan,
        balticDenture ? Target.BalticDentureLowerJaw : Target.TripleTrayLowerJaw,
        LightRingZ,
        balticDenture? IxbenorFlag2 : IxbenorFlag1,
        settingsMapperinitLower,
        dentalProjectModel.DentalDefinition.CameraMode,
        () => Settings.getImpressionScanQuality(),
        false,
        ListUtils.createList<BoundingVolume>(holderType.BoundingVolume),0);

      // Its result is cloned later as clonedLowerScan, the copy that receives the ICP trafos.
      var scanLJUserInput = new ScanUserInteractionOperation("LJ User Input", viewLower, scanLower);
      
      // With auto-flip, starting over from the lower view reruns both scans. Otherwise it reruns
      // only the lower scan, and rescans are enabled on both scan views, so the upper view ends up
      // rescan-enabled in either branch.
      if (holderType.AutoFlip)
      {
        viewLower.AddDependencyGraphItemForStartOver(scanLower);
        viewLower.AddDependencyGraphItemForStartOver(scanUpper);
      }
      else
      {
        viewLower.AddDependencyGraphItemForStartOver(scanLower);
        viewUpper.RescanEnabled = true;
        viewLower.RescanEnabled = true;
  }

      views.Add(viewLower);


      // view ui's definitions ==============================================
      string startOverJaw;
      if (viewUpper.ApprovesAutomatically && viewLower.DoesNotWaitForUserToStartScan )
      {
        startOverJaw = balticDenture ? s_resources.BALTIC_DENTURE_SCAN : s_resources.TRIPLE_TRAY_SCAN;
      }
      else
      {
        startOverJaw = s_resources.Registration;
      }

      // The registration progress shows only its own wait message, not those of sub-progresses.
      var waitMessage = s_resources.TRIPLE_TRAY_REGISTERING;
      WaitMessageMode waitMessageMode = WaitMessageMode.OnlyWaitMessageOfThisProgress;
      var tutoAdvice = s_resources.TutorAdvice_HintRescans;
      // With auto-flip the rescan hint is replaced by an empty string.
      if (holderType.AutoFlip)
      {
        tutoAdvice = "";
      }
    
      // The registration view gets no interrupt-scan dialog args (null) and covers both jaws.
      var viewRegistration = new ViewUI(
        s_resources.Registration,
        s_resources.TRIPLE_TRAY_REGISTRATION_SHORT,
        null,
        String.Format(s_resources.StartOverQuestion, startOverJaw),
        balticDenture ? MeasurementType.BalticDentureRegistration : MeasurementType.TripleTrayRegistration,
        JawType.Both,
        new Camera(),
        new CompositeProgress(new Progress(), waitMessage, waitMessageMode, s_resources.TRIPLE_TRAY_REGISTRATION_FINISHED, s_resources.PressFinishProject, tutoAdvice, true));
      
      // The registration view is tied to both scan views.
      viewRegistration.AddViewUiDependency(viewUpper);
      viewRegistration.AddViewUiDependency(viewLower);

      // With auto-flip, starting over from registration reruns both scans; without it, start over
      // from this view is disabled.
      if (holderType.AutoFlip)
      { // inverted scanning
        viewRegistration.AddDependencyGraphItemForStartOver(scanUpper);
        viewRegistration.AddDependencyGraphItemForStartOver(scanLower);
      }
      else
      {
        viewRegistration.StartOverAllowed = false;
      }

      // create operations ===================================
      var clonedUpperJawScanCropping = OperationFactory.CreateCloneOperation("Clone", viewRegistration,
        OperationFactory.ExpectSingleResult(scanUJUserInput, viewRegistration));

      // The lower crop clone is taken straight from scanLower. The upper crop clone above is taken
      // from the upper user interaction result.
      var clonedLowerJawScanCropping = OperationFactory.CreateCloneOperation("lowerJawScan Clone", viewRegistration,
        OperationFactory.ExpectSingleResult(scanLower, viewRegistration));

      // Hidden because this copy is turned and used only for ICP matching.
      clonedLowerJawScanCropping.DoNotShowGeometries();

      // The flip is built as the chain translateOrigin, rotate, translateBack, so it rotates about
      // an axis through the holder's pivot point. The pivot is given in micrometers and is left in
      // place: for a pivot of (10000, 0, 0) the point moves to 0, stays 0 under rotation and
      // returns to (10000, 0, 0).
      var holderFlipAxisPosition = new Vector3D(holderType.HolderFlipAxisPositionInMicroMeters);
      var translateOrigin = SimpleTrafo.getIdentityTransformationMatrix().translate(holderFlipAxisPosition.GetInverse());
      var translateBack = SimpleTrafo.getIdentityTransformationMatrix().translate(holderFlipAxisPosition);
      var rotate = new SimpleTrafo(holderType.HolderFlipAxis.X, holderType.HolderFlipAxis.Y, holderType.HolderFlipAxis.Z,
        (float)holderType.HolderFlipAngleInDegrees);
      // Logs the pivot in millimetres by dividing the micrometer values by 1000, for example 10000
      // gives "10mm".
      logger.Debug("TripleTrayHolder FlipAxis position (x/y/z) = " + 
        (holderType.HolderFlipAxisPositionInMicroMeters.X / 1000.0f).ToString() + "mm/" +
        (holderType.HolderFlipAxisPositionInMicroMeters.Y / 1000.0f).ToString() + "mm/" +
        (holderType.HolderFlipAxisPositionInMicroMeters.Z / 1000.0f).ToString() + "mm");
      // The same float array builds the SimpleTrafo for both ApplyStaticTrafo tasks, so the ICP
      // copy and the final copy of the lower jaw are turned identically.
      var trafoLowerJawSCModified = translateOrigin.getTransformed(rotate).getTransformed(translateBack).getAsFloatArray();
    
      // Apply trafo for auto flip
      var inverseLowerTray = new ApplyStaticTrafo("Auto Flip", viewRegistration, clonedLowerJawScanCropping, new SimpleTrafo(trafoLowerJawSCModified));

      // Raw upper scan copy used only for ICP matching, kept separate from the cropped upper copy
      // that gets meshed.
      var clonedUpperTray = OperationFactory.CreateCloneOperation("upperJawScan Clone", viewRegistration,
        OperationFactory.ExpectSingleResult(scanUpper, viewRegistration));
      //do not show upper jaw geometries for registration view UI
      clonedUpperTray.DoNotShowGeometries();

      // The upper copy and the flipped lower copy are matched, then handed to ICP as the fixed and
      // moving lists.
      var matchingOpUpperCropping = new MatchingOperation(viewRegistration, "match UJ scan", clonedUpperTray);
      var matchingOpLowerCropping = new MatchingOperation(viewRegistration, "match LJ scan", inverseLowerTray);

      var icpReg = new SimpleIcpRegistration(viewRegistration,
                                             ListUtils.createList<GeometryTask<PointcloudMaybeMeshed>>(matchingOpUpperCropping),
                                             ListUtils.createList<GeometryTask<PointcloudMaybeMeshed>>(matchingOpLowerCropping));
      // Second lower path: the lower user-input result is cloned, given the same flip, then moved
      // by the ICP trafos.
      var clonedLowerScan = OperationFactory.CreateCloneOperation("Clone", viewRegistration,
        OperationFactory.ExpectSingleResult(scanLJUserInput, viewRegistration));

      var inverseLowerScan = new ApplyStaticTrafo("Auto Flip", viewRegistration, clonedLowerScan, new SimpleTrafo(trafoLowerJawSCModified));
      
      // Depends on both the flipped lower copy and the ICP result, so it runs only after
      // registration finishes.
      var preTrafoOperationLower = new ApplyTrafo(viewRegistration, inverseLowerScan,
        OperationFactory.ExpectSingleResult(icpReg, null));

      // Collects the two final jaw meshes, upper then lower, for the registration user
      // interaction.
      var meshedResults = new List<GeometryTask<Mesh>>();

      var matchingOpUpper = new MatchingOperation(viewRegistration, "match cropped UJ", clonedUpperJawScanCropping);
      var matchingOpLower = new MatchingOperation(viewRegistration, "match cropped LJ", preTrafoOperationLower);

      // The cropped upper copy and the registered lower copy are each matched and meshed in the
      // registration view.
      var meshUpper = new MeshOperation(viewRegistration, matchingOpUpper);
      var meshLower = new MeshOperation(viewRegistration, matchingOpLower);
      // For baltic dentures without the reseller setting the meshes are used as they are; in every
      // other case each mesh goes through an InvertOperation. In both branches the scan views get
      // their final task as status provider.
      if (balticDenture && !Settings.isResellerAG) {
        meshedResults.Add(meshUpper);
        meshedResults.Add(meshLower);
        viewUpper.AddStatusProvider(meshUpper);
        viewLower.AddStatusProvider(meshLower);
      } else {
        var invertUpperCropping = new InvertOperation(viewRegistration, meshUpper);
        var invertLowerCropping = new InvertOperation(viewRegistration, meshLower);
        
        meshedResults.Add(invertUpperCropping);
        meshedResults.Add(invertLowerCropping);
        
        // add status provider
        viewUpper.AddStatusProvider(invertUpperCropping);
        viewLower.AddStatusProvider(invertLowerCropping);
      }

      // At this point we get all the user interactions from each scans and we need also the user interactions for registrations
      var registrationUserInteraction = new UserInteractionOperation(viewRegistration, (List<GeometryTask<PointcloudMaybeMeshed>>)null, meshedResults, "registrationUserInteraction", "Reg. User Input");

      // Starting over from registration also resets the registration user interaction step.
      viewRegistration.AddDependencyGraphItemForStartOver(registrationUserInteraction);

      views.Add(viewRegistration);

      // file paths ===================================
      var upperJawFileName = dentalProjectModel.ProjectName + "-upperjaw" + Settings.InternalMeshFormat.getExtension();
      // For example, project name P and mesh extension E give "P-upperjaw" + E and "P-lowerjaw" +
      // E.
      var lowerJawFileName = dentalProjectModel.ProjectName + "-lowerjaw" + Settings.InternalMeshFormat.getExtension();

      // Paths are joined to the project directory with a backslash, upper first, then lower.
      var savePathFinal = new List<FilePath>
        {
          new FilePath(String.Format("{0}\\{1}", dentalProjectModel.ProjectDirectory, upperJawFileName)),
          new FilePath(String.Format("{0}\\{1}", dentalProjectModel.ProjectDirectory, lowerJawFileName))
        };

      // generate output list of file names to trigger user save dialog at specific time point 
      var outputFileNames = new List<string>() {"OK", "UK"};
      // Only the second tuple item of the registration interaction is fed to the finalize step. It
      // is split into one list operation per label, with the labels "OK" and "UK" listed in the
      // same upper-then-lower order as savePathFinal.
      var tupleOperation =
        OperationFactory.CreateMultiplexTupleOperationForSecondItem(viewRegistration, registrationUserInteraction);
      // The finalize operation is the graph's root, and everything above is reached through its
      // dependencies.
      var finalizeOp = new FinalizeOperation(
        OperationFactory.CreateMultipleMultiplexListOperations(viewRegistration, tupleOperation, outputFileNames),
        savePathFinal, newScanWorkflow, "Finalize TripleTray", "Finalize");

      // Init Exposure graph
      var exposureItems = ListUtils.createList<DependencyGraphItem>(scanUpper, scanLower);

      // Only the two scan tasks are given as exposure items, and the MVR view list is always
      // empty.
      return new Tuple<DependencyGraph, List<ViewUI>, List<MVRViewUI>>(
        new DependencyGraph(finalizeOp, exposureItems),
        views, ListUtils.createList<MVRViewUI>());
    }

    /// <summary>
    /// Picks the holder key from the device flags. The if blocks run in sequence and a later match
    /// overwrites an earlier one. For example, a listed Activity device with the reseller setting
    /// gets the Map400 key, but a match in any later block replaces it.
    /// </summary>
    private static HardwareDb.TripleTrayHolder GuessCorrectTripleTrayHolder( HardwareDb.Accessories accessories)
    {
      string holderType = "";
      //use default ActivityXXX Holder
      if (DeviceInfo.Current.IsActivity855 || DeviceInfo.Current.IsActivity885 || DeviceInfo.Current.IsActivity888 || DeviceInfo.Current.IsVinyl || DeviceInfo.Current.IsVinylUXD || DeviceInfo.Current.IsGC_ALS2Plus)
      { //normal Activities
        holderType = "TripleTrayHolder SelnoTia default";
        if (Settings.isResellerAG)
        {
          holderType = "TripleTrayHolder Ralrovo-Ixbenor Map400";
        }
      }
    
      if (DeviceInfo.Current.IsCeramillMap600)
      {
        holderType = "TripleTrayHolder Ralrovo-Ixbenor Map600";
      }
      if (DeviceInfo.Current.IsCeramillMap400)
      {
        holderType = "TripleTrayHolder Ralrovo-Ixbenor Map400";
      }
      if (DeviceInfo.Current.IsScanBox)
      {
        holderType = "TripleTrayHolder SelnoTia ScanBox";
        if (Settings.isResellerAG)
        {
          holderType = "TripleTrayHolder Ralrovo-Ixbenor Map200";
        }
      }
      // No device flag matched, so the workflow stops with an exception before any graph is built.
      if (holderType == "")
      {
        logger.Debug("Error: Trial to perform a TripleTray Scan Workflow with an unsupported Scanner.");
        throw new Exception("Error: Trial to perform a TripleTray Scan Workflow with an unsupported Scanner.");
      }
      logger.Debug("Used TripleTrayHolder: " + holderType);
      // The chosen key looks up the holder definition among the accessories read from the hardware
      // database.
      return accessories.TripleTrayHolders[holderType];
    }
  }
  /// <summary>
  /// Base for graph tasks with a typed Result. DeleteResult removes that result's geometries from
  /// display through FireGeometryRemoved and then clears it.
  /// </summary>
  public abstract class GeometryTask<OutputType> : GeometryTaskBase where OutputType : class
  {
    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="name">name for logging</param>
    /// <param name="shortName">short name for UI</param>
    /// <param name="viewUi">associated view</param>
    /// <param name="progressWeight">weight of operation (vs. other operations)</param>
    public GeometryTask(string name, string shortName, ViewUI viewUi, float progressWeight = 0.0f) :
      base(name, shortName, viewUi, progressWeight)
    {
    }

    /// <summary>
    /// Result of the operation
    /// </summary>
    public OutputType Result { get; protected set; } // make it accessible for outside

    /// <summary>
    /// Result as dynamic picks the overload from the runtime type: Mesh, PointcloudMaybeMeshed, any
    /// List&lt;T&gt;, or the tuple of point cloud and mesh lists.
    /// </summary>
    protected void DeleteResult()
    {
      if (Result != null)
      {
        DeleteResult(Result as dynamic);
        // After removal Result is reset to null, so a second call does nothing.
        Result = default(OutputType);
      }
    }

    #region private methods
    private void DeleteResult(Mesh mesh)
    {
      if (mesh != null)
      {
        FireGeometryRemoved(mesh);
      }
    }
    private void DeleteResult(PointcloudMaybeMeshed pointcloud)
    {
      if (pointcloud != null)
      {
        FireGeometryRemoved(pointcloud);
      }
    }

    /// <summary>
    /// Empties the list in place from the end, firing a removal for each element; elements are
    /// again dispatched dynamically to the matching FireGeometryRemoved overload.
    /// </summary>
    private void DeleteResult<T>(List<T> list)
    {
      if (list != null)
      {
        while (list.Count > 0)
        {
          var element = list[list.Count - 1];
          list.RemoveAt(list.Count - 1);
          FireGeometryRemoved(element as dynamic);
        }
      }
    }

    /// <summary>
    /// Each of the tuple's two lists is emptied through the list overload.
    /// </summary>
    private void DeleteResult(Tuple<List<PointcloudMaybeMeshed>, List<Mesh>> tuple)
    {
      if (tuple != null)
      {
        DeleteResult(tuple.Item1);
        DeleteResult(tuple.Item2);
      }
    }
    #endregion
  }

  /// <summary>
  /// Applies one fixed transform to its input task's result. The input's own Result object is
  /// transformed, not a copy.
  /// </summary>
  public class ApplyStaticTrafo : GeometryTask<PointcloudMaybeMeshed>
  {
    private readonly GeometryTask<PointcloudMaybeMeshed> m_pointcloudToBeTransformed;
    private readonly SimpleTrafo m_pcmTrafo;

    private static readonly Resources.ResourceManager s_resources = Resources.ResourceManager.Instance;

    public ApplyStaticTrafo(string shortName, ViewUI viewUi, GeometryTask<PointcloudMaybeMeshed> pointcloudToBeTransformed, SimpleTrafo pcmTrafo)
      : base("Apply static transformation to " + pointcloudToBeTransformed.Name, shortName, viewUi, 1.0f)
    {
      this.m_pointcloudToBeTransformed = pointcloudToBeTransformed;
      this.m_pcmTrafo = pcmTrafo;

      // Sets the wait message shown while this task runs.
      Progress.WaitMessage = s_resources.OperationName_ApplyStaticTransformation;

      // Registered as a dependency so TriggerWork runs after the input has a result.
      AddDependency(pointcloudToBeTransformed);
    }

    protected override void TriggerWork()
    {
      // Result and the input's Result are the same object afterward, so the input task also sees
      // the transformed geometry.
      Result = m_pointcloudToBeTransformed.Result;
      Result.transform(m_pcmTrafo);
      FinishedWork();
    }
  }
  /// <summary>
  /// Applies a list of trafos, produced by another task, to an input point cloud in place.
  /// </summary>
  public class ApplyTrafo : GeometryTask<PointcloudMaybeMeshed>
  {
    //input
    private readonly GeometryTask<PointcloudMaybeMeshed> m_pointcloudToBeTransformed;
    private readonly GeometryTask<List<SimpleTrafo>> m_pcmTrafos;

    private static readonly Resources.ResourceManager s_resources = Resources.ResourceManager.Instance;

    public ApplyTrafo(ViewUI viewUi, GeometryTask<PointcloudMaybeMeshed> pointcloudToBeTransformed, GeometryTask<List<SimpleTrafo>> pcmTrafos)
      : base("Apply Trafo to " + pointcloudToBeTransformed.Name, "Apply Trafo", viewUi, 1.0f)
    {
      this.m_pointcloudToBeTransformed = pointcloudToBeTransformed;
      this.m_pcmTrafos = pcmTrafos;

      Progress.WaitMessage = s_resources.OperationName_ApplyTransformation;

      AddDependency(pointcloudToBeTransformed);
      // Both the point cloud and the trafo list must be ready before TriggerWork.
      AddDependency(pcmTrafos);
    }

    protected override void TriggerWork()
    {
      Result = m_pointcloudToBeTransformed.Result;
      ((Pointcloud)Result).transform(m_pcmTrafos.Result);
      FinishedWork();
    }

    /// <summary>
    /// After base.RevertWork, a non-null result is transformed by the inverse of each trafo. The
    /// inverses are built in the same order as m_pcmTrafos.Result.
    /// </summary>
    protected override void RevertWork()
    {
      base.RevertWork();
      if (Result != null)
      {
        var revPcmTrafos = new List<SimpleTrafo>();
        foreach (var pcmTrafo in m_pcmTrafos.Result)
        {
          revPcmTrafos.Add(pcmTrafo.getInversed());
        }
        ((Pointcloud)Result).transform(revPcmTrafos);
      }
    }
  }
  /// <summary>
  /// Clone operation implementation
  /// </summary>
  /// <typeparam name="TypeToClone">will invoke copy constructor with the result of the cloned task</typeparam>
  public class CloneOperation<TypeToClone> : GeometryTask<TypeToClone>, IDisposable where TypeToClone : class, new()
  {
    /// <summary>
    /// The task whose result is copied when this task runs.
    /// </summary>
    private readonly GeometryTask<TypeToClone> m_taskToClone;
    public CloneOperation(string shortName, ViewUI viewUi, GeometryTask<TypeToClone> taskToClone)
      : base("CloneOf_" + taskToClone.Name, shortName, viewUi, 1.0f)
    {
      this.m_taskToClone = taskToClone;
      Result = new TypeToClone(); // create now, setting task to finished before TriggerWork will otherwise crash whole app

      AddDependency(m_taskToClone);
    }

    #region IDisposable pattern
    /// <summary>
    /// Makes Dispose idempotent: only the first call deletes the result and reaches the base
    /// implementation.
    /// </summary>
    private bool m_disposed = false;

    protected override void Dispose(bool disposing)
    {
      if (m_disposed)
        return;

      // The result's geometries are removed only on an explicit Dispose, not from a finalizer
      // path.
      if (disposing)
      {
        // Free other state (managed objects).
        DeleteResult();
      }

      m_disposed = true;

      // Call base class implementation.
      base.Dispose(disposing);
    }
    #endregion

    #region GeometryTask
    protected override void TriggerWork()
    {
      // Calls the TypeToClone constructor that takes the source result as its only argument. The
      // new() constraint guarantees only the parameterless constructor, so the copy constructor
      // must exist at runtime.
      Result = (TypeToClone)Activator.CreateInstance(typeof(TypeToClone), m_taskToClone.Result);
      // The copy is announced as added geometry, dispatched by its runtime type.
      FireGeometryAdded(Result as dynamic);

      FinishedWork();
    }

    /// <summary>
    /// Revert removes the copy's geometries and installs a fresh empty instance, so Result is not
    /// null after a revert, matching the constructor.
    /// </summary>
    protected override void RevertWork()
    {
      base.RevertWork();

      DeleteResult();
      Result = new TypeToClone();
    }
    #endregion
  }
}
