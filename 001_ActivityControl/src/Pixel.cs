/// <summary>
/// Three float channels with no alpha. The code here fixes no value range.
/// </summary>
public struct Pixel
{
	/// <summary>
	/// The red.
	/// </summary>
	public float m_R;
	/// <summary>
	/// The green.
	/// </summary>
	public float m_G;
	/// <summary>
	/// The blue.
	/// </summary>
	public float m_B;
}
