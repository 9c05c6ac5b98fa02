using DentInfoModul;
using SO.ApplicationSettings.Oem;
using SO.ApplicationSettings.Properties;
using SO.Logging;
using SO.ScannerInfo;
using TorneLin;
using Tools;
using ArticulationMode = TorneLin.Articulation.ArticulationMode;
using Logger = SO.Logging.Logger;

namespace Activity
{
    using System.Collections.Generic;
    using static TorneLin.MeasurementDescription;
    using static TorneLin.MeasurementDescription.MeasurementType;

    /// <summary>
    /// Builds the ordered list of scans for a case: a base order is chosen first, then
    /// ModifyScanOrder drops the scans the case does not need.
    /// </summary>
    public static class ScanOrderFactory
    {
        private static readonly Logger m_logger = Logger.GetLogger(nameof(ScanOrderFactory));

        /// <summary>
        /// Mutates projectModel.Articulation.Mode as a side effect when a fullbite presentation is
        /// present, so callers read the articulation mode only after this call.
        /// </summary>
        public static List<MeasurementType> CreateScanOrder(DentalArches dentalArches, DentalProjectModel projectModel)
        {
            m_logger.Debug(nameof(CreateScanOrder) + "()");

            // An aesthetic plate on either jaw always selects the full-denture order, ahead of the
            // matching-during-scanning check.
            List<MeasurementType> scanOrder = projectModel.DentalDefinition.Jaws.Upper.IsAestheticPlate
                || projectModel.DentalDefinition.Jaws.Lower.IsAestheticPlate
                    ? CreateScanOrderFor_TotalProthetik()
                    : DeviceInfo.MatchingDuringScanning && !OemSettings.IsAG
                        ? CreateScanOrder_OptimizedForMatchingDuringScanning()
                        : CreateScanOrder_Standard();

            WriteToLogger("Initial scan order: ", scanOrder);

            m_logger.Trace("Modifying scan order...");
            // Removal never reorders the remaining entries, except that AllCasesBiteLowerGum is
            // moved to the end when neither jaw has an aesthetic plate.
            ModifyScanOrder(ref scanOrder, dentalArches, projectModel);

            WriteToLogger("Final scan order: ", scanOrder);

            return scanOrder;
        }

        /// <summary>
        /// Each optional scan is added at one of two places depending on a setting, so it appears
        /// exactly once; ModifyScanOrder relies on that because List.Remove deletes only the first
        /// match.
        /// </summary>
        private static List<MeasurementType> CreateScanOrder_Standard()
        {
            List<MeasurementType> scanOrder = new List<MeasurementType>
            {
                VestibularUpperArticMiddle,
                VestibularLowerArticMiddle
            };

            if (SO.ApplicationSettings.Properties.Settings.Default.EnableScanAestheticPlateFirst)
            {
                scanOrder.Add(AestheticPlateUpper);
            }

            // In this order MovementMarker comes before the upper bite and denture scans; the
            // matching-optimized order moves it after VestibularUpperArticStart.
            scanOrder.Add(MovementMarker);

            if (SystemSettings.Instance.ScanSituFirst)
            {
                scanOrder.Add(AesthetikAntagonistUpper);
            }

            if (SO.ApplicationSettings.Properties.Settings.Default.EnableScanWaxUpFirst)
            {
                scanOrder.Add(WaxUpAntagonistUpper);
            }

            scanOrder.Add(AllCasesBiteLower);
            scanOrder.Add(BiteUpperGum);
            scanOrder.Add(FullDentureArchUpper);
            scanOrder.Add(VestibularUpperThirdView);
            scanOrder.Add(VestibularUpperBiteStart);
            scanOrder.Add(VestibularUpperArticStart);

            if (!SO.ApplicationSettings.Properties.Settings.Default.EnableScanWaxUpFirst)
            {
                scanOrder.Add(WaxUpAntagonistUpper);
            }

            scanOrder.Add(AbutmentUpper);

            if (!SystemSettings.Instance.ScanSituFirst)
            {
                scanOrder.Add(AesthetikAntagonistUpper);
            }

            // The ScanSituFirst position of the lower situ scan is right after the upper jaw
            // block, before the lower wax-up and bite scans.
            if (SystemSettings.Instance.ScanSituFirst)
            {
                scanOrder.Add(AesthetikAntagonistLower);
            }

            if (SO.ApplicationSettings.Properties.Settings.Default.EnableScanWaxUpFirst)
            {
                scanOrder.Add(WaxUpAntagonistLower);
            }

            scanOrder.Add(AllCasesBiteUpper);
            scanOrder.Add(BiteLowerGum);
            scanOrder.Add(FullDentureArchLower);
            scanOrder.Add(VestibularLowerArticStop);
            scanOrder.Add(VestibularLowerBiteStop);
            scanOrder.Add(VestibularLowerArticStart);

            if (!SO.ApplicationSettings.Properties.Settings.Default.EnableScanWaxUpFirst)
            {
                scanOrder.Add(WaxUpAntagonistLower);
            }

            scanOrder.Add(AbutmentLower);

            if (!SystemSettings.Instance.ScanSituFirst)
            {
                scanOrder.Add(AesthetikAntagonistLower);
            }

            scanOrder.Add(VestibularCombination);
            scanOrder.Add(AllCasesBiteUpperGum);
            scanOrder.Add(AllCasesBiteLowerGum);

            return scanOrder;
        }

