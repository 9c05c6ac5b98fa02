/*
 * Drives a 3D scan of a dental arch or of a single scan object, from choosing a strategy to
 * shutting down afterwards. A named strategy becomes a list of axis positions, which
 * processMeasurements runs. Meanwhile a measuring thread and a 3D-data processing thread, started
 * by startWorkerThreads, share the Queue3DData queue, the m_MessungActive flag and the
 * ourAxesMovementIsFinished event. Each scan calls startWorkerThreads before measuring and
 * waitForWorkerThreads afterwards, which stops the measuring thread first and then joins the
 * processing thread. The processing thread's CancellationTokenSource and abort flag are created,
 * cancelled and disposed only under s_process3DDataAbortSignalLock. After the global pass, tooth
 * presentation groups are scanned one by one under user dialog control, and a calibration helper
 * measures a cylinder height and a sphere distance from a point file.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections;
using System.Diagnostics;
using System.Threading;
using System.IO;
using System.Numerics;
using ScanModeling;
using PmtWrapper;
using TallaRel;
using ScanModeling.Objects;
using Point = System.Drawing.Point;
using MelbeRix;
using DentInfoModul;
using Tools;
using MotorControl;
using CameraWrapper;
using SO_Resources;
using MelbeRix.FileExt;
using AlneVik;
using static RaltaTor.VecMath;
using SO_ProcessModes;
using DalroTec;
using ProjectorAPI;
using SO_Celesta.Manager.Computation;
using SO_PointCloudNativeWrapper;
using SO_StereoSensor.Processing;
using SO_StereoSensor.Colouring;
using SO_StereoSensorFacade;
using static MelbeRix.Files;
using SO_SensorProcessing;
using static ScanDataProcessing.Common.Processing;
using SO_ScanPlanning;

using ScanDataProcessing.Interfaces;
using MultiViewRegistration;
using MeasurementInformation = SO_StereoSensorFacade.MeasurementInformation;
using MeasurementInformationList = SO_StereoSensorFacade.MeasurementInformationList;
using Matrix = System.Numerics.Matrix4x4;


#pragma warning disable IDE0052
namespace ActivityControl
{
	public partial class TalreTor : IDisposable
	{
		#region instance methods
		/// <summary>
		/// Picks the global strategy by the first rule that matches: the complex override, then a
		/// strategy named in scanInfo, then scan type or presentation mode, then reconstruction
		/// types, then substructure, and otherwise a strategy derived from the teeth. Any exception
		/// from selection, measuring or presentation is logged and swallowed, so the
		/// service-position move and the worker-thread shutdown at the end still run.
		/// </summary>
		void performStandard3DScan(ThreadArgs args)
		{
			log.Debug("performStandard3DScan() based on ONE dental arch - scan type: [{0}], presentation mode: [{1}], scan layer [{2}]", args.dentalArch.ScanType, GlobalMembers.PresentationMode2Str(args.scanInfo.PresentationMode), args.scanInfo.ScanLayer);
			log.Info("Starting standard scan...");
			SetAbort(false);

			History.ClearHistory();
			// The worker threads are started before any measurement and joined again by
			// waitForWorkerThreads at the end of this method.
			startWorkerThreads(args.baseFileName, args.scanInfo);

			ProgressInit(eProgress.eProgress33);

			// An unknown strategy name yields an empty list, and then processMeasurements is
			// skipped and only the presentation step runs.
			MeasurementInformationList raster = new MeasurementInformationList();
			try
			{
				// for non-fast mode scans with complex strategy used (wider wedge offset)
				if (args.overrideStrategyWithComplexStrategy)
				{
					raster = getMeasurementListForScanStrategy("GlobalEnhanced", false);
				}
				// new DS scan logic
				else if (args.scanInfo.ScanStrategy != null)
				{
				raster = getMeasurementListForScanStrategy(args.scanInfo.ScanStrategy , false);
				}
				else if (args.dentalArch.ScanType == DentalArchScanType.SecondOrderStructure || args.scanInfo.PresentationMode == PresentationType.CompleteJawPresentationFast)
				{
					raster = getMeasurementListForScanStrategy("CompleteJawFast", false);
				}
				else if (args.dentalArch.ScanType == DentalArchScanType.WholeArch || args.scanInfo.PresentationMode == PresentationType.CompleteJawPresentation)
				{
					raster = getMeasurementListForScanStrategy("CompleteJaw", false);
				}
				else if (args.dentalArch.ContainsReconstruction(ReconstructionType.PartialFramework))
				{
					raster = getMeasurementListForScanStrategy("PartialFramework", false);
				}
				else if (args.dentalArch.ContainsReconstruction(ReconstructionType.PartialCasting))
				{
					raster = getMeasurementListForScanStrategy("CompleteJaw", false);
				}
				else if (args.dentalArch.ContainsReconstruction(ReconstructionType.Crown) || args.dentalArch.ContainsReconstruction(ReconstructionType.Bridge))
				{
					raster = getMeasurementListForScanStrategy("ProvisionalCrown", false);
				}
				else if (args.dentalArch.IsWithSubStructure())
				{
					raster = getMeasurementListForScanStrategy("OffsetSubstructure", false);
				}

				else
				{
					log.Debug("Determine scan strategy for teeth indices");
					ArrayList possibleStrategies = GetGlobalStrategyNames(args.dentalArch);
					// The toothless strategies are dropped only when other candidates exist, so a
					// lone toothless candidate can still be chosen.
					if (possibleStrategies.Count > 1)
					{
						possibleStrategies.Remove("UpperJawToothless");
						possibleStrategies.Remove("LowerJawToothless");
					}
					string strategy4Global = getFinalStrategy(possibleStrategies);
					// Presentation mode can override the tooth-derived choice: full multi-die-plus
					// always wins, and multi-die uses the complex global only on the master layer
					// with a segment to present.
					if (args.scanInfo.PresentationMode == PresentationType.FullMultiDiePlusPresentation)
					{
						strategy4Global = "multiDie+_Global";
					}
					else if (args.scanInfo.ScanLayer == ScanLayerType.Master && args.scanInfo.PresentationMode == PresentationType.MultiDiePresentation && args.dentalArch.HasSegmentToBePresented())
					{
						strategy4Global = "multiDieGlobalComplex";
					}
					log.Debug("Selected scan strategy for global scan: [{0}]", strategy4Global);
					// Resets the 2D picture position to 0 before the global strategy's
					// measurements are added at the current position.
					setPicPos2D(0);
					Add3DMessung4CurrPos(raster, new StrategyInformation(strategy4Global));
				}

				// do measurements based on the measurement list
				if (raster.Count > 0)
				{
					processMeasurements(raster);
					// Set under the abort lock once the global measurements are done;
					// startProcessingThread and stopProcessingThread reset it to false.
					lock (s_process3DDataAbortSignalLock)
					{
						s_handleAbortInProcessingThread = true;
					}
				}

				// Multi-die presentation is kept for the master layer only; on other layers it
				// falls back to 2nd-die presentation when the device supports it, and otherwise to
				// every-tooth presentation.
				if (args.scanInfo.ScanLayer != ScanLayerType.Master)
				{
					if (args.scanInfo.PresentationMode == PresentationType.MultiDiePresentation ||
						args.scanInfo.PresentationMode == PresentationType.FullMultiDiePlusPresentation)
					{
						log.Debug("Scan layer not master and presentation mode multiDie => fall back to 2ndDie or every tooth");
						args.scanInfo.PresentationMode = (DeviceInfo.Current.Is2ndStumpAvailable) ? PresentationType.The2ndDiePresentation
							: PresentationType.EveryToothPresentation;
					}
				}

				switch (args.scanInfo.PresentationMode)
				{
					case PresentationType.NoPresentation:
						break;
					case PresentationType.The1stDiePresentation:
					case PresentationType.The2ndDiePresentation:
					case PresentationType.EveryToothPresentation:
					case PresentationType.ToothPresentationGroup:
						// The plan is kept in m_presentationScanPlan and walked group by group by
						// PerformToothPresentationInObjectHolder.
						m_presentationScanPlan = new DentalPresentationScanPlan(args.dentalArch, args.scanInfo.PresentationMode);
						PerformToothPresentationInObjectHolder(args, m_presentationScanPlan);
						break;
					case PresentationType.MultiDiePresentation:
						// Multi-die presentations are only signalled through events here; this
						// method runs no measurements for them.
						TriggerMultiDiePresentation();
						break;
					case PresentationType.FullMultiDiePlusPresentation:
						TriggerMultiDiePlusPresentation();
						break;
					case PresentationType.CompleteJawPresentation:
					case PresentationType.CompleteJawPresentationFast:
						log.Debug("No presentation for complete jaw (fast)");
						break;
					default:
						break;
				}
			}
			catch (Exception e)
			{
				log.Error(e, "DoList3DScann abort! Exception occurred in Do3DScann");
			}

			// In single-shot mode the removal prompt is shown even when an exception was caught
			// above.
			if (args.scanInfo.SingleShotMode)
				ehShowSelectionBox?.Invoke(this, CreateRemoveManualScanObjectDialogArgs());

			fireMove2ServicePosition();
			waitForWorkerThreads();

			log.Info("performStandard3DScan() DONE.");
		}

		/// <summary>
		/// Picks the candidate with the most measurements and breaks ties by DentalScanObject
		/// priority, starting from "Global" with a count of 0. Example: A with 12 and B with 12,
		/// where B has the higher priority, gives B; a later C with 15 replaces it. An empty list
		/// returns "Global". When all counts are 0, a candidate wins only if its priority is above
		/// that of "Global".
		/// </summary>
		private string getFinalStrategy(ArrayList possibleStrategies)
		{
			string strategy = "Global";

			int maxMeasurements = 0;
			for (int i = 0; i < possibleStrategies.Count; i++)
			{
				string sStrategy = (string)possibleStrategies[i];
				int nMeasurements = CountMeasurements(sStrategy);
				log.Debug("Strategy [{0}] has [{1}] measurements and priority [{2}]", sStrategy, nMeasurements, DentalScanObject.GetPriority(sStrategy));
				if (nMeasurements > maxMeasurements)
				{
					maxMeasurements = nMeasurements;
					strategy = sStrategy;
				}
				else if ((nMeasurements == maxMeasurements) && (DentalScanObject.GetPriority(sStrategy) > DentalScanObject.GetPriority(strategy)))
				{
					strategy = sStrategy;
				}
			}
			return strategy;
		}

		/// <summary>
		/// Unlike performStandard3DScan, an exception from processMeasurements is not swallowed:
		/// cleanup runs and the exception is rethrown to the caller. useNewStrategyFormat selects
		/// which loader turns scanObject.ScanStrategy into axis positions.
		/// </summary>
		void performScanObject3DScan(string baseFileName, ScanInfo scanInfo, ScanObject scanObject, bool useNewStrategyFormat)
		{
			log.Info("Starting 3D scan...");
			ProgressInit(eProgress.eProgress33);
			SetAbort(false);
			History.ClearHistory();
			startWorkerThreads(baseFileName, scanInfo);

			MeasurementInformationList raster = null;
			if (useNewStrategyFormat)
			{
				raster = getMeasurementListForScanStrategyWithNewFormat(scanObject.ScanStrategy, false);
			}
			else
			{
				raster = getMeasurementListForScanStrategy(scanObject.ScanStrategy, false);
			}

			try
			{
				processMeasurements(raster);
			}
			catch
			{
				// abort of scan - still need to clean up properly
				log.Warn("3D scan may have been aborted. Stop scanning, move to service position.");
				// Cleanup mirrors the normal path, so the axes reach the service position and both
				// worker threads are joined before the rethrow.
				fireMove2ServicePosition();
				waitForWorkerThreads();

				// re-throw to trigger abort of scan process
				throw;
			}

			fireMove2ServicePosition();
			waitForWorkerThreads();
			log.Info("Finished 3D scan");
		}

		/// <summary>
		/// Raises the event only when a handler is attached; with no handler the call only logs.
		/// </summary>
		private void TriggerMultiDiePresentation() 
		{ 
			log.Debug("TriggerMultiDiePresentation()");
			ehOnTriggerMultiDiePresentation?.Invoke();
		}

		private void TriggerMultiDiePlusPresentation()
		{
			log.Debug("TriggerMultiDiePlusPresentation()");
			ehOnTriggerMultiDiePlusPresentation?.Invoke();
		}

		/// <summary>
		/// Builds one measurement list for a group by appending each tooth's strategy measurements
		/// in turn and tagging them with that tooth's index.
		/// </summary>
		MeasurementInformationList GetScanStrategyForPresentationGroup(PresentationType presentationMode, ToothPresentationGroup group, DentalArch dentalArch)
		{
			MeasurementInformationList strategy = new MeasurementInformationList();
			log.Debug("Iterating over [{0}] teeth", group.getNumberOfTeeth());
			for (int lauf = 0; lauf < group.getNumberOfTeeth(); lauf++)
			{
				ToothToBeScanned tba = group.getTooth(lauf);
				// Remembers where this tooth's measurements begin, so only the entries appended
				// for it get the tooth tagged below.
				int nMeasurementIndex = strategy.Count;

				// get default name
				string strategyName = dentalArch.GetSingleTooth(tba.Index).GetPresentationScanStrategyName(presentationMode);
				log.Info("Default scan strategy for tooth presentation: [{0}]", strategyName);

				// only use the correct presentation strategy for the given tooth - virtual teeth need to be ignored
				// here but can be presented next in their place (e.g., full global)
				if (DeviceInfo.Current.IsSegmentationModeAvailable)
				{
					// For intermediate teeth, the connected run from first to last index decides
					// the strategy. Example: first 3 and last 7 give 5 sets; teeth 4 and 6 are
					// skipped because (index - 3) % 2 is 1, tooth 3 gets SegmentationLeft, 7 gets
					// SegmentationRight and 5 gets SegmentationMiddle. In a run of two, the ends
					// get Left and Right; a run of one keeps the default name.
					if (dentalArch.GetSingleTooth(tba.Index).Type == eMType.INTERMED)
					{
						bool bIsFirst = false;
						bool bIsLast = false;
						int iIndexOfFirstToothInList = dentalArch.GetSingleTooth(tba.Index).GetIndexOfFirstToothOfConnectedTeeth(false);
						int iIndexOfLastToothInList = dentalArch.GetSingleTooth(tba.Index).GetIndexOfLastToothOfConnectedTeeth(false);
						int iNumberOfIntermedSets = iIndexOfLastToothInList - iIndexOfFirstToothInList + 1;
						int iNumberOfIntermeds = 2;

						if (tba.Index == iIndexOfFirstToothInList)
						{
							bIsFirst = true;
						}
						if (tba.Index == iIndexOfLastToothInList)
						{
							bIsLast = true;
						}

						if (iNumberOfIntermedSets > 2)   // more then one Intermed Set with the Index set is not allowed
						{
							// continue drops this tooth entirely, so it adds no measurements and
							// gets no tagging.
							if (((tba.Index - iIndexOfFirstToothInList) % iNumberOfIntermeds != 0) && !bIsLast && !bIsFirst)
								continue;
						}

						if (bIsLast && bIsFirst)   // more then one set with just one tooth(intermed) - measure like VirtualTooth
						{
							strategyName = dentalArch.GetSingleTooth(tba.Index).GetPresentationScanStrategyName(presentationMode);
						}
						else if (bIsFirst)
						{
							strategyName = "SegmentationLeft";
						}
						else if (bIsLast)
						{
							strategyName = "SegmentationRight";
						}
						else if (iNumberOfIntermedSets > 2)
						{
							strategyName = "SegmentationMiddle";
						}
					}
				}
				log.Info("Final scan strategy for tooth presentation: [{0}]", strategyName);

				log.Debug("selecting scan strategy name: [{0}]", strategyName);

				// Holds one picture-position angle per tooth index; tba.Index must be 0 to 15, or
				// the lookup throws IndexOutOfRangeException. Example: index 5 sets position 45.
				int[] angles =
				{
					10, 10, 10, 20, 20, 45, 45, 90, 90, 135, 135, 160, 160, 170, 170, 170
				};
				setPicPos2D(angles[tba.Index]);
				Add3DMessung4CurrPos(strategy, new StrategyInformation(strategyName));

				{
					int nMessungenEnde = strategy.Count;
					// Tags every entry appended since nMeasurementIndex; if nothing was added, the
					// loop runs zero times.
					for (int j = 0; j < nMessungenEnde - nMeasurementIndex; j++)
					{
						strategy[j + nMeasurementIndex].TeethOfInterest.addTooth(tba.Index, false);
					}
				}
			}
			return strategy;
		}

		/// <summary>
		/// Walks the presentation plan while the user chooses, per group, to scan, repeat, skip or
		/// rescan; the loop ends when the plan returns a null group. The worker threads are joined
		/// and restarted first, so the presentation scan starts with new threads and a new queue.
		/// </summary>
		private void PerformToothPresentationInObjectHolder(ThreadArgs args, DentalPresentationScanPlan presentationScanPlan)
		{
			log.Debug("PerformToothPresentationInObjectHolder()");

			waitForWorkerThreads();
			startWorkerThreads(args.baseFileName, args.scanInfo);

			// Time stamp of the last scanned or skipped group; Repeat deletes the point files
			// created after it.
			string sLastTimeStamp = "";
			/**
			 * @remarks: REMOVABLE -  remove the missing teeth bi hand from the stump  don't show statindic part
			 */
			var removableTeeth = args.dentalArch.RemovableTeeth();

			log.Debug("Iterating over [{0}] presentation groups", presentationScanPlan.getNumberOfPresentationGroups());

			ToothPresentationGroup currentGroup = presentationScanPlan.CurrentGroup;
			while (currentGroup != null)
			{
				log.Debug("Tooth group {0}", string.Join(", ", currentGroup.getTeethIndices()));
				var strategy = GetScanStrategyForPresentationGroup(args.scanInfo.PresentationMode, currentGroup, args.dentalArch);

				// Removable teeth outside this group are passed to the dialog as the other teeth.
				var otherTeeth = new HashSet<int>(removableTeeth);
				otherTeeth.ExceptWith(currentGroup.getTeethIndices());

				var action = PrepareAndInvokeToothPresentationDialog(args, currentGroup, otherTeeth, presentationScanPlan.getNumberOfPresentationGroups());

				// Repeat clears the queued processing data, deletes the last group's point files
				// and steps back, so the previous group is offered again.
				if (action == Actions.ActionType.Repeat)
				{
					restartProcessingThread(args.scanInfo);
					deletePCMsCreatedAfter(sLastTimeStamp);
					currentGroup = presentationScanPlan.GoToPreviousGroup();
				}
				else if (action == Actions.ActionType.Skip)
				{
					// Skip moves the time stamp forward without scanning, so a later Repeat keeps
					// the files made before the skip.
					sLastTimeStamp = GetDateTimeID();
					currentGroup = presentationScanPlan.GoToNextGroup();
				}
				else if (action == Actions.ActionType.RescanMode)
				{
					// The plan steps back and forward around the rescan wait; currentGroup is not
					// reassigned, so the same group is offered again afterwards.
					presentationScanPlan.GoToPreviousGroup();
					WaitInRescanMode();
					presentationScanPlan.GoToNextGroup();
				}
				else
				{
					// Any other action scans the group, optionally hiding all earlier measurements
					// in the viewer first.
					if (Settings.HideGlobalScanDuringPresentationScanning)
					{
						Action<bool> hideAll = m_Viewer3DControl.SetAllMeasurementsVisibility;
						EventHandling.invokeIfRequired(m_Viewer3DControl, hideAll, false);
					}
					// Taken before measuring, so a later Repeat deletes the point files created
					// from here on.
					sLastTimeStamp = GetDateTimeID();

					Stopwatch time = Stopwatch.StartNew();

						processMeasurements(strategy, time);

					// From now on only this group's teeth count as removable, so the next dialog
					// lists them as the other teeth.
					removableTeeth = new HashSet<int>(presentationScanPlan.CurrentGroup.getTeethIndices());
					// Before each rescan wait, the worker threads are joined and started again.
					if (Settings.IsToAlwaysSwitchToRescanModeAfterToothPresentation)
					{
						waitForWorkerThreads();
						startWorkerThreads(args.baseFileName, args.scanInfo);
						WaitInRescanMode();
					}
					else if (currentGroup == presentationScanPlan.LastGroup && Settings.HideGlobalScanDuringPresentationScanning)
					{
						// After the last group, with the global scan hidden, one final rescan wait
						// runs with the argument false.
						waitForWorkerThreads();
						startWorkerThreads(args.baseFileName, args.scanInfo);
						WaitInRescanMode(false);
					}

					currentGroup = presentationScanPlan.GoToNextGroup();
				}
			}
		}

		/// <summary>
		/// Removes from the viewer every point file whose name shows it was created after
		/// timestamp; with no viewer it does nothing. Paths are gathered in a first pass and
		/// removed in a second, each through invokeIfRequired on the viewer control.
		/// </summary>
		void deletePCMsCreatedAfter(string timestamp)
		{
			if (m_Viewer3DControl == null)
			{
				log.Debug("Ignoring call to 'deletePCMsCreatedAfter', 'm_Viewer3DControl' was not initialized");
				return;
			}
			List<PcmFilePath> pcms = m_Viewer3DControl.StatusInfo.GetPCMs();
			List<string> pcmsToBeDeleted = new List<string>();

			for (int i = 0; i < pcms.Count; i++)
			{
				if (fileWasCreatedAfter(pcms[i].Filename, timestamp))
				{
					pcmsToBeDeleted.Add(pcms[i].Path);
					log.Debug("deletePCMsCreatedAfter timestamp: " + timestamp + " PcmFile to delete: " + pcms[i].Path);
				}
			}

			Action<string> action = m_Viewer3DControl.RemoveAndDelete;
			for (int i = 0; i < pcmsToBeDeleted.Count; i++)
			{
				String localPcmsToBeDeleted = pcmsToBeDeleted[i];
				EventHandling.invokeIfRequired(m_Viewer3DControl, action, localPcmsToBeDeleted);
			}
		}

		/// <summary>
		/// Any measuring or processing thread still running is aborted and joined first, so the old
		/// threads are gone before new ones are created. Then the flags and the axes event are
		/// reset and a new queue is created. The measuring thread is started next and the
		/// processing thread last.
		/// </summary>
		void startWorkerThreads(string baseFileName, ScanInfo scanInfo)
		{
			log.Trace("startWorkerThreads()");

			if (ourMeasuringThread != null && ourMeasuringThread.IsAlive)
			{
				ourMeasuringThread.Abort();
				ourMeasuringThread.Join();
				ourMeasuringThread = null;
			}

			if (our3DDataProcessingThread != null && our3DDataProcessingThread.IsAlive)
			{
				our3DDataProcessingThread.Abort();
				our3DDataProcessingThread.Join();
				our3DDataProcessingThread = null;
			}

			m_MessungActive = true;
			m_MessenThreadFinished = false;

			// Replaced on each start, which drops any entries left from the previous run.
			Queue3DData = new Queue();

			// Reset before the measuring thread starts, so it begins with the event unsignalled.
			ourAxesMovementIsFinished.Reset();

			ourMeasuringThread = Threading.CreateNamedThread("measuring thread", MessenThread);
			ourMeasuringThread.Start(new ThreadArgs(baseFileName, scanInfo));

			// create and start new processing thread
			our3DDataProcessingThread = null;
			startProcessingThread(scanInfo);
		}

		/// <summary>
		/// Neither step cancels the processing thread; it is joined until it returns by itself,
		/// after the measuring thread has ended.
		/// </summary>
		void waitForWorkerThreads()
		{
			log.Trace("waitForWorkerThreads()");

			stopScanThread();
			stopProcessingThread();
		}

		void stopScanThread()
		{
			// Clearing the flag and setting the event together end the measuring run. Join then
			// blocks until the thread exits; with no thread it returns at once.
			m_MessungActive = false;

			ourAxesMovementIsFinished.Set();

			if (ourMeasuringThread != null)
			{
				ourMeasuringThread.Join();
			}
		}

		/// <summary>
		/// Cancels the current processing token if one exists; the null check covers calls before
		/// any start or after stopProcessingThread has cleared it.
		/// </summary>
		private void SetAbortProcess3DDataThreadSignal()
		{
			lock (s_process3DDataAbortSignalLock)
			{
				var s_localAbortSignal = s_process3DDataAbortSignal;
				if (s_localAbortSignal == null)
				{
					return;
				}
				s_localAbortSignal.Cancel();
			}
		}

		/// <summary>
		/// The source is replaced under the lock, so a concurrent SetAbortProcess3DDataThreadSignal
		/// sees either the old source or the new one. The abort flag is reset before the new thread
		/// starts.
		/// </summary>
		void startProcessingThread(ScanInfo scanInfo)
		{
			lock (s_process3DDataAbortSignalLock)
			{
				s_process3DDataAbortSignal?.Dispose();
				s_process3DDataAbortSignal = new CancellationTokenSource();
				s_handleAbortInProcessingThread = false;
			}

			our3DDataProcessingThread = Threading.CreateNamedThread("process 3D data thread", Process3DDataThread);
			our3DDataProcessingThread.Start(scanInfo);
		}

		/// <summary>
		/// Joins first and only then disposes and clears the cancellation source, so the source
		/// outlives the thread.
		/// </summary>
		void stopProcessingThread()
		{
			if (our3DDataProcessingThread != null)
			{
				our3DDataProcessingThread.Join();
				our3DDataProcessingThread = null;
			}

			lock (s_process3DDataAbortSignalLock)
			{
				s_process3DDataAbortSignal?.Dispose();
				s_process3DDataAbortSignal = null;
				s_handleAbortInProcessingThread = false;
			}
		}

		/// <summary>
		/// Requires our3DDataProcessingThread to be non-null. After the abort, stopProcessingThread
		/// joins and disposes the token, queued 3D data is cleared through a synchronized wrapper,
		/// and a new thread starts with a new token.
		/// </summary>
		void restartProcessingThread(ScanInfo scanInfo)
		{
			our3DDataProcessingThread.Abort(); // ultimatives brett vor den kopp, ist aber noch in beta
			stopProcessingThread();

			Queue.Synchronized(Queue3DData).Clear();
			startProcessingThread(scanInfo);
		}

		/// <summary>
		/// Expands a named strategy into axis positions: each wedge entry adds one measurement per
		/// spin angle, with the spin shifted by 90. Example: wedge 30 with spins 0 and 45 gives
		/// positions (0, 0, 90, 30) and (0, 0, 135, 30). An unknown name gives an empty list.
		/// </summary>
		MeasurementInformationList getMeasurementListForScanStrategy(string strategyName, bool bOptimizeOrder)
		{
			log.Debug("getMeasurementListForScanStrategy() strategy: [{0}] optimize order: [{1}]", strategyName, bOptimizeOrder ? "yes" : "no");

			MeasurementInformationList raster = new MeasurementInformationList(bOptimizeOrder);
			StrategyInformation strategy = new StrategyInformation(strategyName);

			Strategy oStrategy = m_StrategyList.GetStrategy(strategyName);
			if (oStrategy != null)
			{
				ArrayList spins = oStrategy.WippeList;
				for (int i = 0; i < spins.Count; i++)
				{
					Position4Wippe w = (Position4Wippe)spins[i];
					int iWippe = w.Wippe;
					for (int j = 0; j < w.Count; j++)
					{
						int iHaupt = w.Haupt[j];
						raster.Add(new MeasurementInformation(new AxesInformation(new AxesPosition(0, 0, iHaupt + 90, iWippe)), strategy, false));
					}
				}
			}
			return raster;
		}

		/// <summary>
		/// Same mapping as getMeasurementListForScanStrategy, but with one measurement per
		/// instruction in list order; a null instruction list gives an empty list.
		/// </summary>
		MeasurementInformationList getMeasurementListForScanStrategyWithNewFormat(string strategyName, bool bOptimizeOrder)
		{
			log.Debug("getMeasurementListForScanStrategy() strategy: [{0}] optimize order: [{1}]", strategyName, bOptimizeOrder ? "yes" : "no");

			MeasurementInformationList raster = new MeasurementInformationList(bOptimizeOrder);
			StrategyInformation strategy = new StrategyInformation(strategyName);

			List<MeasurementInstruction> instructions = getMeasurementInstructions(strategyName);
			if (instructions != null)
			{
				foreach (var instruction in instructions)
				{
					int iWippe = instruction.wedgeAngle;
					int iHaupt = instruction.spinAngle;
					raster.Add(new MeasurementInformation(new AxesInformation(new AxesPosition(0, 0, iHaupt + 90, iWippe)), strategy, false));
				}
			}

			return raster;
		}
		
		/// <summary>
		/// Both outputs start at -1 and keep that value when a step does not succeed; a failed
		/// position search or a failed load throws instead.
		/// </summary>
		private void CalcCalibrationDistances(string filename, CalibrationData pcd, int measurementNumber, ref double sphereDistance, ref double cylinderHeight, bool isPCM)
		{
			cylinderHeight = -1.0;
			sphereDistance = -1.0;

			float height = -1;
			float xc = height, yc = height;
			float angle = height;
			double sphere1x = 0.0;
			double sphere2x = sphere1x;
			double sphere2y = sphere1x;
			double sphere1z = sphere1x;
			double sphere1y = sphere1x;
			double sphere2z = sphere1x;

			if (FindPositionOfCylinderAndSpheres(filename, measurementNumber, ref xc, ref yc, ref angle, ref sphere1x, ref sphere1y, ref sphere1z, ref sphere2x, ref sphere2y, ref sphere2z) == false)
			{
				throw new Exception($"Calculation of FindPositionOfCylinderAndSpheres failed for {filename}");
			}

			Points3D points3D = null;
			try
			{
				// CalcHeight is tried at most twice, reloading the points each time and passing
				// the attempt index; the second try happens only when the first returns 1.
				// Example: 1 then 0 gives a height; 1 twice, or any value other than 0, leaves
				// both outputs at -1.
				var firstAttemptOfCylinderColumnAppoximationResult = 1;
				for (var i = 0; i < 2 && 1 == firstAttemptOfCylinderColumnAppoximationResult; ++i)
				{
					// Disposes the previous attempt's points before reloading.
					points3D?.Dispose();
					points3D = LoadPoints3D(filename);
					if (points3D == null)
					{
						throw new Exception($"Could not load {filename}");
					}
					firstAttemptOfCylinderColumnAppoximationResult = points3D.CalcHeight(xc, yc, angle, pcd, i,
						measurementNumber, isPCM);
				}

				if (firstAttemptOfCylinderColumnAppoximationResult == 0)
				{
					// The height is read from pcd, which was passed to CalcHeight.
					cylinderHeight = pcd.height10;
					log.Debug($"Searching for sphere 1 at: ( {sphere1x}, {sphere1y}, {sphere1z} )");
					log.Debug($"Searching for sphere 2 at: ( {sphere2x}, {sphere2y}, {sphere2z} )");

					Ball BallData1 = points3D.GetBall((float)sphere1x, (float)sphere1y, (float)sphere1z);
					Ball BallData2 = points3D.GetBall((float)sphere2x, (float)sphere2y, (float)sphere2z);

					// The distance is set only when both spheres were found and fitted; otherwise
					// it stays -1 while the height keeps its value.
					if (BallData1 != null && BallData1.done && BallData2 != null && BallData2.done)
					{
						sphereDistance = BallData1.Distance(BallData2);
						log.Debug($"Sphere 1 center: ( {BallData1.xm}, {BallData1.ym}, {BallData1.zm} )");
						log.Debug($"Radius: {BallData1.radius}, +-{BallData1.sigma}");
						log.Debug($"Sphere 2 center: ( {BallData2.xm}, {BallData2.ym}, {BallData2.zm} )");
						log.Debug($"Radius: {BallData2.radius}, +-{BallData2.sigma}");
						log.Debug($"Distance between sphere 1 and sphere 2: {sphereDistance}");
					}

					BallData1 = null;
					BallData2 = null;
				}
			}
			finally
			{
				// Disposes whichever point set was loaded last, also when an exception is thrown.
				points3D?.Dispose();
			}
		}
		#endregion
	}
}
