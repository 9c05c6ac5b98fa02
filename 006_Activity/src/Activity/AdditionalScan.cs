/*
 * Maps a scan mode onto the measurement type, scan target, dialog text, scan strategy and Z height
 * that an extra scan uses. An instance is built with a mode and, for multi-case work, a holder.
 * Its create methods then build the matching measurement, set its strategy and keep it as
 * AssociatedMeasurement so that removeAssociatedFiles can later delete its data. The static
 * helpers do the same mode and type conversions without an instance. Modes that no switch names
 * fall back to the plain additional-scan values.
 */
using System;
using Activity.ViewModels.Osw;
using ActivityControl;
using ActivityControl.Actions;
using DentInfoModul;
using MultiViewRegistration;
using ScanModeling.Objects;
using TorneLin;
using Tools;
using static Activity.Workflow.ScanHeights;

namespace Activity
{
    internal sealed class AdditionalScan
    {
        #region Attributes

        #region Private

        /// <summary>
        /// Holds Undefined, the enum's first member, until the ScanState setter assigns a value.
        /// </summary>
        AdditionalScanState m_ScanState;

        ScanModeTypes       m_ScanMode;
        MultiDieHolder      m_MultiCaseHolder;

        /// <summary>
        /// One shared resource manager supplies the localized texts returned by DialogMessage.
        /// </summary>
        private static readonly SO.Resources.ResourceManager s_resources = SO.Resources.ResourceManager.Instance;

        #endregion Private

        #endregion Attributes

        #region Constructor

        /// <summary>
        /// Leaves MultiCaseHolder null; createAdditionalMulticaseMeasurement can assign a holder
        /// later.
        /// </summary>
        public AdditionalScan(ScanModeTypes type)
        {
            m_ScanMode        = type;
            m_MultiCaseHolder = null;
        }

        public AdditionalScan(ScanModeTypes type, MultiDieHolder holder)
        {
            m_ScanMode        = type;
            m_MultiCaseHolder = holder;
        }

        #endregion Constructor

        #region Methods (public)

        /// <summary>
        /// The caller chooses the measurement type and strategy, so m_ScanMode has no effect here.
        /// DisplayName is passed to the constructor, so set it before calling or the measurement
        /// gets null. Any earlier AssociatedMeasurement is replaced without its data being deleted.
        /// </summary>
        public DentDefineMeasurement createAdditionalMeasurement( MeasurementDescription.MeasurementType measurementType, string identificationName, string strategy, DentalProjectModel projectModel)
        {
            DentDefineMeasurement additionalMeasurement = new DentDefineMeasurement(identificationName, DisplayName, null, projectModel, Scanner.Instance) {CanScan2D = false, MeasurementCategory = new MeasurementDescription(measurementType) };

            additionalMeasurement.ScanInfo.ScanStrategy = strategy;

            AssociatedMeasurement = additionalMeasurement;

            // The cast cannot fail because the property was just assigned this
            // DentDefineMeasurement.
            return (DentDefineMeasurement) AssociatedMeasurement;
        }

        public MultiCaseMeasurement createAdditionalMulticaseMeasurement(string identificationName, MultiDieHolder holder, DentalProjectModel projectModel)
        {
            // The holder and the measurement both take their strategy from DetermineScanStrategy,
            // so the two agree. The holder passed here replaces any holder given to the
            // constructor. The category is always AdditionalMultiCase, whatever m_ScanMode is.
            holder.ScanStrategy = DetermineScanStrategy();

            MultiCaseHolder = holder;

            MultiCaseMeasurement additionalMeasurement = new MultiCaseMeasurement(identificationName, DisplayName, holder, projectModel, Scanner.Instance, ScanLayerType.Interface) { CanScan2D = false, MeasurementCategory = new MeasurementDescription(MeasurementDescription.MeasurementType.AdditionalMultiCase) };

            additionalMeasurement.ScanInfo.ScanStrategy = DetermineScanStrategy();

            AssociatedMeasurement = additionalMeasurement;

            return (MultiCaseMeasurement)AssociatedMeasurement;
        }

        /// <summary>
        /// Does nothing if neither create method has run. After deletion the reference stays set,
        /// so a second call deletes again on the same object.
        /// </summary>
        public void removeAssociatedFiles()
        {
            if (AssociatedMeasurement != null)
            {
                AssociatedMeasurement.DeleteAllData();
            }
        }

        #endregion Methods (public)

        #region Properties (public)

        public Measurement AssociatedMeasurement
        {
            get;
            private set;
        }

        public AdditionalScanState ScanState
        {
            get { return m_ScanState; }
            set { m_ScanState = value; }
        }

        public ScanModeTypes ScanMode
        {
            get { return m_ScanMode; }
        }

        /// <summary>
        /// Gives the same mapping as DetermineAdditionalScanMeasurementType(m_ScanMode), so keep
        /// the two in step. For example, AdditionalPreAntiRubberbandScan gives AdditionalOcclusion,
        /// and any unlisted mode gives Additional.
        /// </summary>
        public MeasurementDescription.MeasurementType MeasurementType
        {
            get
            {
                switch (m_ScanMode)
                {
                    case ScanModeTypes.AdditionalScan: return MeasurementDescription.MeasurementType.Additional;
                    case ScanModeTypes.AdditionalPreAntiRubberbandScan: return MeasurementDescription.MeasurementType.AdditionalOcclusion;
                    case ScanModeTypes.AdditionalPreAntiArticulatorScan: return MeasurementDescription.MeasurementType.AdditionalArticulator;
                    case ScanModeTypes.MultiCaseCrossSection: return MeasurementDescription.MeasurementType.AdditionalMultiCase;
                }

                return MeasurementDescription.MeasurementType.Additional;
            }
        }

