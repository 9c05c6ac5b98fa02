using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using SO.Logging;

namespace Activity.ViewModels.Osw
{
    /// <summary>
    ///     Maintains a list of <see cref="TabVm"/> and manages selection and current <see cref="Measurement"/>.
    /// </summary>
    internal sealed class TabListVm
    {
        // logger
        private static readonly Logger s_logger = Logger.GetLogger("TabListVm");
        
        private Measurement m_currentMeasurement;

        public event Action<Measurement> CurrentMeasurementChanged;
        public event Action<Measurement> MeasurementRemoved;
        public event Action<TabVm, int?> TabVmAdded;
        public event Action<TabVm> TabVmRemoved;

        public Measurement CurrentMeasurement
        {
            get
            {
                return m_currentMeasurement;
            }
            set
            {
                // No change -> ignore
                if (m_currentMeasurement == value)
                {
                    return;
                }

                // Add temporary TabVm if not already exists for barcode and parameter input
                if (value != null && m_tabVmList.FirstOrDefault(x => x.Measurement == value) == null)
                {
                    // Creating the tab here puts the measurement into m_tabVmList, so the lookup
                    // below finds a tab to select. AddTabVm skips it if another tab has the same
                    // name and measurement type.
                    AddTabVm(new TabVm(value));
                }

                // Set new current Measurement
                m_currentMeasurement = value;

                // Select TabVm and deselect all others
                // (loop through all TabVms to deselect any selected helper Tabs)
                TabVm existingTabVm = null;
                // A null value selects nothing, so the loop below deselects every tab.
                if (value != null)
                {
                    existingTabVm = m_tabVmList.FirstOrDefault(x => x.Measurement == value);
                    if (existingTabVm != null)
                    {
                        if (!existingTabVm.IsSelected)
                        {
                            // Select exiting TabVm
                            existingTabVm.SetSelected(selected: true);
                        }
                    }
                }

                // Deselect all other TabVms (for example, the helper tabs from start workflow)
                var tabVmsToUnselect = m_tabVmList.Where(x => x != existingTabVm).ToList();
                foreach (var tabVm in tabVmsToUnselect)
                {
                    tabVm.SetSelected(false);
                }

                // Notify
                CurrentMeasurementChanged?.Invoke(value);
            }
        }
        
        /// <summary>
        /// Null when no tab holds the current measurement. When CurrentMeasurement is null, this is
        /// the first tab whose measurement is null, such as a helper tab.
        /// </summary>
        public TabVm CurrentTab => m_tabVmList.FirstOrDefault(tabVm => tabVm.Measurement == CurrentMeasurement);

        /// <summary>
        /// A new list on each read. Callers can change it without touching the tabs, but each read
        /// walks the whole tab list.
        /// </summary>
        public List<Measurement> Measurements => new List<Measurement>(CollectMeasurementsFromTabVms());

        public List<TabVm> TabViewModels => new List<TabVm>(m_tabVmList);

        private readonly List<TabVm> m_tabVmList = new List<TabVm>();

        /// <summary>
        /// A duplicate is the same instance, or a tab with the same SelectableName and
        /// AssociatedMeasurementType. Duplicates are dropped silently and raise no TabVmAdded.
        /// </summary>
        public void AddTabVm(TabVm tabVm)
        {
            // Early exit
            if (m_tabVmList.Contains(tabVm)
                || m_tabVmList.Any(x => x.SelectableName() == tabVm.SelectableName()
                                        && x.AssociatedMeasurementType == tabVm.AssociatedMeasurementType))
            {
                return;
            }

            // The lambda captures this list and is never unsubscribed. A tab removed from the list
            // still sets CurrentMeasurement if it is selected later.
            tabVm.Selected += (measurement) =>
                              {
                                  CurrentMeasurement = measurement;
                              };

            int? insertionIndex = null;
            var referenceMeasurement = tabVm.Measurement?.ReferenceMeasurement;

            if (referenceMeasurement != null)
            {
                // LastOrDefault puts the new tab after the reference tab and after every tab
                // already inserted for the same reference. For example, reference at 2 and one
                // sibling at 3 gives index 4.
                var referenceTab = m_tabVmList.LastOrDefault(x => x.Measurement == referenceMeasurement 
                                                                  || x.Measurement?.ReferenceMeasurement == referenceMeasurement);
                if (referenceTab != null)
                {
                    insertionIndex = m_tabVmList.IndexOf(referenceTab) + 1;
                    s_logger.Debug($"TabVm '{tabVm.Measurement.Title}' added with index {insertionIndex} " +
                                   $"determined by reference tab '{referenceTab.SelectableName()}'.");
                }
            }

            int? insertionVisibleIndex = null;
            // Subscribers get a position among visible tabs only, because hidden tabs have no UI
            // tab. A null index means append at the end.
            if (insertionIndex.HasValue)
            {
                // save index over all tabs until insert
                m_tabVmList.Insert(insertionIndex.Value, tabVm);

                // get index only over currently active, visible tabs
                insertionVisibleIndex = m_tabVmList.Where(a => a.IsVisible).ToList().IndexOf(tabVm);
            }
            else
            {
                m_tabVmList.Add(tabVm);
            }

            // notify subscriber that new tab should be added
            if (tabVm.IsVisible)
            {
                TabVmAdded?.Invoke(tabVm, insertionVisibleIndex);
            }
        }

