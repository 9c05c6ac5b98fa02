/*
 * Keeps the viewer in step with a point cloud that can gain or lose measurements while it is
 * shown. Every Measurement gets its own DisplayableMeasurement, held in a locked dictionary. The
 * constructor subscribes to MeasurementsChanged and then runs the handler once. The handler
 * creates viewer objects for new measurements and hides and disposes those the cloud dropped.
 * Showing, hiding and cutting work on a snapshot of the dictionary, so viewer calls never run
 * under its lock. Dispose unsubscribes before tearing the objects down.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using ActivityControl;
using ActivityControlNative;
using MelbeRix.Progress;
using SO.ScanWorkflow.Displayable;
using SO_Data3D;

namespace SO
{
    /// <summary>
    /// A point cloud of the scan workflow in the viewer: each of its measurements is shown, in the
    /// object color or, once marked as rescan, in the rescan color. Measurements added to the cloud
    /// later are shown as they come.
    /// </summary>
    public class DisplayablePointcloud : DisplayableGeometry, IDisposable
    {
        private readonly PointcloudMaybeMeshed m_pointcloud;
        /// <summary>
        /// Keyed by the Measurement object itself; every read or write takes a lock on this
        /// dictionary.
        /// </summary>
        private readonly Dictionary<Measurement, DisplayableMeasurement> m_measurements = new Dictionary<Measurement, DisplayableMeasurement>();
        /// <summary>
        /// Read only when a DisplayableMeasurement is created, so it affects measurements added
        /// later and never recolors existing ones.
        /// </summary>
        private bool m_rescanMode;

        public DisplayablePointcloud(PointcloudMaybeMeshed pointcloud)
        {
            m_pointcloud = pointcloud;
            m_pointcloud.MeasurementsChanged += OnMeasurementsChanged;
            // Subscribing first and then syncing means a measurement added in between is not lost;
            // the ContainsKey check keeps one seen by both calls from being added twice.
            OnMeasurementsChanged(pointcloud);
        }

        public bool IsMeshed()
        {
            return m_pointcloud.isMeshed();
        }

        public void FillHoles(float maximumHoleSize, Progress progress)
        {
            // An unmeshed cloud has nothing to fill, so the progress is completed here and still
            // reaches its end.
            if (m_pointcloud.isMeshed())
                m_pointcloud.getMesh().fillHoles(maximumHoleSize, progress);
            else
                progress.completeProgress();
        }

        /// <summary>
        /// Measurements added from now on are shown as rescans.
        /// </summary>
        public void StartRescanMode()
        {
            m_rescanMode = true;
        }

        /// <summary>
        /// Ends rescan mode and shows every measurement in the object color again.
        /// </summary>
        public void ResetRescanFlags()
        {
            m_rescanMode = false;
            // SetRescan may hide and show again, and on this snapshot it runs outside the lock.
            foreach (DisplayableMeasurement displayed in Displayed())
                displayed.SetRescan(false);
        }

        public void DisplayAsRescan(Measurement measurement)
        {
            DisplayableMeasurement displayed;
            lock (m_measurements)
                m_measurements.TryGetValue(measurement, out displayed);
            // A measurement not in the dictionary leaves displayed null, and nothing happens.
            displayed?.SetRescan(true);
        }

        public override int ApplyVisualCuttingToData(ViewerCutMask[] cutMasks, ClipPlaneDef clipPlane, bool reloadIntoViewer)
        {
            // Sums the per-measurement results; with no measurements the result is 0.
            return Displayed().Sum(displayed => displayed.ApplyVisualCuttingToData(cutMasks, clipPlane, reloadIntoViewer));
        }

        protected override void AddToViewer()
        {
            foreach (DisplayableMeasurement displayed in Displayed())
            {
                // Show needs the viewer set first, and measurements created while the cloud was
                // hidden were never given one.
                displayed.SetViewer3DControl(Viewer);
                displayed.Show();
            }
        }

        protected override void RemoveFromViewer(bool refresh)
        {
            foreach (DisplayableMeasurement displayed in Displayed())
                displayed.Hide(refresh);
        }

        public void Dispose()
        {
            // Unsubscribing first stops the handler from creating new viewer objects while the
            // existing ones are disposed.
            m_pointcloud.MeasurementsChanged -= OnMeasurementsChanged;
            foreach (DisplayableMeasurement displayed in Displayed())
                displayed.Dispose();
            lock (m_measurements)
                m_measurements.Clear();
        }

        private List<DisplayableMeasurement> Displayed()
        {
            lock (m_measurements)
                return m_measurements.Values.ToList();
        }

        /// <summary>
        /// Shows the measurements new to the cloud and takes out those it no longer holds.
        /// </summary>
        private void OnMeasurementsChanged(Pointcloud pointcloud)
        {
            List<Measurement> current;
            lock (pointcloud.getMeasurements())
                current = pointcloud.getMeasurements().ToList();
            var added = new List<DisplayableMeasurement>();
            var removed = new List<DisplayableMeasurement>();
            lock (m_measurements)
            {
                // Example: tracked {A, B} and current {B, C} gives C created here and A taken out
                // below; B keeps its object and rescan flag.
                foreach (Measurement measurement in current.Where(m => !m_measurements.ContainsKey(m)))
                {
                    var displayed = new DisplayableMeasurement(measurement, m_rescanMode);
                    m_measurements.Add(measurement, displayed);
                    added.Add(displayed);
                }
                // ToList copies the keys first, because removing from the dictionary while
                // enumerating its key collection would throw.
                foreach (Measurement measurement in m_measurements.Keys.Except(current).ToList())
                {
                    removed.Add(m_measurements[measurement]);
                    m_measurements.Remove(measurement);
                }
            }
            // Viewer work starts only after the lock is released; a removed object is hidden only
            // if the cloud is shown, but it is always disposed.
            foreach (DisplayableMeasurement displayed in removed)
            {
                if (Visible)
                    displayed.Hide();
                displayed.Dispose();
            }
            // While the cloud is hidden, new measurements are only recorded; AddToViewer shows
            // them when the cloud is added.
            if (Visible)
            {
                foreach (DisplayableMeasurement displayed in added)
                {
                    displayed.SetViewer3DControl(Viewer);
                    displayed.Show();
                }
            }
        }

        /// <summary>
        /// One measurement in the viewer.
        /// </summary>
        private sealed class DisplayableMeasurement : DummyFileBackedViewerMesh
        {
            private bool m_isRescan;

            public DisplayableMeasurement(Measurement measurement, bool isRescan) : base(measurement, measurement.getName(), "pcm")
            {
                m_isRescan = isRescan;
            }

            public void SetRescan(bool isRescan)
            {
                // Setting the same flag again does nothing and so causes no re-import.
                if (m_isRescan == isRescan)
                    return;
                m_isRescan = isRescan;
                if (Visible)
                {
                    // The color is picked in AddToViewerCore, so a visible measurement is hidden
                    // and shown again to take the other color; a hidden one gets it on its next
                    // Show.
                    Hide();
                    Show();
                }
            }

            protected override void AddToViewerCore(Viewer3DControl viewer, string dummyFilepath, ViewerMesh viewerMesh)
            {
                Color color = m_isRescan ? ApplicationSettings.Properties.Settings.Default.ViewerRescanColor : ApplicationSettings.Properties.Settings.Default.ViewerObjectColor;
                ImportIntoViewer(viewer, dummyFilepath, viewerMesh, color);
            }
        }
    }
}