        /// <summary>
        /// Same entries as the standard order, but the upper vestibular and denture scans come
        /// before MovementMarker and the bites, and the lower vestibular scans come before
        /// AllCasesBiteUpper.
        /// </summary>
        private static List<MeasurementType> CreateScanOrder_OptimizedForMatchingDuringScanning()
        {
            List<MeasurementType> scanOrder = new List<MeasurementType>
            {
                VestibularUpperArticMiddle,
                VestibularLowerArticMiddle
            };

            if (SO.ApplicationSettings.Properties.Settings.Default.EnableScanAestheticPlateFirst)
            {
                scanOrder.Add(AestheticPlateUpper);
            }

            if (SystemSettings.Instance.ScanSituFirst)
            {
                scanOrder.Add(AesthetikAntagonistUpper);
            }

            if (SO.ApplicationSettings.Properties.Settings.Default.EnableScanWaxUpFirst)
            {
                scanOrder.Add(WaxUpAntagonistUpper);
            }

            scanOrder.Add(FullDentureArchUpper);
            scanOrder.Add(VestibularUpperThirdView);
            scanOrder.Add(VestibularUpperBiteStart);

            scanOrder.Add(VestibularUpperArticStart);
            scanOrder.Add(MovementMarker);

            scanOrder.Add(AllCasesBiteLower);
            scanOrder.Add(BiteUpperGum);

            if (!SO.ApplicationSettings.Properties.Settings.Default.EnableScanWaxUpFirst)
            {
                scanOrder.Add(WaxUpAntagonistUpper);
            }

            scanOrder.Add(AbutmentUpper);

            if (!SystemSettings.Instance.ScanSituFirst)
            {
                scanOrder.Add(AesthetikAntagonistUpper);
            }

            if (SystemSettings.Instance.ScanSituFirst)
            {
                scanOrder.Add(AesthetikAntagonistLower);
            }

            if (SO.ApplicationSettings.Properties.Settings.Default.EnableScanWaxUpFirst)
            {
                scanOrder.Add(WaxUpAntagonistLower);
            }

            scanOrder.Add(FullDentureArchLower);
            scanOrder.Add(VestibularLowerArticStop);

            scanOrder.Add(VestibularLowerBiteStop);
            scanOrder.Add(VestibularLowerArticStart);

            scanOrder.Add(AllCasesBiteUpper);
            scanOrder.Add(BiteLowerGum);

            if (!SO.ApplicationSettings.Properties.Settings.Default.EnableScanWaxUpFirst)
            {
                scanOrder.Add(WaxUpAntagonistLower);
            }

            scanOrder.Add(AbutmentLower);

            if (!SystemSettings.Instance.ScanSituFirst)
            {
                scanOrder.Add(AesthetikAntagonistLower);
            }

            scanOrder.Add(VestibularCombination);
            scanOrder.Add(AllCasesBiteUpperGum);
            scanOrder.Add(AllCasesBiteLowerGum);

            return scanOrder;
        }

