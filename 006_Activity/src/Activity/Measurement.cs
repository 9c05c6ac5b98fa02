/*
 * Tracks one scan measurement: the patch files, mesh, XML and 2D prescan it keeps in the project
 * directory, and the State derived from its StatusInfo. The static Viewer3D, the static
 * StatusUpdateRequested event and ProjectName are shared by every instance. Setting Active runs
 * SetActive, which hands the processing chain to the Scanner, loads StatusInfo into the viewer (or
 * defers the load while the 2D view is shown) and sets the view mode and clip plane; deactivation
 * takes StatusInfo back from the viewer. Meshing runs in a fixed order: StartCreateMesh builds a
 * ProcessingChain through GetProcessingChain, WaitUntilCreateMeshRunning polls until the chain
 * ends, and FinishCreateMesh post-processes and loads the mesh. Clip planes are stored on each
 * measurement and handed between measurements of the same jaw side.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading.Tasks;
using System.Xml;
using ActivityControl;
using Activity.Workflow;
using DentInfoModul;
using PCMInterface;
using TorneLin;
using SO_ScanPlanning;
using AlneVik;
using RaltaTor;
using Tools;
using SO.Logging;
using SO.Resources;
using SO.ScannerInfo;
using SO.Version;
using BelvoVex;
using SO_Drawing;
using MelbeRix;
using ScanDataProcessing;
using SO.ApplicationSettings.Properties;
using SO.ApplicationSettings.Oem;
using SO.ApplicationSettings.Runtime;
using Logger = SO.Logging.Logger;
using Articulation = TorneLin.Articulation;

namespace Activity
{
    /// <summary>
    /// Base class for measurements.
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("Type={MeasurementCategory.Type}, Name={BaseFileName}")]
    public class Measurement
    {
        /// <summary>
        /// Protected so that subclasses log under the same "Measurement" logger name.
        /// </summary>
        protected static readonly Logger s_logger = Logger.GetLogger("Measurement");
        static readonly ResourceManager s_resources = ResourceManager.Instance;

        /// <summary>
        /// Backing field of Active; it stays unchanged once Finished is true, because the setter
        /// returns early.
        /// </summary>
        bool m_active = false;
        /// <summary>
        /// Stays null until something assigns ClipPlane; DeleteAllData resets ClipPlaneDefined but
        /// leaves this value in place.
        /// </summary>
        ClipPlaneDef m_clipPlane = null;
        bool m_isMeasuring = false;

        /// <summary>
        /// Static, so one subscription covers every measurement; it is raised from the Active
        /// setter, RequestStatusUpdate and FinishCreateMesh.
        /// </summary>
        public static event Action StatusUpdateRequested;

        /// <summary>
        /// Raised only by ReevaluateState, and only when the computed state differs from the
        /// current one, with the new state as argument.
        /// </summary>
        public event Action<State> StateChanged;

        /// <summary>
        /// A transformation matrix that processing chain jobs might use to align the result to the articulator.
        /// </summary>
        public SimpleTrafo ArticulationTrafo
        {
            // Starts as the identity transform; GetProcessingChain replaces it with a new
            // SimpleTrafo built from the articulation transform for non-main jaws, and
            // FinishCreateMesh hands it to the viewer when MeshIsArticulated is set.
            get;
            set;
        } = RaltaTor.SimpleTrafo.getIdentityTransformationMatrix();

        /// <summary>
        /// For measurements that are dependent on antogonist jaw an 2D scan attempt for the antagonist jaw must have finished first.
        /// </summary>
        public virtual bool CanScan2D
        {
            // Starts true; RefreshStatusInfoObject sets it to false once a mesh file or at least
            // one patch file exists for this measurement.
            get;
            set;
        } = true;
        
        /// <summary>
        /// Create the Measurement, whereby the name is the filebasename (without extension)
        /// </summary>
        /// <exception cref="ArgumentException"></exception>
        /// <exception cref="ArgumentNullException"></exception>
        public Measurement(string name, string title, Measurement referenceMeasurement, DentalProjectModel projectModel,
            Scanner scanner, DentalArch dentalArch = null)
        {
            Scanner = scanner;

            // A bare name such as "upper" has an empty directory part and passes; "scans/upper"
            // has the directory "scans" and throws.
            if (!Path.GetDirectoryName(name).Equals(string.Empty))
            {
                throw new ArgumentException("BaseFileName may not include a path");
            }

            // Every file name of this measurement is derived from this prefix: the mesh and XML
            // via MeshFileName, the regular patches "name_#...", the hybrid patches and the
            // backups.
            BaseFileName = name;

            Title = title;

            // Must come before ScanInfo is built, because that initializer reads
            // ProjectModel.DentalDefinition.
            ProjectModel = projectModel ?? throw new ArgumentNullException("projectModel");

            // ScanInfo is getter-only, so this is the only place it is created: default texture
            // mode, with camera and binning modes taken from the project's dental definition.
            ScanInfo = new ScanInfo
            {
                TextureMode = TextureScanModeExtension.GetDefault(),
                CameraMode = ProjectModel.DentalDefinition.CameraMode,
                BinningMode = ProjectModel.DentalDefinition.CameraBinningMode
            };

            ClipPlaneDefined = false;
            ClipPlaneUsageSuspended = false;
            Need2Import = false;
            OwnerControlledClosing = false;
            // Named after the base file name; ReevaluateState and HasPcmFilesToBeMatched compare
            // the viewer's StatusInfo.Name with BaseFileName to tell whether the viewer currently
            // holds this measurement's data.
            StatusInfo = new StatusInfoType(name);
            // Precedence: an explicit arch wins, then a new DentalArch built from the reference
            // measurement's arch, and otherwise a fresh upper-jaw arch.
            if (dentalArch != null)
            {
                DentalArch = dentalArch;
            }
            else if (referenceMeasurement != null)
            {
                DentalArch = new DentalArch(referenceMeasurement.DentalArch);
            }
            else
            {
                DentalArch = new DentalArch(JawType.UpperJaw);
            }

            ReferenceMeasurement = referenceMeasurement;
        }

        /// <summary>
        /// Is a project chosen and available?
        /// </summary>
        public static bool ProjectDefined
        {
            // Depends only on the static ProjectName, so it gives the same answer for every
            // instance.
            get { return (ProjectName != null); }
        }

        public static string ProjectName = null;

        /// <summary>
        /// Static and shared; most members dereference it directly, so it must be assigned before
        /// any measurement is activated, refreshed or meshed.
        /// </summary>
        public static Viewer3DControl Viewer3D
        {
            get;
            set;
        }

        public virtual bool Active
        {
            get { return m_active; }

            set
            {
                // A finished measurement ignores writes: m_active, ProjectInfo.CurrentScan and
                // SetActive are all left untouched.
                if (Finished)
                {
                    return;
                }

                m_active = value;

                // Deactivation clears CurrentScan regardless of which scan it points to, so a tab
                // switch has to deactivate the old measurement before activating the new one or
                // CurrentScan ends up null.
                ProjectInfo.CurrentScan = m_active ? ScanInfo : null;

                // The main window subscribes to the static event when it registers its events.
                StatusUpdateRequested();

                // Runs after the status update, so the tabs are refreshed before the viewer is
                // reloaded.
                SetActive(value);
            }
        }

        /// <summary>
        /// The base filename for all files which are created from this measurement.
        /// </summary>
        public string BaseFileName
        {
            get;
        }

        /// <summary>
        /// Backing field of CanEdit, true by default.
        /// </summary>
        bool m_canEdit = true;
        /// <summary>
        /// flag to mark if all edit functions are enabled or if not all are available. Every edit function must check this flag if it is ok to use that method.
        /// </summary>
        public virtual bool CanEdit
        {
            get
            {
                return m_canEdit;
            }
            set
            {
                m_canEdit = value;
            }
        }

        public virtual bool CreateMeshPossible
        {
            get
            {
                // Vestibular category: outside vestibular-scan articulation mode, a mesh is
                // possible only when a registered vestibular mesh is wanted, the articulation is
                // finished and the mesh file does not exist yet; in vestibular-scan mode only new
                // patches matter.
                if (MeasurementCategory.Type == MeasurementDescription.MeasurementType.ECO_OBJECT_CATEGORY_VESTIBULAR)
                {
                    if (ProjectModel.Articulation.Mode != Articulation.ArticulationMode.articulationModeVestibularScan)
                    {
                        return ProjectModel.Articulation.CreateRegisteredVestibularMesh && ProjectModel.Articulation.IsFinished && !File.Exists(MeshFileName);
                    }
                    return HasPcmFilesToBeMatched();
                }

                // Hybrid categories are never meshed here; ReevaluateState marks them MSH when
                // their jaw's scan has hybrid patches.
                if (MeasurementCategory.IsHybrid)
                {
                    return false;
                }

                // A hybrid-scan presentation needs at least one hybrid patch file on disk as well
                // as patches newer than the mesh.
                if (ScanInfo.PresentationMode == PresentationType.HybridScan)
                {
                    return ContainsHybridScanPatches() && HasPcmFilesToBeMatched();
                }

                // Categories that mesh against a reference wait until MeasurementStewart reports
                // the reference's mesh as available.
                if (MeasurementCategory.ReferenceMeasurementIsRequiredForMeshing(ScanInfo.ScanLayer) && !MeasurementStewart.IsMeshOfReferenceMeasurementAvailable(this))
                {
                    return false;
                }

                // In external bite 3-shot mode meshing waits until the articulation is finished.
                if (ProjectModel.Articulation.Mode == Articulation.ArticulationMode.articulationModeExternalBite3Shot && !ProjectModel.Articulation.IsFinished)
                {
                    return false;
                }

                // The general case: true when StatusInfo lists patches and either no mesh or a
                // patch newer than the first mesh.
                return HasPcmFilesToBeMatched();
            }
        }

        public bool Clipped { get; set; }

        public ClipPlaneDef ClipPlane
        {
            get
            {
                return m_clipPlane;
            }
            set
            {
                // Any assignment, including null, marks the plane as defined; IsClipPlaneDefined
                // relies on this flag and not on a non-null value.
                m_clipPlane = value;
                ClipPlaneDefined = true;
            }
        }

        public bool ClipPlaneDefined { get; set; }

        /// <summary>
        /// When true, ActivateClipPlane leaves the viewer's clip plane off for this measurement.
        /// </summary>
        public bool ClipPlaneUsageSuspended { get; set; }

        /// <summary>
        /// The dental arch that belongs to this measurement
        /// </summary>
        public DentalArch DentalArch { get; set; }


        /// <summary>
        /// Is this measurement finished?
        /// </summary>
        public virtual bool Finished { get; set; }

        /// <summary>
        /// Create mesh is running or not
        /// </summary>
        public virtual bool CreateMeshIsRunning { get; protected set; } = false;

        /// <summary>
        /// Reads ScanState only; a measurement may be IsEmpty while State is not Empty, since the
        /// two are kept apart.
        /// </summary>
        public virtual bool IsEmpty
        {
            get
            {
                return ScanState == ScanState.Empty;
            }
        }

        public virtual bool IsMeasuring
        {
            get
            {
                return m_isMeasuring;
            }

            set
            {
                // Setting either value toggles the viewer buttons, but only starting a measurement
                // replaces ProcessingChain; stopping keeps the chain for SetActive(false) and
                // GetProcessingChain.
                m_isMeasuring = value;
                Viewer3D.DisableButtons(value);

                if (value == true)
                {
                    // Hybrid categories get no chain; otherwise OutlineIndexMatch is used when
                    // LoadMeasurementsInProcessingChainDuringScan returns true, and IntersectBsp
                    // when it returns false.
                    ProcessingChain = MeasurementCategory.IsHybrid ? null : (LoadMeasurementsInProcessingChainDuringScan() ? new ProcessingChain(BaseFileName, ImportMethod.OutlineIndexMatch) : new ProcessingChain(BaseFileName, ImportMethod.IntersectBsp));
                    // The vestibular and antagonist categories listed here switch the viewer to
                    // the STL preset as scanning starts.
                    if (MeasurementCategory.IsVestibular || MeasurementCategory.Type == MeasurementDescription.MeasurementType.ECO_OBJECT_CATEGORY_ANTAGONIST || MeasurementCategory.Type == MeasurementDescription.MeasurementType.ECO_OBJECT_CATEGORY_VESTIBULAR_UPPER || MeasurementCategory.Type == MeasurementDescription.MeasurementType.ECO_OBJECT_CATEGORY_VESTIBULAR_LOWER)
                    {
                        Viewer3D.SetViewMode(Viewer3DControl.ViewModePreset.VIEW_MODE_PRESET_STL);
                    }
                }
            }
        }

        public bool IsPlanModeTab
        {
            get;
            set;
        }

        public MeasurementDescription MeasurementCategory
        {
            get;
            set;
        }

        public string MeshFileName
        {
            get
            {
                // In external bite 3-shot mode a vestibular measurement writes a separate
                // additional vestibular mesh instead of its own file.
                if (MeasurementCategory.IsVestibular && ProjectModel.Articulation.Mode == Articulation.ArticulationMode.articulationModeExternalBite3Shot)
                {
                    return DentalFileNames.getNameForAdditionalVestibularMesh(ProjectModel);
                }

                // Example: project path P and BaseFileName "upper" give Path.Combine(P, "upper")
                // followed by the internal mesh format's extension; DeleteXml swaps that extension
                // for ".xml".
                return Path.Combine(((TorneLin.ProjectModel)ProjectModel).ProjectDirectory.Path, BaseFileName) + RuntimeSettings.Instance.InternalMeshFormat.getExtension();
            }
        }

        /// <summary>
        /// Set by GetProcessingChain when a transform job is appended and cleared by
        /// DeleteAllMeshFiles; while true, ActivateClipPlane keeps the clip plane off.
        /// </summary>
        public bool MeshIsArticulated { get; set; }

        public bool OwnerControlledClosing { get; set; }

        public ProcessingChain ProcessingChain { get; set; }

        /// <summary>
        /// Getter-only and checked for null in the constructor; several members cast it to
        /// TorneLin.ProjectModel to reach the project directory.
        /// </summary>
        public DentalProjectModel ProjectModel { get; }

        /// <summary>
        /// The measurement that defines the clip plane for this measurement
        /// </summary>
        public Measurement ReferenceMeasurement { get; set; }


        public bool Requires2DPositions
        {
            get
            {
                // Arches without teeth to present never need 2D positions; a disabled presentation
                // mode always needs them.
                if (DentalArch.IncludesTeethToBePresented())
                {
                    if (ScanInfo.PresentationMode != PresentationType.ScanPresentationTypeDisabled)
                    {
                        // With presentation enabled, positions are needed only for interior
                        // presentation when an illumination setting is on and the device has both
                        // an interior projector and an interior 3D sensor.
                        if (SO.ApplicationSettings.Properties.Settings.Default.EnableIlluminateTeethToKeep ||
                            SO.ApplicationSettings.Properties.Settings.Default.EnableIlluminateTeethToRemove)
                        {
                            if (ScanInfo.PresentationMode == PresentationType.ScanPresentationTypeInterior
                                && DeviceInfo.Current.HasInteriorProjector
                                && DeviceInfo.Current.HasInterior3DSensor)
                            {
                                return true;
                            }
                        }
                        return false;
                    }
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Defaults to false.
        /// </summary>
        public bool RestartTabOnFailed3DScan { get; set; } = false;

        public virtual string Scan2DFilename
        {
            get;
            set;
        }

        /// <summary>
        /// Cleared by DeletePrescan together with the prescan file.
        /// </summary>
        public PrescanInfo ScanData2D
        {
            get;
            set;
        } = null;

        public ScanInfo ScanInfo
        {
            get;
        }

        public DentalPresentationScanPlan ScanPlan
        {
            get;
            set;
        }

        public ScanState ScanState
        {
            get;
            set;
        }

        /// <summary>
        /// The private setter means only ReevaluateState changes the state.
        /// </summary>
        public State State
        {
            get;
            private set;
        }


        public StatusInfoType StatusInfo
        {
            get;
            set;
        }


        public string Title
        {
            get; private set;
        }

        public bool Visible { get; set; } = true;

        /// <summary>
        /// Set when the measurement is activated while the main window shows the 2D view;
        /// SwitchTo3dView performs the deferred load, and SetActive(false) drops the flag because
        /// the viewer never received this StatusInfo.
        /// </summary>
        bool Need2Import
        {
            get;
            set;
        }

        /// <summary>
        /// Set only in the constructor; used to start and abort processing chains and to share the
        /// dental arch and chain with the scanner.
        /// </summary>
        protected Scanner Scanner
        {
            get;
        }

        /// <summary>
        /// Request the status of the measurment tabs to be updated.
        /// </summary>
        public static void RequestStatusUpdate()
        {
            // Same event the Active setter raises, offered for callers outside the class.
            StatusUpdateRequested();
        }

        public void ActivateClipPlane(IEnumerable<Measurement> existingMeasurements)
        {
            // The plane is a candidate only for categories that clip or borrow a reference plane,
            // on a finished, unarticulated scan that is not shown as a mesh.
            bool activateClipPlane = (UsesClipPlaneClipping || MeasurementCategory.UsesClipPlaneOfReferenceMeasurement) && !MeshIsArticulated && ScanState == ScanState.Finished && State != State.MSH;

            // && binds tighter than ||: the plane is off on a Map FX without the Pro upgrade, or
            // on a Mini without comfort mode.
            if (DeviceInfo.Current.IsCeramillMapFX && !DeviceInfo.Current.MapFxProUpgradeAvailable ||
                DeviceInfo.Current.IsSoMini && !DeviceInfo.Current.SoMiniComfortModeAvailable)
            {
                activateClipPlane = false;
            }

            // The global EnableClipPlane setting and ClipPlaneUsageSuspended can both veto the
            // plane after the category and device checks.
            if (SO.ApplicationSettings.Properties.Settings.Default.EnableClipPlane && !ClipPlaneUsageSuspended && activateClipPlane)
            {
                // Default plane through the origin with a +Z normal; IsClipPlaneDefined overwrites
                // it only when it finds a stored plane.
                ClipPlaneDef existingClipPlane = new ClipPlaneDef(new Point3D(), new Vector3D(0, 0, 1));

                bool existingClipPlaneInAnotherMeasurement = IsClipPlaneDefined(ref existingClipPlane, existingMeasurements);

                // The plane is shown only in the PCM state, for categories with a plane of their
                // own, and only when this measurement already has a plane or no other one exists,
                // so a user can place one.
                bool clipPlaneVisible = (
                    (ClipPlaneDefined || !existingClipPlaneInAnotherMeasurement) &&
                    !MeasurementCategory.UsesClipPlaneOfReferenceMeasurement
                    &&
                    State == State.PCM);

                {
                    // Categories that borrow a reference plane leave the viewer untouched until a
                    // plane has been found elsewhere.
                    if (!MeasurementCategory.UsesClipPlaneOfReferenceMeasurement || existingClipPlaneInAnotherMeasurement)
                    {
                        Viewer3D.enableClipPlane(clipPlaneVisible);

                        // A found plane is pushed into the viewer; otherwise the viewer's current
                        // plane is read back, only for the log line below.
                        if (existingClipPlaneInAnotherMeasurement)
                        {
                            Viewer3D.setClipPlane(existingClipPlane);
                            Viewer3D.displayClipPlanePartCloseToData();
                        }
                        else
                        {
                            existingClipPlane = Viewer3D.getClipPlane();
                        }
                        // s1 tells whether this measurement owns the plane; s2 becomes "NOT YET"
                        // when no stored plane was found anywhere.
                        string s1 = ClipPlaneDefined ? "DIRECTLY" : "INDIRECTLY";
                        string s2 = existingClipPlaneInAnotherMeasurement ? s1 : "NOT YET";
                        string s3 = clipPlaneVisible ? "visible" : "invisible";

                        s_logger.Debug($"Clip plane activated for {Title}. ({s2} defined). Center: {existingClipPlane.center}, Normal, {existingClipPlane.normal}, {s3}");
                    }
                }
            }

            // Checked after every path, so the log also notes the cases where an earlier condition
            // skipped the plane.
            if (!Viewer3D.clipPlaneEnabled())
            {
                s_logger.Debug("Clip plane NOT activated for {0}.", Title);
            }
        }

        /// <summary>
        /// Backup the pcm files to a subdirectory within the project directory.
        /// </summary>
        public void BackupPcms()
        {
            // The backups go into the "backup" subdirectory of the project folder, which is
            // created on first use.
            String projectPath = ((TorneLin.ProjectModel)ProjectModel).ProjectDirectory.Path;
            String backupDir = projectPath + Path.DirectorySeparatorChar + "backup";
            if (!Directory.Exists(backupDir))
            {
                Directory.CreateDirectory(backupDir);
            }

            // Without hybrid patches requested, hybrid patches are backed up only when no regular
            // patches exist; an existing backup with the same name is overwritten.
            foreach (var file in GetAllRelatedPCMFiles(false))
            {
                var fileInfo = new FileInfo(file);
                String backupFile = backupDir + Path.DirectorySeparatorChar + fileInfo.Name;
                File.Copy(file, backupFile, true);
            }
        }

        /// <summary>
        /// Apply the clipping from the former tabs to this tab.
        /// Changes the *pcm files of this instance.
        /// 
        /// Preconditions: 
        ///           - At least one *pcm file must exist; otherwise nothing happens.
        ///           - All instances which has to be clipped must be scanned.
        ///           
        /// Postconditions:
        ///         - all *pcm files of this tab are clipped 
        ///         - this tab has a mesh file any more which is not clipped 
        /// </summary>
        public void ClipWithCurrentClipPlane()
        {
            // Clipping is only applied while the state shows patches (PCM or PCM_MESH); in MSH or
            // Empty only a warning is logged. ClipPlane must hold a plane here, since its center
            // and normal are read.
            if (State == State.PCM || State == State.PCM_MESH)
            {
                s_logger.Debug($"clipping {Title} with Plane [Center: {ClipPlane.center}, Normal: {ClipPlane.normal}]...");

                var clipVolume = new BoundingHalfSpace(new Hyperplane(ClipPlane.center, ClipPlane.normal));
                // Each patch file is clipped in place, and the files are processed in parallel,
                // one call per file.
                System.Threading.Tasks.Parallel.ForEach(GetAllRelatedPCMFiles(false), pcm =>
                {
                    MeasurementInterface.clip(pcm, clipVolume);
                });
                // Set only after every file was clipped; a throwing clip propagates out of
                // Parallel.ForEach and leaves the flag unchanged.
                Clipped = true;
            }
            else
            {
                s_logger.Warn("Cannot apply clipping on {0}", Title);
            }
        }

        public bool ContainsHybridScanPatches()
        {
            // Checks the project directory on disk, not StatusInfo.
            return FindHybridScanPatches().Count > 0;
        }

        public void DeactivateClipPlane(IEnumerable<Measurement> existingMeasurements)
        {
            // Only acts while the viewer's plane is enabled: the plane is stored here, which marks
            // it as defined, before the viewer plane is switched off.
            if (Viewer3D.clipPlaneEnabled())
            {
                ClipPlaneDef cpd = Viewer3D.getClipPlane();
                ClipPlane = cpd;

                s_logger.Debug($"Clip plane stored for {Title}: Center: {cpd.center}, Normal: {cpd.normal}");

                // A main jaw passes its plane on to every measurement of the same jaw side that
                // borrows the reference plane.
                if (MeasurementCategory.IsMainJaw)
                {
                    foreach (var m in (MeasurementCategory.IsLowerJaw) ? existingMeasurements.GetAllLowerJaws() : existingMeasurements.GetAllUpperJaws())
                    {
                        if (m.MeasurementCategory.UsesClipPlaneOfReferenceMeasurement)
                        {
                            m.ClipPlane = cpd;
                        }
                    }
                }

                Viewer3D.disableClipPlane();
            }
        }

        /// <summary>
        /// Removes XML, patches (hybrid included), meshes and prescan, then resets StatusInfo,
        /// ScanState and ClipPlaneDefined; State keeps its value until ReevaluateState runs.
        /// </summary>
        public void DeleteAllData()
        {
            DeleteXml();
            DeleteAllPCMFiles();
            DeleteAllMeshFiles();
            DeletePrescan();
            StatusInfo.Objects.Clear();
            ScanState = ScanState.Empty;
            ClipPlaneDefined = false;
        }

        public void DeleteAllMeshFiles()
        {
            // Deletes every name GetAllMeshFilenames returns, which subclasses may extend;
            // File.Delete raises no error for a file that does not exist.
            GetAllMeshFilenames().ForEach(File.Delete);
            MeshIsArticulated = false;
        }

        public void DeleteAllPCMFiles()
        {
            // Passing true includes the hybrid patches as well.
            GetAllRelatedPCMFiles(true).ForEach(File.Delete);
        }

        public void DeleteBackupPcms()
        {
            // Only removes the backups; RestorePcms must run before this if they are still needed.
            FindBackedUpPcmFiles().ForEach(File.Delete);
        }

        public void DeletePrescan()
        {
            // Deletes the file only when a name is set, then forgets the name; the 2D data and the
            // arch's 3D positions are discarded in every case.
            if (!String.IsNullOrEmpty(Scan2DFilename))
            {
                File.Delete(Scan2DFilename);
                Scan2DFilename = null;
            }
            ScanData2D = null;
            DentalArch?.Discard3DPositions();
        }

        public void DeleteXml()
        {
            // The XML sits next to the mesh with the same name, so its path follows MeshFileName.
            string xmlFile = Path.ChangeExtension(MeshFileName, ".xml");
            if (File.Exists(xmlFile))
            {
                File.Delete(xmlFile);
            }
        }

        public IList<string> FindHybridScanPatches()
        {
            // BaseFileName is a prefix followed by a wildcard, so a hybrid patch belonging to any
            // measurement whose name starts with this BaseFileName is matched too; only the top
            // level of the project directory is searched.
            string searchPattern = string.Format("{0}*-hybrid-patch_*#*{1}", BaseFileName, Data3D.ScanFileExtension);
            return Directory.GetFiles(((TorneLin.ProjectModel)ProjectModel).ProjectDirectory.Path, searchPattern);
        }

        /// <summary>
        /// Returns a list of the full pathnames of *all* files which current instance requires to produce the current model - in case of a mesh that is just the current mesh, in case of pcm it can be an lot of pcm files.
        /// </summary>
        public virtual List<string> GetAllMeshFilenames()
        {
            // Default is the single mesh; subclasses may return more names, and DeleteAllMeshFiles
            // deletes whatever is returned.
            return new List<string>() { MeshFileName };
        }

        /// <summary>
        /// Returns a list of the full pathnames of *all* files which current instance requires to produce the current model - in case of a mesh that is just the current mesh, in case of pcm it can be an lot of pcm files.
        /// </summary>
        public List<string> GetAllRelatedPCMFiles(bool findHybridPatches)
        {
            s_logger.Trace("Measurement::getAllRelatedPCMFiles() findHybridPatches [{0}]", findHybridPatches ? "true" : "false");
            var ret = new List<string>();

            // Regular patches follow "name_#...ext". Hybrid patches are added when none of those
            // exist or when they are requested explicitly.
            // The folder's own search matches the extension in any case, as on Windows (a multi-die
            // scan's slot files are .pcm).
            string searchPattern = string.Format("{0}_#*{1}", BaseFileName, Data3D.ScanFileExtension);
            // Regular patches first; with findHybridPatches true, hybrid patches are appended
            // after them.
            ret.AddRange(((TorneLin.ProjectModel)ProjectModel).ProjectDirectory.FindAll(searchPattern));

            if (ret.Count == 0 || findHybridPatches)
            {
                ret.AddRange(FindHybridScanPatches());
            }

            return ret;
        }

        public string GetClassTypeName()
        {
            // Example: "Activity.Measurement" becomes "Measurement"; every occurrence of
            // "Activity." is removed, not only the leading one.
            return GetType().ToString().Replace("Activity.", "");
        }

        /// <summary>
        /// Look at which clip plane informationen are stored
        /// </summary>
        public bool IsClipPlaneDefined(ref ClipPlaneDef clipPlane, IEnumerable<Measurement> existingMeasurements)
        {
            // Categories with an independent plane report only their own stored plane and never
            // look at other measurements.
            if (MeasurementCategory.DefinesIndipendentClipPlane)
            {
                if (ClipPlaneDefined)
                {
                    clipPlane = ClipPlane;
                    return true;
                }
            }
            else
                if (MeasurementCategory.UsesClipPlaneOfReferenceMeasurement)
            {
                // Reference-plane categories look only at the first outer buccal measurement of
                // the same jaw side.
                var correspondendsMeasurement = MeasurementCategory.IsLowerJaw ? existingMeasurements.GetFirstOfType(MeasurementDescription.MeasurementType.ECO_OBJECT_CATEGORY_OUTER_BUCCAL_LOWER) : existingMeasurements.GetFirstOfType(MeasurementDescription.MeasurementType.ECO_OBJECT_CATEGORY_OUTER_BUCCAL_UPPER);

                if (correspondendsMeasurement != null)
                {
                    // The donor counts only when it owns an ordinary plane: neither independent
                    // nor borrowing, not a movement marker, and with ClipPlaneDefined set.
                    if (!correspondendsMeasurement.MeasurementCategory.DefinesIndipendentClipPlane && !correspondendsMeasurement.MeasurementCategory.UsesClipPlaneOfReferenceMeasurement && !correspondendsMeasurement.MeasurementCategory.IsMovementMarker && correspondendsMeasurement.ClipPlaneDefined)
                    {
                        clipPlane = correspondendsMeasurement.ClipPlane;
                        return true;
                    }
                }
            }
            else
            {
                // All other categories take the plane of the first same-side measurement that
                // meets the donor rule; this can be this measurement itself when it is in the
                // list.
                var searchList = MeasurementCategory.IsLowerJaw ? existingMeasurements.GetAllLowerJaws() : existingMeasurements.GetAllUpperJaws();

                for (int i = 0; i < searchList.Count; ++i)
                {
                    var m = searchList[i];
                    if (!m.MeasurementCategory.DefinesIndipendentClipPlane && !m.MeasurementCategory.UsesClipPlaneOfReferenceMeasurement && !m.MeasurementCategory.IsMovementMarker && m.ClipPlaneDefined)
                    {
                        clipPlane = m.ClipPlane;
                        return true;
                    }
                }
            }
            // On false, the ref parameter keeps the value the caller passed in.
            return false;
        }

        public bool IsScannedWithRealArticulator()
        {
            // With a physical articulator, vestibular and antagonist scans count as articulated;
            // the vestibular-upper category counts in every mode.
            if (ProjectModel.Articulation.BasedOnPhysicalArticulator)
            {
                if (MeasurementCategory.IsVestibular)
                {
                    return true;
                }
                else if (MeasurementCategory.Type == MeasurementDescription.MeasurementType.ECO_OBJECT_CATEGORY_ANTAGONIST)
                {
                    return true;
                }
            }

            return (MeasurementCategory.Type == MeasurementDescription.MeasurementType.ECO_OBJECT_CATEGORY_VESTIBULAR_UPPER);
        }

        public bool IsShowingMeshAndPcmFiles()
        {
            // Both kinds are present: at least one mesh and at least one patch.
            return StatusInfo.GetMeshFiles().Count > 0 && StatusInfo.GetPCMs().Count > 0;
        }

        public bool IsShowingMeshFile()
        {
            // An empty file list also gives true here (0 == 0); ReevaluateState therefore asks
            // IsShowingNothing before this check.
            return StatusInfo.GetMeshFiles().Count == StatusInfo.GetFiles().Count;
        }

        public bool IsShowingNothing()
        {
            // Counts StatusInfo.Objects directly, not the file lists the other predicates use.
            return StatusInfo.Objects.Count == 0;
        }

        public bool IsShowingPcmFiles()
        {
            // Like IsShowingMeshFile, an empty file list gives true.
            return StatusInfo.GetPCMs().Count == StatusInfo.GetFiles().Count;
        }

        public bool IsWithHidden2DScan()
        {
            // Only with OemSettings.IsAG, and then for every category except vestibular, toothless
            // and single-tooth ones.
            if (OemSettings.IsAG)
            {
                if (!MeasurementCategory.IsVestibular)
                {
                    if (!MeasurementCategory.IsToothless)
                    {
                        return MeasurementCategory.Type != MeasurementDescription.MeasurementType.ECO_OBJECT_CATEGORY_SINGLE_TOOTH;
                    }
                }
            }
            return false;
        }

        public void RecoverTabTitleFromBusyMode()
        {
            // Removes every "...", not just the prefix SetTabTitleToBusyMode adds; "...Upper"
            // becomes "Upper", and a title containing "..." of its own loses it too.
            Title = Title.Replace("...", "");
        }

        /// <summary>
        /// Update the state of the measurement and inform its listeners.
        /// </summary>
        public void ReevaluateState()
        {
            // The tab list comes from the main window, so this can only run once that window's
            // view model exists.
            var tabList = MainWindow.TabListVm.Measurements;

            // While active, the viewer may hold newer, unsaved content for this measurement, so
            // its StatusInfo is adopted first.
            if (Active && Viewer3D.StatusInfo.Name.Equals(BaseFileName))
            {
                StatusInfo = Viewer3D.StatusInfo;
            }

            State newState;
            if (MeasurementCategory.IsHybrid)
            {
                // Hybrid state is taken from the disk: PCM when any patch file exists, Empty
                // otherwise.
                newState = GetAllRelatedPCMFiles(false).Count > 0 ? State.PCM : State.Empty;

                // Despite its name, upperJaw holds the lower-jaw measurement for lower hybrid
                // categories.
                var upperJaw = MeasurementCategory.IsUpperJaw
                                    ? tabList.GetFirstOfType(MeasurementDescription.MeasurementType.UpperJaw)
                                    : tabList.GetFirstOfType(MeasurementDescription.MeasurementType.LowerJaw);
                // A hybrid measurement counts as meshed once the scan of its jaw has hybrid
                // patches.
                newState = (upperJaw != null && upperJaw.ContainsHybridScanPatches()) ? State.MSH : newState;
            }
            else
            {
                // The order of the tests decides the result; example: one mesh and two patches is
                // not nothing, not only meshes and not only patches, but both, so PCM_MESH;
                // anything else falls to PMT.
                newState =
                    IsShowingNothing()
                        ? State.Empty
                        : IsShowingMeshFile()
                            ? State.MSH
                            : IsShowingPcmFiles()
                                ? State.PCM
                                : IsShowingMeshAndPcmFiles()
                                    ? State.PCM_MESH
                                    : State.PMT;
            }

            // Work happens only on a real change, so repeated calls with unchanged files raise no
            // events.
            if (State != newState)
            {
                State = newState;

                if (Active)
                {
                    // The current viewer plane is stored first and then re-evaluated, because
                    // plane visibility depends on the new state, for example only PCM shows it.
                    DeactivateClipPlane(tabList);
                    ActivateClipPlane(tabList);
                }
                StateChanged?.Invoke(State);
            }
        }

        public void RefreshStatusInfoObject(FolderPath directory)
        {
            s_logger.Trace("Measurement.RefreshStatusInfoObject()");

            // Rebuilds the list from the disk by priority: multi-case subclass, vestibular pair of
            // jaw meshes, own mesh, then all patches including hybrid ones.
            StatusInfo.Objects.Clear();

            // The cast requires every multi-case category to be a MultiCaseMeasurement instance;
            // any other class throws InvalidCastException here.
            if (MeasurementCategory.IsMultiCase)
            {
                ((MultiCaseMeasurement)this).refreshStatusInfo(directory);
            }
            else if (MeasurementCategory.IsVestibular && File.Exists(ProjectModel.Articulation.LowerJawMeshFileName) && File.Exists(ProjectModel.Articulation.UpperJawMeshFileName))
            {
                // A vestibular measurement shows both articulation jaw meshes, and only when both
                // files exist.
                var lowerJawPath = ProjectModel.Articulation.LowerJawMeshFileName;
                StatusInfo.Objects.Add(new ListType(lowerJawPath));

                var upperJawPath = ProjectModel.Articulation.UpperJawMeshFileName;
                StatusInfo.Objects.Add(new ListType(upperJawPath));
            }
            else if (File.Exists(MeshFileName))
            {
                // An existing mesh blocks a further 2D scan.
                CanScan2D = false;
                StatusInfo.Objects.Add(new ListType(MeshFileName));
            }
            else
            {
                var pcmFiles = GetAllRelatedPCMFiles(true);
                StatusInfo.Objects.AddRange(pcmFiles.Select(filename => new ListType(filename)));
                if (StatusInfo.Objects.Count > 0)
                {
                    CanScan2D = false;
                }
            }

            // State and its listeners follow the rebuilt list.
            ReevaluateState();
        }

        public void RestorePcms()
        {
            // The backup pattern is BaseFileName, a wildcard, then the scan extension, so hybrid
            // patches are restored along with regular ones.
            List<string> backupedPcmFiles = FindBackedUpPcmFiles();

            string projectPath = ((TorneLin.ProjectModel)ProjectModel).ProjectDirectory.Path;
            foreach (var backupedPcmFile in backupedPcmFiles)
            {
                var fileInfo = new FileInfo(backupedPcmFile);
                var projectPathPcmFile = projectPath + Path.DirectorySeparatorChar + fileInfo.Name;
                // Existing files in the project folder are overwritten; the backups stay until
                // DeleteBackupPcms.
                File.Copy(backupedPcmFile, projectPathPcmFile, true);
            }
        }


        public virtual void Save2DInfo(string path)
        {
            try
            {
                // A failed save is logged and optionally shown, but not rethrown, so callers
                // cannot see that it failed.
                DentalArch.Save(path, BaseFileName);
            }
            catch (Exception e)
            {
                string message = String.Format(s_resources.ErrorSetting2DImage, e.Message);
                // Line breaks are flattened to spaces for the log; the message box keeps the
                // original text.
                s_logger.Error(e, message.Replace("\r\n", " "));
                if (RuntimeSettings.Instance.IsGuiEnabled)
                    System.Windows.Forms.MessageBox.Show(message, s_resources.ErrorSetting2DImageTitle, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
            }
        }

        public void SetTabTitleToBusyMode()
        {
            // Paired with RecoverTabTitleFromBusyMode; calling this twice gives "......Upper",
            // which the recovery still strips in full.
            Title = "..." + Title;
        }

        public void SwitchTo3dView()
        {
            // Only acts when SetActive deferred the import because the 2D view was shown; the flag
            // is cleared first so the load happens once.
            if (Need2Import)
            {
                Need2Import = false;
                // Status-change tracking is off while the viewer loads, so loading is not recorded
                // as an edit.
                Viewer3D.setStatusChanged(false);
                Viewer3D.LoadStatusInfo4Work(StatusInfo);
                Viewer3D.enableAll();

                Viewer3D.setStatusChanged(true);

                // a Viewer3D load info should implicitly issue a status update which we need here
                RequestStatusUpdate();
            }
        }

        public bool TryToGetToothPositionsFromOtherMeasurements(IEnumerable<Measurement> existingMeasurements)
        {
            // A null arch, multi-case, vestibular, antagonist, situ and movement-marker categories
            // never take positions from other measurements.
            if (DentalArch == null)
            {
                return false;
            }
            if (MeasurementCategory.IsMultiCase)
            {
                return false;
            }
            if (MeasurementCategory.Type == MeasurementDescription.MeasurementType.ECO_OBJECT_CATEGORY_VESTIBULAR)
            {
                return false;
            }
            if (MeasurementCategory.Type == MeasurementDescription.MeasurementType.ECO_OBJECT_CATEGORY_ANTAGONIST)
            {
                return false;
            }
            if (MeasurementCategory.IsSitu)
            {
                return false;
            }
            if (MeasurementCategory.IsMovementMarker)
            {
                return false;
            }

            View2DInfo found2dInfo = null;

            // The first matching candidate wins; list order decides when several qualify.
            foreach (var measurement in existingMeasurements)
            {
                if (measurement == this)
                {
                    continue;
                }
                if (measurement.ScanState != ScanState.Finished)
                {
                    continue;
                }
                if (measurement.DentalArch == null)
                {
                    continue;
                }
                if (MeasurementCategory.IsUpperJaw != measurement.MeasurementCategory.IsUpperJaw)
                {
                    // not the same category (upper or lower jaw)
                    continue;
                }
                if (measurement.MeasurementCategory.IsSitu)
                {
                    //we want to ignore the situ, because they are not representing the normal case
                    continue;
                }
                if (measurement.MeasurementCategory.IsMovementMarker)
                {
                    //we want to ignore the movement markers, because they are not representing the normal case
                    continue;
                }
                // Candidates without 3D positions in their 2D info are skipped.
                if (measurement.DentalArch.Scan2DPositionInfo?.Positions3D == null)
                {
                    continue;
                }
                var hasAllPresentableTeeth = true;
                // Example: if this arch has Type > 0 at indices 3 and 4 and the candidate's
                // Positions3D only has key 3, the candidate is skipped.
                for (int i = 0; i < 16; i++)
                {
                    if (DentalArch.GetSingleTooth(i).Type > 0 && !measurement.DentalArch.Scan2DPositionInfo.Positions3D.ContainsKey(i))
                    {
                        // if this measurement has not all teeth our current measurement may have, skip it it's not usable for us
                        hasAllPresentableTeeth = false;
                        break;
                    }
                }
                if (!hasAllPresentableTeeth)
                {
                    continue;
                }

                found2dInfo = measurement.DentalArch.Scan2DPositionInfo;
                break;
            }

            if (found2dInfo == null)
            {
                return false;
            }

            // The found info is assigned to this arch and true is returned; nothing is changed
            // when false is returned.
            DentalArch.Scan2DPositionInfo = found2dInfo;
            return true;
        }

        /// <summary>
        /// This function actually starts a merging process and should only called when volume 
        /// </summary>
        public async Task<bool> CreateMeshAndLoadIntoViewer()
        {
            // StartCreateMesh throws when meshing is not possible or already running, so
            // FinishCreateMesh is only reached after a successful start.
            StartCreateMesh();
            await WaitUntilCreateMeshRunning();
            return FinishCreateMesh();
        }

        /// <summary>
        /// This methode waits until the asynchronous processes has reached its blocking code line.
        /// This is different to 'while(true) { if(isFinished) break; }', because such a construct would
        /// lead to a FALCE RESULT. For example, when no measurement process has been started yet.
        /// </summary>
        public async Task WaitUntilCreateMeshRunning()
        {
            // the mesh creation is asynchronously, thats why we can not wait for a callback inside the while loop.
            // we just wait until the blocking process inside the mesh creation has been reached. 
            while (IsMatchingChainAlive && !Scanner.IsAborted())
            {
                await Task.Delay(100);
            }
        }

        protected virtual void StartCreateMesh()
        {
            // Preconditions are checked before any state changes, so a rejected call leaves the
            // flag and title as they were.
            if (!CreateMeshPossible)
            {
                throw new InvalidOperationException("Matching for measurement " + BaseFileName + " can not be triggered because it does not support matching!");
            }
            if (CreateMeshIsRunning)
            {
                throw new InvalidOperationException("Matching for measurement " + BaseFileName + " can not be triggered because it seems like its currently being matched already!");
            }

            // Set before the chain is built; if GetProcessingChain throws, the flag and the busy
            // title are reset here before the exception is passed on.
            CreateMeshIsRunning = true;
            SetTabTitleToBusyMode();
            try
            {
                ProcessingChain = GetProcessingChain();
            }
            catch
            {
                CreateMeshIsRunning = false;
                RecoverTabTitleFromBusyMode();
                throw;
            }
            
            // GetProcessingChain returns null when a needed reference measurement is missing; then
            // nothing is started and FinishCreateMesh later finds the outcome on disk.
            if (ProcessingChain != null)
            {
                // The scanner is given the chain before its jobs start.
                Scanner.StartProcessing(ProcessingChain);
                ProcessingChain.startProcessingJobs();
            }
        }


        protected virtual bool FinishCreateMesh()
        {
            // The using block covers every return below; the guard holds the action that clears
            // CreateMeshIsRunning.
            using (new ScopeGuard(() => { CreateMeshIsRunning = false; }))
            {
                RecoverTabTitleFromBusyMode();
                // After an abort the chain is stopped through the processing manager and the
                // result is false, whatever is on disk.
                if (Scanner.IsAborted())
                {
                    Scanner.ProcessingManager.abortProcessingChain(ProcessingChain);
                    return false;
                }

                // A missing mesh file means the chain produced no output.
                if (!File.Exists(MeshFileName))
                {
                    return false; // some error happened and we have to abort this 
                }

                // Impressions and mush-bite layers are inverted in place on the mesh file before
                // it is loaded or evaluated.
                if (MeasurementCategory.IsImpression)
                {
                    MeshProcessor.InvertImpressionMesh(MeshFileName, MeasurementCategory.Type);
                }
                else if (MeasurementCategory.IsMushbite(ScanInfo.ScanLayer))
                {
                    MeshProcessor.InvertMesh(MeshFileName);
                }

                // A registered vestibular mesh in external bite 3-shot mode is finished here: no
                // viewer load, no state change and no status update.
                if (MeasurementCategory.IsVestibular && ProjectModel.Articulation.Mode == Articulation.ArticulationMode.articulationModeExternalBite3Shot && ProjectModel.Articulation.CreateRegisteredVestibularMesh)
                {
                    return true;
                }

                // Only the active tab touches the viewer: its content is replaced by the new mesh,
                // with the articulation transform and preset applied when MeshIsArticulated is
                // set.
                if (Active)
                {
                    Viewer3D.RemoveAllMeasurements();
                    Viewer3D.LoadMeshFile(MeshFileName);
                    if (MeshIsArticulated)
                    {
                        Viewer3D.setSystemTrafo(ArticulationTrafo.getAsFloatArray());
                        if (MeasurementCategory.IsUpperJaw && !MeasurementCategory.IsUpperJawMaster)
                        {
                            Viewer3D.SetViewMode(Viewer3DControl.ViewModePreset.VIEW_MODE_PRESET_ARTICULATED_UPPER_JAW);
                        }
                        else
                        {
                            Viewer3D.SetViewMode(Viewer3DControl.ViewModePreset.VIEW_MODE_PRESET_ARTICULATED_LOWER_JAW);
                        }
                    }

                    bool viewInStlMode;

                    // Same vestibular and antagonist set as in SetActive, including the zoom
                    // category.
                    switch(MeasurementCategory.Type) { 

                        case MeasurementDescription.MeasurementType.ECO_OBJECT_CATEGORY_VESTIBULAR:
                        case MeasurementDescription.MeasurementType.ECO_OBJECT_CATEGORY_ANTAGONIST:
                        case MeasurementDescription.MeasurementType.ECO_OBJECT_CATEGORY_VESTIBULAR_UPPER:
                        case MeasurementDescription.MeasurementType.ECO_OBJECT_CATEGORY_VESTIBULAR_LOWER:
                        case MeasurementDescription.MeasurementType.ECO_OBJECT_CATEGORY_VESTIBULAR_ZOOM:
                            viewInStlMode = true;
                            break;
                        default: 
                            viewInStlMode = false;
                            break;
                    }

                    if (viewInStlMode)
                    {
                        Viewer3D.SetViewMode(Viewer3DControl.ViewModePreset.VIEW_MODE_PRESET_STL);
                    }
                }
                else
                {
                    // An inactive tab keeps just the mesh in its StatusInfo, so ReevaluateState
                    // below yields MSH.
                    StatusInfo.Objects.Clear();
                    StatusInfo.AddToObjectList(MeshFileName);
                }

                ReevaluateState();

                // Hybrid patches are included when the latest patch timestamp is passed to the
                // articulation copy.
                var latestPcmTimestamp = Files.GetLatestTimestampOfScanfiles(GetAllRelatedPCMFiles(true));
                Viewer3DControl.PostProcessingMakeCopyForArticulation(ProjectModel.Articulation, MeshFileName, latestPcmTimestamp);

                // this update has to be at the end, because the workflow states relies on the new module Measurement.IsMeshes
                StatusUpdateRequested();

                return true;
            }
        }

        ProcessingChain GetProcessingChain()
        {
            // A running chain is reused; a new one is created only when there is none or the old
            // one has finished.
            var newProcessingChain = (ProcessingChain == null || ProcessingChain.isFinished()) ? new ProcessingChain(BaseFileName, ImportMethod.IntersectBsp) : ProcessingChain;

            // Each device PMT coordinate is divided by 1000; the point is passed to the scaling
            // job further below.
            var scanPosition = new Point3D(DeviceInfo.Current.getPmtX() / 1000.0f, DeviceInfo.Current.getPmtY() / 1000.0f, DeviceInfo.Current.getPmtZ() / 1000.0f);

            // Meshing radius and hole filling depend on the category and on whether the arch
            // classifies as antagonist.
            var meshingParameter = ProcessingParameterProvider.GetMeshingRadius(MeasurementCategory, ScanInfo, DentalArch.ClassifiesAsAntagonistJaw());

            var holeFillingValue = ProcessingParameterProvider.GetHoleFillingValue(MeasurementCategory, DentalArch.ClassifiesAsAntagonistJaw());

            // The articulation's timestamp for this side; main-jaw patches not newer than it are
            // imported with abortOnError.
            var jawTimestamp = MeasurementCategory.IsUpperJaw ? ProjectModel.Articulation.UpperJawTimestamp : ProjectModel.Articulation.LowerJawTimeStamp;

            SimpleTrafo additionalTrafo = null;
            SimpleTrafo articulationTrafo = null;

            // only do articulation if articulation by vestibular is selected, articulation procedure is finished and articulation procedure is successful.
            if (ProjectModel.Articulation.BasedOnVestibularScan && ProjectModel.Articulation.IsFinished)
            {
                try
                {
                    // Vestibular uses the identity, an upper jaw its precise transform, a lower
                    // jaw its own; an aesthetic plate also gets the inverse lower transform as the
                    // output transform of each imported patch.
                    if (MeasurementCategory.IsVestibular)
                    {
                        articulationTrafo = SimpleTrafo.getIdentityTransformationMatrix();
                    }
                    else if (MeasurementCategory.IsUpperJaw)
                    {
                        articulationTrafo = new SimpleTrafo(ProjectModel.Articulation.UpperJawPreciseTrafoToArticulator);
                    }
                    else
                    {
                        articulationTrafo = new SimpleTrafo(ProjectModel.Articulation.LowerJawPreciseTrafoToArticulator);
                        if (MeasurementCategory.IsAestheticPlate)
                        {
                            additionalTrafo = new SimpleTrafo(ProjectModel.Articulation.LowerJawPreciseTrafoToArticulator).getInversed();
                        }
                    }

                    // When a virtual articulator transform exists, it is composed onto the jaw
                    // transform.
                    if (ProjectModel.Articulation.TrafoToVirtualArticulator != null)
                    {
                        articulationTrafo = articulationTrafo.getTransformed(new SimpleTrafo(ProjectModel.Articulation.TrafoToVirtualArticulator));
                    }
                }
                catch
                {
                    String errorMessage = String.Format("MeshProcessor.PrepareProcessingChain(): Failed to acquire articulation pre and post processing trafo for measurement: {0}",
                        MeasurementCategory.Type);
                    s_logger.Error(errorMessage);

                    // The exception is logged with the category and then rethrown unchanged, so
                    // StartCreateMesh resets CreateMeshIsRunning and the busy tab title and then
                    // fails.
                    throw; 
                }
            }


            // Clipping rewrites the patch files before the list below is read, so the chain
            // imports the clipped data.
            if (MeasurementStewart.NeedsClipping(this))
            {
                ClipWithCurrentClipPlane();
            }

            var pcmfiles = GetAllRelatedPCMFiles(true);
            var pcmfilesCounter = 0;
            bool isMultiDieWizardJaw = MeasurementStewart.IsMainMeasurementBasedOnMultiDiePlus(this);
            // Multi-die wizard jaws import every point with no memory limit; other categories use
            // their configured skip value.
            int importSkipValue = isMultiDieWizardJaw ? 1 : ProcessingParameterProvider.GetImportSkipValue(MeasurementCategory, DentalArch.ClassifiesAsAntagonistJaw());

            int maxIndexForMemorySavingSkipValue = isMultiDieWizardJaw ? int.MaxValue
                                                                       : MeasurementInterface.calculateIndexForMemorySavingSkipValueForImport(pcmfiles, importSkipValue);
            // Example: with skip value 2 and a computed limit index of 40, patches 0 to 40 use 2
            // and patch 41 onward use 3.
            int importSkipValueAfterReachingMemoryLimit = isMultiDieWizardJaw ? 1 : importSkipValue + 1;

            for (int pcmIndex = 0; pcmIndex < pcmfiles.Count; pcmIndex++)
            {
                var pcmfile = new PcmFilePath(pcmfiles[pcmIndex]);

                bool abortOnError = false;

                // A single patch, a main-jaw patch no newer than a positive jaw timestamp, and a
                // registered vestibular patch in external bite 3-shot mode are imported with
                // abortOnError set.
                if (pcmfiles.Count == 1)
                {
                    abortOnError = true;
                }
                else
                if (MeasurementCategory.IsMainJaw && jawTimestamp > 0 && (Files.GetTimestampOfScanfile(pcmfile.Path) <= jawTimestamp))
                {
                    abortOnError = true;
                }
                else
                if (MeasurementCategory.IsVestibular && ProjectModel.Articulation.CreateRegisteredVestibularMesh && ProjectModel.Articulation.Mode == Articulation.ArticulationMode.articulationModeExternalBite3Shot)
                {
                    abortOnError = true;
                }

                // Strict comparison: the patch at exactly the limit index still uses the original
                // skip value, and the raised value then stays for every later patch.
                if (pcmIndex > maxIndexForMemorySavingSkipValue)
                {
                    importSkipValue = importSkipValueAfterReachingMemoryLimit;
                }

                newProcessingChain.add3DData(pcmfile, abortOnError:abortOnError, skipFactor:importSkipValue,
                    classification:SO_3DData.Classification.ClassifiedNone, outputTransformation:additionalTrafo);

                // Only patches without abortOnError are counted; the matching job below is added
                // only when this count is above zero, so a single patch is never matched.
                if (!abortOnError)
                {
                    pcmfilesCounter++;
                }
            }

            FilePath referenceFileName = null;

            // When a reference is needed but missing, null is returned after clipping has been
            // applied and the patches added to the chain.
            if (MeasurementCategory.ReferenceMeasurementIsRequiredForMeshing(ScanInfo.ScanLayer))
            {
                var referenceMeasurement = MeasurementStewart.GetReferenceMeasurement(this);
                if (referenceMeasurement == null)
                {
                    s_logger.Error("chainBasesMatching failed: The matching process requires the existence of a reference measurement but there was not reference measurement found!");
                    return null;
                }
                referenceFileName = new FilePath(referenceMeasurement.MeshFileName);
            }

            // Called after the data imports and before the job sequence below is appended.
            newProcessingChain.clearJobs();

            // Default matching radius, replaced by a category value when the scan is aligned to a
            // reference.
            double searchRadius = 10.0;

            if (MeasurementCategory.IsToBeAlignedToReferenceMeasurement(ScanInfo.ScanLayer))
            {
                // The reference mesh is imported as the target, with abortOnError set and the
                // current skip value, which may already be raised.
                newProcessingChain.add3DData(referenceFileName, true, importSkipValue, SO_3DData.Classification.ClassifyTarget, null);
                searchRadius = ProcessingParameterProvider.GetReferenceBasedMatchingSearchRadius(MeasurementCategory);
            }

            if (pcmfilesCounter > 0)
            {
                newProcessingChain.addProcessingJob(new ProcessingJob_PagodaPureMatching((float)searchRadius, false));
            }

            // Fixed order: matching, meshing, hole filling, artefact filtering, thinning, then the
            // optional scaling, subtraction and transform, and finally export.
            newProcessingChain.addProcessingJob(new ProcessingJob_PagodaPureMeshing(meshingParameter, 2.0f, false, 1000, 1, false));
            newProcessingChain.addProcessingJob(new ProcessingJob_PagodaHoleFilling(holeFillingValue, -1));
            newProcessingChain.addProcessingJob(new ProcessingJob_PagodaStrongArtefactFiltering(65, 2, 1.0f));
            newProcessingChain.addProcessingJob(new ProcessingJob_PagodaThinning(RuntimeSettings.Instance.ThinningTolerance));

            // skip this step if the object has to be aligned to reference mesh,
            // because in this case the scaling is already included by aligning, 
            // otherwise if both steps are applied, the scaling would correct a second time
            if (!MeasurementCategory.IsToBeAlignedToReferenceMeasurement(ScanInfo.ScanLayer))
            {
                newProcessingChain.addProcessingJob(new ProcessingJob_SelnoTiaScaling((float)DeviceInfo.Current.Correction.MeshScaleFactor, scanPosition));
            }

            if (MeasurementCategory.IsToBeSubtractedFromReferenceMeasurement(ScanInfo.ScanLayer))
            {
                // The mesh is exported before subtraction so the subtraction job can read it from
                // MeshFileName; the final export writes it again.
                newProcessingChain.addProcessingJob(new ProcessingJob_Exporting(new FilePath(MeshFileName)));
                newProcessingChain.addProcessingJob(new ProcessingJob_PagodaSubtraction(new FilePath(MeshFileName), referenceFileName,
                    ProcessingParameterProvider.GetSubtractionMaxAllowedDistanceDiffInMM(MeasurementCategory, ScanInfo.ScanLayer),
                    ProcessingParameterProvider.GetSubtractionMaxAllowedNormalDiff(MeasurementCategory, ScanInfo.ScanLayer),
                    ProcessingParameterProvider.GetSubtractMinNumOfTriangles(MeasurementCategory, ScanInfo.ScanLayer)));
            }
            if (articulationTrafo != null)
            {
                // Main jaws never get a transform job, so their mesh stays in scan coordinates and
                // MeshIsArticulated is not set here.
                if (!MeasurementCategory.IsMainJaw)
                {
                    newProcessingChain.addProcessingJob(new ProcessingJob_SelnoTiaTransforming(articulationTrafo));
                    // A copy of the raw transform is stored for FinishCreateMesh to give to the
                    // viewer.
                    ArticulationTrafo = new SimpleTrafo(articulationTrafo.getRawTrafo());
                    MeshIsArticulated = true;
                }
            }

            newProcessingChain.addProcessingJob(new ProcessingJob_Exporting(new FilePath(MeshFileName)));
            return newProcessingChain;
        }

        /// <summary>
        /// Polled by WaitUntilCreateMeshRunning; subclasses may override it to track a different
        /// chain.
        /// </summary>
        protected virtual bool IsMatchingChainAlive => Scanner.ProcessingManager.isChainAlive(ProcessingChain);

        /// <summary>
        /// Empty hook for subclasses that write their own XML properties.
        /// </summary>
        public virtual void WriteCustomPropertiesToXML(XmlWriter xmlWriter)
        {
        }

        /// <summary>
        /// React on changes of the active state.
        /// </summary>
        protected virtual void SetActive(bool active)
        {
            if (active)
            {
                // The scanner takes over this measurement's chain and arch; SetActive(false) takes
                // the chain back.
                Scanner.ProcessingChain = ProcessingChain;

                ReevaluateState();

                Scanner.SetDentalArch(DentalArch);
                Viewer3D.ClearData();

                // Reset before the 2D-view check below decides whether loading is deferred again.
                Need2Import = false;

                // True when the tab shows only an articulated mesh after the articulation has
                // finished.
                bool isScanningWithComponentWaxUpMesh = MeshIsArticulated && ProjectModel.Articulation.IsFinished && IsShowingMeshFile();

                switch (MeasurementCategory.Type)
                {
                    case MeasurementDescription.MeasurementType.ECO_OBJECT_CATEGORY_VESTIBULAR:
                    case MeasurementDescription.MeasurementType.ECO_OBJECT_CATEGORY_ANTAGONIST:
                    case MeasurementDescription.MeasurementType.ECO_OBJECT_CATEGORY_VESTIBULAR_UPPER:
                    case MeasurementDescription.MeasurementType.ECO_OBJECT_CATEGORY_VESTIBULAR_LOWER:
                    case MeasurementDescription.MeasurementType.ECO_OBJECT_CATEGORY_VESTIBULAR_ZOOM:
                        Viewer3D.SetViewMode(Viewer3DControl.ViewModePreset.VIEW_MODE_PRESET_STL);
                        break;

                    default:
                        {
                            // A 16-element transform is built from this side's precise articulator
                            // transform and, when present, composed with the virtual articulator
                            // transform.
                            if (isScanningWithComponentWaxUpMesh && ProjectModel.Articulation.Mode != Articulation.ArticulationMode.articulationModeAllEmpty)
                            {
                                // the other side will be placed into view during import procedures
                                float[] trafo = new float[16];
                                if (MeasurementCategory.IsUpperJaw)
                                {
                                    ProjectModel.Articulation.UpperJawPreciseTrafoToArticulator.CopyTo(trafo, 0);
                                }
                                else
                                {
                                    ProjectModel.Articulation.LowerJawPreciseTrafoToArticulator.CopyTo(trafo, 0);
                                }

                                if (ProjectModel.Articulation.TrafoToVirtualArticulator != null)
                                {
                                    trafo = Data3D.TransformTrafo(ProjectModel.Articulation.TrafoToVirtualArticulator, trafo);
                                }

                                Viewer3D.setSystemTrafo(trafo);
                                if (MeasurementCategory.IsUpperJaw && !MeasurementCategory.IsUpperJawMaster)
                                {
                                    Viewer3D.SetViewMode(Viewer3DControl.ViewModePreset.VIEW_MODE_PRESET_ARTICULATED_UPPER_JAW);
                                }
                                else
                                {
                                    Viewer3D.SetViewMode(Viewer3DControl.ViewModePreset.VIEW_MODE_PRESET_ARTICULATED_LOWER_JAW);
                                }
                            }
                            else if (ProjectModel.Articulation.Mode == Articulation.ArticulationMode.articulationModeAllEmpty)
                            {
                                if (MeasurementCategory.IsUpperJaw && !MeasurementCategory.IsUpperJawMaster)
                                {
                                    Viewer3D.setSystemTrafo(ProjectModel.Articulation.UpperJawPreciseTrafoToArticulator);
                                    Viewer3D.SetViewMode(Viewer3DControl.ViewModePreset.VIEW_MODE_PRESET_ARTICULATED_UPPER_JAW);
                                }
                                else
                                {
                                    Viewer3D.setSystemTrafo(null);
                                    Viewer3D.SetViewMode(Viewer3DControl.ViewModePreset.VIEW_MODE_PRESET_ARTICULATED_LOWER_JAW);
                                }
                            }
                            else
                            {
                                Viewer3D.setSystemTrafo(null);
                                Viewer3D.SetViewMode(Viewer3DControl.ViewModePreset.VIEW_MODE_PRESET_ARTICULATED_LOWER_JAW);
                            }
                            break;
                        }
                }

                // The clip plane is set after the view mode and before StatusInfo is loaded.
                ActivateClipPlane(MainWindow.TabListVm.Measurements);

                // While the main window shows the 2D view, the viewer load is deferred until
                // SwitchTo3dView.
                if (MainWindow.@get().ViewIs2d) 
                {
                    Need2Import = true;
                }
                else
                {
                    Viewer3D.LoadStatusInfo4Work(StatusInfo);
                    if (ScanProcedure.UseScanProcedure(this))
                    {
                        ScanProcedure.SetActive(this);
                    }
                    Viewer3D.Enable();
                }
            }
            else
            {
                // The chain the scanner worked on while this tab was active is taken back, so
                // later meshing can reuse it.
                if (Scanner.ProcessingChain != null)
                {
                    ProcessingChain = Scanner.ProcessingChain;
                }

                Viewer3D.FinishSave();
                DeactivateClipPlane(MainWindow.TabListVm.Measurements);

                // A deferred import means the viewer never held this measurement's data, so the
                // current StatusInfo is kept.
                if (Need2Import)
                {
                    Need2Import = false; // viewer already has correct statusinfo
                }
                else
                {
                    StatusInfo = Viewer3D.StatusInfo;
                    // The viewer's StatusInfo is renamed to BaseFileName so later comparisons with
                    // the viewer's name recognise it.
                    StatusInfo.Name = BaseFileName;
                }

                Viewer3D.ClearData();
            }
        }



        /// <summary>
        /// Returns an empty list when the backup directory does not exist; the pattern is
        /// BaseFileName, a wildcard, then the scan extension.
        /// </summary>
        List<string> FindBackedUpPcmFiles()
        {
            String projectPath = ((TorneLin.ProjectModel)ProjectModel).ProjectDirectory.Path;
            String backupDir = projectPath + Path.DirectorySeparatorChar + "backup";
            string backupedPcmFilesSearchPattern = String.Format("{0}*{1}", BaseFileName, Data3D.ScanFileExtension);
            var fileList = new List<string>();
            if (Directory.Exists(backupDir))
            {
                fileList.AddRange(Directory.GetFiles(backupDir, backupedPcmFilesSearchPattern));
            }

            return fileList;
        }
        
        bool HasPcmFilesToBeMatched()
        {
            // Side effect: when the viewer holds this measurement, its StatusInfo replaces the
            // stored one.
            if (Viewer3D.StatusInfo.Name.Equals(BaseFileName))
            {
                StatusInfo = Viewer3D.StatusInfo;
            }

            List<FilePath> meshFiles = StatusInfo.GetMeshFiles();
            List<PcmFilePath> pcmFiles = StatusInfo.GetPCMs();

            // No patches means nothing to match; patches without any mesh always need matching.
            if(pcmFiles.Count == 0)
            {
                return false;
            }
            else if (meshFiles.Count == 0)
            {
                return true;
            }
            else
            {
                var pcmFileIt = pcmFiles.GetEnumerator();

                // Only the first mesh's write time is compared; null patch entries are skipped.
                FileInfo meshFileInfo = new FileInfo(meshFiles[0].Path);

                while (pcmFileIt.MoveNext())
                {
                    if (pcmFileIt.Current == null)
                    {
                        continue;
                    }

                    FileInfo item1 = new FileInfo(pcmFileIt.Current.Path);

                    // Last write times are compared: any patch written after the mesh was last
                    // written counts as needing matching.
                    if (item1.LastWriteTimeUtc > meshFileInfo.LastWriteTimeUtc)
                    {
                        return true;
                    }
                }
            }

            return false;
        }
        /// <summary>
        /// The result picks the chain built while scanning: true gives OutlineIndexMatch in
        /// IsMeasuring, false gives IntersectBsp.
        /// </summary>
        bool LoadMeasurementsInProcessingChainDuringScan()
        {
            // With vestibular-based articulation outside vestibular-scan mode, layered, main-jaw
            // and vestibular categories return false.
            if (ProjectModel.Articulation.BasedOnVestibularScan && ProjectModel.Articulation.Mode != Articulation.ArticulationMode.articulationModeVestibularScan)
            {
                if (MeasurementCategory.IsLayeredMeasurement(ScanInfo.ScanLayer) || MeasurementCategory.IsMainJaw || MeasurementCategory.IsVestibular)
                {
                    return false;
                }
            }
            else if (SO.ApplicationSettings.Properties.Settings.Default.EnableClipPlane)
            {
                // Otherwise, with the clip plane enabled, categories that clip or borrow a
                // reference plane return false.
                if (UsesClipPlaneClipping || MeasurementCategory.UsesClipPlaneOfReferenceMeasurement)
                {
                    return false;
                }
            }

            return true;
        }

        bool UsesClipPlaneClipping
        {
            get
            {
                // Clipping applies to every category except vestibular, additional vestibular,
                // toothless, hybrid, impression and full-denture main jaws; multi-case is excluded
                // only while cutting out the multi-die adapter is enabled.
                if (!(MeasurementCategory.IsVestibular || MeasurementCategory.IsAdditionalVestibular
                    || MeasurementCategory.IsToothless || MeasurementCategory.IsHybrid || (MeasurementCategory.IsMultiCase && SO.ApplicationSettings.Properties.Settings.Default.EnableCutOutMultiDieAdapter)
                    || MeasurementCategory.IsImpression || IsFullDentureMainJaw))
                {
                    return true;
                }
                return false;
            }
        }

        bool IsFullDentureMainJaw
        {
            get
            {
                // A main jaw whose arch contains a base or full-denture reconstruction.
                return MeasurementCategory.IsMainJaw && (DentalArch.ContainsReconstruction(ReconstructionType.RECO_BASE) || DentalArch.ContainsReconstruction(ReconstructionType.RECO_FULLDENTURE));
            }
        }
    }
}
