namespace MultiViewRegistration
{
	/// <summary>
	/// The kind of registration a task runs; it selects how the engine pairs the objects.
	/// </summary>
	public enum MVRRegistrationType
	{
		RegType_Undefined,
		RegType_Teeth,
		RegType_VestScan
	}
}
