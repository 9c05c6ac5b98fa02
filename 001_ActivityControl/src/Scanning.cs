/*
 * Runs scan workflows against one shared Scanner on a dedicated named thread. Each Trigger method
 * does its setup on the caller's thread: a reference move on mini devices, then PrepareScan, which
 * connects and aborts any scan thread still alive. It then starts a thread running the matching
 * Start method and returns a Task that joins that thread and yields its bool. Each Start method
 * marks the scanner active, runs a Perform method, moves to service position, and turns every
 * exception into a false result. Each Perform method clears the abort flag, starts worker threads,
 * processes a measurement list, moves to service position and waits for the workers before it
 * rethrows.
 */
namespace ActivityControl
{
	using System;
	using System.Linq;
	using System.Threading;
	using System.Threading.Tasks;
	using ActivityControl.Actions;
	using DentInfoModul;
	using MotorControl;
	using ScanModeling.Objects;
	using SO.Logging;
	using SO.ScannerInfo;
	using SO_CardControl;
	using AlneVik;
	using SO_ScanPlanning;
	using MelbeRix.Progress;
	using Tools;
	using Logger = SO.Logging.Logger;

	public sealed partial class Scanning
	{
		/// <summary>
		/// Raised with dialog arguments and true. It fires after a successful articulator scan on
		/// devices without a detachable spin axis, and after a global scan in single-shot mode.
		/// </summary>
		public event Action<ActionEventArgs, bool> OnShowSelectionBox;

		private readonly Logger m_log;
		private readonly Scanner m_scanner;

		public Scanning(Scanner scanner)
		{
			this.m_scanner = scanner;
			this.m_log = Logger.GetLogger(nameof(Scanning));
		}

		/// <summary>
		/// Holds the most recently started scan thread and is replaced on every trigger.
		/// PrepareScan aborts and joins it if it is still alive, so only one scan runs at a time.
		/// </summary>
		public Thread ScanningThread { get; private set; }

		/// <summary>
		/// A connection failure in PrepareScan throws here, synchronously, and not inside the
		/// returned Task. The closure writes result on the scanning thread, and the Task reads it
		/// only after Join, so it sees the value StartGlobalScan returned.
		/// </summary>
		public Task<bool> TriggerGlobalScan(
			string baseFileName,
			ScanInfo currentScanInfo,
			DentalArch dentalArch,
			ProcessingChain chain,
			bool overrideStrategyWithComplexStrategy)
		{
			if (DeviceInfo.Current.IsMini)
			{
				// Mini devices are sent to a reference position before any preparation.
				this.m_scanner.Move2ReferencePosition(2);
			}

			this.PrepareScan(null, chain);

			var result = false;
			this.ScanningThread = Threading.CreateNamedThread(
				"scanning thread",
				() =>
				{
					result = this.StartGlobalScan(baseFileName, currentScanInfo, dentalArch, chain, overrideStrategyWithComplexStrategy);
				});
			this.ScanningThread.Start();

			// This blocks a thread-pool thread on Join until the scan finishes. Awaiting the Task
			// therefore waits for the whole scan, including the final wait for service position.
			return Task.Run(
				() =>
				{
					this.ScanningThread.Join();
					return result;
				});
		}

		/// <summary>
		/// Follows the same pattern as TriggerGlobalScan, but runs StartPresentationScan for one
		/// tooth group.
		/// </summary>
		public Task<bool> TriggerPresentationScan(
			string baseFileName,
			ScanInfo currentScanInfo,
			DentalArch dentalArch,
			ProcessingChain chain,
			ToothPresentationGroup presentationGroup)
		{
			if (DeviceInfo.Current.IsMini)
			{
				this.m_scanner.Move2ReferencePosition(2);
			}

			this.PrepareScan(null, chain);

			var result = false;
			this.ScanningThread = Threading.CreateNamedThread(
				"scanning thread",
				() =>
				{
					result = this.StartPresentationScan(baseFileName, currentScanInfo, dentalArch, chain, presentationGroup);
				});
			this.ScanningThread.Start();

			return Task.Run(
				() =>
				{
					this.ScanningThread.Join();
					return result;
				});
		}

