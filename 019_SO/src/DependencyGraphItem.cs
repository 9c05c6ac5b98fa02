using SO.Resources;
using MelbeRix.Progress;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using Tools;
using Logger = SO.Logging.Logger;

namespace SO
{
    /// <summary>
    /// A node in the workflow graph. Dependencies must finish before this item's work starts, and
    /// successors are the items that depend on it. Its state is guarded by lock(this), and the
    /// shown code never holds that lock while raising Completed or Invalidated.
    /// </summary>
    public abstract class DependencyGraphItem : Abortable
    {
        /// <summary>
        /// Usual cycle: Virgin -&gt; Working -&gt; Finished -&gt; WaitingForSuccessorsToRevert
        /// -&gt; Virgin. An abort during Working goes straight back to Virgin.
        /// </summary>
        public enum WorkState
        {
            Virgin,
            Working,
            Finished,
            WaitingForSuccessorsToRevert
        }

        protected static readonly Logger m_logger = Logger.GetLogger("Workflow");

        public EventHandler<WorkState> WorkStateChanged;

        /// <summary>
        /// Raised after the lock is released. Each successor's OnDependencyCompleted may then start
        /// its own work.
        /// </summary>
        private event Action<DependencyGraphItem> Completed;    // Called on work end.
        /// <summary>
        /// Raised when this item leaves Finished, so that each successor reverts or aborts before
        /// this item does.
        /// </summary>
        private event Action<DependencyGraphItem> Invalidated;  // Caled on work begin.

        private readonly List<DependencyGraphItem> m_dependencies;
        private readonly List<DependencyGraphItem> m_successors;

        private WorkState m_workState;

        public DependencyGraphItem(string name, string shortName)
        {
            m_dependencies = new List<DependencyGraphItem>();
            m_successors = new List<DependencyGraphItem>();
            m_workState = WorkState.Virgin;
            Name = "(" + name + ")";
            ShortName = shortName;
        }

        public IEnumerable<DependencyGraphItem> DirectDependencies { get { return m_dependencies; } }

        /// <summary>
        /// Lists dependencies before dependents and ends with this item. Shared dependencies appear
        /// only once, but the walk revisits them on every path, so deep diamond graphs cost more
        /// than linear time.
        /// </summary>
        public IEnumerable<DependencyGraphItem> GetAllSubItems()
        {
            List<DependencyGraphItem> subItems = new List<DependencyGraphItem>();
            if (m_dependencies != null)
            {
                foreach (var dependency in DirectDependencies)
                {
                    foreach (var subItem in dependency.GetAllSubItems())
                    {
                        if (!subItems.Contains(subItem))
                        {
                            subItems.Add(subItem);
                        }
                    }
                }
            }
            subItems.Add(this);
            return subItems;
        }

        public string Name { get; }
        public string ShortName { get; }
        public object Ui { get; protected set; }

        /// <summary>
        /// Recursively print all target items
        /// </summary>
        /// <param name="indention">The indention describes the current level of indention relative to the root item</param>
        public string PrintSubGraph(int indention)
        {
            string result = "";
            for (int i = 0; i < indention; i++) result += "---";
            string s2 = "";
            foreach (var item in DirectDependencies)
            {
                s2 += item.PrintSubGraph(indention + 1);
            }
            return result + this.Name + "\n" + s2;
        }

