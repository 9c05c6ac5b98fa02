using System;
using System.Windows.Forms;
using ActivityControl;
using AxSO_3DVCONTROLLib;
using MultiViewRegistration;
using SO.Logging;

namespace Multi3DViewerRegistrationAdapter
{
    /// <summary>
    ///     Provides a set of on demand instantiated device view controls.
    /// </summary>
    public sealed class Multi3DViewerControlProvider : ViewControlProvider
    {
        /// <summary>
        ///     Defines a notify event.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        public delegate void NotifyEvent(ViewControlProvider sender);

        /// <summary>
        ///     Defines a 3d viewer mode.
        /// </summary>
        public enum RenderMode : ushort
        {
            /// <summary>
            /// Each value is cast to short and assigned to DrawMode, so the numbers must match the
            /// viewer control's draw modes.
            /// </summary>
            Points = 0,
            Triangle = 1,
            Flat = 2,
            Gouraud = 3
        } ;

        /// <summary>
        ///     Defines a 3d viewer rotation mode.
        /// </summary>
        public enum RotationMode : ushort
        {
            /// <summary>
            /// Each value is cast to short for SetRotationMode, so the numbering must match what
            /// the viewer expects.
            /// </summary>
            X = 0,
            Y = 1,
            Z = 2,
            All = 3
        } ;

        /// <summary>
        ///     Defines a 3d viewer view direction.
        /// </summary>
        public enum ViewDirection : ushort
        {
            Front = 0,
            Back = 1,
            Left = 2,
            Right = 3,
            Top = 4,
            Bottom = 5,
            /// <summary>
            /// Cast to short and passed to SetViewMode. Value 6 is not defined here, so BottomZ180
            /// sends 7.
            /// </summary>
            BottomZ180 = 7
        } ;

        private readonly SO.Logging.Logger log = SO.Logging.Logger.GetLogger("MVR.Adapter");
        
        
        /// <summary>
        /// Remembers the last settings so that a control created later by PrepareViewControls
        /// receives them. It stays null until the first ApplyViewerCustomization call.
        /// </summary>
        private ViewerCustomizationData m_lastViewerCustomization = null;
        private readonly Viewer3DControl m_parent;
        private UserControl m_viewerControl;
        /// <summary>
        /// Decides which concrete control type m_viewerControl holds, for example 2 means
        /// Double3DViewerControl. It is 0 until PrepareViewControls runs.
        /// </summary>
        private int m_viewerCount = 0;
        /// <summary>
        /// Holds one acquisition count per viewer. It is null until PrepareViewControls, and the
        /// Change methods treat null as "no viewers yet".
        /// </summary>
        private int[] m_refCounts;

        private const int MAX_VIEWER_COUNT = 3;

        /// <summary>
        ///     Initializes an instance of MultiViewControlProvider.
        /// </summary>
        /// <param name="parent">Parent view control of the 3D viewers.</param>
        public Multi3DViewerControlProvider(Viewer3DControl parent)
        {
            log.Trace("ControlProvider construction");
            this.m_parent = parent;
            this.m_viewerControl = null;
            this.m_refCounts = null;
            this.m_viewerCount = 0;
        }

        public void ApplyViewerCustomization(ViewerCustomizationData viewerCustomization)
        {
            // Invoke blocks until the call has run on the thread that owns the parent, where the
            // ActiveX viewers must be touched.
            if (m_parent.InvokeRequired)
            {
                m_parent.Invoke(new Action<ViewerCustomizationData>(ApplyViewerCustomization), viewerCustomization);
                return;
            }
            // Stored before the null check, so the settings are kept even when no control exists
            // yet.
            m_lastViewerCustomization = viewerCustomization;
            if (m_viewerControl == null)
            {
                return;
            }
            (m_viewerControl as I3DViewerControl).ApplyViewerCustomization(viewerCustomization);
        }

