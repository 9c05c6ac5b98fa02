/*
 * Combines several Progress subtasks into one target Progress by weighting each subtask's Value
 * with its relative fraction. It listens to each subtask's progressChanged and messagesChanged
 * events, recomputes the weighted value, and pushes the chosen wait, finished, next-step and hint
 * messages into the target through setMessages. The WaitMessageMode and GeneralMessageMode decide
 * where those messages come from: this object's own strings, the first unfinished subtask or the
 * last finished one. Once a target is assigned through TargetProgress, an abort on that target is
 * passed down to every subtask.
 */
using System;
using System.Collections.Generic;

namespace MelbeRix.Progress
{
  public sealed class CompositeProgress : Abortable
  {
    /// <summary>
    /// Messages come from the subtasks here: the wait message of the first unfinished subtask and
    /// the general messages of the last finished one.
    /// </summary>
    public CompositeProgress(Progress targetProgress)
    {
      m_targetProgress = targetProgress;
      m_subTasks = new List<Tuple<Progress, float>>();
      m_waitMessagemode = WaitMessageMode.OnlyWaitMessageOfSubProgress;
      m_generalMessageMode = GeneralMessageMode.MessagesOfLastSubprogress;
    }

    /// <summary>
    /// General messages come from this object's own strings, and mode decides how the wait message
    /// is built.
    /// </summary>
    public CompositeProgress(
        Progress targetProgress,
        string waitMessage,
        WaitMessageMode mode,
        string finishedMessage,
        string nextStepMessage,
        string hintMessage,
        bool withLongRunningProcessing = false)
    {
      m_targetProgress = targetProgress;
      m_subTasks = new List<Tuple<Progress, float>>();
      m_waitMessage = waitMessage;
      m_waitMessagemode = mode;
      m_finishedMessage = finishedMessage;
      m_generalMessageMode = GeneralMessageMode.OnlyMessagesOfThisProgress;
      m_nextStepMessage = nextStepMessage;
      m_hintMessage = hintMessage;
      this.WithLongRunningProcessing = withLongRunningProcessing;
    }

    public string WaitMessage
    {
      get
      {
        // The own wait message shows only while some subtask is still running. With no subtasks
        // the composite counts as complete, so the result is empty.
        if (m_waitMessagemode == WaitMessageMode.OnlyWaitMessageOfThisProgress)
        {
          return this.isProgressComplete() ? "" : this.m_waitMessage;
        }
        // Subtasks are checked in the order they were added. The first unfinished one supplies the
        // message, prefixed with this object's wait message in append mode.
        foreach (var subProgress in m_subTasks)
        {
          if (subProgress.Item1.isProgressComplete() == false)
          {
            return m_waitMessagemode == WaitMessageMode.AppendWaitMessageOfSubProgress
              ? m_waitMessage + subProgress.Item1.WaitMessage
              : subProgress.Item1.WaitMessage;
          }
        }
        return "";
      }
    }

    public string FinishedMessage
    {
      get
      {
        if (m_generalMessageMode == GeneralMessageMode.OnlyMessagesOfThisProgress)
        {
          return this.isProgressComplete() ? this.m_finishedMessage : "";
        }
        // Starts as null, so the result is null rather than empty when no subtask has finished
        // yet. Otherwise the last finished subtask in list order wins.
        string result = null;
        foreach (var subProgress in m_subTasks)
        {
          if (subProgress.Item1.isProgressComplete())
          {
            result = subProgress.Item1.FinishedMessage;
          }
        }
        return result;
      }
    }

    public string NextStepMessage
    {
      get
      {
        if (m_generalMessageMode == GeneralMessageMode.OnlyMessagesOfThisProgress)
        {
          return this.isProgressComplete() ? this.m_nextStepMessage : "";
        }
        string result = null;
        foreach (var subProgress in m_subTasks)
        {
          if (subProgress.Item1.isProgressComplete())
          {
            result = subProgress.Item1.NextStepMessage;
          }
        }
        return result;
      }

      // Setting a next-step message switches all three general messages (finished, next step,
      // hint) to this object's own fields and republishes them to the target.
      set
      {
        this.m_nextStepMessage = value;
        this.m_generalMessageMode = GeneralMessageMode.OnlyMessagesOfThisProgress;
        this.updateMessages();
      }
    }

