/*
 * Fills an ActionEventArgs for the dialog shown before a scan starts, with one public Configure
 * method per scan kind that sets fields such as title, message, scan target, and the texture,
 * height and presentation options. These values come from the measurement, the project model and
 * the device, sensor or OEM settings. Several methods also write the scan strategy, scan height or
 * presentation mode into the measurement, so they change the scan that follows as well as the
 * dialog. Localized text comes from one shared resource instance. The vestibular and vestibular
 * impression paths call ConfigureArgsForIntercuspArticulation when intercusp is possible, and its
 * title, message, target and button list replace the earlier ones; the impression path then sets
 * its own message and target again.
 */
using ActivityControl.Actions;
using System;
using System.Collections.Generic;
using static SO.Resources.ResourceManagerSettings;
using Action = ActivityControl.Actions.Action;

namespace Activity
{
    /// <summary>
    /// Code for creating ActionEventArgs for the different messages displayed 
    /// to user before scanning started.
    /// </summary>
    internal static class ActionEventArgsHelper
    {
        /// <summary>
        /// Shared resource instance that supplies the localized titles, messages and button texts;
        /// the class keeps no other state of its own.
        /// </summary>
        private static readonly SO.Resources.ResourceManager s_resources = SO.Resources.ResourceManager.Instance;

        ////////////// Equipment condition
        #region Support For IsEquipmentCondition MeasurementType >=27 & <=35

        /// <summary>
        /// Configure Arguments for certain movement marker Scan.
        /// </summary>
        public static void ConfigureArgsForMovementMarker(
            ActionEventArgs actionArgs)
        {
            // Only the title, message and texture flags are set; scan target, height and actions
            // keep whatever the args already held. Texture mode is shown and left selectable.
            actionArgs.Title = s_resources.MovementMarkerScan;
            actionArgs.Message = s_resources.TutorAdvice_InsertOKMovementMarkerScan;
            actionArgs.ShowTextureScanMode = true;
            actionArgs.FixedTextureScanMode = false;
        }

        #endregion Support For IsEquipmentCondition MeasurementType >=27 & <=35

        ////////////// MultiCase
        #region Support For IsMultiCaseMeasurement

        /// <summary>
        /// Configures the dialog for MultiCase, depending on the scan layer
        /// </summary>
        public static void ConfigureArgsForMultiScan(
            Measurement measurement,
            ActionEventArgs actionArgs)
        {
            // Only the message and texture flags depend on the scan layer. Preparation and Waxup
            // show the texture choice and keep it selectable; any other layer gets the preparation
            // message but leaves both texture flags as the args had them.
            switch (measurement.ScanInfo.ScanLayer)
            {
                case Tools.ScanLayerType.Preparation:
                    actionArgs.Message = s_resources.TutorAdvice_PlaceMultiCase;
                    actionArgs.ShowTextureScanMode = true;
                    actionArgs.FixedTextureScanMode = false;
                    break;
                case Tools.ScanLayerType.Waxup:
                    actionArgs.ShowTextureScanMode = true;
                    actionArgs.FixedTextureScanMode = false;
                    actionArgs.Message = s_resources.TutorAdvice_PlaceMultiCaseWaxup;
                    break;
                default:
                    actionArgs.Message = s_resources.TutorAdvice_PlaceMultiCase;
                    break;
            }

            // Title, strategy toggle and target are the same for every layer, so they are set
            // after the switch.
            actionArgs.Title = s_resources.MultiDie_Preparation;
            actionArgs.ShowEnhancedGlobalScanStrategyToggle = false;

            actionArgs.ScanTarget = Target.MultiDieHolder;

            // Holder and fixed height are set only for a MultiCaseMeasurement; for any other
            // measurement type both keep their previous values on the args.
            if (measurement is MultiCaseMeasurement multiCaseMeasurement)
            {
                // Height is locked only when IsAG is set and the measurement already carries a
                // scan height; with no stored height the user can still change it, even under
                // IsAG.
                actionArgs.FixedScanZPosition = SO.ApplicationSettings.Oem.OemSettings.IsAG && multiCaseMeasurement.ScanInfo.ScanZPosition.HasValue;
                actionArgs.MultiDieHolder = multiCaseMeasurement.Holder;
            }
        }

        #endregion Support For IsMultiCaseMeasurement

        ////////////// Correction Scan
        #region Support for Correction Scan

        /// <summary>
        /// Configures the dialog for Correctionscan
        /// </summary>
        public static void ConfigureArgsForCorrectionScan(Measurement measurement, ActionEventArgs actionArgs)
        {
            // The dialog is titled with the measurement's base file name, and texture mode is
            // shown but locked; no message or scan target is set here.
            actionArgs.Title = measurement.BaseFileName;
            actionArgs.ShowTextureScanMode = true;
            actionArgs.FixedTextureScanMode = true;
        }

        #endregion Support for Correction Scan
        
        ////////////// Additional Scan
        #region Support for Additional Scan - Universal

