/*
 * Drives the scanner's user-interface device around the start of a scan, then handles the window's
 * menu commands, progress updates and shutdown. While the bite device is held it projects one
 * colored circle per tooth and re-projects whenever the 2D view moves a tooth. Elsewhere it arms
 * the touchscreen start button or accepts a tab chosen on the device. Each start or tab handler is
 * attached right after EnterState, next to a ChangingState handler that detaches both once the
 * armed state is left. Start3DScan runs Prepare3DScan, awaits one of three scan triggers and
 * passes the result to On3DScanFinished, which finishes on the UI thread. OnClosing asks for
 * confirmation, parks the axes, saves, and then releases and disposes the scanner objects in
 * order.
 */
using ActivityControl;
using ActivityControl.Actions;
using ActivityGUIElements;
using ActivityGUIElements.FlatGUI;
using Automation;
using FlatGUIFramework;
using SO.ApplicationSettings.Properties;
using SO.ApplicationSettings.Runtime;
using SO.Licensing;
using SO.Logging;
using SO.SocketCommunication;
using SO.Version;
using CalviDex;
using BelvoVex;
using MelbeRix;
using RaltaTor;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Tools;
using UnitsNet;
using DentInfoModul;

namespace Activity
{
	internal partial  class MainWindow : WindowStateHandledForm, IAutomationClient, IProjectFolderProjectExecutorClient, IProjectExecutorClient, IDentalProjectExecutorClient, INorviZaProjectExecutorClient, ISelnoTiaProjectExecutorClient, ISocketCommunicationClient
	{
		/// <summary>
		/// Builds one entry per tooth visualization in the view, so an empty visualization yields
		/// an empty list. Each tooth's pixel position goes to 3D micrometre coordinates through the
		/// view's 2D scan data. It then passes through the scanner's axis-corrected transform into
		/// mounting-plate-relative coordinates. The radius is taken in millimetres from the tooth
		/// info.
		/// </summary>
		private static List<(Vector3D position, Color color, Length radius)> CirclesToProjectOnTeeth(DentInfoModul.View2D view2D)
		{
			var colorsAndPositions = new List<(Vector3D position, Color color, Length radius)>();
			// The transform is read once per call from the current device info and applied to
			// every tooth.
			SimpleTrafo scannerCoordSystemTrafo = ActivityControl.Scanner.GetAxesMovementCorrectedToMountingPlateRelativeCoordinates(SO.ScannerInfo.DeviceInfo.Current);
			var prescanInfo = view2D.GetScan2DData();
			foreach (var toothVisualization in view2D.GetToothVisualization().Select(x => x.Value))
			{
				Vector3D transformedVector = scannerCoordSystemTrafo.getTransformedVector(prescanInfo.Get3DCoordinatesInMicroMeterFromPixelCoordinates(toothVisualization.ToothInfo.Position));
				colorsAndPositions.Add((transformedVector, toothVisualization.Color, Length.FromMillimeters(toothVisualization.ToothInfo.IlluminationRadius_mm)));
			}

			return colorsAndPositions;
		}

		private void StartProjectionForToothPositions()
		{
			// Removing before adding leaves at most one subscription of each handler, even if this
			// is called repeatedly; removing a handler that is not attached has no effect.
			m_scannerUserInterface.StartButtonClick -= HandleScannerUiStartButtonClick;
			m_scannerUserInterface.ChangingState -= DisconnectStartButtonOnPickTooth2DPositionsLeft;

			ScannerUiStateConfig config = new ScannerUiStateConfig
			{
				ProjectColoredPoints = CirclesToProjectOnTeeth(m_view2D)
			};
			// The handlers are attached only after the state is entered, so any ChangingState
			// raised by this EnterState does not reach the disconnect handler armed for it.
			m_scannerUserInterface.EnterState(ScannerUserInterface.State.HoldingInBiteDevice, config);

			m_scannerUserInterface.StartButtonClick += HandleScannerUiStartButtonClick;
			m_scannerUserInterface.ChangingState += DisconnectStartButtonOnPickTooth2DPositionsLeft;

			// The same remove-then-add pair keeps projection updates from being subscribed twice.
			m_view2D.TeethPositionChanged -= UpdateProjectedToothPositions;
			m_view2D.TeethPositionChanged += UpdateProjectedToothPositions;
		}

