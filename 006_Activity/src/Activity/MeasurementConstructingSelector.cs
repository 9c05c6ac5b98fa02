/*
 * Selector that builds its measurement lazily: the first selection calls the supplied constructor,
 * caches the result and raises Selected with it, and ResetMeasurement drops the cache so the next
 * selection builds a new one.
 */
using System;

namespace Activity
{
    public class MeasurementConstructingSelector : BaseMeasurementSelector
    {
        private string myName;
        private Measurement myConstructedMeasurement;
        private Func<Measurement> myIdempotentMeasurementConstructor;

        public MeasurementConstructingSelector(
            string name,
            Func<Measurement> constructor,
            MeasurementType.Enum type) : base(type)
        {
            myName = name;
            myIdempotentMeasurementConstructor = constructor;
        }

        public override string SelectableName()
        {
            return myName;
        }

        public override void SelectNamedSelectable()
        {
            // Repeated selection is ignored, so the constructor runs at most once per cached
            // measurement.
            if (myIsSelected)
            {
                return;
            }
            if (myConstructedMeasurement == null)
            {
                myConstructedMeasurement = myIdempotentMeasurementConstructor();
            }

            myIsSelected = true;
            // The flag is set even when the constructor returned null, but Selected is raised only
            // with a real measurement.
            if (Selected != null && myConstructedMeasurement != null)
            {
                Selected(this, myConstructedMeasurement);
            }
        }

        public override void SetSelected(bool selected)
        {
            HandleSelected(selected, myConstructedMeasurement);
        }

        public void ResetMeasurement()
        {
            myConstructedMeasurement = null;
        }
    }
}
