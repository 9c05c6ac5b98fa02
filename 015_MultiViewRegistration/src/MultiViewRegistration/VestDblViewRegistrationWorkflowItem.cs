namespace MultiViewRegistration
{
	/// <summary>
	/// Manual registration of one jaw to the vest scan in two views: the primary view shows the
	/// vest scan, the secondary view the jaw about to be registered (see
	/// VestScanRegistrationTask2V.SelectObject). When the user proceeds, the jaw is aligned by the
	/// picked points (or the views) and refined by ICP.
	/// </summary>
	public class VestDblViewRegistrationWorkflowItem : MultiViewRegistrationWorkflowItem
	{
		/// <summary>
		/// The jaw to register.
		/// </summary>
		public enum JawIndex
		{
			Invalid,
			Upper,
			Lower
		}

		public VestDblViewRegistrationWorkflowItem(int nextIndex, VestScanRegistrationTaskDesc desc, RegistrationTask owner)
			: base(nextIndex, desc, owner, true)
		{
			AboutToRegister = JawIndex.Invalid;
		}

		public JawIndex AboutToRegister { get; set; }

		/// <summary>
		/// The index of the jaw's registration object (1 upper, 2 lower jaw), or -1.
		/// </summary>
		private int JawObjectIndex
		{
			get { return AboutToRegister == JawIndex.Upper ? 1 : AboutToRegister == JawIndex.Lower ? 2 : -1; }
		}

		public override void Leave()
		{
			if (Owner.ReasonForTransition == RegistrationTask.Reason.NextClickedByUser && JawObjectIndex > 0)
				DoAlignment(JawObjectIndex);
			base.Leave();
		}

		public override string Information()
		{
			return "MVR_SELECT_POINTS_VESTI";
		}

		public override AbstractUserInterface.MessageType InformationMsgType()
		{
			return AbstractUserInterface.MessageType.NextStep;
		}

		protected override bool CanDoICP(int iObj)
		{
			var desc = TaskDesc as VestScanRegistrationTaskDesc2V;
			if (desc == null)
				return true;
			return iObj == 1 ? desc.UpperJawICP : desc.LowerJawICP;
		}

		protected override bool CanDoOKUKMatching()
		{
			var desc = TaskDesc as VestScanRegistrationTaskDesc2V;
			return desc != null && (desc.ExtraJawICPMode == VestScanRegistrationTaskDesc2V.ExtraJawICPModeEnum.BreakTies
				|| desc.ExtraJawICPMode == VestScanRegistrationTaskDesc2V.ExtraJawICPModeEnum.Both);
		}
	}
}
