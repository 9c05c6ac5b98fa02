using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using TorneLin;
using MelbeRix;
using Activity.Views;
using SO.Logging;

namespace Activity.ViewModels.Nsw
{
    /// <summary>
    /// Represents a handler for a sequentially chained, long-running process with multiple possible routing options that execute once
    /// when a some button is triggered. This is used to step through the NewScanWorkflow and step backwards at the right time based on
    /// late routing decisions.
    /// </summary>
    internal sealed class TabDispatcher
    {
        /// <summary>
        /// Represents a mapping from a <see cref="Tab"/> ViewModel to the <see cref="Activity.Views.TabButton"/>.
        /// </summary>
        public readonly record struct TabButton(Tab Tab, Activity.Views.TabButton Button);
        /// <summary>
        /// Null until a tab has been switched to through ChangeTo; DispatchFirst only selects the
        /// first button and leaves this null.
        /// </summary>
        private TabButton? m_current;
        /// <summary>
        /// While non-null, Dispatch, Undispatch and ChangeTo return at once without changing state.
        /// </summary>
        private MVRDialog m_currentDialog;
        private readonly MainWindow m_mainWindow;
        private bool m_dispatchingStarted;
        private readonly List<TabButton> m_tabButtonList = [];
        /// <summary>
        /// Subset of m_tabButtonList; compared by record value equality, so a tab counts as
        /// approved only with the same button pairing.
        /// </summary>
        private readonly List<TabButton> m_approvedTabs = [];
        /// <summary>
        /// Used as a stack of visited tabs: Undispatch pops from the end to step backwards.
        /// </summary>
        private readonly List<TabButton> m_tabsThatHaveData = [];
        private readonly SOAction m_continueAction = new();

        /// <summary>
        /// Initializes a new instance of the <see cref="TabDispatcher"/> class.
        /// </summary>
        /// <param name="mainWindow">The application main window.</param>
        /// <param name="continueButtonDispatcher">The dispatcher assigned as post event dispatcher to the continue button.</param>
        public TabDispatcher(MainWindow mainWindow, SOActionDispatcher continueButtonDispatcher)
        {
            m_mainWindow = mainWindow;
            // Each continue button press advances the workflow through Dispatch.
            m_continueAction.triggered += Dispatch;
            m_continueAction.enable();
            continueButtonDispatcher.add(m_continueAction);
        }

        /// <summary>
        /// Activates a dialog and prevents the tab dispatcher from operating until <see cref="OnDialogApproved"/> or <see cref="OnDialogCanceled"/> are called.
        /// </summary>
        /// <param name="dialog">The dialog to activate.</param>
        public void ShowDialog(MVRDialog dialog)
        {
            Monitor.Enter(this);
            m_continueAction.disable();

            if (m_current != null)
            {
                // The tab is deactivated but stays current, so the approved or canceled handler
                // can reactivate or drop it.
                m_current!.Value.Tab.deactivate();
            }

            m_mainWindow.SetCursorArrow();
            m_currentDialog = dialog;
            dialog.activate();
            Monitor.Exit(this);
        }

        /// <summary>
        /// Called when the dialog has been approved.
        /// </summary>
        public void OnDialogApproved()
        {
            Monitor.Enter(this);
            m_currentDialog.deactivate();
            m_currentDialog = null;
            // OnDialogApproved assumes ShowDialog ran first; a null m_currentDialog throws here
            // and leaves the monitor held.
            m_current?.Tab.setHasDialog(true);
            m_current?.Button.SetSelected(true);
            m_current?.Tab.activate();
            m_continueAction.enable();
            Monitor.Exit(this);
        }
        /// <summary>
        /// Called when the dialog has been canceled.
        /// </summary>
        public void OnDialogCanceled()
        {
            Monitor.Enter(this);
            m_currentDialog.deactivate();
            m_currentDialog = null;
            if (m_current != null)
            {
                TabButton currentTab = m_current.Value;
                // The canceled tab leaves the history, so the following Undispatch steps back to the
                // tab before it.
                m_tabsThatHaveData.Remove(currentTab);
                m_current.Value.Button.SetSelected(false);
            }
            m_current = null;
            m_continueAction.enable();

            // Runs with the monitor still held; Monitor is reentrant, so Undispatch's own Enter
            // succeeds on this thread.
            Undispatch();
            Monitor.Exit(this);
        }

        /// <summary>
        /// Adds mapping from a <see cref="Tab"/> ViewModel the corresponding <see cref="Activity.Views.TabButton"/> and its dispatchability.
        /// </summary>
        /// <param name="tab">The tab to add.</param>
        /// <param name="button">The button to add.</param>
        public void AddTab(Tab tab, Activity.Views.TabButton button)
        {
            Monitor.Enter(this);
            TabButton tabButton = new(tab, button);
            m_tabButtonList.Add(tabButton);
            Monitor.Exit(this);
        }

