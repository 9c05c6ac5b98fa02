namespace MultiViewRegistration
{
	/// <summary>
	/// Description of a correction scan: a snag scan registered to the scan it corrects (the
	/// master object).
	/// </summary>
	public class CorrectionScanTaskDesc : MultiObjectRegistrationTaskDesc
	{
	}
}
