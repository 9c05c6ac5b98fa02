/*
 * Base for pollers driven by a motor controller card. It keeps the card for subclasses and exposes
 * startPolling publicly as StartStartButtonPolling.
 */
namespace ActivityControl.UserInterfaceDevices
{
	using MotorControl;

	public abstract class MicrocontrollerPollingThread : ScannerPollingThread
	{
		protected MotorControllerCard MotorControllerCard { get; }

		public MicrocontrollerPollingThread(MotorControllerCard card)
		{
			this.MotorControllerCard = card;
		}

		public void StartStartButtonPolling()
		{
			this.startPolling();
		}
	}
}
