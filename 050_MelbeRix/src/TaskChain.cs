/*
 * Runs appended actions one after another on a chain of task continuations that share one
 * cancellation source. Cancel stops actions that have not started. WaitForCanceled then blocks
 * until the chain has drained, and Reset sets up a fresh chain and token once everything has
 * finished. Lock guards access to the current tail task.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;


namespace MelbeRix
{
  public sealed class TaskChain : IDisposable
  {
    public object Lock { get; } = new object();

    public bool IsRunning()
    {
      lock (Lock) {
        var status = m_task.Status;
        return status == TaskStatus.Created
             || status == TaskStatus.WaitingForActivation
             || status == TaskStatus.WaitingToRun
             || status == TaskStatus.Running
             || status == TaskStatus.WaitingForChildrenToComplete;
      }
    }


    public void Cancel()
    {
      m_cancelSource.Cancel();
    }

    public void Append(Action<CancellationToken> action)
    {
      lock (Lock) {
        var token = m_cancelSource.Token;
        // After cancellation, new actions are dropped rather than queued.
        if (!token.IsCancellationRequested) {
          // LazyCancellation keeps a canceled continuation from completing before its predecessor,
          // so the chain order holds even after Cancel.
          m_task = m_task.ContinueWith(_ => {
            // An action is skipped once cancellation is requested, even if the one before it
            // already ran.
            token.ThrowIfCancellationRequested();
            action(token);
          }, token, TaskContinuationOptions.LazyCancellation, TaskScheduler.Current);
        }
      }
    }

    public void WaitForCanceled()
    {
      Trace.Assert(m_cancelSource.IsCancellationRequested);
      Task task = null;
      lock (Lock) {
        // A no-op continuation with no conditions runs however the chain ended, so waiting on it
        // does not throw for a canceled or faulted tail.
        task = m_task.ContinueWith(_ => { }, TaskContinuationOptions.None);
      }
      task.Wait();
    }

    public void Reset()
    {
      var status = m_task.Status;
      Trace.Assert(
           status == TaskStatus.RanToCompletion
        || status == TaskStatus.Canceled
        || status == TaskStatus.Faulted
      );

      // Restarts from an already finished empty task, so the next Append runs at once.
      m_task = Task.Run(() => { });
      m_cancelSource.Dispose();
      m_cancelSource = new CancellationTokenSource();
    }

    void Dispose(bool disposing)
    {
      if (m_disposed) return;

      if (disposing) {
        m_cancelSource.Cancel();
        try {
          // Waiting on a canceled or faulted chain throws AggregateException, which is swallowed
          // during disposal.
          m_task.Wait();
        } catch (AggregateException) {
        }

        m_task.Dispose();
        m_cancelSource.Dispose();
      }

      m_disposed = true;
    }

    public void Dispose()
    {
      Dispose(true);
    }

    private bool m_disposed = false;
    private Task m_task = Task.Run(() => { });
    private CancellationTokenSource m_cancelSource = new CancellationTokenSource();
  }
}
