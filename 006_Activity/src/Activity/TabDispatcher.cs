using FlatGUIFramework;
using MelbeRix;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Tools;

namespace Activity
{
    /// <summary>
    /// TabDispatcher implements the state automaton (ie. the user guidance) of ScanWorkflow.
    /// </summary>
    public class TabDispatcher
    {
        #region Private members
        private List<TabButton> m_tabButtonList = new List<TabButton>(); // List of visibility indicator views for all tabs.
        private List<TabButton> m_approvedTabs = new List<TabButton>(); // Tabs where the user approved at least one change.
        private List<TabButton> m_tabsThatHaveData = new List<TabButton>(); // Tabs where the user entered data at least once.

        private TabButton m_current = null; // The currently displayed tab.

        private MVRDialog m_currentDialog = null;
        private MainWindow m_mainWindow;

        private SOAction m_continueAction;

        private bool m_dispatchingStarted = false;
        #endregion

        #region Construction/Destruction
        /// <summary>
        /// Keeps track of all currently visible tabs/measurements and their associated status in the right lower corner TabStrip (the MeasurementStatusFlatImageButtons).
        /// </summary>
        /// <param name="mainWindow">The main window.</param>
        /// <param name="continueButtonDispatcher">Dispatcher from that the continue button triggers.</param>
        public TabDispatcher(MainWindow mainWindow, SOActionDispatcher continueButtonDispatcher)
        {
            m_mainWindow = mainWindow;

            m_continueAction = new SOAction();
            m_continueAction.triggered += dispatch;
            m_continueAction.enable();

            continueButtonDispatcher.add(m_continueAction);
        }
        #endregion

        #region Measurement tab status related methods
        /// <summary>
        /// Starts showing a dialog. The currently active tab is deactivated in the meantime.
        /// </summary>
        /// <param name="dialog">The visible dialog.</param>
        public void showDialog(MVRDialog dialog)
        {
            Monitor.Enter(this);

            m_continueAction.disable();

            if (m_current != null)
            {
                m_current.m_tab.deactivate();
            }

            m_mainWindow.setCursorArrow();

            m_currentDialog = dialog;
            dialog.activate();

            Monitor.Exit(this);
        }

        /// <summary>
        /// Ends showing the dialog and displays an approved tab. The method must be called from the UI thread.
        /// </summary>
        public void onDialogApproved()
        {
            Monitor.Enter(this);

            // Assumes a dialog is showing; if none is, m_currentDialog is null and this throws.
            m_currentDialog.deactivate();
            m_currentDialog = null;

            if (m_current != null)
            {
                // Marks the tab as having had a dialog before it is reactivated.
                m_current.m_tab.setHasDialog(true);

                m_current.m_button.SetSelected(true);
                m_current.m_tab.activate();
            }

            m_continueAction.enable();

            Monitor.Exit(this);
        }

        /// <summary>
        /// Ends showing the dialog and displays the previous tab. The method must be called from the UI thread.
        /// </summary>
        public void onDialogCanceled()
        {
            Monitor.Enter(this);

            m_currentDialog.deactivate();
            m_currentDialog = null;

            // The tab being cancelled loses its data mark before undispatch steps back from the
            // remaining tabs, so the tab under the dialog is not counted twice.
            TabButton tabToRemove = m_current;
            m_tabsThatHaveData.Remove(tabToRemove);

            if (m_current != null)
            {
                m_current.m_button.SetSelected(false);
            }

            m_current = null;

            m_continueAction.enable();

            undispatch();

            Monitor.Exit(this);
        }

        // Adds the visibility indicator view of a measurement tab in order of the tabs' apperance in ScanWorkflow.
        public void addTab(Tab tab, MeasurementStatusFlatImageButton button, BaseMeasurement measurement)
        {
            Monitor.Enter(this);

            TabButton button1 = new TabButton(tab, button, measurement);
            m_tabButtonList.Add(button1);

            Monitor.Exit(this);
        }

        /// <summary>
        /// Dispatches the first tab in m_tabButtonList. Must be called before any dispatch(), after all tabs were added.
        /// </summary>
        public void dispatchFirst()
        {
            // Calling this again resets the approval and data lists, which restarts the workflow
            // from the first tab.
            Monitor.Enter(this);

            if (m_tabButtonList.Count > 0)
            {
                m_approvedTabs.Clear();
                m_tabsThatHaveData.Clear();
                m_current = null;

                m_dispatchingStarted = true;

                updateFinalizeButtonVisibility();
                // Only the button is selected; m_current stays null until the selection reaches
                // changeTo, so dispatch does nothing before that.
                m_tabButtonList[0].m_button.SetSelected(true);
            }

            Monitor.Exit(this);
        }