		public Task<bool> TriggerMultiDieScan(
			string baseFileName,
			ScanObject scanObject,
			ScanInfo currentScanInfo,
			DentalArch dentalArch,
			ProcessingChain chain)
		{
			if (DeviceInfo.Current.IsMini)
			{
				this.m_scanner.Move2ReferencePosition(2);
			}

			// Only this trigger and StartPure3DScan put a scan object on the scanner. The chain is
			// stored on the scanner but is not passed on to StartMultiDieScan.
			this.PrepareScan(scanObject, chain);

			var result = false;
			this.ScanningThread = Threading.CreateNamedThread(
				"scanning thread",
				() =>
				{
					result = this.StartMultiDieScan(baseFileName, scanObject, currentScanInfo, dentalArch);
				});
			this.ScanningThread.Start();

			return Task.Run(
				() =>
				{
					this.ScanningThread.Join();
					return result;
				});
		}

		/// <summary>
		/// Unlike the other triggers, this one does no reference move on mini devices.
		/// </summary>
		public Task<bool> TriggerArticulationScan(
			string baseFileName,
			ScanInfo currentScanInfo,
			DentalArch dentalArch,
			ProcessingChain chain)
		{
			this.PrepareScan(null, chain);

			var result = false;
			this.ScanningThread = Threading.CreateNamedThread(
				"scanning thread",
				() =>
				{
					result = this.StartArticulatorScan(baseFileName, currentScanInfo, dentalArch, chain);
				});
			this.ScanningThread.Start();

			return Task.Run(
				() =>
				{
					this.ScanningThread.Join();
					return result;
				});
		}

		/// <summary>
		/// Starts a scan without returning a Task or a result. Completion can only be seen through
		/// ScanningThread or the supplied progress.
		/// </summary>
		public void StartPure3DScan(ScanInfo scanInfo, ScanObject scanObject, Progress progress)
		{
			if (DeviceInfo.Current.IsMini)
			{
				this.m_scanner.Move2ReferencePosition(2);
			}

			this.PrepareScan(scanObject, null);

			this.ScanningThread = Threading.CreateNamedThread(
				"Scan workflow scanning thread",
				() =>
				{
					this.PerformPureScan(scanObject, scanInfo, progress);
				});

			this.ScanningThread.Start();
		}

		/// <summary>
		/// Always uses the old strategy format (false). Any exception is logged and gives false,
		/// and ScanWasPerformed runs in both cases.
		/// </summary>
		private bool StartMultiDieScan(string baseFileName, ScanObject scanObj, ScanInfo scanInfo, DentalArch dentalArch)
		{
			var success = true;

			this.PrepareScannerState(dentalArch);

			try
			{
				this.PerformScanObject3DScan(baseFileName, scanInfo, scanObj, false);
				this.m_scanner.FireMove2ServicePosition();

				this.m_scanner.SetStatus("DSP_STATUS_READY", true);
			}
			catch (Exception exception)
			{
				this.m_log.Error(exception, "Exception occurred in Measurement");
				success = false;
			}

			// This runs after the catch, so even a failed scan waits for service position and
			// reports Inactive.
			this.ScanWasPerformed();

			return success;
		}

		private bool StartArticulatorScan(string baseFileName, ScanInfo scanInfo, DentalArch dentalArch, ProcessingChain processingChain)
		{
			var success = true;

			this.PrepareScannerState(dentalArch);

			try
			{
				this.m_scanner.ProcessingChain = processingChain;

				// The processing chain is started before scanning only when it imports through
				// temp files.
				if (processingChain.getImportMethod() == ImportMethod.TempFile)
				{
					this.m_scanner.ProcessingManager.startProcessingChain(this.m_scanner.ProcessingChain);
				}

				this.PerformArticulatorScan(baseFileName, scanInfo);

				this.m_scanner.SetStatus("DSP_STATUS_READY", true);
			}
			catch (Exception exception)
			{
				this.m_log.Error(exception, "Exception occurred in Measurement");
				success = false;
			}

			this.ScanWasPerformed();

			return success;
		}