        /// <summary>
        /// Generate a graph of the item an its successors in the GraphViz dot language.
        /// </summary>
        /// <see cref="http://www.graphviz.org/cgi-bin/man?dot"/>
        /// <returns>Returns a string that represents this DependencyGraphItem and its successors as a GraphViz dot graph.</returns>
        public virtual string PrintGraphVizSubGraph(bool shortenMultiplexItems)
        {
            // Only the graph output uses the ids. An id is the item Name, plus a "_2", "_3"...
            // suffix when two items share a Name.
            List<DependencyGraphItem> subGraph = new List<DependencyGraphItem>(GetAllSubItems());
            Dictionary<DependencyGraphItem, string> passedItems = new Dictionary<DependencyGraphItem, string>(); // dependency graph item, id
            foreach(var item in subGraph)
            {
                string idForItem = MakeUnique(item, passedItems);
                passedItems[item] = idForItem;
            }
            string edgeString = "";
            foreach(var passedItem in passedItems)
            {
                string name = passedItem.Key.GetGraphVizName(shortenMultiplexItems);
                if (name != null)
                {
                    string shape = "shape=ellipse", color = "fillcolor=white";
                    switch (passedItem.Key.m_workState)
                    {
                        case WorkState.Virgin:
                            break;
                        case WorkState.Working:
                            color = "fillcolor=yellow";
                            break;
                        case WorkState.Finished:
                            color = "fillcolor=green";
                            break;
                        default:
                            break;
                    }
                    // The separator here is a newline.
                    // The edge lines below use the same separator.
                    edgeString += "\"" + passedItem.Value + "\" " +
                        "[label=\"" + name + "\", " + shape + ", style=filled, " + color + "]\n";
                }
            }
            edgeString += "\n";
            foreach(var item in subGraph)
            {
                if(item.GetGraphVizName(shortenMultiplexItems) != null)
                {
                    foreach(var successor in item.DirectDependencies)
                    {
                        var actualSuccessor = successor;
                        // An item with no GraphViz name is drawn through its single dependency.
                        // The assert fails if it has more than one dependency.
                        if (successor.GetGraphVizName(shortenMultiplexItems) == null)
                        {
                            var enumerator = successor.DirectDependencies.GetEnumerator();
                            enumerator.MoveNext();
                            actualSuccessor = enumerator.Current;
                            Trace.Assert(!enumerator.MoveNext());
                        }
                        edgeString += "\"" + passedItems[item] + "\" -> \"" + passedItems[actualSuccessor] + "\"\n";
                    }
                }
            }
            return "digraph Workflow {\n" + edgeString + "}";
        }

        /// <summary>
        /// Used for digraph generation (WaitForAll and WaitForAny will only pass a name if they
        /// actually have members)
        /// Maybe does not belong here.
        /// </summary>
        /// <returns>The name, if this does not belong to a WaitForAll or WaitForAny item that is not
        /// connected to any dependency.</returns>
        public virtual string GetGraphVizName(bool shortenMultiplexNames)
        {
            return ShortName;
        }

        /// <summary>
        /// Starts the item without checking its dependencies, so call it only on items that have
        /// none.
        /// </summary>
        public void Execute()
        {
            m_logger.Info("Executing leaf DGI: " + Name);
            TriggerWorkAndSetFlags();
        }

        public string CreateAsciiSubGraph()
        {
            var maxDepth = GetDepth(0);
            // One flag per depth level. A flag is true while the last child at that level is being
            // drawn, which stops the "|" guide for that level.
            var noMoreSiblingsOnLevel = Enumerable.Repeat(false, maxDepth).ToArray();

            Dictionary<DependencyGraphItem, int> visited = new Dictionary<DependencyGraphItem, int>();
            int number = 0;

            return CreateAsciiSubGraph(0, maxDepth, noMoreSiblingsOnLevel, ref number, visited, this.GetMaxShortNameWidth());
        }

        public static void RequestRevertOfMultipleItems(List<DependencyGraphItem> itemList)
        {
            foreach (var item in itemList)
            {
                item.RequestRevertWorkAndSetFlags();
            }
        }

        /// <summary>
        /// Order matters. Every revert is requested first, then all items must reach Virgin, and
        /// only then is work retriggered. Retriggering too early would find items still Finished or
        /// Waiting.
        /// </summary>
        public static void StartOverMultipleItems(List<DependencyGraphItem> itemList)
        {
            RequestRevertOfMultipleItems(itemList);
            WaitUntilItemsAreVirgin(itemList);
            foreach (var item in itemList)
            {
                m_logger.Info("------ Start over: " + item.Name);
                item.TriggerWorkIfDependenciesCompleted();
            }
        }

