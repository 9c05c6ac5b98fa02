/*
 * Runs a touchscreen in one of two polling modes: tab selection or a continue screen. Each start
 * method first shows its screen, then sets Mode, then calls startPolling. From then on, each
 * pollAction call checks the screen for the current mode and sleeps 50 ms. The continue-screen
 * state is a current/pending pair kept under one lock. StartContinueButtonPolling replaces the
 * current state and clears the pending one, while UpdateContinueState records a pending state only
 * when it differs from the current one. Failures in every public method are logged instead of
 * thrown; ShowBusy also reports them through its return value.
 */
using System;
using System.Diagnostics;
using System.Threading;
using SO.ApplicationSettings.Enumerations;
using SO.Logging;
using SO.Touchscreen;

namespace ActivityControl.UserInterfaceDevices.ComplexTouchscreen
{
	public sealed partial class ComplexTouchscreenPollingThread : ScannerPollingThread, ITouchscreenNonInteractiveDisplay
	{
		public enum PollingMode
		{
			ContinueButton,
			TabSelectionButtons
		}

		public enum ContinueStateContinueButton
		{
			GenericContinueButton,
			StartScanButton,
			MatchingButton
		}

		/// <summary>
		/// Guards m_continueScreenState and m_updateContinueScreenState, which are read and written
		/// together.
		/// </summary>
		private readonly object m_continueScreenStateLock = new object();
		/// <summary>
		/// State passed to ShowContinueScreen by StartContinueButtonPolling; UpdateContinueState
		/// compares new requests against it.
		/// </summary>
		private ContinueScreenStateFromActivity m_continueScreenState;
		/// <summary>
		/// Pending state; null means no change is requested. It is cleared on every start and
		/// whenever a request matches the current state.
		/// </summary>
		private ContinueScreenStateFromActivity m_updateContinueScreenState;

		private readonly Logger m_log = Logger.GetClassLogger();

		/// <summary>
		/// Set before startPolling, so pollAction branches on the mode of the screen just shown.
		/// </summary>
		public PollingMode Mode { get; private set; }
		public Touchscreen Touchscreen { get; }

		public event EventHandler<int> TabSelected;
		public event EventHandler BackButtonClick;
		public event EventHandler ReferenceAxesClick;
		public event EventHandler<CameraBinningTypes> CameraBinningChanged;
		public event EventHandler<bool> UseGlobalEnhancedScanStrategyChanged;

		public ComplexTouchscreenPollingThread(Touchscreen touchscreen)
		{
			Touchscreen = touchscreen;
		}

		// ITouchscreenNonInteractiveDisplay implementation

		public bool ShowBusy(float progress = -1f)
		{
			// Returns false instead of throwing, so callers can tell whether the busy screen
			// appeared; -1 is passed on as the progress value.
			try
			{
				Touchscreen.ShowBusyScreen(progress);
				return true;
			}
			catch (Exception ex)
			{
				m_log.Error(ex, "While trying to show busy screen");
				return false;
			}
		}

		public void ShowLogo()
		{
			try
			{
				Touchscreen.ShowSimpleScreen(TouchscreenImage.Logo);
			}
			catch (Exception ex)
			{
				m_log.Error(ex, "While trying to show busy screen");
			}
		}

		// Public

		public void StartTabSelectionButtonPolling(string[] images)
		{
			try
			{
				// If the tab screen cannot be shown, Mode is left unchanged, polling is not
				// started and only a log entry remains.
				Touchscreen.ShowTabSelectionButtons(images);
				Mode = PollingMode.TabSelectionButtons;
				startPolling();
			}
			catch (Exception ex)
			{
				m_log.Error(ex, "While trying to show busy screen");
			}
		}

		public void StartContinueButtonPolling(
			ContinueStateContinueButton button,
			bool showBackButton,
			string insertIconImage,
			bool showReferenceAxesButton,
			CameraBinningTypes? cameraBinning,
			bool? enhancedGlobalScanStrategy)
		{
			try
			{
				var ccs = new ContinueScreenStateFromActivity(
					continueButtonImage: GetContinueButtonPath(button),
					showBackButton: showBackButton,
					insertIconImage: insertIconImage,
					showReferenceAxesButton: showReferenceAxesButton,
					cameraBinning: null,
					useEnhancedGlobalScanStrategy: enhancedGlobalScanStrategy);

				if (cameraBinning != null)
				{
					// HighResolution maps to Binning_11 and any other non-null value maps to
					// Binning_22; a null argument leaves CameraBinning null.
					ccs.CameraBinning = cameraBinning == CameraBinningTypes.HighResolution ? CameraBinning.Binning_11 : CameraBinning.Binning_22;
				}

				lock (m_continueScreenStateLock)
				{
					// Clearing the pending state keeps an update requested for an earlier continue
					// screen from surviving into this one.
					m_continueScreenState = ccs;
					m_updateContinueScreenState = null;
				}

				Mode = PollingMode.ContinueButton;

				Touchscreen.ShowContinueScreen(ccs);
				startPolling();
			}
			catch (Exception ex)
			{
				m_log.Error(ex, "While trying to show continue button");
			}
		}

