using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using AxSO_3DVCONTROLLib;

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
        private bool m_rescanMode;

        public event EventHandler rescanStarted;
        public event Action rescanModeLeft;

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
        public int GetPagodaColor(Color color)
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
            if (centerView)
                m_viewer.CenterView();
            m_viewer.PerformRefresh();
            return true;
        }

        /// <summary>
        /// Imports a rescan into the view; the first rescan switches the view into rescan mode.
        /// </summary>
        public bool ImportRescan(string fileName, int color, bool centerView, int rescanGroup)
        {
            if (!m_rescanMode)
                SetRescanMode(true);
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
            int index = m_files.IndexOf(fileName);
            if (index >= 0)
            {
                m_viewer.DeleteObject((short)index);
                m_files.RemoveAt(index);
            }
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
    }
}
