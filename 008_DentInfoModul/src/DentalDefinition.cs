using ScanModeling.Objects;
using SO.ApplicationSettings;
using SO.ApplicationSettings.Enumerations;
using SO.Logging;
using SO.ScannerInfo;
using SO.SensorInfo;
using Tools;
using System;
using System.Linq;

namespace DentInfoModul
{
    /// <summary>
    /// This class holds all project for a dental scan project data.
    /// This is the type of data necessary for example when a patient scan is saved.
    /// The data is very similar to what the original ProjektInfo.dent struct was.
    /// </summary>
    [Serializable]
    public sealed class DentalDefinition
    {
        /// <summary>
        /// All project information exactly about teeth, holder and scan mode is in here
        /// </summary>
        public Jaws Jaws { get; set; } = new Jaws();

        /// <summary>
        /// All project information about multi dies
        /// </summary>
        public MultiDieHolder Holder { get; set; } = new MultiDieHolder();

        /// <summary>
        /// The welnodor scan mode contains either what the ScanMode already includes or additional information.
        /// ScanModeX and PresentationX on upper and lower jaw are not sufficient to
        /// represent all project possibilities. This information is added into the WelnodorScanMode field.
        /// </summary>
        public WelnodorScanModeCategory? WelnodorCategory { get; set; } = null;
        /// <summary>
        /// the scan modes which shall be performed for the next scan job.
        /// in the ScanMode the basic structure is described. Everything else is defined by the Welnodor mode.
        /// </summary>
        public ScanModeTypes ScanMode { get; set; }
        /// <summary>
        /// generic mode of texture. sometimes this is null because the harddisks were too small in order to store
        /// bigger scan files than 4GB
        /// </summary>
        public TextureScanMode TextureMode { get; set; } = TextureScanModeExtension.GetDefault();
        /// <summary>
        /// defines whether or not to use binning mode or not. In binning mode we have a smaller amount of pixels
        /// but this scales the speed of measurement. jobs require binning.
        /// </summary>
        public CameraBinning CameraBinningMode { get; set; } = SensorProperties.Current.isBinningAvailable() ? CameraBinning.GetTypes()[(int)SO.ApplicationSettings.Properties.Settings.Default.CameraBinningType].Clone() : new HighResCameraMode(); // it is only supported and asked for, if the sensor is ok

        /// <summary>
        /// contains special camera settings like doing scans on an iPad
        /// </summary>
        public CameraScanMode CameraMode { get; set; } = SO.ApplicationSettings.Properties.Settings.Default.DefaultCameraScanType.AsCameraScanMode();
        /// <summary>
        /// contains the project type
        /// </summary>
        public DentalJobType ProjectType { get; set; }

        /// <summary>
        /// if true, a movement marker scan is included
        /// </summary>
        public bool MovementMarkerScan { get; set; }
        #region convenient properties
        /// <summary>
        /// identifies whether the current scan belongs to a patient or is a model scan
        /// </summary>
        public bool IsPatientBased { get { return (ProjectType == DentalJobType.Patient); } }
        /// <summary>
        /// entry into orthodontics mode
        /// </summary>
        public bool IsOrthodonticsMode { get { return ProjectType == DentalJobType.Orthodontic; } }
        /// <summary>
        /// returns whether scan mode is all in
        /// </summary>
        public bool IsAllInProject => (ScanMode == ScanModeTypes.AllIn);
        /// <summary>
        /// returns whether scan mode is triple tray
        /// </summary>
        public bool IsTripleTrayProject => (ScanMode == ScanModeTypes.TripleTray);
        /// <summary>
        /// returns whether scan mode is balticdenture
        /// </summary>
        public bool IsBalticDenture => (ScanMode == ScanModeTypes.BalticDenture);
        /// <summary>
        /// returns whether scan mode is a full impression scan
        /// </summary>
        public bool IsFullImpressionProject => ((ScanMode == ScanModeTypes.FullImpression) ||
                                                (ScanMode == ScanModeTypes.FullImpressionInOcclusion));
        /// <summary>
        /// returns whether scan mode is an impression scan
        /// </summary>
        public bool IsImpressionProject
        {
            get
            {
                // Triple tray and baltic denture count as impression scans here even though
                // IsFullImpressionProject covers only the two full impression modes.
                switch (ScanMode)
                {
                    case ScanModeTypes.TripleTray:
                    case ScanModeTypes.FullImpression:
                    case ScanModeTypes.FullImpressionInOcclusion:
                    case ScanModeTypes.BalticDenture:
                        return true;
                    default:
                        return false;
                }
            }
        }
        #endregion
        /// <summary>
        /// Insert information of given toothInfo in this (upper or lower) jaw.
        /// Also handles LC assignment.
        /// </summary>
        /// <param name="toothInfo"></param>
        public void ApplyToToothBow(ToothInfo toothInfo)
        {
            // Captures emptiness before the tooth is applied, so the default presentation mode is
            // set only when this change gives a previously empty jaw its first teeth to present.
            Jaw jaw = Jaws.GetJaw(toothInfo.JawType);
            bool jawWasEmpty = !jaw.HasTeethToPresent;
            if (toothInfo.IsUpperTooth())
            {
                Jaws.Upper.Apply(toothInfo);
            }
            else
            {
                Jaws.Lower.Apply(toothInfo);
            }
            bool jawIsNotEmpty = jaw.HasTeethToPresent;
            // An existing presentation choice is left alone; only the transition from empty to
            // non-empty assigns the default, and only if the recomputed options allow it for this
            // jaw.
            if (jawWasEmpty == true && jawIsNotEmpty == true)
            {
                // Options are recomputed after the tooth was applied, so validity reflects the new
                // tooth set rather than the old one.
                if (DentalExpert.GetValidProjectOptions(this).GetValidPresentationTypes(toothInfo.JawType).Contains(PresentationTypeExtension.GetDefaultPresentationModeActivated()))
                {
                    jaw.PresentationMode = PresentationTypeExtension.GetDefaultPresentationModeActivated();
                }
            }
        }
    }
}