        /// <summary>
        /// Configures the dialog for an additional scan
        /// </summary>
        public static void ConfigureArgsForAdditionalScan(Measurement measurement, DentInfoModul.DentalJobType jobType, ActionEventArgs actionArgs)
        {
            actionArgs.Title = measurement.BaseFileName;
            actionArgs.Message = s_resources.AdditionalScan_Universal;

            // Job type picks the target: INTERMEDIATELY_JAW_CASE gives the lower jaw,
            // REGISTRATION_CASE the registration target, MULTI_DIE_CASE the holder. Any other job
            // type leaves ScanTarget as it was.
            if (jobType == DentInfoModul.DentalJobType.INTERMEDIATELY_JAW_CASE)
            {
                actionArgs.ScanTarget = Target.LowerJaw;
            }
            else if (jobType == DentInfoModul.DentalJobType.REGISTRATION_CASE)
            {
                actionArgs.ScanTarget = Target.Registration;
            }
            else if (jobType == DentInfoModul.DentalJobType.MULTI_DIE_CASE)
            {
                actionArgs.ScanTarget = Target.MultiDieHolder;
            }
            // Texture settings are applied for every job type, after the target choice.
            actionArgs.ShowTextureScanMode = true;
            actionArgs.FixedTextureScanMode = false;
        }

        #endregion Support for Additional Scan - Universal

        ////////////// Hybrid mode
        #region Support for Hybrid Mode

        /// <summary>
        /// Configure Arguments for hybrid Scan.
        /// </summary>
        public static void ConfigureArgsForHybridScan(
            Measurement measurement,
            ActionEventArgs actionArgs)
        {
            // Upper and lower hybrid types differ only in title, message and target; for any other
            // measurement type these three stay untouched, while the remaining settings below
            // still apply.
            if (measurement.MeasurementCategory.Type == TorneLin.MeasurementDescription.MeasurementType.HybridScanUpperJaw)
            {
                actionArgs.Title = s_resources.InsertDialogTitle_HybridScanUpper;
                // Under IsAG the message names the jaw; otherwise both jaws share the universal
                // plate message.
                actionArgs.Message = SO.ApplicationSettings.Oem.OemSettings.IsAG ? s_resources.INSERT_IMPRESSION_UPPER_MESSAGE : s_resources.ATTACH_IMPRESSION_TO_UNIVERSALPLATE_MESSAGE;
                actionArgs.ScanTarget = Target.HybridScanUpperJaw;
            }
            else if (measurement.MeasurementCategory.Type == TorneLin.MeasurementDescription.MeasurementType.HybridScanLowerJaw)
            {
                actionArgs.Title = s_resources.InsertDialogTitle_HybridScanLower;
                actionArgs.Message = SO.ApplicationSettings.Oem.OemSettings.IsAG ? s_resources.INSERT_IMPRESSION_LOWER_MESSAGE : s_resources.ATTACH_IMPRESSION_TO_UNIVERSALPLATE_MESSAGE;
                actionArgs.ScanTarget = Target.HybridScanLowerJaw;
            }
            actionArgs.FixedScanZPosition = false;
            // Height comes from the system's triple tray setting and stays adjustable, since
            // FixedScanZPosition was just cleared.
            actionArgs.ScanZPosition = (float?)Tools.SystemSettings.Instance.TripleTrayZ;
            actionArgs.ShowTextureScanMode = false;
            // Texture is forced to monochrome and hidden, so the user cannot pick another texture
            // mode for hybrid scans.
            actionArgs.SelectedTextureScanMode = SO.ScannerInfo.TextureScanMode.Monochrome;
            actionArgs.FixedTextureScanMode = true;
            actionArgs.ShowPresentationModeSelection = false;
            // The hybrid strategy is written into the measurement itself, so calling this method
            // changes the scan that follows, not just the dialog.
            measurement.ScanInfo.ScanStrategy = ScanStrategyExpert.GetHybridScanStrategy();
        }

        #endregion Support for Hybrid Mode

        ////////////// Copy Denture
        #region Support for Copy Denture
        /// <summary>
        /// Configure Arguments for copy denture definition scan.
        /// </summary>
        public static void ConfigureArgsForCopyDenture(
            ActionEventArgs actionArgs,
            TorneLin.MeasurementDescription.MeasurementType measurementType)
        {
            // One exception object is built up front and shared by all three switches. The first
            // switch throws for an unknown type before any field is assigned, so on failure the
            // args are left unchanged.
            var notImplementedException = new NotImplementedException("Trying to create a copy denture measurement for an unknown MeasurementType.");
            actionArgs.Title = measurementType switch
            {
                TorneLin.MeasurementDescription.MeasurementType.IsCopyDentureDefinitionUpper => s_resources.UpperJaw,
                TorneLin.MeasurementDescription.MeasurementType.IsCopyDentureDefinitionUpperClosed => s_resources.UpperJaw,
                TorneLin.MeasurementDescription.MeasurementType.IsCopyDentureDefinitionLower => s_resources.LowerJaw,
                TorneLin.MeasurementDescription.MeasurementType.IsCopyDentureDefinitionLowerClosed => s_resources.LowerJaw,
                TorneLin.MeasurementDescription.MeasurementType.IsDenturePhoto => s_resources.InsertDialogTitle_CopyDentureVestibular,
                _ => throw notImplementedException,
            };

            // Message follows open versus closed rather than jaw: both plain definitions get the
            // top message, both closed ones the bottom message, and the photo type the generic
            // message.
            actionArgs.Message = measurementType switch
            {
                TorneLin.MeasurementDescription.MeasurementType.IsCopyDentureDefinitionUpper => s_resources.InsertDialogMessage_DentureTop,
                TorneLin.MeasurementDescription.MeasurementType.IsCopyDentureDefinitionUpperClosed => s_resources.InsertDialogMessage_DentureBottom,
                TorneLin.MeasurementDescription.MeasurementType.IsCopyDentureDefinitionLower => s_resources.InsertDialogMessage_DentureTop,
                TorneLin.MeasurementDescription.MeasurementType.IsCopyDentureDefinitionLowerClosed => s_resources.InsertDialogMessage_DentureBottom,
                TorneLin.MeasurementDescription.MeasurementType.IsDenturePhoto => s_resources.INSERT_MESSAGE_GENERIC,
                _ => throw notImplementedException,
            };

            // Target also follows open versus closed. For example, IsCopyDentureDefinitionLower
            // maps to the upper denture platform target and IsCopyDentureDefinitionUpperClosed to
            // the lower one, while the title still names the jaw.
            actionArgs.ScanTarget = measurementType switch
            {
                TorneLin.MeasurementDescription.MeasurementType.IsCopyDentureDefinitionUpper => Target.DenturePlatformUpperJaw,
                TorneLin.MeasurementDescription.MeasurementType.IsCopyDentureDefinitionUpperClosed => Target.DenturePlatformLowerJaw,
                TorneLin.MeasurementDescription.MeasurementType.IsCopyDentureDefinitionLower => Target.DenturePlatformUpperJaw,
                TorneLin.MeasurementDescription.MeasurementType.IsCopyDentureDefinitionLowerClosed => Target.DenturePlatformLowerJaw,
                TorneLin.MeasurementDescription.MeasurementType.IsDenturePhoto => Target.DenturePhotoPosition,
                _ => throw notImplementedException,
            };

            // Only the visibility of the texture choice is set; whether it is fixed stays as the
            // args had it.
            actionArgs.ShowTextureScanMode = true;
        }