		/// <summary>
		/// Returns false on an exception or when abort was requested. PerformGlobal3DScan swallows
		/// its exception while Is3dScanningToBeAborted is set, so the check after it is what
		/// reports an aborted scan as failed.
		/// </summary>
		private bool StartGlobalScan(
			string baseFileName,
			ScanInfo scanInfo,
			DentalArch dentalArch,
			ProcessingChain processingChain,
			bool overrideStrategyWithComplexStrategy)
		{
			var success = true;
			this.PrepareScannerState(dentalArch);

			try
			{
				this.m_scanner.ProcessingChain = processingChain;

				// Here the chain may be null, in which case no processing chain is started.
				if (processingChain != null && processingChain.getImportMethod() == ImportMethod.TempFile)
				{
					this.m_scanner.ProcessingManager.startProcessingChain(this.m_scanner.ProcessingChain);
				}

				this.PerformGlobal3DScan(baseFileName, scanInfo, dentalArch, overrideStrategyWithComplexStrategy);

				if (this.m_scanner.Is3dScanningToBeAborted)
				{
					success = false;
				}

				this.m_scanner.FireMove2ServicePosition();

				this.m_scanner.SetStatus("DSP_STATUS_READY", true);
			}
			catch (Exception exception)
			{
				this.m_log.Error(exception, "Exception occurred in Measurement");
				success = false;
			}

			this.ScanWasPerformed();

			return success;
		}

		/// <summary>
		/// Has the same structure and abort handling as StartGlobalScan, with the presentation
		/// group passed through to PerformPresentation3DScan.
		/// </summary>
		private bool StartPresentationScan(
			string baseFileName,
			ScanInfo scanInfo,
			DentalArch dentalArch,
			ProcessingChain processingChain,
			ToothPresentationGroup presentationGroup)
		{
			var success = true;

			this.PrepareScannerState(dentalArch);

			try
			{
				this.m_scanner.ProcessingChain = processingChain;

				if (processingChain.getImportMethod() == ImportMethod.TempFile)
				{
					this.m_scanner.ProcessingManager.startProcessingChain(this.m_scanner.ProcessingChain);
				}

				this.PerformPresentation3DScan(baseFileName, scanInfo, dentalArch, presentationGroup);
				if (this.m_scanner.Is3dScanningToBeAborted)
				{
					success = false;
				}

				this.m_scanner.FireMove2ServicePosition();

				this.m_scanner.SetStatus("DSP_STATUS_READY", true);
			}
			catch (Exception exception)
			{
				this.m_log.Error(exception, "Exception occurred in Measurement");
				success = false;
			}

			this.ScanWasPerformed();

			return success;
		}

		/// <summary>
		/// The order is: connect (throw on failure), store the chain and scan object on the
		/// scanner, then abort and join any scan thread still running.
		/// </summary>
		private void PrepareScan(ScanObject scanObject, ProcessingChain chain)
		{
			if (!this.m_scanner.Connect())
			{
				throw new InvalidOperationException("Exception in PrepareScan: Connection to scanner failed!");
			}

			this.m_scanner.ProcessingChain = chain;
			this.m_scanner.ScanObject = scanObject;

			// On the first scan ScanningThread is null, so the null-conditional skips the abort.
			if (this.ScanningThread?.IsAlive == true)
			{
				this.ScanningThread.Abort();
				this.ScanningThread.Join();
			}
		}

		/// <summary>
		/// Blocks until the scanner reaches service position, then reports Inactive. It is the last
		/// step of every Start method.
		/// </summary>
		private void ScanWasPerformed()
		{
			this.m_scanner.WaitUntilInServicePosition();
			this.m_scanner.OnMeasurementStatus(MeasurementStatus.Inactive);
		}

		/// <summary>
		/// Marks the measurement active, clears any earlier abort, sets the 3D-scan status, stops
		/// streaming on whichever interior projector or sensor exists, and stores the dental arch.
		/// </summary>
		private void PrepareScannerState(DentalArch dentalArch)
		{
			this.m_scanner.OnMeasurementStatus(MeasurementStatus.Active);
			this.m_scanner.SetAbort(false);

			// Update status
			this.m_scanner.SetStatus("DSP_STATUS_3DSCANN", true);

			// Stop streaming ...
			this.m_scanner.InteriorProjector?.StopStreaming();
			this.m_scanner.Interior3DSensor?.StopStreaming();

			this.m_scanner.SetDentalArch(dentalArch);
		}
		
