using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ActivityControlNative;
using AlneVik;
using AxSO_3DVCONTROLLib;
using BelvoVex;
using RaltaTor;
using SO_ScanPlanning;
using Tools;
using TorneLin.Articulation;

namespace ActivityControl
{
    /// <summary>
    /// The main 3D view of the scanner program: wraps the 3D viewer control, imports scans, rescans
    /// and meshes into it and tells its listeners when a rescan starts or the rescan mode is left.
    /// </summary>
    public class Viewer3DControl : UserControl
    {
        private readonly AxSO_3DVControl m_viewer = new AxSO_3DVControl();
        private readonly List<string> m_files = new List<string>();
        private readonly Dictionary<string, ToolStripButton> m_buttons = new Dictionary<string, ToolStripButton>();
        private bool m_rescanMode;
        private bool m_dataChanged;
        private bool m_clipPlaneEnabled;
        private ClipPlaneDef m_clipPlane;
        private ViewerMode m_viewerMode = ViewerMode.normal;
        private short m_drawMode;

        /// <summary>The name ending of a mesh copy moved into the articulator's space.</summary>
        public const string customTransformSuffix = "_custom_transform";

        public event EventHandler rescanStarted;
        public event Action rescanModeLeft;
        public event Action<string, int> rescanComplete;
        public event Action undoRescan;
        public event Action cuttingStarted;
        public event Action<object, ViewerCutMask[]> SaveCuttingRequested;

        /// <summary>
        /// The fixed view directions and presets the window's view buttons and the measurements
        /// ask for. The six direction buttons use the viewer's direction codes (front 0 ... bottom 5);
        /// Front, Top and Bottom are the older names of the same directions.
        /// </summary>
        public enum ViewModePreset
        {
            ViewPresetFront = 0,
            ViewPresetBack = 1,
            ViewPresetLeft = 2,
            ViewPresetRight = 3,
            ViewPresetTop = 4,
            ViewPresetBottom = 5,
            Front = ViewPresetFront,
            Top = ViewPresetTop,
            Bottom = ViewPresetBottom,
            Initial = 8,
            Occlusal,
            Root,
            GlobalMode,
            VIEW_MODE_PRESET_STL,
            VIEW_MODE_PRESET_ARTICULATED_UPPER_JAW,
            VIEW_MODE_PRESET_ARTICULATED_LOWER_JAW
        }

        public Viewer3DControl()
        {
            m_viewer.Dock = DockStyle.Fill;
            Controls.Add(m_viewer);
        }

        /// <summary>The wrapped viewer control.</summary>
        public AxSO_3DVControl Viewer => m_viewer;

        /// <summary>While set, imports from other threads are handed to the control's own thread.</summary>
        public bool UseInvokeRequired { get; set; }

        /// <summary>The viewer's colour value (0x00BBGGRR) of a colour.</summary>
        public static int GetPagodaColor(Color color)
        {
            return ColorTranslator.ToOle(color);
        }

        /// <summary>The last progress reported, in percent.</summary>
        public int CurrentProgressValue { get; private set; }

        /// <summary>
        /// Imports a scan (or, with isMesh, a mesh) into the view. Returns false when the viewer
        /// does not accept the file.
        /// </summary>
        public bool ImportScan(string fileName, int color, bool isMesh, bool centerView)
        {
            if (UseInvokeRequired && InvokeRequired)
                return (bool)Invoke(new Func<bool>(() => ImportScan(fileName, color, isMesh, centerView)));
            int before = m_viewer.GetNumObjects();
            if (isMesh)
            {
                m_viewer.ImportMesh(fileName);
                if (m_viewer.GetNumObjects() > before)
                    m_viewer.SetObjectColor((short)before, color);
            }
            else
            {
                m_viewer.ImportScan(fileName, color);
            }
            if (m_viewer.GetNumObjects() == before)
                return false;
            m_files.Add(fileName);
            StatusInfo.AddToObjectList(fileName, color);
            if (centerView)
                m_viewer.CenterView();
            m_viewer.PerformRefresh();
            return true;
        }