		/// <summary>
		/// Handlers armed for HoldingInBiteDevice detach themselves, and this handler too, only on
		/// a transition out of that state; a re-entry into the same state keeps them.
		/// </summary>
		private void DisconnectStartButtonOnPickTooth2DPositionsLeft(object sender, ScannerUserInterface.StateChangeEventArgs args)
		{
			if (args.From == ScannerUserInterface.State.HoldingInBiteDevice && args.To != ScannerUserInterface.State.HoldingInBiteDevice)
			{
				m_scannerUserInterface.StartButtonClick -= HandleScannerUiStartButtonClick;
				m_view2D.TeethPositionChanged -= UpdateProjectedToothPositions;

				m_scannerUserInterface.ChangingState -= DisconnectStartButtonOnPickTooth2DPositionsLeft;
			}
		}

		/// <summary>
		/// Entering NotScanning here leaves HoldingInBiteDevice, so the ChangingState handler armed
		/// in StartProjectionForToothPositions removes itself as a result.
		/// </summary>
		private void StopProjectionForToothPositions()
		{
			if (m_scannerUserInterface.IsProjectorAvailable)
			{
				m_scannerUserInterface.StartButtonClick -= HandleScannerUiStartButtonClick;
				m_view2D.TeethPositionChanged -= UpdateProjectedToothPositions;

				m_scannerUserInterface.EnterState(ScannerUserInterface.State.NotScanning);
			}
		}

		/// <summary>
		/// Moving a tooth in the 2D view only re-projects while the device still holds the bite
		/// device; in any other state the event is ignored. ReevaluateConfig updates the points
		/// without re-entering the state, so the state-change handlers stay attached.
		/// </summary>
		private void UpdateProjectedToothPositions(object sender, EventArgs args)
		{
			if (m_scannerUserInterface.CurrentState == ScannerUserInterface.State.HoldingInBiteDevice)
			{
				// The sender must be a View2D, as the cast throws for any other sender.
				DentInfoModul.View2D view2D = (DentInfoModul.View2D)sender;
				
				var config = new ScannerUiStateConfig
				{
					ProjectColoredPoints = CirclesToProjectOnTeeth(view2D)
				};

				m_scannerUserInterface.ReevaluateConfig(config);
			}
		}

		private void EnableTouchscreenStartButtonIn2DView()
		{
			// Turns off object detection and the projected button and lets the touchscreen poll
			// for the start button instead.
			ScannerUiStateConfig config = new ScannerUiStateConfig
			{
				ObjectDetection = false,
				ProjectedStartButton = false,
				TouchscreenState = TouchscreenState.StartScanButtonPolling
			};

			m_scannerUserInterface.StartButtonClick -= HandleScannerUiStartButtonClick;
			m_scannerUserInterface.ChangingState -= DisconnectStartButtonOnStateModification;

			m_scannerUserInterface.EnterState(ScannerUserInterface.State.WaitingInPosition, config);

			m_scannerUserInterface.StartButtonClick += HandleScannerUiStartButtonClick;
			// Subscribed after EnterState because the disconnect handler fires on any state change
			// at all. A change raised by this EnterState would otherwise unhook the start button
			// at once.
			m_scannerUserInterface.ChangingState += DisconnectStartButtonOnStateModification;
		}

		/// <summary>
		/// One-shot: the first state change of any kind removes both start handlers and then this
		/// handler itself.
		/// </summary>
		private void DisconnectStartButtonOnStateModification(object sender, ScannerUserInterface.StateChangeEventArgs args)
		{
			m_scannerUserInterface.StartButtonClick -= HandleScannerUiStartButtonClick;
			m_scannerUserInterface.StartButtonClick -= HandleScannerUiStartMatchingButtonClick;

			m_scannerUserInterface.ChangingState -= DisconnectStartButtonOnStateModification;
		}

		/// <summary>
		/// Removes every handler this file attaches to the device and the 2D view, whichever are
		/// currently attached; removing absent ones is harmless.
		/// </summary>
		private void DisconnectScannerUserInterfaceEventHandlers()
		{
			m_scannerUserInterface.ChangingState -= DisconnectEventHandlerOnSelectScanTabLeft;
			m_scannerUserInterface.ChangingState -= DisconnectStartButtonOnStateModification;
			m_scannerUserInterface.ChangingState -= DisconnectStartButtonOnPickTooth2DPositionsLeft;
			m_scannerUserInterface.StartButtonClick -= HandleScannerUiStartButtonClick;
			m_scannerUserInterface.StartButtonClick -= HandleScannerUiStartMatchingButtonClick;
			m_scannerUserInterface.TabSelected -= HandleScannerUiStartButtonClickInSelectScanTabState;
			m_view2D.TeethPositionChanged -= UpdateProjectedToothPositions;
		}

