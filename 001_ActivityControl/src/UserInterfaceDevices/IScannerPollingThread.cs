/*
 * Members a polling thread exposes: stopping, two status queries and a start-button click event.
 */
using System;

namespace ActivityControl.UserInterfaceDevices

{
	public interface IScannerPollingThread
	{
		void stopPolling();

		bool isPollingThreadRunning();
		bool willContinuePolling();

		event EventHandler StartButtonClick;
	}
}
