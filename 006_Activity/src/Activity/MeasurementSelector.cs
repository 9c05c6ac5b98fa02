/*
 * Selector bound to one existing measurement: its name is that measurement's title, and selecting
 * sets the flag and raises Selected with the measurement.
 */
using System;

namespace Activity
{
    public class MeasurementSelector : BaseMeasurementSelector
    {
        private Measurement myAssociatedMeasurement;

        public MeasurementSelector(Measurement measurement) : base(measurement.MeasurementType.Type)
        {
            myAssociatedMeasurement = measurement;
        }

        /// <summary>
        /// Unlike the constructing selector it does not check the flag first, so each direct call
        /// raises Selected again.
        /// </summary>
        public override void SelectNamedSelectable()
        {
            myIsSelected = true;
            if (Selected != null)
            {
                Selected(this, myAssociatedMeasurement);
            }
        }

        public override string SelectableName()
        {
            return myAssociatedMeasurement.Title;
        }

        public override void SetSelected(bool selected)
        {
            HandleSelected(selected, myAssociatedMeasurement);
        }
    }
}
