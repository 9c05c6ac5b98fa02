using SO.ApplicationSettings.Oem;
using SO.HardwareDb;
using SO.Logging;
using SO.ScannerInfo;
using System;
using System.Collections.Generic;
using System.Linq;
using Tools;

namespace DentInfoModul
{
    public static class DentalExpert
    {
        #region Validity and Scan Mode Calculation Methods
        /// <summary>
        /// returns true if the scan mode contains additional scan layers like gingiva
        /// </summary>
        /// <returns></returns>
        public static bool IsWithScanLayers(DentalDefinition dentalDefinition)
        {
            // A movement marker scan always counts as an extra layer, whatever the teeth say.
            if (dentalDefinition.MovementMarkerScan)
            {
                return true;
            }

            // Situ counts as a scan layer here but not in
            // ContainsAdditionalScanLayersOtherThanSitu; an implant preparation also counts as a
            // layer.
            bool situ = (dentalDefinition.Jaws.Upper.Teeth.Any(tooth => (tooth.Gingiva || tooth.Waxup || tooth.Situ || (tooth.Preparation == PreparationType.Implant))));
            bool scaniLayers = (dentalDefinition.Jaws.Lower.Teeth.Any(tooth => (tooth.Gingiva || tooth.Waxup || tooth.Situ || (tooth.Preparation == PreparationType.Implant))));
            return situ || scaniLayers;
        }

        public static bool ContainsAdditionalScanLayersOtherThanSitu(DentalDefinition dentalDefinition)
        {
            if (dentalDefinition.MovementMarkerScan)
            {
                return true;
            }

            // Same test as IsWithScanLayers minus Situ, so full impression scans still allow situ
            // teeth.
            bool situ = (dentalDefinition.Jaws.Upper.Teeth.Any(tooth => (tooth.Gingiva || tooth.Waxup || (tooth.Preparation == PreparationType.Implant))));
            bool scaniLayers = (dentalDefinition.Jaws.Lower.Teeth.Any(tooth => (tooth.Gingiva || tooth.Waxup || (tooth.Preparation == PreparationType.Implant))));
            return situ || scaniLayers;
        }

