/*
 * Shared base for selectors that link a named, selectable UI entry to a measurement: it keeps the
 * selected flag and the associated measurement type and turns state changes into Selected,
 * UnSelected and SelectionDone notifications, while subclasses decide what selecting does.
 */
using ActivityGUIElements.FlatGUI;
using System;

namespace Activity
{
    public abstract class BaseMeasurementSelector : INamedSelectable
    {
        protected bool myIsSelected;
        private MeasurementType.Enum myAssociatedMeasurementType;

        public EventHandler<Measurement> Selected;
        public EventHandler<Measurement> UnSelected;
        public EventHandler SelectionDone;

        public abstract void SelectNamedSelectable();

        public abstract string SelectableName();

        public abstract void SetSelected(bool selected);

        public BaseMeasurementSelector(MeasurementType.Enum type)
        {
            myAssociatedMeasurementType = type;
        }

        public virtual bool IsSelected()
        {
            return myIsSelected;
        }

        /// <summary>
        /// Does nothing when the state is unchanged. Deselection clears the flag here and raises
        /// UnSelected; selection leaves setting the flag to the subclass's SelectNamedSelectable
        /// and then raises SelectionDone with null args.
        /// </summary>
        protected void HandleSelected(bool selected, Measurement measurement)
        {
            bool state_changed = !(myIsSelected == selected);
            if (!state_changed)
            {
                return;
            }

            if (state_changed && !selected)
            {
                myIsSelected = selected;
                if (UnSelected != null)
                {
                    UnSelected(this, measurement);
                }
            }

            if (state_changed && selected)
            {
                SelectNamedSelectable();
                if (SelectionDone != null)
                {
                    SelectionDone(this, null);
                }
            }
        }

        public MeasurementType.Enum AssociatedMeasurementType
        {
            get { return myAssociatedMeasurementType; }
        }
    }
}