        #region ViewControlProvider implementation.

        
        /// <summary>
        ///     Is called to tell the provider the number of required views.
        /// </summary>
        /// <param name="count">Number of required view controls.</param>
        public override void PrepareViewControls(int count)
        {
            log.Trace("Prepare view controls [{0}]", count);
            if (m_parent.InvokeRequired)
            {
                m_parent.Invoke(new Action<int>(PrepareViewControls), count);
                return;
            }
            // Only counts 1, 2 and 3 create a control.
            switch (count)
            {
                case 1:
                    m_viewerControl = new Single3DViewerControl();
                    break;
                case 2:
                    var double3DViewerControl = new Double3DViewerControl();
                    // The second panel starts collapsed, so only the primary view shows until
                    // ShowPrimaryViewOnly is set to false.
                    double3DViewerControl.SplitContainer.Panel2Collapsed = true;
                    m_viewerControl = double3DViewerControl;
                    break;
                case 3:
                    var triple3DViewerControl = new Triple3DViewerControl();
                    triple3DViewerControl.SplitContainerMain.Panel2Collapsed = true;
                    m_viewerControl = triple3DViewerControl;
                    break;
            }
            // The stored settings are applied to the new control before it is added to the parent.
            if (m_lastViewerCustomization != null)
            {
                ApplyViewerCustomization(m_lastViewerCustomization);
            }
            m_parent.Controls.Add(m_viewerControl);
            m_viewerControl.Dock = DockStyle.Fill;
            m_viewerCount = count;
            // Each prepare starts with fresh counts, and any counts from an earlier prepare are
            // discarded.
            m_refCounts = new int[count];
            for (var i = 0; i < m_refCounts.Length; i++)
            {
                m_refCounts[i] = 0;
            }

            // Adopt the 3d viewer field of view.
            m_parent.GetViewParams(out var wx1, out var wx2, out var wx3, out var wy1, out var wy2, out var wy3,
                out var cx, out var cy, out var cz, out var zoom);
            
            // This must run after m_refCounts is allocated, because ChangeFieldOfView does nothing
            // while it is null. It gives the new viewers the parent's current camera.
            ChangeFieldOfView(wx1, wx2, wx3, wy1, wy2, wy3, cx, cy, cz, zoom);
        }

        /// <summary>
        ///     Acquires a 3D viewer for displaying data.
        /// </summary>
        /// <param name="index">View index.</param>
        /// <returns>Returns a 3D viewer instance.</returns>
        public override AxSO_3DVControl AcquireViewControl(int index)
        {
            log.Trace("Acquire view control");
            if (m_parent.InvokeRequired)
            {
                return ((AxSO_3DVControl)m_parent.Invoke(new Func<int, AxSO_3DVControl>(AcquireViewControl), index));
            }
            // The index must be below the count given to PrepareViewControls, otherwise
            // m_refCounts[index] fails.
            var viewer = selectViewer(index);
            viewer.SetAllowEmptyObjects(true);
            // The same index may be acquired several times, and each acquisition needs a matching
            // ReleaseViewControl.
            m_refCounts[index]++;

            // The parent's own viewer stays hidden while provider viewers are in use. ShowViewer
            // restores it once every count is back to zero.
            m_parent.HideViewer();

            return viewer;
        }

        /// <summary>
        ///     Releases a given view control.
        /// </summary>
        /// <param name="index">Index of the view control.</param>
        public override void ReleaseViewControl(int index)
        {
            log.Trace("Release view control [{0}]", index);
            if (m_parent.InvokeRequired)
            {
                m_parent.Invoke(new Action<int>(ReleaseViewControl), index);
                return;
            }
            // Each call pairs with an earlier AcquireViewControl for the same index.
            m_refCounts[index]--;

            // Data is cleared only when the last holder of this index releases it. The refresh
            // redraws the now-empty view.
            if (m_refCounts[index] == 0)
            {
                selectViewer(index).ClearData();
                selectViewer(index).PerformRefresh();
            }

            // The control is removed only when every count is zero. For example, counts {0, 1}
            // keep it in place.
            var releaseFinished = true;
            foreach (var refCount in m_refCounts)
            {
                if (refCount != 0)
                {
                    releaseFinished = false;
                }
            }

            if (releaseFinished)
            {
                // The control is removed from the parent, but m_viewerControl and m_viewerCount
                // keep their values.
                m_parent.Controls.Remove(m_viewerControl);
                m_parent.ShowViewer();
            }
        }

