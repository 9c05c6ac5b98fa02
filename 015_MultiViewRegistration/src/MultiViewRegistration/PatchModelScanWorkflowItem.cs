/*
 * Defines a workflow step that aligns a model scan to an impression scan with ICP and then patches
 * the model scan on the background thread. Enter copies both scans' transforms, queues the patch
 * command followed by a goto-next command, and subscribes to command-completion notices. Those
 * notices are passed to the UI thread, where the patch command's id sets a finished flag. Leave
 * reads that flag. If the patch is still running, it sets an abort flag that the progress callback
 * reports. Otherwise it redisplays the impression scan in the task's patch colour.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using AxSO_3DVCONTROLLib;
using MelbeRix;
namespace MultiViewRegistration
{
  public class PatchModelScanWorkflowItem : AutoProceedWorkflowItem
  {
    private short m_preferredDrawMode;
    private int m_patchCmdId;
    private PCMRegistrationObjectDesc m_modelScan;
    private PCMRegistrationObjectDesc m_impressionScan;
    private ManualResetEventSlim m_abortFlag;
    private ManualResetEventSlim m_patchCmdFinished;
    public PatchModelScanWorkflowItem(int nextIndex, RegistrationTask owner, PCMRegistrationObjectDesc modelScan,
      PCMRegistrationObjectDesc impScan)
      : base(nextIndex, owner)
    {
      this.m_preferredDrawMode = -1;
      // -1 marks that no patch command id has been assigned yet.
      this.m_patchCmdId = -1;
      this.m_modelScan = modelScan;
      this.m_impressionScan = impScan;
      this.m_abortFlag = new ManualResetEventSlim();
      this.m_patchCmdFinished = new ManualResetEventSlim();
      {
        Debug.Assert(modelScan.ObjectName.Length > 0);
        Debug.Assert(impScan.ObjectName.Length > 0);
        // This local holds the impression scan's name, so the assert requires the two scans to
        // have different names.
        string modelScanObjectName = impScan.ObjectName;
        Debug.Assert(modelScan.ObjectName != modelScanObjectName);
      }
      GC.KeepAlive((object) this);
    }

    public override void Enter()
    {
      base.Enter();
      PCMRegistrationObjectDesc impressionScan = this.m_impressionScan;
      PCMRegistrationObjectDesc modelScan = this.m_modelScan;
      MultiViewRegistrationWorkflowItem.DoICP(Owner.UserInterface, (RegistrationObjectDesc) modelScan, (RegistrationObjectDesc) impressionScan,
        this.Owner.GetViewerObject(0), this.Owner.GetViewerObject(1), false, true);
      // Indexes 0 and 1 are expected to be the model and impression scans, in the order given to
      // DoICP. The asserts check this in debug builds.
      RegistrationSummary registrationSummary = this.Owner.BuildSummary();
      {
        string objectName = this.m_modelScan.ObjectName;
        Debug.Assert(registrationSummary[0].ObjectName == objectName);
      }
      {
        string objectName = this.m_impressionScan.ObjectName;
        Debug.Assert(registrationSummary[1].ObjectName == objectName);
      }
      RegistrationSummary.ObjectSummary objectSummary1 = registrationSummary[0];
      RegistrationSummary.ObjectSummary objectSummary2 = registrationSummary[1];
      // Each scan's transforms are cloned into a list with one entry per scan. The list is handed
      // to the patch command.
      List<Matrix4f> matrix4fList1 = new List<Matrix4f>();
      for (int index = 0; index < objectSummary1.NumberOfScans; ++index)
        matrix4fList1.Add((Matrix4f) objectSummary1[index].Clone());
      List<Matrix4f> matrix4fList2 = new List<Matrix4f>();
      for (int index = 0; index < objectSummary2.NumberOfScans; ++index)
        matrix4fList2.Add((Matrix4f) objectSummary2[index].Clone());
      // Both events are reset so that a previous visit to this step cannot abort the new run or
      // mark it finished early.
      this.m_abortFlag.Reset();
      this.m_patchCmdFinished.Reset();
      this.Owner.AsyncSetProgress(0);
      this.Owner.AsyncShowProgressBar(true);
      // The subscription is made before the patch command is queued, so its completion notice
      // cannot arrive unobserved.
      ResourcePool.ThreadControl.SubscribeCommandExecuted(
        new Action<int>(this.OnAsyncCommandExecuted));
      this.m_patchCmdId = ResourcePool.ThreadControl.AddCommand((BackgroundThreadControl.RegularCommand) new PatchModelScanCommand(this.m_modelScan,
        this.m_impressionScan, matrix4fList1, matrix4fList2, new PCMRegistrationObjectDesc.HybridScanAsyncProgressEventHandler(this.OnAsyncProgressEvent), (object) null));
      // Queued right after the patch command, this carries NextIndex and the owner task so the
      // workflow can move on.
      BackgroundThreadControl.GotoWorkflowItem commandDesc = new BackgroundThreadControl.GotoWorkflowItem();
      commandDesc.NextItem = this.NextIndex;
      commandDesc.Task = this.Owner;
      ResourcePool.ThreadControl.AddCommand((BackgroundThreadControl.RegularCommand) commandDesc);
      GC.KeepAlive((object) this);
    }

    public override void Leave()
    {
      bool flag = false;
      // Wait(0) only polls. If the patch has not finished, the abort flag is raised and flag
      // records that the run was cut short.
      if (!this.m_patchCmdFinished.Wait(0))
      {
        this.m_abortFlag.Set();
        flag = true;
      }
      ResourcePool.ThreadControl.UnsubscribeCommandExecuted(
        new Action<int>(this.OnAsyncCommandExecuted));
      // The impression scan's view object is replaced only after a finished patch. It is removed,
      // recoloured with the task description's patch colour, and added to the primary view.
      if (!flag)
      {
        this.Owner.GetViewerObject(this.m_impressionScan.ObjectName).Remove();
        this.m_impressionScan.NormalColor = ((object) this.Owner.Description as HybridScanAlgorithmTaskDesc).PatchColor;
        this.m_impressionScan.AddObjectToViewCtrl(this.Owner.PrimaryViewCtrl);
      }
      this.Owner.AsyncShowProgressBar(false);
      base.Leave();
    }

    public override string Information()
    {
      return "MVR_PATCHING_MODEL_SCAN";
    }

    public override AbstractUserInterface.MessageType InformationMsgType()
    {
      return AbstractUserInterface.MessageType.Wait;
    }

    public override short PreferredDrawMode
    {
      get
      {
        return this.m_preferredDrawMode;
      }
      set
      {
        this.m_preferredDrawMode = value;
      }
    }

    public override WorkflowItem.BusyStatusHintEnum BusyStatusHint
    {
      get
      {
        return WorkflowItem.BusyStatusHintEnum.IsBusy;
      }
    }

    private void OnAsyncCommandExecuted(int finished)
    {
      // Completion notices arrive off the UI thread. They are re-dispatched so that the id check
      // and flag setting happen on the UI thread.
      this.Owner.UserInterface.UiThreadDispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal,
        (Delegate) new Action<int>(this.OnCommandExecuted), (object) finished);
      GC.KeepAlive((object) this);
    }

    private void OnCommandExecuted(int finished)
    {
      // Every queued command raises this notice, so only the id that AddCommand returned for the
      // patch sets the finished flag.
      if (finished == this.m_patchCmdId)
        this.m_patchCmdFinished.Set();
      GC.KeepAlive((object) this);
    }

    private bool OnAsyncProgressEvent(float p, object userParams)
    {
      // For example, a p of 0.375 gives 37, because the cast truncates.
      this.Owner.AsyncSetProgress((int) ((double) p * 100.0));
      // Returns false once Leave has set the abort flag and true otherwise, telling the patch
      // command whether to continue.
      if (this.m_abortFlag.Wait(0))
      {
        GC.KeepAlive((object) this);
        return false;
      }
      return true;
    }
  }
}