        #endregion Support for Copy Denture

        ////////////// Vestibular and articulator scan
        #region Support for Vestibular and Articulator scan

        /// <summary>
        /// Configures the vestibular scan.
        /// This is common for both normal vestibular and vestibular + articulator
        /// => For both there is the possibility to articulate
        /// </summary>
        public static void ConfigureArgsForVestibularScan(
            ViewModels.Osw.TabListVm tabListVm,
            TorneLin.DentalProjectModel projectModel,
            ActionEventArgs actionArgs,
            bool useFixator,
            bool autoArticulationFeatureUnlocked)
        {
            // Target, title and message come from one of three cases checked in order: a physical
            // articulator first; then resin articulation or no fixator, which gives the plain
            // vestibular target; otherwise the fixator setup.
            if (projectModel.Articulation.BasedOnPhysicalArticulator)
            {
                actionArgs.ScanTarget = Target.Articulator;
                actionArgs.Title = s_resources.Articulator;

                if (SO.ApplicationSettings.Oem.OemSettings.IsAG)
                {
                    actionArgs.Message = s_resources.TutorAdvice_PlaceVest_Articulator;
                }
                else
                {
                    // Outside IsAG, a scanner with a detachable spin axis gets a separate message
                    // instead of the usual articulator advice.
                    actionArgs.Message = SO.ScannerInfo.DeviceInfo.Current.HasDetachableSpinAxis
                    ? s_resources.ArticulatorScanButSpinAxisConnected
                    : s_resources.TutorAdvice_PlaceVest_Articulator;
                }

                if (!SO.ApplicationSettings.Oem.OemSettings.IsAG)
                {
                    // Outside IsAG the user may pick an articulator scan mode, preselected from
                    // the project's current mode. Selection is enabled only while neither the
                    // upper prepared tooth nor the vestibular measurement has left the Empty
                    // state.
                    actionArgs.ShowScanModeSelection = true;
                    actionArgs.AvailableScanModes = DetermineAvailableArticulators(projectModel);
                    actionArgs.PreselectedScanMode = projectModel.DentalDefinition.ScanMode;
                    actionArgs.EnableScanModeSelection = DetermineArticulatorSelectionEnabled(tabListVm.Measurements);
                } // There is no articulator selection for AG at all!
            }
            else if (projectModel.Articulation.Mode == TorneLin.Articulation.ArticulationMode.Resin || !useFixator)
            {
                actionArgs.ScanTarget = Target.Vestibular;
                actionArgs.Title = s_resources.Vestibular;
                actionArgs.Message = s_resources.TutorAdvice_PlaceVest_Rubberband;
            }
            else
            {
                actionArgs.ScanTarget = Target.VestibularFixator;
                actionArgs.Title = s_resources.FixatorScan;
                actionArgs.Message = s_resources.TutorAdvice_PlaceVest_Fixator;
            }

            // Strategy and height go into the current measurement and depend on the project's scan
            // mode and on whether a physical articulator is used. The dialog locks the height
            // exactly when ScanHeights returns a value.
            var measurement = tabListVm.CurrentMeasurement;
            var scanMode = projectModel.DentalDefinition.ScanMode;
            measurement.ScanInfo.ScanStrategy = ScanStrategyExpert.GetVestibularScanStrategy(scanMode, projectModel.Articulation.BasedOnPhysicalArticulator);
            measurement.ScanInfo.ScanZPosition = Workflow.ScanHeights.GetScanHeight(scanMode, projectModel.Articulation.BasedOnPhysicalArticulator);
            actionArgs.FixedScanZPosition = measurement.ScanInfo.ScanZPosition.HasValue;
            actionArgs.ShowPresentationModeSelection = false;
            // Default buttons are scan and cancel. The intercusp step below replaces this whole
            // list, so it has to stay after this assignment.
            actionArgs.Actions = new List<Action>
            {
                new Action(s_resources.Scan, ActionType.ScanBite, true, false),
                new Action(s_resources.CancelButton, ActionType.Cancel, false, true),
            };

            // When intercusp is possible, its configuration overwrites the target, title and
            // message chosen above, as well as the actions.
            if (IntercuspArticulationPossible(tabListVm, projectModel, autoArticulationFeatureUnlocked))
            {
                ConfigureArgsForIntercuspArticulation(projectModel, actionArgs);
            }

            // Under IsAG, texture and HD selection are hidden and texture is locked; otherwise
            // texture is shown and selectable. The intercusp configuration does not touch these
            // fields.
            if (SO.ApplicationSettings.Oem.OemSettings.IsAG)
            {
                actionArgs.ShowTextureScanMode = false;
                actionArgs.FixedTextureScanMode = true;
                actionArgs.ShowHDModeSelection = false;
            }
            else
            {
                actionArgs.ShowTextureScanMode = true;
                actionArgs.FixedTextureScanMode = false;
            }
        }

