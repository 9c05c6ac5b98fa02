/*
 * Builds the ordered list of scan measurement types for a dental project. CreateScanOrder picks
 * one of three fixed base orders, then ModifyScanOrder removes the entries that the project's jaws
 * and dental arches do not need. The choice of base order depends on whether either jaw has an
 * aesthetic plate, and on device and OEM flags. Application settings decide where the wax-up, situ
 * and aesthetic-plate scans sit inside each base order. Besides pruning the list, ModifyScanOrder
 * can set projectModel.Articulation.Mode, so a call changes the project as well as returning the
 * list. Both the initial and the final list are written to the debug log.
 */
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

    public static class ScanOrderFactory
    {
        private static readonly Logger m_logger = Logger.GetLogger(nameof(ScanOrderFactory));

        /// <summary>
        /// Returns a new list on every call, and its entries are unique. Each base order adds every
        /// measurement type at most once, and pruning only removes entries or re-adds Vestibular
        /// after removing it. For example, a project with an aesthetic plate on the lower jaw
        /// always gets the total-prosthetics order, whatever the device's matching flag says.
        /// </summary>
        public static List<MeasurementType> CreateScanOrder(DentalArches dentalArches, DentalProjectModel projectModel)
        {
            m_logger.Debug(nameof(CreateScanOrder) + "()");

            // Precedence: an aesthetic plate on either jaw wins. Otherwise the matching-optimized
            // order is used only when DeviceInfo.MatchingDuringScanning is true and
            // OemSettings.IsAG is false, and the standard order in every other case.
            List<MeasurementType> scanOrder = projectModel.DentalDefinition.Jaws.Upper.IsAestheticPlate
                || projectModel.DentalDefinition.Jaws.Lower.IsAestheticPlate
                    ? CreateScanOrderFor_TotalProthetik()
                    : DeviceInfo.MatchingDuringScanning && !OemSettings.IsAG
                        ? CreateScanOrder_OptimizedForMatchingDuringScanning()
                        : CreateScanOrder_Standard();

            WriteToLogger("Initial scan order: ", scanOrder);

            m_logger.Trace("Modifying scan order...");
            // Removal never reorders the remaining entries, except that Vestibular is
            // moved to the end when neither jaw has an aesthetic plate.
            ModifyScanOrder(ref scanOrder, dentalArches, projectModel);

            WriteToLogger("Final scan order: ", scanOrder);

            return scanOrder;
        }

        /// <summary>
        /// Lists the upper-jaw scans, then the lower-jaw scans, then the shared bite and vestibular
        /// scans. ScanSituFirst and EnableScanWaxUpFirst each place their scan in exactly one of
        /// two spots, so each type still appears once. Example with both settings off: the upper
        /// block reads MovementMarkerOfUpperJaw, AntagonistOfUpperJaw, GingivaOfUpperJaw,
        /// CopyDentureUpperTop, CopyDentureUpperBottom, VestibularUpperBiteStart, UpperJaw,
        /// WaxupOfUpperJaw, AbutmentOfUpperJaw, SituOfUpperJaw.
        /// </summary>
        private static List<MeasurementType> CreateScanOrder_Standard()
        {
            // The two articulator-middle vestibular scans always lead. ModifyScanOrder drops each
            // of them unless that jaw's presentation mode is MIDDLE.
            List<MeasurementType> scanOrder = new List<MeasurementType>
            {
                VestibularUpperArticMiddle,
                VestibularLowerArticMiddle
            };

            // AestheticPlate is added only when this setting is on; this order has no later
            // position for it.
            if (SO.ApplicationSettings.Properties.Settings.Default.EnableScanAestheticPlateFirst)
            {
                scanOrder.Add(AestheticPlate);
            }

            // In this order MovementMarkerOfUpperJaw comes before the upper bite and denture scans; the
            // matching-optimized order moves it after UpperJaw.
            scanOrder.Add(MovementMarkerOfUpperJaw);

            // SituOfUpperJaw goes here when ScanSituFirst is set, and otherwise after
            // AbutmentOfUpperJaw through the negated check below.
            if (SystemSettings.Instance.ScanSituFirst)
            {
                scanOrder.Add(SituOfUpperJaw);
            }

            if (SO.ApplicationSettings.Properties.Settings.Default.EnableScanWaxUpFirst)
            {
                scanOrder.Add(WaxupOfUpperJaw);
            }

            scanOrder.Add(AntagonistOfUpperJaw);
            scanOrder.Add(GingivaOfUpperJaw);
            scanOrder.Add(CopyDentureUpperTop);
            scanOrder.Add(CopyDentureUpperBottom);
            scanOrder.Add(VestibularUpperBiteStart);
            scanOrder.Add(UpperJaw);

            if (!SO.ApplicationSettings.Properties.Settings.Default.EnableScanWaxUpFirst)
            {
                scanOrder.Add(WaxupOfUpperJaw);
            }

            scanOrder.Add(AbutmentOfUpperJaw);

            if (!SystemSettings.Instance.ScanSituFirst)
            {
                scanOrder.Add(SituOfUpperJaw);
            }

            // The lower-jaw block mirrors the upper one under the same two settings, but it has no
            // movement-marker scan.
            if (SystemSettings.Instance.ScanSituFirst)
            {
                scanOrder.Add(SituOfLowerJaw);
            }

            if (SO.ApplicationSettings.Properties.Settings.Default.EnableScanWaxUpFirst)
            {
                scanOrder.Add(WaxupOfLowerJaw);
            }

            scanOrder.Add(AntagonistOfLowerJaw);
            scanOrder.Add(GingivaOfLowerJaw);
            scanOrder.Add(CopyDentureLowerTop);
            scanOrder.Add(CopyDentureLowerBottom);
            scanOrder.Add(VestibularLowerBiteStop);
            scanOrder.Add(LowerJaw);

            if (!SO.ApplicationSettings.Properties.Settings.Default.EnableScanWaxUpFirst)
            {
                scanOrder.Add(WaxupOfLowerJaw);
            }

            scanOrder.Add(AbutmentOfLowerJaw);

            if (!SystemSettings.Instance.ScanSituFirst)
            {
                scanOrder.Add(SituOfLowerJaw);
            }

            // These three follow both jaw blocks. ModifyScanOrder later keeps, removes or
            // re-appends them according to the copy-denture, clear-case and full-bite checks.
            scanOrder.Add(CopyDentureVestibular);
            scanOrder.Add(AllCasesBiteUpperGum);
            scanOrder.Add(Vestibular);

            return scanOrder;
        }

        /// <summary>
        /// Same entries as the standard order, but the upper vestibular and denture scans come
        /// before MovementMarkerOfUpperJaw and the bites, and the lower vestibular scans come before
        /// AntagonistOfLowerJaw.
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
                scanOrder.Add(AestheticPlate);
            }

            if (SystemSettings.Instance.ScanSituFirst)
            {
                scanOrder.Add(SituOfUpperJaw);
            }

            if (SO.ApplicationSettings.Properties.Settings.Default.EnableScanWaxUpFirst)
            {
                scanOrder.Add(WaxupOfUpperJaw);
            }

            scanOrder.Add(CopyDentureUpperTop);
            scanOrder.Add(CopyDentureUpperBottom);
            scanOrder.Add(VestibularUpperBiteStart);

            // Here UpperJaw comes directly before the movement-marker, antagonist and gingiva
            // scans of the upper jaw.
            scanOrder.Add(UpperJaw);
            scanOrder.Add(MovementMarkerOfUpperJaw);

            scanOrder.Add(AntagonistOfUpperJaw);
            scanOrder.Add(GingivaOfUpperJaw);

            if (!SO.ApplicationSettings.Properties.Settings.Default.EnableScanWaxUpFirst)
            {
                scanOrder.Add(WaxupOfUpperJaw);
            }

            scanOrder.Add(AbutmentOfUpperJaw);

            if (!SystemSettings.Instance.ScanSituFirst)
            {
                scanOrder.Add(SituOfUpperJaw);
            }

            if (SystemSettings.Instance.ScanSituFirst)
            {
                scanOrder.Add(SituOfLowerJaw);
            }

            if (SO.ApplicationSettings.Properties.Settings.Default.EnableScanWaxUpFirst)
            {
                scanOrder.Add(WaxupOfLowerJaw);
            }

            scanOrder.Add(CopyDentureLowerTop);
            scanOrder.Add(CopyDentureLowerBottom);

            scanOrder.Add(VestibularLowerBiteStop);
            scanOrder.Add(LowerJaw);

            // The lower antagonist and gingiva scans follow LowerJaw here, instead of coming
            // before the copy-denture scans.
            scanOrder.Add(AntagonistOfLowerJaw);
            scanOrder.Add(GingivaOfLowerJaw);

            if (!SO.ApplicationSettings.Properties.Settings.Default.EnableScanWaxUpFirst)
            {
                scanOrder.Add(WaxupOfLowerJaw);
            }

            scanOrder.Add(AbutmentOfLowerJaw);

            if (!SystemSettings.Instance.ScanSituFirst)
            {
                scanOrder.Add(SituOfLowerJaw);
            }

            scanOrder.Add(CopyDentureVestibular);
            scanOrder.Add(AllCasesBiteUpperGum);
            scanOrder.Add(Vestibular);

            return scanOrder;
        }

        /// <summary>
        /// Only this order contains AestheticPlateUpperJaw and
        /// AestheticPlateLowerJaw; the other orders add at most AestheticPlate.
        /// </summary>
        private static List<MeasurementType> CreateScanOrderFor_TotalProthetik()
        {
            // The list starts empty, so the articulator-middle vestibular scans never appear in
            // this order, and their removal in ModifyScanOrder has no effect.
            List<MeasurementType> scanOrder = new List<MeasurementType>();

            // The three aesthetic-plate scans go before both situ scans when this setting is on,
            // and right after them otherwise. With the setting on, the list begins AestheticPlate,
            // AestheticPlateUpperJaw, AestheticPlateLowerJaw, SituOfUpperJaw, SituOfLowerJaw.
            if (SO.ApplicationSettings.Properties.Settings.Default.EnableScanAestheticPlateFirst)
            {
                scanOrder.Add(AestheticPlate);
                scanOrder.Add(AestheticPlateUpperJaw);
                scanOrder.Add(AestheticPlateLowerJaw);
            }

            scanOrder.Add(SituOfUpperJaw);
            scanOrder.Add(SituOfLowerJaw);

            if (!SO.ApplicationSettings.Properties.Settings.Default.EnableScanAestheticPlateFirst)
            {
                scanOrder.Add(AestheticPlate);
                scanOrder.Add(AestheticPlateUpperJaw);
                scanOrder.Add(AestheticPlateLowerJaw);
            }

            // Unlike the other orders, AllCasesBiteUpperGum and Vestibular come early, before the
            // gingiva and abutment scans. ModifyScanOrder only moves Vestibular to the end when
            // neither jaw has a plate, so here it stays in this place.
            scanOrder.Add(AllCasesBiteUpperGum);
            scanOrder.Add(Vestibular);

            if (SO.ApplicationSettings.Properties.Settings.Default.EnableScanWaxUpFirst)
            {
                scanOrder.Add(WaxupOfUpperJaw);
            }

            scanOrder.Add(MovementMarkerOfUpperJaw);
            scanOrder.Add(GingivaOfUpperJaw);

            if (!SO.ApplicationSettings.Properties.Settings.Default.EnableScanWaxUpFirst)
            {
                scanOrder.Add(WaxupOfUpperJaw);
            }

            scanOrder.Add(AbutmentOfUpperJaw);

            if (SO.ApplicationSettings.Properties.Settings.Default.EnableScanWaxUpFirst)
            {
                scanOrder.Add(WaxupOfLowerJaw);
            }

            scanOrder.Add(GingivaOfLowerJaw);

            if (!SO.ApplicationSettings.Properties.Settings.Default.EnableScanWaxUpFirst)
            {
                scanOrder.Add(WaxupOfLowerJaw);
            }

            scanOrder.Add(AbutmentOfLowerJaw);

            // The copy-denture, bite and jaw scans of both jaws, and both antagonist scans, follow
            // the gingiva and abutment scans, which is the reverse of the standard order.
            scanOrder.Add(CopyDentureUpperTop);
            scanOrder.Add(CopyDentureUpperBottom);
            scanOrder.Add(VestibularUpperBiteStart);
            scanOrder.Add(UpperJaw);
            scanOrder.Add(CopyDentureLowerTop);
            scanOrder.Add(CopyDentureLowerBottom);
            scanOrder.Add(VestibularLowerBiteStop);
            scanOrder.Add(LowerJaw);
            scanOrder.Add(AntagonistOfUpperJaw);

            scanOrder.Add(AntagonistOfLowerJaw);

            scanOrder.Add(CopyDentureVestibular);

            return scanOrder;
        }

        /// <summary>
        /// Prunes the base order step by step. List.Remove on a type that is not in the list does
        /// nothing, so every step can run whichever base order was built. A type that one step
        /// removes stays removed; only Vestibular is ever added back, and later steps can remove it
        /// again. The list is changed in place, and the ref parameter is never reassigned.
        /// </summary>
        private static void ModifyScanOrder(ref List<MeasurementType> order, DentalArches dentalArches, DentalProjectModel projectModel)
        {
            DentalDefinition dd = projectModel.DentalDefinition;
            Jaws jaws = dd.Jaws;

            // A copy denture keeps the full denture arch and third view scans but drops
            // UpperJaw; later steps may remove further vestibular scans.
            if (!jaws.Upper.IsCopyDenture)
            {
                order.Remove(CopyDentureUpperTop);
                order.Remove(CopyDentureUpperBottom);
            }
            else
            {
                order.Remove(UpperJaw);
            }

            if (!jaws.Lower.IsCopyDenture)
            {
                order.Remove(CopyDentureLowerTop);
                order.Remove(CopyDentureLowerBottom);
            }
            else
            {
                order.Remove(LowerJaw);
            }

            // Each jaw keeps at most one of its jaw scan and its bite scan: FULLBITE keeps the
            // bite scan, and any other mode keeps the jaw scan. Combined with the copy-denture
            // step, an upper copy denture that is not in FULLBITE mode keeps neither UpperJaw nor
            // VestibularUpperBiteStart.
            if (jaws.Upper.PresentationMode == PresentationType.FULLBITE)
            {
                order.Remove(UpperJaw);
            }
            else
            {
                order.Remove(VestibularUpperBiteStart);
            }

            if (jaws.Lower.PresentationMode == PresentationType.FULLBITE)
            {
                order.Remove(LowerJaw);
            }
            else
            {
                order.Remove(VestibularLowerBiteStop);
            }

            if (jaws.Upper.PresentationMode != PresentationType.MIDDLE)
            {
                order.Remove(VestibularUpperArticMiddle);
            }

            if (jaws.Lower.PresentationMode != PresentationType.MIDDLE)
            {
                order.Remove(VestibularLowerArticMiddle);
            }

            // With no aesthetic plate, Vestibular is moved to the end of the list; on
            // removal it is re-added once, so it stays unique.
            if (!jaws.Upper.IsAestheticPlate && !jaws.Lower.IsAestheticPlate)
            {
                order.Remove(AestheticPlate);
                order.Remove(Vestibular);
                order.Add(Vestibular);
            }
            else if (!jaws.Upper.IsAestheticPlate && jaws.Lower.IsAestheticPlate)
            {
                // Lower plate only: of the three plate scans, just AestheticPlateLowerJaw remains.
                order.Remove(AestheticPlateUpperJaw);
                order.Remove(AestheticPlate);
            }
            else if (jaws.Upper.IsAestheticPlate && !jaws.Lower.IsAestheticPlate)
            {
                order.Remove(AestheticPlateLowerJaw);
                order.Remove(AestheticPlate);
            }
            else if (jaws.Upper.IsAestheticPlate && jaws.Lower.IsAestheticPlate)
            {
                // Both plates: only the combined AestheticPlate scan remains.
                order.Remove(AestheticPlateUpperJaw);
                order.Remove(AestheticPlateLowerJaw);
            }

            // upperIsClear means the upper arch is antagonist-only while the lower arch has
            // content. Example: with an antagonist-only upper arch, a non-empty lower arch and a
            // lower jaw in MIDDLE mode, UpperJaw is removed. The lower antagonist scan below is
            // kept in that case, because its keep condition equals upperIsClear.
            bool upperIsClear = dentalArches.Upper.IsOnlyAntagonist && !dentalArches.Lower.IsEmpty;
            bool isFBlower = jaws.Lower.PresentationMode == PresentationType.FULLBITE;
            if (dentalArches.Upper.IsEmpty || (upperIsClear && !isFBlower))
            {
                order.Remove(UpperJaw);
            }

            if (!dentalArches.Upper.IsSituScan)
            {
                order.Remove(SituOfUpperJaw);
            }

            if (!dentalArches.Upper.IsWaxUp)
            {
                order.Remove(WaxupOfUpperJaw);
            }

            // AntagonistOfUpperJaw is kept only when the lower arch is antagonist-only and the upper
            // arch is not empty.
            if (!dentalArches.Lower.IsOnlyAntagonist || (dentalArches.Lower.IsOnlyAntagonist && dentalArches.Upper.IsEmpty))
            {
                order.Remove(AntagonistOfUpperJaw);
            }

            if (!dentalArches.Upper.IsGingiva)
            {
                order.Remove(GingivaOfUpperJaw);
            }

            if (!dentalArches.Upper.IsAbutment)
            {
                order.Remove(AbutmentOfUpperJaw);
            }

            // This check depends only on the project's MovementMarkerScan flag, not on the arches,
            // and it has no lower-jaw counterpart.
            if (!dd.MovementMarkerScan)
            {
                order.Remove(MovementMarkerOfUpperJaw);
            }

            // This mirrors the upper-jaw check, with the roles of the two arches swapped and the
            // upper jaw's FULLBITE mode checked instead.
            bool lowerIsClear = dentalArches.Lower.IsOnlyAntagonist && !dentalArches.Upper.IsEmpty;
            bool isFBupper = jaws.Upper.PresentationMode == PresentationType.FULLBITE;
            if (dentalArches.Lower.IsEmpty || (lowerIsClear && !isFBupper))
            {
                order.Remove(LowerJaw);
            }

            if (!dentalArches.Lower.IsSituScan)
            {
                order.Remove(SituOfLowerJaw);
            }

            if (!dentalArches.Lower.IsWaxUp)
            {
                order.Remove(WaxupOfLowerJaw);
            }

            // This mirrors the upper antagonist rule: AntagonistOfLowerJaw is kept only when the
            // upper arch is antagonist-only and the lower arch is not empty.
            if (!dentalArches.Upper.IsOnlyAntagonist || (dentalArches.Upper.IsOnlyAntagonist && dentalArches.Lower.IsEmpty))
            {
                order.Remove(AntagonistOfLowerJaw);
            }

            if (!dentalArches.Lower.IsGingiva)
            {
                order.Remove(GingivaOfLowerJaw);
            }

            if (!dentalArches.Lower.IsAbutment)
            {
                order.Remove(AbutmentOfLowerJaw);
            }

            // CopyDentureVestibular is kept when both jaws are copy dentures, or one is a copy
            // denture and the other a pure antagonist.
            if (!jaws.Upper.IsCopyDenture || !jaws.Lower.IsCopyDenture)
            {
                if (jaws.Upper.IsCopyDenture && jaws.Lower.IsPureAntagonist ||
                    jaws.Upper.IsPureAntagonist && jaws.Lower.IsCopyDenture)
                {
                    // copydenture with clear - do not remove scanning of CopyDentureVestibular
                }
                else
                {
                    order.Remove(CopyDentureVestibular);
                }
            }

            // A clear case means at least one arch is antagonist-only or empty. The outcome: a
            // clear case without a full bite drops both Vestibular and AllCasesBiteUpperGum. Any
            // full bite drops Vestibular and keeps AllCasesBiteUpperGum only for a full impression
            // in occlusion. Otherwise Vestibular stays and AllCasesBiteUpperGum goes.
            bool isClearCaseScan = dentalArches.Upper.IsOnlyAntagonist ||
                dentalArches.Lower.IsOnlyAntagonist ||
                dentalArches.Upper.IsEmpty ||
                dentalArches.Lower.IsEmpty;

            bool hasFullbite = jaws.Upper.PresentationMode == PresentationType.FULLBITE ||
                jaws.Lower.PresentationMode == PresentationType.FULLBITE;

            if (isClearCaseScan && !hasFullbite)
            {
                // Normales Klarkasescanning.

                order.Remove(Vestibular);
                order.Remove(AllCasesBiteUpperGum);
            }
            else
            {
                // Vestibulaer im Scanplan oder im Artikulator
                if (hasFullbite)
                {
                    order.Remove(Vestibular);

                    if (dentalArches.Upper.IsFullImpressionInOcclusion
                        || dentalArches.Lower.IsFullImpressionInOcclusion)
                    {
                        // Only a mode that is still None is set to BasedOnScanPlan; a mode that
                        // was already chosen is kept.
                        if (projectModel.Articulation.Mode == ArticulationMode.None)
                        {
                            projectModel.Articulation.Mode = ArticulationMode.BasedOnScanPlan;
                        }

                        m_logger.Debug("Vestibular in scan plan detected");
                    }
                    else
                    {
                        order.Remove(AllCasesBiteUpperGum);
                        // Unlike the scan-plan branch, this branch always overwrites the
                        // articulation mode.
                        projectModel.Articulation.Mode = ArticulationMode.BasedOnPhysicalArticulator;
                    }

                    // In every full-bite case, the antagonist scans and all three aesthetic-plate
                    // scans are removed, whatever the earlier steps kept.
                    order.Remove(AntagonistOfUpperJaw);
                    order.Remove(AntagonistOfLowerJaw);

                    order.Remove(AestheticPlate);
                    order.Remove(AestheticPlateUpperJaw);
                    order.Remove(AestheticPlateLowerJaw);
                }
                else
                {
                    // Neither a clear case nor a full bite: Vestibular stays, and for projects
                    // without a plate it is still the last entry.
                    order.Remove(AllCasesBiteUpperGum);
                    m_logger.Debug("Vestibular in scan plan detected");
                }
            }
        }

        /// <summary>
        /// Logs the headline, then one numbered line per entry counting from 1, so a two-entry list
        /// gives "MeasurementType 1: …" and "MeasurementType 2: …". An empty list logs only the
        /// headline.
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
