using SO_3DVCONTROLLib;

namespace MultiViewRegistration
{
	/// <summary>
	/// The viewer's pick modes the registration steps switch to (codes of enumPickModes).
	/// </summary>
	public enum ePickMode : short
	{
		PICKMODE_NONE = enumPickModes.fePickNone,
		PICKMODE_SELECT_MOUSECLICK = enumPickModes.fePickSelectMouseClick,
		PICKMODE_PICK_POINTS = enumPickModes.fePickPoints
	}
}