        /// <summary>
        /// Returns true only when the feature is unlocked, the current measurement is not an
        /// aesthetic plate, neither jaw is a full denture, and each tab not tied to a prepared
        /// tooth has a finished measurement. Example: a prepared-tooth tab plus one other tab whose
        /// measurement is Finished gives true; the same other tab in any other state gives false.
        /// </summary>
        private static bool IntercuspArticulationPossible(ViewModels.Osw.TabListVm tabVmList, TorneLin.DentalProjectModel projectModel, bool autoArticulationFeatureUnlocked)
        {
            if (!autoArticulationFeatureUnlocked)
            {
                return false;
            }

            if (tabVmList.CurrentMeasurement.MeasurementCategory.IsAestheticPlate)
            {
                return false;
            }

            if (projectModel.DentalDefinition.Jaws.Upper.IsFullDenture || projectModel.DentalDefinition.Jaws.Lower.IsFullDenture)
            {
                return false;
            }

            // intercusp is possible if every measurement of every tabVm (i.e. every tab) ...
            // * is of type 'prepared tooth' ...
            // * or has been scanned already
            bool intercuspPossible = true;
            // Prepared-tooth tabs are skipped whatever their state. The loop does not stop at the
            // first failing tab, but once the result is false it stays false.
            foreach (var tabVm in tabVmList.TabViewModels)
            {
                if (tabVm.AssociatedMeasurementType != TorneLin.MeasurementDescription.MeasurementType.IsPreparedToothUpperJaw &&
                    tabVm.AssociatedMeasurementType != TorneLin.MeasurementDescription.MeasurementType.IsPreparedToothLowerJaw)
                {
                    // Only the first measurement of the tab's type is looked up, so when several
                    // share a type only that first one's state counts.
                    var measurement = tabVmList.Measurements.GetFirstOfType(tabVm.AssociatedMeasurementType);
                    // A tab counts as scanned only once its scan is finished; a missing
                    // measurement or any other state blocks intercusp. With no tabs at all the
                    // loop leaves the result true.
                    if (measurement == null || measurement.ScanState != ScanState.Finished)
                    {
                        intercuspPossible = false;
                    }
                }
            }

            return intercuspPossible;
        }

        /// <summary>
        /// Without a provider, every articulator mode is offered. A provider project whose category
        /// matches the family checked below gets that family's list. Any other project gets a
        /// one-entry list holding its current mode, so the user sees only that mode.
        /// </summary>
        private static List<Tools.ScanModeTypes> DetermineAvailableArticulators(TorneLin.DentalProjectModel projectModel)
        {
            if (projectModel.Provider == TorneLin.DentalProjectProvider.None)
            {
                return DentInfoModul.DentalScanOptions.AllArticulators;
            }

            if (projectModel.DentalDefinition.WelnodorCategory == DentInfoModul.WelnodorScanModeCategory.ArtexFamily)
            {
                return DentInfoModul.DentalScanOptions.Welnodor_Articulator_ArtexFamily;
            }

            return new List<Tools.ScanModeTypes> { projectModel.DentalDefinition.ScanMode };
        }

        /// <summary>
        /// A missing measurement counts as not scanned. Example: vestibular absent and upper prep
        /// Empty gives true; upper prep in any other state gives false. Lower-jaw prepared tooth
        /// measurements are not checked here.
        /// </summary>
        private static bool DetermineArticulatorSelectionEnabled(IEnumerable<Measurement> existingMeasurements)
        {
            Measurement prepMeasurement = existingMeasurements.GetFirstOfType(TorneLin.MeasurementDescription.MeasurementType.IsPreparedToothUpperJaw);
            Measurement vestibularMeasurement = existingMeasurements.GetFirstOfType(TorneLin.MeasurementDescription.MeasurementType.IsVestibular);

            bool vestibularAlreadyScannedOnArticulator = vestibularMeasurement != null && vestibularMeasurement.ScanState != ScanState.Empty;
            bool prepAlreadyScannedOnArticulator = prepMeasurement != null && prepMeasurement.ScanState != ScanState.Empty;

            return !vestibularAlreadyScannedOnArticulator && !prepAlreadyScannedOnArticulator;
        }

        #endregion Support for Vestibular and Articulator scan

        ////////////// Aesthetic plate scan with and without Articulator
        #region Support for Aesthetic plate scan with and without Articulator

