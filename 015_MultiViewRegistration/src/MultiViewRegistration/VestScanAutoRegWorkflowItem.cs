/*
 * Specialises automatic registration for a vest scan with an upper and a lower jaw. It shows a
 * waiting message, lets user input through while the worker runs, and fixes the object roles in
 * the registration info before the worker starts.
 */
using System;
using System.Diagnostics;
//--------------------------------------------------------------------
using SO.Logging;
using SO_Registration;

namespace MultiViewRegistration
{
	public class VestScanAutoRegWorkflowItem : AutoRegistrationWorkflowItem
	{
		public unsafe VestScanAutoRegWorkflowItem(int succeededIndex, IScene* scene,
			VestScanRegistrationTaskDesc desc, AbstractVestScanRegistrationTask owner)
		 : base(succeededIndex, scene, desc, owner)
		{
		}

		public override string Information()
		{
			return "MVR_AUTOREG_IN_PROGRESS";
		}

		public override AbstractUserInterface.MessageType InformationMsgType()
		{
			return AbstractUserInterface.MessageType.Wait;
		}

		/// <summary>
		/// The base class reports IsBusy; this item lets user input through while the worker runs.
		/// </summary>
		public override BusyStatusHintEnum BusyStatusHint
		{
			get
			{
				return BusyStatusHintEnum.ReadyForUserInput;
			}
		}

		/// <summary>
		/// Runs from Enter after the objects are added, so these values replace the ones set from
		/// the description. The indices match the object order of VestScanRegistrationTaskDesc: 0
		/// vest scan, 1 upper jaw, 2 lower jaw.
		/// </summary>
		protected override void PrepareRegistrationInfo(AutoRegistrationInfo regInfo)
		{
			VestScanRegistrationTaskDesc desc = TaskDesc as VestScanRegistrationTaskDesc;
			#pragma warning disable 168
			Debug.Assert(desc != null);
			#pragma warning restore 168

			{
				VestScanRegistrationTaskDesc2V desc2V = TaskDesc as VestScanRegistrationTaskDesc2V;
				// Matching is switched on for every ExtraJawICPMode except Disable and
				// WhenFinished.
				if (desc2V.ExtraJawICPMode != VestScanRegistrationTaskDesc2V.ExtraJawICPModeEnum.Disable
					&& desc2V.ExtraJawICPMode != VestScanRegistrationTaskDesc2V.ExtraJawICPModeEnum.WhenFinished)
				{
					regInfo.DoUKOKMatching = true;
				}
			}

			regInfo.LJIndex = 2;
			regInfo.UJIndex = 1;
			regInfo.MasterIndex = 0; // vest scan is always master
			regInfo.ExtraJawICPSearchRadFac = desc.ExtraJawICPSearchRadFac;

			GC.KeepAlive(this);
		}
	}
}
