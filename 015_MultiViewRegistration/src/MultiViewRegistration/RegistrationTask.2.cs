namespace MultiViewRegistration
{
	public abstract partial class RegistrationTask
	{
		/// <summary>
		/// Creates the registration scene that all tasks share, and its lock.
		/// </summary>
		internal static unsafe void InitializeScene()
		{
			s_sceneLockObject = new object();
			s_scene = SO_Registration.Engine.SO_Reg_CreateScene();
		}

		internal static unsafe void FinalizeScene()
		{
			SO_Registration.Engine.SO_Reg_DeleteScene(s_scene);
			s_scene = null;
			s_sceneLockObject = null;
		}
	}
}
