using System;

namespace MultiViewRegistration {
	/// <summary>
	/// Description of a data structure for registration tasks that register multiple
	/// dies to an antagonist jaw.
	/// </summary>
	public class MultiDieRegistrationTaskDesc : MultiObjectRegistrationTaskDesc
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		public MultiDieRegistrationTaskDesc()
		{
		}

		/// <summary>
		/// Object that corresponds to the jaw.
		/// </summary>
		public RegistrationObjectDesc Jaw
		{
			get
			{
				// The jaw is stored as the base class's master object, so setting Jaw replaces
				// whatever master was set before.
				return MasterObject;
			}
			set
			{
				MasterObject = value;
			}
		}

		/// <summary>
		/// Indexer for the object that corresponds to a tooth.
		/// </summary>
		[System.Runtime.CompilerServices.IndexerName("Teeth")]
		public RegistrationObjectDesc this[int index]
		{
			get
			{
				// Read-only view onto the base object list; teeth are added only through AddTooth
				// and removed only all at once through ClearTeeth.
				return base[index];
			}
		}

		/// <summary>
		/// Returns the type of registration.
		/// </summary>
		/// <returns>
		/// The type of registration.
		/// </returns>
		public override MVRRegistrationType GetRegistrationType()
		{
			return MVRRegistrationType.RegType_Teeth;
		}

		/// <summary>
		/// Adds a tooth to the list of objects.
		/// </summary>
		/// <param name="tooth"> The tooth. </param>
		public void AddTooth(RegistrationObjectDesc tooth)
		{
			AddObject(tooth);
		}

		/// <summary>
		/// Removes all teeth from the list of objects.
		/// </summary>
		public void ClearTeeth()
		{
			ClearObjects();
		}
	}
}
