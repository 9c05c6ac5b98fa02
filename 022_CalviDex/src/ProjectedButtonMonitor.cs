/*
 * Turns per-frame updates from a 3D sensor region into click events for a projected button. The
 * nested settings struct builds a circular detection region and a far plane from projection
 * settings, and the constructor registers that region with the interior sensor; updates begin once
 * StartMonitoring is called. Each RegionUpdate is fed, under a lock, into an activity tracker and
 * a small state machine that raises WillClick and Click. It then reports clamped progress through
 * FingerDetected, FingerRemoved and ActivationUpdate. With a cabin monitor, a click after the
 * finger is removed waits for a callback reporting the outside region inactive; Reset and Dispose
 * unregister that callback.
 */
using System;
using System.Drawing;
using System.Diagnostics;
using System.Collections.Generic;
using SO.ApplicationSettings;
using SO.ApplicationSettings.Properties;
using SO.ScannerInfo;
using SO.StereoSensorFacade;
using SO.StereoSensorFacade.EventArgs;
using SO.Logging;
using SO.Utils;
using RaltaTor;
using ActivityControl;
using CalviDex.RegionMonitoring;


namespace CalviDex
{
    internal sealed class ProjectedButtonMonitor : IDisposable
    {
	    public readonly string DebugName;
        private IMonitoredRegion m_buttonRegion;
        private readonly Scanner Scanner;
        private readonly CabinMonitor CabinInteriorMonitor;
        private readonly int m_stableFramesForClickAfterRemoving;
        private readonly int? m_stableFramesForClickByHolding;
        private readonly int m_detectionVirtualFrameDelay;
        private readonly IActivityTracker m_activationTracker;
        private ActivityReport? m_lastFingerDetectionNotice;

		/// <summary>
		/// One delegate instance, used both to register and to unregister the cabin-monitor
		/// callback.
		/// </summary>
		private readonly Action m_emitClickOnceOutsideRegionBecomesFree;

		public event EventHandler<ActivityReport> ActivationUpdate;
		public event EventHandler<(int activeFrames, int maxActivation)> FingerDetected;
	    public event EventHandler FingerRemoved;
		public event EventHandler Click;
	    public event EventHandler WillClick;

	    /// <summary>
	    /// Ready waits for a finger. StableFingerDetected lasts a single update before
	    /// ClickOnceButtonBecomesFree, which waits for the region to empty.
	    /// ClickOnceOutsideBecomesFree waits for the cabin callback. ReadyAfterClickedByHolding
	    /// repeats hold clicks until nothing is detected.
	    /// </summary>
	    enum ButtonState { Ready, StableFingerDetected, ClickOnceButtonBecomesFree, ClickOnceOutsideBecomesFree, ReadyAfterClickedByHolding}

		private readonly object m_buttonStateLockObject = new object();
	    private bool m_disposed;
	    private ButtonState m_state;
		/// <summary>
		/// All-zero starting report, so a first update that is still all zero raises no
		/// ActivationUpdate.
		/// </summary>
		private ActivityReport m_lastActivation = new ActivityReport(isActive: false, TimeSpan.Zero, 0, 0, 0, 0, false);
		private readonly Logger log = Logger.GetLogger("ProjectedButtonMonitor");

	    public struct MonitoredRegionSettings
	    {
		    public DetectionRegion Region;
		    public Plane3D FarPlane;
		    public IActivityTracker ActivationTracker;

		    public MonitoredRegionSettings(DetectionRegion region, Plane3D farPlane, IActivityTracker activationTracker)
		    {
			    this.Region = region;
			    this.FarPlane = farPlane;
			    this.ActivationTracker = activationTracker;
		    }