		private void HandleScannerUiStartButtonClickInSelectScanTabState(object sender, int selectedIndex)
		{
			// Unsubscribes before marshalling, so only the first tab selection is handled; the
			// repeated removal in the marshalled call does nothing.
			m_scannerUserInterface.TabSelected -= HandleScannerUiStartButtonClickInSelectScanTabState;

			if (InvokeRequired)
			{
				this.Invoke(new MethodInvoker(() => HandleScannerUiStartButtonClickInSelectScanTabState(sender, selectedIndex)));
				return;
			}

			logUserClicked.Info($"User interface device tab selection button with index {selectedIndex}");

			// The index counts only tabs still to be scanned that have an icon for their
			// measurement type, with the icon lookup also depending on whether the job is a model
			// job. With three such tabs, valid indices are 0 to 2.
			var unscanned = this.GetTabsYetToBeScanned().Where(tab => IconProvider.TabIconFromMeasurementType(tab.MeasurementType, GetCurrentProjectJobType() == DentalJobType.Model).HasValue).ToList();

			Trace.Assert(selectedIndex >= 0 && selectedIndex < unscanned.Count);

			// Selection is posted to run after this handler returns rather than inside the device
			// callback.
			BeginInvoke(new MethodInvoker(() => unscanned[selectedIndex].innerTabVm.SetSelected(true)));
		}

		/// <summary>
		/// Once SelectScanTab is left, tab selections from the device are no longer accepted, and
		/// this handler removes itself.
		/// </summary>
		private void DisconnectEventHandlerOnSelectScanTabLeft(object sender, ScannerUserInterface.StateChangeEventArgs args)
		{
			if (args.From == ScannerUserInterface.State.SelectScanTab && args.To != ScannerUserInterface.State.SelectScanTab)
			{
				m_scannerUserInterface.TabSelected -= HandleScannerUiStartButtonClickInSelectScanTabState;
				m_scannerUserInterface.ChangingState -= DisconnectEventHandlerOnSelectScanTabLeft;
			}
		}

		private void Scan2DFinish()
		{
			ButtonAbortWithDynamicVisibility.Visible = false;
			ViewIs2d = true;
			ScannerStatus = ScannerStatusType.Ready;
		}

		/// <summary>
		/// Nothing is written unless the flag changes. Without a current measurement, only the
		/// local flag is updated. A scan starts for the measurement it is for, which the window may
		/// hear of as the current one only after the start.
		/// </summary>
		private void Set3DMeasurementRunningState(bool b3DMeasurementRunning, Measurement measurement = null)
		{
			if(my3DMeasurementIsRunning != b3DMeasurementRunning)
			{
				my3DMeasurementIsRunning = b3DMeasurementRunning;
				// Prepare3DScan passes the measurement being scanned, while On3DScanFinished
				// passes none and so falls back to the window's current measurement.
				measurement = measurement ?? m_Measurement;

				if (measurement != null)
				{
					measurement.IsMeasuring = b3DMeasurementRunning;
				}
			}
		}

		/// <summary>
		/// Returns early, leaving everything unchanged, if the scanner is still not connected after
		/// the connection check. Otherwise it saves the project before marking the measurement as
		/// measuring and switching to the 3D view. It then writes the 2D info and reloads the
		/// dental arch from the XML file that the 2D info step writes.
		/// </summary>
		internal  void Prepare3DScan(Measurement m)
		{
			CheckScannerConnection();

			if (!m_scanner.Connected)
			{
				return;
			}

			Save();
			Set3DMeasurementRunningState(true, m);
			ViewIs2d = false;

			m.Save2DInfo(m_projectModel.ProjectDirectory.Path);
			// For a base file name of "Upper", the arch is read from "Upper.xml" inside the
			// project directory.
			m.DentalArch.Load(new FilePath(Path.Combine(m_projectModel.ProjectDirectory.Path, m.BaseFileName) + ".xml"));
			m_scanner.SetDentalArch(m.DentalArch);

			ScannerStatus = ScannerStatusType.Scanning3D;
			ButtonAbortWithDynamicVisibility.Visible = true;

			DoStatusUpdate();
			// The device is put into StartingOrShuttingDown for the duration of the 3D scan;
			// On3DScanFinished moves it back to NotScanning.
			m_scannerUserInterface.EnterState(ScannerUserInterface.State.StartingOrShuttingDown);
		}

