/*
 * Polls the camera link for the start-button byte sequence, raises the start event on a match and
 * sends an acknowledgement. It sets the card's click mask before polling starts.
 */
using System;
using MotorControl;
using SO_CameraWrapper;
using SO_CardControl;

namespace ActivityControl.UserInterfaceDevices {
	internal class HardwareButtonPollingThread : MicrocontrollerPollingThread {
		private readonly Camera m_camera;

		public HardwareButtonPollingThread(MotorControllerCard card, Camera camera) : base(card) {
			this.m_camera = camera;
		}

		protected override void preStartPolling() {
			((SO_Card)MotorControllerCard).DSP_ClickMask(255);
		}

		/// <summary>
		/// Reads up to two single bytes, each with a timeout of 50, and acts only when both match
		/// in order. It always returns true, so polling continues until stopPolling is called.
		/// </summary>
		protected override bool pollAction() {
			var read = m_camera.ReceiveBytes(1, 50);
			if (read != null && read[0] == 0xE0) {
				read = m_camera.ReceiveBytes(1, 50);
				if (read != null && read[0] == 0x80)
				{
					// button was pressed, trigger action
					OnStartButtonClicked(EventArgs.Empty);
					var response = new byte[] { (byte)'L', (byte)'M', (byte)'C', 0xFF };
					m_camera.SendBytes(response);
				}
			}

			return true;
		}

		protected override void postStopPolling() {
			// stop card from sending button status
			var response = new byte[] { (byte)'L', (byte)'M' };
			m_camera.SendBytes(response);
		}
	}
}