        /// <summary>
        /// Sets the current tab to null and activates the first tab. This should only be called at the start of the <see cref="SO.NewScanWorkflow"/>.
        /// Calls to this method will be ignored in case no tabs have been added.
        /// </summary>
        public void DispatchFirst()
        {
            Monitor.Enter(this);
            if (m_tabButtonList.Count != 0)
            {
                m_approvedTabs.Clear();
                m_tabsThatHaveData.Clear();
                m_current = null;
                // Until this is set, Dispatch, Undispatch and ChangeTo do nothing.
                m_dispatchingStarted = true;
                UpdateFinalizeButtonVisibility();
                // Selecting the button is expected to lead to ChangeTo, which sets m_current;
                // Dispatch returns early until then.
                m_tabButtonList[0].Button.SetSelected(true);
            }
            Monitor.Exit(this);
        }

        /// <summary>
        /// Finds the next available tab after the current tab that is non-null and not approved and activates it if any is found.
        /// </summary>
        public void Dispatch()
        {
            // Read outside the lock; it is only ever set true, in DispatchFirst.
            if (!m_dispatchingStarted)
            {
                return;
            }

            Monitor.Enter(this);
            if (m_currentDialog != null)
            {
                Monitor.Exit(this);
                return;
            }

            if (m_current == null)
            {
                Monitor.Exit(this);
                return;
            }

            // When called off the UI thread the call is re-posted to the UI thread and this
            // invocation returns without doing anything.
            if (m_mainWindow.InvokeOnlyIfRequired(Dispatch))
            {
                Monitor.Exit(this);
                return;
            }

            // Select the first tab that is neither approved nor the current one
            foreach (TabButton tbutton in m_tabButtonList)
            {
                // In list order, so the earliest unapproved tab wins even if it lies before the
                // current one.
                if (m_approvedTabs.Contains(tbutton)) continue;

                TabButton tab = tbutton;
                // Selecting another tab leaves the current tab unapproved here; approval then
                // happens in ChangeTo when the selection switches away.
                if (tab != m_current)
                {
                    tbutton.Button.SetSelected(true);
                    Monitor.Exit(this);
                    return;
                }
            }

            // If the current tab is approvable, mark it as approved and fire its approved event.
            if (m_current.Value.Tab.isCurrentlyApprovable() == true && !m_approvedTabs.Contains(m_current.Value))
            {
                Logger.GetLogger("Workflow").Debug("Approved tab: " + m_current.Value.Tab.getVM().Name);
                m_approvedTabs.Add(m_current.Value);
                m_current.Value.Tab.fireApproved();
            }

            if (!m_tabsThatHaveData.Contains(m_current.Value))
            {
                m_tabsThatHaveData.Add(m_current.Value);
            }

            Monitor.Exit(this);
        }

        /// <summary>
        /// Finds the previous tab that is non-null, switches to it and marks it as unapproved.
        /// </summary>
        public void Undispatch()
        {
            if (!m_dispatchingStarted)
            {
                return;
            }

            Monitor.Enter(this);
            if (m_currentDialog != null)
            {
                Monitor.Exit(this);
                return;
            }
            
            // An empty history means the user has stepped back past the first tab, which ends the
            // workflow.
            if (m_tabsThatHaveData.Count == 0)
            {
                // If we are undispatching without any tabs left, we are finished.
                Monitor.Exit(this);
                // The monitor is released first so the finish handler runs without holding this
                // lock.
                EventHandling.InvokeIfRequired(m_mainWindow, m_mainWindow.OnNewScanWorkflowFinished);
                return;
            }

            TabButton lastTabWithData = m_tabsThatHaveData[m_tabsThatHaveData.Count - 1];
            if (lastTabWithData.Button.InvokeRequired)
            {
                Monitor.Exit(this);
                // Re-runs the whole method on the button's UI thread after releasing the lock, so
                // the lock is not held across the blocking Invoke.
                lastTabWithData.Button.Invoke(Undispatch);
                return;
            }

            m_tabsThatHaveData.Remove(lastTabWithData);

            // We unapproved the Tab Button here, having it removed from the approved tabs list
            if (m_approvedTabs.Contains(lastTabWithData))
            {
                m_approvedTabs.Remove(lastTabWithData);
                TabButton reenteredTab = lastTabWithData;
                // Runs on a thread-pool thread via the delegate's BeginInvoke so re-entering user
                // interaction does not block the UI thread.
                new MethodInvoker(() =>
                    {
                        reenteredTab.Tab.getVM().ReenterUserInteraction();
                    }).BeginInvoke(null, null);
            }

            UpdateFinalizeButtonVisibility();
            // Selecting the button leads through ChangeTo, which pushes the tab we leave back onto
            // the history.
            lastTabWithData.Button.SetSelected(true);

            // The previous entry is popped as well, because switching to it pushes it back on. For
            // example, history [A,B,C]: C is selected, leaving [A,B]; B is dropped giving [A], and
            // then ChangeTo pushes the tab being left.
            if (m_tabsThatHaveData.Count > 0)
            {
                lastTabWithData = m_tabsThatHaveData[m_tabsThatHaveData.Count - 1];
                // Always true right after indexing the list; the check only guards the Remove.
                if (m_tabsThatHaveData.Contains(lastTabWithData))
                {
                    m_tabsThatHaveData.Remove(lastTabWithData);
                }
            }
            Monitor.Exit(this);
        }

