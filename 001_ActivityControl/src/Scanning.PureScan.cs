namespace ActivityControl
{
	using System;
	using ScanModeling.Objects;
	using MelbeRix.Progress;
	using Tools;

	public sealed partial class Scanning
	{
		/// <summary>
		/// Scans the scan object with its own strategy (new format) on the scan thread, then
		/// returns to service position; the progress is complete when the scan has ended. A dummy
		/// scan object (the scan workflow's) names the files by its base file name.
		/// </summary>
		private void PerformPureScan(ScanObject scanObject, ScanInfo scanInfo, Progress progress)
		{
			this.PrepareScannerState(this.m_scanner.GetDentalArch());

			try
			{
				this.PerformScanObject3DScan((scanObject as DummyScanObject)?.BaseFileName ?? scanObject.Identifier, scanInfo, scanObject, true);
				this.m_scanner.SetStatus("DSP_STATUS_READY", true);
			}
			catch (Exception exception)
			{
				this.m_log.Error(exception, "Exception occurred in Measurement");
			}

			progress.Value = 100;
			this.ScanWasPerformed();
		}
	}
}
