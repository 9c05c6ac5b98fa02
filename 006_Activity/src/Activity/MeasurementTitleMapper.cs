/*
 * Maps a scan mode, measurement type and dental job to a localized display title from the shared
 * resource manager, or to null when the type has no title. Two checks run before the type switch:
 * antagonist types in a correction height scan get the Mushbite title, and a MultiScan in a
 * multi-die crown and bridge job gets the multi-case title. Everything else depends on the type
 * alone, and any type not listed in the switch also yields null.
 */
using SO.Resources;
using Tools;
using DentInfoModul;
using static TorneLin.MeasurementDescription;
namespace Activity
{
    public static class MeasurementTitleMapper
    {
        /// <summary>
        /// Taken from the shared instance once, when the class is first used; every call reads its
        /// titles through this field.
        /// </summary>
        private static readonly ResourceManager s_resources = ResourceManager.Instance;

        /// <summary>
        /// scanMode matters only for the two antagonist types, and job only for MultiScan; for
        /// every other type the result depends on type alone. Callers must treat null as having no
        /// title.
        /// </summary>
        public static string TypeToDisplayTitle(ScanModeTypes scanMode, MeasurementType type, DentalJobType job)
        {
            // Both antagonist types count here; without the scan mode check they would get the
            // Antagonist title from the switch.
            var isAResultOfSplittingTheUpperJawForCorrectionHeightScan = type == MeasurementType.AntagonistOfLowerJaw || type == MeasurementType.AntagonistOfUpperJaw;

            // Example: AntagonistOfUpperJaw in CorrectionHeightScan mode returns Mushbite here,
            // while in any other mode it reaches the switch and returns Antagonist.
            if (ScanModeTypes.CorrectionHeightScan == scanMode && isAResultOfSplittingTheUpperJawForCorrectionHeightScan)
                return s_resources.Mushbite;

            // In a multi-die crown and bridge job, a MultiScan scan is titled as a multi case. In
            // any other job it falls through to the MultiDie title in the switch.
            if (MeasurementType.MultiScan == type && job == DentalJobType.DENTAL_MULTIDIE_CROWN_BRIDGE)
            {
                return s_resources.MultiCase;
            }

            // Every case body returns, so titled cases never fall through into each other; cases
            // stacked on one body share its result.
            switch (type)
            {
                // These types and the other null groups below have no title; returning null here
                // gives the same result as the final return after the switch.
                case MeasurementType.ANTAGONIST_SCAN_UPPERJAW:
                case MeasurementType.ANTERIOR_SCAN_UPPERJAW:
                    {
                        return null;
                    }
                // Gets the Mushbite title in every scan mode, unlike the antagonist types, which
                // get it only in a correction height scan. Its lower-jaw counterpart gets a
                // different title further down.
                case MeasurementType.CorrectionVestibularUpperJaw:
                    {
                        return s_resources.Mushbite;
                    }
                case MeasurementType.LowerArchLeft:
                case MeasurementType.LowerArchRight:
                case MeasurementType.ANATOMY_SCAN_BOTHJAWS:
                case MeasurementType.ANATOMY_SCAN_COMBINED:
                    {
                        return null;
                    }
                // The partial and UniveralAdl upper-jaw variants further down map to this same
                // title; they are the three types that GetUpperJawMaster searches.
                case MeasurementType.UpperJaw:
                    {
                        return s_resources.UpperJaw;
                    }
                case MeasurementType.LowerJaw:
                    {
                        return s_resources.LowerJaw;
                    }
                // Reached only outside a correction height scan, because the early check handles
                // both antagonist types in that mode.
                case MeasurementType.AntagonistOfLowerJaw:
                    {
                        return s_resources.Antagonist;
                    }
                case MeasurementType.AntagonistOfUpperJaw:
                    {
                        return s_resources.Antagonist;
                    }
                case MeasurementType.Vestibular:
                    {
                        return s_resources.Vestibular;
                    }
                case MeasurementType.GingivaOfUpperJaw:
                    {
                        return s_resources.MeasurementTitleGingivaOfUpperJaw;
                    }
                case MeasurementType.GingivaOfLowerJaw:
                    {
                        return s_resources.MeasurementTitleGingivaOfLowerJaw;
                    }
                case MeasurementType.SituOfUpperJaw:
                    {
                        return s_resources.MeasurementTitleSituOfUpperJaw;
                    }
                case MeasurementType.SituOfLowerJaw:
                    {
                        return s_resources.MeasurementTitleSituOfLowerJaw;
                    }
                case MeasurementType.WaxupOfUpperJaw:
                    {
                        return s_resources.MeasurementTitleWaxupOfUpperJaw;
                    }
                case MeasurementType.WaxupOfLowerJaw:
                    {
                        return s_resources.MeasurementTitleWaxupOfLowerJaw;
                    }
                case MeasurementType.AbutmentOfUpperJaw:
                    {
                        return s_resources.MeasurementTitleAbutmentOfUpperJaw;
                    }
                case MeasurementType.AbutmentOfLowerJaw:
                    {
                        return s_resources.MeasurementTitleAbutmentOfLowerJaw;
                    }
                case MeasurementType.MultiDieHolder:
                case MeasurementType.PartialUpperJawForHybridPositioning:
                    {
                        return null;
                    }
                // Reached only when the job is not a multi-die crown and bridge job, because that
                // job returns the multi-case title before the switch.
                case MeasurementType.MultiScan:
                    {
                        return s_resources.MultiDie;
                    }
                case MeasurementType.AestheticPlate:
                    {
                        return s_resources.AestheticPlate;
                    }
                case MeasurementType.MovementMarker:
                    {
                        return s_resources.MovementMarkerScan;
                    }
                // Unlike CorrectionVestibularUpperJaw, which shows Mushbite, the lower-jaw variant
                // gets the generic correction title.
                case MeasurementType.CorrectionVestibularLowerJaw:
                    {
                        return s_resources.MeasurementTitleCorrection;
                    }
                case MeasurementType.TripleTrayLowerJaw:
                    {
                        return s_resources.TripleTray;
                    }
                case MeasurementType.TripleTrayUpperJaw:
                    {
                        return s_resources.TripleTray;
                    }
                case MeasurementType.ConstructionAdditional:
                    {
                        return s_resources.MeasurementTitleAdditional;
                    }
                // Shares the Vestibular title, so tabs of both types read alike.
                case MeasurementType.Vestibular_Entry:
                    {
                        return s_resources.Vestibular;
                    }
                case MeasurementType.AllInSituScan_UniversalPlate:
                    {
                        return s_resources.ALLIN_SCAN_UNIVERSALPLATE;
                    }
                // The title does not mark a partial scan as partial; it reads like a full upper or
                // lower jaw.
                case MeasurementType.PartialUpperJaw:
                    {
                        return s_resources.UpperJaw;
                    }
                case MeasurementType.PartialLowerJaw:
                    {
                        return s_resources.LowerJaw;
                    }
                // Implant types have no title here in any role: jaw, antagonist or vestibular.
                case MeasurementType.LowerJawImplant:
                case MeasurementType.LowerJawImplant_Antagonist:
                case MeasurementType.UpperJawImplant:
                case MeasurementType.UpperJawImplant_Antagonist:
                case MeasurementType.LowerJawImplant_Vestibular:
                case MeasurementType.UpperJawImplant_Vestibular:
                    {
                        return null;
                    }
                case MeasurementType.HybridScanUpperJaw:
                    {
                        return s_resources.MeasurementTitleHybridScanUpper;
                    }
                case MeasurementType.HybridScanLowerJaw:
                    {
                        return s_resources.MeasurementTitleHybridScanLower;
                    }
                // The plate title is shared by the unsided aesthetic plate type and both per-jaw
                // aesthetic plate types.
                case MeasurementType.AestheticPlateUpperJaw:
                    {
                        return s_resources.AestheticPlate;
                    }
                case MeasurementType.AestheticPlateLowerJaw:
                    {
                        return s_resources.AestheticPlate;
                    }
                case MeasurementType.OcclusionScan:
                    {
                        return s_resources.Occlusion;
                    }
                case MeasurementType.Articulator:
                    {
                        return s_resources.Articulator;
                    }
                case MeasurementType.MultiCaseAdditional:
                    {
                        return s_resources.MeasurementTitleAdditionalMultiCase;
                    }
                // Both bite vestibular types share one title, and both are fallbacks in
                // GetVestibularMaster.
                case MeasurementType.BiteVestibularFront:
                    {
                        return s_resources.BiteVestibular;
                    }
                // Each of the four copy denture types has its own tab title.
                case MeasurementType.CopyDentureUT:
                    {
                        return s_resources.CopyDentureUpperTopTabTitle;
                    }
                case MeasurementType.CopyDentureUB:
                    {
                        return s_resources.CopyDentureUpperBottomTabTitle;
                    }
                case MeasurementType.UpperJaw_UniveralAdl:
                    {
                        return s_resources.UpperJaw;
                    }
                case MeasurementType.CopyDentureLT:
                    {
                        return s_resources.CopyDentureLowerTopTabTitle;
                    }
                case MeasurementType.CopyDentureLB:
                    {
                        return s_resources.CopyDentureLowerBottomTabTitle;
                    }
                case MeasurementType.LowerJaw_UniveralAdl:
                    {
                        return s_resources.LowerJaw;
                    }
                case MeasurementType.BiteVestibularUpperRight:
                    {
                        return s_resources.BiteVestibular;
                    }
            }

            // Any other enum value not covered above ends here with no title.
            return null;
        }
    }
}
