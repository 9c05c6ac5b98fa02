namespace SO.Resources.Properties
{
	/// <summary>The texts that some callers read by their static names; the same Texts.resx as <see cref="ResourceManager"/>.</summary>
	public static class Texts
	{
		public static string MatchingFailed => ResourceManager.Instance.GetString(nameof(MatchingFailed));

		public static string MeasurementSerializationError => ResourceManager.Instance.GetString(nameof(MeasurementSerializationError));

		public static string SendingProjectAssignmentOverStandbyInterface => ResourceManager.Instance.GetString(nameof(SendingProjectAssignmentOverStandbyInterface));
	}
}
