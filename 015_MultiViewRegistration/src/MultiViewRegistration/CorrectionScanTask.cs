namespace MultiViewRegistration
{
	/// <summary>
	/// Registers a correction (snag) scan to the scan it corrects.
	/// </summary>
	public class CorrectionScanTask : MultiObjectRegistrationTask
	{
		public CorrectionScanTask(AbstractUserInterface ui, CorrectionScanTaskDesc desc)
			: base(ui, desc)
		{
		}
	}
}