        /// <summary>
        /// Configures for a single jaw aesthetic plate scan
        /// </summary>
        public static void ConfigureArgsForSingleJawAestheticPlateScan(
            Measurement measurement,
            ActionEventArgs actionArgs)
        {
            // Target depends on the category's upper-jaw flag. The strategy is set to a fixed name
            // on the measurement, neither height nor texture is locked, and texture visibility
            // keeps its earlier value.
            actionArgs.Title = s_resources.AestheticPlate;
            actionArgs.Message = s_resources.TutorAdvice_PlaceAestheticPlate_SingleJaw;
            actionArgs.ScanTarget = measurement.MeasurementCategory.IsUpperJaw ? Target.AestheticPlateUpperJaw : Target.AestheticPlateLowerJaw;
            measurement.ScanInfo.ScanStrategy = "RegistrarToothlessSingleJaw";
            actionArgs.FixedScanZPosition = false;
            actionArgs.FixedTextureScanMode = false;
            actionArgs.ShowPresentationModeSelection = false;
        }

        /// <summary>
        /// Configures the aesthetic plate scan.
        /// This is common for both aestheitc plate with Articulator and normal aesthetic plate
        /// </summary>
        public static void ConfigureArgsForAestheticPlateScan(
            ViewModels.Osw.TabListVm tabListVm,
            TorneLin.DentalProjectModel projectModel,
            ActionEventArgs actionArgs)
        {
            var measurement = tabListVm.CurrentMeasurement;
            // With a physical articulator the plate is placed in the articulator, otherwise
            // unarticulated; the title is the same either way.
            if (projectModel.Articulation.BasedOnPhysicalArticulator)
            {
                actionArgs.Message = s_resources.TutorAdvice_PlaceAestheticPlate_Articulator;
                actionArgs.ScanTarget = Target.AestheticPlateInArticulator;
            }
            else
            {
                actionArgs.Message = s_resources.TutorAdvice_PlaceAestheticPlate;
                actionArgs.ScanTarget = Target.AestheticPlateUnarticulated;
            }
            actionArgs.Title = s_resources.AestheticPlate;

            var scanMode = projectModel.DentalDefinition.ScanMode;
            // Strategy and height depend on scan mode and articulator use as in the vestibular
            // scan, and the dialog locks the height only when a height was returned.
            measurement.ScanInfo.ScanStrategy =
                ScanStrategyExpert.GetRegistrarToothlessScanStrategy(
                scanMode,
                projectModel.Articulation.BasedOnPhysicalArticulator);
            measurement.ScanInfo.ScanZPosition = Workflow.ScanHeights.GetScanHeight(scanMode, projectModel.Articulation.BasedOnPhysicalArticulator);
            actionArgs.FixedScanZPosition = measurement.ScanInfo.ScanZPosition.HasValue;
            actionArgs.ShowTextureScanMode = true;
            actionArgs.FixedTextureScanMode = false;
            actionArgs.ShowPresentationModeSelection = false;

            // Scan mode selection mirrors the vestibular scan: only with a physical articulator
            // and outside IsAG. Unlike the vestibular path, there is no intercusp check or IsAG
            // texture override here.
            if (projectModel.Articulation.BasedOnPhysicalArticulator)
            {
                if (SO.ApplicationSettings.Oem.OemSettings.IsAG)
                {
                    // no scan mode selection for articulators on AG
                }
                else
                {
                    actionArgs.ShowScanModeSelection = true;
                    actionArgs.AvailableScanModes = DetermineAvailableArticulators(projectModel);
                    actionArgs.PreselectedScanMode = scanMode;
                    actionArgs.EnableScanModeSelection = DetermineArticulatorSelectionEnabled(tabListVm.Measurements);
                }
            }
        }
        #endregion Support for Aesthetic plate scan with and without Articulator

        ////////////// Vestibular impression scan
        #region Support for Vestibular impression scan

        /// <summary>
        /// Configures the vestibular impression scan.
        /// </summary>
        public static void ConfigureArgsForVestibularImpressionScan(
            ViewModels.Osw.TabListVm tabListVm,
            TorneLin.DentalProjectModel projectModel,
            ActionEventArgs actionArgs,
            bool autoArticulationFeatureUnlocked)
        {
            // Height is stored in the measurement, yet the dialog leaves it adjustable, unlike the
            // vestibular scan, which locks it whenever a height exists.
            tabListVm.CurrentMeasurement.ScanInfo.ScanZPosition = Workflow.ScanHeights.GetScanHeight(
                projectModel.DentalDefinition.ScanMode, projectModel.Articulation.BasedOnPhysicalArticulator);
            actionArgs.FixedScanZPosition = false;
            actionArgs.ShowPresentationModeSelection = false;

            actionArgs.ShowTextureScanMode = true;
            actionArgs.FixedTextureScanMode = false;
            // Texture, binning and camera mode are preselected from the project's dental
            // definition. HD selection appears only when the current sensor reports binning as
            // available.
            actionArgs.SelectedTextureScanMode = projectModel.DentalDefinition.TextureMode;
            actionArgs.ShowHDModeSelection = SO.SensorInfo.SensorProperties.Current.isBinningAvailable();
            actionArgs.SelectedBinningMode = projectModel.DentalDefinition.CameraBinningMode;
            actionArgs.CameraMode = projectModel.DentalDefinition.CameraMode;

            // With intercusp, the intercusp configuration supplies the title and buttons; then
            // message and target are replaced with the impression text and the vestibular target,
            // overriding the articulator target it may have set. Without intercusp, the args keep
            // whatever actions they held.
            if (IntercuspArticulationPossible(tabListVm, projectModel, autoArticulationFeatureUnlocked))
            {
                ConfigureArgsForIntercuspArticulation(projectModel, actionArgs);
                actionArgs.Message = s_resources.INTERCUSP_INSERTDIALOG_TEXT_IMPRESSION;
                actionArgs.ScanTarget = Target.Vestibular;
            }
            else
            {
                actionArgs.Title = s_resources.BiteVestibular;
                actionArgs.Message = s_resources.INSERT_MESSAGE_GENERIC;
                actionArgs.ScanTarget = Target.ImpressionVestibular;
            }
        }