        /// <summary>
        /// Blocks execution until all dependency graph items in the given list are in the virgin state.
        ///
        /// Important: This will deadlock if at least one item refuses to revert to the virgin state.
        /// </summary>
        /// <param name="items">The list of dependency graph items that should be waited for.</param>
        public static void WaitUntilItemsAreVirgin(List<DependencyGraphItem> items)
        {
            foreach (var item in items)
            {
                // Polls every 100 ms. The lock is held only while reading the state, so reverting
                // threads can still get in.
                while (true)
                {
                    lock (item)
                    {
                        if (item.IsVirgin()) { break; }
                    }
                    Thread.Sleep(100);
                }
            }
        }

        public static bool IsWorkOfItemDone(DependencyGraphItem item)
        {
            return item.IsWorkDone();
        }

        public event Action<DependencyGraphItem> OperationStarted;
        public event Action<DependencyGraphItem> OperationFinished;
        public event Action<DependencyGraphItem> OperationAborted;
        public event Action<DependencyGraphItem> OperationReverted;

        /// <summary>
        /// **NEVER** Called from inside a lock statement. This would cause deadlocks.
        ///
        /// To be called by the implementations only.
        /// </summary>
        /// <param name="dependency"></param>
        protected void AddDependency(DependencyGraphItem dependency)
        {
            // Subscribe before adding, so that a completion raised during wiring still reaches
            // this item. The successor link is what drives reverts.
            dependency.Completed += OnDependencyCompleted;
            dependency.Invalidated += OnDependencyInvalidated;
            m_dependencies.Add(dependency);
            dependency.AddSuccessor(this);
        }

        protected void AddSuccessor(DependencyGraphItem successor)
        {
            m_successors.Add(successor);
        }

        protected void FinishedWork()
        {
            bool abortRequested;
            lock (this)
            {
                // Work that finished after an abort was requested is thrown away: it is reverted
                // and set to Virgin instead of Finished.
                abortRequested = getAbortRequested();
                if (!abortRequested)
                {
                    CurrentWorkState = WorkState.Finished;
                    m_logger.Info("Finished:       " + Name);
                }
            }
            if (abortRequested)
            {
                AbortedWork();
                return;
            }
            Completed?.Invoke(this);
            // Not null-checked. At least one OperationFinished handler must be attached, or this
            // throws NullReferenceException.
            OperationFinished(this);
        }

        /// <summary>
        /// Requests a revert of the working result. If the item is currently working,
        /// an abort will be requested.
        ///
        /// All successors will be informed that this DependencyGraphItem was aborted or
        /// reverted.
        ///
        /// **NEVER** Called from inside a lock statement. This would cause deadlocks.
        /// </summary>
        protected void RequestRevertWorkAndSetFlags()
        {
            lock (this)
            {
                // A running item can't be reverted directly. It is flagged for abort, and
                // FinishedWork turns the flag into AbortedWork when the work returns.
                if (IsWorking())
                {
                    if (!getAbortRequested())
                    {
                        m_logger.Info("------ Aborting: " + Name);
                        fireAbortRequested();
                        // AbortedWork will be called asynchronously from FinishedWork()
                    }
                    return;
                }
                if (IsVirgin())
                {
                    return;
                }
                // Work is already waiting for all successors to revert
                if (IsWaitingForSuccessorsToRevert())
                {
                    return;
                }
                if (!IsWorkDone())
                {
                    return;
                }
                // A Finished item can only go back to Virgin once every successor is Virgin, so it
                // parks in this state until then.
                CurrentWorkState = WorkState.WaitingForSuccessorsToRevert;
            }
            // Connect handler to know when to revert this item
            bool successorAbortOrRevertListener = ConnectAbortOrRevertHandlers();
            m_logger.Trace("RequestRevertWorkAndSetFlags(): waiting for successors to revert (" + (successorAbortOrRevertListener ? "event" : "manual") + ")");
            // Invalidate this item, informing all successors to revert
            Invalidated?.Invoke(this);
            // If no successors, revert immediately.
            if (!successorAbortOrRevertListener) { RevertWorkIfSuccessorsAreVirgin(); }
        }

