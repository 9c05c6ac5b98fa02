/*
 * Keeps an ordered list of measurements, a list of selectors, a map from each measurement to its
 * selector and the current measurement, updating them together and raising events for each change.
 * Adding a measurement creates and registers a MeasurementSelector when none is mapped;
 * registering a selector subscribes to its Selected event, so picking an entry in the UI maps and
 * adds its measurement and makes it current. The CurrentMeasurement setter adds unknown
 * measurements, selects the matching selector and deselects the others. Cleanup, also reached
 * through Dispose, tears all of this down once.
 */
using System;
using System.Collections.Generic;

namespace Activity
{
    public abstract class MeasurementController : IDisposable
    {
        public EventHandler<Measurement> MeasurementAdded;
        public EventHandler<Measurement> MeasurementRemoved;
        public EventHandler<Measurement> CurrentMeasurementChanged;
        public EventHandler<BaseMeasurementSelector> NewSelectorAvailable;
        public EventHandler<BaseMeasurementSelector> MeasurementForSelectorRemoved;
        public EventHandler SelectionRequested;
        public EventHandler SelectionDone;
        public EventHandler SelectedMeasurementChanged;

        protected bool myCleanedUp;

        private Measurement myCurrentMeasurement;
        private Dictionary<Measurement, BaseMeasurementSelector> mySelectorForMeasurement;

        private IList<Measurement> myMeasurements;
        private IList<BaseMeasurementSelector> mySelectors;

        public MeasurementController()
        {
            myCleanedUp = false;
            myCurrentMeasurement = null;
            myMeasurements = new List<Measurement>();
            mySelectorForMeasurement = new Dictionary<Measurement, BaseMeasurementSelector>();
            mySelectors = new List<BaseMeasurementSelector>();
        }

        void IDisposable.Dispose()
        {
            Cleanup();
        }

        /// <summary>
        /// Registered measurements are found by reference; for them the mapped selector is returned
        /// with no event, and a registered measurement without a selector is treated as an error.
        /// </summary>
        public virtual BaseMeasurementSelector AddMeasurement(Measurement measurement)
        {
            if (measurement == null)
            {
                return null;
            }

            BaseMeasurementSelector selector = null;

            if (GlobalMembers.MeasurementListContainsReference(myMeasurements, measurement))
            {
                if (!mySelectorForMeasurement.TryGetValue(measurement, out selector))
                {
                    throw new Exception("Measurement is already registered, but an associated selector could not be found");
                }

                return selector;
            }

            myMeasurements.Add(measurement);

            if (MeasurementAdded != null)
            {
                MeasurementAdded(this, measurement);
            }

            // For a new measurement this creates a selector; AddSelectorForMeasurement calls
            // AddMeasurement again, which now finds the measurement and its selector and returns,
            // ending the recursion.
            selector = GetSelectorForMeasurement(measurement);
            if (selector == null)
            {
                selector = new MeasurementSelector(measurement);
                AddSelectorForMeasurement(selector, measurement);
                RegisterMeasurementSelector(selector);
            }

            // The first measurement added while nothing is current becomes current.
            if (CurrentMeasurement == null)
            {
                CurrentMeasurement = measurement;
            }

            return selector;
        }
        /// <summary>
        /// Default removal drops the selector and moves the selection to a neighbour.
        /// </summary>
        public virtual void RemoveMeasurement(Measurement measurement)
        {
            RemoveMeasurement(measurement, false, true);
        }
        public virtual void RemoveMeasurement(Measurement measurement, bool keepSelector, bool autoSelectAdjacent)
        {
            if (measurement == null || !GlobalMembers.MeasurementListContainsReference(myMeasurements, measurement))
            {
                return;
            }

            // The new current is chosen before removal while indices still match: with [A, B, C]
            // and B current, A becomes current; removing A makes B current; removing the only item
            // leaves none.
            if (measurement == CurrentMeasurement && autoSelectAdjacent)
            {
                int index = myMeasurements.IndexOf(measurement);
                if (myMeasurements.Count == 1)
                {
                    CurrentMeasurement = null;
                }
                else if (myMeasurements.Count > 1 && index == 0)
                {
                    CurrentMeasurement = myMeasurements[1];
                }
                else
                {
                    CurrentMeasurement = myMeasurements[index - 1];
                }

                myMeasurements.RemoveAt(index);
            }
            else
            {
                myMeasurements.Remove(measurement);
                // Without auto-selection, removing the current measurement leaves none current;
                // removing any other leaves the current unchanged.
                if (measurement == CurrentMeasurement && !autoSelectAdjacent)
                {
                    CurrentMeasurement = null;
                }
            }

            if (MeasurementRemoved != null)
            {
                MeasurementRemoved(this, measurement);
            }
            // A kept selector stays listed without a mapped measurement; a constructing selector
            // is reset so it builds a fresh measurement, and selecting a plain MeasurementSelector
            // again re-adds its old measurement through the Selected handlers.
            if (keepSelector)
            {
                MeasurementConstructingSelector selector = GetSelectorForMeasurement(measurement) as MeasurementConstructingSelector;
                if (selector != null)
                {
                    selector.ResetMeasurement();
                }

                mySelectorForMeasurement.Remove(measurement);
            }
            else
            {
                // Otherwise the selector is announced as removed and dropped from both the map and
                // the list.
                DeregisterSelectorForMeasurement(measurement);
            }
        }
        /// <summary>
        /// Makes the most recently added measurement current; does nothing when empty.
        /// </summary>
        public virtual void SelectLast()
        {
            if (myMeasurements.Count > 0)
            {
                CurrentMeasurement = myMeasurements[myMeasurements.Count - 1];
            }
        }