        /// <summary>
        /// Imports a scan's point cloud (or a rescan) into the view; the rescan mode stays as it is
        /// (every scan is imported here).
        /// </summary>
        public bool ImportRescan(string fileName, int color, bool centerView, int rescanGroup)
        {
            return ImportScan(fileName, color, false, centerView);
        }

        /// <summary>
        /// Switches the rescan mode; entering it raises rescanStarted, leaving it rescanModeLeft.
        /// </summary>
        public void SetRescanMode(bool on)
        {
            if (on == m_rescanMode)
                return;
            m_rescanMode = on;
            if (on)
                rescanStarted?.Invoke(this, EventArgs.Empty);
            else
                rescanModeLeft?.Invoke();
        }

        public void OnProgress(int percent)
        {
            CurrentProgressValue = percent;
        }

        public void SetAllMeasurementsVisibility(bool visible)
        {
            for (short i = 0; i < m_viewer.GetNumObjects(); i++)
                m_viewer.SetObjectVisibility(i, (short)(visible ? 1 : 0));
            m_viewer.PerformRefresh();
        }

        /// <summary>Removes a file from the view and deletes it from disk.</summary>
        public void RemoveAndDelete(string fileName)
        {
            RemoveFile(fileName);
            if (File.Exists(fileName))
                File.Delete(fileName);
            m_viewer.PerformRefresh();
        }

        /// <summary>Ends the interaction in progress; true when the view may close.</summary>
        public bool FinishSave()
        {
            m_viewer.FinishInteraction();
            return true;
        }

        public void ClearData()
        {
            m_viewer.ClearData();
            m_files.Clear();
            // A new status: the one handed out (a measurement takes it when its tab is left, or
            // has it loaded again) keeps its files. It is no measurement's until one is loaded (a
            // measurement takes over the view's status by its name).
            StatusInfo = new StatusInfoType("");
        }

        public void GetViewParams(out float wx1, out float wx2, out float wx3, out float wy1, out float wy2, out float wy3,
            out float cx, out float cy, out float cz, out float zoom)
        {
            wx1 = wx2 = wx3 = wy1 = wy2 = wy3 = cx = cy = cz = zoom = 0;
            m_viewer.GetViewParams(ref wx1, ref wx2, ref wx3, ref wy1, ref wy2, ref wy3, ref cx, ref cy, ref cz, ref zoom);
        }

        /// <summary>Hides the own viewer while another control takes the view's place.</summary>
        public void HideViewer()
        {
            m_viewer.Hide();
        }

        public void ShowViewer()
        {
            m_viewer.Show();
            m_viewer.PerformRefresh();
        }

        /// <summary>The files shown, under the name of the measurement they belong to.</summary>
        public StatusInfoType StatusInfo { get; private set; } = new StatusInfoType("");

        /// <summary>The articulation whose jaws the view shows in the articulator.</summary>
        public Articulation Articulation { get; set; }

        public bool m_bCuttingButtonsDisabled;
        public bool CuttingButtonsDisabled
        {
            get { return m_bCuttingButtonsDisabled; }
            set { m_bCuttingButtonsDisabled = value; UpdateButtons(); }
        }

        public bool UndoRescanConnected { get; set; }

        /// <summary>True while the view shows its own viewer (not a registration view in its place).</summary>
        public bool HasControl => m_viewer.Visible && Controls.Contains(m_viewer);

        public bool IsAllMeasurementsVisible => m_viewer.Objects.All(o => o.Visible);

        public bool ImportScan(string fileName, int color, bool centerView)
        {
            return ImportScan(fileName, color, Files.IsMeshFilename(fileName), centerView);
        }

        public bool ImportMesh(string fileName, int color)
        {
            return ImportScan(fileName, color, true, false);
        }

        public void LoadMeshFile(string fileName)
        {
            ImportScan(fileName, GetPagodaColor(Color.White), true, true);
        }