		/// <summary>
		/// Worker threads start before the measurement list is built. On any failure it moves to
		/// service position and waits for the workers, then rethrows with the original stack, so
		/// the caller's catch sees the exception after cleanup.
		/// </summary>
		private void PerformScanObject3DScan(string baseFileName, ScanInfo scanInfo, ScanObject scanObject, bool useNewStrategyFormat)
		{
			this.m_log.Info("Starting 3D scan...");
			this.m_scanner.ProgressInit(ProgressType.Scan3D);
			this.m_scanner.SetAbort(false);

			this.m_scanner.StartWorkerThreads(baseFileName, scanInfo);

			// true selects the static new-format lookup; false selects the scanner's instance
			// lookup.
			var measurementList = useNewStrategyFormat
				? Scanner.GetMeasurementListForScanStrategyWithNewFormat(scanObject.ScanStrategy, false)
				: this.m_scanner.GetMeasurementListForScanStrategy(scanObject.ScanStrategy);

			try
			{
				this.m_scanner.ProcessMeasurements(measurementList);
			}
			catch
			{
				this.m_log.Warn("3D scan may have been aborted. Stop scanning, move to service position.");
				this.m_scanner.FireMove2ServicePosition();
				this.m_scanner.WaitForWorkerThreads();
				throw;
			}

			this.m_scanner.FireMove2ServicePosition();
			this.m_scanner.WaitForWorkerThreads();
			this.m_log.Info("Finished 3D scan");
		}

		/// <summary>
		/// Saves the axis and elevator positions before scanning so they can be restored
		/// afterwards. An exception from ProcessMeasurements is held back until the workers are
		/// joined, the axes restored and the ramp reset, and is then rethrown.
		/// </summary>
		private void PerformArticulatorScan(string baseFileName, ScanInfo scanInfo)
		{
			if (!DeviceInfo.Current.isArticulatorScanningSupported())
			{
				throw new NotSupportedException("The scanner does not support the scanning with an articulator");
			}

			this.m_log.Info("Starting articulator scan...");

			var axesStatesBeforeScanning = this.m_scanner.Card.GetAxesPosition();
			var elevatorPositionBeforeScanning = this.m_scanner.Card.GetElevatorPosition();

			var abortingWithException = false;
			Exception abortException = null;

			// Initialize threads for thread-related events
			this.m_scanner.ProgressInit(ProgressType.Scan3D);
			this.m_scanner.SetAbort(false);

			// With a detachable spin axis, the ramp parameters are left unchanged, every
			// measurement simulates axis movement, no positions are restored and no dialog is
			// shown.
			var isDetachableSpinAxis = DeviceInfo.Current.HasDetachableSpinAxis;

			if (!isDetachableSpinAxis)
			{
				this.m_scanner.Card.SendRampParameterForArticulatorScan();
			}

			this.m_scanner.StartWorkerThreads(baseFileName, scanInfo);

			var measurementList = this.m_scanner.GetMeasurementListForScanStrategy(scanInfo.ScanStrategy);

			if (isDetachableSpinAxis)
			{
				for (var i = 0; i < measurementList.Count; i++)
				{
					measurementList[i].SimulateAxisMovement = true;
				}
			}

			try
			{
				this.m_scanner.ProcessMeasurements(measurementList);
			}
			catch (Exception exception)
			{
				abortingWithException = true;
				abortException = exception;
			}

			// ... and now wait for them!
			this.m_scanner.WaitForWorkerThreads();

			if (!isDetachableSpinAxis)
			{
				// Moves relative to the light barriers using the four axis values saved before the
				// scan.
				this.m_scanner.MoveRelativeToLightBarriers(
					axesStatesBeforeScanning.Axis[0],
					axesStatesBeforeScanning.Axis[1],
					axesStatesBeforeScanning.Axis[2],
					axesStatesBeforeScanning.Axis[3]);

				if (DeviceInfo.Current.hasMotorizedElevator())
				{
					// The logged value subtracts the motor's null-position elevator offset, while
					// the move uses the raw saved position.
					this.m_log.Info($"Moving elevator to {elevatorPositionBeforeScanning - this.m_scanner.GetMotor().MotorInfo.getNullPos().ElevatorInMM}");
					this.m_scanner.Card.MoveElevatorToAbsolutePosition(elevatorPositionBeforeScanning);
				}
			}

			// The remove-articulator dialog is shown only when the scan was not aborted by an
			// exception.
			if (abortingWithException)
			{
				this.m_log.Info("Aborted articulator scan...");
			}
			else
			{
				this.m_log.Info("Finished articulator scan...");

				// Show correction dialog after scan is finished - we don't want to show this while scanning...
				if (!isDetachableSpinAxis)
				{
					this.OnShowSelectionBox?.Invoke(Scanner.CreateRemoveArticulatorDialogArgs(), true);
				}
			}

			if (!isDetachableSpinAxis)
			{
				// The standard ramp is restored before any held exception is rethrown.
				this.m_scanner.Card.SendRampParameterStandard();
			}

			if (abortingWithException)
			{
				throw abortException;
			}
		}