        public virtual void Cleanup()
        {
            // Runs only once per controller, even if measurements are added afterwards.
            if (myCleanedUp)
            {
                return;
            }

            myCleanedUp = true;

            for (int i = 0; i < myMeasurements.Count; i++)
            {
                Measurement measurement = myMeasurements[i];
                DeregisterSelectorForMeasurement(measurement);
            }

            // Deregistration above already took mapped selectors out of mySelectors, so this loop
            // signals the remaining unmapped ones, such as kept or not yet constructed selectors.
            foreach (BaseMeasurementSelector selector in mySelectors)
            {
                SignalSelectorRemoved(selector);
            }

            mySelectorForMeasurement.Clear();
            mySelectors.Clear();
            myMeasurements.Clear();
            // The current measurement is cleared directly, so neither CurrentMeasurementChanged
            // nor MeasurementRemoved is raised during cleanup.
            myCurrentMeasurement = null;
        }

        public IList<Measurement> GetAllByType(MeasurementType.Enum type)
        {
            List<Measurement> ls = new List<Measurement>();
            for (int i = 0; i < myMeasurements.Count; i++)
            {
                if (myMeasurements[i].MeasurementType.Type == type)
                {
                    ls.Add(myMeasurements[i]);
                }
            }

            return ls;
        }

        public Measurement GetFirstOfType(MeasurementType.Enum type)
        {
            IList<Measurement> ls = GetAllByType(type);
            if (ls.Count > 0)
            {
                return ls[0];
            }

            return null;
        }

        /// <summary>
        /// Exact, case-sensitive match on the status info name; first match or null.
        /// </summary>
        public Measurement GetByStatusInfoName(string statusInfoName)
        {
            foreach (Measurement m in myMeasurements)
            {
                if (m.StatusInfo.Name.Equals(statusInfoName))
                {
                    return m;
                }
            }
            return null;
        }
        /// <summary>
        /// Prefers the first UpperJaw measurement and falls back to the first ImpressionUpper one;
        /// the lower-jaw and vestibular masters below follow the same order.
        /// </summary>
        public Measurement GetUpperJawMaster()
        {
            Measurement m = GetFirstOfType(MeasurementType.Enum.UpperJaw);
            if (m != null)
            {
                return m;
            }

            m = GetFirstOfType(MeasurementType.Enum.ImpressionUpper);
            if (m != null)
            {
                return m;
            }

            return null;
        }

        public Measurement GetLowerJawMaster()
        {
            Measurement m = GetFirstOfType(MeasurementType.Enum.LowerJaw);
            if (m != null)
            {
                return m;
            }

            m = GetFirstOfType(MeasurementType.Enum.ImpressionLower);
            if (m != null)
            {
                return m;
            }

            return null;
        }

        public Measurement GetVestibularMaster()
        {
            Measurement m = GetFirstOfType(MeasurementType.Enum.Vestibular);
            if (m != null)
            {
                return m;
            }

            m = GetFirstOfType(MeasurementType.Enum.VestibularImpression);
            if (m != null)
            {
                return m;
            }

            return null;
        }

        public IList<BaseMeasurementSelector> GetAllSelectorsByMeasurementType(MeasurementType.Enum type)
        {
            IList<BaseMeasurementSelector> ls = new List<BaseMeasurementSelector>();
            for (int i = 0; i < mySelectors.Count; i++)
            {
                if (mySelectors[i].AssociatedMeasurementType == type)
                {
                    ls.Add(mySelectors[i]);
                }
            }

            return ls;
        }

        /// <summary>
        /// Reverse lookup through the map; a selector with no mapped measurement, such as a
        /// constructing selector before its first selection, yields null.
        /// </summary>
        public Measurement GetMeasurementForSelector(BaseMeasurementSelector selector)
        {
            foreach (KeyValuePair<Measurement, BaseMeasurementSelector> p in mySelectorForMeasurement)
            {
                if (p.Value == selector)
                {
                    return p.Key;
                }
            }

            return null;
        }

