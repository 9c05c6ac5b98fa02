/*
 * Runs actions one after another on the thread pool by chaining each new action onto the previous
 * task as a continuation, so an action starts only after the earlier one ends. Exceptions from an
 * action are logged and swallowed, so one failure does not break the chain. The currentTask field
 * is the tail of that chain, which IsRunning inspects and Wait blocks on.
 */
using SO.Logging;
using System;
using System.Threading.Tasks;

namespace Activity
{
    class ActionQueue
    {
        private Task currentTask = null;
        public Task EnqueueAction(Action action)
        {
            // A null action queues nothing and returns the current tail, which may itself be null.
            if (action == null)
                return currentTask;

            // need to call Dispose() on completed Tasks for resource management
            if (currentTask != null && currentTask.IsCompleted)
            {
                currentTask.Dispose();
                currentTask = null;
            }

            // With no pending tail, a fresh task starts; otherwise the action is appended, and it
            // runs even if the earlier task faulted.
            currentTask = currentTask == null 
                ? Task.Factory.StartNew(() => { try { action(); } catch (Exception e) { Logger.GetClassLogger().Error(e, "In async task queue"); } }) 
                : currentTask.ContinueWith(t => { try { action(); } catch (Exception e) { Logger.GetClassLogger().Error(e, "In async task queue"); } });

            return currentTask;
        }

        public bool IsRunning()
        {
            bool result = currentTask != null;
            if(result)
            { 
                var status = currentTask.Status;

                // Created, Running, WaitingForActivation, WaitingToRun, WaitingForChildrenToComplete
                if (status == TaskStatus.Created || status == TaskStatus.Running || 
                    status == TaskStatus.WaitingForActivation || status == TaskStatus.WaitingToRun ||
                    status == TaskStatus.WaitingForChildrenToComplete)
                    result = true;
                else
                    result = false;
            }

            return result;
        }

        public void Wait()
        {
            if (currentTask == null) return;

            currentTask.Wait();
            currentTask.Dispose();
            currentTask = null;
        }
    }
}