		public void UpdateContinueState(
			ContinueStateContinueButton button,
			bool showBackButton,
			string insertIconImage,
			bool showReferenceAxesButton,
			CameraBinningTypes? cameraBinning,
			bool? enhancedGlobalScanStrategy)
		{
			try
			{
				// Only valid while a continue screen is polled; the exception is caught below and
				// only logged, so the caller gets no signal.
				if (Mode != PollingMode.ContinueButton)
				{
					throw new InvalidOperationException("Wrong polling mode: " + Mode);
				}

				var ccs = new ContinueScreenStateFromActivity(
					continueButtonImage: GetContinueButtonPath(button),
					showBackButton: showBackButton,
					insertIconImage: insertIconImage,
					showReferenceAxesButton: showReferenceAxesButton,
					cameraBinning: null,
					useEnhancedGlobalScanStrategy: enhancedGlobalScanStrategy);

				if (cameraBinning != null)
				{
					ccs.CameraBinning = cameraBinning == CameraBinningTypes.HighResolution ? CameraBinning.Binning_11 : CameraBinning.Binning_22;
				}

				lock (m_continueScreenStateLock)
				{
					// Every field must match for the request to count as already applied; then any
					// pending update is dropped as well, so an earlier differing request is
					// cancelled.
					if (m_continueScreenState.ContinueButtonImage == ccs.ContinueButtonImage &&
						m_continueScreenState.ShowBackButton == ccs.ShowBackButton &&
						m_continueScreenState.InsertIconImage == ccs.InsertIconImage &&
						m_continueScreenState.ShowReferenceAxesButton == ccs.ShowReferenceAxesButton &&
						m_continueScreenState.CameraBinning == ccs.CameraBinning &&
						m_continueScreenState.UseEnhancedGlobalScanStrategy == ccs.UseEnhancedGlobalScanStrategy)
					{
						m_log.Debug("Desired state already set.");
						m_updateContinueScreenState = null;
						return;
					}

					// Nothing is drawn here; the pending state is only stored under the lock.
					m_updateContinueScreenState = ccs;
				}
			}
			catch (Exception ex)
			{
				m_log.Error(ex, "While trying to show continue button");
			}
		}

		public void SetTheme(string theme)
		{
			try
			{
				// Polling is stopped before the theme changes, and this method does not restart
				// it.
				stopPolling();

				if (Touchscreen.SetTheme(theme))
				{
					m_log.Info("Theme changed => restarting touchscreen application");
					// Restart waits up to 5 s for the application; a timeout raises
					// TimeoutException, which the catch below logs.
					UpdateComplexTouchscreen.RestartTouchscreenApplication(Touchscreen);
				}
			}
			catch (Exception ex)
			{
				m_log.Error(ex, $"While trying to change the theme to '{theme}'");
			}
		}

		// Overrides

		protected override Boolean pollAction()
		{
			try
			{
				// Returns true after the 50 ms sleep when nothing ended the cycle, and false when
				// a tab was reported, when DoContinueStatePolling returns false, or on any
				// exception.
				switch (Mode)
				{
					case PollingMode.ContinueButton:
						{
							if (!DoContinueStatePolling())
							{
								return false;
							}
							break;
						}
					case PollingMode.TabSelectionButtons:
						{
							var tab = Touchscreen.GetSelectedTab();
							// -1 means no tab has been chosen yet; any other value is raised once
							// through TabSelected.
							if (tab != -1)
							{
								TabSelected?.Invoke(this, tab);
								return false;
							}
							break;
						}
				}

				Thread.Sleep(TimeSpan.FromMilliseconds(50));
				return true;
			}
			catch (Exception ex)
			{
				m_log.Error(ex, "While querying button state");
				return false;
			}
		}

		protected override void preStartPolling()
		{
		}

		protected override void postStopPolling()
		{
		}

		private static string GetContinueButtonPath(ContinueStateContinueButton state)
		{
			// Values outside the enum trip the assertion first; if execution continues, the
			// default branch throws ArgumentException.
			Trace.Assert(
				state == ContinueStateContinueButton.GenericContinueButton ||
				state == ContinueStateContinueButton.StartScanButton ||
				state == ContinueStateContinueButton.MatchingButton);
			switch (state)
			{
				case ContinueStateContinueButton.GenericContinueButton:
					return "Images/Touchscreen/circlePlay.svg";
				case ContinueStateContinueButton.StartScanButton:
					return "Images/Touchscreen/cameraTooth.svg";
				case ContinueStateContinueButton.MatchingButton:
					return "Images/Touchscreen/matching.svg";
				default:
					throw new ArgumentException($"No 'continue' button image for state ${state}", nameof(state));
			}
		}
	}
}
