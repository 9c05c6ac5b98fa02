/*
 * Wraps an IData3D so it can be shown in a Viewer3DControl, using a random placeholder file path
 * as the key under which its ViewerMesh is added, transformed and removed. The constructor builds
 * the mesh and subscribes to the data's transform and geometry events. A transform change only
 * pushes the new matrix to the viewer. A geometry change switches to a new path, adds a rebuilt
 * mesh and then removes the old entry. Subclasses do the actual insertion in AddToViewerCore, and
 * Dispose unhooks both events and disposes the mesh.
 */
using ActivityControl;
using ActivityControlNative;
using SO_Data3D;
using RaltaTor;
using System;
using System.IO;
using System.Threading;

namespace SO.ScanWorkflow.Displayable
{
    /// <summary>
    /// Base class for IData3D wrappers that add an IData3D to an ActivityControl.Viewer3DControl
    /// using a dummy file path as a backing.
    /// </summary>
    public abstract class DummyFileBackedViewerMesh
        : DisplayableGeometry, IDisposable
    {
        private readonly string m_dummyFileExtension;
        private readonly string m_debugName;
        private readonly IData3D m_data;
        private ViewerMesh m_viewerMesh;
        private bool m_disposed;
        private string m_dummyFilepath;

        ~DummyFileBackedViewerMesh()
        {
            Dispose(false);
        }

        protected DummyFileBackedViewerMesh(
            IData3D data,
            string debugName,
            string dummyFileExtension)
        {
            // Leading dots are stripped because the path builder adds its own, so ".ext" and "ext"
            // both end as "name_random.ext".
            m_dummyFileExtension = dummyFileExtension.TrimStart('.');
            m_debugName = debugName;
            m_dummyFilepath = GenerateRadomFilepathForViewer(debugName, m_dummyFileExtension);

            m_data = data;
            // The mesh is built up front, and AddToViewer rebuilds it only after it has been set
            // to null.
            m_viewerMesh = m_data.createViewerMesh();

            m_data.TrafoChanged += ChangeViewerObjectTrafo;
            m_data.GeometryChanged += RecreateViewerObjectFromData;
        }

        public sealed override int ApplyVisualCuttingToData(
            ViewerCutMask[] cutMasks,
            ClipPlaneDef clipPlane,
            bool reloadIntoViewer)
        {
            if (!reloadIntoViewer)
            {
                m_data.GeometryChanged -= RecreateViewerObjectFromData; //otherwise generate new file & remove old OnDataChanged will be executed
            }
            var ret = m_data.CutData(cutMasks, clipPlane);
            if (!reloadIntoViewer)
            {
                m_data.GeometryChanged += RecreateViewerObjectFromData;
                // A positive result clears the cached mesh so that the next AddToViewer rebuilds
                // it from the cut data instead of reusing the mesh from before the cut.
                if (ret > 0)
                {
                    m_viewerMesh = null; //otherwise changes removed from cut will appear
                }
            }
            return ret;
        }

        protected sealed override void AddToViewer()
        {
            if (Visible)
            {
                if (m_viewerMesh == null)
                {
                    //back insert cut data
                    m_viewerMesh = m_data.createViewerMesh();
                }

                // createViewerMesh may still return null here, for instance when a cut left
                // nothing, and in that case nothing is added.
                if (m_viewerMesh == null)
                {
                    //no cut data
                    return;
                }

                // The viewer object itself is the lock, so every viewer call in this class goes
                // through the same monitor.
                Monitor.Enter(Viewer);
                AddToViewerCore(Viewer, m_dummyFilepath, m_viewerMesh);
                Monitor.Exit(Viewer);
            }
        }

        protected abstract void AddToViewerCore(
            Viewer3DControl viewer,
            string dummyFilepath,
            ViewerMesh viewerMesh);

        protected sealed override void RemoveFromViewer(bool refresh)
        {
            // Removal uses the current placeholder path, the same key that the last add used.
            RemoveFromViewerImpl(m_dummyFilepath, refresh);
        }

        public void Dispose()
        {
            Dispose(true);
        }

        private void Dispose(bool disposing)
        {
            // The flag makes a second Dispose do nothing, so events are not unsubscribed twice and
            // the mesh is not disposed twice.
            if (!m_disposed)
            {
                m_data.GeometryChanged -= RecreateViewerObjectFromData;
                m_data.TrafoChanged -= ChangeViewerObjectTrafo;

                m_viewerMesh?.Dispose();
                m_disposed = true;
            }
        }

        private void ChangeViewerObjectTrafo(IData3D data, SimpleTrafo trafo)
        {
            if (Visible)
            {
                Monitor.Enter(Viewer);
                // Only the transform is sent, keyed by path, so the mesh is not rebuilt.
                Viewer.SetMeasurementTrafo(m_dummyFilepath, trafo.ToFloatArray());
                Monitor.Exit(Viewer);
            }
        }

        private void RecreateViewerObjectFromData(IData3D data)
        {
            var oldFilepath = m_dummyFilepath;

            //use new filename otherwise it uses the old mesh
            m_dummyFilepath = GenerateRadomFilepathForViewer(m_debugName, m_dummyFileExtension);
            // The new path is set before adding, and the old entry is removed only afterwards.
            // Clearing the mesh forces AddToViewer to build it from the changed data.
            m_viewerMesh = null;
            AddToViewer();
            RemoveFromViewerImpl(oldFilepath);
        }

        /// <summary>
        /// The refresh flag defaults to true, so geometry swaps repaint at once, while
        /// RemoveFromViewer passes the caller's choice.
        /// </summary>
        private void RemoveFromViewerImpl(string filename, bool refresh = true)
        {
            if (Visible)
            {
                Monitor.Enter(Viewer);
                Viewer.RemoveFile(filename);
                if (refresh)
                {
                    Viewer.PerformRefresh();
                }
                Monitor.Exit(Viewer);
            }
        }

        /// <summary>
        /// Builds a path under FileCachePath/temp from the name and the random part of
        /// GetRandomFileName without its extension, for example
        /// "dummy_exchange_filename_scan_ab12cd3e.ext". No file is created at that path.
        /// </summary>
        private static string GenerateRadomFilepathForViewer(string name, string extension)
        {
            var ret = Path.Combine(
                ApplicationSettings.Properties.Settings.Default.FileCachePath.FullName,
                "temp",
                "dummy_exchange_filename_" + name + "_" +
                Path.GetFileNameWithoutExtension(Path.GetRandomFileName()) +
                "." + extension);

            return ret;
        }
    }
}