			/// <summary>
			/// Centers a 30-point circle at the aligned polar position on the mounting plate and
			/// shrinks its radius by shrinkFactor; width 40 with 0.1 gives radius 0.9 * 20 = 18.
			/// The boundary and a plane facing along -Z are then moved into the interior sensor
			/// frame.
			/// </summary>
			public static (DetectionRegion region, Plane3D farPlane) RegionFromRoundProjectedButton(
				ImageProjectionSettings projectionSettings, Scanner scanner,
				IDictionary<int, float> axesPosition, double shrinkFactor = 0.1)
			{
				var settingsAlignment = projectionSettings.AngleForAlignment(Settings.Default.ProjectedButtonAlignmentType);
				var normedCenter = DeviceInfo.Current.PolarToMountingPlateRelative(settingsAlignment, projectionSettings.NormedRadial);
				const int circularPointCount = 30;
				var shrunkenRadius = (1.0 - shrinkFactor) * (projectionSettings.Width / 2.0);
			    if (projectionSettings.RelativeToScannerFront)
			    {
			        if (axesPosition == null)
			        {
			            axesPosition = scanner.GetCurrentPosition();
			        }
			        else
			        {
			            // Copied because the next step overwrites key 2, and the caller's
			            // dictionary must stay unchanged.
			            axesPosition = new Dictionary<int, float>(axesPosition);
			        }

			        // For buttons placed relative to the scanner front, axis 2 is taken from the
			        // service position instead of the current one.
			        axesPosition[2] = scanner.GetServicePositionDict()[2];
			    }

			    var mountingPlateRelativeToInterior3dCoordinateSystem = scanner.MountingPlateRelativeToInterior3DSensorCoordinateSystem(DeviceInfo.Current, axesPosition);


				// 7 mm expressed in micrometers, 7000, used as the Z offset of the boundary and as
				// the plane's fourth coefficient.
				var measurementUncertaintyZ = (float)UnitsNet.Length.FromMillimeters(7).Micrometers;
				var point3Ds = DetectionRegion.CircleAround(normedCenter, shrunkenRadius, circularPointCount);
				var bottomBoundary = DetectionRegion.GetTransformedBoundary(point3Ds, mountingPlateRelativeToInterior3dCoordinateSystem,
					(float)measurementUncertaintyZ);
				
				// Plane coefficients (0, 0, -1, d) are carried between frames with the inverse
				// transpose of the point transform.
				var zDirInInteriorCoordSystem = mountingPlateRelativeToInterior3dCoordinateSystem.getInversed().getTransposed()
					.getTransformedVector(0f, 0, -1f, measurementUncertaintyZ);
				return (new DetectionRegion
					{
						XYBoundary = bottomBoundary, 
						ZMin = UnitsNet.Length.Zero, 
						Height = UnitsNet.Length.FromCentimeters(3)
					},
					new Plane3D(
						zDirInInteriorCoordSystem[0], zDirInInteriorCoordSystem[1], zDirInInteriorCoordSystem[2],
						zDirInInteriorCoordSystem[3]));
			}
		}


		/// <summary>
		/// Without clickByHoldingSettings, click-by-holding is off and a click needs MaxActivation
		/// stable frames before removal. The asserts keep the clamped maximum MaxActivation - delay
		/// positive and the hold threshold reachable.
		/// </summary>
		public ProjectedButtonMonitor(string debugName, MonitoredRegionSettings region, Scanner scanner, CabinMonitor cabinMonitor, (int afterRemoved, int ByHolding)? clickByHoldingSettings = null, int detectionVirtualFrameDelay = 3)
	    {
		    Trace.Assert(region.ActivationTracker.MaxActivation > detectionVirtualFrameDelay);
		    Trace.Assert(!clickByHoldingSettings.HasValue || clickByHoldingSettings.Value.ByHolding <= region.ActivationTracker.MaxActivation);
			this.DebugName = debugName;
            this.Scanner = scanner;
            this.CabinInteriorMonitor = cabinMonitor;
            this.m_stableFramesForClickAfterRemoving = clickByHoldingSettings?.afterRemoved ?? region.ActivationTracker.MaxActivation;
            this.m_stableFramesForClickByHolding = clickByHoldingSettings?.ByHolding;
	        this.m_detectionVirtualFrameDelay = detectionVirtualFrameDelay;
			this.m_emitClickOnceOutsideRegionBecomesFree = this.EmitClickOnOutsideRegionFree;
	        this.m_activationTracker = region.ActivationTracker;
            CreateButtonRegionMonitor(region.Region, region.FarPlane);
        }

        public void StartMonitoring()
        {
			m_buttonRegion.StartMonitoring();
        }