        #endregion Support for Vestibular impression scan

        ////////////// Antagonist scan - Situ & Waxup
        #region Support for Antagonist scan - Situ & Waxup

        /// <summary>
        /// Configures a scan of the opposing jaw.
        /// </summary>
        public static void ConfigureArgsForAntagonistScan(Measurement measurement, ActionEventArgs actionArgs)
        {
            // Title is always the mushbite text; only the message varies.
            actionArgs.Title = s_resources.Mushbite;

            if (!SO.ApplicationSettings.Oem.OemSettings.IsAG)
            {
                // Outside IsAG, the localized jaw name is formatted into one message template;
                // under IsAG a separate message exists per jaw.
                var jaw = measurement.MeasurementCategory.IsUpperJaw ? s_resources.UpperJaw : s_resources.LowerJaw;
                actionArgs.Message = string.Format(s_resources.INSERT_JAW_WITH_MUSHBITE, jaw);
            }
            else
            {
                actionArgs.Message = measurement.MeasurementCategory.IsUpperJaw ? s_resources.APPLY_LAYER_MUSHBITE_UPPER_JAW : s_resources.APPLY_LAYER_MUSHBITE_LOWER_JAW;
            }

            // Target comes from the dental arch's jaw type, while the message uses the category's
            // upper-jaw flag; any jaw type other than LowerJaw gives the upper target.
            actionArgs.ScanTarget = measurement.DentalArch.JawType == DentInfoModul.JawType.LowerJaw ? Target.LowerJaw : Target.UpperJaw;
            actionArgs.ShowTextureScanMode = true;
            actionArgs.FixedTextureScanMode = false;
            // Presentation mode is reset to its default on the measurement, and the mushbite
            // strategy is written into it.
            measurement.ScanInfo.PresentationMode = Tools.PresentationType.DefaultValue;
            measurement.ScanInfo.ScanStrategy = ScanStrategyExpert.GetMushBiteScanStrategy();
        }

        /// <summary>
        /// Configure Arguments for waxup Scan.
        /// </summary>
        public static void ConfigureArgsForWaxUp(
            Measurement measurement, ActionEventArgs actionArgs)
        {
            // Jaw name from the category's upper-jaw flag is formatted into the wax-up instruction
            // text.
            var jaw = measurement.MeasurementCategory.IsUpperJaw
                        ? s_resources.UpperJaw : s_resources.LowerJaw;
            actionArgs.Title = s_resources.WaxUp;
            actionArgs.ShowEnhancedGlobalScanStrategyToggle = true;
            actionArgs.Message = String.Format(s_resources.Waxup_JawScan_Instructions, jaw);

            actionArgs.ScanTarget =
                measurement.DentalArch.JawType == DentInfoModul.JawType.LowerJaw
                ? Target.LowerJaw : Target.UpperJaw;

            actionArgs.ShowTextureScanMode = true;
            actionArgs.FixedTextureScanMode = false;
            actionArgs.ShowPresentationModeSelection = true;
            // Presentation types are appended to the list the args already hold rather than
            // replacing it, so None and SemiContour follow any earlier entries.
            actionArgs.availablePresentationTypes.Add(Tools.PresentationType.None);
            actionArgs.availablePresentationTypes.Add(Tools.PresentationType.SemiContour);

            // Contour is added unless the current device is the specific model flagged here and
            // lacks the impression upgrade; that model with the upgrade, or any other device, gets
            // Contour.
            if (!SO.ScannerInfo.DeviceInfo.Current.IsCeramillMapFX ||
                SO.ScannerInfo.DeviceInfo.Current.MapFxImpressionUpgradeAvailable)
            {
                actionArgs.availablePresentationTypes.Add(Tools.PresentationType.Contour);
            }
            // Wax-up sets the strategy as a fixed name on the measurement.
            measurement.ScanInfo.ScanStrategy = "WaxUp";
        }

        /// <summary>
        /// Configures the dialog for Abutmentscan
        /// </summary>
        public static void ConfigureArgsForAbutment(
            Measurement measurement, ActionEventArgs actionArgs)
        {
            var jaw = measurement.MeasurementCategory.IsUpperJaw
                         ? s_resources.UpperJaw : s_resources.LowerJaw;
            // Same layout as the wax-up setup, with the scanbody title and the fixed Analog
            // strategy; under IsAG the message is a fixed text without the jaw name.
            actionArgs.Title = s_resources.ScanbodyScan;
            actionArgs.ShowEnhancedGlobalScanStrategyToggle = true;
            actionArgs.Message = SO.ApplicationSettings.Oem.OemSettings.IsAG ?
                s_resources.APPLY_LAYER_SCANBODY :
                String.Format(s_resources.Scanbody_JawScan_Instructions, jaw);

            actionArgs.ScanTarget = measurement.DentalArch.JawType == DentInfoModul.JawType.LowerJaw ?
                Target.LowerJaw : Target.UpperJaw;

            actionArgs.ShowTextureScanMode = true;
            actionArgs.FixedTextureScanMode = false;
            actionArgs.ShowPresentationModeSelection = true;
            // As in the wax-up setup, entries are appended to the existing list, and Contour
            // depends on the same device check.
            actionArgs.availablePresentationTypes.Add(Tools.PresentationType.None);
            actionArgs.availablePresentationTypes.Add(Tools.PresentationType.SemiContour);

            if (!SO.ScannerInfo.DeviceInfo.Current.IsCeramillMapFX ||
                SO.ScannerInfo.DeviceInfo.Current.MapFxImpressionUpgradeAvailable)
            {
                actionArgs.availablePresentationTypes.Add(Tools.PresentationType.Contour);
            }
            measurement.ScanInfo.ScanStrategy = "Analog";
        }