        /// <summary>
        /// whether or not the scan mode is articulated
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static bool IsArticulated(ScanModeTypes type)
        {
            // Relies on the enum order: every value from ArtexAlone through ArtexWithAntagonist is
            // articulated, so inserting a new value inside that range makes it articulated too.
            if (((type >= ScanModeTypes.ArtexAlone) && (type <= ScanModeTypes.ArtexWithAntagonist)) || (type == ScanModeTypes.ArtexVision))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Method for verifying if any tooth of either jaw has an aesthetic plate.
        /// </summary>
        /// <param name="dentalDefinition"></param>
        /// <returns></returns>
        public static bool IsWithAestheticPlate(DentalDefinition dentalDefinition)
        {
            // Assumes both jaws hold at least 16 teeth; a shorter Teeth list throws here.
            for (int index = 0; index < 16; ++index)									   //go through every tooth
            {
                if (dentalDefinition.Jaws.Upper.Teeth[index].AestheticPlate || dentalDefinition.Jaws.Lower.Teeth[index].AestheticPlate)
                {
                    return true;
                }
            }
            return false;
        }

        public static bool IsAmbiguousAllInOrRegisteredJaws(DentalDefinition dentalDefinition)
        {
            // True when AllIn would be possible but the project currently sits on one of the
            // two-jaw modes, meaning the user could still pick either.
            return (FulfillsAllInRequirements(dentalDefinition)
                    && ((dentalDefinition.ScanMode == ScanModeTypes.TwoJawsInOcclusion)
                    || (dentalDefinition.ScanMode == ScanModeTypes.RegisteredJaws)));
        }

        public static bool IsAmbiguousFullImpressionOrFullImpressionInOcclusion(DentalDefinition dentalDefinition)
        {
            // Both jaws must carry scan data and neither may be a copy denture before in-occlusion
            // becomes a real alternative to a plain full impression scan.
            return (dentalDefinition.ScanMode == ScanModeTypes.FullImpression)
                    && (dentalDefinition.Jaws.Lower.PresentationMode != PresentationType.NoScanData)
                    && (dentalDefinition.Jaws.Upper.PresentationMode != PresentationType.NoScanData)
                    && (dentalDefinition.Jaws.Upper.IsCopyDenture == false)
                    && (dentalDefinition.Jaws.Lower.IsCopyDenture == false);
        }

        /// <summary>
        /// returns true if more than one ARTEX scan mode is valid
        /// </summary>
        /// <returns></returns>
        public static bool IsMoreThenOneArtexScanModeAvailable(DentalDefinition dentalDefinition)
        {
            // The count test uses the whole static Artex family list, not the options valid for
            // this project.
            return DentalScanOptions.Welnodor_Articulator_ArtexFamily.Contains(dentalDefinition.ScanMode) && (DentalScanOptions.Welnodor_Articulator_ArtexFamily.Count > 1);
        }

        /// <summary>
        /// returns true if the scan mode is two jaws in occlusion and more than one scan mode is valid
        /// </summary>
        /// <returns></returns>
        public static bool IsMoreThenOneTwoJawsInOcclusionScanModeAvailable(DentalDefinition dentalDefinition)
        {
            // Recomputes the full project options on every call.
            return (dentalDefinition.ScanMode == ScanModeTypes.TwoJawsInOcclusion) && (DentalExpert.GetValidProjectOptions(dentalDefinition).ValidScanModes.Count > 1);
        }

        /// <summary>
        /// determines whether a scan project is viable for ALL IN scanning
        /// </summary>
        /// <param name="dentalDefinition"></param>
        /// <returns></returns>
        public static bool FulfillsAllInRequirements(DentalDefinition dentalDefinition)
        {
            //First: category checks
            //Check: if the device supports All in scanning
            if (DeviceInfo.HasAllInScanFeature == false) { return false; }
            //Check: if the device is a mini -> then All in is not permitted
            if (DeviceInfo.Current.IsMini == true) { return false; }
            //Check: if the upper OR lower jaw is empty
            if (dentalDefinition.Jaws.Upper.IsEmpty || dentalDefinition.Jaws.Lower.IsEmpty) { return false; }
            //Check: if either jaw contains false teeth
            var forbiddenTypes = new List<ReconstructionType>() { ReconstructionType.BarPillar, ReconstructionType.BarSegment, ReconstructionType.AnatomicWaxup, ReconstructionType.ReducedWaxup, ReconstructionType.WaxupPontic, ReconstructionType.BiteSplint, ReconstructionType.BiteSplintGap, ReconstructionType.ProvisionalCrown, ReconstructionType.ProvisionalPontic, ReconstructionType.ProstheticTooth, ReconstructionType.PrimaryTelescope, ReconstructionType.SecondaryTelescope, ReconstructionType.PartialFramework };
            // Any single forbidden reconstruction in either jaw rules out AllIn.
            if ((dentalDefinition.Jaws.Upper.Teeth.Any(t => forbiddenTypes.Contains(t.Reconstruction))) ||
                (dentalDefinition.Jaws.Lower.Teeth.Any(t => forbiddenTypes.Contains(t.Reconstruction))))
            {
                return false;
            }
            //Check: if either jaw contains scan layers
            if (IsWithScanLayers(dentalDefinition)) { return false; }

            //Check: no more teeth than the universal plate offers
            int selectedTeeth = CountTeethToBePresentedForAllIn(dentalDefinition);
            // Example: a plate with 10 bounding volumes allows 8 teeth. Throws if the accessory
            // list has no plate under this key.
            int maxAvailableTeeth = Reader.ReadAccessories().AllInUniversalPlates["All-In Universal Plate"].AllInBoundingVolumesList.Count - 2;  // all in universal plate has 2 scan files which are not attached to teeth
            // Zero presented teeth also rules out AllIn, even if both jaws are otherwise filled.
            return (selectedTeeth <= maxAvailableTeeth) && (selectedTeeth != 0);
        }

        /// <summary>
        /// determines whether the DentalDefinition makes for a viable triple tray scan
        /// </summary>
        /// <param name="dentalDefinition"></param>
        /// <returns></returns>
        public static bool FulfillsTripleTrayRequirements(DentalDefinition dentalDefinition)
        {
            if (DeviceInfo.Current.IsSoMini)          //no triple tray with so mini
            {
                return false;
            }
            // Needs content in both jaws and no scan layers of any kind, situ included.
            return (!IsWithScanLayers(dentalDefinition) && !dentalDefinition.Jaws.Upper.IsEmpty && !dentalDefinition.Jaws.Lower.IsEmpty);
        }

        /// <summary>
        /// determines whether the DentalDefinition makes for a viable full impression scan
        /// </summary>
        /// <param name="dentalDefinition"></param>
        /// <returns></returns>
        public static bool FulfillsFullImpressionRequirements(DentalDefinition dentalDefinition)
        {
            // Only one jaw needs content; situ teeth are allowed.
            return (!ContainsAdditionalScanLayersOtherThanSitu(dentalDefinition) && (!dentalDefinition.Jaws.Upper.IsEmpty || !dentalDefinition.Jaws.Lower.IsEmpty));
        }

        public static bool FulfillsFullImpressionInOcclusionRequirements(DentalDefinition dentalDefinition)
        {
            // The in-occlusion variant also needs both jaws filled.
            return (FulfillsFullImpressionRequirements(dentalDefinition) && !dentalDefinition.Jaws.Upper.IsEmpty && !dentalDefinition.Jaws.Lower.IsEmpty);
        }

        public static bool FulfillsBalticDentureRequirements(DentalDefinition dentalDefinition)
        {
            if (DeviceInfo.Current.IsSoMini)
            {
                return false;
            }

            if (IsWithScanLayers(dentalDefinition))
            {
                return false;
            }

            // Both jaws must be full dentures; one full denture opposite natural teeth is not
            // enough.
            return (dentalDefinition.Jaws.Upper.IsFullDenture &&
                    dentalDefinition.Jaws.Lower.IsFullDenture);
        }

        public static bool FulfillsAestheticPlateRequirements(DentalDefinition dentalDefinition)
        {

            // Aesthetic plates are only offered with articulated modes or an upper jaw scan.
            return (IsArticulated(dentalDefinition.ScanMode) ||
                    (dentalDefinition.ScanMode == ScanModeTypes.OneJaw));
        }

        /// <summary>
        /// Ensures that both ScanMode as well as each jaw's PresentationMode all are valid as per RETIRED: BRD_3.1.3_1 BRB06132-17 and BRD_3.1.3_3 BRB06132-21
        /// </summary>
        /// <param name="dentalDef"></param>
        public static void EnsureValidityOfDefinition(DentalDefinition dentalDef)
        {
            // The scan mode must be fixed first, since the presentation checks below depend on it.
            dentalDef.ScanMode = GetValidScanMode(dentalDef);
            // Modes without presentation options clear both jaws to NoScanData before validation,
            // so a leftover mode from an earlier scan mode is not kept.
            if (!ScanModeSupportsPresentationModes(dentalDef))
            {
                dentalDef.Jaws.Upper.PresentationMode = PresentationType.NoScanData;
                dentalDef.Jaws.Lower.PresentationMode = PresentationType.NoScanData;
            }
            // Options are computed once after the scan mode change and used for both default
            // replacements.
            DentalScanOptions validScanOptions = GetValidProjectOptions(dentalDef);
            if (!IsUpperPresentationModeValid(dentalDef))
            {
                dentalDef.Jaws.Upper.PresentationMode = validScanOptions.DefaultUpperPresentationType;
            }
            if (!IsLowerPresentationModeValid(dentalDef))
            {
                dentalDef.Jaws.Lower.PresentationMode = validScanOptions.DefaultLowerPresentationType;
            }
        }

        public static bool DentalDefinitionRequiresValidation(DentalDefinition dentalDef)
        {
            return (dentalDef.IsPatientBased || dentalDef.IsOrthodonticsMode);
        }

        /// <summary>
        /// Boolean whether or not all entries in the dental definition are valid
        /// </summary>
        /// <param name="dentalDef"></param>
        /// <returns></returns>
        public static bool IsDentalDefinitionValid(DentalDefinition dentalDef)
        {
            // Model and other job types are always treated as valid, because the valid options are
            // filled only for patient and orthodontics projects.
            if (DentalDefinitionRequiresValidation(dentalDef) == false)          //only these two jobs are relevant for the validity check
            {
                return true;
            }
            return (IsScanModeValid(dentalDef) &&
                    IsUpperPresentationModeValid(dentalDef) &&
                    IsLowerPresentationModeValid(dentalDef));
        }

        public static bool IsScanModeValid(DentalDefinition dentalDef)
        {
            return GetValidProjectOptions(dentalDef).ValidScanModes.Contains(dentalDef.ScanMode);
        }

        public static bool IsUpperPresentationModeValid(DentalDefinition dentalDef)
        {
            return GetValidProjectOptions(dentalDef).ValidUpperPresentationTypes.Contains(dentalDef.Jaws.Upper.PresentationMode);
        }

        public static bool IsLowerPresentationModeValid(DentalDefinition dentalDef)
        {
            return GetValidProjectOptions(dentalDef).ValidLowerPresentationTypes.Contains(dentalDef.Jaws.Lower.PresentationMode);
        }

        /// <summary>
        /// Every possible scan mode is defined per project type and dental definition.
        /// If the current definition is valid, it is not changed. 
        /// If only one scan mode is valid, that one is chosen.
        /// Otherwise the default scan mode is chosen if it is valid, else the fallback scan mode.
        /// </summary>
        /// <param name="dentalDef"></param>
        /// <returns></returns>
        public static ScanModeTypes GetValidScanMode(DentalDefinition dentalDef)
        {
            // An empty valid list falls through to the default check and ends at Undefined, because
            // an empty list cannot contain the default.
            var validScanOptions = GetValidProjectOptions(dentalDef);
            if (validScanOptions.ValidScanModes.Contains(dentalDef.ScanMode))
            {                // is definitely valid as is
                return dentalDef.ScanMode;
            }
            else if (validScanOptions.ValidScanModes.Count == 1)                  //only one case possible? -> just take that
            {
                // A single valid mode wins over the default even if the default differs.
                return validScanOptions.ValidScanModes[0];
            }
            else if (!validScanOptions.ValidScanModes.Contains(validScanOptions.DefaultScanMode))     // default is not valid either -> take fallback
            {
                return ScanModeTypes.Undefined;
            }
            else
            {
                return validScanOptions.DefaultScanMode;
            }
        }

        /// <summary>
        /// Calculates valid project options w.r.t. the data contained in this dental definition. The default adheres to
        /// BRD_3.1.3_1 BRB06132-11 for article and BRD_3.1.3_3 BRB06132-23 for impression scanning. impression scanning
        /// assumes that there is always something on one jaw - regardless of whether there is something on the other jaw.
        /// </summary>
        /// <param name="dentalDefinition"></param>
        /// <returns></returns>
        public static DentalScanOptions GetValidProjectOptions(DentalDefinition dentalDefinition)
        {
            // Scan modes must be filled before presentation modes, because the presentation rules
            // read the project's scan mode and not these options.
            var output = new DentalScanOptions();
            FillValidScanModes(output, dentalDefinition);
            FillValidPresentationModes(JawType.UpperJaw, output, dentalDefinition);
            FillValidPresentationModes(JawType.LowerJaw, output, dentalDefinition);
            return output;
        }

        /// <summary>
        /// counts the teeth of both jaws whose preparation is presented in an ALL IN scan
        /// </summary>
        /// <param name="dentalDefinition"></param>
        /// <returns></returns>
        public static int CountTeethToBePresentedForAllIn(DentalDefinition dentalDefinition)
        {
            // Only stump, inlay and veneer preparations take a plate position; other teeth do not
            // count against the plate capacity.
            Func<ToothInfo, bool> isPresented = t => (t.Preparation == PreparationType.Stump) ||
                                                     (t.Preparation == PreparationType.Inlay) ||
                                                     (t.Preparation == PreparationType.Veneer);
            return dentalDefinition.Jaws.Upper.Teeth.Count(isPresented) + dentalDefinition.Jaws.Lower.Teeth.Count(isPresented);
        }

        /// <summary>
        /// whether the fixator is used for the scan on a scanner that supports articulator scanning
        /// </summary>
        /// <param name="dentalDefinition"></param>
        /// <returns></returns>
        public static bool FixatorStrategyWillBeUsedInArticulatorCapableScanner(DentalDefinition dentalDefinition)
        {
            // Registered jaws use the fixator too unless the project is scanned AllIn.
            bool usesFixator = (dentalDefinition.ScanMode == ScanModeTypes.TwoJawsInOcclusion) ||
                               ((dentalDefinition.WelnodorCategory == WelnodorScanModeCategory.RegisteredJaws) && (dentalDefinition.ScanMode != ScanModeTypes.AllIn));
            // The non-short-circuit & still evaluates both operands; the result equals a logical
            // AND.
            return DeviceInfo.Current.isArticulatorScanningSupported() & usesFixator;
        }

        /// <summary>
        /// returns false for scan modes in which the jaws get no presentation modes
        /// </summary>
        /// <param name="dentalDefinition"></param>
        /// <returns></returns>
        public static bool ScanModeSupportsPresentationModes(DentalDefinition dentalDefinition)
        {
            switch (dentalDefinition.ScanMode)
            {
                case ScanModeTypes.TripleTray:
                case ScanModeTypes.AllIn:
                case ScanModeTypes.BalticDenture:
                    return false;
                default:
                    return true;
            }
        }

        /// <summary>
        /// Takes the valid scan options from the DentalInformation structure and puts the result
        /// to a variable (targetOptions) of type DentalScanOptions.
        /// 
        /// Then it is checked if the requirements are conform with category of the scan and if the jaws given 
        /// can fit with All-in-one or Triple tray etc. All Scanner types combination will be checked including MINI.
        /// If so, the valid scan option list will get bigger.
        /// 
        /// With offending scan mode types (item "N" in Type > Find style workflow in Excel workbook) removed, 
        /// elements such ScanMode.TripleTray or ScanMode.FullImpressionInOcclusion removed.
        /// </summary>
        /// <param name="targetOptions"></param>
        /// <param name="sourceDefinition"></param>
        private static void FillValidScanModes(DentalScanOptions targetOptions, DentalDefinition sourceDefinition)
        {
            // Other project types leave the options empty, so every scan mode is then invalid for
            // them.
            if ((sourceDefinition.IsPatientBased == false) && (sourceDefinition.IsOrthodonticsMode == false)) { return; }      // only this method is only valid for patient based, orthodontics
            // Aesthetic plates are ignored for the digital impression category.
            bool isAestheticPlate = (sourceDefinition.Jaws.Upper.IsAestheticPlate || sourceDefinition.Jaws.Lower.IsAestheticPlate) && (sourceDefinition.WelnodorCategory != WelnodorScanModeCategory.DigitalImpression);  //not part of scan modes
            // Digital impression is only treated specially when both jaws are full dentures;
            // otherwise it falls to the general Welnodor category branch.
            bool isDigitalImpression = (sourceDefinition.WelnodorCategory == WelnodorScanModeCategory.DigitalImpression) && DentalExpert.FulfillsBalticDentureRequirements(sourceDefinition);
            bool welnodorCategoryExists = sourceDefinition.WelnodorCategory.HasValue;
            bool isOrthodonticsMode = sourceDefinition.ProjectType == DentalJobType.Orthodontic;
            bool isStandardOcclusion = sourceDefinition.Jaws.Upper.HasPreparationOrReconstruction && sourceDefinition.Jaws.Lower.HasPreparationOrReconstruction;
            // XOR: exactly one jaw carries a preparation or reconstruction.
            bool isOneJawIndication = sourceDefinition.Jaws.Upper.HasPreparationOrReconstruction ^ sourceDefinition.Jaws.Lower.HasPreparationOrReconstruction;
            bool isTwoJawsAntagonists = sourceDefinition.Jaws.Upper.IsPureAntagonist && sourceDefinition.Jaws.Lower.IsPureAntagonist;
            bool isTwoJawsAntagonistsIndication = sourceDefinition.Jaws.Upper.IsPureAntagonist ^ sourceDefinition.Jaws.Lower.IsPureAntagonist;
            // XOR: exactly one jaw is empty, which is what isOneValidJaw means below.
            bool exclusiveTeethExist = sourceDefinition.Jaws.Upper.IsEmpty ^ sourceDefinition.Jaws.Lower.IsEmpty;
            bool isIdleProject = sourceDefinition.Jaws.Upper.IsEmpty && sourceDefinition.Jaws.Lower.IsEmpty;
            bool isOneValidJaw = exclusiveTeethExist;    // one jaw is not empty
            bool isPreparationAndAntagonist = isTwoJawsAntagonistsIndication && isOneJawIndication;
            bool isWithValidPreparations = (isStandardOcclusion) || (isTwoJawsAntagonists);
            if (isDigitalImpression)  //special case only possible with digital impression
            {
                targetOptions.ValidScanModes = DentalScanOptions.ImpressionsWithVestibular;
                targetOptions.DefaultScanMode = ScanModeTypes.BalticDenture;
            }
            else if (welnodorCategoryExists)
            {
                // The Remove below changes the list taken from the dictionary; no copy is made
                // here.
                targetOptions.ValidScanModes = DentalScanOptions.Welnodor_Dictionary[sourceDefinition.WelnodorCategory.Value];
                targetOptions.DefaultScanMode = ScanModeTypes.Undefined;
                if (isAestheticPlate == true && OemSettings.IsAG)
                {
                    targetOptions.ValidScanModes.Remove(ScanModeTypes.TwoJawsInOcclusion);
                }
            }
            else if (isOrthodonticsMode)     //if orthodontics mode -> override valid scan modes
            {
                if (isIdleProject)
                {
                    targetOptions.ValidScanModes = new List<ScanModeTypes>();
                    targetOptions.DefaultScanMode = ScanModeTypes.Undefined;
                }
                else if (isOneValidJaw) // only one jaw is defined -> only one valid model
                {
                    targetOptions.ValidScanModes = DentalScanOptions.OneJaw;     // can't get ARTEX, as you can't scan occlusion
                    targetOptions.DefaultScanMode = ScanModeTypes.Undefined;
                }
                else // in all other cases, all modes are valid now adjust for expectations for orthodontics jobs
                {
                    targetOptions.ValidScanModes = DentalScanOptions.AllArticulated;
                    targetOptions.DefaultScanMode = ScanModeTypes.Undefined;
                }
            }
            else if (isWithValidPreparations)
            {
                targetOptions.ValidScanModes = DentalScanOptions.TwoJawScanModesWhenIndication;
                if (FulfillsBalticDentureRequirements(sourceDefinition))
                {
                    // Add likewise changes the list assigned from the static set unless that set
                    // returns a new list each time.
                    targetOptions.ValidScanModes.Add(ScanModeTypes.BalticDenture);
                }
                targetOptions.DefaultScanMode = ScanModeTypes.Undefined;
            }
            else if (isPreparationAndAntagonist)
            {
                targetOptions.ValidScanModes = DentalScanOptions.OneOrTwoJawScanModesWhenIndication;
                targetOptions.DefaultScanMode = ScanModeTypes.Undefined;
            }
            else if (isOneValidJaw)
            {
                targetOptions.ValidScanModes = DentalScanOptions.OneJawIndicationScanModes;        // slightly different list than OneJaw which includes ARTEX modes
                targetOptions.DefaultScanMode = ScanModeTypes.Undefined;
            }
            //idle or empty project
            else if (isIdleProject)
            {
                targetOptions.ValidScanModes = new List<ScanModeTypes>();
                targetOptions.DefaultScanMode = ScanModeTypes.Undefined;
            }
            else
            {
                // Reached when no branch above matches, for example two non-empty jaws where
                // neither has a preparation and they are not both pure antagonists; such projects
                // throw instead of returning options.
                throw new NotImplementedException("A project definition was encountered that was not accounted for!");
            }
            //context validity + conflicting is now checked
            List<ScanModeTypes> removeFromScanModes = new List<ScanModeTypes>();  //this variable holds item "N" in Type > Find style workflow in Excel workbook.
            //conflicting scan modes
            if (targetOptions.ValidScanModes.Contains(ScanModeTypes.AllIn) && !FulfillsAllInRequirements(sourceDefinition))
            {
                removeFromScanModes.Add(ScanModeTypes.AllIn);
            }
            if (targetOptions.ValidScanModes.Contains(ScanModeTypes.TripleTray) && !FulfillsTripleTrayRequirements(sourceDefinition))
            {
                removeFromScanModes.Add(ScanModeTypes.TripleTray);
            }
            if (targetOptions.ValidScanModes.Contains(ScanModeTypes.FullImpression) && !FulfillsFullImpressionRequirements(sourceDefinition))
            {
                removeFromScanModes.Add(ScanModeTypes.FullImpression);
            }
            if (targetOptions.ValidScanModes.Contains(ScanModeTypes.FullImpressionInOcclusion) && !FulfillsFullImpressionInOcclusionRequirements(sourceDefinition))
            {
                removeFromScanModes.Add(ScanModeTypes.FullImpressionInOcclusion);
            }
            if (targetOptions.ValidScanModes.Contains(ScanModeTypes.BalticDenture) && !FulfillsBalticDentureRequirements(sourceDefinition))
            {
                removeFromScanModes.Add(ScanModeTypes.BalticDenture);
            }
            if (removeFromScanModes.Count > 0)
            {
                // The copy also keeps the enumeration and the removal separate.
                List<ScanModeTypes> pruned = new List<ScanModeTypes>(targetOptions.ValidScanModes);
                foreach (ScanModeTypes remove in removeFromScanModes)
                {
                    pruned.Remove(remove);
                }
                targetOptions.ValidScanModes = pruned;
            }
        }
        #endregion

        #region Presentation mode (quadrant shifting) specific logics

        /// <summary>
        /// Based on Excel "Type > Find" logic, this method removes offending data depending on specified scan type.
        /// </summary>
        /// <param name="jawType"></param>
        /// <param name="targetOptions"></param>
        /// <param name="sourceDefinition"></param>
        private static void FillValidPresentationModes(JawType jawType, DentalScanOptions targetOptions, DentalDefinition sourceDefinition)
        {
            if ((sourceDefinition.IsPatientBased == false) && (sourceDefinition.IsOrthodonticsMode == false)) { return; }
            Jaw jaw = sourceDefinition.Jaws.GetJaw(jawType);
            Jaw opposingJaw = sourceDefinition.Jaws.GetJaw(jawType.OppositeJaw());
            // With no scan mode chosen yet (Undefined) neither jaw gets presentation options.
            bool isNone = sourceDefinition.ScanMode == ScanModeTypes.Undefined;
            bool isJawNotEmpty = jaw.HasTeethToPresent;
            bool isPureAntagonistScan = jaw.IsPureAntagonist;
            bool isExclusiveScanMode = isNone || sourceDefinition.IsAllInProject || sourceDefinition.IsTripleTrayProject || sourceDefinition.IsBalticDenture;
            // A pure antagonist facing a prepared jaw in the OneJaw scan mode is limited to
            // NoScan.
            bool isAntagonistMixCase = jaw.IsPureAntagonist && opposingJaw.HasPreparationOrReconstruction && sourceDefinition.ScanMode == ScanModeTypes.OneJaw;
            // Full impression projects skip the exclusive-type rules and go on to the full
            // impression branch.
            bool isExclusiveTypes = sourceDefinition.IsFullImpressionProject == false && (isAntagonistMixCase || jaw.IsBiteSplint || jaw.IsPurePartialFramework || jaw.IsPureSubstructureScan || jaw.IsPureProvisionalCrown || jaw.IsFullDenture || jaw.IsPureMockup);
            // An empty list with NoScanData as default means only NoScanData is accepted.
            if (jaw.IsEmpty || isExclusiveScanMode || isExclusiveTypes)              // only NoScan is valid
            {
                targetOptions.SetValidPresentationTypes(jawType, new List<PresentationType>());
                targetOptions.SetDefaultPresentationType(jawType, PresentationType.NoScanData);
            }
            else if (sourceDefinition.IsFullImpressionProject)        //special case only possible with full impression
            {
                // With the AG setting, or with nothing in the opposite jaw, the only offer is full
                // impression mode.
                if (OemSettings.IsAG || opposingJaw.IsEmpty)
                {
                    List<PresentationType> onlyFullImpressionModeActivated = new List<PresentationType>() { PresentationType.Impression };
                    // Copy dentures always keep NoScanData selectable as well.
                    if (jaw.IsCopyDenture == true)     // copy dent and fi => no scan data class is true   "ALWAYS allow NoScan data selection for copy dentures"
                    {
                        onlyFullImpressionModeActivated.Add(PresentationType.NoScanData);
                    }
                    targetOptions.SetValidPresentationTypes(jawType, onlyFullImpressionModeActivated);
                    targetOptions.SetDefaultPresentationType(jawType, PresentationType.Impression);
                }
                else
                {
                    targetOptions.SetValidPresentationTypes(jawType, DentalScanOptions.FullImpressionCompatiblePresentationModes);
                    targetOptions.SetDefaultPresentationType(jawType, PresentationType.NoScanData);
                }
            }
            else if (isJawNotEmpty)     //jaw has teeth to present
            {
                // With the AG setting, a jaw with a secondary telescope is fixed to Normal, and
                // the general model modes are skipped.
                if (jaw.ContainsSecondaryTelescope && OemSettings.IsAG)
                {
                    targetOptions.SetValidPresentationTypes(jawType, MelbeRix.ListUtils.createList(PresentationType.Normal));
                    targetOptions.SetDefaultPresentationType(jawType, PresentationType.Normal);
                    return;
                }
                targetOptions.SetValidPresentationTypes(jawType, DentalScanOptions.AllModelPresentationModes);
                targetOptions.SetDefaultPresentationType(jawType, PresentationTypeExtension.GetDefaultPresentationModeActivated());
            }
            else if (isPureAntagonistScan)           //special case only possible with model that has no preparation
            {
                if (OemSettings.IsAG)
                {
                    targetOptions.SetValidPresentationTypes(jawType, DentalScanOptions.CompleteModelPresentations);
                    // The valid list is changed through the getter, which relies on it returning
                    // the stored list instead of a copy.
                    if (!targetOptions.GetValidPresentationTypes(jawType).Contains(PresentationType.NoScanData))
                    {
                        targetOptions.GetValidPresentationTypes(jawType).Add(PresentationType.NoScanData);
                    }
                    targetOptions.SetDefaultPresentationType(jawType, PresentationType.NoScanData);
                    return;
                }
                targetOptions.SetValidPresentationTypes(jawType, DentalScanOptions.CompleteModelPresentations);
                targetOptions.SetDefaultPresentationType(jawType, PresentationType.Specific);
            }
        }
        #endregion

        #region Conflict checking

        /// <summary>
        /// Figures out whether two project definitions conflict. In that case their file names may not be equal
        /// or the resulting files would be overwritten,
        /// </summary>
        /// <param name="definitionA"></param>
        /// <param name="definitionB"></param>
        /// <returns></returns>
        public static bool DoProjectDefinitionsConflict(DentalDefinition definitionA, DentalDefinition definitionB)
        {
            // Each of these checks makes the two definitions conflict, so their files must be
            // named differently.
            if (IsScanModeConflict(definitionA.ScanMode, definitionB.ScanMode) == true)
            {
                return true;
            }
            if (definitionA.MovementMarkerScan != definitionB.MovementMarkerScan)
            {
                return true;
            }
            // compare each tooth
            for (int i = 0; i < 16; i++)
            {
                // Compares ToothInfo with !=, which is a reference comparison unless ToothInfo
                // overloads the operator; a 16-tooth minimum is assumed as above.
                if (definitionA.Jaws.Upper.Teeth[i] != definitionB.Jaws.Upper.Teeth[i])
                {
                    return true;
                }
                if (definitionA.Jaws.Lower.Teeth[i] != definitionB.Jaws.Lower.Teeth[i])
                {
                    return true;
                }
            }
            if (definitionA.ProjectType != definitionB.ProjectType)
            {
                return true;
            }
            // Holder slots are only compared for multi-die projects; B must have at least as many
            // slots as A.
            if (definitionA.ProjectType == DentalJobType.MultiDies)
            {
                for (int i = 0; i < definitionA.Holder.MultiDieSlots.Count; i++)
                {
                    if (definitionA.Holder.GetSlot(i).IsToBeScanned != definitionB.Holder.GetSlot(i).IsToBeScanned)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Whether or not two scan modes will conflict in the areas of being some model mode vs. being ARTEX scan or impression scan mode.
        /// </summary>
        /// <param name="scanMode1"></param>
        /// <param name="scanMode2"></param>
        /// <returns></returns>
        private static bool IsScanModeConflict(ScanModeTypes scanMode1, ScanModeTypes scanMode2)
        {
            // Identical modes never conflict, not even under AG.
            if (scanMode1 == scanMode2)
            {
                return false;
            }
            // Outside AG, TwoJawsInOcclusion and any articulated mode are treated as compatible.
            if (!OemSettings.IsAG)
            {
                if ((scanMode1 == ScanModeTypes.TwoJawsInOcclusion && IsArticulated(scanMode2)) || (scanMode2 == ScanModeTypes.TwoJawsInOcclusion && IsArticulated(scanMode1)))
                {
                    return false;
                }
            }
            // The check is one-directional: a full impression against Undefined is compatible, but
            // Undefined against a full impression falls through to a conflict.
            if (scanMode1 == ScanModeTypes.FullImpressionInOcclusion || scanMode1 == ScanModeTypes.FullImpression)
            {
                if (scanMode2 == ScanModeTypes.FullImpression || scanMode2 == ScanModeTypes.Undefined)
                {
                    return false;
                }
            }
            return true;
        }
        #endregion
    }
}