        public virtual Measurement CurrentMeasurement
        {
            get { return myCurrentMeasurement; }
            set
            {
                // Setting the same value raises nothing.
                if (value == myCurrentMeasurement)
                {
                    return;
                }

                if (value != null && !GlobalMembers.MeasurementListContainsReference(myMeasurements, value))
                {
                    AddMeasurement(value);
                }

                // The field is assigned before the selector is selected, so the nested assignment
                // from the selector's Selected handler sees an equal value and returns instead of
                // recursing.
                myCurrentMeasurement = value;
                BaseMeasurementSelector selector = null;

                if (value != null && mySelectorForMeasurement.TryGetValue(value, out selector))
                {
                    if (!selector.IsSelected())
                    {
                        selector.SetSelected(true);
                    }
                }

                // Every other selector is deselected; with null, selector stays null and all are
                // deselected.
                for (int i = 0; i < mySelectors.Count; i++)
                {
                    if (mySelectors[i] != selector)
                    {
                        mySelectors[i].SetSelected(false);
                    }
                }

                if (CurrentMeasurementChanged != null)
                {
                    CurrentMeasurementChanged(this, value);
                }
            }
        }
        public void AddSelectorForMeasurement(BaseMeasurementSelector selector, Measurement measurement)
        {
            BaseMeasurementSelector existingSelector = null;
            // TryGetValue leaves existingSelector null on a miss, so a mapping is added only when
            // the measurement has none and the selector is not null; an existing mapping is never
            // replaced, and a null measurement makes TryGetValue throw.
            if (!mySelectorForMeasurement.TryGetValue(measurement, out existingSelector) && existingSelector != selector)
            {
                mySelectorForMeasurement.Add(measurement, selector);
            }

            // When called from a constructing selector's Selected handler this adds the new
            // measurement, and AddMeasurement then finds the selector just mapped instead of
            // creating a MeasurementSelector.
            AddMeasurement(measurement);
        }

        public void RegisterMeasurementSelector(BaseMeasurementSelector selector)
        {
            // Ignores null, already listed selectors and ones with the same name and measurement
            // type as a listed selector.
            if (selector == null || mySelectors.Contains(selector) || SelectorListContainsSameNamedSelector(selector))
            {
                return;
            }

            mySelectors.Add(selector);
            // Order matters: this handler maps and adds the measurement so the next one, which
            // makes it current, finds its selector and does not deselect it. Neither lambda is
            // ever detached, so a deregistered selector still drives this controller when it
            // raises Selected.
            selector.Selected += (object s, Measurement a) =>
            {
                AddSelectorForMeasurement(s as BaseMeasurementSelector, a);
            };

            selector.Selected += (object s, Measurement a) =>
            {
                CurrentMeasurement = a;
            };

            if (NewSelectorAvailable != null)
            {
                NewSelectorAvailable(this, selector);
            }
        }

        /// <summary>
        /// Returns null for unmapped measurements; a null argument throws from the dictionary.
        /// </summary>
        public BaseMeasurementSelector GetSelectorForMeasurement(Measurement measurement)
        {
            BaseMeasurementSelector selector = null;
            mySelectorForMeasurement.TryGetValue(measurement, out selector);
            return selector;
        }

        public void DeregisterSelectorForMeasurement(Measurement measurement)
        {
            BaseMeasurementSelector selector = GetSelectorForMeasurement(measurement);
            if (selector != null)
            {
                SignalSelectorRemoved(selector);
                mySelectorForMeasurement.Remove(measurement);
                mySelectors.Remove(selector);
            }
        }

        /// <summary>
        /// Returns a copy, so callers can iterate while the controller changes, and edits to the
        /// copy have no effect here; Selectors does the same.
        /// </summary>
        public virtual IList<Measurement> Measurements
        {
            get
            {
                return new List<Measurement>(myMeasurements);
            }
        }

        public virtual IList<BaseMeasurementSelector> Selectors
        {
            get
            {
                return new List<BaseMeasurementSelector>(mySelectors);
            }
        }

        private void SignalSelectorRemoved(BaseMeasurementSelector selector)
        {
            if (MeasurementForSelectorRemoved != null)
            {
                MeasurementForSelectorRemoved(this, selector);
            }
        }

        /// <summary>
        /// Names are compared exactly and case-sensitively, and both name and type must match to
        /// count as a duplicate.
        /// </summary>
        private bool SelectorListContainsSameNamedSelector(BaseMeasurementSelector selector)
        {
            for (int i = 0; i < mySelectors.Count; i++)
            {
                if (mySelectors[i].SelectableName().Equals(selector.SelectableName()) && mySelectors[i].AssociatedMeasurementType == selector.AssociatedMeasurementType)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