        /// <summary>
        /// Configure Arguments for situ Scan.
        /// </summary>
        public static void ConfigureArgsForSitu(
            Measurement measurement, ActionEventArgs actionArgs)
        {
            // Follows the antagonist setup: a jaw-formatted message outside IsAG, a per-jaw
            // message under IsAG, presentation reset to default and a fixed Situ strategy.
            actionArgs.Title = s_resources.Situ;
            actionArgs.ShowEnhancedGlobalScanStrategyToggle = true;
            if (!SO.ApplicationSettings.Oem.OemSettings.IsAG)
            {
                var jaw = measurement.MeasurementCategory.IsUpperJaw ? s_resources.UpperJaw : s_resources.LowerJaw;
                actionArgs.Message = string.Format(s_resources.INSERT_SITU_FOR_JAW, jaw);
            }
            else
            {
                actionArgs.Message = measurement.MeasurementCategory.IsUpperJaw ? s_resources.APPLY_LAYER_SITU_UPPER_JAW : s_resources.APPLY_LAYER_SITU_LOWER_JAW;
            }
            actionArgs.ScanTarget = measurement.DentalArch.JawType == DentInfoModul.JawType.LowerJaw
                ? Target.LowerJaw : Target.UpperJaw;
            actionArgs.ShowTextureScanMode = true;
            actionArgs.FixedTextureScanMode = false;
            measurement.ScanInfo.PresentationMode = Tools.PresentationType.DefaultValue;
            measurement.ScanInfo.ScanStrategy = "Situ";
        }

        /// <summary>
        /// Configure Arguments for gingiva Scan.
        /// </summary>
        public static void ConfigureArgsForGingivaScan(
            Measurement measurement, ActionEventArgs actionArgs)
        {
            // Message picks a per-jaw gingiva text with no IsAG distinction; presentation is reset
            // and the strategy is set to a fixed name.
            actionArgs.Title = s_resources.Gingiva;
            actionArgs.ShowEnhancedGlobalScanStrategyToggle = true;
            actionArgs.Message = measurement.MeasurementCategory.IsUpperJaw ?
                s_resources.APPLY_GINGIVA_UPPER_JAW : s_resources.APPLY_GINGIVA_LOWER_JAW;
            actionArgs.ScanTarget = measurement.DentalArch.JawType == DentInfoModul.JawType.LowerJaw
                ? Target.LowerJaw : Target.UpperJaw;
            actionArgs.ShowTextureScanMode = true;
            actionArgs.FixedTextureScanMode = false;
            measurement.ScanInfo.PresentationMode = Tools.PresentationType.DefaultValue;
            measurement.ScanInfo.ScanStrategy = "Gingiva";
        }

        #endregion Antagonist and Insert Scan
        
        ////////////// Master scan
        #region Support for Master scan

        /// <summary>
        /// Configure Arguments for jaw definition scan.
        /// </summary>
        public static void ConfigureArgsForMaster(
            Measurement measurement,
            DentInfoModul.DentalDefinition dentalDefinition,
            ActionEventArgs actionArgs)
        {
            string jaw;
            jaw = measurement.MeasurementCategory.IsUpperJaw ? s_resources.UpperJaw : s_resources.LowerJaw;
            actionArgs.Title = jaw;
            actionArgs.ShowEnhancedGlobalScanStrategyToggle = true;

            // The strategy toggle is hidden when either jaw of the definition is an aesthetic
            // plate, even if this measurement is for the other jaw.
            if (dentalDefinition.Jaws.Upper.IsAestheticPlate || dentalDefinition.Jaws.Lower.IsAestheticPlate)
            {
                actionArgs.ShowEnhancedGlobalScanStrategyToggle = false;
            }

            // Suffixes go only into the local text used for the message at the end; the title was
            // already set from the bare name. Example: an upper jaw with both a titan base and a
            // substructure yields the upper jaw text, a space, the titan base text, a space and
            // the substructure text.
            if (measurement.DentalArch.IsWithTitanbase())
            {
                jaw = jaw + " " + s_resources.TITANBASE;
            }

            if (measurement.DentalArch.IsWithSubStructure())
            {
                jaw = jaw + " " + s_resources.SubStructure;
            }

            // for special situations (photo scan, welnodor), there are no presentation types to select. Hide this element.
            actionArgs.ShowPresentationModeSelection =
                measurement.ScanInfo.PresentationMode != Tools.PresentationType.DefaultValue &&
                measurement.ScanInfo.PresentationMode != Tools.PresentationType.Presentations;

            // The list is replaced here, not appended to, with the presentation types valid for
            // the project's options, and only when the selection is shown.
            if (actionArgs.ShowPresentationModeSelection)
            {
                // The jaw for the presentation list comes from the measurement type: only
                // LowerJaw picks the lower jaw, every other type the upper.
                actionArgs.availablePresentationTypes =
                    DentInfoModul.DentalExpert.GetValidProjectOptions(dentalDefinition)
                    .GetValidPresentationTypes(
                        measurement.MeasurementCategory.Type == TorneLin.MeasurementDescription.MeasurementType.LowerJaw ?
                        DentInfoModul.JawType.LowerJaw : DentInfoModul.JawType.UpperJaw);
            }

            actionArgs.ScanTarget = measurement.DentalArch.JawType == DentInfoModul.JawType.LowerJaw
                ? Target.LowerJaw : Target.UpperJaw;
            // Texture stays selectable and height adjustable. The message is built last because it
            // needs the jaw text with all its suffixes.
            actionArgs.ShowTextureScanMode = true;
            actionArgs.FixedTextureScanMode = false;
            actionArgs.FixedScanZPosition = false;
            actionArgs.Message = String.Format(s_resources.APPLY_JAW, jaw);
        }
        #endregion Support for Master scan

