namespace MultiViewRegistration
{
	/// <summary>
	/// Descriptor for an auto registration workflow item for registering multiple teeth.
	/// </summary>
	public class MultiTeethAutoRegWorkflowItem : AutoRegistrationWorkflowItem
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="succeededIndex">
		/// The index of the workflow item that will be entered after successful registration or -1.
		/// </param>
		/// <param name="scene">
		/// The registration scene.
		/// </param>
		/// <param name="desc">
		/// The registration task descriptor.
		/// </param>
		/// <param name="owner">
		/// The owner of this workflow item.
		/// </param>
		public unsafe MultiTeethAutoRegWorkflowItem(int succeededIndex, SO_Registration.IScene* scene,
			MultiObjectRegistrationTaskDesc desc, MultiObjectRegistrationTask owner)
			: base(succeededIndex, scene, desc, owner)
		{
		}

		/// <summary>
		/// Information display during auto registration.
		/// </summary>
		/// <returns>
		/// The information (a resource) or null.
		/// </returns>
		public override string Information()
		{
			// Returns a resource key rather than display text; the user interface resolves it.
			return "MVR_AUTOREG_IN_PROGRESS";
		}

		/// <summary>
		/// Gets the message type of the information displayed during auto registration.
		/// </summary>
		/// <returns>
		/// The message type.
		/// </returns>
		public override AbstractUserInterface.MessageType InformationMsgType()
		{
			// Wait marks this as a blocking message shown while auto registration runs, not a
			// prompt for input.
			return AbstractUserInterface.MessageType.Wait;
		}
	}
}