        /// <summary>Shows the upper and lower jaw meshes in the jaw colours of the settings.</summary>
        public void ImportJawsUsingCustomColors(string upperJawMeshFileName, string lowerJawMeshFileName)
        {
            ImportScan(upperJawMeshFileName, GetPagodaColor(Color.Wheat), true, false);
            ImportScan(lowerJawMeshFileName, GetPagodaColor(Color.LightBlue), true, true);
        }

        /// <summary>Shows the files of a measurement instead of the ones shown.</summary>
        public void LoadStatusInfo4Work(StatusInfoType statusInfo)
        {
            ClearData();
            StatusInfo.Name = statusInfo.Name;
            foreach (ListType obj in statusInfo.Objects.ToList())
            {
                if (File.Exists(obj.Filename))
                    ImportScan(obj.Filename, obj.iColor, false);
            }
            m_viewer.CenterView();
        }

        public void RemoveAllMeasurements()
        {
            m_viewer.ClearData();
            m_files.Clear();
            // the view goes on with the active measurement: the status it shares is emptied, not replaced
            StatusInfo.Objects.Clear();
            m_viewer.PerformRefresh();
        }

        /// <summary>Removes a file from the view; the file stays on disk.</summary>
        public void RemoveFile(string fileName)
        {
            int index = m_files.IndexOf(fileName);
            if (index >= 0)
            {
                m_viewer.DeleteObject((short)index);
                m_files.RemoveAt(index);
            }
            int statusIndex = StatusInfo.IndexOf(fileName);
            if (statusIndex >= 0)
                StatusInfo.Objects.RemoveAt(statusIndex);
        }

        /// <summary>Removes and deletes the point clouds of a rescan group (their names hold the group's id).</summary>
        public void DeleteAndRemovePcmFiles(string groupId)
        {
            foreach (PcmFilePath pcm in StatusInfo.GetPCMs().Where(p => p.Path.Contains(groupId)))
                RemoveAndDelete(pcm.Path);
        }

        public void SetVisibilityOfPcmFiles(Func<string, bool> select, bool visible)
        {
            for (int i = 0; i < m_files.Count; i++)
            {
                if (Files.IsPCMFilename(m_files[i]) && select(m_files[i]))
                    m_viewer.SetObjectVisibility((short)i, (short)(visible ? 1 : 0));
            }
            m_viewer.PerformRefresh();
        }

        /// <summary>
        /// Places a file shown by the trafo, in micrometres as a PCM's, the registration's and the
        /// articulation's trafos are; the view shows millimetres.
        /// </summary>
        public void SetMeasurementTrafo(string fileName, float[] trafo)
        {
            int index = m_files.IndexOf(fileName);
            if (index < 0)
                return;
            m_viewer.SetTrafoOfScan((short)index, trafo[0], trafo[1], trafo[2], 0.001f * trafo[3], trafo[4], trafo[5], trafo[6], 0.001f * trafo[7],
                trafo[8], trafo[9], trafo[10], 0.001f * trafo[11], trafo[12], trafo[13], trafo[14], trafo[15]);
        }

        /// <summary>Moves every object shown by the trafo (null: back to the identity).</summary>
        public void setSystemTrafo(float[] trafo)
        {
            float[] t = trafo ?? new float[] { 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1 };
            foreach (string fileName in m_files)
                SetMeasurementTrafo(fileName, t);
            m_viewer.PerformRefresh();
        }

        public bool IsShowingMeshFile()
        {
            return m_files.Any(Files.IsMeshFilename);
        }

        public bool IsShowingNothing()
        {
            return m_files.Count == 0;
        }

        public bool IsDataChanged()
        {
            return m_dataChanged;
        }

        public void setStatusChanged(bool changed)
        {
            m_dataChanged = changed;
        }

        public void ResetHasUnsavedChangesMarkers()
        {
            m_dataChanged = false;
        }

        /// <summary>Ends the interaction in progress; the viewer has written its changes to the files.</summary>
        public void SaveVisualChangesToFiles()
        {
            m_viewer.FinishInteraction();
            m_dataChanged = false;
        }

        public ViewerCutMask[] GetCutMasks()
        {
            int count = 0;
            object masks = null;
            if (!m_viewer.GetCutMasks(ref count, ref masks) || count == 0)
                return new ViewerCutMask[0];
            return (ViewerCutMask[])masks;
        }

