namespace SO_Resources
{
	/// <summary>Indices of the scanner axes in the axis-position dictionaries (key 2 spin, 3 wedge, 4 elevator).</summary>
	public enum AxisIds
	{
		Spin = 2,
		TurningAxis = 3,
		Elevator = 4,
	}

	/// <summary>Named by a using alias in TalreTor; the texts stand in SO.Resources.ResourceManager.</summary>
	public static class TranslationManager
	{
	}

	/// <summary>Named by a using alias in TalreTor.</summary>
	public static class MessageBoxWrapper
	{
	}

	/// <summary>Named by `using static SO_Resources.SO_Resources;` in SOSettingsDialog.</summary>
	public static class SO_Resources
	{
	}
}
