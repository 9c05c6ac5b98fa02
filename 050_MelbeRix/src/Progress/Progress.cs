/*
 * Tracks one task's progress as an integer from 0 to 100000, exposed as a float Value from 0 to
 * 100, together with wait, finished, next-step and hint messages. The wait text is reported only
 * while the task is unfinished, and the other three only once it is complete. Every value change
 * raises progressChanged. messagesChanged is raised when messages are set or when the task first
 * becomes complete, so listeners such as CompositeProgress can re-read the visible texts.
 * setProgressBySubProgress hands out a child Progress whose 0 to 100 range is mapped onto a slice
 * of this one.
 */
using System;

namespace MelbeRix.Progress
{
  public sealed class Progress : Abortable
  {
    public Progress()
    {
      m_progress = 0;
    }

    public Progress(string waitMessage)
    {
      m_progress = 0;
      m_waitMessage = waitMessage;
    }

    public Progress(string waitMessage, string finishedMessage)
    {
      m_progress = 0;
      m_waitMessage = waitMessage;
      m_finishedMessage = finishedMessage;
    }

    public float Value
    {
      // Stored in thousandths: Value 42.5 is kept as 42500 and read back as 42.5.
      get { return (float)m_progress / m_factor; }
      set
      {
        bool wasComplete = this.isProgressComplete();
        // The cast truncates and out-of-range input is clamped, so 150 becomes 100000 and marks
        // the task complete.
        m_progress = (int)(value * m_factor);
        this.ensureProgressRange();

        this.progressChanged?.Invoke(this);

        // The messages change their visibility only on the transition to complete, so the event is
        // raised just then.
        if (!wasComplete && this.isProgressComplete())
        {
          this.messagesChanged?.Invoke(this);
        }
      }
    }

    public string WaitMessage
    {
      get
      {
        return this.isProgressComplete() ? "" : this.m_waitMessage;
      }
      set
      {
        this.m_waitMessage = value;
        this.messagesChanged?.Invoke(this);
      }
    }

    public string NextStepMessage
    {
      get
      {
        return this.isProgressComplete() ? this.m_nextStepMessage : "";
      }
      set
      {
        this.m_nextStepMessage = value;
        this.messagesChanged?.Invoke(this);
      }
    }

    public string HintMessage
    {
      get
      {
        return this.isProgressComplete() ? this.m_hintMessage : "";
      }
      set
      {
        this.m_hintMessage = value;
        this.messagesChanged?.Invoke(this);
      }
    }

    public string FinishedMessage
    {
      get
      {
        return this.isProgressComplete() ? this.m_finishedMessage : "";
      }
      set
      {
        this.m_finishedMessage = value;
        this.messagesChanged?.Invoke(this);
      }
    }

    public bool WithLongRunningProcessing { get; set; }

    public void setMessages(string waitMessage, string finishedMessage, string nextStepMessage, string hintMessage)
    {
      m_waitMessage = waitMessage;
      m_finishedMessage = finishedMessage;
      m_hintMessage = hintMessage;
      m_nextStepMessage = nextStepMessage;
      this.messagesChanged?.Invoke(this);
    }

    public void completeProgress()
    {
      // Raises both events on every call, even if the task is already complete.
      m_progress = MaxProgress;
      this.progressChanged?.Invoke(this);
      this.messagesChanged?.Invoke(this);
    }

    public bool isProgressComplete()
    {
      return m_progress == MaxProgress;
    }

    public void resetProgress()
    {
      m_progress = 0;
      this.progressChanged?.Invoke(this);
      this.messagesChanged?.Invoke(this);
    }

    public void incrementProgress(float increment)
    {
      bool wasComplete = this.isProgressComplete();
      // increment uses the same 0 to 100 units as Value, and the sum is clamped afterwards.
      m_progress += (int)(increment * m_factor);
      this.ensureProgressRange();

      this.progressChanged?.Invoke(this);

      if (!wasComplete && this.isProgressComplete())
      {
        this.messagesChanged?.Invoke(this);
      }
    }

    public Progress setProgressBySubProgress(float targetValue, string message)
    {
      float lower = this.Value;
      // A target below the current value gives an empty slice, so the child cannot move this
      // progress.
      float upper = Math.Max(this.Value, targetValue);
      var mapper = new ProgressMapper(this, lower, upper);
      var subProgress = new Progress(message, "");
      // The mapper is reachable only through this handler on the child.
      subProgress.progressChanged += mapper.progressChanged;
      return subProgress;
    }

    public event Action<Progress> progressChanged;
    public event Action<Progress> messagesChanged;

    protected const int MaxProgress = 100_000;

    protected void ensureProgressRange()
    {
      this.m_progress = Math.Min(MaxProgress, Math.Max(0, m_progress));
    }

    private int m_progress;
    private readonly int m_factor = 1000;

    private string m_waitMessage;
    private string m_hintMessage;
    private string m_nextStepMessage;
    private string m_finishedMessage;
  }

  sealed class ProgressMapper
  {
    private readonly Progress m_targetProgress;
    private readonly float m_lower;
    private readonly float m_upper;

    public ProgressMapper(Progress targetProgress, float lower, float upper)
    {
      m_targetProgress = targetProgress;
      m_lower = lower;
      m_upper = upper;
    }

    public void progressChanged(Progress sender)
    {
      float size = m_upper - m_lower;
      // Maps the child's 0 to 100 onto lower..upper. For example, lower 20, upper 60 and a child
      // at 50 give 20 + 50*40/100 = 40.
      float newProgress = m_lower + sender.Value * size / 100;
      m_targetProgress.Value = newProgress;
    }
  }
}
