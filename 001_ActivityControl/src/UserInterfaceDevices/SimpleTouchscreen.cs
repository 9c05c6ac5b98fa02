/*
 * Shows fixed images on a simple touchscreen through the card and polls the card's OK-button
 * state. Polling stops after the first click, which is reported as the start-button event.
 */
using MotorControl;
using SO_CardControl;

namespace ActivityControl.UserInterfaceDevices {
	internal class SimpleTouchscreen :
		MicrocontrollerPollingThread, ITouchscreenNonInteractiveDisplay {

		/// <summary>
		/// Cast to byte, Logo is 0 and Busy is 1.
		/// </summary>
		private enum TouchscreenImage {
			Logo,
			Busy
		}

		public SimpleTouchscreen(MotorControllerCard card) : base(card) {
		}


		public void ShowLogo() {
			((SO_Card)MotorControllerCard).SetImageToTouchscreen((byte)TouchscreenImage.Logo);
		}

		/// <summary>
		/// Returns whatever the card returns when setting the image.
		/// </summary>
		public bool ShowBusy(float a = -1f) {
			// ignore float argument... can't handle any values apart from -1
			return ((SO_Card)MotorControllerCard).SetImageToTouchscreen((byte)TouchscreenImage.Busy);
		}

		protected override void preStartPolling() {
			((SO_Card)MotorControllerCard).ResetOKButtonState();
			((SO_Card)MotorControllerCard).SetOKButtonToTouchscreen();
		}

		/// <summary>
		/// The state is cleared on the card before the event is raised, and false ends the polling
		/// loop.
		/// </summary>
		protected override bool pollAction() {
			var button = false;
			((SO_Card)MotorControllerCard).GetOKButtonState(ref button);
			if (button) {
				((SO_Card)MotorControllerCard).ResetOKButtonState();
				// drop out of loop - don't check again after user clicked through
				OnStartButtonClicked(System.EventArgs.Empty);
				return false;
			}

			return true;
		}

		protected override void postStopPolling() {
		}
	}
}
