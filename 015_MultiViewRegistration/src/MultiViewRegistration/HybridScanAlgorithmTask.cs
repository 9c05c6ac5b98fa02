using System.Collections.Generic;

namespace MultiViewRegistration
{
	/// <summary>
	/// Registers an impression scan to a model scan, then patches the model scan from it.
	/// </summary>
	public class HybridScanAlgorithmTask : MultiObjectRegistrationTask
	{
		public HybridScanAlgorithmTask(AbstractUserInterface ui, HybridScanAlgorithmTaskDesc desc)
			: base(ui, desc)
		{
		}

		public override void Start()
		{
			base.Start();
			if (((HybridScanAlgorithmTaskDesc)Description).SecondaryViewViewMode == (short)HybridScanAlgorithmTaskDesc.SecondaryViewStates.HideSecondView)
				ViewControls.ShowPrimaryViewOnly = true;
		}

		/// <summary>
		/// After the selection is accepted, the model scan is patched; then the task completes.
		/// </summary>
		protected override void CreateWorkflow(List<WorkflowItem> dest)
		{
			base.CreateWorkflow(dest);
			var desc = (HybridScanAlgorithmTaskDesc)Description;
			var item = new PatchModelScanWorkflowItem(CompletedStateIndex, this,
				(PCMRegistrationObjectDesc)desc.ModelScan, (PCMRegistrationObjectDesc)desc.ImpressionScan);
			dest.Add(item);
			GetSelectObjectWorkflowItem().NextIndex = dest.Count - 1;
		}
	}
}
