using System;
using AxSO_3DVCONTROLLib;
using System.Resources;
using System.Runtime.InteropServices;
using MelbeRix;
namespace MultiViewRegistration
{
	/// <summary>
	/// Final step showing the registration result so the user can accept it or skip.
	/// </summary>
	public class ViewResultsWorkflowItem : WorkflowItem
	{
		/// <summary>
		/// -1 is the initial draw mode until one is assigned.
		/// </summary>
		private short m_preferredDrawMode = -1;
		#region implement workflow item
		public ViewResultsWorkflowItem(RegistrationTask owner)
			: base(RegistrationTask.CompletedStateIndex, owner)
		{
			GC.KeepAlive(this);
		}
		/// <summary>
		/// called when entering the workflow item. Place your initial actions here.
		/// </summary>
		public override void Enter()
		{
		}
		/// <summary>
		/// called when leaving the workflow item. clean-up hook.
		/// </summary>
		public override void Leave()
		{
		}
		/// <summary>
		/// Hint for Human that explains what is asked.
		/// </summary>
		/// <remarks>
		/// The text returned here should match a message initialization in the 
		/// resource file for user messages</remarks>
		public override string Information()
		{
			return "MVR_DO_YOU_LIKE_THE_RESULT";
		}
		/// <summary>
		/// Hint in which style the given information should be displayed
		/// </summary>
		public override AbstractUserInterface.MessageType InformationMsgType()
		{
			return AbstractUserInterface.MessageType.Hint;
		}
		/// <summary>
		/// If true, the user manually can skip this workflow item.
		/// </summary>
		/// <remarks>
		/// The user can skip the working item by clicking the "skip" button in the GUI
		/// </remarks>
		public override bool UserCanSkipMe
		{
			// Marshalled as a one-byte boolean for the ActiveX side.
			[return: MarshalAs(UnmanagedType.U1)]
			get { return true; }
		}
		public override short PreferredDrawMode
		{
			get
			{
				return m_preferredDrawMode;
			}
			set
			{
				m_preferredDrawMode = value;
			}
		}
		public override WorkflowItem.BusyStatusHintEnum BusyStatusHint
		{
			get
			{
				// Unlike the patching step, this step waits for the user to decide.
				return BusyStatusHintEnum.ReadyForUserInput;
			}
		}
		#endregion
	}
}