		/// <summary>
		/// Measurements come from CreateMeasurementInformationList. An empty list skips processing
		/// but still moves to service position and joins the workers. A caught exception is
		/// rethrown only when no abort was requested.
		/// </summary>
		private void PerformGlobal3DScan(string baseFileName, ScanInfo scanInfo, DentalArch dentalArch, bool overrideStrategyWithComplexStrategy)
		{
			this.m_log.Debug(
				$"performStandard3DScan() based on ONE dental arch - scan type: [{dentalArch.ScanType}], presentation mode: [{scanInfo.PresentationMode}], scan layer [{scanInfo.ScanLayer}]");

			this.m_log.Info("Starting standard scan...");

			// Initialize threads for thread-related events
			this.m_scanner.SetAbort(false);

			this.m_scanner.StartWorkerThreads(baseFileName, scanInfo);

			// Setup progressbar
			this.m_scanner.ProgressInit(ProgressType.Scan3D);

			Exception scanException = null;

			try
			{
				var measurementList = this.m_scanner.CreateMeasurementInformationList(scanInfo, dentalArch, overrideStrategyWithComplexStrategy);
				if (measurementList.Count > 0)
				{
					this.m_scanner.ProcessMeasurements(measurementList);
					// Allow 'processing thread' to abort w/o waiting times
					lock (this.m_scanner.Process3DDataAbortSignalLock)
					{
						this.m_scanner.HandleAbortInProcessingThread = true;
					}
				}
			}
			catch (Exception exception)
			{
				this.m_log.Error(exception, "Exception in performStandard3DScan");
				scanException = exception;
			}

			// in line mode: show 'please remove manual scan object' dialog at the end of the scanning range
			if (scanInfo.SingleShotMode)
			{
				this.OnShowSelectionBox?.Invoke(Scanner.CreateRemoveManualScanObjectDialogArgs(), true);
			}

			// Move 2 reference position after scanning
			this.m_scanner.FireMove2ServicePosition();

			// Wait for Threads to terminate
			this.m_scanner.WaitForWorkerThreads();

			// Example: if the user aborts and ProcessMeasurements throws, Is3dScanningToBeAborted
			// is true and nothing is thrown, so the caller's abort check reports the failure.
			if (scanException != null && !this.m_scanner.Is3dScanningToBeAborted)
			{
				throw scanException;
			}

			this.m_log.Info("performStandard3DScan() DONE.");
		}

		private void PerformPresentation3DScan(
			string baseFileName,
			ScanInfo scanInfo,
			DentalArch dentalArch,
			ToothPresentationGroup presentationGroup)
		{
			this.m_log.Debug($"PerformPresentation3DScan()");

			this.m_scanner.SetAbort(false);

			// The group id is passed to the worker threads along with the file name and scan info.
			this.m_scanner.StartWorkerThreads(baseFileName, scanInfo, presentationGroup.Id);

			// Setup progressbar
			this.m_scanner.ProgressInit(ProgressType.Scan3D);

			Exception scanException = null;

			try
			{
				// This mutates the caller's scanInfo. For example, a Contact-layer scan with mode
				// Undefined leaves here as TeethDetectionFast, while InteriorAndContact keeps its
				// mode.
				if (scanInfo.ScanLayer != ScanLayerType.InteriorAndContact)
				{
					if (scanInfo.PresentationMode == PresentationType.TeethDetection ||
						scanInfo.PresentationMode == PresentationType.Undefined)
					{
						scanInfo.PresentationMode = PresentationType.TeethDetectionFast;
					}
				}

				var measurementList = this.m_scanner.GetScanStrategyForPresentationGroup(scanInfo.PresentationMode, presentationGroup, dentalArch);
				this.m_scanner.ProcessMeasurements(measurementList);
			}
			catch (Exception exception)
			{
				this.m_log.Error(exception, "Exception in PerformPresentation3DScan");
				scanException = exception;
			}

			// Move 2 reference position after scanning
			this.m_scanner.FireMove2ServicePosition();

			// Wait for Threads to terminate
			this.m_scanner.WaitForWorkerThreads();

			if (scanException != null && !this.m_scanner.Is3dScanningToBeAborted)
			{
				throw scanException;
			}
		}
	}
}