        /// <summary>
        /// Starts a cut in the viewer (its segmentation mode: 0 cuts outside the drawn outline, 1 inside
        /// it, 2 the front-facing surface inside it) and tells the listeners that cutting started.
        /// </summary>
        public void StartCutting(short mode)
        {
            m_viewer.StartSegmentation(mode);
            cuttingStarted?.Invoke();
        }

        /// <summary>Takes back the viewer's last cut.</summary>
        public void UndoCutting()
        {
            m_viewer.PerformUndo();
            m_viewer.PerformRefresh();
        }

        public void ClearCutMasks()
        {
            m_viewer.ClearCutMasks();
        }

        public void ClearCutUndoStack()
        {
            ClearCutMasks();
        }

        public void CenterView()
        {
            m_viewer.CenterView();
        }

        public void PerformRefresh()
        {
            m_viewer.PerformRefresh();
        }

        public void SetViewMode(ViewModePreset preset)
        {
            m_viewer.SetViewMode((short)preset);
        }

        public void SetRotationMode(short mode)
        {
            m_viewer.SetRotationMode(mode);
        }

        public void SetDrawMode(short mode)
        {
            m_drawMode = mode;
            m_viewer.DrawMode = mode;
            m_viewer.PerformRefresh();
        }

        public short GetDrawMode()
        {
            return m_drawMode;
        }

        public float GetConfidenceFilter()
        {
            return (float)SystemSettings.Instance.Viewer3DConfidenceFilter;
        }

        public void SetViewerMode(ViewerMode mode)
        {
            m_viewerMode = mode;
            UpdateButtons();
        }

        public ViewerMode GetViewerMode()
        {
            return m_viewerMode;
        }

        public void Set2DScan(bool on)
        {
            SetViewerMode(on ? ViewerMode.TwoD : ViewerMode.normal);
        }

        public void SetViewParams(Space3D right, Space3D up, Space3D viewPoint, float zoom, bool freezeBoundingBox)
        {
            m_viewer.SetViewParams(right.X, right.Y, right.Z, up.X, up.Y, up.Z, viewPoint.X, viewPoint.Y, viewPoint.Z, zoom,
                (short)(freezeBoundingBox ? 1 : 0));
        }

        public void Set3DViewerColors(Color topLeft, Color topRight, Color bottomLeft, Color bottomRight, Color clipPlane, Color clipPlaneHandle, Color clipPlaneOutline)
        {
            m_viewer.SetBackgroundColorsFourCorners(GetPagodaColor(topLeft), GetPagodaColor(topRight), GetPagodaColor(bottomLeft), GetPagodaColor(bottomRight));
        }

        #region clip plane
        public bool clipPlaneEnabled()
        {
            return m_clipPlaneEnabled;
        }

        public void enableClipPlane(bool visible)
        {
            m_clipPlaneEnabled = true;
            m_viewer.SetClipPlaneEnabled(visible ? 1 : 0);
        }

        public void disableClipPlane()
        {
            m_clipPlaneEnabled = false;
            m_viewer.SetClipPlaneEnabled(0);
        }

        /// <summary>Shows the clip plane where it cuts the data shown.</summary>
        public void displayClipPlanePartCloseToData()
        {
            m_viewer.SetClipPlaneEnabled(m_clipPlaneEnabled ? 1 : 0);
        }

        public ClipPlaneDef getClipPlane()
        {
            return m_clipPlane;
        }

        public void setClipPlane(ClipPlaneDef clipPlane)
        {
            m_clipPlane = clipPlane;
        }
        #endregion

        #region buttons
        /// <summary>The view's button of a name, for the window's buttons to follow.</summary>
        public ToolStripItem Get3DViewerButton(string name)
        {
            if (!m_buttons.TryGetValue(name, out ToolStripButton button))
            {
                button = new ToolStripButton(name) { Name = name };
                m_buttons.Add(name, button);
                UpdateButtons();
            }
            return button;
        }