        /// <summary>
        ///     Sets or gets a flag that if true shows only the primary view and makes all other view invisible.
        /// </summary>
        public override bool ShowPrimaryViewOnly
        {
            get
            {
                log.Trace("Show primary view only (get)");
                if (m_parent.InvokeRequired)
                {
                    return (bool)(m_parent.Invoke(new Func<bool>(() => { return ShowPrimaryViewOnly; } )));
                }
                // With one viewer there is no second panel, so the result is true. Before
                // PrepareViewControls the count is 0, so it returns false.
                switch (m_viewerCount)
                {
                    case 1:
                        return true;
                    case 2:
                        return (m_viewerControl as Double3DViewerControl).SplitContainer.Panel2Collapsed;
                    case 3:
                        return (m_viewerControl as Triple3DViewerControl).SplitContainerMain.Panel2Collapsed;
                }
                return false;
            }
            set
            {
                log.Trace("Show primary view only [{0}]", value);
                if (m_parent.InvokeRequired)
                {
                    m_parent.Invoke(new Action<bool>(b => ShowPrimaryViewOnly = b), value);
                    return;
                }

                // The viewers are created hidden, so every set shows all of them. Only the
                // collapse state depends on the value.
                switch (m_viewerCount)
                {
                    case 1:
                        (m_viewerControl as Single3DViewerControl).getViewer().Show();
                        break;
                    case 2:
                        var double3DViewerControl = (m_viewerControl as Double3DViewerControl);
                        // Layout is suspended so that showing the viewers and collapsing the panel
                        // happen in one layout pass.
                        double3DViewerControl.SplitContainer.SuspendLayout();
                        double3DViewerControl.getLowerViewer().Show();
                        double3DViewerControl.getUpperViewer().Show();
                        double3DViewerControl.SplitContainer.Panel2Collapsed = value;
                        double3DViewerControl.SplitContainer.Dock = DockStyle.Fill;
                        double3DViewerControl.SplitContainer.ResumeLayout();
                        break;
                    case 3:
                        var triple3DViewerControl = (m_viewerControl as Triple3DViewerControl);
                        triple3DViewerControl.SplitContainerMain.SuspendLayout();
                        triple3DViewerControl.getMainViewer().Show();
                        triple3DViewerControl.getSecondViewer().Show();
                        triple3DViewerControl.getThirdViewer().Show();
                        triple3DViewerControl.SplitContainerMain.Panel2Collapsed = value;
                        triple3DViewerControl.SplitContainerMain.ResumeLayout();
                        break;
                }

                // Expanding the secondary views asks the host for more room. A single viewer never
                // raises this.
                if (!value && m_viewerCount > 1)
                {
                    NeedLargerWorkspace?.Invoke(this);
                }
            }
        }

        /// <summary>
        ///     Gets the actual number of devices.
        /// </summary>
        public override int Count
        {
            get
            {
                if (m_parent.InvokeRequired)
                {
                    return (int)(m_parent.Invoke(new Func<int>(() => { return Count; } )));
                }
                return m_viewerCount;
            }
        }

        /// <summary>
        ///     Returns a specific viewer.
        /// </summary>
        /// <param name="index">Index of the viewer.</param>
        /// <returns>Returns the 3D viewer.</returns>
        public override AxSO_3DVControl this[int index] => GetViewControl(index);

        public AxSO_3DVControl GetViewControl(int index)
        {
            log.Trace("get viewer control [{0}]", index);
            if (m_parent.InvokeRequired)
            {
                return (AxSO_3DVControl)m_parent.Invoke(new Func<int, AxSO_3DVControl>(GetViewControl), index);
            }
            // Returns null for a viewer that exists but is not currently acquired.
            if (m_refCounts[index] > 0)
            {
                return (selectViewer(index));
            }
            return null;
        }

        #endregion

        #region Public procedures

        /// <summary>
        ///     Gets the MVR control itself.
        /// </summary>
        public UserControl MultiViewControl 
        {
            get {
                if (m_parent.InvokeRequired)
                {
                    return (UserControl)(m_parent.Invoke(new Func<UserControl>(() => { return MultiViewControl; } )));
                }
                return m_viewerControl;
            }
        }

        /// <summary>
        ///     Event fires if the MVR control needs more space.
        /// </summary>
        public event NotifyEvent NeedLargerWorkspace;

        /// <summary>
        ///     Changes the direction the object is looked at in all already available 3D viewers.
        /// </summary>
        /// <param name="viewDirection">View direction.</param>
        public void ChangeViewDirection(ViewDirection viewDirection)
        {
            log.Trace("change view direction");
            if (m_parent.InvokeRequired)
            {
                m_parent.Invoke(new Action<ViewDirection>(ChangeViewDirection), viewDirection);
                return;
            }
            // This loops over all viewers, acquired or not.
            if (m_refCounts != null)
            {
                for (var i = 0; i < m_refCounts.Length; i++)
                {
                    selectViewer(i).SetViewMode((short)viewDirection);
                }
            }
        }

