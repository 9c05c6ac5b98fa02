namespace MultiViewRegistration
{
	/// <summary>
	/// Description of an all-in registration: segments registered to a vestibular scan, which is
	/// the jaw (master object).
	/// </summary>
	public class AllInRegistrationTaskDesc : MultiDieRegistrationTaskDesc
	{
	}
}
