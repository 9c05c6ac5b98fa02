namespace MultiViewRegistration
{
	/// <summary>
	/// Description of a hybrid scan: an impression scan registered to a model scan (the master),
	/// after which the model scan is patched from the impression scan.
	/// </summary>
	public class HybridScanAlgorithmTaskDesc : MultiObjectRegistrationTaskDesc
	{
		/// <summary>
		/// How the secondary view is shown.
		/// </summary>
		public enum SecondaryViewStates
		{
			ShowSecondView,
			HideSecondView
		}

		public RegistrationObjectDesc ModelScan
		{
			get { return MasterObject; }
			set { MasterObject = value; }
		}

		/// <summary>
		/// The impression scan: the only object besides the model scan.
		/// </summary>
		public RegistrationObjectDesc ImpressionScan
		{
			get { return GetNumberOfRegistrationObjects() > 1 ? this[0] : null; }
			set
			{
				ClearObjects();
				AddObject(value);
			}
		}

		/// <summary>The colour of the patched impression scan.</summary>
		public int PatchColor { get; set; } = RegistrationObjectDesc.MakeColor(255, 255, 255);

		/// <summary>A SecondaryViewStates value.</summary>
		public short SecondaryViewViewMode { get; set; } = (short)SecondaryViewStates.ShowSecondView;
	}
}