        /// <summary>
        /// Dispatches the first tab that has not yet been approved.
        /// </summary>
        public void dispatch()
        {
            // Ignored until dispatchFirst has run; the flag is read before the lock is taken.
            if (!m_dispatchingStarted)
            {
                return;
            }

            Monitor.Enter(this);

            // Continue does nothing while a dialog is showing; the dialog's approve or cancel
            // handler moves on instead.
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

            // When called off the UI thread, the call is re-posted to the main window and this
            // pass returns; the real work then runs on the UI thread.
            if (EventHandling.invokeOnlyIfRequired(m_mainWindow, dispatch))
            {
                Monitor.Exit(this);
                return;
            }

            if (m_current.m_tab.getUI().ApprovesAutomatically)
            {
                // For a tab that approves itself, go straight to the tab listed after it; if it is
                // the last tab, fall through to the normal search.
                TabButton tabToShowNext = m_tabButtonList.SkipWhile(item => item != m_current).Skip(1).FirstOrDefault();
                if (tabToShowNext != null)
                {
                    tabToShowNext.m_button.SetSelected(true);

                    Monitor.Exit(this);
                    return;
                }
            }

            // The first tab in list order that is neither approved nor current gets selected, so
            // earlier unapproved tabs are revisited before later ones.
            foreach (TabButton item in m_tabButtonList)
            {
                if (!m_approvedTabs.Contains(item) && item != m_current)
                {
                    item.m_button.SetSelected(true);

                    Monitor.Exit(this);
                    return;
                }
            }

            // The current tab is only approved here, once every other tab has already been
            // approved.
            if (m_current.m_tab.isCurrentlyApprovable() && !m_approvedTabs.Contains(m_current))
            {
                Tools.Logger.GetLogger("Workflow").Debug("Approved tab: " + m_current.m_tab.getUI().Name);
                m_approvedTabs.Add(m_current);
                m_current.m_tab.fireApproved();
            }

            if (!m_tabsThatHaveData.Contains(m_current))
            {
                m_tabsThatHaveData.Add(m_current);
            }

            Monitor.Exit(this);
        }

        /// <summary>
        /// Dispatches the current tab that has already been approved to be undone.
        /// </summary>
        public void undispatch()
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

            // With no tab holding data there is nothing to undo, so stepping back ends the
            // workflow.
            if (m_tabsThatHaveData.Count == 0)
            {
                Monitor.Exit(this);
                EventHandling.invokeIfRequired(m_mainWindow, m_mainWindow.onNewScanWorkflowFinished);
                return;
            }

            TabButton lastTabWithData = m_tabsThatHaveData[m_tabsThatHaveData.Count - 1];

            // The lock is released before the synchronous Invoke, so the UI thread can take it
            // when undispatch runs again there.
            if (lastTabWithData.m_button.InvokeRequired)
            {
                Monitor.Exit(this);
                lastTabWithData.m_button.Invoke(new Action(undispatch));
                return;
            }

            m_tabsThatHaveData.Remove(lastTabWithData);
            if (m_approvedTabs.Contains(lastTabWithData))
            {
                m_approvedTabs.Remove(lastTabWithData);
                TabButton tabToReenter = lastTabWithData;
                // ReenterUserInteraction runs asynchronously on a thread-pool thread, not on the
                // UI thread.
                MethodInvoker mi = new MethodInvoker(() => tabToReenter.m_tab.getUI().ReenterUserInteraction());
                mi.BeginInvoke(null, null);
            }

            if (m_tabsThatHaveData.Count > 0)
            {
                TabButton tabToShowNext = m_tabsThatHaveData[m_tabsThatHaveData.Count - 1];
                // Self-approving tabs are skipped when stepping back: both the undone tab and the
                // self-approving one before it are removed, and the earlier one is selected.
                if (tabToShowNext.m_tab.getUI().ApprovesAutomatically)
                {
                    m_tabsThatHaveData.Remove(tabToShowNext);
                    if (m_approvedTabs.Contains(tabToShowNext))
                    {
                        m_approvedTabs.Remove(tabToShowNext);
                        MethodInvoker mi = new MethodInvoker(() => tabToShowNext.m_tab.getUI().ReenterUserInteraction());
                        mi.BeginInvoke(null, null);
                    }
                    lastTabWithData = tabToShowNext;
                }
            }

            updateFinalizeButtonVisibility();
            lastTabWithData.m_button.SetSelected(true);

            // After selecting, the new last tab with data is also removed from the list. For
            // example, with data [A, B, C], undoing C selects C and leaves [A].
            if (m_tabsThatHaveData.Count > 0)
            {
                lastTabWithData = m_tabsThatHaveData[m_tabsThatHaveData.Count - 1];
                if (m_tabsThatHaveData.Contains(lastTabWithData))
                {
                    m_tabsThatHaveData.Remove(lastTabWithData);
                }
            }

