using System.Collections.Generic;

namespace MultiViewRegistration
{
	public abstract partial class RegistrationTask
	{
		/// <summary>
		/// Sets up a task in the null state; Start() begins its workflow.
		/// </summary>
		/// <param name="ui">The user interface the task works with.</param>
		/// <param name="desc">What to register and how; the task keeps it.</param>
		protected RegistrationTask(AbstractUserInterface ui, RegistrationTaskDesc desc)
		{
			m_ui = ui;
			m_desc = desc;
			m_workflowItems = new List<WorkflowItem>();
			m_PreprocessingIds = new List<int>();
			m_currentItemIndex = NullStateIndex;
			m_completedState = new CompletedState(this);
			m_cancelState = new CancelState(this);
			m_errorState = new ErrorState(this);
			m_reason = Reason.Unknown;
			InitializeUserInterface();
		}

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
