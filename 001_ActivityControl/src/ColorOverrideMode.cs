/// <summary>
/// This has a single member, so its underlying value is 0.
/// </summary>
public enum ColorOverrideMode
{
	/// <summary>
	/// Old value 0
	/// </summary>
	COLORCODED_CONFIDENCE,
}