		/// <summary>
		/// The connection is checked again here because Prepare3DScan returns nothing to say it
		/// stopped early. ScanState only advances on success. Every path, including an unknown scan
		/// method, ends in On3DScanFinished.
		/// </summary>
		internal async void Start3DScan(Measurement m, ScanMethod scanType, ScanState newScanState)
		{
			Prepare3DScan(m);

			if (!m_scanner.Connected)
			{
				return;
			}

			bool scanWasSuccessful = false;

			switch (scanType)
			{
				case ScanMethod.Global:
				{
					// A scan plan is built only for measurements that use the scan procedure; the
					// global scan runs either way.
					if (ScanProcedure.UseScanProcedure(m))
					{
						m.ScanPlan = new SO_ScanPlanning.DentalPresentationScanPlan(m.DentalArch, m.ScanInfo.PresentationMode, m.BaseFileName);
					}

					scanWasSuccessful = await m_scanner.Scanning.TriggerGlobalScan(m_projectModel.ProjectDirectory.Path + m.BaseFileName, m.ScanInfo, m.DentalArch, m.ProcessingChain, ScanProcedure.UseEnhancedScanStrategy);
					break;
				}
				case ScanMethod.MultiDie:
				{
					// m must be a MultiCaseMeasurement here; for any other type the as-cast yields
					// null before Holder is read.
					scanWasSuccessful = await m_scanner.Scanning.TriggerMultiDieScan(m_projectModel.ProjectDirectory.Path + m.BaseFileName, (m as MultiCaseMeasurement).Holder, m.ScanInfo, m.DentalArch, m.ProcessingChain);
					break;
				}
				case ScanMethod.Articulation:
				{
					scanWasSuccessful = await m_scanner.Scanning.TriggerArticulationScan(m_projectModel.ProjectDirectory.Path + m.BaseFileName, m.ScanInfo, m.DentalArch, m.ProcessingChain);
					break;
				}
				default:
				{
					// An unknown scan method leaves scanWasSuccessful false, so it is finished as
					// a failed scan.
					Debug.Fail(scanType.ToString() + ": isn't a valid ScanType!");
					break;
				}
			}

			if (scanWasSuccessful)
			{
				m.ScanState = newScanState;
			}

			On3DScanFinished(scanWasSuccessful);
		}