        public void CleanUp()
        {
            // TabVmRemoved is raised before Clear, so handlers can still see the tabs.
            // CurrentMeasurementChanged is not raised.
            foreach (var tabVM in m_tabVmList)
            {
                TabVmRemoved?.Invoke(tabVM);
            }
            m_tabVmList.Clear();
            m_currentMeasurement = null;
        }

        public void HideTab(TabVm tabVm)
        {
            // The tab stays in m_tabVmList, so its measurement still counts in Measurements and
            // ShowTab can bring it back.
            tabVm.IsVisible = false;
            TabVmRemoved?.Invoke(tabVm);
        }

        public void RemoveMeasurement(Measurement measurement,
                                      bool keepTabVm = false,
                                      bool autoSelectAdjacent = true)
        {
            // No change if measurement not in collection
            if (measurement == null || !Measurements.Contains(measurement))
            {
                return;
            }

            // Update current
            var tabVm = m_tabVmList.FirstOrDefault(x => x.Measurement == measurement);
            // The next selection is chosen while the tab is still in the list, so its index among
            // active tabs can be used.
            if (measurement == CurrentMeasurement && autoSelectAdjacent)
            {
                Trace.Assert(tabVm?.IsVisible ?? true);     // Auto select only works with active, shown tabs

                // select first left tab or, if none is found, first right tab
                var activeTabs = m_tabVmList.Where(x => x.IsVisible && x.Measurement != null).ToList();
                // The index is -1 when the removed tab is not among the visible tabs.
                int indexOfMeasurement = activeTabs.IndexOf(tabVm);
                if (activeTabs.All(x => x == tabVm))
                {
                    CurrentMeasurement = null;
                }
                else if (indexOfMeasurement <= 0)
                {
                    // The removed tab is the leftmost active tab or is not shown, so the first
                    // other active tab is chosen. For example, removing index 0 of [A, B, C] selects B.
                    CurrentMeasurement = activeTabs.First(x => x != tabVm).Measurement;
                }
                else
                {
                    // The left neighbour is chosen. For example, removing index 2 of [A, B, C]
                    // selects B.
                    CurrentMeasurement = activeTabs[indexOfMeasurement - 1].Measurement;
                }
            }
            else if (measurement == CurrentMeasurement && !autoSelectAdjacent)
            {
                CurrentMeasurement = null;
            }

            // Notify
            MeasurementRemoved?.Invoke(measurement);

            // Remove view model
            if (keepTabVm)
            {
                // The empty tab stays and can create a new measurement through its creator the
                // next time it is selected.
                tabVm?.ResetMeasurement();
            }
            else
            {
                // Subscribers are notified before the removal, while the tab is still in the list.
                TabVmRemoved?.Invoke(tabVm);
                m_tabVmList.Remove(tabVm);
            }
        }

        private List<Measurement> CollectMeasurementsFromTabVms()
        {
            return m_tabVmList.Where(tabVm => tabVm.Measurement != null).Select(tabVm => tabVm.Measurement).ToList();
        }

        public void ShowTab(TabVm tabVm)
        {
            tabVm.IsVisible = true;
            // The index counts visible tabs only, so it gives the UI position among shown tabs.
            var insertionVisibleIndex = m_tabVmList.Where(b => b.IsVisible).ToList().IndexOf(tabVm);

            // Measurement must not be null here, so name-only tabs without a measurement cannot be
            // shown this way.
            s_logger.Debug($"TabVm '{tabVm.Measurement.Title}' re-shown with index {insertionVisibleIndex}.");
            
            TabVmAdded?.Invoke(tabVm, insertionVisibleIndex);
        }
    }  
}