	    /// <summary>
	    /// The pending cabin callback is removed before taking the lock. Passing false keeps
	    /// ReadyAfterClickedByHolding, so a finger still held after a hold click keeps clicking or
	    /// must leave first. The tracker history is cleared either way.
	    /// </summary>
	    public void Reset(bool allowClickByRemovedIfClickedFromHoldToClick = true)
	    {
		    this.CabinInteriorMonitor?.RemoveNotifyOnOutsideFree(this.m_emitClickOnceOutsideRegionBecomesFree);
		    lock (m_buttonStateLockObject)
		    {
			    if ( allowClickByRemovedIfClickedFromHoldToClick || m_state != ButtonState.ReadyAfterClickedByHolding)
			    {
				    m_state = ButtonState.Ready;
			    }
				this.ResetActivationHistory();
		    }
	    }

		void CreateButtonRegionMonitor(DetectionRegion region, Plane3D farPlane)
		{
			log.Debug($"Creating {DebugName} button monitor");
			// The handler is attached right after creation, and the state starts at Ready.
			m_buttonRegion = Scanner.Interior3DSensor.MonitorRegion(region.XYBoundary, farPlane, region.Height, false);
			m_buttonRegion.RegionUpdate += HandleMonitoredRegionUpdate;
			m_state = ButtonState.Ready;
			log.Info($"{DebugName} button monitor created as region {m_buttonRegion.Id}");
        }


		/// <summary>
		/// Case guards are tested in order, so a hold click takes precedence over the path that
		/// clicks on removal. Example with settings (2, 10): two stable frames move Ready to
		/// StableFingerDetected. The next update raises WillClick. Then either 10 successive active
		/// frames give a hold click, or an empty region gives the click.
		/// </summary>
		void HandleMonitoredRegionUpdate(object sender, RegionUpdateEventArgs args)
		{
			lock (this.m_buttonStateLockObject)
			{
				var updatedActivation = m_activationTracker.Update(args.Coverage, args.AverageZShift, args.AverageZ);
				switch (m_state)
				{
					case ButtonState.Ready when m_stableFramesForClickByHolding != null && updatedActivation.SuccessiveActiveFrames >= m_stableFramesForClickByHolding.Value:
						m_state = ButtonState.ReadyAfterClickedByHolding;
						this.ResetActivationHistory();
						Click?.Invoke(this, EventArgs.Empty);
						break;
					case ButtonState.Ready when updatedActivation.StableTotalActiveFrames >= m_stableFramesForClickAfterRemoving:
						m_state = ButtonState.StableFingerDetected;
						break;
					// Only the guarded hold-click branches enter this state, so the threshold is
					// non-null here. Resetting the history restarts the count, giving one click
					// every threshold frames while the finger stays.
					case ButtonState.ReadyAfterClickedByHolding when updatedActivation.SuccessiveActiveFrames >= m_stableFramesForClickByHolding.Value:
						this.ResetActivationHistory();
						Click?.Invoke(this, EventArgs.Empty);
						break;
					case ButtonState.ReadyAfterClickedByHolding when !updatedActivation.SomethingDetected:
						m_state = ButtonState.Ready;
						break;
					case ButtonState.StableFingerDetected when m_stableFramesForClickByHolding != null && updatedActivation.SuccessiveActiveFrames >= m_stableFramesForClickByHolding.Value:
						m_state = ButtonState.ReadyAfterClickedByHolding;
						this.ResetActivationHistory();
						Click?.Invoke(this, EventArgs.Empty);
						break;
					// Reached on the update after stable detection unless a hold click fires
					// first.
					case ButtonState.StableFingerDetected:
						log.Debug($"Projected {DebugName} button will emit click once {(CabinInteriorMonitor != null ? "outside region" : "button")} becomes free");
						WillClick?.Invoke(this, EventArgs.Empty);
						m_state = ButtonState.ClickOnceButtonBecomesFree;
						break;
					case ButtonState.ClickOnceButtonBecomesFree when m_stableFramesForClickByHolding != null && updatedActivation.SuccessiveActiveFrames >= m_stableFramesForClickByHolding.Value:
						m_state = ButtonState.ReadyAfterClickedByHolding;
						this.ResetActivationHistory();
						Click?.Invoke(this, EventArgs.Empty);
						break;
					case ButtonState.ClickOnceButtonBecomesFree when !updatedActivation.SomethingDetected:
						log.Debug($"Projected {DebugName} button region empty after stable finger detected");
						if (CabinInteriorMonitor == null)
						{
							m_state = ButtonState.Ready;
							Click?.Invoke(this, EventArgs.Empty);
						}
						else
						{
							// With a cabin monitor, the click is deferred until the outside region
							// has been inactive for 100 ms.
							CabinInteriorMonitor.AddNotifyOnOutsideInactiveFor(TimeSpan.FromMilliseconds(100), m_emitClickOnceOutsideRegionBecomesFree);
							m_state = ButtonState.ClickOnceOutsideBecomesFree;
						}

						break;
				}

				// Counts are capped at MaxActivation - delay, and the frame age at one more. With
				// MaxActivation 12 and delay 3, progress is shown out of 9, so it looks full three
				// frames before the raw count reaches 12.
				var detectionActivation = new ActivityReport(updatedActivation.IsActive,
					updatedActivation.TimeInCurrentState,
					Math.Min(updatedActivation.SuccessiveActiveFrames, updatedActivation.MaxActivation - m_detectionVirtualFrameDelay),
					Math.Min(updatedActivation.LatestStableActiveFrameAge, updatedActivation.MaxActivation - m_detectionVirtualFrameDelay + 1),
					Math.Min(updatedActivation.StableTotalActiveFrames, updatedActivation.MaxActivation - m_detectionVirtualFrameDelay),
					updatedActivation.MaxActivation - m_detectionVirtualFrameDelay,
					updatedActivation.SomethingDetected);

				// FingerDetected fires when the stable total rises above the last notice, or sits
				// at the raw maximum. After a notice, any other update raises FingerRemoved once
				// and clears the notice. A reset earlier in this update makes the comparison start
				// from zero.
				if (updatedActivation.StableTotalActiveFrames > (m_lastFingerDetectionNotice?.StableTotalActiveFrames ?? 0) || updatedActivation.StableTotalActiveFrames == updatedActivation.MaxActivation)
				{
					m_lastFingerDetectionNotice = detectionActivation;
					FingerDetected?.Invoke(this, (detectionActivation.StableTotalActiveFrames, detectionActivation.MaxActivation));
				}
				else if(m_lastFingerDetectionNotice != null)
				{
					m_lastFingerDetectionNotice = null;
					FingerRemoved?.Invoke(this, EventArgs.Empty);
				}

				// Raised only when the clamped report differs from the previous update's report.
				if (!detectionActivation.Equals(m_lastActivation))
				{
					ActivationUpdate?.Invoke(this, detectionActivation);
				}

				this.m_lastActivation = detectionActivation;
			}
        }