        public void DisableButtons(bool disable)
        {
            foreach (ToolStripButton button in m_buttons.Values)
                button.Enabled = !disable;
        }

        public void enableAll()
        {
            m_viewer.Enabled = true;
            UpdateButtons();
        }

        public void Enable()
        {
            enableAll();
        }

        public void disableAll()
        {
            m_viewer.Enabled = false;
            DisableButtons(true);
        }

        public void enable3DView(bool enable)
        {
            m_viewer.Enabled = enable;
        }

        public void enableCuttingMenu(bool enable)
        {
            m_bCuttingButtonsDisabled = !enable;
            UpdateButtons();
        }

        public void SetDeleteMeshButtonEnabled(bool enable)
        {
            if (m_buttons.TryGetValue("DeleteMesh", out ToolStripButton button))
                button.Enabled = enable;
        }

        /// <summary>Enables the cutting buttons unless cutting is disabled or no data is shown.</summary>
        public void UpdateButtons()
        {
            foreach (ToolStripButton button in m_buttons.Values)
                button.Enabled = m_viewer.Enabled && !m_bCuttingButtonsDisabled && m_files.Count > 0;
        }

        public void UpdateSaveToChangeSettings()
        {
            UpdateButtons();
        }
        #endregion

        #region rescan
        private int m_rescanGroup;

        /// <summary>
        /// Rescans through the scanner in the rescan mode, on a thread of its own: tells the listeners
        /// that a rescan started (rescanStarted), then hands on each file rescanned, all as one rescan
        /// group (rescanComplete).
        /// </summary>
        public void StartRescan(ScanInfo scanInfo, string baseFileName, bool doReference, float[] spinAngleOffsets, ToothPresentationGroup group)
        {
            m_rescanMode = true;
            rescanStarted?.Invoke(this, EventArgs.Empty);
            int rescanGroup = ++m_rescanGroup;
            Tools.Threading.CreateNamedThread("RescanThread", () =>
            {
                foreach (string file in Scanner.Instance.PerformRescan(scanInfo, baseFileName, doReference, spinAngleOffsets, group, rescanGroup))
                    rescanComplete?.Invoke(file, rescanGroup);
            }).Start();
        }

        public void ToggleRescanMode()
        {
            SetRescanMode(!m_rescanMode);
        }

        public void SetRescanModeAndToggleButtonIfNecessary(bool on)
        {
            SetRescanMode(on);
            if (m_buttons.TryGetValue("Rescan", out ToolStripButton button))
                button.Checked = on;
        }
        #endregion

        /// <summary>
        /// Writes the copy of a jaw's mesh moved into the articulator's space
        /// (name + customTransformSuffix + ".ply") when the mesh is one of the articulation's jaws,
        /// its trafo is known and (with a timestamp) it was worked out from the same scan data.
        /// </summary>
        public static void PostProcessingMakeCopyForArticulation(Articulation articulation, string meshFileName, long latestPcmTimestamp = 0)
        {
            if (articulation == null || string.IsNullOrEmpty(meshFileName) || !File.Exists(meshFileName))
                return;
            float[] trafo;
            long jawTimestamp;
            if (meshFileName == articulation.UpperJawMeshFileName)
            {
                trafo = articulation.UpperJawPreciseTrafoToArticulator;
                jawTimestamp = articulation.UpperJawTimestamp;
            }
            else if (meshFileName == articulation.LowerJawMeshFileName)
            {
                trafo = articulation.LowerJawPreciseTrafoToArticulator;
                jawTimestamp = articulation.LowerJawTimeStamp;
            }
            else
                return;
            if (trafo == null || (latestPcmTimestamp > 0 && latestPcmTimestamp != jawTimestamp))
                return;
            PlyMeshFile mesh = new PlyMeshFile(new FilePath(meshFileName));
            mesh.transform(new SimpleTrafo(trafo));
            mesh.save(new FilePath(Path.Combine(Path.GetDirectoryName(meshFileName) ?? "",
                Path.GetFileNameWithoutExtension(meshFileName) + customTransformSuffix + ".ply")));
        }
    }
}