        /// <summary>
        /// Moves Finished back to Working without reverting this item's own result, then blocks
        /// until every successor is Virgin. An item without successors has nothing to withdraw.
        /// </summary>
        protected void ReenterWorkingStateAndWithdrawFinishedWork()
        {
            lock (this)
            {
                if (IsWorkDone())
                {
                    m_logger.Info("'" + Name + "' entered 'Working' state from ReenterWorkingStateAndWithdrawFinishedWork().");
                    CurrentWorkState = WorkState.Working;
                }
                else { return; }
            }
            // Withdraw "Finished" work step by step; start with successors
            Invalidated?.Invoke(this);
            m_logger.Info(Name + " waiting for " + string.Join(", ", m_successors.Select(e => e.Name)) + " to revert");
            WaitUntilItemsAreVirgin(m_successors);
        }

        protected abstract void TriggerWork();
        protected virtual void RevertWork() { }

        /// <summary>
        /// Returns the number of levels in the longest chain, counting this item as one. The depth
        /// argument is not used in the result.
        /// </summary>
        private int GetDepth(int depth)
        {
            int result = 0;
            foreach (var dependency in m_dependencies)
            {
                result = Math.Max(result, dependency.GetDepth(depth + 1));
            }
            return result + 1;
        }

        private int GetMaxShortNameWidth()
        {
            int result = this.ShortName.Length;
            foreach (var dependency in m_dependencies)
            {
                result = Math.Max(result, dependency.GetMaxShortNameWidth());
            }
            return result;
        }