	    /// <summary>
	    /// Called with the lock held. The tracker counts from zero again, and clearing the cached
	    /// reports makes the next non-empty update raise both notifications.
	    /// </summary>
	    private void ResetActivationHistory()
	    {
		    m_activationTracker.Reset();
		    m_lastActivation = new ActivityReport(isActive: false, TimeSpan.Zero, 0, 0, 0, 0, false);
		    m_lastFingerDetectionNotice = null;
	    }

		/// <summary>
		/// Invoked by the cabin monitor. It unregisters itself first, then clicks only if the
		/// button is still waiting; after a Reset the state has moved on and no click is raised.
		/// </summary>
		private void EmitClickOnOutsideRegionFree()
		{
			this.CabinInteriorMonitor.RemoveNotifyOnOutsideFree(this.m_emitClickOnceOutsideRegionBecomesFree);
			lock (m_buttonStateLockObject)
			{
				if (m_state == ButtonState.ClickOnceOutsideBecomesFree)
				{
					m_state = ButtonState.Ready;
					Click?.Invoke(this, EventArgs.Empty);
				}
			}
		}


		#region Dispose stuff
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Repeated calls do nothing after the first. On the disposing path the cabin callback is
		/// removed before the region monitor is disposed and released.
		/// </summary>
		private void Dispose(bool disposing)
		{
			if (!m_disposed)
			{
				log.Debug($"Disposing of projected button {this.DebugName}");
				if (disposing)
				{
					this.CabinInteriorMonitor?.RemoveNotifyOnOutsideFree(this.m_emitClickOnceOutsideRegionBecomesFree);
					((IDisposable)this.m_buttonRegion).Dispose();
					this.m_buttonRegion = null;
				}
				m_disposed = true;
			}
		}
		#endregion
	}
}
