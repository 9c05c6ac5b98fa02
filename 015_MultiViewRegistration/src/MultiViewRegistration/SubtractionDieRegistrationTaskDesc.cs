namespace MultiViewRegistration
{
	/// <summary>
	/// Description of a task that registers dies to a jaw and then subtracts the dies from the
	/// jaw (see SubtractionDieRegistrationTask).
	/// </summary>
	public class SubtractionDieRegistrationTaskDesc : MultiDieRegistrationTaskDesc
	{
		/// <summary>Whether ICP runs between the subtraction and the reduction.</summary>
		public bool performInitialIcp = false;

		/// <summary>Whether ICP runs after the reduction.</summary>
		public bool performFinalIcp = true;

		/// <summary>Points of the jaw closer to a die than this (mm) are subtracted.</summary>
		public float SubtractionRadius { get; set; } = 0.3f;

		/// <summary>Appended to the names of the PCMs written by the subtraction.</summary>
		public string SubtractionPcmSuffix { get; set; } = "_subtracted";

		/// <summary>Radius (mm) around the dies in which the jaw's confidences are reduced.</summary>
		public float ReduceUpdateRadius { get; set; } = 1.0f;

		/// <summary>Width (mm) of the fall-off of the reduction.</summary>
		public float ReduceSigma { get; set; } = 0.5f;
	}
}