        private string CreateAsciiSubGraph(int level, int maxLevel, bool[] noMoreSiblingsOnLevel, ref int number, Dictionary<DependencyGraphItem, int> visited, int maxShortNameWidth)
        {
            bool gone = false;

            int myNr;

            // Items reached again through another path get their first number. Their subtree is
            // not repeated, and it is shown as "..." when they have dependencies.
            if (visited.ContainsKey(this)) // item already gone (ignore)
            {
                myNr = visited[this];
                gone = true;
            }
            else // new item
            {
                myNr = number++;
                visited.Add(this, myNr);
            }

            string dash = "+" + new string('-', 2);
            string result = "";

            if (level == 0)
            {
                result = this.ShortName + "\r\n";
            }
            else
            {
                string spaces = "";
                for (int i = 0; i < level - 1; i++)
                {
                    if (noMoreSiblingsOnLevel[i])
                    {
                        spaces += new string(' ', dash.Length);
                    }
                    else
                    {
                        spaces += "|" + new string(' ', dash.Length - 1);
                    }
                }
                string typeName;
                if (gone && m_dependencies.Count > 0)
                {
                    typeName = "...";
                }
                else
                {
                    string s = this.GetType().ToString();
                    typeName = s.Replace("SO.", "").Replace("System.Collections.Generic.", "").Replace(" ", "").Replace(@"\", "").Replace("Tools.", "").Replace("SO_Data3D.", "");
                }

                // Pads short names to right-align them in one column. For example, with maxLevel
                // 3, dash width 3, level 2 prefix width 6 and max name width 5, the name is padded
                // to 9 - 6 + 5 = 8 characters.
                result += spaces + dash + this.ShortName.PadLeft(maxLevel * dash.Length - (spaces + dash).Length + maxShortNameWidth) +
                    new string(' ', 3) + this.m_workState.ToString().PadLeft(8) + String.Format("  [{0:00}, {1}]", myNr, typeName) + "\r\n";

                if (gone) return result;
            }

            // Empty list: Skip(-1) returns the whole empty list, so this is null and the loop
            // below does not run.
            var lastDependency = this.m_dependencies.Skip(this.m_dependencies.Count - 1).FirstOrDefault();
            foreach (var dependency in this.m_dependencies)
            {
                if (dependency.Equals(lastDependency))
                {
                    noMoreSiblingsOnLevel[level] = true;
                }
                string depStr = dependency.CreateAsciiSubGraph(level + 1, maxLevel, noMoreSiblingsOnLevel, ref number, visited, maxShortNameWidth);
                result += depStr;
            }
            noMoreSiblingsOnLevel[level] = false;

            return result;
        }

        private void AbortedWork()
        {
            lock(this)
            {
                resetAbortRequested();
                m_logger.Info("Reverting operation...: " + Name + " from abortedWork()");
                RevertWork();
                m_logger.Info(Name + " Reverted!");
                CurrentWorkState = WorkState.Virgin;
            }
            // Not null-checked, like OperationFinished.
            OperationAborted(this);
        }

        /// <returns>True if at least one handler has been connected. False if there are no (unreverted) successors.</returns>
        private bool ConnectAbortOrRevertHandlers()
        {
            bool success = false;
            foreach (DependencyGraphItem successor in m_successors)
            {
                lock (successor)
                {
                    // Successor will abort (becoming virgin) after receiving the "invalidated" message.
                    if (successor.IsWorking())
                    {
                        successor.OperationAborted += OnSuccessorRevertedOrAborted;
                        success = true;
                    }
                    // Successor will revert after finishing, so we can just wait for it to become virgin.
                    else if (successor.IsWorkDone() || successor.IsWaitingForSuccessorsToRevert())
                    {
                        successor.OperationReverted += OnSuccessorRevertedOrAborted;
                        success = true;
                    }
                }
            }
            return success;
        }

        private void OnSuccessorRevertedOrAborted(DependencyGraphItem successor)
        {
            // If successor were null, the log line below would still throw.
            if (successor != null)
            {
                successor.OperationAborted -= OnSuccessorRevertedOrAborted;
                successor.OperationReverted -= OnSuccessorRevertedOrAborted;
            }
            m_logger.Info("Successor " + (successor.Name ?? "null") + " of " + Name + " has reverted/aborted");
            RevertWorkIfSuccessorsAreVirgin();
        }

        /// <summary>
        /// **NEVER** call this from within a lock statement! This would cause deadlocks.
        /// </summary>
        /// <param name="sender"></param>
        private void OnDependencyCompleted(DependencyGraphItem sender)
        {
            if (m_dependencies.Contains(sender))
            {
                m_logger.Info("Dependency " + sender.Name + " of " + Name + " has completed");
                TriggerWorkIfDependenciesCompleted();
            }
            else
            {
                throw new ArgumentException("void SO.DependencyGraphItem.RegisterCompletedDependencies was called by a DependencyGraphItem that is no child of the DependencyGraphItem that received the call.");
            }
        }

        // Doesn't need locks, all (filtered!) callers call RequestRevertWorkAndSetFlags() afterwards.
        private void OnDependencyInvalidated(DependencyGraphItem sender)
        {
            m_logger.Info("Dependency " + sender.Name + " of " + Name + " was invalidated");
            RequestRevertWorkAndSetFlags();
        }

        private void TriggerWorkIfDependenciesCompleted()
        {
            // Checks each dependency under its own lock, one at a time, so the result can be stale
            // by the time work starts. Returns at the first unfinished dependency.
            foreach (var dependency in m_dependencies)
            {
                bool allDependenciesCompleted = true;
                lock (dependency)
                {
                    if (!dependency.IsWorkDone())
                    {
                        m_logger.Info(Name + " can't begin working because " + dependency.Name + " isn't done");
                        Trace.Assert(IsVirgin() || IsWaitingForSuccessorsToRevert());
                        allDependenciesCompleted = false;
                    }
                }
                // Do this outside of 'lock' to avoid nested locking.
                // The downside is that we have to do extra locking/unlocking.
                if (!allDependenciesCompleted) { return; }
            }
            TriggerWorkAndSetFlags();
        }

        private void TriggerWorkAndSetFlags()
        {
            // Important: Trigger the work and inform every involved party about this. After this call TriggerWork(), FinishedWork() etc. can be called.
            #region Controlled work state changes
            if (getAbortRequested()) { return; } // For example used when abort requested to prevent immediate re-work once the revert of dependencies is done
            // If another thread holds the lock, the trigger is silently skipped rather than waited
            // for.
            if (Monitor.TryEnter(this))
            {
                Trace.Assert(!IsWaitingForSuccessorsToRevert());
                if (IsVirgin())
                {
                    m_logger.Info(Name + " entered 'Working' state from triggerWorkAndSetFlags()");
                    CurrentWorkState = WorkState.Working;
                    // The lock is released before events fire and before TriggerWork runs on a
                    // thread-pool thread, which later calls FinishedWork.
                    Monitor.Exit(this);
                    OperationStarted?.Invoke(this);
                    m_logger.Info("------" + DateTime.Now.TimeOfDay.ToString() + " Started(async): " + Name);
                    new Action(TriggerWork).BeginInvoke(null, null);
                }
                else if (IsWorking()) { Monitor.Exit(this); }
                else if (IsWaitingForSuccessorsToRevert()) { Monitor.Exit(this); }
                else if (IsWorkDone())
                {
                    Monitor.Exit(this);
                    m_logger.Info("Notifying successors that " + Name + " is already completed");
                    Completed?.Invoke(this);
                    m_logger.Info("------" + DateTime.Now.TimeOfDay.ToString() + " Already completed: " + Name);
                }
                else { Trace.Assert(false); }
            }
            #endregion
        }

        /// <summary>
        /// Revert the work state and all invalidate information
        /// </summary>
        private void RevertWorkIfSuccessorsAreVirgin()
        {
            lock (this)
            {
                if (m_workState == WorkState.Virgin)
                {
                    m_logger.Trace("RevertWorkIfSuccessorsAreVirgin(): Operation " + Name + " already virgin");
                    return;
                }
                // Only reached from Waiting. Returns without change while any successor is not yet
                // Virgin, and a later successor event calls this again.
                Trace.Assert(IsWaitingForSuccessorsToRevert());
                foreach (var successor in m_successors)
                {
                    // This lock is nested inside lock(this), and it is taken in successor order.
                    lock (successor)
                    {
                        if (!successor.IsVirgin())
                        {
                            m_logger.Info("Still waiting for successor " + successor.Name + " to revert before " + Name + " can be reverted");
                            return;
                        }
                    }
                }
                m_logger.Info("Reverting operation...: " + Name + " from RevertWorkIfSuccessorsAreVirgin()");
                RevertWork();
                m_logger.Info(Name + " Reverted!");
                CurrentWorkState = WorkState.Virgin;
            }
            OperationReverted?.Invoke(this);
        }

        /// <summary>
        /// Set-only. Subscribers are notified only on a real change, and they run while the caller
        /// still holds lock(this).
        /// </summary>
        private WorkState CurrentWorkState
        {
            set
            {
                if (m_workState != value)
                {
                    m_logger.Info(string.Format("{0} changing state {1} -> {2}", Name, m_workState, value));
                    m_workState = value;
                    WorkStateChanged?.Invoke(this, m_workState);
                }
            }
        }
        #region workState checks

        private bool IsWorking()
        {
            return m_workState == WorkState.Working;
        }

        private bool IsVirgin()
        {
            return m_workState == WorkState.Virgin;
        }

        private bool IsWaitingForSuccessorsToRevert()
        {
            return m_workState == WorkState.WaitingForSuccessorsToRevert;
        }
        private bool IsWorkDone()
        {
            return m_workState == WorkState.Finished;
        }
        #endregion workState checks

        /// <summary>
        /// Makes a unique string for the items dependency graph item. To do this, suffixes are appended to the items name.
        /// </summary>
        /// <param name="item">The concerned dependency graph item.</param>
        /// <param name="dictionary">A dictionary containing already processed dependency graph items. Their key must be their value (id) in the returned string of PrintGraphVizSubGraph.</param>
        /// <returns>The unique name of the item based on its name in <paramref name="item"/></returns>
        private static string MakeUnique(DependencyGraphItem item, Dictionary<DependencyGraphItem, string> dictionary)
        {
            if (dictionary.ContainsKey(item)) { return dictionary[item]; }
            // Ids are checked against existing values, so "_N" suffixes keep counting up until one
            // is free.
            if (!dictionary.ContainsValue(item.Name)) { return item.Name; }
            int cnt = 2;
            string newKey;
            do
            {
                newKey = string.Format("{0}_{1}", item.Name, cnt++);
            } while (dictionary.ContainsValue(newKey)); // Prevent clash with other items
            return newKey;
        }
    }
}