        /// <summary>
        /// Only this order contains AestheticPlateUpperVestibular and
        /// AestheticPlateLowerVestibular; the other orders add at most AestheticPlateUpper.
        /// </summary>
        private static List<MeasurementType> CreateScanOrderFor_TotalProthetik()
        {
            List<MeasurementType> scanOrder = new List<MeasurementType>();

            // With EnableScanAestheticPlateFirst the three plate scans precede the antagonist
            // scans; otherwise they follow them, so each is added once either way.
            if (SO.ApplicationSettings.Properties.Settings.Default.EnableScanAestheticPlateFirst)
            {
                scanOrder.Add(AestheticPlateUpper);
                scanOrder.Add(AestheticPlateUpperVestibular);
                scanOrder.Add(AestheticPlateLowerVestibular);
            }

            scanOrder.Add(AesthetikAntagonistUpper);
            scanOrder.Add(AesthetikAntagonistLower);

            if (!SO.ApplicationSettings.Properties.Settings.Default.EnableScanAestheticPlateFirst)
            {
                scanOrder.Add(AestheticPlateUpper);
                scanOrder.Add(AestheticPlateUpperVestibular);
                scanOrder.Add(AestheticPlateLowerVestibular);
            }

            scanOrder.Add(AllCasesBiteUpperGum);
            scanOrder.Add(AllCasesBiteLowerGum);

            if (SO.ApplicationSettings.Properties.Settings.Default.EnableScanWaxUpFirst)
            {
                scanOrder.Add(WaxUpAntagonistUpper);
            }

            scanOrder.Add(MovementMarker);
            scanOrder.Add(BiteUpperGum);

            if (!SO.ApplicationSettings.Properties.Settings.Default.EnableScanWaxUpFirst)
            {
                scanOrder.Add(WaxUpAntagonistUpper);
            }

            scanOrder.Add(AbutmentUpper);

            if (SO.ApplicationSettings.Properties.Settings.Default.EnableScanWaxUpFirst)
            {
                scanOrder.Add(WaxUpAntagonistLower);
            }

            scanOrder.Add(BiteLowerGum);

            if (!SO.ApplicationSettings.Properties.Settings.Default.EnableScanWaxUpFirst)
            {
                scanOrder.Add(WaxUpAntagonistLower);
            }

            scanOrder.Add(AbutmentLower);

            scanOrder.Add(FullDentureArchUpper);
            scanOrder.Add(VestibularUpperThirdView);
            scanOrder.Add(VestibularUpperBiteStart);
            scanOrder.Add(VestibularUpperArticStart);
            scanOrder.Add(FullDentureArchLower);
            scanOrder.Add(VestibularLowerArticStop);
            scanOrder.Add(VestibularLowerBiteStop);
            scanOrder.Add(VestibularLowerArticStart);
            scanOrder.Add(AllCasesBiteLower);

            scanOrder.Add(AllCasesBiteUpper);

            scanOrder.Add(VestibularCombination);

            return scanOrder;
        }

