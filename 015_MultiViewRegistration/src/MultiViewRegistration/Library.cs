namespace MultiViewRegistration
{
	public class Library
	{
		/// <summary>
		/// Has no state; the constructor does nothing.
		/// </summary>
		public Library()
		{
		}

		/// <summary>
		/// Starts the registration engine. The programs call it once before any registration task.
		/// </summary>
		public static void InitializeLibrary()
		{
			ManagedGlobals.logger.Info("Initializing the multi view registration library.");
			SO_Registration.Engine.SO_Reg_Initialize();
			PagodaResourceTable.Initialize();
			RegistrationTask.InitializeScene();
		}

		/// <summary>
		/// Frees what the registration engine still holds. The programs call it once on exit.
		/// </summary>
		public static void FinalizeLibrary()
		{
			ManagedGlobals.logger.Info("Finalizing the multi view registration library.");
			ResourcePool.Instance().Reset();
			RegistrationTask.FinalizeScene();
			PagodaResourceTable.CleanUp();
			SO_Registration.Engine.SO_Reg_Finalize();
		}
	}
}
