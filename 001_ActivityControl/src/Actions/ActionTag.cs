using System;

namespace ActivityControl.Actions
{
	/// <summary>
	/// Option bits of an Action's constructor: Default and Escape are the bits it reads; CloseForm
	/// is a bit it ignores.
	/// </summary>
	[Flags]
	public enum ActionTag : byte
	{
		Default = 1,
		Escape = 2,
		CloseForm = 4
	}
}