        /// <summary>
        /// Removes every scan the case does not need. List.Remove returns false on an absent entry,
        /// so removing something already gone or never added is harmless.
        /// </summary>
        private static void ModifyScanOrder(ref List<MeasurementType> order, DentalArches dentalArches, DentalProjectModel projectModel)
        {
            DentalDefinition dd = projectModel.DentalDefinition;
            Jaws jaws = dd.Jaws;

            // A copy denture keeps the full denture arch and third view scans but drops
            // VestibularUpperArticStart; later steps may remove further vestibular scans.
            if (!jaws.Upper.IsCopyDenture)
            {
                order.Remove(FullDentureArchUpper);
                order.Remove(VestibularUpperThirdView);
            }
            else
            {
                order.Remove(VestibularUpperArticStart);
            }

            if (!jaws.Lower.IsCopyDenture)
            {
                order.Remove(FullDentureArchLower);
                order.Remove(VestibularLowerArticStop);
            }
            else
            {
                order.Remove(VestibularLowerArticStart);
            }

            // Exactly one of the upper start scans survives this step: bite start for FULLBITE,
            // articulator start otherwise.
            if (jaws.Upper.PresentationMode == PresentationType.FULLBITE)
            {
                order.Remove(VestibularUpperArticStart);
            }
            else
            {
                order.Remove(VestibularUpperBiteStart);
            }

            if (jaws.Lower.PresentationMode == PresentationType.FULLBITE)
            {
                order.Remove(VestibularLowerArticStart);
            }
            else
            {
                order.Remove(VestibularLowerBiteStop);
            }

            // The middle articulator scans are only kept for the MIDDLE presentation mode.
            if (jaws.Upper.PresentationMode != PresentationType.MIDDLE)
            {
                order.Remove(VestibularUpperArticMiddle);
            }

            if (jaws.Lower.PresentationMode != PresentationType.MIDDLE)
            {
                order.Remove(VestibularLowerArticMiddle);
            }

            // With no aesthetic plate, AllCasesBiteLowerGum is moved to the end of the list; on
            // removal it is re-added once, so it stays unique.
            if (!jaws.Upper.IsAestheticPlate && !jaws.Lower.IsAestheticPlate)
            {
                order.Remove(AestheticPlateUpper);
                order.Remove(AllCasesBiteLowerGum);
                order.Add(AllCasesBiteLowerGum);
            }
            else if (!jaws.Upper.IsAestheticPlate && jaws.Lower.IsAestheticPlate)
            {
                order.Remove(AestheticPlateUpperVestibular);
                order.Remove(AestheticPlateUpper);
            }
            else if (jaws.Upper.IsAestheticPlate && !jaws.Lower.IsAestheticPlate)
            {
                order.Remove(AestheticPlateLowerVestibular);
                order.Remove(AestheticPlateUpper);
            }
            else if (jaws.Upper.IsAestheticPlate && jaws.Lower.IsAestheticPlate)
            {
                order.Remove(AestheticPlateUpperVestibular);
                order.Remove(AestheticPlateLowerVestibular);
            }

            // An antagonist-only upper arch against a non-empty lower arch skips the upper
            // articulator start scan unless the lower jaw is in fullbite.
            bool upperIsClear = dentalArches.Upper.IsOnlyAntagonist && !dentalArches.Lower.IsEmpty;
            bool isFBlower = jaws.Lower.PresentationMode == PresentationType.FULLBITE;
            if (dentalArches.Upper.IsEmpty || (upperIsClear && !isFBlower))
            {
                order.Remove(VestibularUpperArticStart);
            }

            if (!dentalArches.Upper.IsSituScan)
            {
                order.Remove(AesthetikAntagonistUpper);
            }

            if (!dentalArches.Upper.IsWaxUp)
            {
                order.Remove(WaxUpAntagonistUpper);
            }

            // AllCasesBiteLower is kept only when the lower arch is antagonist-only and the upper
            // arch is not empty.
            if (!dentalArches.Lower.IsOnlyAntagonist || (dentalArches.Lower.IsOnlyAntagonist && dentalArches.Upper.IsEmpty))
            {
                order.Remove(AllCasesBiteLower);
            }

            if (!dentalArches.Upper.IsGingiva)
            {
                order.Remove(BiteUpperGum);
            }

            if (!dentalArches.Upper.IsAbutment)
            {
                order.Remove(AbutmentUpper);
            }

            if (!dd.MovementMarkerScan)
            {
                order.Remove(MovementMarker);
            }

            bool lowerIsClear = dentalArches.Lower.IsOnlyAntagonist && !dentalArches.Upper.IsEmpty;
            bool isFBupper = jaws.Upper.PresentationMode == PresentationType.FULLBITE;
            if (dentalArches.Lower.IsEmpty || (lowerIsClear && !isFBupper))
            {
                order.Remove(VestibularLowerArticStart);
            }

            if (!dentalArches.Lower.IsSituScan)
            {
                order.Remove(AesthetikAntagonistLower);
            }

            if (!dentalArches.Lower.IsWaxUp)
            {
                order.Remove(WaxUpAntagonistLower);
            }

            if (!dentalArches.Upper.IsOnlyAntagonist || (dentalArches.Upper.IsOnlyAntagonist && dentalArches.Lower.IsEmpty))
            {
                order.Remove(AllCasesBiteUpper);
            }

            if (!dentalArches.Lower.IsGingiva)
            {
                order.Remove(BiteLowerGum);
            }

            if (!dentalArches.Lower.IsAbutment)
            {
                order.Remove(AbutmentLower);
            }

            // VestibularCombination is kept when both jaws are copy dentures, or one is a copy
            // denture and the other a pure antagonist.
            if (!jaws.Upper.IsCopyDenture || !jaws.Lower.IsCopyDenture)
            {
                if (jaws.Upper.IsCopyDenture && jaws.Lower.IsPureAntagonist ||
                    jaws.Upper.IsPureAntagonist && jaws.Lower.IsCopyDenture)
                {
                    // copydenture with clear - do not remove scanning of VestibularCombination
                }
                else
                {
                    order.Remove(VestibularCombination);
                }
            }

            // A clear case has an antagonist-only or empty arch on at least one side.
            bool isClearCaseScan = dentalArches.Upper.IsOnlyAntagonist ||
                dentalArches.Lower.IsOnlyAntagonist ||
                dentalArches.Upper.IsEmpty ||
                dentalArches.Lower.IsEmpty;

            bool hasFullbite = jaws.Upper.PresentationMode == PresentationType.FULLBITE ||
                jaws.Lower.PresentationMode == PresentationType.FULLBITE;

            if (isClearCaseScan && !hasFullbite)
            {
                // Normales Klarkasescanning.

                order.Remove(AllCasesBiteLowerGum);
                order.Remove(AllCasesBiteUpperGum);
            }
            else
            {
                // Vestibulaer im Scanplan oder im Artikulator
                if (hasFullbite)
                {
                    order.Remove(AllCasesBiteLowerGum);

                    // A full impression in occlusion keeps AllCasesBiteUpperGum and only sets the
                    // mode when it is still None; otherwise the mode is forced to the physical
                    // articulator.
                    if (dentalArches.Upper.IsFullImpressionInOcclusion
                        || dentalArches.Lower.IsFullImpressionInOcclusion)
                    {
                        if (projectModel.Articulation.Mode == ArticulationMode.None)
                        {
                            projectModel.Articulation.Mode = ArticulationMode.BasedOnScanPlan;
                        }

                        m_logger.Debug("Vestibular in scan plan detected");
                    }
                    else
                    {
                        order.Remove(AllCasesBiteUpperGum);
                        projectModel.Articulation.Mode = ArticulationMode.BasedOnPhysicalArticulator;
                    }

                    // With a fullbite presentation, bite and aesthetic plate scans are always
                    // dropped, whatever the impression type.
                    order.Remove(AllCasesBiteLower);
                    order.Remove(AllCasesBiteUpper);

                    order.Remove(AestheticPlateUpper);
                    order.Remove(AestheticPlateUpperVestibular);
                    order.Remove(AestheticPlateLowerVestibular);
                }
                else
                {
                    order.Remove(AllCasesBiteUpperGum);
                    m_logger.Debug("Vestibular in scan plan detected");
                }
            }
        }

        /// <summary>
        /// Writes the list one entry per line, numbered from 1, e.g. "MeasurementType 1:
        /// VestibularUpperArticMiddle".
        /// </summary>
        private static void WriteToLogger(string headline, List<MeasurementType> list)
        {
            m_logger.Debug(headline);

            for (var i = 0; i < list.Count; i++)
            {
                var entry = list[i];

                m_logger.Debug($"MeasurementType {i + 1}: {entry}");
            }
        }
    }
}