            Monitor.Exit(this);
        }
        #endregion

        #region Direct selection of a tab  
        /// <summary>
        /// Returns the TabButton for the given tab.
        /// </summary>
        /// <param name="tab">The tab</param>
        public TabButton getTabButton(Tab tab)
        {
            foreach (TabButton item in m_tabButtonList)
            {
                if (item.m_tab == tab)
                {
                    return item;
                }
            }

            // Every tab passed here must have been added with addTab first.
            throw new ArgumentException("TabDispatcher: No TabButton found for the given tab argument.");
        }

        /// <summary>
        /// Show the parameter tab if it has already been changed, otherwise show the nearest tab backwards that has.
        /// </summary>
        /// <param name="tab">The tab that the user pressed a button for.</param>
        public void changeTo(Tab tab)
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

            // Same re-posting to the UI thread as in dispatch, with the tab passed along.
            if (EventHandling.invokeOnlyIfRequired(m_mainWindow, changeTo, tab))
            {
                Monitor.Exit(this);
                return;
            }

            if (m_current != null && m_current.m_tab == tab)
            {
                Monitor.Exit(this);
                return;
            }

            // Leaving a tab approves it if it is approvable and records it as having data, just as
            // continuing would.
            if (m_current != null)
            {
                m_current.m_tab.deactivate();
                m_current.m_button.SetSelected(false);

                if (m_current.m_tab.isCurrentlyApprovable() && !m_approvedTabs.Contains(m_current))
                {
                    Logger.GetLogger("Workflow").Debug("Approved tab: " + m_current.m_tab.getUI().Name);
                    m_approvedTabs.Add(m_current);
                    m_current.m_tab.fireApproved();
                }

                if (!m_tabsThatHaveData.Contains(m_current))
                {
                    m_tabsThatHaveData.Add(m_current);
                }
            }

            foreach (TabButton item in m_tabButtonList)
            {
                if (item.m_tab == tab)
                {
                    m_current = item;
                    break;
                }
            }
            // The tab being entered loses its approved and data marks, so it must be approved
            // again.
            unApproveTab(m_current.m_tab);
            m_current.m_button.SetSelected(true);

            // Activation is posted to run after this method has returned and released the lock.
            m_current.m_tab.getMainWindow().BeginInvoke(new Action(m_current.m_tab.activate));

            Monitor.Exit(this);
        }

        /// <summary>
        /// Removes given tab from approved tabs and tabs with data.
        /// </summary>
        public void unApproveTab(Tab tab)
        {
            TabButton tabButton = getTabButton(tab);
            m_approvedTabs.Remove(tabButton);
            m_tabsThatHaveData.Remove(tabButton);
            updateFinalizeButtonVisibility();
        }

        /// <summary>
        /// Returns the tab for the given measurement.
        /// </summary>
        /// <param name="measurement">The measurement</param>
        public Tab getTab(BaseMeasurement measurement)
        {
            foreach (TabButton item in m_tabButtonList)
            {
                if (item.m_measurement == measurement)
                {
                    return item.m_tab;
                }
            }

            // Null when no tab was added for this measurement.
            return null;
        }

        /// <summary>
        /// Returns a collection containing all Tabs and their associated measurements.
        /// </summary>
        public List<TabButton> getTabButtons()
        {
            // The live list is returned, so changes made by callers affect the dispatcher.
            return m_tabButtonList;
        }

        public Tab currentTab()
        {
            if (m_current == null)
                return null;
            else return m_current.m_tab;
        }
        #endregion

        #region Tab helper components
        /// <summary>
        /// All graphical components that are needed to represent a tab.
        /// </summary>
        public class TabButton
        {
            #region Public members
            public Tab m_tab = null;
            public MeasurementStatusFlatImageButton m_button = null;
            public BaseMeasurement m_measurement = null;
            #endregion

            #region Construction/Destruction
            public TabButton(Tab tab, MeasurementStatusFlatImageButton button, BaseMeasurement measurement)
            {
                this.m_tab = tab;
                this.m_button = button;
                this.m_measurement = measurement;
            }
            #endregion
        }
        #endregion

        public void updateFinalizeButtonVisibility()
        {
            // True when exactly one tab is still unapproved, so approving that tab finalises the
            // project. For example, 5 tabs with 4 approved gives true.
            bool approveFinalizesProject = m_tabButtonList.Count - m_approvedTabs.Count == 1;
            foreach (TabButton tabButton in m_tabButtonList)
                tabButton.m_tab.setApproveFinalizesProject(approveFinalizesProject);
        }
    }
}
