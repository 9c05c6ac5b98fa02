namespace SO_3DVCONTROLLib
{
	/// <summary>
	/// The pick mode codes that SetPickMode takes and GetPickMode returns.
	/// </summary>
	public enum enumPickModes : short
	{
		fePickNone = 0,
		fePick3D = 1,
		fePickSelectMouseClick = 2,
		feDrawBoundingBox = 3,
		fePickPoints = 5
	}
}
