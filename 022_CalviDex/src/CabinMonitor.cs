/*
 * Watches two regions of an interior stereo sensor, one where an object rests and one outside it,
 * and turns their tracker activity into StableObjectDetected, StableObjectRemoved and
 * DetectionChanged events. Tracker callbacks never raise these events directly: they enqueue small
 * actions and release a semaphore, and the single thread started by Start runs the actions in
 * order. If the outside region is monitored, an object that becomes active is not reported at
 * once. It is held as an 'outside inactive' notification that fires once the outside region
 * reports inactivity. Regions can be enabled or disabled before or after Start, and Stop joins the
 * thread and empties the queue.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

using UnitsNet;

using SO.Logging;
using SO.StereoSensorFacade;
using ScannerInfo = SO.ScannerInfo;
using CalviDex.RegionMonitoring;
using RaltaTor;
using Tools;
using Logger = SO.Logging.Logger;


namespace CalviDex
{
    /// <summary>
    /// Owns the callback thread, the two monitored regions with their trackers, and the current
    /// detection status that every emitted event reports.
    /// </summary>
    internal sealed class CabinMonitor : IDisposable
    {

        public CabinMonitor ( IStereoSensor interiorSensor,
                              ScannerInfo.DetectionRegion objectRegion,
                              SimpleTrafo mountingPlateRelativeToInteriorSensorCoordinates,
                              SimpleTrafo mountingPlatePlateRelativeForFixedSpinToInteriorSensorCoordinates,
                              double autoExposureShrinkFactor,
                              DetectionChangedEventArgs initialDetectionStatus) {
            this.m_interiorSensor = interiorSensor;
            this.m_mountingPlateRelativeToInteriorSensorCoordinates = mountingPlateRelativeToInteriorSensorCoordinates;
            this.m_mountingPlatePlateRelativeForFixedSpinToInteriorSensorCoordinates = mountingPlatePlateRelativeForFixedSpinToInteriorSensorCoordinates;

            // The two flags are copied into this instance's own status object rather than keeping
            // a reference to the caller's object, so later changes on either side stay separate.
            this.m_currentDetectionStatus.StableObjectDetected = initialDetectionStatus.StableObjectDetected;
            this.m_currentDetectionStatus.OutsideActive = initialDetectionStatus.OutsideActive;

            // The auto-exposure area is the image-space bounding box of the object region's bottom
            // outline, shrunk around its centre by autoExposureShrinkFactor.
            Rectangle exposureRegion = RegionBottomExtentImageCoordinates(objectRegion,
                                                                          m_mountingPlateRelativeToInteriorSensorCoordinates,
                                                                          autoExposureShrinkFactor);
            int exposureDurationMicros = 768; 
            m_interiorSensor.SetAutoExposure(true, exposureRegion, exposureDurationMicros);
            this.m_objectRegion = objectRegion;
        }


        /// <summary>
        /// Serves both as the initial status passed to the constructor and as the mutable holder of
        /// the current status.
        /// </summary>
        internal sealed class DetectionChangedEventArgs : EventArgs
        {
            public bool StableObjectDetected { get; set; }
            public bool OutsideActive { get; set; }
        }



        /// <summary>
        /// Raised with (stable object detected, outside active) after every status change, carrying
        /// both current flags even when only one changed.
        /// </summary>
        public event Action<bool, bool> DetectionChanged;
        public event Action StableObjectDetected;
        public event Action StableObjectRemoved;


        private readonly Logger log = Logger.GetLogger("CabinMonitoring");

        /// <summary>
        /// Each registration gets its own stopwatch, started now, so a handler can only fire once
        /// it has been registered for at least inactiveFor.
        /// </summary>
        public void AddNotifyOnOutsideInactiveFor(TimeSpan inactiveFor, Action handler)
        {
            log.Debug($"Adding 'outside inactive' notification after {inactiveFor}: {handler.GetHashCode()}");
            // The list is read and changed both from the callback thread and from callers of the
            // public methods, so every access takes this lock.
            lock (this.m_outsideInactiveForCallbacks)
            {
                this.m_outsideInactiveForCallbacks.Add(Tuple.Create(Stopwatch.StartNew(), inactiveFor, handler));
            }
        }

        public void RemoveNotifyOnOutsideFree(Action handler)
        {
            log.Debug($"Removing 'outside inactive' notification {handler.GetHashCode()}");
            lock (this.m_outsideInactiveForCallbacks)
            {
                // Delegate equality compares target and method, so a fresh delegate for the same
                // method finds the stored entry. Only the first match is removed, and when nothing
                // matches Find yields null and Remove does nothing.
                this.m_outsideInactiveForCallbacks.Remove(this.m_outsideInactiveForCallbacks.Find(a => a.Item3 == (Action)handler));
            }
        }


        /// <summary>
        /// A second call returns at once. Regions enabled before Start begin monitoring here, and
        /// regions enabled later start themselves in their Enable method.
        /// </summary>
        public void Start()
        {
            if (m_callbackThread != null)
            {
                return;
            }

            m_keepRunning = true;
            // The thread is started before streaming and monitoring begin, so queued actions are
            // consumed from the first report on.
            m_callbackThread = new Thread(CallbackThreadProc);
            m_callbackThread.Start();

            m_interiorSensor.StartStreaming(true, false);

            ObjectRegion?.StartMonitoring();
            OutsideRegion?.StartMonitoring();
        }


        /// <summary>
        /// Does nothing while an object region already exists, so a repeat call keeps the existing
        /// region and tracker.
        /// </summary>
        public void EnableObjectDetection()
        {
            if (ObjectRegion != null)
            {
                return;
            }

            Single coverageTolerance = (Single) SystemSettings.Instance.ObjectDetectionRegionMinimumCoverage;
            Single maxFrameToFrameChangeCoverage = (Single)SystemSettings.Instance.ObjectDetectionRegionMaxCoverageChangeBetweenFrames;
            Length maxFrameAverageZChange = Length.FromMillimeters(SystemSettings.Instance.ObjectDetectionRegionMaxAverageZShiftMM);
            Length maxSmoothedAverageZChange = Length.FromMillimeters(SystemSettings.Instance.ObjectDetectionRegionMaxChangeOfSmoothedAverageZMM);

            float[] terrainXyIntInteriorSensorCoordinates = ScannerInfo.DetectionRegion.GetTransformedBoundary(m_objectRegion.XYBoundary,
                                                                                                               m_mountingPlateRelativeToInteriorSensorCoordinates,
                                                                                                               (Single)m_objectRegion.ZMin.Micrometers);

            // The plane z = ZMin in mounting-plate coordinates has the coefficients (0, 0, -1,
            // ZMin). Plane coefficients map between frames through the inverse transpose of the
            // point transform, which gives the four values for Plane3D.
            float[] terrainPursuitNormalInInteriorSensorCoordinates = m_mountingPlateRelativeToInteriorSensorCoordinates.getInversed().getTransposed().getTransformedVector(0.0f, 0.0f, -1.0f, (Single)m_objectRegion.ZMin.Micrometers);

            ObjectRegion = m_interiorSensor.MonitorRegion(terrainXyIntInteriorSensorCoordinates,
                                                          new Plane3D(terrainPursuitNormalInInteriorSensorCoordinates[0],
                                                                      terrainPursuitNormalInInteriorSensorCoordinates[1],
                                                                      terrainPursuitNormalInInteriorSensorCoordinates[2],
                                                                      terrainPursuitNormalInInteriorSensorCoordinates[3]),
                                                          m_objectRegion.Height,
                                                          m_objectRegion.SelfIntersecting);

            // The tracker starts from the current stable-object flag, so re-enabling while an
            // object is already reported does not begin from an empty state.
            m_objectRegionTracker = new SmoothedZHistoryTracker("ObjectRegion",
                                                                coverageTolerance,
                                                                maxFrameToFrameChangeCoverage,
                                                                maxFrameAverageZChange,
                                                                maxSmoothedAverageZChange,
                                                                20,
                                                                5,
                                                                m_currentDetectionStatus.StableObjectDetected); 

            // The counter is captured by the handler below, so the first three region updates
            // after each enable are dropped and the fourth is the first to reach the tracker.
            int numFramesToIgnore = 3;
            ObjectRegion.RegionUpdate += (s, e) =>
            {
                if (numFramesToIgnore == 0)
                {
                    m_objectRegionTracker.Update(e.Coverage, e.AverageZShift, e.AverageZ);
                }
                else
                {
                    numFramesToIgnore--;
                }
            };
            m_objectRegionTracker.ActivationChanged += HandleObjectActivationChanged;

            // Only starts monitoring here if Start has already run; otherwise Start does it.
            if (m_callbackThread != null)
            {
                ObjectRegion.StartMonitoring();
            }
        }

        /// <summary>
        /// finalDetectionState is the stable-object state reported once detection is off; it is
        /// emitted only if it differs from the current state.
        /// </summary>
        public void DisableObjectDetection (Boolean finalDetectionState = false)
        {
            if (ObjectRegion == null)
            {
                return;
            }

            // Unhooking the tracker first stops further activation changes from queuing detection
            // actions while the region is torn down.
            m_objectRegionTracker.ActivationChanged -= HandleObjectActivationChanged;

            // Drops any detection still waiting for the outside region to become free, so it
            // cannot fire after detection is disabled.
            RemoveNotifyOnOutsideFree(EmitStableObjectDetectedOnOutsideFree);

            ObjectRegion.WaitForCallbacks();
            ObjectRegion.Dispose();
            ObjectRegion = null;
            m_objectRegionTracker = null;

            // Without a running thread nothing would consume the action, so the final state is
            // only queued once Start has run.
            if (m_callbackThread != null)
            {
                m_callbackQueue.Enqueue(() => { if (m_currentDetectionStatus.StableObjectDetected != finalDetectionState) { OnDetectionStatusChanged(finalDetectionState, null); } } );
                m_newAction.Release();
            }
        }

        public void EnableOutsideMonitoring (ScannerInfo.DetectionRegion region)
        {
            if (OutsideRegion != null)
            {
                return;
            }

            // Built the same way as the object region's plane, but with the fixed-spin mounting
            // transform.
            float[] terrainPursuitNormalInInteriorSensorCoordinates = m_mountingPlatePlateRelativeForFixedSpinToInteriorSensorCoordinates.getInversed().getTransposed().getTransformedVector(0.0f, 0.0f, -1.0f, (Single)m_objectRegion.ZMin.Micrometers);
            OutsideRegion = m_interiorSensor.MonitorRegion(ScannerInfo.DetectionRegion.GetTransformedBoundary(region.XYBoundary, m_mountingPlatePlateRelativeForFixedSpinToInteriorSensorCoordinates, (Single)region.ZMin.Micrometers),
                                                           new Plane3D(terrainPursuitNormalInInteriorSensorCoordinates[0],
                                                                       terrainPursuitNormalInInteriorSensorCoordinates[1],
                                                                       terrainPursuitNormalInInteriorSensorCoordinates[2],
                                                                       terrainPursuitNormalInInteriorSensorCoordinates[3]),
                                                           region.Height,
                                                           region.SelfIntersecting);

            float coverageTolerance = 0.025f;
            bool activeIsTrue = false;
            // With activeIsTrue false the tracker begins in the inactive state.
            m_outsideRegionTracker = new CoverageOnlyTracker("OutsideRegion", coverageTolerance, activeIsTrue);
            OutsideRegion.RegionUpdate += (s, e) =>
            {
                m_outsideRegionTracker.Update(e.Coverage, e.AverageZShift, e.AverageZ);
            };
            m_outsideRegionTracker.ActivationChanged += HandleOutsideActivationChanged;
            // Region updates feed the 'outside inactive' notifications through
            // HandleOutsideRegionUpdate, while activation changes feed the OutsideActive flag.
            m_outsideRegionTracker.RegionUpdate += HandleOutsideRegionUpdate;

            if (m_callbackThread != null)
            {
                OutsideRegion.StartMonitoring();
            }
        }

        public void DisableOutsideMonitoring()
        {
            if (OutsideRegion == null)
            {
                return;
            }

            m_outsideRegionTracker.ActivationChanged -= HandleObjectActivationChanged;
            m_outsideRegionTracker.RegionUpdate -= HandleOutsideRegionUpdate;
            OutsideRegion.WaitForCallbacks();
            OutsideRegion.Dispose();
            OutsideRegion = null;
            m_outsideRegionTracker = null;

            if (m_callbackThread != null)
            {
                // Once the outside region is gone no more inactivity reports arrive. This action
                // clears an active outside flag and fires a detection that was waiting for the
                // outside to become free, so it is not left pending.
                m_callbackQueue.Enqueue(() =>
                {
                    if (m_currentDetectionStatus.OutsideActive) { OnDetectionStatusChanged(null, false); }
                    bool detectionPending;
                    lock (this.m_outsideInactiveForCallbacks)
                    {
                        detectionPending = this.m_outsideInactiveForCallbacks.Find(a => a.Item3 == (Action)EmitStableObjectDetectedOnOutsideFree) != null;
                    }
                    if (detectionPending) { EmitStableObjectDetectedOnOutsideFree(); }
                });
                m_newAction.Release();
            }
        }


        /// <summary>
        /// Computes an interior sensor image region that approximates the bottom of the object region:
        /// the boundary of the region at its lowest z coordinate is projected into the interior sensor's
        /// image coordinate frame, and the rectangular area containing the complete polygon is determined.
        /// The area is then shrunk by the provided shrink factor around its center - e.g. to be used as
        /// auto-exposure area.
        /// </summary>
        private Rectangle RegionBottomExtentImageCoordinates(ScannerInfo.DetectionRegion region,
                                                             SimpleTrafo trafo,
                                                             double shrinkFactor)
        {
            // The region outline at its lowest z, transformed into interior sensor coordinates and
            // projected to image coordinates, which are read back as interleaved u, v pairs
            // truncated to int.
            float[] terrainXyInBoardSensorXyZ = ScannerInfo.DetectionRegion.GetTransformedBoundaryXyz(region.XYBoundary, trafo, (Single)region.ZMin.Micrometers);
            int[] terrainUVInBoardSensorCoordinates = m_interiorSensor.UnprojectPoints(terrainXyInBoardSensorXyZ, true).Select(a => (int)a).ToArray();
            int minU = terrainUVInBoardSensorCoordinates[0];
            int minV = terrainUVInBoardSensorCoordinates[1];
            int maxU = minU;
            int maxV = minV;
            // Starting from the first point, the loop widens the min and max of u and v over every
            // pair to form the bounding box.
            for (int i = 0; i < terrainUVInBoardSensorCoordinates.Length / 2; i++)
            {
                int u = terrainUVInBoardSensorCoordinates[2 * i + 0];
                int v = terrainUVInBoardSensorCoordinates[2 * i + 1];
                minU = Math.Min(minU, u);
                maxU = Math.Max(maxU, u);
                minV = Math.Min(minV, v);
                maxV = Math.Max(maxV, v);
            }
            int w = maxU - minU;
            int h = maxV - minV;
            // Example: u spanning 100 to 300 and v spanning 50 to 250 give w = h = 200. A shrink
            // factor of 0.25 gives 150 by 150, and the origin moves by 25 to (125, 75). A factor
            // of 0 keeps the full box and 1 gives zero size.
            int shrunkWidth = (int)(w * (1.0 - shrinkFactor));
            int shrunkHeight = (int)(h * (1.0 - shrinkFactor));
            minU += (w - shrunkWidth) / 2; // half the difference
            minV += (h - shrunkHeight) / 2; // half the difference
            return new Rectangle(minU, minV, shrunkWidth, shrunkHeight);
        }

        /// <summary>
        /// Disconnects all up-stream event handlers from here so that activity from our monitoring
        /// regions won't result in event callbacks anymore when this cabin monitor is removed from
        /// service.
        /// </summary>
        private void DisconnectCallbacks ()
        {
            if (m_objectRegionTracker != null) { m_objectRegionTracker.ActivationChanged -= HandleObjectActivationChanged; }
            if (m_outsideRegionTracker != null) { m_outsideRegionTracker.ActivationChanged -= HandleOutsideActivationChanged; m_outsideRegionTracker.RegionUpdate -= HandleOutsideRegionUpdate; }
        }

        /// <summary>
        /// Callbacks are disconnected first so trackers queue no new actions. Because the queue is
        /// first in, first out, actions queued earlier still run before the stop action ends the
        /// thread.
        /// </summary>
        public void Stop()
        {
            DisconnectCallbacks();
            m_callbackQueue.Enqueue(() => { m_keepRunning = false; });
            m_newAction.Release();
            if (ObjectRegion != null)
            {
                ObjectRegion.WaitForCallbacks();
                ObjectRegion.Dispose();
                ObjectRegion = null;
                m_objectRegionTracker = null;
            }
            if (OutsideRegion != null)
            {
                OutsideRegion.WaitForCallbacks();
                OutsideRegion.Dispose();
                OutsideRegion = null;
                m_outsideRegionTracker = null;
            }
            // Join waits until the thread has executed the stop action. Without a thread the stop
            // action stays queued and is discarded below.
            if (m_callbackThread != null)
            {
                m_callbackThread.Join();
                m_callbackThread = null;
            }
            // Leftover actions and semaphore counts are cleared so a later Start begins with an
            // empty queue and a count of zero.
            while (m_callbackQueue.TryDequeue(out Action a)) { }
            while (m_newAction.CurrentCount > 0)
            {
                m_newAction.Wait();
            }
        }

        public IMonitoredRegion ObjectRegion { get; private set; }

        public IMonitoredRegion OutsideRegion { get; private set; }

        private void CallbackThreadProc()
        {
            // Each Wait consumes one release and runs at most one action. The flag is checked
            // after each action, so the queued stop action ends the loop.
            while (m_keepRunning)
            {
                m_newAction.Wait();
                if (m_callbackQueue.TryDequeue(out Action action))
                {
                    action();
                }
            }
        }


        /// <summary>
        /// Every call reaches this method from an action run on the callback thread, so status
        /// updates and events happen one at a time there. The stored status is updated before any
        /// event is raised, so handlers see the new values.
        /// </summary>
        private void OnDetectionStatusChanged(Boolean? objectDetected, Boolean? outside)
        {
            log.Debug($"OnDetectionStatusChanged(): object: {objectDetected}, outside: {outside}");
            if (objectDetected.HasValue) { m_currentDetectionStatus.StableObjectDetected = objectDetected.Value; }
            if (outside.HasValue) { m_currentDetectionStatus.OutsideActive = outside.Value; }

            if (objectDetected.HasValue)
            {
                if (objectDetected.Value) { log.Debug("Emitting StableObjectDetected"); StableObjectDetected?.Invoke(); }
                else { log.Debug("Emitting StableObjectRemoved"); StableObjectRemoved?.Invoke(); }
            }
            DetectionChanged?.Invoke(m_currentDetectionStatus.StableObjectDetected, m_currentDetectionStatus.OutsideActive);
        }


        private void HandleObjectActivationChanged(object sender, ActivationChangedEventArgs args)
        {
            log.Debug($"Object region monitor became: {args.IsActive}");
            // With the outside region monitored, detection is deferred. A notification with zero
            // delay fires on the first inactive outside report, once it has been registered that
            // long.
            if (args.IsActive == true)
            {
                if (OutsideRegion != null)
                {
                    AddNotifyOnOutsideInactiveFor(TimeSpan.Zero,
                                                  EmitStableObjectDetectedOnOutsideFree);
                }
                else
                {
                    // The action re-checks the status when it runs, so a repeated activation does
                    // not emit StableObjectDetected twice.
                    m_callbackQueue.Enqueue(() => { if (!m_currentDetectionStatus.StableObjectDetected) { OnDetectionStatusChanged(true, null); } });
                    m_newAction.Release();
                }
            }
            else
            {
                // A pending deferred detection is cancelled before the removal is queued, so an
                // object that leaves while the outside is busy is never reported as detected.
                RemoveNotifyOnOutsideFree(EmitStableObjectDetectedOnOutsideFree);
                m_callbackQueue.Enqueue(() => { if (m_currentDetectionStatus.StableObjectDetected) { OnDetectionStatusChanged(false, null);  } });
                m_newAction.Release();

            }
        }

        private void HandleOutsideActivationChanged (object sender, ActivationChangedEventArgs args)
        {
            log.Debug($"Outside region monitor became: {args.IsActive}");
            m_callbackQueue.Enqueue(() => { OnDetectionStatusChanged(null, args.IsActive); });
            m_newAction.Release();
        }

        private void HandleOutsideRegionUpdate(object sender, ActivityReport args)
        {
            // Only inactive reports are forwarded, together with how long the region has been in
            // that state.
            m_callbackQueue.Enqueue(() => { if (!args.IsActive) { NotifyOnOutsideInactiveForCallbacks(args.TimeInCurrentState); }});
            m_newAction.Release();
        }

        private void NotifyOnOutsideInactiveForCallbacks(TimeSpan inactiveFor)
        {
            List<Action> handlers;
            lock (this.m_outsideInactiveForCallbacks)
            {
                // A handler qualifies only if the region has been inactive for at least its
                // threshold and it has itself been registered for at least that long. Example: a 2
                // s handler registered 1 s ago is skipped even when the region reports 3 s of
                // inactivity.
                handlers = (from x in this.m_outsideInactiveForCallbacks where inactiveFor >= x.Item2 && (x.Item1.Elapsed >= x.Item2) select x.Item3).ToList();
            }
            log.Trace($"{handlers.Count} handlers registered for {inactiveFor} inactivity");
            foreach (var handler in handlers)
            {
                // don't use boolean to decide whether to call back, but presence of the action...
                lock (this.m_outsideInactiveForCallbacks)
                {
                    // An earlier handler in this pass may have removed this one, for example the
                    // deferred detection removes itself, so it is looked up again just before the
                    // call.
                    if (this.m_outsideInactiveForCallbacks.Find(a => a.Item3 == (Action)handler) == null)
                    {
                        continue;
                    }
                }

                log.Debug($"Calling  'outside inactive' notification handler {handler.GetHashCode()}");
                handler.Invoke();
            }
        }

        /// <summary>
        /// Removes itself first so the deferred detection fires at most once, then emits only if no
        /// stable object is reported yet.
        /// </summary>
        private void EmitStableObjectDetectedOnOutsideFree ()
        {
            RemoveNotifyOnOutsideFree(EmitStableObjectDetectedOnOutsideFree);
            if (!m_currentDetectionStatus.StableObjectDetected)
            {
                OnDetectionStatusChanged(true, null);
            }
        }

        public void Dispose()
        {
        }


        private bool m_keepRunning = true;
        private Thread m_callbackThread = null;
   
        private readonly IStereoSensor m_interiorSensor;
        private readonly SimpleTrafo m_mountingPlateRelativeToInteriorSensorCoordinates;
        private readonly SimpleTrafo m_mountingPlatePlateRelativeForFixedSpinToInteriorSensorCoordinates;
        private readonly ScannerInfo.DetectionRegion m_objectRegion;

        private SmoothedZHistoryTracker m_objectRegionTracker = null;
        private CoverageOnlyTracker m_outsideRegionTracker = null;
        /// <summary>
        /// Each entry holds the stopwatch started at registration, the required inactivity and the
        /// handler to call.
        /// </summary>
        private readonly List<Tuple<Stopwatch, TimeSpan, Action>> m_outsideInactiveForCallbacks = new List<Tuple<Stopwatch, TimeSpan, Action>>();

        /// <summary>
        /// Counts queued actions: every Enqueue onto m_callbackQueue is paired with one Release,
        /// which the callback thread consumes one Wait at a time.
        /// </summary>
        private readonly SemaphoreSlim m_newAction = new SemaphoreSlim(0);
        private readonly ConcurrentQueue<Action> m_callbackQueue = new ConcurrentQueue<Action>();
        /// <summary>
        /// Changed only by the constructor and by OnDetectionStatusChanged.
        /// </summary>
        private readonly DetectionChangedEventArgs m_currentDetectionStatus = new DetectionChangedEventArgs { StableObjectDetected = false, OutsideActive = false };
     }
}