		private void OnMenuItemInfoClick(object sender, EventArgs e)
		{
			var about = GUIFactory.CreateAboutDialog();

			// The OEM version line appears only when that setting is non-empty; the internal
			// version, commit and build date are always listed.
			if (!string.IsNullOrEmpty(Tools.SystemSettings.Instance.OemProductVersion))
			{
				about.AddInformationString("Version: " + Tools.SystemSettings.Instance.OemProductVersion);
			}

			about.AddInformationString($"Version (internal): {VersionProvider.GetVersionNumberString()}");
			about.AddInformationString($"Commit: {VersionProvider.GetCommitHashString()}");
			about.AddInformationString($"Build date: {VersionProvider.GetBuildDateTimeString()}");

			about.AddNewLine();

			// One line is added for each software feature the scanner reports as unlocked, using
			// the feature object's Name.
			if (m_scanner.AvailableSoftwareFeatures.VirtualArticulatorFeature)
			{
				about.AddInformationString(string.Format(s_resources.FeatureHasBeenUnlocked, new VirtualArticulatorFeature().Name));
			}

			if (m_scanner.AvailableSoftwareFeatures.MultiCaseFeature)
			{
				about.AddInformationString(string.Format(s_resources.FeatureHasBeenUnlocked, new MultiCaseFeature().Name));
			}

			if (m_scanner.AvailableSoftwareFeatures.SecondDieFeature)
			{
				about.AddInformationString(string.Format(s_resources.FeatureHasBeenUnlocked, new SecondDieFeature().Name));
			}

			if (m_scanner.AvailableSoftwareFeatures.MultiDiePresentationFeature)
			{
				about.AddInformationString(string.Format(s_resources.FeatureHasBeenUnlocked, new MultiDiePresentationFeature().Name));
			}

			if (m_scanner.AvailableSoftwareFeatures.SegmentationFeature)
			{
				about.AddInformationString(string.Format(s_resources.FeatureHasBeenUnlocked, new SegmentationFeature().Name));
			}

			if (m_scanner.AvailableSoftwareFeatures.ImpressionScanFeature)
			{
				about.AddInformationString(string.Format(s_resources.FeatureHasBeenUnlocked, new ImpressionScanFeature().Name));
			}

			if (m_scanner.AvailableSoftwareFeatures.AllInScanProcedureFeature)
			{
				about.AddInformationString(string.Format(s_resources.FeatureHasBeenUnlocked, new AllInScanProcedureFeature().Name));
			}

			if (m_scanner.AvailableSoftwareFeatures.AutoArticulationFeature)
			{
				about.AddInformationString(string.Format(s_resources.FeatureHasBeenUnlocked, new AutoArticulationFeature().Name));
			}

			if (m_scanner.AvailableSoftwareFeatures.MapFxImpressionUpgrade)
			{
				about.AddInformationString(string.Format(s_resources.FeatureHasBeenUnlocked, new MapFxImpressionUpgrade().Name));
			}

			if (m_scanner.AvailableSoftwareFeatures.MapFxProUpgrade)
			{
				about.AddInformationString(string.Format(s_resources.FeatureHasBeenUnlocked, new MapFxProUpgrade().Name));
			}

			if (m_scanner.AvailableSoftwareFeatures.ComfortModeFeature)
			{
				about.AddInformationString(string.Format(s_resources.FeatureHasBeenUnlocked, new ComfortModeFeature().Name));
			}

			about.AddNewLine();

			// Lists the license files found in the Licenses folder under the resources directory.
			var filePath = new FilePath(ResourceDirectories.ResourcesDir, "Licenses");
			about.AddInformationString(CopyRightInformation.ListAllLicenseFiles(filePath.ToString()));

			about.ShowModal(this);
		}

		private void OnMenuItemCloseClick(object sender, EventArgs e)
		{
			// Rescan mode is turned off before asking whether the project may be closed.
			Viewer3D.SetRescanMode(false);
			if (!CanCloseProject())
			{
				return;
			}

			CloseProject(true);
			DoStatusUpdate();
		}

		private void OnMenuItemCalibrationClick(object sender, EventArgs e)
		{
			CheckScannerConnection();
			if (!m_scanner.Connected)
			{
				return;
			}

			ShowScannerCalibrationBox(false);
		}

		private void ShowConfigurationView()
		{
			// Nothing is saved or applied unless the dialog returns OK.
			if (ourInstance.SettingsDialog.ShowModal(Form.ActiveForm) != DialogResult.OK)
			{
				return;
			}

			// Settings are persisted first, then pushed to tooth notation, brightness by plaster
			// type, repository directories and 2D brightness. Only then are the dialogs and viewer
			// refreshed through the static instance.
			SO.ApplicationSettings.Properties.Settings.Default.Save();
			DentInfoModul.ToothNames.SetSystem(Tools.Settings.DentalNotation);
			m_scanner.AdjustBrightness(SO.ApplicationSettings.Properties.Settings.Default.PlasterType);
			ActivityControl.Scanner.CreateServiceAndProjectRepositoryDirectories();
			m_scanner.Set2DBrightness(Tools.SystemSettings.Instance.Brightness2D);

			ourInstance.ProjectDefinitionDialog?.UserSettingsChanged();
			ourInstance.UseExeptText();
			ourInstance.Invalidate();
			ourInstance.Viewer3D.UpdateButtons();
			ourInstance.Viewer3D.UpdateSaveToChangeSettings();
			ourInstance.DoStatusUpdate();
		}

		private void OnMenuItemSettingsClick(object sender, EventArgs e)
		{
			logUserClicked.Info("Settings");
			ShowConfigurationView();

			// These steps run whether or not the settings dialog was confirmed, since
			// ShowConfigurationView reports nothing back.
			if (m_projectModel != null)
			{
				m_projectModel.Articulation.CreateRegisteredVestibularMesh = SO.ApplicationSettings.Properties.Settings.Default.EnableCreateRegisteredVestibularMesh;
			}

			m_multiViewControlProvider.ApplyViewerCustomization(CreateMvrViewerCustomization());
			ProjectDefinitionDialog.UpdateDueToSettingsChange();
		}