        public Target ScanTarget
        {
            get
            {
                // This OEM setting overrides every mode, so all additional scans then use the
                // default target (UpperJaw, the one ActionEventArgs starts with).
                if (SO.ApplicationSettings.Oem.OemSettings.IsAG)
                {
                    return Target.UpperJaw;
                }

                switch (m_ScanMode)
                {
                    case ScanModeTypes.AdditionalScan: return Target.AdditionalSingle;
                    case ScanModeTypes.AdditionalPreAntiRubberbandScan: return Target.AdditionalOcclusion;
                    case ScanModeTypes.AdditionalPreAntiArticulatorScan: return Target.AdditionalArticulator;
                    case ScanModeTypes.MultiCaseCrossSection: return Target.MultiDieHolder;
                }

                return Target.AdditionalSingle;
            }
        }

        /// <summary>
        /// The rubberband and articulator modes both show vestibular placement advice; the
        /// multi-case mode shows its presentation text.
        /// </summary>
        public string DialogMessage
        {
            get 
            { 
                switch (m_ScanMode)
                {
                    case ScanModeTypes.AdditionalScan: return s_resources.AdditionalScan_Universal;
                    case ScanModeTypes.AdditionalPreAntiRubberbandScan: return s_resources.TutorAdvice_PlaceVest_Rubberband;
                    case ScanModeTypes.AdditionalPreAntiArticulatorScan: return s_resources.TutorAdvice_PlaceVest_Articulator;
                    case ScanModeTypes.MultiCaseCrossSection: return s_resources.Tooth_Presentation_AdditionalMultiCase;
                }

                return s_resources.AdditionalScan_Universal;
            }
        }

        /// <summary>
        /// The first two modes return fixed strings, and the articulator and multi-case modes ask
        /// ScanStrategyExpert. createAdditionalMulticaseMeasurement calls this twice, once for the
        /// holder and once for the measurement.
        /// </summary>
        public string DetermineScanStrategy()
        {
            switch (m_ScanMode)
            {
                case ScanModeTypes.AdditionalScan: return "AdditionalScan";
                case ScanModeTypes.AdditionalPreAntiRubberbandScan: return "Vestibular";
                case ScanModeTypes.AdditionalPreAntiArticulatorScan: return ScanStrategyExpert.GetVestibularScanStrategy(ScanModeTypes.AdditionalPreAntiArticulatorScan, true);
                case ScanModeTypes.MultiCaseCrossSection: return ScanStrategyExpert.GetMultiCaseGlobalScanStrategy();
            }

            return "AdditionalScan";
        }
        /// <summary>
        /// Passed as the display name to every measurement the create methods build.
        /// </summary>
        public string DisplayName { get; set; }

        public MultiDieHolder MultiCaseHolder
        {
            get { return m_MultiCaseHolder; }
            set { m_MultiCaseHolder = value; }
        }

        #endregion Properties (public)

        public enum AdditionalScanState
        {
            Undefined,
            Active,
        }

        #region helpers

        public static MeasurementDescription.MeasurementType DetermineAdditionalScanMeasurementType(ScanModeTypes mode)
        {
            switch (mode)
            {
                case ScanModeTypes.AdditionalScan: return MeasurementDescription.MeasurementType.Additional;
                case ScanModeTypes.AdditionalPreAntiRubberbandScan: return MeasurementDescription.MeasurementType.AdditionalOcclusion;
                case ScanModeTypes.AdditionalPreAntiArticulatorScan: return MeasurementDescription.MeasurementType.AdditionalArticulator;
                case ScanModeTypes.MultiCaseCrossSection: return MeasurementDescription.MeasurementType.AdditionalMultiCase;

                default: return MeasurementDescription.MeasurementType.Additional;
            }
        }

        /// <summary>
        /// Reverses DetermineAdditionalScanMeasurementType for its four modes, so a round trip
        /// returns the mode unchanged. Any other type maps to AdditionalScan. A null argument
        /// throws because type.Type is read first.
        /// </summary>
        public static Tools.ScanModeTypes DetermineAdditionalScanModeType(MeasurementDescription type)
        {
            switch (type.Type)
            {
                case MeasurementDescription.MeasurementType.Additional: return ScanModeTypes.AdditionalScan;
                case MeasurementDescription.MeasurementType.AdditionalOcclusion: return ScanModeTypes.AdditionalPreAntiRubberbandScan;
                case MeasurementDescription.MeasurementType.AdditionalArticulator: return ScanModeTypes.AdditionalPreAntiArticulatorScan;
                case MeasurementDescription.MeasurementType.AdditionalMultiCase: return ScanModeTypes.MultiCaseCrossSection;
            }

            return ScanModeTypes.AdditionalScan;
        }

        /// <summary>
        /// Only the articulator mode uses the workflow scan height (GetScanHeight with true), and
        /// only the multi-case mode uses MultiDieZ. Every other mode, including AdditionalScan and
        /// the rubberband mode, gets StandardZ, cast to float.
        /// </summary>
        public static float? DetermineAdditionalScanZHeight(ScanModeTypes mode)
        {
            switch (mode)
            {
                case ScanModeTypes.AdditionalPreAntiArticulatorScan: 
                    return GetScanHeight(mode, true);
                case ScanModeTypes.MultiCaseCrossSection:
                    return (float)SystemSettings.Instance.MultiDieZ;
            }

            return (float)SystemSettings.Instance.StandardZ;
        }
        #endregion
    }
}
