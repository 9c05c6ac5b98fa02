namespace MultiViewRegistration
{
	/// <summary>
	/// Registers the segments of an all-in scan to its vestibular scan.
	/// </summary>
	public class AllInRegistrationTask : MultiObjectRegistrationTask
	{
		public AllInRegistrationTask(AbstractUserInterface ui, AllInRegistrationTaskDesc desc)
			: base(ui, desc)
		{
		}
	}
}
