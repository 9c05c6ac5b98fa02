namespace MultiViewRegistration
{
	public class Library
	{
		/// <summary>
		/// Has no state; the constructor does nothing.
		/// </summary>
		public Library()
		{
		}
	}
}