        ////////////// Impression scan
        #region Support for Impression scan

        /// <summary>
        /// Configure Arguments for Impression Scan.
        /// </summary>
        public static void ConfigureArgsForImpressionScan(
            Measurement measurement,
            TorneLin.DentalProjectModel projectModel,
            ActionEventArgs actionArgs)
        {
            var isUpperJaw = measurement.MeasurementCategory.IsUpperJaw;
            actionArgs.Title = isUpperJaw ? s_resources.UpperJaw : s_resources.LowerJaw;
            // Under IsAG the message is chosen per jaw; otherwise both jaws share the universal
            // plate message.
            actionArgs.Message = SO.ApplicationSettings.Oem.OemSettings.IsAG ?
                isUpperJaw ? s_resources.INSERT_IMPRESSION_UPPER_MESSAGE : s_resources.INSERT_IMPRESSION_LOWER_MESSAGE
                : s_resources.ATTACH_IMPRESSION_TO_UNIVERSALPLATE_MESSAGE;
            // Among these methods, only this one sets the action context, here to FinishStage.
            actionArgs.ActionContext = Context.FinishStage;
            actionArgs.ScanTarget = isUpperJaw ?
                Target.ImpressionUpperJaw : Target.ImpressionLowerJaw;
            actionArgs.ShowEnhancedGlobalScanStrategyToggle = false;
            actionArgs.ShowPresentationModeSelection = false;
            actionArgs.ShowTextureScanMode = true;
            actionArgs.FixedTextureScanMode = false;
            actionArgs.FixedScanZPosition = false;
            // Height is the system's standard height and remains adjustable. The strategy is
            // computed from the project, the arch and whether it is the lower jaw.
            actionArgs.ScanZPosition = (float?)Tools.SystemSettings.Instance.StandardZ;
            measurement.ScanInfo.ScanStrategy = ScanStrategyExpert.GetImpressionScanStrategy(
                projectModel,
                measurement.DentalArch,
                measurement.DentalArch.JawType == DentInfoModul.JawType.LowerJaw);  // this impression is used for editing eg. the margins (switch measurement for vestibular to impression measurement for preps)
        }
        #endregion Impression scan

        ////////////// Intercusp
        #region Support for Intercusp

        public static void ConfigureArgsForIntercuspArticulation(
            TorneLin.DentalProjectModel projectModel, 
            ActionEventArgs actionArgs)
        {
            var okButtonString = s_resources.Scan;

            // The scan button text defaults to the generic scan text and is replaced only when the
            // resource settings' OEM is PRESIDENT.
            bool isOEMSyledex = s_resources.Settings.OEM == OEMs.PRESIDENT;

            // Physical articulator projects target the articulator, with a message that depends on
            // a detachable spin axis; all others get the vestibular target with the occlusion
            // message.
            if (projectModel.Articulation.BasedOnPhysicalArticulator)
            {
                actionArgs.ScanTarget = Target.Articulator;
                actionArgs.Title = s_resources.Articulator;

                actionArgs.Message = SO.ScannerInfo.DeviceInfo.Current.HasDetachableSpinAxis ? 
                    s_resources.AutoArticulation_DetachableSpinAxis_Advice : 
                    s_resources.INTERCUSP_INSERTDIALOG_TEXT_ARTICULATOR;

                if (isOEMSyledex)
                {
                    okButtonString = s_resources.ARTICULATOR_INSERTDIALOG_BUTTON_TEXT;
                }
            }
            else
            {
                actionArgs.ScanTarget = Target.Vestibular;
                actionArgs.Title = s_resources.Vestibular;
                actionArgs.Message = s_resources.INTERCUSP_INSERTDIALOG_TEXT_OCCLUSION;

                if (isOEMSyledex)
                {
                    okButtonString = s_resources.VESTIBULAR_INSERTDIALOG_BUTTON_TEXT;
                }
            }

            // Replaces any earlier action list with three buttons: scan bite using the chosen
            // text, open intercusp, and cancel.
            var actions = new List<Action>
            {
                new Action(okButtonString, ActionType.ScanBite, true, false),
                new Action(s_resources.INTERCUSP_INSERTDIALOG_BUTTON_TEXT, ActionType.OpenIntercusp, false, false),
                new Action(s_resources.CancelButton, ActionType.Cancel, false, true),
            };
            actionArgs.Actions = actions;
        }
        #endregion Support for Intercusp
    }
}