		private void OnClosing(object sender, CancelEventArgs e)
		{
			myIsClosing = true;
			// The device state is captured before switching to StartingOrShuttingDown, so that a
			// cancelled close can restore the workflow it interrupted.
			ScannerUserInterface.State? noneUpdateableUserInterfaceState = m_scannerUserInterface.CurrentState;
			m_scannerUserInterface.EnterState(ScannerUserInterface.State.StartingOrShuttingDown);

			// Confirmation is asked only when it is enabled, the GUI is on and a project is
			// defined and loaded.
			if (ourIsUserToConfirmClosing && RuntimeSettings.Instance.IsGuiEnabled && (Measurement.ProjectDefined) && m_projectModel != null)
			{
				List<ActivityControl.Actions.Action> actions = new List<ActivityControl.Actions.Action> {
					   new ActivityControl.Actions.Action(s_resources.Yes, ActionType.Save, true, false),
					   new ActivityControl.Actions.Action(s_resources.NoButton, ActionType.Cancel, false, true)
				   };

				string hint = string.Empty;
				// The warning hint is shown when the project is unfinished or no output format is
				// set. The new scan workflow adds a line saying its data cannot be reloaded.
				if (!IsProjectFinished() ||
						SO.ApplicationSettings.Properties.Settings.Default.OutputFormatType == SO.ApplicationSettings.Enumerations.OutputFormatTypes.None)
				{
					hint = s_resources.ScanDataNotFinishedHint;
					if (m_projectModel != null && m_projectModel.IsNewScanWorkflow())
					{
						hint += Environment.NewLine + s_resources.TRIPLE_TRAY_ALL_IN_SCAN_DATA_NOT_RELOADABLE;
					}
				}

				var avs = GUIFactory.CreateSelectionBox(s_resources.ReallyEndApplication, hint, actions);
				avs.ShowModal(this);

				if (avs.SelectedAction == (int)ActionType.Cancel)
				{
					myIsClosing = false;
					e.Cancel = true;
					// A null captured state is treated as NotScanning, which only traces.
					UpdateScanWorkflowAfterAbortSoftwareClosing(noneUpdateableUserInterfaceState.GetValueOrDefault(ScannerUserInterface.State.NotScanning));
					return;
				}
			}

			if (!CanCloseProject())
			{
				myIsClosing = false;
				e.Cancel = true;
				return;
			}

			DebugTools?.Dispose();

			// While the scanner is connected with referenced axes and reports the cover open, the
			// warning is repeated. Messages are pumped, with a 50 ms pause between checks, until
			// the cover is closed.
			while (m_scanner.Connected && m_scanner.GetMotor().AxesHaveBeenReferenced() && m_scanner.CheckIfCoverIsOpenByCommand())
			{
				MessageBox.Show(s_resources.TOR_OPEN, myApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				Application.DoEvents();
				Thread.Sleep(50);
			}

			// The window is hidden, and pending messages are processed, before the slow shutdown
			// steps begin.
			Hide();
			Application.DoEvents();

			// Axes are parked only when they have been referenced; an unreferenced or disconnected
			// scanner skips the move.
			if (m_scanner.Connected && m_scanner.GetMotor().AxesHaveBeenReferenced())
			{
				//stop measurement before shutting down application
				m_scanner.Abort(20000);
				m_scanner.DisableMoveToPreviousPositionAfterLeavingRescanMode();
				m_scanner.MoveToServicePosition();
				m_scanner.WaitUntilInServicePosition();
			}
			m_scanner.SetConnectionStatus(3);

			if (IsArticulationRunning())
			{
				m_projectModel.Articulation.ResetTransformation();
			}
			// Set before the final save so that saving during shutdown skips the handling that
			// prepares a new scan.
			m_skipHandlePrepareNewScan = true;

			try
			{
				if (Measurement.ProjectDefined && m_projectModel != null)
				{
					Viewer3D.FinishSave();
				}
			}
			catch(InvalidOperationException)
			{
			}

			try
			{
				// An unfinished active measurement keeps its 2D info. Any error other than
				// InvalidOperationException is logged and shown, and closing then continues.
				if ((m_Measurement != null) && (m_Measurement.Active))
				{
					if (!m_Measurement.Finished)
					{
						m_Measurement.Save2DInfo(m_projectModel.ProjectDirectory.Path);
					}

					m_Measurement.Active = false;
				}
			}
			catch(InvalidOperationException)
			{
			}
			catch(Exception ex)
			{
				string message = string.Format(s_resources.ErrorWhenClosing, ex.Message);
				logquit.Error(ex, message);
				MessageBox.Show(message, s_resources.ErrorWhenClosingTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}

			BlockTabChange = false;
			m_Measurement = null;
			ourGuiIsToBeFrozen = true;

			myProjectCommunicator?.Stop();
			if (IsMultiDieActive)
			{
				m_multiDiePresentationScan.ForceAbort();
			}

			CloseProject(false);

			// release to enable garbage collection
			if(m_scanner != null)
			{
				// Scanner events are unhooked before pending messages are drained, so queued
				// callbacks no longer reach this window. The scanner threads are stopped before
				// the device interface and the scanner are disposed and cleared.
				m_scanner.ProgressEvent -= OnProgress;
				m_scanner.MeasurementStatusUpdated -= ScannerMeasurementStatusUpdate;
				m_scanner.Scanning.OnShowSelectionBox -= OnShowSelectionBox;
			}

			Application.DoEvents();

			if(m_scanner != null)
			{
				m_scanner.StopThreads();
				m_scannerUserInterface?.Dispose();
				m_scannerUserInterface = null;
				m_scanner.Dispose();
				m_scanner = null;
			}

			logquit.Info("{0} is now closing...", myApplicationName);
		}

		/// <summary>
		/// Only an interrupted bite-device step rebuilds the workflow, view and device
		/// configuration; every other previous state is just traced.
		/// </summary>
		public void UpdateScanWorkflowAfterAbortSoftwareClosing(ScannerUserInterface.State previousState)
		{
			switch (previousState)
			{
				case ScannerUserInterface.State.HoldingInBiteDevice:
					{
						log.Trace($"updateWorkflowAfterAbortClosingSoftware({previousState})");
						HandleWorkflow();
						UpdateView();
						View2DConfigureScannerUserInterface();
						break;
					}
				default:
					{
						log.Trace($"updateWorkflowAfterAbortClosingSoftware({previousState})");
						break;
					}
			}
		}

		private void OnMoveToServicePositionClick(object sender, EventArgs e)
		{
			HideAllContextMenus();
			CheckScannerConnection();

			if (!m_scanner.Connected)
			{
				return;
			}

			// The spin axis must be connected; otherwise a tooltip is shown on the clicked control
			// and nothing is queued.
			if (!IsSpinAxisConnected())
			{
				ShowToolTip((Control)sender, s_resources.SpinAxisNotConnected_Title);
				return;
			}

			ScannerStatus = ScannerStatusType.Positioning;
			// Status is set to Positioning at once, while the move itself runs later from the
			// action queue. Ready is restored on the UI thread after the move.
			m_actionQueue.EnqueueAction(() =>
			{
				if (m_scanner.Check())
				{
					ScannerUiStateConfig config = new ScannerUiStateConfig
					{
                        KeepInteriorSensorRunningEvenIfUnused = m_scannerUserInterface.CurrentState == ScannerUserInterface.State.SelectScanTab
                    };
					m_scannerUserInterface.EnterState(ScannerUserInterface.State.StartingOrShuttingDown, config);
					m_scanner.Move2ServicePositionAndThenBackToPreviousHeight();

					Invoke(new MethodInvoker(() => ScannerStatus = ScannerStatusType.Ready));
				}
				else
				{
					ScannerStatus = ScannerStatusType.Ready;
				}

				DoStatusUpdate();
			});
		}

		/// <summary>
		/// Returns without effect once the main instance is disposed, and otherwise re-runs itself
		/// on the UI thread.
		/// </summary>
		private void OnProgress(ProgressUpdate progress)
		{
			if (ourInstance.IsDisposed)
			{
				return;
			}

			if (this.InvokeOnlyIfRequired(OnProgress, progress))
			{
				return;
			}

			// A zero or negative value resets the stored progress only for ProgressType.None,
			// which On3DScanFinished sends to clear it. Other types are ignored then.
			if (progress.Value <= 0)
			{
				switch (progress.Type)
				{
					case ProgressType.None:
						m_progressValue = 0;
						break;
					default:
						break;
				}
			}
			else
			{
				// Positive values are kept only for camera scan, fan turn and pre-laser-test. A
				// CameraScan update of 40 stores 40, while other types leave the previous value.
				switch (progress.Type)
				{
					case ProgressType.CameraScan:
					case ProgressType.TurnFan:
					case ProgressType.PreLasertest:
					{
						m_progressValue = progress.Value;
						break;
					}
					default:
					{
						break;
					}
				}
			}

			UpdateCustomGUI();
			if (progress.RefreshSuggested)
			{
				if (FlatProgress != null)
				{
					FlatProgress.Refresh();
				}
			}
		}

		/// <summary>
		/// Runs on the UI thread, blocking the calling thread until done. Status updates are
		/// suspended while state changes, then resumed and issued once.
		/// </summary>
		internal  void On3DScanFinished(bool scanWasSuccessful)
		{
			logscan.Trace("MainWindow::On3DScanFinished()");

			if (this.InvokeRequired)
			{
				this.Invoke(new Action<bool>(On3DScanFinished), scanWasSuccessful);
				return;
			}

			m_scannerUserInterface.EnterState(ScannerUserInterface.State.NotScanning);

			SuspendDoStatusUpdate();

			ScannerStatus = ScannerStatusType.Ready;
			Set3DMeasurementRunningState(false);

			if (scanWasSuccessful)
			{
				// if scan had been successful, lock the tab.
				m_tabListVm.CurrentMeasurement.CanEdit = false;
				DoStatusUpdate();

				if (ScanProcedure.UseScanProcedure(m_tabListVm.CurrentMeasurement) && !SO.ScannerInfo.DeviceInfo.VerificationAfterScan)
				{
					ScanProcedure.Continue(m_tabListVm.CurrentMeasurement);
				}
			}
			else
			{
				//3d measurement was not successful...
				if (!m_scanner.IsAborted())
				{
					log.Error("Unexpected state: !scan3DIsOK but !m_scanner->isAborted()): {0}", soException.LastErrorText);
					Thread.Sleep(2000);
				}

				if (ScanProcedure.UseScanProcedure(m_tabListVm.CurrentMeasurement))
				{
					ScanProcedure.Abort(m_tabListVm.CurrentMeasurement);
				}
				else
				{
					// Outside a scan procedure, the measurement's flag chooses between restarting
					// its tab and going back to prescan verification.
					if(m_tabListVm.CurrentMeasurement.RestartTabOnFailed3DScan)
					{
						RestartTab((Measurement)m_tabListVm.CurrentMeasurement, false);
					}
					else
					{
                        GoBackToVerifyPrescan((Measurement)m_tabListVm.CurrentMeasurement);
                    }
				}
			}

			// clean progress, 3d scan finished.
			this.OnProgress(new ProgressUpdate(ProgressType.None, 0, false));

			ResumeDoStatusUpdate();
			DoStatusUpdate();

			// An aborted scan during a correction scan notifies the correction scan and posts
			// ProceedWithCorrection to run after this handler.
			if (m_scanner.IsAborted() && m_CorrectionScan != null)
			{
				m_CorrectionScan.correctionScanAborted();
				BeginInvoke(new MethodInvoker(ProceedWithCorrection));
			}
		}

		/// <summary>
		/// Each add-scan menu item starts an additional scan with its own scan mode.
		/// </summary>
		private void OnAddScanClicked(object sender, EventArgs e)
		{
			StartAdditionalScan(ScanModeTypes.AdditionalScan);
		}

		private void OnAddOcclusionScanClicked(object sender, EventArgs e)
		{
			StartAdditionalScan(ScanModeTypes.AdditionalPreAntiRubberbandScan);
		}

		private void OnAddArticulatorScanClicked(object sender, EventArgs e)
		{
			StartAdditionalScan(ScanModeTypes.AdditionalPreAntiArticulatorScan);
		}

		private void OnAddMultiCaseScanClicked(object sender, EventArgs e)
		{
			StartAdditionalScan(ScanModeTypes.MultiCaseCrossSection);
		}
	}
}
