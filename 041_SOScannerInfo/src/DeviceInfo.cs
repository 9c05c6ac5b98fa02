namespace SO.ScannerInfo
{
    #region Using Directives

    using SO.ApplicationSettings.Properties;
    using SO.Logging;
    using SO.Licensing;
    using SO.SensorInfo;
    using BelvoVex;
    using SO_Text;
    using MelbeRix;
    using RaltaTor;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Drawing;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Windows.Forms;
    using System.Xml;
    using MotorControl;
    using UnitsNet;
    using System.Diagnostics;
    #endregion

	/// <summary>
	/// This class holds information that are specific for the current SelnoTia scanner.
	/// Most of these information are read from the Scanner.xml file.
	/// </summary>
	[SuppressMessage("Maintainability", "CA1506:Avoid excessive class coupling", Justification = "It's okay at the moment.")]
	public sealed class DeviceInfo
	{
        #region Constants


		#region public
        /// <summary>
        /// The limit on held activation codes is enforced in addActivationCode, but not in
        /// addActivationCodeToDocument.
        /// </summary>
        public const int MaxActivationCodes = 24;

        #endregion


		#region private
		private static readonly SO.Logging.Logger log = SO.Logging.Logger.GetLogger("Device");

		private static DeviceInfo s_deviceInfo = null; /**< \brief Reference to the single instance of this class */

		/// <summary>
		/// This is the allowed absolute deviation of a calibration scale factor from 1.0, used by
		/// validateScaleFactors.
		/// </summary>
		private const double MaxAllowedCalibrationFactorDelta = 0.05;

        #endregion
        #endregion


        #region Fields

        private double myTriggerShutter;
        private bool myHasStatusLED;
        private bool m_IsFastScanCapeable;
        private bool m_AllowReachingIntoScannerDuringMeasurement;
        private bool m_IsColorTextureCapable;
        private bool m_isOemTouchWithDualSensor;
        private bool m_UseRGBLEDSas2DLight;
        private bool m_IsArticulatorScanningCapeable;
        private double myAMaximunForPMT;
        private int myMMErrorErosionRadiusForPMT;
        private float myPmtX;
        private float myPmtY;
        private float myPmtZ;
        private uint myDelayAfterMove;
        private bool myAreAxesToRunParallel;
        private double mySecureWedgeAngleForAxesParallelMode;
        private double myCarrierMinAngleWithRespectToLightBarrier;
        private double myExcenterMinAngleWithRespectToLightBarrier;
        private double mySpinMinAngleWithRespectToLightBarrier;
        private double myWedgeMinAngleWithRespectToLightBarrier;
        private double myCarrierMaxAngleWithRespectToLightBarrier;
        private double myExcenterMaxAngleWithRespectToLightBarrier;
        private double mySpinMaxAngleWithRespectToLightBarrier;
        private double myWedgeMaxAngleWithRespectToLightBarrier;
        private double myCarrierMinAngleWithRespectToNullPos;
        private double myExcenterMinAngleWithRespectToNullPos;
        private double mySpinMinAngleWithRespectToNullPos;
        private double myWedgeMinAngleWithRespectToNullPos;
        private double myCarrierMaxAngleWithRespectToNullPos;
        private double myExcenterMaxAngleWithRespectToNullPos;
        private double mySpinMaxAngleWithRespectToNullPos;
        private double myWedgeMaxAngleWithRespectToNullPos;
        private double myOffsetBetweenMainRotationAxisAndObjectMiddleInMillimeters;
        private double myMountingPlateRadiusInMillimeters;
        private bool myHasLight2D;
        private int myEncoderUsageMask;
        private double myCalibrationAngleCarrier;
        private double myCalibrationAngleExcenter;
        private double myCalibrationAngleSpin;
        private double myCalibrationAngleWedge;
        private double myFixedExcenterAngle;
        private bool myHasMotorizedSpinAxis;
        private bool myHasMotorizedWedgeAxis;
        private bool myHasMotorizedElevator;
        private AxisType[] myAxisTypes;
        private double myElevatorOrigin;
        private int myScannerSpecificHeightOfMultiDieHolderInMicroMeter;
        private int myScannerSpecificHeightOfLockingPlateInMicroMeter;
        private int myScannerSpecificHeightOfModelPlateInMicroMeter;
        private bool myCanUseFixatorForArticulation;
        private bool myHasTexasInstrumentsProjector;
        private MotorParameterSet myMotorParameterSet;
        private string myScannerName;
        private ModelTraySystem myModelTraySystem;
        private bool myCanDoMotorCurrentReduction;
        private bool myScannerRequiresClickMaskOverride;
        private int[] myErrorCodesIndicesLookup;
        private float m_distanceFromAxisIntersectionPointToBase;

        #endregion


        #region Properties



        public XmlInterface ScannerXml { get; private set; } /**< \brief The XmlInterface object holding the Scanner.xml characteristics file. */

        public FeatureList ActivatedFeatures { get; set; }

        public bool SoMiniComfortModeAvailable =>
            ActivatedFeatures.ComfortModeFeature;

        public bool MapFxImpressionUpgradeAvailable =>
            ActivatedFeatures.MapFxImpressionUpgrade;

        public bool MapFxProUpgradeAvailable =>
            ActivatedFeatures.MapFxProUpgrade;

        /// <summary>
        /// Verification is always allowed on non-SO-Mini scanners. On an SO Mini it also needs the
        /// comfort mode feature.
        /// </summary>
        public static bool VerificationAfterScan =>
            Settings.Default.EnableVerificationAfterScan &&
            (!Current.IsSoMini || Current.SoMiniComfortModeAvailable);

        /// <summary>
        /// Matching during scanning is gated only on Map FX, which also needs the Pro upgrade.
        /// </summary>
        public static bool MatchingDuringScanning =>
            Settings.Default.EnableMatchingDuringScanning &&
            (!Current.IsCeramillMapFX || Current.MapFxProUpgradeAvailable);


        public bool IsSoMini { get; private set; } /**< \brief Indicating if this is a SelnoTia mini scanner or not. */

        public bool IsCeramillMapFX { get; private set; } /**< \brief Indicating if this is an ceramill Map FX scanner or not. */

        public bool IsMini { get; private set; } /**< \brief Indicating if this is a (SelnoTia or Ralrovo-Ixbenor) mini scanner or not. */

        public bool IsVinylUXD { get; private set; } /**< \brief Indicating if this is an activity vinyl UXD scanner or not. */

        public bool IsVinyl { get; private set; } /**< \brief Indicating if this is an activity vinyl scanner or not. */

        public bool IsGC_ALS2Plus { get; private set; } /**< \brief Indicating if this is an ALS2+ scanner or not. */

        public bool IsOemTouch { get; private set; } /**< \brief Indicating if this is an oem touch scanner or not. */

        public bool IsActivity855 { get; private set; } /**< \brief Indicating if this is an activity 855 scanner or not. */

        public bool IsActivity885 { get; private set; } /**< \brief Indicating if this is an activity 885 scanner or not. */

        public bool IsActivity888 { get; private set; } /**< \brief Indicating if this is an activity 888 scanner or not. */

        public bool IsCeramillMap400 { get; private set; } /**< \brief Indicating if this is an ceramill Map400 scanner or not. */

        public bool IsCeramillMap600 { get; private set; } /**< \brief Indicating if this is an ceramill Map600 scanner or not. */

        public bool IsScanBox { get; private set; } /**< \brief Indicating if this is a scanBox scanner or not. */

        [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "int", Justification = "It's okay at the moment.")]
        public bool IsCeramillMap200 { get; private set; } /**< \brief Indicating if this is a 7e3xx scanBox scanner or not. */

        public bool IsEncoderActivity { get; private set; } /**< \brief Indicating if this is using the encoder board. */

        /// <summary>Gets the Postmultiplication matrix for rotation axes movements.</summary>
        public string[] AxesTrafos { get; set; } /**< \brief T_S Scanner trafos for rotational axes */

        public bool HasSimpleTouchscreenDisplay { get; private set; }

        public bool HasComplexTouchscreenDisplay { get; private set; }

        public static System.Drawing.Size ComplexTouchscreenDisplayResolution => new System.Drawing.Size(800, 480);

        /// <summary>
        /// The data of the scanner's correction in SO Xml format.
        /// </summary>
        public ScannerCorrectionData Correction { get; set; }

        public bool HasDetachableSpinAxis { get; private set; }

        public bool UsesTiltedObjectHolder { get; private set; }

        public bool HasOffsetSpinAxis { get; private set; }

        public bool HasInterior3DSensor { get; private set; }

        public DetectionRegion InteractionAreaDetectionRegion { get; private set; }

        public DetectionRegion AnyObjectInsertedDetectionRegion { get; private set; }

        /// <summary>
        /// Gets initial trafo found by manually aligning images provided by the prototype Interior 3DSensor with
        /// the standard 3DSensor images.
        /// </summary>
        public SimpleTrafo InitialInterior3DSensorAlignmentTrafo { get; private set; }

        public DetectionRegion[] InteriorProjectorCalibrationPlateTestRegions { get; private set; }

        public Rectangle InteriorProjectorCalibrationPlateTestAutoExposureRoi { get; private set; }

        public Interior3DSensorInfo_t Interior3DSensorInfo { get; set; }

        public bool HasInteriorProjector { get; private set; }

        public InteriorProjectorData InteriorProjectorInfo { get; set; }

        /// <summary>
        /// The tooth illumination radius is limited to 0.5 to 4 mm.
        /// </summary>
        public static (Length Min, Length Max) MinMaxToothIlluminationRadius =>
            ( Length.FromMillimeters(0.5), Length.FromMillimeters(4) );

        /// <summary>
        /// The elevator range runs from Top = 0 to Bottom = 41.
        /// </summary>
        public static (float Top, float Bottom) ElevatorRange => (0, 41);

        public string TripleTrayHolderTypeDescription { get; private set; }

        public string MultiDieHolderTypeDescription { get; private set; }

        public HolderTypes ImpressionScanHolderType { get; private set; }
        #endregion


        #region Public_Methods

        /// <summary>
        /// This throws until CreateInstance has run. The static properties VerificationAfterScan,
        /// MatchingDuringScanning, HasAllInScanFeature and StandardScanQualityForDevice go through
        /// it and throw as well.
        /// </summary>
        public static DeviceInfo Current
        {
            get
            {
                if ( s_deviceInfo == null )
                {
                    throw new InvalidOperationException( "DeviceInfo not initialized" );
                }

                return s_deviceInfo;
            }
        }

        /// <summary>
        /// Before this method is called no instance exists.  When this method 
        /// is called a single instance of the DeviceInfo class is constructed.
        /// 1)  The constructor does not need to be public because the class instantiates itself.
        /// 2)  The initialization can happen outside the constructor with a sense of safety.
        /// </summary>
        /// <param name="scannerCalibrationFolder"></param>
        public static void CreateInstance( string scannerCalibrationFolder   )
		{
			// Each call replaces the previous instance. Code that kept a reference to the old
			// object keeps seeing the old values.
			s_deviceInfo = new DeviceInfo( scannerCalibrationFolder );
		}


        public TimeSpan LedAutoShutoffTimeout { get; private set; } = TimeSpan.FromSeconds(15);


        private DeviceInfo( string scannerCalibrationFolder )
        {
            // Defaults are set before loading, so a failed load still leaves a usable instance.
            // The exception is only logged, never rethrown.
            init();
            try
            {
                LoadScannerXml(scannerCalibrationFolder);
            }
            catch ( Exception e )
            {
                log.Error( e, "Exception occurred" );
            }
        }

        /// <summary>
        /// Is a specific fixator part of the Scanner Characteristics
        /// </summary>
        /// <param name="nameOfArtiToBeAvailable">this is the key to lookup - for instance it's "ArtexCarbon", "Artist", "Cobra", "SAM", "Gamma", "Denar"</param>
        /// <param name="IgnoreShowValue">Should the return value be true even if the fixator is not shown as available in the GUI?</param>
        /// <returns></returns>
        [SuppressMessage( "Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification="It's okay at the moment." )]
        public bool IsArticulatorAvailable( string nameOfArtiToBeAvailable, bool IgnoreShowValue )
        {
            if ( getCanUseFixatorForArticulation() )
            {
                if ( null == ScannerXml )
                {
                    return false;
                }

                XmlNode artiUserPrefInXml = ScannerXml.Document.DocumentElement.SelectSingleNode( XmlInterface.getElementSearchPath( "Activity102/Articulator" ) );
                // The fixators are the direct children of Activity102/Articulator. Their tag names
                // are compared ignoring case.
                int nFixator = artiUserPrefInXml.ChildNodes.Count;

                for ( int i = 0; i < nFixator; i++ )
                {
                    XmlNode hierarchyNode = artiUserPrefInXml.ChildNodes.Item( i );
                    string hierarchyTag = hierarchyNode.Name;

                    if ( hierarchyTag.ToUpperInvariant().Equals( nameOfArtiToBeAvailable.ToUpperInvariant() ) )
                    {
                        if ( true == IgnoreShowValue )
                        {
                            return true;
                        }
                        else
                        {
                            // Only the text TRUE, ignoring case, counts as shown. Any other value
                            // hides the fixator.
                            return ScannerXml.get_Value( string.Format( "Activity102/Articulator/{0}/Show", hierarchyTag ) ).ToUpperInvariant().Equals( "TRUE" );
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Sets scanner specific properties depending on the firmware
        /// </summary>
        /// <param name="firmwareVersionNumber">Firmware</param>
        /// <param name="scannerMode">Additional infos regarding the mode of the scanner</param>
        [SuppressMessage( "Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "It's okay at the moment." )]
        public bool setScannerPropertiesAccordingToFirmware( string firmwareVersionNumber, string scannerMode )
        {
            // A null firmware string, or the same firmware as the previous call, returns false and
            // leaves every flag as it was. Properties are only recomputed when the version
            // changes.
            if ( firmwareVersionNumber != null && !firmwareVersionNumber.Equals( Version ) )
            {
                Version = firmwareVersionNumber;
            }
            else
            {
                return false;
            }

            string firmwareVersion = Version.Trim().ToUpperInvariant();
            log.Info("Scanner firmware: {0}", firmwareVersion);

            IsScanBox = firmwareVersion.StartsWith( "7E3" );
            IsVinyl = firmwareVersion.StartsWith("7E9") || firmwareVersion.StartsWith("7EA") || firmwareVersion.StartsWith("7EC") || firmwareVersion.StartsWith("7FA");
            IsCeramillMap600 = firmwareVersion.StartsWith("7EB");
            IsVinylUXD = firmwareVersion.StartsWith("7ED");
            IsGC_ALS2Plus = firmwareVersion.StartsWith("7F3");
            IsOemTouch = firmwareVersion.StartsWith("7F4");
            IsSoMini = firmwareVersion.StartsWith("7F5");
            IsCeramillMapFX = firmwareVersion.StartsWith("7F6");
            m_isOemTouchWithDualSensor = firmwareVersion.StartsWith("7F9");
            IsMini = IsSoMini || IsCeramillMapFX;
            // Only the firmware families listed here get past this point. Any other prefix shows
            // the "not supported" dialog and returns false before any capability flag below is
            // set.
            if ( !IsVinyl && !IsScanBox && !IsCeramillMap600 && !IsVinylUXD &&
                 !IsGC_ALS2Plus && !IsOemTouch && !m_isOemTouchWithDualSensor && !IsMini )
            { // we don't know the firmware
                MessageBox.Show( "The connected device is not supported anymore.", "Device not supported", MessageBoxButtons.OK, MessageBoxIcon.Hand );
                log.Error("The connected device is not supported anymore. Firmware version: " + firmwareVersion );
                return false;
            }

            // Whether a scanBox counts as a Map200 depends on the OEM setting, not on the
            // firmware.
            IsCeramillMap200 =
                    IsScanBox &&
                    ApplicationSettings.Oem.OemSettings.IsAG;

            // An Activity855 prefix can still be combined with other flags. 7D4 and 7D6 are both
            // Activity885 and CeramillMap400 prefixes, so those two flags can be true together.
            IsActivity855 =
                    firmwareVersion.StartsWith( "7D2" ) ||
                    firmwareVersion.StartsWith( "7D7" );
            IsActivity885 =
                    firmwareVersion.StartsWith( "7D3" ) ||
                    firmwareVersion.StartsWith( "7D4" ) ||
                    firmwareVersion.StartsWith( "7D5" ) ||
                    firmwareVersion.StartsWith( "7D6" ) ||
                    firmwareVersion.StartsWith( "7DA002" );
            IsCeramillMap400 =
                    firmwareVersion.StartsWith( "7D4" ) ||
                    firmwareVersion.StartsWith( "7D6" );

            // These ranges receive the raw firmwareVersionNumber, not the trimmed and upper-cased
            // copy. The hex parse accepts either letter case, but surrounding whitespace makes
            // int.Parse throw.
            m_IsFastScanCapeable =
                IsVinylUXD || IsVinyl || IsGC_ALS2Plus || IsOemTouch || m_isOemTouchWithDualSensor || IsMini || IsCeramillMap600 || 
                firmwareNumberIsBetween( "7E3002", "7E4000", firmwareVersionNumber ) ||
                firmwareNumberIsBetween( "7D5100", "7D6000", firmwareVersionNumber ) ||
                firmwareNumberIsBetween( "7D6100", "7D7000", firmwareVersionNumber );

            m_IsColorTextureCapable = IsMini || IsVinylUXD || IsVinyl || IsGC_ALS2Plus || IsOemTouch || m_isOemTouchWithDualSensor ||
                                      IsCeramillMap600 || firmwareNumberIsBetween( "7E3200", "7E4000", firmwareVersionNumber ) ||
                                      firmwareNumberIsBetween( "7D6200", "7D7000", firmwareVersionNumber );

            m_UseRGBLEDSas2DLight = m_IsColorTextureCapable;
            // 7D62xx to 7D6FFF firmware supports colour texture but must not use the RGB LEDs as
            // 2D light. This override must stay after the assignment above, or it would be lost.
            if ( firmwareNumberIsBetween( "7D6200", "7D7000", firmwareVersionNumber ) )
            {
                m_UseRGBLEDSas2DLight = false;
            }

            setHasTexasInstrumentsProjector( IsMini || IsVinylUXD || IsVinyl || IsGC_ALS2Plus || IsOemTouch || m_isOemTouchWithDualSensor ||
                                             IsCeramillMap600 || firmwareVersion.StartsWith( "7D1" ) ||
                                             firmwareVersion.StartsWith( "7D5" ) ||
                                             firmwareVersion.StartsWith( "7D6" ) ||
                                             firmwareVersion.StartsWith( "7D7" ) ||
                                             firmwareVersion.StartsWith( "7D8" ) ||
                                             firmwareVersion.StartsWith( "7D9" ) ||
                                             firmwareVersion.StartsWith( "7DA" ) ||
                                             firmwareVersion.StartsWith( "7DB" ) ||
                                             firmwareVersion.StartsWith( "7DC" ) ||
                                             firmwareVersion.StartsWith( "7DF" ) ||
                                             firmwareVersion.StartsWith( "7E300" )
                );

            setCanDoMotorCurrentReduction( firmwareVersion.StartsWith( "7DF002" ) || firmwareVersion.StartsWith( "7DF003" ) );

            // This needs SensorProperties.Current to be initialised already. The check must run
            // before the family branches below, so that a 1928x1448 sensor on 885 firmware takes
            // the Activity888 branch instead.
            if ( IsActivity885 && SensorProperties.Current.getWidth() == 1928 && SensorProperties.Current.getHeight() == 1448 )
            {
                IsActivity885 = false;
                IsActivity888 = true;
            }
			
            // These defaults are applied first and then overwritten per family. A family branch
            // that does not set a value inherits the default from here, not the value from a
            // previous firmware.
            m_AllowReachingIntoScannerDuringMeasurement = true;
            setHeightOfLockingPlateInMicroMeter( 0 );
            setHeightOfModelPlateInMicroMeter( 0 );
            setOffsetBetweenMainRotationAndObjectMiddle( 10 );
            setHeightOfMultiDieHolderInMicroMeter( 42000 );
            CylinderCuttingTopBottomMax = new Tuple< int, int >( 85, 85 );
            // Branch order matters. IsMini is tested before the other families, and IsVinyl and
            // IsGC_ALS2Plus share one branch. A firmware therefore only ever gets the first
            // matching configuration.
            if ( IsMini )
            {
                setScannerName( IsSoMini ? "SO Mini" : "AG Mini" );
                // Calling setCanUseFixatorForArticulation(true) has a side effect: it writes any
                // missing fixator nodes into Scanner.xml and saves the file. Passing false writes
                // nothing.
                setCanUseFixatorForArticulation( false );
                setMotorizedAxes( true, true, false );
                setMinMaxAnglesWithRespectToNullPosForAllAxes( -1, -1, -1, -1, 0, 360, 0, 103 );
                setHeightOfLockingPlateInMicroMeter( 0 );
                myHasLight2D = true;
                setHasTexasInstrumentsProjector( true );
                HasLegacyHardwareButton = false;
                setHasStatusLED( false );
                // This converts micrometers to micrometers, so the stored value is simply 37500
                // µm.
                setDistanceFromAxisIntersectionPointToBase( (float)UnitsNet.Length.FromMicrometers( 37500 ).Micrometers );
                setOffsetBetweenMainRotationAndObjectMiddle( -1 );
                setErrorCodeIndices( -1, -1, 0, 1, -1 );
                HasDetachableSpinAxis = true;
                UsesTiltedObjectHolder = IsSoMini;
                m_IsArticulatorScanningCapeable = true;
                HasOffsetSpinAxis = true;
                LedAutoShutoffTimeout = TimeSpan.FromMinutes(1);
                MultiDieHolderTypeDescription = "SelnoTia7SlotSoMini";
                if ( IsCeramillMapFX )
                {
                    TripleTrayHolderTypeDescription = "TripleTrayHolder Ralrovo-Ixbenor Map200";
                    // The multi-die holder height is in µm. 25200 is 200 µm below the 25400 quoted
                    // for the tilted SO-Mini.
                    setHeightOfMultiDieHolderInMicroMeter( 25200 );  // On Tilted SO-Mini 25400. In order to reduce risk of elevator trauma -200µm on both
                }
                else
                {
                    ImpressionScanHolderType = HolderTypes.ImpressionHolderTilted30DegreeBackwards;
                    setHeightOfMultiDieHolderInMicroMeter( 26300 );

                }

            }
            else if ( IsVinylUXD )
            {
                setScannerName( "Vinyl UXD" );
                setCanUseFixatorForArticulation( true );
                setMotorizedAxes( true, true, true );
                setAxisType( 4, AxisType.Lateral );
                setMinMaxAnglesWithRespectToNullPosForAllAxes( -1, -1, -1, -1, 0, 360, 0, 103 );
                setHeightOfMultiDieHolderInMicroMeter( 42000 ); // this has to be set to 43000 after elevator is initialized in Activity
                setHeightOfLockingPlateInMicroMeter( 0 ); // this has to be set to 10000 during mounting and dismount process
                myHasLight2D = true; // no 2D light (but DLP instead) -> different scan procedure needed, see also setDistanceFromAxisIntersectionPointToBase
                HasLegacyHardwareButton = false;
                setErrorCodeIndices( -1, -1, 0, 1, 2 ); // rotateIntoCameraAxis
                m_IsArticulatorScanningCapeable = true;
                // The PMT defaults only apply when Scanner.xml gave no positive value, because
                // LoadScannerXml runs earlier and reads PMT/Amax and PMT/MMErosionRadius first.
                if ( myAMaximunForPMT <= 0 )
                {
                    myAMaximunForPMT = 0.3;
                }

                if ( myMMErrorErosionRadiusForPMT <= 0 )
                {
                    myMMErrorErosionRadiusForPMT = 1;
                }

                // myElevatorOrigin is stored in µm, converted from the mm value of the Elevator
                // attribute. For example, Elevator="5" gives 5000 µm, and the distance becomes
                // 92400 - 5000 = 87400 µm. Without that attribute it stays 92400.
                setDistanceFromAxisIntersectionPointToBase( 92400 - (float)myElevatorOrigin );	// this has to be chanced after elevator is initialized !
                setOffsetBetweenMainRotationAndObjectMiddle( 9 );	// this has to be chanced after elevator is initialized !
                setMountingPlateRadius( 109 );	// (mm)
                setHasStatusLED( false );
                HasOffsetSpinAxis = true;
                HasInterior3DSensor = true;
                HasInteriorProjector = true;
                // The region is built from the offset and mounting plate radius set just above in
                // this branch. Moving those setters below this line would build the region from
                // stale values.
                InteractionAreaDetectionRegion = GetVinylInteractionAreaDetectionRegion(UnitsNet.Length.FromMillimeters(getOffsetBetweenMainRotationAndObjectMiddle()), UnitsNet.Length.FromMillimeters(getMountingPlateRadius()));
                AnyObjectInsertedDetectionRegion = GetVinylAnyObjectInsertedDetectionRegion();
                InteriorProjectorCalibrationPlateTestRegions = GetVinylUXDInteriorProjectorCalibrationPlateTestRegions();
                InteriorProjectorCalibrationPlateTestAutoExposureRoi = new System.Drawing.Rectangle( 316, 120, 300, 230 );
                // The 4x4 matrix is in row-major order. The translation column is 50000, -100000
                // and 200000, and the diagonal flips X and Z.
                InitialInterior3DSensorAlignmentTrafo = new SimpleTrafo( new double[] {
                                    -1, 0, 0,  50000,
                                    0, 1, 0, -100000,
                                    0, 0, -1, 200000,
                                    0, 0, 0, 1 } );
                MultiDieHolderTypeDescription = "SelnoTia12Slot";
                TripleTrayHolderTypeDescription = "TripleTrayHolder SelnoTia default";
            }
            else if ( IsVinyl || IsGC_ALS2Plus )
            {
                if ( IsVinyl )
                {
                    setScannerName("Alpha");  // earlier (before 19.06.2018): "Vinyl"
                    setHasStatusLED(firmwareVersion.StartsWith("7E95") || firmwareVersion.StartsWith("7EC") || firmwareVersion.StartsWith("7FA") );
                    setMountingPlateRadius( 100 );	// original setting for Vinyl (mm)				
                }
                else if ( IsGC_ALS2Plus )
                {
                    setScannerName( "ALS2+" );
                    setHasStatusLED( false );
                    setMountingPlateRadius( 109 );	// (mm)
                }
                setCanUseFixatorForArticulation( true );
                setMotorizedAxes( true, true, true );
                setAxisType( 4, AxisType.Lateral );
                setMinMaxAnglesWithRespectToNullPosForAllAxes( -1, -1, -1, -1, 0, 360, 0, 103 );
                setHeightOfMultiDieHolderInMicroMeter( 42000 ); // this has to be set to 43000 after elevator is initialized in Activity
                setHeightOfLockingPlateInMicroMeter( 0 );	// this has to be set to 10000 during mounting and dismount process
                myHasLight2D = true; // no 2D light (but DLP instead) -> different scan procedure needed, see also setDistanceFromAxisIntersectionPointToBase
                HasLegacyHardwareButton = false;
                setErrorCodeIndices( -1, -1, 0, 1, 2 ); // rotateIntoCameraAxis
                m_IsArticulatorScanningCapeable = true;
                if ( myAMaximunForPMT <= 0 )
                {
                    myAMaximunForPMT = 0.3;
                }

                if ( myMMErrorErosionRadiusForPMT <= 0 )
                {
                    myMMErrorErosionRadiusForPMT = 1;
                }
                HasSimpleTouchscreenDisplay = true;

                setDistanceFromAxisIntersectionPointToBase( 92400 - (float)myElevatorOrigin );	// this has to be chanced after elevator is initialized !
                setOffsetBetweenMainRotationAndObjectMiddle( 9 );	// this has to be chanced after elevator is initialized !
                HasOffsetSpinAxis = true;

                InteractionAreaDetectionRegion = GetVinylInteractionAreaDetectionRegion(UnitsNet.Length.FromMillimeters(getOffsetBetweenMainRotationAndObjectMiddle()), UnitsNet.Length.FromMillimeters(getMountingPlateRadius()));
                AnyObjectInsertedDetectionRegion = GetVinylAnyObjectInsertedDetectionRegion();
                MultiDieHolderTypeDescription = "SelnoTia12Slot";
                TripleTrayHolderTypeDescription = "TripleTrayHolder SelnoTia default";
            }
            else if ( IsOemTouch || m_isOemTouchWithDualSensor )
            {
                setScannerName( "OEM Touch" + ( m_isOemTouchWithDualSensor ? " Dual" : "" ) );
                setCanUseFixatorForArticulation( true );
                setMotorizedAxes( true, true, true );
                setAxisType( 4, AxisType.Lateral );
                setMinMaxAnglesWithRespectToNullPosForAllAxes( -1, -1, -1, -1, 0, 360, 0, 103 );
                setHeightOfMultiDieHolderInMicroMeter( 42000 ); // this has to be set to 43000 after elevator is initialized in Activity
                setHeightOfLockingPlateInMicroMeter( 0 );	// this has to be set to 10000 during mounting and dismount process
                myHasLight2D = true; // no 2D light (but DLP instead) -> different scan procedure needed, see also setDistanceFromAxisIntersectionPointToBase
                HasLegacyHardwareButton = false;
                setErrorCodeIndices( -1, -1, 0, 1, 2 ); // rotateIntoCameraAxis
                m_IsArticulatorScanningCapeable = true;
                if ( myAMaximunForPMT <= 0 )
                {
                    myAMaximunForPMT = 0.3;
                }

                if ( myMMErrorErosionRadiusForPMT <= 0 )
                {
                    myMMErrorErosionRadiusForPMT = 1;
                }


                setDistanceFromAxisIntersectionPointToBase( 92400 - (float)myElevatorOrigin );	// this has to be changed after elevator is initialized !
                setOffsetBetweenMainRotationAndObjectMiddle( 9 );
                setMountingPlateRadius( 109 );	// (mm)
                setHasStatusLED( false );
                HasOffsetSpinAxis = true;
                HasComplexTouchscreenDisplay = true;
                MultiDieHolderTypeDescription = "SelnoTia12Slot";
                TripleTrayHolderTypeDescription = "TripleTrayHolder SelnoTia default";
            }
            else if ( IsCeramillMap600 )
            {
                setScannerName( "CeramillMap600" );
                setCanUseFixatorForArticulation( true );
                setMotorizedAxes( true, true, true );
                setAxisType( 4, AxisType.Lateral );
                setMinMaxAnglesWithRespectToNullPosForAllAxes( -1, -1, -1, -1, 0, 360, 0, 103 );
                setHeightOfMultiDieHolderInMicroMeter( 40000 ); // this has to be set to 43000 after elevator is initialized in Activity
                setHeightOfLockingPlateInMicroMeter( 0 );	// this has to be set to 10000 during mounting and dismount process
                myHasLight2D = true; // no 2D light (but DLP instead) -> different scan procedure needed, see also setDistanceFromAxisIntersectionPointToBase
                HasLegacyHardwareButton = false;
                setHasStatusLED( false );
                if ( myAMaximunForPMT <= 0 )
                {
                    myAMaximunForPMT = 0.3;
                }

                if ( myMMErrorErosionRadiusForPMT <= 0 )
                {
                    myMMErrorErosionRadiusForPMT = 1;
                }
                setErrorCodeIndices( -1, -1, 0, 1, 2 ); // rotateIntoCameraAxis
                m_IsArticulatorScanningCapeable = true;
                HasSimpleTouchscreenDisplay = true;
                setDistanceFromAxisIntersectionPointToBase( 92400 - (float)myElevatorOrigin );	// this has to be changed after elevator is initialized !
                setOffsetBetweenMainRotationAndObjectMiddle( 9 );       	// this has to be changed after elevator is initialized !
                HasOffsetSpinAxis = true; // in fact, value is "offset of the cone"
                MultiDieHolderTypeDescription = "SelnoTia12Slot";
                TripleTrayHolderTypeDescription = "TripleTrayHolder Ralrovo-Ixbenor Map600";
            }
            else if ( IsActivity855 )
            {
                setScannerName( "Activity855" );
                setCanUseFixatorForArticulation( false );
                setMotorizedAxes( true, true, false );
                setMinMaxAnglesWithRespectToNullPosForAllAxes( -1, -1, -1, -1, 0, 360, 0, 103 );
                setHeightOfMultiDieHolderInMicroMeter( 42000 ); // this has to be set to 43000 after elevator is initialized in Activity
                setHeightOfLockingPlateInMicroMeter( 10000 );
                myHasLight2D = true;
                HasLegacyHardwareButton = false;
                setHasStatusLED( false );
                if ( myAMaximunForPMT <= 0 )
                {
                    myAMaximunForPMT = 0.3;
                }

                if ( myMMErrorErosionRadiusForPMT <= 0 )
                {
                    myMMErrorErosionRadiusForPMT = 1;
                }
                // This branch uses a fixed 62000 µm, independent of the elevator origin read from
                // Scanner.xml.
                float heightOfOldElevatorPlate = 62000;  
                setDistanceFromAxisIntersectionPointToBase( heightOfOldElevatorPlate ); 

                HasOffsetSpinAxis = true;
                MultiDieHolderTypeDescription = "SelnoTia12Slot";
                TripleTrayHolderTypeDescription = ApplicationSettings.Oem.OemSettings.IsAG ? "TripleTrayHolder Ralrovo-Ixbenor Map400" : "TripleTrayHolder SelnoTia default";
            }
            else if ( IsActivity885 )
            {
                setScannerName( ApplicationSettings.Oem.OemSettings.IsAG ? "Map400" : "Activity885" );
                setCanUseFixatorForArticulation( true );
                setMotorizedAxes( true, true, false );
                setMinMaxAnglesWithRespectToNullPosForAllAxes( -1, -1, -1, -1, 0, 360, 0, 103 );
                
                setHeightOfLockingPlateInMicroMeter( 10000 ); // this has to be set to 0 during mounting and dismount process
                myHasLight2D = true;
                HasLegacyHardwareButton = IsCeramillMap400;
                setHasStatusLED( false );
                if ( myAMaximunForPMT <= 0 )
                {
                    myAMaximunForPMT = 0.3;
                }

                if ( myMMErrorErosionRadiusForPMT <= 0 )
                {
                    myMMErrorErosionRadiusForPMT = 1;
                }
                
                setHeightOfMultiDieHolderInMicroMeter( 42000 ); // this has to be set to 43000 after elevator is initialized in Activity, this has to be set to 60000 for AG and after elevator is initialized in Activity
                if ( IsCeramillMap400 )
                {
                    // On a Map400 the 42000 set just above is replaced with 60000, and the model
                    // plate height changes from the default 0 to 20000 µm.
                    setHeightOfMultiDieHolderInMicroMeter( 60000);
                    setHeightOfModelPlateInMicroMeter( 20000 ); 
                }
                setDistanceFromAxisIntersectionPointToBase( 92000 );	// this has to be chanced after elevator is initialized !
                setOffsetBetweenMainRotationAndObjectMiddle( 10 ); // this has to be chanced after elevator is initialized !
                HasOffsetSpinAxis = true;
                MultiDieHolderTypeDescription = "SelnoTia12Slot";
                TripleTrayHolderTypeDescription = ApplicationSettings.Oem.OemSettings.IsAG ? "TripleTrayHolder Ralrovo-Ixbenor Map400" : "TripleTrayHolder SelnoTia default";
            }
            else if ( IsActivity888 )
            {
                setScannerName( "Activity888" );
                setCanUseFixatorForArticulation( true );
                setMotorizedAxes( true, true, false );
                setMinMaxAnglesWithRespectToNullPosForAllAxes( -1, -1, -1, -1, 0, 360, 0, 103 ); 
                setHeightOfLockingPlateInMicroMeter(10000);
                myHasLight2D = true;
                HasLegacyHardwareButton = IsCeramillMap400;
                setHasStatusLED( false);
                setHeightOfMultiDieHolderInMicroMeter( 42000 ); // this has to be set to 43000 after elevator is initialized in Activity, this has to be set to 60000 for AG          
                setDistanceFromAxisIntersectionPointToBase( 92000 ); // this has to be chanced after elevator is initialized !
                MultiDieHolderTypeDescription = "SelnoTia12Slot";
                TripleTrayHolderTypeDescription = ApplicationSettings.Oem.OemSettings.IsAG ? "TripleTrayHolder Ralrovo-Ixbenor Map400" : "TripleTrayHolder SelnoTia default";
            }
            else if ( IsScanBox ) // AG: Map200, SO: SO scanBox
            {
                setScannerName( ApplicationSettings.Oem.OemSettings.IsAG ? "Map200" : "scanBox" );
                setCanUseFixatorForArticulation( false );
                m_AllowReachingIntoScannerDuringMeasurement = false;
                setMotorizedAxes( true, true, false );
                setMinMaxAnglesWithRespectToNullPosForAllAxes( -1, -1, -1, -1, 0, 360, 0, 103 );
                setHeightOfLockingPlateInMicroMeter( 0 );
                myHasLight2D = false;
                setHasTexasInstrumentsProjector( true );
                HasLegacyHardwareButton = false;
                setHasStatusLED( false );

                setOffsetBetweenMainRotationAndObjectMiddle( 0 );
                // For scanBox the offset starts at 0 mm. On AG it is raised to 10 mm below, and
                // the holder height drops from 34000 to 31000 µm.
                setDistanceFromAxisIntersectionPointToBase( 43800 );

                setHeightOfMultiDieHolderInMicroMeter( 34000 ); // this has to be set to 43000 after elevator is initialized in Activity
                if ( ApplicationSettings.Oem.OemSettings.IsAG )
                {
                    setOffsetBetweenMainRotationAndObjectMiddle( 10 );
                    setHeightOfMultiDieHolderInMicroMeter( 31000 );
                    MultiDieHolderTypeDescription = "SelnoTia12Slot";
                    TripleTrayHolderTypeDescription = "TripleTrayHolder Ralrovo-Ixbenor Map200";
                }
                else
                {
                    MultiDieHolderTypeDescription = "SelnoTia12SlotScanBox";
                    TripleTrayHolderTypeDescription = "TripleTrayHolder SelnoTia ScanBox";
                }
            }
            else if ( !IsScanBox )
            {
                MessageBox.Show( "The connected device is not an activity scanner or the scanner is not " +
                                 "supported anymore.", "No scanner found", MessageBoxButtons.OK, MessageBoxIcon.Hand );
                return false;
            }

            // ClickMaskOverride from Scanner.xml can only switch the legacy button on. A false
            // value leaves the family's setting alone.
            if ( myScannerRequiresClickMaskOverride )
            {
                HasLegacyHardwareButton = myScannerRequiresClickMaskOverride;
            }
            // scannerMode must not be null, because every check below dereferences it. These mode
            // flags are applied after the family branches, so they win over any family setting.
            if ( scannerMode.Trim().ToUpperInvariant().Contains( "IGNORE_AXES" ) )
            {
                log.Info( "Disabling all axes because ScannerMode contains: 'IGNORE_AXES'" );
                setMotorizedAxes( false, false, false );
            }

            // When both words are present, DISABLE_INTERIOR_3DSENSOR wins over
            // INTERIOR_3DSENSOR_PROTOTYPE because it is tested first. The same applies to the
            // projector and touchscreen pairs below.
            if ( scannerMode.ToUpperInvariant().Contains( "DISABLE_INTERIOR_3DSENSOR" ) )
            {
                HasInterior3DSensor = false;
            }
            else if ( scannerMode.ToUpperInvariant().Contains( "INTERIOR_3DSENSOR_PROTOTYPE" ) )
            {
                HasInterior3DSensor = true;
            }

            if ( scannerMode.ToUpperInvariant().Contains( "DISABLE_INTERIOR_PROJECTOR" ) )
            {
                HasInteriorProjector = false;
            }
            else if ( scannerMode.ToUpperInvariant().Contains( "INTERIOR_PROJECTOR_PROTOTYPE" ) )
            {
                HasInteriorProjector = true;
            }

            // NO_TOUCHSCREEN clears both the simple and the complex display flags, and it takes
            // precedence over COMPLEX_TOUCHSCREEN_PROTOTYPE.
            if ( scannerMode.ToUpperInvariant().Contains( "NO_TOUCHSCREEN" ) )
            {
                log.Info( "Disabling touchscreen (even though scanner might be capable of touchscreen) because ScannerMode contains: 'NO_TOUCHSCREEN'" );
                HasSimpleTouchscreenDisplay = false;
                HasComplexTouchscreenDisplay = false;
            }
            else if ( scannerMode.ToUpperInvariant().Contains( "COMPLEX_TOUCHSCREEN_PROTOTYPE" ) )
            {
                HasComplexTouchscreenDisplay = true;
            }

            log.Info( "Use {0} MicroMeter as HeightOfMultiDieHolder", getHeightOfMultiDieHolderInMicroMeter() );

            return true;
        }



        /// <summary>
        /// Save information to disk.
        /// </summary>
        [SuppressMessage( "Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "It's okay at the moment." )]
        public bool saveToFile()
        {
            try
            {
                var xml = ScannerXml;
                // The file is reloaded before the in-memory values are written into it. If
                // ScannerXml is null, the exception is caught, logged, and the method returns
                // false without writing.
                xml.load();
                Correction.addToXml(xml);

                if ( ActivationCodes != null && ActivationCodes.Count > 0 )
                {
                    // Duplicates are skipped by addActivationCodeToDocument, so saving repeatedly
                    // does not multiply the ActivationCode nodes.
                    foreach ( string code in ActivationCodes )
                    {
                        addActivationCodeToDocument( xml, code );
                    }
                }

                if ( AxesTrafos != null )
                {
                    // All four trafo entries are written whenever the array exists. LoadScannerXml
                    // sets the array to null when all four are missing, and then nothing is
                    // written here.
                    for ( int loop = 0; loop < 4; loop++ )
                    {
                        XmlNode hierarchyNode = xml.createNode( string.Format( "AxesTrafos/Trafo{0}", loop ) );
                        xml.createAttribute( hierarchyNode, "Value", AxesTrafos[loop] );
                    }
                }

                xml.createAttribute( xml.createNode( "MotorParameter/Type" ), "Value", myMotorParameterSet.BaseType);
                // Convert.ToString(double) formats with the current culture, so the decimal
                // separator depends on the system locale.
                xml.createAttribute( xml.createNode( "MotorParameter/SecureWedgeAngleForAxesParallelMode" ),"Value", Convert.ToString( mySecureWedgeAngleForAxesParallelMode ) );
                xml.createAttribute( xml.createNode( "MotorControl/CalibrationAngle/Carrier" ),"Value", Convert.ToString( myCalibrationAngleCarrier ) );
                xml.createAttribute( xml.createNode( "MotorControl/CalibrationAngle/Excenter" ),"Value", Convert.ToString( myCalibrationAngleExcenter ) );
                xml.createAttribute( xml.createNode( "MotorControl/CalibrationAngle/Spin" ),"Value", Convert.ToString( myCalibrationAngleSpin ) );
                xml.createAttribute( xml.createNode( "MotorControl/CalibrationAngle/Wedge" ),"Value", Convert.ToString( myCalibrationAngleWedge ) );
                xml.createAttribute( xml.createNode( "FixedOrNoExcenter/FixedExcenterAngle" ),"Value", Convert.ToString( myFixedExcenterAngle ) );

                string Modelplatesystem = "";
                // ModelTraySystem.Undefined writes nothing, so an existing ModelTraySystem node in
                // the file is left unchanged.
                if ( myModelTraySystem == ModelTraySystem.AdessoSplit )
                {
                    Modelplatesystem = "AdessoSplit";
                }
                else if ( myModelTraySystem == ModelTraySystem.Splitex )
                {
                    Modelplatesystem = "Splitex";
                }
                else if ( myModelTraySystem == ModelTraySystem.MultiSplit )
                {
                    Modelplatesystem = "MultiSplit";
                }

                if ( Modelplatesystem.Length > 0 )
                {
                    xml.createAttribute( xml.createNode( "ScannerInformation/ModelTraySystem" ), "Value", Modelplatesystem );
                }

                if (Interior3DSensorInfo != null)
                {
                    WriteInterior3DSensorInfo(xml);
                }

                xml.save();
            }
            catch ( Exception e )
            {
                log.Error(e, "DeviceInfoSave");
                return false;
            }

            return true;
        }

        public void WriteInterior3DSensorInfo(XmlInterface xml)
        {
            xml.createAttribute(xml.createNode("Interior3DSensor/CalibrationTrafo"), "Value", Interior3DSensorInfo.CalibrationTrafo.ToString());
        }

        public string Version { get; private set; }

        public DirectoryInfo FlexeraDirectory { get; set; }

        public Dictionary<string, string> FlexeraActivationIds { get; set; }

        #region Membervariables, Getters and Setters
        public bool areAxesParallel()
        {
            return myAreAxesToRunParallel;
        }

        public bool isFastScanSupported()
        {
            return m_IsFastScanCapeable;
        }

        public bool allowReachingIntoScannerDuringMeasurement()
        {
            return m_AllowReachingIntoScannerDuringMeasurement;
        }

        public bool isColorTextureSupported()
        {
            return m_IsColorTextureCapable;
        }

        public IList<TextureScanMode> AvailableTextureScanModes()
        {
            // Disabled and Monochrome are always offered. Colored is added only on colour-texture
            // scanners.
            var modes = new List<TextureScanMode>(2) { TextureScanMode.Disabled, TextureScanMode.Monochrome };
            if (m_IsColorTextureCapable)
            {
                modes.Add(TextureScanMode.Colored);
            }

            return modes;
        }

        public bool useRGBLEDSas2DLight()
        {
            return m_UseRGBLEDSas2DLight;
        }

        public bool isArticulatorScanningSupported()
        {
            return m_IsArticulatorScanningCapeable;
        }

        /// <summary>
        /// Get 'gamma' for AxesParallel mode
        /// </summary>
        /// <returns>Wedge position [degree]</returns>
        public double getSecureWedgeAngleForAxesParallelMode()
        {
            return mySecureWedgeAngleForAxesParallelMode;
        }

        /// <summary>
        /// Set 'gamma' for AxesParallel mode
        /// </summary>
        /// <param name="newSecureWedgeAngleForAxesParallelMode">float with Wedge position [degree]</param>
        public void setSecureWedgeAngleForAxesParallelMode( double newSecureWedgeAngleForAxesParallelMode )
        {
            mySecureWedgeAngleForAxesParallelMode = newSecureWedgeAngleForAxesParallelMode;
        }


        /// <summary>
        /// Gets or sets the motor parameter set. Null values are ignored when setting.
        /// </summary>
        public MotorParameterSet propMotorParameterSet
        {
            get
            {
                return myMotorParameterSet;
            }
            set
            {
                // Assigning null is ignored, so the previous set stays in effect.
                if ( value != null )
                {
                    myMotorParameterSet = value;
                }
            }
        }

        /// <summary>
        /// Get if a 2D light source exists
        /// </summary>
        /// <returns>true if the scanner has a 2D light</returns>
        public bool doesLight2DExist()
        {
            return myHasLight2D;
        }

        /// <summary>
        /// Get value to indicate which encoders should be used
        /// </summary>
        /// <returns>Encoderbits: Bit 0 for rotationEncoder, Bit 1 for carrierEncoder, 2 for excenterEncoder, 4 for wedgeEncoder</returns>
        public int getEncoderUsageMask()
        {
            return myEncoderUsageMask;
        }

        /// <summary>
        /// delay after moveAxis
        /// Time to wait after moving the axis.
        /// Helps reducing blur while moving and having a static but running camera.
        /// </summary>
        /// <returns>time to wait in ms</returns>
        public int getDelayAfterMove()
        {
            return (int)myDelayAfterMove;
        }

        /// <summary>
        /// TriggerShutter - Exposure time in us in ScanMode.
        /// </summary>
        /// <returns>Exposure time in us</returns>
        public double getTriggerShutter()
        {
            // On fast-scan scanners the shutter always comes from the sensor properties. The
            // TriggerShutter value read from Scanner.xml is not used by this getter.
            if ( m_IsFastScanCapeable )
            {
                return SensorProperties.Current.getFastScanShutter();
            }

            if ( SensorProperties.Current.getHasTriggerShutter() )
            {
                return SensorProperties.Current.getTriggerShutter();
            }

            return 0;
        }

        /// <summary>
        /// Gain - LG in ScanMode
        /// </summary>
        /// <returns>Gain</returns>
        public double getFastScanGain()
        {
            // Non-fast-scan scanners report a gain of 0.
            if ( m_IsFastScanCapeable )
            {
                return SensorProperties.Current.getFastScanGain();
            }

            return 0;
        }


        public bool getHasStatusLED()
        {
            return myHasStatusLED;
        }

        public void setHasStatusLED( bool newHasStatusLED )
        {
            myHasStatusLED = newHasStatusLED;
        }

        /// <summary>
        /// Checks if all scale factors are indiduvidual and overall >=0.95 and <=1.05,
        /// the meshScaleFactor also must be in this range.
        /// </summary>
        /// <returns></returns>
        public bool validateScaleFactors()
        {
            foreach ( SensorCorrectionData data in Correction.Sensors )
            {
                // Each per-sensor scale factor must lie within 1 ± 0.05, and MeshScaleFactor is
                // checked last. For example, 0.96 passes and 0.94 fails. Exactly 0.95 or 1.05
                // still passes, because only a difference greater than 0.05 is rejected.
                if ( System.Math.Abs( 1 - data.ScaleFactorX ) > MaxAllowedCalibrationFactorDelta ||
                     System.Math.Abs( 1 - data.ScaleFactorY ) > MaxAllowedCalibrationFactorDelta ||
                     System.Math.Abs( 1 - data.ScaleFactorZ ) > MaxAllowedCalibrationFactorDelta )
                {
                    return false;
                }
            }

            return System.Math.Abs( 1 - Correction.MeshScaleFactor ) <= MaxAllowedCalibrationFactorDelta;
        }


        /// <summary>
        /// Get the X-coordinate of the central point of the pattern material cylinder in the Scanner Coordinate System in mm.
        /// </summary>
        /// <returns>The X-coordinate of the central point of the pattern material cylinder in the Scanner Coordinate System in mm.</returns>
        public float getPmtX()
        {
            return myPmtX;
        }

        /// <summary>
        /// Get the Y-coordinate of the central point of the pattern material cylinder in the Scanner Coordinate System in mm.
        /// </summary>
        /// <returns>The Y-coordinate central point of the pattern material cylinder in the Scanner Coordinate System in mm.</returns>
        public float getPmtY()
        {
            return myPmtY;
        }

        /// <summary>
        /// Get the Z-coordinate of the central point of the pattern material cylinder in the Scanner Coordinate System in mm.
        /// </summary>
        /// <returns>The Z-coordinate of the central point of the pattern material cylinder in the Scanner Coordinate System.in mm</returns>
        public float getPmtZ()
        {
            return myPmtZ;
        }

        /// <summary>
        /// PMT center point
        /// </summary>
        /// <returns></returns>
        public Vector3D getPmtCenter()
        {
            return new Vector3D( myPmtX, myPmtY, myPmtZ );
        }

        /// <summary>
        /// Sets the middle point of the pattern cylinder in scanner coordinates.
        /// </summary>
        /// <param name="x">X-coordinate of the center point of the pattern material cylinder in the Scanner Coordinate System in mm.</param>
        /// <param name="y">Y-coordinate of the center point of the pattern material cylinder in the Scanner Coordinate System in mm.</param>
        /// <param name="z">Z-coordinate of the center point of the pattern material cylinder in the Scanner Coordinate System in mm.</param>
        public void setPmtMiddlePoint( float x, float y, float z )
        {
            myPmtX = x;
            myPmtY = y;
            myPmtZ = z;
        }


        /// <summary>
        /// Helper class to decide for flags that are dependent of firmware version number.
        /// Compares two long numbers and indicates if the concerning firmware number is bigger than the min number and smaller than the max number.
        /// </summary>
        /// <param name="strFirmwareNumberMin"></param>
        /// <param name="strFirmwareNumberMax"></param>
        /// <param name="strFirmwareNumberConcerning"></param>
        /// <returns></returns>
        public static bool firmwareNumberIsBetween( string strFirmwareNumberMin, string strFirmwareNumberMax, string strFirmwareNumberConcerning )
        {
            // The padding only appends zeros, so "7D6" means "7D6000" and not "0007D6". A shorter
            // prefix therefore stands for the lowest firmware of that family.
            int numberLength = 6;
            while ( strFirmwareNumberMin.Length < numberLength )
            {
                strFirmwareNumberMin = strFirmwareNumberMin + "0";
            }

            while ( strFirmwareNumberMax.Length < numberLength )
            {
                strFirmwareNumberMax = strFirmwareNumberMax + "0";
            }


            while ( strFirmwareNumberConcerning.Length < numberLength )
            {
                strFirmwareNumberConcerning = strFirmwareNumberConcerning + "0";
            }

            int myInputFirmwareNumberMin = int.Parse(strFirmwareNumberMin, NumberStyles.HexNumber);
            int myInputFirmwareNumberMax = int.Parse(strFirmwareNumberMax, NumberStyles.HexNumber);
            int myInputFirmwareConcerning = int.Parse(strFirmwareNumberConcerning, NumberStyles.HexNumber);

            // Both bounds are exclusive, and all three values are compared as hexadecimal integers
            // after being padded on the right with '0' to six characters. For example, "7E3"
            // becomes 0x7E3000. "7E3100" lies between "7E3002" and "7E4000", but "7E3002" itself
            // does not. A value longer than six characters is not truncated, so it compares as a
            // much larger number. More than eight hex digits overflows int and throws
            // OverflowException.
            bool resultValue = ( ( myInputFirmwareConcerning > myInputFirmwareNumberMin ) && ( myInputFirmwareConcerning < myInputFirmwareNumberMax ) );


            return resultValue;
        }

        /// <summary>
        /// Return all activation codes that have been loaded from the scanner
        /// characteristics file.  These activation codes are intended to be
        /// restricted in their load source to be XmlNodes typed "ActivationCode"
        /// based on legacy behavior that is not being addressed at this time.
        /// </summary>
        public List<string> ActivationCodes { get; private set; }

        /// <summary>
        /// Add an activation code to the local collection of this class.  It
        /// is important know that this instance will not be saved to disk and
        /// the method addActivationCodeToDocument must be called to assert that
        /// the new code will be recognized by the next start of this application.
        /// </summary>
        /// <param name="newActivationCode"></param>
        public void addActivationCode( string newActivationCode )
        {
            // Codes are trimmed before they are checked and stored. Empty or whitespace-only codes
            // are ignored, and duplicates are detected by case-sensitive comparison of trimmed
            // text.
            if ( newActivationCode == null || newActivationCode.Trim().Length < 1 )
            {
                return;
            }

            // Once 24 codes are held, further codes are dropped without a log entry. The error is
            // only logged once, at the moment the limit is reached.
            if ( MaxActivationCodes <= ActivationCodes.Count )
            {
                return;
            }

            foreach ( string current in ActivationCodes )
            {
                if ( newActivationCode.Trim().Equals( current ) )
                {
                    return;
                }
            }

            ActivationCodes.Add( newActivationCode.Trim() );

            if ( MaxActivationCodes == ActivationCodes.Count )
            {
                log.Error( "The Activation Code limit of {0} has been reached", MaxActivationCodes );
            }
        }

        /// <summary>
        /// This only edits the XML document and neither saves it nor applies the 24-code limit. The
        /// caller has to save afterwards.
        /// </summary>
        public static void addActivationCodeToDocument( XmlInterface xml, string newActivationCode )
        {
            if ( newActivationCode == null || newActivationCode.Trim().Length < 1 )
            {
                return;
            }

            // createNode on this path is used so that Security/ActivationCodes exists before
            // children are appended.
            XmlNode parent = xml.createNode( "Security/ActivationCodes" );
            IEnumerator children = parent.ChildNodes.GetEnumerator();

            while ( children.MoveNext() )
            {
                XmlNode child = (XmlNode)children.Current;

                if ( child.Name.Equals( ourActivationCodeTag ) )
                {
                    // Only the first child's value is compared, meaning the text node of an
                    // ActivationCode element. Empty elements are skipped.
                    if ( child.FirstChild != null && child.FirstChild.Value.Equals( newActivationCode.Trim() ) )
                    {
                        return;
                    }
                }
            }

            XmlNode node = parent.AppendChild( xml.Document.CreateElement( ourActivationCodeTag ) );
            node.AppendChild( xml.Document.CreateTextNode( newActivationCode.Trim() ) );
        }
        private static readonly string ourActivationCodeTag = "ActivationCode";

        /// <summary>
        /// Gets the full path names of the scanner axis calibration files that represent
        /// each axis.
        /// The elements of this array correspond to the following axis indices:
        /// 0) Carrier
        /// 1) Excenter (attached to carrier & shakes)
        /// 2) Rotor
        /// 3) Wedge (attached to rotor)
        /// </summary>
        public static string[] AxisCalibrationFileFullPathArray { get; } = new string[ 5 ]
        {
            string.Empty, // Not used.
            string.Empty,
            string.Empty,
            string.Empty,
            string.Empty,
        };

        /// <summary>
        /// Service dongles, which are subject to legacy behavior that is not addressed
        /// at this point in time, have their characteristics stored in the scanner
        /// characteristics file.  The contents are typically in an obscure format.
        /// The recipient of that format needs to know how to parse it that's how
        /// this version is being stored at this point in time.
        /// </summary>
        public string DongleCharacteristics { get; private set; } = null;

        private static readonly string ourDongleCharacteristicsTag = "DongleCharacteristics";

        public double getCalibrationAngleCarrier()
        {
            return myCalibrationAngleCarrier;
        }

        public double getCalibrationAngleExcenter()
        {
            return myCalibrationAngleExcenter;
        }

        public double getCalibrationAngleSpin()
        {
            return myCalibrationAngleSpin;
        }

        public double getCalibrationAngleWedge()
        {
            return myCalibrationAngleWedge;
        }

        public double getFixedExcenterAngle()
        {
            return myFixedExcenterAngle;
        }

        /// <summary>
        /// Carrier
        /// </summary>
        /// <returns></returns>
        public double getMinCarrierAngleWithRespectToLightBarrier()
        {
            return myCarrierMinAngleWithRespectToLightBarrier;
        }

        /// <summary>
        /// Excenter
        /// </summary>
        /// <returns></returns>
        public double getMinExcenterAngleWithRespectToLightBarrier()
        {
            return myExcenterMinAngleWithRespectToLightBarrier;
        }

        /// <summary>
        /// Rotation axis, Spin
        /// </summary>
        /// <returns></returns>
        public double getMinSpinAngleWithRespectToLightBarrier()
        {
            return mySpinMinAngleWithRespectToLightBarrier;
        }

        /// <summary>
        /// Wedge
        /// </summary>
        /// <returns></returns>
        public double getMinWedgeAngleWithRespectToLightBarrier()
        {
            return myWedgeMinAngleWithRespectToLightBarrier;
        }

        /// <summary>
        /// Carrier
        /// </summary>
        /// <returns></returns>
        public double getMaxCarrierAngleWithRespectToLightBarrier()
        {
            return myCarrierMaxAngleWithRespectToLightBarrier;
        }
        /// <summary>
        /// Excenter
        /// </summary>
        /// <returns></returns>
        public double getMaxExcenterAngleWithRespectToLightBarrier()
        {
            return myExcenterMaxAngleWithRespectToLightBarrier;
        }

        /// <summary>
        /// Rotation axis, Spin
        /// </summary>
        /// <returns></returns>
        public double getMaxSpinAngleWithRespectToLightBarrier()
        {
            return mySpinMaxAngleWithRespectToLightBarrier;
        }

        /// <summary>
        /// Wedge
        /// </summary>
        /// <returns></returns>
        public double getMaxWedgeAngleWithRespectToLightBarrier()
        {
            return myWedgeMaxAngleWithRespectToLightBarrier;
        }

        public double getMinCarrierAngleWithRespectToNullPos()
        {
            return myCarrierMinAngleWithRespectToNullPos;
        }

        public double getMinExcenterAngleWithRespectToNullPos()
        {
            return myExcenterMinAngleWithRespectToNullPos;
        }

        public double getMinSpinAngleWithRespectToNullPos()
        {
            return mySpinMinAngleWithRespectToNullPos;
        }

        public double getMinWedgeAngleWithRespectToNullPos()
        {
            return myWedgeMinAngleWithRespectToNullPos;
        }

        public double getMaxCarrierAngleWithRespectToNullPos()
        {
            return myCarrierMaxAngleWithRespectToNullPos;
        }

        public double getMaxExcenterAngleWithRespectToNullPos()
        {
            return myExcenterMaxAngleWithRespectToNullPos;
        }

        public double getMaxSpinAngleWithRespectToNullPos()
        {
            return mySpinMaxAngleWithRespectToNullPos;
        }

        public double getMaxWedgeAngleWithRespectToNullPos()
        {
            return myWedgeMaxAngleWithRespectToNullPos;
        }

        public void setMinMaxAnglesWithRespectToNullPosForAllAxes(
                                double minCarrier, double maxCarrier, double minExcenter, double maxExcenter,
                                double minSpin, double maxSpin, double minWedge, double maxWedge )
        {
            myCarrierMinAngleWithRespectToNullPos = minCarrier;
            myExcenterMinAngleWithRespectToNullPos = minExcenter;
            mySpinMinAngleWithRespectToNullPos = minSpin;
            myWedgeMinAngleWithRespectToNullPos = minWedge;

            myCarrierMaxAngleWithRespectToNullPos = maxCarrier;
            myExcenterMaxAngleWithRespectToNullPos = maxExcenter;
            mySpinMaxAngleWithRespectToNullPos = maxSpin;
            myWedgeMaxAngleWithRespectToNullPos = maxWedge;
        }

        public void setOffsetBetweenMainRotationAndObjectMiddle( double offset )
        {
            myOffsetBetweenMainRotationAxisAndObjectMiddleInMillimeters = offset;
        }

        public void setMountingPlateRadius( double radius )
        {
            myMountingPlateRadiusInMillimeters = radius;
        }

        public double getOffsetBetweenMainRotationAndObjectMiddle()
        {
            return myOffsetBetweenMainRotationAxisAndObjectMiddleInMillimeters;
        }

        public double getMountingPlateRadius()
        {
            return myMountingPlateRadiusInMillimeters;
        }

        /// <summary>
        /// The base offset is in mm. For an ArtexCarbon articulator it is shifted by the model tray
        /// system: with an offset of 9, MultiSplit gives 9.25 and AdessoSplit gives 5.2.
        /// articulatorName must not be null.
        /// </summary>
        public double getVirtualArticulatorTransformationOffset( string articulatorName )
        {
            double virtualArticulatorTransformationOffset = getOffsetBetweenMainRotationAndObjectMiddle();
            if ( getModelTraySystem() == ModelTraySystem.MultiSplit )
            {
                if ( articulatorName.ToUpperInvariant().Equals( "ARTEXCARBON" ) )
                {
                    virtualArticulatorTransformationOffset = virtualArticulatorTransformationOffset + 0.25;
                }
            }

            if ( getModelTraySystem() == ModelTraySystem.AdessoSplit )
            {
                if ( articulatorName.ToUpperInvariant().Equals( "ARTEXCARBON" ) )
                {
                    virtualArticulatorTransformationOffset = virtualArticulatorTransformationOffset - 3.8;
                }
            }

            return virtualArticulatorTransformationOffset;
        }

        /// <summary>
        /// Delete the Transformations of an  fixator by the given ID string in Scanner.xml
        /// </summary>
        /// <param name="bReallyDeleteQuestion">Dont delete is true - cancel function</param>
        /// <param name="sArticulatorID">an ID string defining the articulator</param>
        /// <returns>The XML document saved?</returns>
        public bool deleteArticulatorTrafoValues( bool bReallyDeleteQuestion, string sArticulatorID )
        {
            XmlInterface xml = ScannerXml;

            // Each set_Value runs on its own, so a missing node for Trafo does not stop TrafoLower
            // from being cleared, or the other way round. The file is saved even when no ID
            // matched.
            if ( sArticulatorID.Trim().ToUpperInvariant().Equals( "ARTIST" ) )
            {
                try
                {
                    xml.set_Value( "Activity102/Articulator/Artist/" + "TrafoLower", "" );
                }
                catch
                {
                }


                try
                {
                    xml.set_Value( "Activity102/Articulator/Artist/" + "Trafo", "" );
                }
                catch
                {
                }
            }

            if ( sArticulatorID.Trim().ToUpperInvariant().Equals( "ARTEXCLASSIC" ) )
            {
                try
                {
                    xml.set_Value( "Activity102/Articulator/ArtexClassic/" + "TrafoLower", "" );
                }
                catch
                {
                }

                try
                {
                    xml.set_Value( "Activity102/Articulator/ArtexClassic/" + "Trafo", "" );
                }
                catch
                {
                }
            }

            if ( sArticulatorID.Trim().ToUpperInvariant().Equals( "ARTEXCARBON" ) )
            {
                try
                {
                    xml.set_Value( "Activity102/Articulator/ArtexCarbon/" + "TrafoLower", "" );
                }
                catch
                {
                }

                try
                {
                    xml.set_Value( "Activity102/Articulator/ArtexCarbon/" + "Trafo", "" );
                }
                catch
                {
                }
            }

            if ( sArticulatorID.Trim().ToUpperInvariant().Equals( "DENAR" ) )
            {
                try
                {
                    xml.set_Value( "Activity102/Articulator/Denar/" + "TrafoLower", "" );
                }
                catch
                {
                }


                try
                {
                    xml.set_Value( "Activity102/Articulator/Denar/" + "Trafo", "" );
                }
                catch
                {
                }
            }

            if ( sArticulatorID.Trim().ToUpperInvariant().Equals( "SAM" ) )
            {
                try
                {
                    xml.set_Value( "Activity102/Articulator/SAM/" + "TrafoLower", "" );
                }
                catch
                {
                }


                try
                {
                    xml.set_Value( "Activity102/Articulator/SAM/" + "Trafo", "" );
                }
                catch
                {
                }
            }

            if ( sArticulatorID.ToUpperInvariant().Equals( "GAMMA" ) )
            {
                try
                {
                    xml.set_Value( "Activity102/Articulator/Gamma/" + "TrafoLower", "" );
                }
                catch
                {
                }


                try
                {
                    xml.set_Value( "Activity102/Articulator/Gamma/" + "Trafo", "" );
                }
                catch
                {
                }
            }

            if ( sArticulatorID.ToUpperInvariant().Equals( "TYPEP" ) )
            {
                try
                {
                    xml.set_Value( "Activity102/Articulator/TypeP/" + "TrafoLower", "" );
                }
                catch
                {
                }


                try
                {
                    xml.set_Value( "Activity102/Articulator/TypeP/" + "Trafo", "" );
                }
                catch
                {
                }
            }

            return xml.save();
        }

        /// <summary>
        /// Get the coordinate transformations for a fixator by the given ID string in Scanner.xml
        /// </summary>
        /// <param name="sArticulatorID">the ID string</param>
        /// <param name="upper">4x4 matrix</param>
        /// <param name="lower">4x4 matrix</param>
        /// <returns>if Trafos are valid</returns>
        public bool getFixatorTransformations( string sArticulatorID, ref float[] upper, ref float[] lower )
        {
            // Both trafos must parse for true to be returned. The non-short-circuit & makes sure
            // the lower trafo is always parsed too, so both ref arrays are filled as far as
            // possible.
            if ( sArticulatorID == null )
            {
                return false;
            }

            XmlInterface xml = ScannerXml;

            string strTrafoUpper = "";
            string strTrafoLower = "";

            try
            {
                // The ID is used exactly as given in the path, with no trimming or case change.
                // Unlike IsArticulatorAvailable, this lookup therefore depends on case.
                string fix = string.Format( "Activity102/Articulator/{0}/", sArticulatorID );
                strTrafoUpper = xml.get_Value( fix + "Trafo" );
                strTrafoLower = xml.get_Value( fix + "TrafoLower" );
            }
            catch
            {
                // nothing to do here
            }

            bool isUpperOK = TConvert.GetTrafoFromString( strTrafoUpper, ref upper );
            bool isLowerOK = TConvert.GetTrafoFromString( strTrafoLower, ref lower );

            return isUpperOK & isLowerOK;
        }

        public void setHeightOfMultiDieHolderInMicroMeter( int height )
        {
            myScannerSpecificHeightOfMultiDieHolderInMicroMeter = height;
        }

        public int getHeightOfMultiDieHolderInMicroMeter()
        {
            return myScannerSpecificHeightOfMultiDieHolderInMicroMeter;
        }

        public void setHeightOfLockingPlateInMicroMeter( int height )
        {
            myScannerSpecificHeightOfLockingPlateInMicroMeter = height;
        }

        public int getHeightOfLockingPlateInMicroMeter()
        {
            return myScannerSpecificHeightOfLockingPlateInMicroMeter;
        }

        public void setHeightOfModelPlateInMicroMeter( int height )
        {
            myScannerSpecificHeightOfModelPlateInMicroMeter = height;
        }

        public int getHeightOfModelPlateInMicroMeter()
        {
            return myScannerSpecificHeightOfModelPlateInMicroMeter;
        }

        public void setCanUseFixatorForArticulation( bool useFixatorForArticulation )
        {
            myCanUseFixatorForArticulation = useFixatorForArticulation;
            // Enabling articulation immediately adds the known fixators to Scanner.xml.
            if ( myCanUseFixatorForArticulation )
            {
                AddFixatorsToScannerXML();
            }
        }



        public bool getCanUseFixatorForArticulation()
        {
            return myCanUseFixatorForArticulation;
        }

        /// <summary>
        /// Add the known fixators to the scanner XML
        /// </summary>
        public void AddFixatorsToScannerXML()
        {
            // The same check as in the setter, so calling this directly while articulation is
            // disabled adds nothing.
            if ( myCanUseFixatorForArticulation )
            {
                // The axis points are stored verbatim as strings with a comma decimal separator.
                // Existing fixator nodes are left untouched, and new ones start hidden with empty
                // trafos.
                addFixatorToScannerXML( "ArtexCarbon", "Artex Carbon", false, "57,5; -49,2; 36,00", "-57,5; -49,2; 36,00" );
                addFixatorToScannerXML( "Artist", "Adesso Split", false, "57,5; -48,0; 38,00", "-57,5; -48,0; 38,00" );
                addFixatorToScannerXML( "SAM", "SAM", false, "55,0; -52,0; 43,30", "-55,0; -52,0; 43,30" );
                addFixatorToScannerXML( "TypeP", "Type P", false, "55,2; -65,1; 32,45", "-55,2; -65,1; 32,45" );
                
                // Gamma and Denar fixators are only offered on non-AG builds.
                if ( !ApplicationSettings.Oem.OemSettings.IsAG )
                {
                    addFixatorToScannerXML( "Gamma", "Gamma", false, "55,2; -65,1; 32,45", "-55,2; -65,1; 32,45" );
                    addFixatorToScannerXML( "Denar", "Denar Mark 330", false, "55,2; -65,1; 32,45", "-55,2; -65,1; 32,45" );
                }
            }
        }

        public void setScannerName( string scannerName )
        {
            myScannerName = scannerName;
        }

        public string getScannerName()
        {
            return myScannerName;
        }

        public void setHasTexasInstrumentsProjector( bool hasTexasInstrumentsProjector )
        {
            myHasTexasInstrumentsProjector = hasTexasInstrumentsProjector;
        }

        public bool getHasTexasInstrumentsProjector()
        {
            return myHasTexasInstrumentsProjector;
        }

        public void setMotorizedAxes( bool motorizedSpinAxis, bool motorizedWedgeAxis, bool motorizedElevator )
        {
            setMotorizedSpinAxis( motorizedSpinAxis );
            setMotorizedWedgeAxis( motorizedWedgeAxis );
            setMotorizedElevator( motorizedElevator );
        }

        public void setAxisType( int numberOfAxis, AxisType axisType )
        {
            // The index must be 0 to 4, because the array has five entries. Any other index throws
            // IndexOutOfRangeException.
            myAxisTypes[numberOfAxis] = axisType;
        }

        public void setMotorizedSpinAxis( bool axisIsMotorized )
        {
            myHasMotorizedSpinAxis = axisIsMotorized;
        }

        public void setMotorizedWedgeAxis( bool axisIsMotorized )
        {
            myHasMotorizedWedgeAxis = axisIsMotorized;
        }

        public void setMotorizedElevator( bool axisIsMotorized )
        {
            myHasMotorizedElevator = axisIsMotorized;
        }

        public bool isMotorizedAxis( int numberOfAxis )
        {
            // Axes 0 and 1, carrier and excenter, are never reported as motorised here, whatever
            // the scanner.
            switch ( numberOfAxis )
            {
                case 0:
                    return false;
                case 1:
                    return false;
                case 2:
                    return hasMotorizedSpinAxis();
                case 3:
                    return hasMotorizedWedgeAxis();
                case 4:
                    return hasMotorizedElevator();
                default:
                    return false;
            }
        }

        public bool hasMotorizedSpinAxis()
        {
            return myHasMotorizedSpinAxis;
        }

        public bool hasMotorizedWedgeAxis()
        {
            return myHasMotorizedWedgeAxis;
        }

        public bool hasMotorizedElevator()
        {
            return myHasMotorizedElevator;
        }

        /// <summary>
        /// Only the spin and wedge axes are counted. The elevator, although motorisable, is not
        /// part of this count.
        /// </summary>
        public int getNumberOfMotorizedAxes()
        {
            int result = hasMotorizedSpinAxis() ? 1 : 0;
            result += hasMotorizedWedgeAxis() ? 1 : 0;
            return result;
        }

        public int getMMErrorErosionRadiusForPMT()
        {
            return myMMErrorErosionRadiusForPMT;
        }

        public double getAMaximunForPMT()
        {
            return myAMaximunForPMT;
        }

        public ModelTraySystem getModelTraySystem()
        {
            return myModelTraySystem;
        }

        public AxisType getAxisType( int numberOfAxis )
        {
            return myAxisTypes[numberOfAxis];
        }

        [SuppressMessage( "Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "It's okay at the moment." )]
        public void modifyFixatorShowValueInScannerXML( string tagNameOfFixator, bool showInGUI )
        {
            XmlInterface xml = ScannerXml;

            if ( xml == null )
            {
                return; // could not load xml
            }

            bool nodeExists = false;
            try
            {
                // Lookup failures count as a missing node, and then nothing is written or saved.
                if ( xml.findNode( string.Format("Activity102/Articulator/{0}", tagNameOfFixator) ) != null )
                {
                    nodeExists = true;
                }
            }
            catch
            {
            }


            if ( nodeExists == true )
            {
                const string nameSpace = "Activity102/Articulator/{0}/{1}";
                XmlNode hierarchyNode = xml.createNode( string.Format( nameSpace, tagNameOfFixator, "Show" ) );
                // bool.ToString writes "True" or "False". The readers compare ignoring case.
                xml.createAttribute( hierarchyNode, "Value", showInGUI.ToString() );

                xml.save();
            }
        }


        public void setCanDoMotorCurrentReduction( bool bCanDoMotorCurrentReduction )
        {
            myCanDoMotorCurrentReduction = bCanDoMotorCurrentReduction;
        }

        public bool getCanDoMotorCurrentReduction()
        {
            return myCanDoMotorCurrentReduction;
        }

        /// <summary>
        /// Indicate whether this scanner's model of scanner has
        /// a legacy hardware button and should behave accordingly.
        /// Only scanners that manufactured before July 2020 retain
        /// a legacy hardware button and legacy button behavior.
        /// </summary>
        public bool HasLegacyHardwareButton { get; private set; } = false;

        /// <summary>
        /// as struct for lookup table
        /// </summary>
        /// <param name="axis"></param>
        /// <returns></returns>
        public int getAxisErrorCodesIndex( int axis )
        {
            // The axis must be 0 to 4. The family branches set -1 for axes that have no error code
            // entry, and that -1 is returned as it is.
            return myErrorCodesIndicesLookup[axis];
        }

        /// <summary>
        /// Set the axis index for each axis to locate error codes in a lookup table.
        /// The local variable myErrorCodesIndicesLookup is necessary to convert axis indices of sensors - see getAxisIndex() -
        /// in error codes of the axis (described in rs232_newErrorCodes.h). 
        /// By default 0,1,2,3,4 can be used (which might be the case for all coming machines).
        /// For older ones with a house made controller this is not the case and the values have to be commissioned via inno tool.
        /// Be careful with settings - since an undesired element might be described as coming from another axis.
        /// 
        /// myErrorCodesIndicesLookup[0] = initCarrier
        /// myErrorCodesIndicesLookup[1] = initExcenter
        /// myErrorCodesIndicesLookup[2] = rotateIntoCameraAxis
        /// myErrorCodesIndicesLookup[3] = initWedge
        /// myErrorCodesIndicesLookup[4] = rotateIntoElevator
        /// </summary>
        /// <param name="i0">to be used for myErrorCodesIndicesLookup[0]</param>
        /// <param name="i1">to be used for myErrorCodesIndicesLookup[1]</param>
        /// <param name="i2">to be used for myErrorCodesIndicesLookup[2]</param>
        /// <param name="i3">to be used for myErrorCodesIndicesLookup[3]</param>
        /// <param name="i4">to be used for myErrorCodesIndicesLookup[4]</param>
        public void setErrorCodeIndices( int i0, int i1, int i2, int i3, int i4 )
        {
            myErrorCodesIndicesLookup[0] = i0;
            myErrorCodesIndicesLookup[1] = i1;
            myErrorCodesIndicesLookup[2] = i2;
            myErrorCodesIndicesLookup[3] = i3;
            myErrorCodesIndicesLookup[4] = i4;
        }

        /// <summary>
        /// Gives the info, if cylinders need to get cut at the top and/or the bottom of the images 
        /// because of distortions of the line processor higher up/lower down
        /// </summary>
        public Tuple< int, int > CylinderCuttingTopBottomMax { get; private set; } = new Tuple< int, int >( 0, 0 );

        /// <summary>
        /// Indicates whether the current scanner supports the all-in-scan feature.
        /// </summary>
        public static bool HasAllInScanFeature
        {
            // The rule depends on the OEM build. Non-AG builds exclude scanBox and Activity885,
            // while AG builds exclude Map200, Map400 and Map FX. Current must already exist.
            get
            {
                if ( !ApplicationSettings.Oem.OemSettings.IsAG )
                {
                    return !Current.IsScanBox && !Current.IsActivity885;
                }
                else
                {
                    return !Current.IsCeramillMap200 && !Current.IsCeramillMap400 && !Current.IsCeramillMapFX;
                }
            }
        }

        /// <summary>
        /// Shall be called if touchscreen is omitted
        /// Firmware and hardware with and without capation of running a touchscreen is mixed on the market
        /// </summary>
        public void SetHasNoSimpleTouchscreenDisplay()
        {
            // This clears only the simple display flag. HasComplexTouchscreenDisplay is
            // unaffected.
            HasSimpleTouchscreenDisplay = false;
        }

        /// <summary>
        /// Does the sensor move or the measurement stage, i.e. is the sensor in a fixed distance from the bottom of the Scanner (as in some prototype systems with front located tray system)?
        /// </summary>
        /// <param name="distance">the vertical distance in µm</param>
        public void setDistanceFromAxisIntersectionPointToBase( float distance )
        {
            m_distanceFromAxisIntersectionPointToBase = distance;
        }

        /// <summary>
        /// Does the sensor move or the measurement stage, i.e. is the sensor in a fixed distance from the bottom of the Scanner (as in some prototype systems with front located tray system)?
        /// </summary>
        /// <returns>the vertical distance in µm</returns>
        public float getDistanceFromAxisIntersectionPointToBase()
        {
            return m_distanceFromAxisIntersectionPointToBase;
        }

        /// <summary>
        /// The angle is measured from the plate's +Y direction, hence the 90° shift. The result is
        /// in µm, because the radius is in mm times 1000. For example, with a radius of 100 mm, an
        /// angle of 90° and normedRadial 0.5, the result is (50000, 0).
        /// </summary>
        public System.Drawing.PointF PolarToMountingPlateRelative(Angle angle, float normedRadial)
        {
            float radius_mm = (float)getMountingPlateRadius();
            double radians = (angle.Degrees - 90) * Math.PI / 180.0;
            return new System.Drawing.PointF(
                       1000f * normedRadial * radius_mm * (float)Math.Cos( radians ),
                       1000f * normedRadial * radius_mm * (float)Math.Sin( radians ) );
        }

        /// <summary>
        /// This is the inverse of PolarToMountingPlateRelative, but it takes Length values rather
        /// than µm floats. For example, x = 0 and y = 50 mm on a 100 mm plate gives atan2 = 90°, so
        /// the result is an angle of 180° and a normedRadial of 0.5.
        /// </summary>
        public (Angle angle, float normedRadial) MountingPlateRelativeToPolar(Length x, Length y)
        {
            Angle angle = Angle.FromRadians( Math.Atan2( y.Millimeters, x.Millimeters ) );

            // The axis cases avoid dividing by cos(angle), which is 0 on the Y axis. Otherwise the
            // radius is x / cos(angle).
            Length radius = ( x == Length.Zero ) ? ( ( y > Length.Zero ) ? y : -y ) :
                            ( ( y == Length.Zero ) ? ( ( x > Length.Zero ) ? x : -x ) : x / Math.Cos( angle.Radians ) );
            Length mountingPlateRadius = UnitsNet.Length.FromMillimeters( getMountingPlateRadius() );
            float normedRadial = (float)( radius / mountingPlateRadius );

            angle += UnitsNet.Angle.FromDegrees( 90 );

            return ( angle, normedRadial );
        }

        /// <summary>
        /// Some scanners don't support ScanQualityTypes.Highest.
        /// Returns the default scan quality for those.
        /// </summary>
        /// <returns>The default scan quality for the current scanner.</returns>
        public static ApplicationSettings.Enumerations.ScanQualityTypes StandardScanQualityForDevice =>
            !Current.IsCeramillMap600
                ? Settings.Default.StandardScanQualityType
                : ApplicationSettings.Enumerations.ScanQualityTypes.Normal;
        #endregion
        #endregion
        #region Member_Methods
        /// <summary>
        /// This runs before Scanner.xml is read, so these are the values that remain whenever
        /// loading fails partway or a tag is missing.
        /// </summary>
        private void init()
        {
            IsCeramillMap400 = false;
            Version = null;
            myDelayAfterMove = 0;
            // By default all eight low bits are set, so every encoder is used.
            myEncoderUsageMask = 0b11111111; // default
            myTriggerShutter = 0;
            myMotorParameterSet = null;

            myAreAxesToRunParallel = true;
            mySecureWedgeAngleForAxesParallelMode = 65;

            m_IsFastScanCapeable = false;
            m_IsColorTextureCapable = false;
            m_IsArticulatorScanningCapeable = false;

            ActivationCodes = new List<string>();
            DongleCharacteristics = null;

            myCalibrationAngleCarrier = 90;
            myCalibrationAngleExcenter = 20;
            myCalibrationAngleSpin = 90;
            myCalibrationAngleWedge = 30;

            // This default is reused as the fallback at load time when
            // FixedOrNoExcenter/FixedExcenterAngle is missing.
            myFixedExcenterAngle = 38.51172395;

            myCarrierMinAngleWithRespectToLightBarrier = -1;
            myExcenterMinAngleWithRespectToLightBarrier = -1;
            mySpinMinAngleWithRespectToLightBarrier = -1;
            myWedgeMinAngleWithRespectToLightBarrier = -1;

            myCarrierMaxAngleWithRespectToLightBarrier = -1;
            myExcenterMaxAngleWithRespectToLightBarrier = -1;
            mySpinMaxAngleWithRespectToLightBarrier = -1;
            myWedgeMaxAngleWithRespectToLightBarrier = -1;

            myOffsetBetweenMainRotationAxisAndObjectMiddleInMillimeters = 0;
            
            myPmtX = 0;
            myPmtY = 0;
            myPmtZ = 0;

            myModelTraySystem = ModelTraySystem.Undefined;

            CylinderCuttingTopBottomMax = new Tuple< int, int >( 0, 0 );
            myCanDoMotorCurrentReduction = false;

            myScannerRequiresClickMaskOverride = false;


            // The identity mapping 0 to 4 stays in place unless a family branch calls
            // setErrorCodeIndices.
            myErrorCodesIndicesLookup = new int[5];
            myErrorCodesIndicesLookup[0] = 0;
            myErrorCodesIndicesLookup[1] = 1;
            myErrorCodesIndicesLookup[2] = 2;
            myErrorCodesIndicesLookup[3] = 3;
            myErrorCodesIndicesLookup[4] = 4;

            myAxisTypes = new AxisType[5];
            myAxisTypes[0] = AxisType.Rotational;
            myAxisTypes[1] = AxisType.Rotational;
            myAxisTypes[2] = AxisType.Rotational;
            myAxisTypes[3] = AxisType.Rotational;
            myAxisTypes[4] = AxisType.Lateral;

            m_distanceFromAxisIntersectionPointToBase = 0;

            HasOffsetSpinAxis = false;
            HasInterior3DSensor = false;
            Interior3DSensorInfo = null;
            HasInteriorProjector = false;
        }

        [SuppressMessage( "Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "It's okay at the moment." )]
        private void LoadScannerXml( string scannerCalibrationFolder )
        {
            // Scanner.xml must contain the following children tags:
            // Motor:			Must have values for MotorType, Carrier and Rotor.
            // Measurement:		Must have a TriggerShutter defined.
            string scannerCharacteristicsFullPath = Path.Combine( scannerCalibrationFolder, "Scanner.xml" );
            // When Scanner.xml does not exist, xml is null. The load failure below is only logged,
            // but the next TryReadValueFromXml call then throws out of this method, and the
            // constructor catches it. All later values keep their init() defaults.
            XmlInterface xml = File.Exists( scannerCharacteristicsFullPath ) ? new XmlInterface( scannerCharacteristicsFullPath ) : null;

            try
            {
                xml.load();
                // ScannerXml is only assigned after a successful load. IsArticulatorAvailable and
                // the fixator helpers check it for null.
                ScannerXml = xml;
            }
            catch ( Exception e )
            {
                log.Error(e, "DeviceInfoLoad" );
            }

            if (!xml.TryReadValueFromXml("Measurement/TriggerShutter", ref myTriggerShutter))
            {
                myTriggerShutter = 0;
            }

            // One correction entry is created per camera reported by the sensor properties, so
            // SensorProperties.Current must be initialised before the DeviceInfo instance.
            Correction = new ScannerCorrectionData(xml, SensorProperties.Current.getCameraInfo().Length);

            if (!xml.TryReadValueFromXml("DelayAfterMove", ref myDelayAfterMove))
            {
                myDelayAfterMove = 0;
            }


            // This relies on ScannerXml being set above. If no motor parameter set is found it
            // throws, which skips everything read after this line.
            readMotorParameters(scannerCalibrationFolder, null);

            // The newer tag name is tried first and the older short name second. -1 means no limit
            // was given.
            if (!(xml.TryReadValueFromXml("MotorParameter/CarrierMaxAngleWithRespectToLightBarrier", ref myCarrierMaxAngleWithRespectToLightBarrier)
                  || xml.TryReadValueFromXml("MotorParameter/CarrierMaxAngle", ref myCarrierMaxAngleWithRespectToLightBarrier)))
            {
                myCarrierMaxAngleWithRespectToLightBarrier = -1;
            }

            if (!(xml.TryReadValueFromXml("MotorParameter/ExcenterMaxAngleWithRespectToLightBarrier", ref myExcenterMaxAngleWithRespectToLightBarrier)
                  || xml.TryReadValueFromXml("MotorParameter/ExcenterMaxAngle", ref myExcenterMaxAngleWithRespectToLightBarrier)))
            {
                myExcenterMaxAngleWithRespectToLightBarrier = -1;
            }

            if (!(xml.TryReadValueFromXml("MotorParameter/SpinMaxAngleWithRespectToLightBarrier", ref mySpinMaxAngleWithRespectToLightBarrier)
                  || xml.TryReadValueFromXml("MotorParameter/SpinMaxAngle", ref mySpinMaxAngleWithRespectToLightBarrier)))
            {
                mySpinMaxAngleWithRespectToLightBarrier = -1;
            }

            if (!(xml.TryReadValueFromXml("MotorParameter/WedgeMaxAngleWithRespectToLightBarrier", ref myWedgeMaxAngleWithRespectToLightBarrier)
                  || xml.TryReadValueFromXml("MotorParameter/WedgeMaxAngle", ref myWedgeMaxAngleWithRespectToLightBarrier)))
            {
                myWedgeMaxAngleWithRespectToLightBarrier = -1;
            }

            readAxesToRunParallel( xml );

            if (!xml.TryReadValueFromXml("MotorParameter/SecureWedgeAngleForAxesParallelMode", ref mySecureWedgeAngleForAxesParallelMode))
            {
                mySecureWedgeAngleForAxesParallelMode = 65;
            }


            string ModelPlateString;
            myModelTraySystem = ModelTraySystem.Undefined;
            ModelPlateString = "";
            if ( xml.TryReadValueFromXml( "ScannerInformation/ModelTraySystem", ref ModelPlateString ) )
            {
                if ( ModelPlateString.Trim().ToUpperInvariant().Equals( "ADESSOSPLIT" ) )
                {
                    myModelTraySystem = ModelTraySystem.AdessoSplit;
                }
                else if ( ModelPlateString.Trim().ToUpperInvariant().Equals( "SPLITEX" ) )
                {
                    myModelTraySystem = ModelTraySystem.Splitex;
                }
                else if ( ModelPlateString.Trim().ToUpperInvariant().Equals( "MULTISPLIT" ) )
                {
                    myModelTraySystem = ModelTraySystem.MultiSplit;
                }
            }

            // The result is ignored, so the flag keeps its init() value of false when the tag is
            // missing.
            xml.TryReadValueFromXml( "ScannerInformation/ClickMaskOverride", ref myScannerRequiresClickMaskOverride );

            if (!xml.TryReadValueFromXml("PMT/Amax", ref myAMaximunForPMT))
            {
                myAMaximunForPMT = 0;
            }

            if (!xml.TryReadValueFromXml("PMT/MMErosionRadius", ref myMMErrorErosionRadiusForPMT))
            {
                myMMErrorErosionRadiusForPMT = 0;
            }

            // An array is created only to collect the four entries. It is set back to null below
            // when none of them exists.
            if ( AxesTrafos == null )
            {
                AxesTrafos = new string[4];
            }

            for ( int i = 0; i < 4; i++ )
            {
                if ( !xml.TryReadValueFromXml( string.Format( "AxesTrafos/Trafo{0}", i ), ref AxesTrafos[i] ) )
                {
                    AxesTrafos[i] = null;
                }
            }

            // When all four entries are missing, the array collapses to null, which tells
            // saveToFile to write no trafos.
            if ( AxesTrafos[0] == null && AxesTrafos[1] == null && AxesTrafos[2] == null && AxesTrafos[3] == null )
            {
                AxesTrafos = null;
            }

            try
            {
                loadSecurityCharacteristics( xml );
            }
            catch ( Exception exc )
            {
                log.Error(exc, "An error occurred when attempting to read the security characteristics from the scanner properties file." );
            }

            double calibrationAngleCarrier = 0;
            xml.TryReadValueFromXml("MotorControl/CalibrationAngle/Carrier", ref calibrationAngleCarrier);
            // Valid ranges are carrier (0, 360], excenter (0, 61], spin (0, 61] and wedge (0,
            // 120]. A missing value reads as 0 and so falls back to the default, which for spin is
            // 90.
            myCalibrationAngleCarrier = 0 < calibrationAngleCarrier && calibrationAngleCarrier <= 360 ? calibrationAngleCarrier : 90;
            double calibrationAngleExcenter = 0;
            xml.TryReadValueFromXml("MotorControl/CalibrationAngle/Excenter", ref calibrationAngleExcenter);
            myCalibrationAngleExcenter = 0 < calibrationAngleExcenter && calibrationAngleExcenter <= 61 ? calibrationAngleExcenter : 20;
            double calibrationAngleSpin = 0;
            xml.TryReadValueFromXml("MotorControl/CalibrationAngle/Spin", ref calibrationAngleSpin);
            myCalibrationAngleSpin = 0 < calibrationAngleSpin && calibrationAngleSpin <= 61 ? calibrationAngleSpin : 90;
            double calibrationAngleWedge = 0;
            xml.TryReadValueFromXml("MotorControl/CalibrationAngle/Wedge", ref calibrationAngleWedge);
            myCalibrationAngleWedge = 0 < calibrationAngleWedge && calibrationAngleWedge <= 120 ? calibrationAngleWedge : 30;


            if (!xml.TryReadValueFromXml("FixedOrNoExcenter/FixedExcenterAngle", ref myFixedExcenterAngle))
            {
                myFixedExcenterAngle = 38.51172395;
            }

            myElevatorOrigin = 0;
            // The Elevator attribute is given in mm and stored ×1000 as µm. This value feeds the
            // distance computed in setScannerPropertiesAccordingToFirmware, so this load has to
            // happen first.
            XmlNode motorControlConfigNode = xml.getElement("MotorControl/Configuration"); // read out ELEVATOR
            if ( motorControlConfigNode != null )
            {
                XmlAttribute elevatorAttrib = XmlInterface.getAttribute( motorControlConfigNode, "Elevator" );
                if ( elevatorAttrib != null )
                {
                    myElevatorOrigin = 1000 * (TConvert.ToDoubleSafe( elevatorAttrib.Value )); // value in um
                }
            }

            if ( xml.getElement( "Interior3DSensor" ) != null )
            {
                Interior3DSensorInfo = new Interior3DSensorInfo_t();
                string t = "";

                // A trafo that fails to parse is logged, and the property is left as the
                // constructor of Interior3DSensorInfo_t set it.
                if ( xml.TryReadValueFromXml( "Interior3DSensor/FineTrafo", ref t ) )
                {
                    SimpleTrafo result = SimpleTrafo.FromString( t );
                    if ( result == null )
                    {
                        log.Error( "Couldn't parse trafo from 'Interior3DSensorInfo/FineTrafo': '" + t + "'" );
                    }
                    else
                    {
                        Interior3DSensorInfo.FineTrafo = result;
                    }
                }
                if ( xml.TryReadValueFromXml( "Interior3DSensor/CalibrationTrafo", ref t ) )
                {
                    SimpleTrafo result = SimpleTrafo.FromString( t );
                    if ( result == null )
                    {
                        log.Error( "Couldn't parse trafo from 'Interior3DSensorInfo/CalibrationTrafo': '" + t + "'" );
                    }
                    else
                    {
                        Interior3DSensorInfo.CalibrationTrafo = result;
                    }
                }
            }

            if ( xml.getElement( "InteriorProjector" ) != null )
            {
                InteriorProjectorInfo = new InteriorProjectorData();
                // The projector data shares the same trafo objects as the interior sensor, not
                // copies made here.
                if ( Interior3DSensorInfo != null )
                {
                    InteriorProjectorInfo.FineTrafo = Interior3DSensorInfo.FineTrafo;
                    InteriorProjectorInfo.CalibrationTrafo = Interior3DSensorInfo.CalibrationTrafo;
                }

                string pixelsPerMillimeter = "";
                float pixelsPerMillimeterf;
                // The parse uses the invariant culture, so a '.' decimal separator is required. A
                // missing or unparsable value discards the whole InteriorProjectorInfo and sets it
                // to null.
                if ( !xml.TryReadValueFromXml( "InteriorProjector/MinimumPixelPerMillimeter", ref pixelsPerMillimeter ) || !float.TryParse( pixelsPerMillimeter, NumberStyles.Float, CultureInfo.InvariantCulture, out pixelsPerMillimeterf ) )
                {
                    log.Error( "Couldn't find/parse 'InteriorProjector/MinimumPixelPerMillimeter': '" + pixelsPerMillimeter + "'" );
                    InteriorProjectorInfo = null;
                }
                else
                {
                    InteriorProjectorInfo.MinimumPixelPerMillimeter = pixelsPerMillimeterf;
                }
            }
        }

        public void UpdateMotorParameterSet( string calibrationFolder, string nameOfMotorParameterSet )
        {
            readMotorParameters( calibrationFolder, nameOfMotorParameterSet );
        }

        /// <summary>
        /// Read motor parameters to be applied to axes.
        /// Parameters to be applied may be overridden by the values
        /// specified in the scanner characteristics (default: the
        /// Scanner.xml file located in the active calibration folder.)
        /// Overridden values are expected to contain the axis to be
        /// overridden and the motor property to be overridden.  When
        /// overridden values fail to be provided, an error dialog will
        /// be displayed.
        /// </summary>
        /// <param name="calibrationFolder">The folder of the scanner calibration.</param>
        /// <param name="nameOfMotorParameterSet">The name of the motor parameters to be used.  This value is usually derived from a Scanner characteristics file.</param>
        /// <exception cref="System.IO.FileFormatException">
        /// Thrown when the indicated motor parameter set cannot be located.
        /// </exception>
        /// <exception cref="System.IO.FileFormatException">
        /// Thrown when the indicated motor parameter set is not specified (i.e., is <code>null</code> or zero-length.)
        /// </exception>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Exceptions are handled properly.")]
        private void readMotorParameters( string calibrationFolder, string nameOfMotorParameterSet )
        {
            // There are some scanners (ex.: Activity 855 Final) that do not
            // specify the name of the motor type in their scanner characteristics
            // (Scanner.xml) file.  If this method does not receive an argument for
            // a name of a motor parameter set, get it from the scanner characteristics
            // file for backwards compatibility.
            try
            {
                // When no set name is given, the name comes from MotorParameter/Type in
                // Scanner.xml. A read failure leaves it null, and the lookup below then ends in
                // FileFormatException.
                if (nameOfMotorParameterSet == null)
                {
                    nameOfMotorParameterSet = ScannerXml?.get_Value("MotorParameter/Type", false);
                }
            }
            catch
            {
                // The motor parameter set could not be read from the scanner
                // characteristics file.  Disregard the error.
                ;
            }

            string configFilePath = calibrationFolder + "\\" + "MotorConfig.xml"; // search for stepper motor config file

            // MotorConfig.xml takes precedence. MotorConfig.txt is only read when no XML
            // configuration exists in the calibration folder.
            if ( File.Exists( configFilePath ) )
            {
                myMotorParameterSet = MotorControl.MotorConfigReader.readMotorParameterSet( configFilePath, nameOfMotorParameterSet );
            }
            else
            {
                configFilePath = calibrationFolder + "\\" + "MotorConfig.txt";
                if (File.Exists(configFilePath))
                {
                    MotorParameterSet.ReadCustomSets(new FilePath(new FolderPath(calibrationFolder), "MotorConfig.txt"));
                    myMotorParameterSet = MotorParameterSet.FromName(nameOfMotorParameterSet);
                }
            }

            // This also covers the case where neither configuration file exists, because
            // myMotorParameterSet is still null from init() or keeps an earlier set.
            if ( myMotorParameterSet == null )
            {
                string errorMsg = string.Format( "The motor parameter set \"{0}\" could not be found", nameOfMotorParameterSet );
                log.Error( errorMsg );
                throw new FileFormatException( errorMsg );
            }

            // Apply property overrides from the scanner characteristics file.
            // Property overrides are expected to have structure similar to:
            //
            // <Overrides>
            //    <Axis Number="0">
            //       <MaxCurrentLimit>250</MaxCurrentLimit>
            //       <MotorCurrentLimit>800</MotorCurrentLimit>
            //    </Axis>
            //    <Axis Number="1">
            //       <MaxCurrentLimit>500</MaxCurrentLimit>
            //       <MotorCurrentLimit>150</MotorCurrentLimit>
            //    </Axis>
            // </Overrides>
            try
            {
                XmlNode motorParametersNode = SO_XML.SearchChildren( ScannerXml.Document.DocumentElement, "MotorParameter" );

                if ( motorParametersNode == null )
                    return;  // No motors parameters, no overrides.

                XmlNode overridesNode = SO_XML.SearchChildren( motorParametersNode, "Overrides" );

                if (overridesNode == null)
                    return;  // No overrides.

                XmlNode axisNode = overridesNode.FirstChild;
                XmlNode axisNoAttrib = null;
                int index = -1;
                XmlNode overrideNode = null;
                int value = -1;
                string message;
                List<string> failedListDetails = new List<string>();

                for ( ; axisNode != null; axisNode = axisNode.NextSibling )
                {
                    if ( axisNode.Name != null && axisNode.Name.Equals( "Axis" ) )
                    {
                        axisNoAttrib = axisNode.Attributes.GetNamedItem( "Number" );

                        if ( axisNoAttrib == null )
                        {
                            message = "A \"Number\" attribute failed to be provided for an Axis node";
                            failedListDetails.Add( message );
                            log.Error(message);
                            continue;
                        }

                        if ( axisNoAttrib.Value == null || axisNoAttrib.Value.Trim().Length < 1 )
                        {
                            message = string.Format( "A value for the axis number failed to be provided", axisNoAttrib.Value, index );
                            failedListDetails.Add( message );
                            log.Error(message);
                            continue;
                        }

                        try
                        {
                            index = int.Parse( axisNoAttrib.Value.Trim() );
                        }
                        catch (Exception)
                        {
                            message = string.Format( "The axis number value provided, \"{0}\", does not represent an integer", axisNoAttrib.Value );
                            failedListDetails.Add( message );
                            log.Error(message);
                            continue;
                        }

                        // Overrides apply only to axes 0 to 3. An invalid axis or value is
                        // collected and skipped rather than aborting, so the other overrides still
                        // apply.
                        if ( index < 0 || index >= 4 )
                        {
                            message = string.Format( "The axis number provided, \"{0}\", is out of range", index );
                            failedListDetails.Add( message );
                            log.Error(message);
                            continue;
                        }

                        for ( overrideNode = axisNode.FirstChild; overrideNode != null; overrideNode = overrideNode.NextSibling )
                        {
                            if ( overrideNode.Name != null && overrideNode.Name.Trim().Length >= 1 )
                            {
                                if ( overrideNode.InnerText == null || overrideNode.InnerText.Trim().Length < 1 )
                                {
                                    message = string.Format( "An override value failed to be provided for the \"{0}\" motor property of axis {1}", overrideNode.Name, index );
                                    failedListDetails.Add( message );
                                    log.Error(message);
                                    continue;
                                }

                                try
                                {
                                    value = int.Parse( overrideNode.InnerText.Trim() );
                                }
                                catch (Exception)
                                {
                                    message = string.Format( "The override value \"{0}\" provided for the \"{1}\" motor property of axis {2} does not represent an integer", overrideNode.InnerText, overrideNode.Name, index );
                                    failedListDetails.Add( message );
                                    log.Error(message);
                                    continue;
                                }

                                // The value must be a non-negative int, because it is cast to uint
                                // for OverrideSetting.
                                if ( value < 0 )
                                {
                                    message = string.Format( "The override value provided for the \"{0}\" motor property of axis {1}, \"{2}\", is invalid because it represents a negative integer value", overrideNode.Name, index, overrideNode.InnerText );
                                    failedListDetails.Add( message );
                                    log.Error(message);
                                    continue;
                                }

                                if (!myMotorParameterSet.Axes[index].OverrideSetting(overrideNode.Name, (uint)value))
                                {
                                    message = string.Format(
                                        "The motor property indicated to be overridden for the axis {0} motor parameters, \"{1}\", was not recognized",
                                        index,
                                        overrideNode.Name);
                                    failedListDetails.Add( message );
                                    log.Error(message);
                                    continue;
                                }
                            }
                        }

                    }
                }
            
                // All problems are collected and shown in a single warning dialog after the loop,
                // rather than one dialog per error.
                if ( failedListDetails.Count > 0 )
                {
                    // The wording switches between singular and plural. For example, with 2
                    // failures the message starts "The following errors were found …".
                    message = String.Format( "The following {0} found in the motor parameter override values to be applied to the motor parameter set \"{1}\" indicated:", ( failedListDetails.Count > 1 ) ? "errors were" : "error was", myMotorParameterSet.BaseType );
                    foreach ( string msg in failedListDetails )
                    {
                        message = String.Format( "{0}\n\n{1}", message, msg );
                    }
                    MessageBox.Show( message, "Overridden Motor Parameter Errors", MessageBoxButtons.OK, MessageBoxIcon.Warning );
                }
            }
            catch (Exception exc)
            {
                string message = String.Format( "The following error occurred when attempting to read overridden motor parameters: {0}", exc.Message );
                log.Error( exc, message );
                MessageBox.Show( message, "Error Reading Overridden Motor Parameters", MessageBoxButtons.OK, MessageBoxIcon.Error );
                return;
            }
            log.Info( "The motor parameter set defined in the scanner characteristics is \"{0}\"", myMotorParameterSet.Name );
        }

        private void loadSecurityCharacteristics(XmlInterface xml)
        {
            // This is the single ActivationCode element with a Value attribute. Its code is
            // migrated into Security/ActivationCodes below.
            XmlNode activationCodeNode = SO_XML.SearchChildren(
				xml.Document.DocumentElement,
				ourActivationCodeTag );
            string activationCode = null;

            if ( activationCodeNode != null )
            {
                XmlNode valueNode = activationCodeNode.Attributes.GetNamedItem( "Value" );

                if ( valueNode != null )
                {
                    activationCode = valueNode.Value.Trim();
                    addActivationCode( activationCode );
                }
            }

            XmlNode securityNode = SO_XML.SearchChildren(
				xml.Document.DocumentElement,
				"Security" );
            // The migrated code counts as new until the same trimmed text is found among the
            // existing ActivationCode children.
            bool isActivationCodeNew = activationCode != null;

            if ( securityNode != null )
            {
                XmlNode activationCodesNode = SO_XML.SearchChildren(
					securityNode,
					"ActivationCodes" );

                if ( activationCodesNode != null )
                {
                    XmlNode test = activationCodesNode.FirstChild;

                    while ( test != null )
                    {
                        if ( test.Name != null && test.Name.Equals( "ActivationCode" ) )
                        {
                            if ( test.FirstChild != null )
                            {
                                addActivationCode( test.FirstChild.Value );

                                if ( activationCode != null && isActivationCodeNew )
                                {
                                    if ( activationCode.Equals( test.FirstChild.Value.Trim() ) )
                                    {
                                        isActivationCodeNew = false;
                                    }
                                }
                            }
                        }

                        test = test.NextSibling;
                    }
                }
            }

            // Scanner.xml is only saved when the single-element code was not already listed. A
            // repeated start therefore does not rewrite the file.
            if ( activationCode != null & isActivationCodeNew )
            {
                addActivationCodeToDocument( xml, activationCode );
                xml.save();
            }

            var temp = SO_XML.SearchChildren(
				xml.Document.DocumentElement,
				ourDongleCharacteristicsTag);

            if ( temp != null )
            {
                // The raw trimmed text is kept. Parsing it is left to whoever consumes
                // DongleCharacteristics.
                DongleCharacteristics = xml.get_Value( ourDongleCharacteristicsTag ).Trim();
            }
        }

        private void readAxesToRunParallel( XmlInterface xml )
        {
            try
            {
                string theValue = xml.get_Value( "MotorParameter/AxesParallel", false ).Trim().ToUpperInvariant();

                // Only TRUE/1 and FALSE/0 are recognised, ignoring case. Any other value, or a
                // missing tag, keeps the current setting, which init() sets to true.
                if ( theValue.Equals("TRUE") || theValue.Equals("1") )
                {
                    myAreAxesToRunParallel = true;
                }
                else if ( theValue.Equals("FALSE") || theValue.Equals("0") )
                {
                    myAreAxesToRunParallel = false;
                }
            }
            catch
            {
                // An error occurred when attempting to read this value,
                // it is disregarded.
            }
        }

        [SuppressMessage( "Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Exceptions are handled properly." )]
        private void addFixatorToScannerXML( string tagNameOfFixator, string nameOfFixator, bool showInGUI, string kondlyePosition1, string kondlyePosition2 )
        {
            XmlInterface xml = ScannerXml;

            if ( xml == null )
            {
                return; // could not load xml
            }

            bool nodeExists = false;
            try
            {
                if ( xml.findNode( string.Format( "Activity102/Articulator/{0}", tagNameOfFixator ) ) != null )
                {
                    nodeExists = true;
                }
            }
            catch
            {
                // Nothing to do here; the element is added when it cannot be found.
            }


            // Existing fixators are never overwritten, so stored trafos and Show flags survive.
            // Each newly added fixator saves the file immediately.
            if ( nodeExists == false )
            {
                xml.createNode( string.Format( "Activity102/Articulator/{0}", tagNameOfFixator ) );

                XmlNode childNode = xml.createNode( string.Format( "Activity102/Articulator/{0}/Type", tagNameOfFixator ) );
                xml.createAttribute( childNode, "Value", nameOfFixator );

                childNode = xml.createNode( string.Format( "Activity102/Articulator/{0}/Show", tagNameOfFixator ) );
                // Show is written as lower-case "true" or "false". Readers compare it ignoring
                // case, so the "True" written by modifyFixatorShowValueInScannerXML matches as
                // well.
                xml.createAttribute( childNode, "Value", showInGUI.ToString().ToLowerInvariant() );

                childNode = xml.createNode( string.Format( "Activity102/Articulator/{0}/Trafo", tagNameOfFixator ) );
                xml.createAttribute( childNode, "Value", "" );

                childNode = xml.createNode( string.Format( "Activity102/Articulator/{0}/TrafoLower", tagNameOfFixator ) );
                xml.createAttribute( childNode, "Value", "" );

                childNode = xml.createNode( string.Format( "Activity102/Articulator/{0}/RelativeAxisPoint1", tagNameOfFixator ) );
                xml.createAttribute( childNode, "Value", kondlyePosition1 );

                childNode = xml.createNode( string.Format( "Activity102/Articulator/{0}/RelativeAxisPoint2", tagNameOfFixator ) );
                xml.createAttribute( childNode, "Value", kondlyePosition2 );

                xml.save();
            }
        }

        public enum AxisType
        {
            None = 0,
            Rotational = 1,
            Lateral = 2,
        };

        public enum ModelTraySystem
        {
            Undefined = 0,
            Splitex = 1,
            AdessoSplit = 2,
            MultiSplit = 3
        };

        private static DetectionRegion GetVinylAnyObjectInsertedDetectionRegion()
            => new DetectionRegion()
            {
                ZMin = Length.FromMillimeters( 10 ),
                Height = Length.FromMillimeters( 270 ),
                XYBoundary = DetectionRegion.CircleAround( new PointF( 0, 0 ), Length.FromCentimeters( 5 ), 30 ),
            };

        private static DetectionRegion GetVinylInteractionAreaDetectionRegion(Length offsetBetweenMainRotationAxisAndObjectMiddleInMillimeters, Length mountingPlateRadius)
            => new DetectionRegion()
            {
                ZMin = Length.FromMillimeters( 7 ),
                Height = Length.FromMillimeters( 270 ),
                XYBoundary = DetectionRegion.CircleSegment( new PointF( 0, (float)offsetBetweenMainRotationAxisAndObjectMiddleInMillimeters.Micrometers ), Length.FromCentimeters( 8 ), mountingPlateRadius + Length.FromCentimeters( 2 ), Angle.FromDegrees( -205 ), Angle.FromDegrees( 25 ), 40 ),
            };

        private static DetectionRegion[] GetVinylUXDInteriorProjectorCalibrationPlateTestRegions()
            =>                     new PointF[]
                    {
                        new PointF( -0.069f, -0.087f ),
                        new PointF( 0.14f, -0.063f ),
                        new PointF( -0.078f, 0.061f ),
                        new PointF( 0.14f, 0.058f )
                    }.Select( point => {
                        // The points are scaled by 1,000,000 into the same unit as the µm centre
                        // used by the interaction region. For example, 0.14 becomes 140000.
                        point = new PointF( point.X * 1000 * 1000, point.Y * 1000 * 1000 );
                        return new DetectionRegion()
                        {
                            ZMin = Length.FromCentimeters( 30 ),
                            Height = Length.FromCentimeters( 20 ),
                            XYBoundary = DetectionRegion.CircleAround( point, Length.FromMillimeters( 5 ), 40 ),
                        };
                    } )
                    .ToArray();
    }
        #endregion
}