        /// <summary>
        /// Switches to the specified <paramref name="tab"/> according to <see cref="MainWindow.SetSelectedTab(int)"/>.
        /// </summary>
        /// <param name="tab">The tab to switch to.</param>
        public void ChangeTo(Tab tab)
        {
            if (!m_dispatchingStarted)
            {
                return;
            }

            Monitor.Enter(this);
            if (m_currentDialog != null)
            {
                Monitor.Exit(this);
                return;
            }

            if (m_mainWindow.InvokeOnlyIfRequired(ChangeTo, tab))
            {
                Monitor.Exit(this);
                return;
            }

            // Reselecting the current tab is ignored, so it is neither approved nor deactivated.
            if (m_current?.Tab == tab)
            {
                Monitor.Exit(this);
                return;
            }

            if (m_current != null)
            {
                m_current.Value.Tab.deactivate();
                m_current.Value.Button.SetSelected(false);

                // Approve the current tab if it is approvable
                if (m_current.Value.Tab.isCurrentlyApprovable() == true && !m_approvedTabs.Contains(m_current.Value))
                {
                    Logger.GetLogger("Workflow").Debug("Approved tab: " + m_current.Value.Tab.getVM().Name);
                    m_approvedTabs.Add(m_current.Value);
                    m_current.Value.Tab.fireApproved();
                }

                if (!m_tabsThatHaveData.Contains(m_current.Value))
                {
                    m_tabsThatHaveData.Add(m_current.Value);
                }
            }

            // If the tab was never added, m_current keeps its old value and that tab is
            // reactivated below.
            foreach (TabButton button in m_tabButtonList)
            {
                if (button.Tab == tab)
                {
                    m_current = button;
                    break;
                }
            }

            switch ((MeasurementDescription.MeasurementType)tab.getVM().MeasurementType)
            {
                // Only bite scans keep the stored view transform; every other measurement resets
                // the viewer's system transform.
                case MeasurementDescription.MeasurementType.BiteScanAuto:
                case MeasurementDescription.MeasurementType.BiteScanManual:
                    tab.get3DViewer().setSystemTrafo(tab.getVM().ViewTrafo.getAsFloatArray());
                    break;
                default:
                    tab.get3DViewer().setSystemTrafo(null);
                    break;
            }

            // A tab being entered is never approved and is not in the history, since it is open
            // for editing again.
            UnApproveTab(m_current.Value.Tab);
            m_current.Value.Button.SetSelected(true);

            // Delayed activation of the tabs so that the GUI has time to adjust to the activated tab
            MainWindow.get().BeginInvoke(m_current.Value.Tab.activate);
            Monitor.Exit(this);
        }

        /// <summary>
        /// Called from ChangeTo under the lock; an unknown tab yields a default pair, so both
        /// Removes do nothing.
        /// </summary>
        public void UnApproveTab(Tab tab)
        {
            TabButton tabButton = m_tabButtonList.FirstOrDefault(tabButton => tabButton.Tab == tab);

            m_approvedTabs.Remove(tabButton);
            m_tabsThatHaveData.Remove(tabButton);
            UpdateFinalizeButtonVisibility();
        }

        /// <summary>
        /// Gets the tab buttons that are managed by this dispatcher.
        /// </summary>
        public List<TabButton> TabButtons
        {
            get => m_tabButtonList;
        }

        /// <summary>
        /// Gets the current <see cref="Tab"/>.
        /// </summary>
        public Tab CurrentTab
        {
            get => m_current?.Tab;
        }
        
        public void UpdateFinalizeButtonVisibility()
        {
            // If all tab buttons (except the finalize button) are approved
            bool finalize = m_tabButtonList.Count - m_approvedTabs.Count == 1;
            foreach (TabButton tabButton in m_tabButtonList)
            {
                tabButton.Tab.setApproveFinalizesProject(finalize);
            }
        }
    }
}
