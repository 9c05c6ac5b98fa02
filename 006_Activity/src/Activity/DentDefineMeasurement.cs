using ActivityControl;
using DentInfoModul;

namespace Activity
{
    /// <summary>
    /// Class for defining a measurement in the UI and measuring and editing it with the scanner.
    /// </summary>
    public class DentDefineMeasurement : Measurement
    {
        #region Members

        /// <summary>
        /// Determines if the AntagonistAlignmentChecked Checkbox in the UI should be activated.
        /// </summary>
        public bool AntagonistAlignmentEnabled { get; set; } = true;

        // Checkbox states of the UI when measuring
        readonly DentInfoModul.eMType[] m_uiTypes = new DentInfoModul.eMType[16];
        // The enabled state of these controls in the UI
        bool m_enabled = true;
        bool m_antagonistAlignmentChecked = false;
        // Flag used to restore the display of the AntagonistAlignmentChecked checkbox
        bool m_checkAntagonistAlignment = false;
        bool m_measuring = false;
        // True when m_uiTypes holds the tooth types saved at the start of the current scan
        bool m_uiTypesStored = false;
        #endregion

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="mainName">The main name of the instance that is used to give it a new name when storing it (and others).</param>
        /// <param name="title">The title of the UI element that edits this instance.</param>
        /// <param name="referenceMeasurement">The preceeding measurement for this one.</param>
        /// <param name="projectModel">The project in which to issue a new measurement.</param>
        /// <param name="scanner">The scanner to use for measuring and editing.</param>
        /// <param name="dentalArch">The dental arch of this instance.</param>
        public DentDefineMeasurement(string mainName, string title, Measurement referenceMeasurement, TorneLin.DentalProjectModel projectModel, Scanner scanner, DentalArch dentalArch = null) : base(mainName, title, referenceMeasurement, projectModel, scanner, dentalArch)
        {
            // Force an update of the UI
            Measurement.RequestStatusUpdate();
        }

        /// <summary>
        /// Sets the flag that this measurement is to be shown.
        /// </summary>
        public override bool Active
        {
            set
            {
                // A finished measurement ignores both showing and hiding, so the base flag and the
                // alignment state stay as they were.
                if (Finished)
                {
                    return;
                }
                base.Active = value;
                if (value)
                {
                    // The relaxed occlusal position type turns alignment on whenever the entry is
                    // shown, even if it was never checked before.
                    if ((m_checkAntagonistAlignment && AntagonistAlignmentEnabled) || TorneLin.MeasurementDescription.MeasurementType.RelaxedOcclusalPosition == MeasurementCategory.Type)
                    {
                        AntagonistAlignmentChecked = true;
                    }
                }
                else // When hiding the entry, store the AntagonistAlignmentChecked state, which is necessary 
                     // to restore the AntagonistAlignmentChecked flag later 
                     // as restoring it with the setter function, needed to edit this value, would destroy the stored value of m_checkAntagonistAlignment.
                {
                    // The state is copied before it is cleared, because the property setter only
                    // stores the new value and does not touch this copy.
                    m_checkAntagonistAlignment = AntagonistAlignmentChecked;
                    // Alignment is cleared only while it is editable, so a value that is locked
                    // during scanning survives hiding.
                    if (m_checkAntagonistAlignment && AntagonistAlignmentEnabled)
                    {
                        AntagonistAlignmentChecked = false;
                    }
                }
            }
        }

        /// <summary>
        /// Do our own antagonist alignment adaption.
        /// </summary>
        public bool AntagonistAlignmentChecked
        {
            get => m_antagonistAlignmentChecked;
            set
            {
                // Only update if something has been changed.
                if (value != m_antagonistAlignmentChecked)
                {
                    m_antagonistAlignmentChecked = value;
                    // Any real change makes the checkbox editable again, so a lock must be set
                    // after changing the value, not before.
                    AntagonistAlignmentEnabled = true;
                    // Force a GUI update
                    Measurement.RequestStatusUpdate();
                }
            }
        }

        /// <summary>
        /// Sets the UI elements that edit this instance to be editable (or not).
        /// </summary>
        public override bool CanEdit
        {
            set
            {
                // Set the flag
                base.CanEdit = value;
                // Enable/disable the dependent controls in the UI accordingly
                SetEnabled(value);
            }
        }

        /// <summary>
        /// Sets the UI elements to an input disabled, output only mode.
        /// </summary>
        public override bool IsMeasuring
        {
            set
            {
                // Restore old UI state after measuring
                if (value != m_measuring)
                {
                    // Repeating the same value skips the snapshot and restore, so the stored tooth
                    // types are not overwritten mid-scan.
                    m_measuring = value;
                    if (value)
                    {
                        m_uiTypesStored = AntagonistAlignmentChecked;
                        // The tooth types are saved and the checkbox locked only when alignment is
                        // already on as the scan starts.
                        if (AntagonistAlignmentChecked)
                        {
                            // Our own antagonist alignment works only when measuring upper and lower jaw,
                            // without any edits to the tooth positions. If this would be allowed,
                            // the algorithm trying to redo any manual editing would kick in.
                            // Therefore disable editing the checkbox AntagonistAlignmentChecked during measurement.
                            AntagonistAlignmentEnabled = false;
                            // Store the UI checkbox states during measurement
                            for (int i = 0; i < 16; i++)
                            {
                                // The array is sized for 16 teeth, matching the loop bound used on
                                // both save and restore.
                                m_uiTypes[i] = DentalArch.GetSingleTooth(i).Type;
                            }
                        }
                    }
                    else
                    {
                        // Restore depends on alignment still being checked at the end of the scan,
                        // and on the tooth types having been saved when the scan started.
                        if (AntagonistAlignmentChecked && m_uiTypesStored)
                        {
                            // Reenable it...
                            AntagonistAlignmentEnabled = true;
                            // ... and restore the old checkbox states
                            for (int i = 0; i < 16; i++)
                            {
                                DentalArch.GetSingleTooth(i).Type = m_uiTypes[i];
                            }
                        }
                    }
                }
                // The base setter runs on every call, including repeated values that skip the save
                // and restore above.
                base.IsMeasuring = value;

                // An undefined category is resolved from the jaw type once a scan starts or stops:
                // mandible if the arch is Mand, maxilla otherwise.
                if (MeasurementCategory.IsUndefined)
                {
                    TorneLin.MeasurementDescription.MeasurementType mtype = DentalArch.JawType == JawType.LowerJaw ? TorneLin.MeasurementDescription.MeasurementType.Mandibula : TorneLin.MeasurementDescription.MeasurementType.Maxilla;
                    MeasurementCategory = new TorneLin.MeasurementDescription(mtype);
                }
            }
        }

        /// <summary>
        /// Enables or disables the controls that measure and edit this instance.
        /// </summary>
        /// <param name="enabled">Enable if true.</param>
        public void SetEnabled(bool enabled)
        {
            // The last applied value is cached so that setting CanEdit again to the same value
            // does not unlock a checkbox that scanning has locked.
            if (m_enabled != enabled)
            {
                // Enable/disable the check box.
                AntagonistAlignmentEnabled = enabled;
                m_enabled = enabled;
            }
        }

    }
}
