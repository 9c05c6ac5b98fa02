/*
 * Holds one tab entry that either wraps an existing Measurement or carries a name plus a creator
 * that builds its Measurement on first selection. The Measurement's StateChanged is forwarded
 * through the tab's own event. Selecting through SetSelected(true) runs SelectNamedSelectable and
 * then raises SelectionDone. Selected carries the measurement, which TabListVm uses to set its
 * current measurement. IsVisible is copied onto the Measurement whenever one is attached.
 */
using System;
using SO;

namespace Activity.ViewModels.Osw
{
    /// <summary>
    ///     Used for <see cref="TabListVm"/>.
    /// </summary>
    internal sealed class TabVm : ITabVm
    {
        private bool m_visible = true;
        private Measurement m_measurement;
        /// <summary>
        /// Null when the tab is built from a measurement alone.
        /// </summary>
        private readonly Func<Measurement> m_measurementCreator;
        private readonly string m_name;

        public event Action<Measurement> Selected;
        public event Action UnSelected;

        public event Action SelectionDone;
        public event Action<State> StateChanged;

        public TorneLin.MeasurementDescription.MeasurementType AssociatedMeasurementType { get; private set; }
        public bool IsSelected { get; private set; }
        public bool IsVisible
        {
            get
            {
                return m_visible;
            }
            set
            {
                m_visible = value;
                if (Measurement != null)
                {
                    Measurement.Visible = value;
                }
            }
        }

        public Measurement Measurement
        {
            get
            {
                return m_measurement;
            }
        }
        
        public TabVm(Measurement measurement,
                     Func<Measurement> measurementCreator) : this(measurement)
        {
            m_measurementCreator = measurementCreator;
        }

        /// <summary>
        /// IsVisible is assigned before m_measurement, so at that moment the setter sees no
        /// measurement and doesn't write the value back to the measurement it was read from.
        /// </summary>
        public TabVm(Measurement measurement) : this(measurement.MeasurementCategory.Type)
        {
            IsVisible = measurement.Visible;
            m_measurement = measurement;
            m_measurement.StateChanged += OnMeasurementStateChanged;
        }

        /// <summary>
        /// No measurement exists yet; SelectableName returns this name until one is created.
        /// </summary>
        public TabVm(string name,
                     Func<Measurement> measurementCreator,
                     TorneLin.MeasurementDescription.MeasurementType type) : this(type)
        {
            m_name = name;
            m_measurementCreator = measurementCreator;
        }

        private TabVm(TorneLin.MeasurementDescription.MeasurementType type)
        {
            AssociatedMeasurementType = type;
        }

        private void OnMeasurementStateChanged(State state)
        {
            StateChanged?.Invoke(state);
        }

        /// <summary>
        /// Creates the measurement lazily. If the creator returns null, the tab is still marked
        /// selected but Selected is not raised.
        /// </summary>
        public void SelectNamedSelectable()
        {
            if (IsSelected)
            {
                return;
            }

            if (m_measurement == null)
            {
                m_measurement = m_measurementCreator.Invoke();
                if (m_measurement != null)
                {
                    m_measurement.StateChanged += OnMeasurementStateChanged;
                }
            }
            IsSelected = true;
            if (m_measurement != null)
            {
                Selected?.Invoke(m_measurement);
            }
        }

        /// <summary>
        /// The explicit name wins over the measurement's title.
        /// </summary>
        public string SelectableName()
        {
            return m_name ?? m_measurement.Title;
        }

        /// <summary>
        /// Deselecting only clears the flag and raises UnSelected; the measurement stays attached.
        /// </summary>
        public void SetSelected(bool selected)
        {
            
            if (IsSelected == selected)
            {
                return;
            }

            if (selected)
            {
                SelectNamedSelectable();
                SelectionDone?.Invoke();
            }
            else
            {
                IsSelected = selected;
                UnSelected?.Invoke();
            }
        }

        /// <summary>
        /// Detaches the handler so the dropped measurement stops forwarding state changes; a later
        /// selection calls the creator again.
        /// </summary>
        public void ResetMeasurement()
        {
            m_measurement.StateChanged -= OnMeasurementStateChanged;
            m_measurement = null;
        }

        bool ITabVm.IsSelected()
        {
            return IsSelected;
        }
    }
}