    public string HintMessage
    {
      get
      {
        if (m_generalMessageMode == GeneralMessageMode.OnlyMessagesOfThisProgress)
        {
          return this.isProgressComplete() ? m_hintMessage : "";
        }
        string result = null;
        foreach (var subProgress in m_subTasks)
        {
          if (subProgress.Item1.isProgressComplete())
          {
            result = subProgress.Item1.HintMessage;
          }
        }
        return result;
      }
    }

    public Progress TargetProgress
    {
      get { return m_targetProgress; }
      // Passes the long-running flag on, forwards aborts of the new target to this composite, and
      // pushes the current value and messages so the new target starts in step.
      set
      {
        m_targetProgress = value;
        m_targetProgress.WithLongRunningProcessing = WithLongRunningProcessing;
        m_targetProgress.abortRequested += this.abort;
        updateProgress();
        updateMessages();
      }
    }

    public GeneralMessageMode GeneralMessageMode
    {
      set { this.m_generalMessageMode = value; }
    }

    public bool WithLongRunningProcessing { get; }

    /// <summary>
    /// relativeFraction is a weight, not a share. The weights need not sum to 1 because
    /// calcProgress divides by their total.
    /// </summary>
    public void addSubTask(Progress subTask, float relativeFraction)
    {
      m_subTasks.Add(Tuple.Create(subTask, relativeFraction));
      subTask.progressChanged += this.onProgressChanged;
      subTask.messagesChanged += this.onMessageChanged;
      this.updateProgress();
      this.updateMessages();
    }

    /// <summary>
    /// Returning right after Remove means the foreach never advances over the changed list. Only
    /// the first matching entry is removed.
    /// </summary>
    public void removeSubTask(Progress subTask)
    {
      foreach (var pair in m_subTasks)
      {
        if (pair.Item1 == subTask)
        {
          m_subTasks.Remove(pair);
          subTask.progressChanged -= this.onProgressChanged;
          subTask.messagesChanged -= this.onMessageChanged;
          this.updateProgress();
          this.updateMessages();
          return;
        }
      }
    }

    public void completeProgress()
    {
      foreach (var subProgress in m_subTasks)
      {
        subProgress.Item1.completeProgress();
      }
    }

    /// <summary>
    /// Returns true for an empty subtask list, which makes updateProgress complete the target.
    /// </summary>
    public bool isProgressComplete()
    {
      foreach (var subProgress in m_subTasks)
      {
        if (subProgress.Item1.isProgressComplete() == false) return false;
      }
      return true;
    }

    /// <summary>
    /// Aborts every subtask first, then sets this object's flag and raises its own abortRequested
    /// event.
    /// </summary>
    public override void abort()
    {
      foreach (var subProgress in m_subTasks)
      {
        subProgress.Item1.abort();
      }
      this.fireAbortRequested();
    }

    private void updateProgress()
    {
      // calcProgress is reached only when some subtask is unfinished, so the list is not empty
      // there.
      if (this.isProgressComplete())
      {
        m_targetProgress.completeProgress();
      }
      else
      {
        m_targetProgress.Value = this.calcProgress();
      }
    }

    private void updateMessages()
    {
      m_targetProgress.setMessages(
          this.WaitMessage,
          this.FinishedMessage,
          this.NextStepMessage,
          this.HintMessage);
    }

    private void onProgressChanged(Progress sender)
    {
      this.updateProgress();
      // General messages depend only on which subtasks have finished, so they are republished only
      // when the sender has completed.
      if (sender.isProgressComplete())
      {
        this.updateMessages();
      }
    }

    private void onMessageChanged(Progress sender)
    {
      this.updateMessages();
    }

    /// <summary>
    /// Weighted mean of the subtask values. For example, weights 1 and 3 with values 100 and 0 give
    /// (100*1 + 0*3) / 4 = 25.
    /// </summary>
    private float calcProgress()
    {
      float sum = 0, weightSum = 0;
      foreach (var pair in m_subTasks)
      {
        sum += pair.Item1.Value * pair.Item2;
        weightSum += pair.Item2;
      }
      return sum / weightSum;
    }

    private Progress m_targetProgress;
    private readonly List<Tuple<Progress, float>> m_subTasks;
    private readonly WaitMessageMode m_waitMessagemode;
    private GeneralMessageMode m_generalMessageMode;

    private readonly string m_waitMessage;
    private readonly string m_finishedMessage;
    private string m_nextStepMessage;
    private readonly string m_hintMessage;
  }
}