        /// <summary>
        ///     Changes the rotation mode of the 3D viewers (eg. allow only x or y rotation).
        /// </summary>
        /// <param name="viewRotation">Rotation mode.</param>
        public void ChangeRotationMode(RotationMode viewRotation)
        {
            if (m_parent.InvokeRequired)
            {
                m_parent.Invoke(new Action<RotationMode>(ChangeRotationMode), viewRotation);
                return;
            }
            if (m_refCounts != null)
            {
                for (var i = 0; i < m_refCounts.Length; i++)
                {
                    selectViewer(i).SetRotationMode((short)viewRotation);
                }
            }
        }

        /// <summary>
        ///     Changes the render mode (point, wire, shaded mode).
        /// </summary>
        /// <param name="renderMode">Render mode.</param>
        public void ChangeRenderMode(RenderMode renderMode)
        {
            if (m_parent.InvokeRequired)
            {
                m_parent.Invoke(new Action<RenderMode>(ChangeRenderMode), renderMode);
                return;
            }
            if (m_refCounts != null)
            {
                for (var i = 0; i < m_refCounts.Length; i++)
                {
                    selectViewer(i).DrawMode = (short)renderMode;
                }
            }
        }

        /// <summary>
        ///     Changes the field of view of all available view controls.
        /// </summary>
        /// <param name="wx1">View param.</param>
        /// <param name="wx2">View param.</param>
        /// <param name="wx3">View param.</param>
        /// <param name="wy1">View param.</param>
        /// <param name="wy2">View param.</param>
        /// <param name="wy3">View param.</param>
        /// <param name="cx">Center position.</param>
        /// <param name="cy">Center position.</param>
        /// <param name="cz">Center position.</param>
        /// <param name="zoom">zoom factor in %.</param>
        public void ChangeFieldOfView(float wx1, float wx2, float wx3, float wy1, float wy2, float wy3, float cx,
            float cy, float cz, float zoom)
        {
            log.Trace("change field of view");
            if (m_parent.InvokeRequired)
            {
                m_parent.Invoke(new Action(() => ChangeFieldOfView(wx1, wx2, wx3, wy1, wy2, wy3, cx, cy, cz, zoom)));
                return;
            }
            if (m_refCounts != null)
            {
                for (var i = 0; i < m_refCounts.Length; i++)
                {
                    // The zoom is given in percent and scaled by 1000 for the viewer, for example
                    // 100 becomes 100000.
                    selectViewer(i).SetViewParams(wx1, wx2, wx3, wy1, wy2, wy3, cx, cy, cz,
                        zoom * 1000.0f, 1);
                }
            }
        }

        #endregion

        #region Private Helpers

        /// <summary>
        ///     Selects viewer for scene based on the index.
        /// </summary>
        /// <param name="index"></param>
        /// <returns>Returns the 3D viewer.</returns>
        private AxSO_3DVControl selectViewer(int index)
        {
            log.Trace("select viewer [{0}]", index);
            // Callers may run off the owning thread, so the lookup marshals itself.
            if (m_parent.InvokeRequired)
            {
                return (AxSO_3DVControl)(m_parent.Invoke(new Func<int, AxSO_3DVControl>(selectViewer), index));
            }
            // With two viewers, any index other than 0 returns the lower viewer. With three, an
            // index outside 0 to 2 returns null, and before PrepareViewControls the result is also
            // null.
            switch (m_viewerCount)
            {
                case 1:
                    return (m_viewerControl as Single3DViewerControl).getViewer();
                case 2:
                    var double3DViewerControl = (m_viewerControl as Double3DViewerControl);
                    return index == 0 ? double3DViewerControl.getUpperViewer() : double3DViewerControl.getLowerViewer();
                case 3:
                    var trile3DViewControl = (m_viewerControl as Triple3DViewerControl);
                    switch (index)
                    {
                        case 0:
                            return trile3DViewControl.getMainViewer();
                        case 1:
                            return trile3DViewControl.getSecondViewer();
                        case 2:
                            return trile3DViewControl.getThirdViewer();
                    }
                    break;
            }
            return null;
        }

        #endregion
    }
}
