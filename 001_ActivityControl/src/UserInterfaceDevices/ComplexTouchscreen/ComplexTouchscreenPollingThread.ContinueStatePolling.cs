/*
 * Handles one polling step of the continue screen. It applies any screen state handed over by
 * another thread, reads what the user pressed and turns each press into an event. The handover
 * goes through m_updateContinueScreenState under m_continueScreenStateLock. The return value tells
 * the caller whether to keep polling.
 */
using System;
using SO.ApplicationSettings.Enumerations;
using SO.Touchscreen;

namespace ActivityControl.UserInterfaceDevices.ComplexTouchscreen
{
	public sealed partial class ComplexTouchscreenPollingThread
	{
		/// <summary>
		/// Shows a pending continue-screen state, then reports what the user pressed. Returns false
		/// after the continue button, which ends polling like the other touchscreens do.
		/// </summary>
		private bool DoContinueStatePolling()
		{
			ContinueScreenStateFromActivity pending;
			// The pending state is taken and cleared under the lock, so each update is shown once
			// even if it is set again during this call. Drawing happens outside the lock.
			lock (m_continueScreenStateLock)
			{
				pending = m_updateContinueScreenState;
				if (pending != null)
				{
					m_continueScreenState = pending;
					m_updateContinueScreenState = null;
				}
			}
			if (pending != null)
			{
				Touchscreen.ShowContinueScreen(pending);
			}

			var pressed = Touchscreen.GetContinueScreenState();
			if (pressed.CameraBinning != null)
			{
				// Binning_11 maps to high resolution. Any other binning value maps to low
				// resolution.
				CameraBinningChanged?.Invoke(this, pressed.CameraBinning == CameraBinning.Binning_11 ? CameraBinningTypes.HighResolution : CameraBinningTypes.LowResolution);
			}
			if (pressed.UseEnhancedGlobalScanStrategy != null)
			{
				UseGlobalEnhancedScanStrategyChanged?.Invoke(this, pressed.UseEnhancedGlobalScanStrategy.Value);
			}
			if (pressed.ReferenceAxesClicked)
			{
				ReferenceAxesClick?.Invoke(this, EventArgs.Empty);
			}
			if (pressed.BackClicked)
			{
				BackButtonClick?.Invoke(this, EventArgs.Empty);
			}
			// The continue press is checked last, so the other events from the same poll are
			// raised before polling stops.
			if (pressed.ContinueClicked)
			{
				OnStartButtonClicked(EventArgs.Empty);
				return false;
			}
			return true;
		}
	}
}
