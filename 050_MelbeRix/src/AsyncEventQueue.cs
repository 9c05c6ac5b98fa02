using System;
using System.Linq;
using System.Diagnostics;
using System.Threading.Tasks;
using System.Threading;

namespace MelbeRix
{
    /// <summary>
    /// Represents a queue of work which should be done consecutively in the background from the user.
    /// </summary>
    public class AsyncEventQueue : IDisposable
    {
        /// <summary>
        /// Gets an mutex-style lock object which can be used to synchronise external state with this queue.
        /// </summary>
        public object Lock { get; private set; }

        /// <summary>
        /// Tail of the chain: each Enqueue replaces it with a continuation of the previous tail, so
        /// jobs run one at a time in the order they were added.
        /// </summary>
        private Task m_queue;
        /// <summary>
        /// Replaced in the constructor and in Reset; jobs hold the token captured when they were
        /// enqueued, so Reset does not revive or cancel older jobs.
        /// </summary>
        private CancellationTokenSource m_cancelSource = new CancellationTokenSource();

        /// <summary>
        /// Creates an AsyncEventQueue with no tasks and not canceled.
        /// </summary>
        public AsyncEventQueue()
        {
            Lock = new object();
            // Starts as an already scheduled empty task so the first Enqueue has something to
            // continue from.
            m_queue = Task.Run(() => { });
            m_cancelSource = new CancellationTokenSource();
        }

        /// <summary>
        /// Checks whether the queue is currently running a task, or will run a task in the future.
        /// </summary>
        public bool IsRunning()
        {
            lock (Lock)
            {
                // Created and the Waiting states count as running because a continuation sits in
                // WaitingForActivation until its predecessor finishes.
                return m_queue.Status == TaskStatus.Created
                    || m_queue.Status == TaskStatus.Running
                    || m_queue.Status == TaskStatus.WaitingForActivation
                    || m_queue.Status == TaskStatus.WaitingForChildrenToComplete
                    || m_queue.Status == TaskStatus.WaitingToRun;
            }
        }

        /// <summary>
        /// Cancels all tasks that have not started, and attempts to cancel the current task gracefully.
        /// </summary>
        public void Cancel()
        {
            // Taken without the lock; a job already inside its action keeps running unless it
            // checks the token itself.
            m_cancelSource.Cancel();
        }

        /// <summary>
        /// Adds a task to the queue.  The task is always added to the back of the queue, so will only run after all preceeding tasks are completed.  The action is always given the CancellationToken for the queue's CancellationTokenSource.
        /// </summary>
        public void Enqueue(Action<CancellationToken> action)
        {
            lock (Lock)
            {
                var token = m_cancelSource.Token;
                // After Cancel, new work is dropped silently rather than queued.
                if (!token.IsCancellationRequested)
                {
                    // Passing the token lets pending continuations move to Canceled without
                    // running once Cancel is called; the continuation runs whatever state the
                    // previous task ended in, so one failed job does not stop later ones.
                    m_queue = m_queue.ContinueWith(_ =>
                    {
                        // Covers the window where cancellation arrives after the continuation has
                        // started but before the action is called.
                        token.ThrowIfCancellationRequested();
                        action.Invoke(token);
                    }, token, TaskContinuationOptions.LazyCancellation, TaskScheduler.Current);
                }
            }
        }

        /// <summary>
        /// Blocks the caller thread until the queue is canceled and not running any tasks.  Asserts that the queue is currently cancelling tasks.  Returns when the queue is Faulted, or has ran to completion.
        /// </summary>
        public void WaitForQueueCanceled()
        {
            Trace.Assert(m_cancelSource.IsCancellationRequested);

            Task idleTask = null;
            lock (Lock)
            {
                // An untokened continuation finishes even if the tail is Canceled or Faulted, so
                // waiting on it never throws from the queued jobs.
                idleTask = m_queue.ContinueWith(_ => { }, TaskContinuationOptions.None);
            }
            idleTask.Wait();
        }

        /// <summary>
        /// Resets the queue to be empty and not canceling so it can be used again.  Asserts the queue has finished running.
        /// </summary>
        public void Reset()
        {
            // Not locked: callers must ensure no Enqueue runs concurrently, otherwise a job could
            // be chained onto a tail that is then discarded.
            Trace.Assert(m_queue.Status == TaskStatus.RanToCompletion || m_queue.Status == TaskStatus.Faulted || m_queue.Status == TaskStatus.Canceled);
            m_queue = Task.Run(() => { });
            // The old source is disposed after the new tail is set; tokens already captured by
            // finished jobs are not used again.
            m_cancelSource.Dispose();
            m_cancelSource = new CancellationTokenSource();
        }

        private bool disposedValue;

        /// <summary>
        /// Stops the queue and waits for the current task to complete.
        /// </summary>
        /// <param name="disposing">True if called from Dispose, false if called from a finalizer.</param>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    m_cancelSource.Cancel();
                    // If the tail ended Canceled or Faulted this Wait throws an
                    // AggregateException, which is ignored so the disposal steps still run.
                    try
                    {
                        m_queue.Wait();
                    }
                    catch (AggregateException)
                    {
                    }
                    m_queue.Dispose();
                    m_cancelSource.Dispose();
                }
                // Set even when disposing is false, so a later Dispose(true) does nothing.
                disposedValue = true;
            }
        }

        /// <summary>
        /// Disposes of the queue and clears the tasks.  The queue will Dispose in the calling thread once the current task is completed.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }
    }
}
