/*
 * Keeps a FATabStrip in step with the measurement container of the base MeasurementController:
 * adding, removing or selecting a measurement adds, removes or selects its tab, and picking a tab
 * makes that measurement current. The two directions feed each other, so flags guard re-entry;
 * myCurrentMeasurementChangedLock makes HandleTabStripChangedEvents ignore selection changes the
 * controller itself causes, and makes the CurrentMeasurement setter leave the strip alone when the
 * change came from a tab. Strip operations go through Invoke when called off the UI thread.
 * Cleanup clears the strip and detaches the handler, then does nothing on later calls.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using System.Windows.Forms;
using FarsiLibrary.Win;
using Tools;


namespace Activity
{
    public class OldGUIMeasurementController : MeasurementController
    {
        #region Private members

        /// <summary>
        /// Kept so Cleanup can unsubscribe the same delegate the constructor attached.
        /// </summary>
        private TabStripItemChangedHandler myTabStripChangeEventHandler;
        private bool myCurrentMeasurementAddLock;
        private bool myCurrentMeasurementRemoveLock;
        private bool myCurrentMeasurementChangedLock;
		private FATabStrip myTabStrip;

		#endregion

		#region Construction/Destruction

		/// <summary>
		/// A null tabStrip throws NullReferenceException; the handler is attached only after the
		/// flags are set.
		/// </summary>
		public OldGUIMeasurementController(FATabStrip tabStrip)
        {
            myTabStrip = tabStrip;

			myCurrentMeasurementAddLock = false;
            myCurrentMeasurementRemoveLock = false;
            myCurrentMeasurementChangedLock = false;
            myTabStripChangeEventHandler = new TabStripItemChangedHandler(HandleTabStripChangedEvents);

            if (tabStrip == null)
            {
                throw new NullReferenceException("Tabstrip is null");
            }

            tabStrip.TabStripItemSelectionChanged += myTabStripChangeEventHandler;
        }

        #endregion

        #region Public members

        /// <summary>
        /// Appends a new measurement to the container and automatically makes the newly added measurement the current one.
        /// </summary>
        /// <param name="measurement"></param>
        /// <returns></returns>
        public override BaseMeasurementSelector AddMeasurement(Measurement measurement)
        {
            if (measurement == null)
                return null;

            // If the measurement is not registered in the tab strip yet, then add it
            if (!myCurrentMeasurementAddLock && !myTabStrip.Items.Contains(measurement))
            {
                // While the changed lock is held, a selection event raised by adding the tab is
                // not turned back into a CurrentMeasurement change.
                myCurrentMeasurementAddLock = true;
                myCurrentMeasurementChangedLock = true;

                if (myTabStrip.InvokeRequired)
                {
					myTabStrip.Invoke(new MethodInvoker(() => myTabStrip.AddTab(measurement, false)));

	            }
				else
					myTabStrip.AddTab(measurement, false);

				myCurrentMeasurementAddLock = false;
                myCurrentMeasurementChangedLock = false;
            }

            // The base container is updated whether or not a tab was added here.
            return base.AddMeasurement(measurement);
        }

		/// <summary>
		/// Removes a measurement from the container.
		/// </summary>
		/// <param name="measurement"></param>
		public override void RemoveMeasurement(Measurement measurement)
        {
            if (measurement == null)
                return;

            base.RemoveMeasurement(measurement);
            // The tab is removed after the container, and selection events from this removal still
            // reach CurrentMeasurement.
            RemoveMeasurementFromTabStrip(measurement, false);
        }

        public override void RemoveMeasurement(Measurement measurement, bool keepSelector, bool autoSelectAdjacent)
        {
            if (measurement == null)
                return;

            base.RemoveMeasurement(measurement, keepSelector, autoSelectAdjacent);
            // When autoSelectAdjacent is false the tab removal runs with selection events
            // suppressed, so the strip's reaction picks no new current measurement; when true, it
            // does.
            RemoveMeasurementFromTabStrip(measurement, !autoSelectAdjacent);
        }

        /// <summary>
        /// Cleans up memory of the container.
        /// </summary>
        public override void Cleanup()
        {
            if (myCleanedUp)
                return;

	        if (myTabStrip.InvokeRequired)
	        {
				myTabStrip.Invoke(new MethodInvoker(() => myTabStrip.Items.Clear()));

			}
			else
				myTabStrip.Items.Clear();

			base.Cleanup();

            myTabStrip.TabStripItemSelectionChanged -= myTabStripChangeEventHandler;
            myCleanedUp = true;
        }

        #endregion

        #region Properties

        public override Measurement CurrentMeasurement
        {
            set
            {
                base.CurrentMeasurement = value;

                // Skipped when the change came from a tab selection or happens during an add or
                // remove, since the strip is already being updated then.
                if (!myCurrentMeasurementChangedLock)
                {
                    // Held while the tab is added and selected, so the resulting SelectionChanged
                    // event is ignored.
                    myCurrentMeasurementChangedLock = true;

					// If the measurement is not registered in the tab strip yet, then add it
					if (value != null && !myTabStrip.Items.Contains(value))
					{
						// Like the selection below, the add is marshalled to the UI thread when
						// needed.
						if (myTabStrip.InvokeRequired)
							myTabStrip.Invoke(new MethodInvoker(() => myTabStrip.Items.Add(value)));
						else
							myTabStrip.Items.Add(value);
                    }

	                if (myTabStrip.InvokeRequired)
	                {
						myTabStrip.Invoke(new MethodInvoker(() => myTabStrip.SelectedItem = value));
	                }
		            else if (value != null)
		            {
			            myTabStrip.SelectedItem = value;
		            }

					myCurrentMeasurementChangedLock = false;
                }
            }
        }

        #endregion

        #region Private members

        private void HandleTabStripChangedEvents(TabStripItemChangedEventArgs changedEvent)
        {
            if (changedEvent.Item == null)
                return;

            Measurement measurement = changedEvent.Item as Measurement;

            if (measurement == null)
                return;

            if (changedEvent.ChangeType == FATabStripItemChangeTypes.SelectionChanged)
            {
                if (myCurrentMeasurementChangedLock)
                {
                    return;
                }
                // Listeners get SelectionRequested before the change and SelectionDone after it,
                // both with null arguments.
                SelectionRequested?.Invoke(this, null);

                // Stops the CurrentMeasurement setter from reselecting the tab that was just
                // picked.
                myCurrentMeasurementChangedLock = true;

                CurrentMeasurement = measurement;

                myCurrentMeasurementChangedLock = false;

                SelectionDone?.Invoke(this, null);

                // Fires only if, after the set, the current measurement is the one that was
                // picked.
                if (CurrentMeasurement == measurement)
                    SelectedMeasurementChanged?.Invoke(this, null);
            }
        }

        private void RemoveMeasurementFromTabStrip(Measurement measurement, bool suppressTabStripItemChangedEvent)
        {
            // Prevents a nested call from starting another tab removal while one is in progress.
            if (!myCurrentMeasurementRemoveLock)
            {
                myCurrentMeasurementRemoveLock = true;
                // The suppress argument decides whether selection events raised by RemoveTab are
                // ignored.
                myCurrentMeasurementChangedLock = suppressTabStripItemChangedEvent;

	            if (myTabStrip.InvokeRequired)
	            {
		            myTabStrip.Invoke(new MethodInvoker(() => myTabStrip.RemoveTab(measurement)));
				}
		        else
					myTabStrip.RemoveTab(measurement);

                myCurrentMeasurementChangedLock = false;
                myCurrentMeasurementRemoveLock = false;
            }
        }

        #endregion
    }
}
