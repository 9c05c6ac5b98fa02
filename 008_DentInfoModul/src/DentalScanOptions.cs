/*
 * Holds the scan modes and presentation types offered for a scan. Static lists describe what the
 * current scanner, licence and OEM allow, and each instance carries the valid and default choices
 * for one scan. InitializeScanOptions rebuilds every static list from the device, the licensed
 * features and the OEM flags. It builds later lists from copies of earlier ones and finally maps
 * each Welnodor category to its list. Until that method runs, most static lists are empty and two
 * are null. Instances keep per-jaw presentation lists and defaults behind jaw-based get and set
 * methods.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DentInfoModul
{
    public sealed class DentalScanOptions
    {
        /// <summary>
        /// These static lists start empty and are replaced, not cleared, by InitializeScanOptions.
        /// A reference taken before a call therefore keeps the old contents.
        /// </summary>
        public static List<Tools.PresentationType> CompleteModelPresentations = new List<Tools.PresentationType>();
        public static List<Tools.PresentationType> AllModelPresentationModes = new List<Tools.PresentationType>();

        public static List<Tools.ScanModeTypes> OneJaw = new List<Tools.ScanModeTypes>();
        public static List<Tools.ScanModeTypes> AllArticulators = new List<Tools.ScanModeTypes>();
        public static List<Tools.ScanModeTypes> AllArticulated = new List<Tools.ScanModeTypes>();
        public static List<Tools.ScanModeTypes> TwoJawScanModesWhenIndication = new List<Tools.ScanModeTypes>();
        public static List<Tools.ScanModeTypes> OneOrTwoJawScanModesWhenIndication = new List<Tools.ScanModeTypes>();
        public static List<Tools.ScanModeTypes> Impressions = new List<Tools.ScanModeTypes>();
        public static List<Tools.ScanModeTypes> ImpressionsWithVestibular = new List<Tools.ScanModeTypes>();
        public static List<Tools.ScanModeTypes> OneOrTwoJawScanModesWhenImpression = new List<Tools.ScanModeTypes>();
        public static List<Tools.ScanModeTypes> OneJawScanModesWhenImpression = new List<Tools.ScanModeTypes>();

        /// <summary>
        /// Per-category Welnodor lists. InitializeScanOptions puts these same list objects into
        /// Welnodor_Dictionary.
        /// </summary>
        public static List<Tools.ScanModeTypes> Welnodor_OneStone = new List<Tools.ScanModeTypes>();
        public static List<Tools.ScanModeTypes> Welnodor_RegisteredJaws = new List<Tools.ScanModeTypes>();
        public static List<Tools.ScanModeTypes> Welnodor_DigitalImpression = new List<Tools.ScanModeTypes>();
        public static List<Tools.ScanModeTypes> Welnodor_DigitalImpressionFull = new List<Tools.ScanModeTypes>();
        public static List<Tools.ScanModeTypes> Welnodor_Articulator_Unknown = new List<Tools.ScanModeTypes>();
        public static List<Tools.ScanModeTypes> Welnodor_Articulator_ArtexFamily = new List<Tools.ScanModeTypes>();
        public static List<Tools.ScanModeTypes> Welnodor_Articulator_SAMLegacy = new List<Tools.ScanModeTypes>();
        public static List<Tools.ScanModeTypes> Welnodor_Articulator_SAM3 = new List<Tools.ScanModeTypes>();
        public static List<Tools.ScanModeTypes> Welnodor_Articulator_Denar = new List<Tools.ScanModeTypes>();
        public static List<Tools.ScanModeTypes> Welnodor_Articulator_Protar = new List<Tools.ScanModeTypes>();
        public static List<Tools.ScanModeTypes> Welnodor_Articulator_Gamma = new List<Tools.ScanModeTypes>();
        public static List<Tools.ScanModeTypes> Welnodor_Articulator_AdessoSplit = new List<Tools.ScanModeTypes>();
        /// <summary>
        /// Preset with an empty list for every category, so a lookup by any listed category finds a
        /// list even before InitializeScanOptions runs. That method then replaces the whole
        /// dictionary.
        /// </summary>
        public static Dictionary<WelnodorScanModeCategory, List<Tools.ScanModeTypes>> Welnodor_Dictionary = new Dictionary<WelnodorScanModeCategory, List<Tools.ScanModeTypes>>
        {
			{ WelnodorScanModeCategory.OneStoneModel, new List<Tools.ScanModeTypes>() },
            { WelnodorScanModeCategory.RegisteredJaws, new List<Tools.ScanModeTypes>() },
            { WelnodorScanModeCategory.DigitalImpression, new List<Tools.ScanModeTypes>() },
			{ WelnodorScanModeCategory.Articulator_Unknown, new List<Tools.ScanModeTypes>() },
            { WelnodorScanModeCategory.Articulator_ArtexFamily, new List<Tools.ScanModeTypes>() },
            { WelnodorScanModeCategory.Articulator_SAMLegacy, new List<Tools.ScanModeTypes>() },
            { WelnodorScanModeCategory.Articulator_SAM3, new List<Tools.ScanModeTypes>() },
            { WelnodorScanModeCategory.Articulator_Denar, new List<Tools.ScanModeTypes>() },
            { WelnodorScanModeCategory.Articulator_Protar, new List<Tools.ScanModeTypes>() },
            { WelnodorScanModeCategory.Articulator_Gamma, new List<Tools.ScanModeTypes>() },
            { WelnodorScanModeCategory.Articulator_AdessoSplit, new List<Tools.ScanModeTypes>() },
            { WelnodorScanModeCategory.DigitalImpressionFull, new List<Tools.ScanModeTypes>() }

        };

        public Tools.ScanModeTypes DefaultScanMode { get; set; }

        /// <summary>
        /// The valid scan modes included in the working information object sent to Welnodor
        /// </summary>
        public List<Tools.ScanModeTypes> ValidScanModes { get; set; } = new List<Tools.ScanModeTypes>();

        /// <summary>
        /// Upper-jaw settings, mirrored by the lower-jaw pair below. Both defaults start as
        /// ABT_INVALID, the same value GetDefaultPresentationType returns for an unknown jaw.
        /// </summary>
        public List<Tools.PresentationType> ValidUpperPresentationTypes { get; set; } = new List<Tools.PresentationType>();
        public Tools.PresentationType DefaultUpperPresentationType { get; set; } = Tools.PresentationType.ABT_INVALID;

        /// <summary>
        /// Returns the stored list itself, not a copy, so changes made by the caller alter this
        /// instance's valid types. Any jaw other than upper or lower yields null.
        /// </summary>
        public List<Tools.PresentationType> GetValidPresentationTypes(JawType jaw)
        {
            switch (jaw)
            {
                case JawType.UpperJaw:
                    return ValidUpperPresentationTypes;
                case JawType.LowerJaw:
                    return ValidLowerPresentationTypes;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Stores the caller's list reference as is. A jaw other than upper or lower is ignored and
        /// leaves both lists unchanged. Passing null stores null, which GetValidPresentationTypes
        /// then returns.
        /// </summary>
        public void SetValidPresentationTypes(JawType jaw, List<Tools.PresentationType> validTypes)
        {
            switch (jaw)
            {
                case JawType.UpperJaw:
                    ValidUpperPresentationTypes = validTypes;
                    break;
                case JawType.LowerJaw:
                    ValidLowerPresentationTypes = validTypes;
                    break;
                default:
                    break;
            }
        }

        public List<Tools.PresentationType> ValidLowerPresentationTypes { get; set; } = new List<Tools.PresentationType>();
        public Tools.PresentationType DefaultLowerPresentationType { get; set; } = Tools.PresentationType.ABT_INVALID;

        /// <summary>
        /// Returns ABT_INVALID both for an unknown jaw and for a jaw whose default was never set,
        /// so callers cannot tell the two apart from the result.
        /// </summary>
        public Tools.PresentationType GetDefaultPresentationType(JawType jaw)
        {
            switch (jaw)
            {
                case JawType.UpperJaw:
                    return DefaultUpperPresentationType;
                case JawType.LowerJaw:
                    return DefaultLowerPresentationType;
                default:
                    break;
            }
            return Tools.PresentationType.ABT_INVALID;
        }

        /// <summary>
        /// Unknown jaws are ignored here, as in SetValidPresentationTypes.
        /// </summary>
        public void SetDefaultPresentationType(JawType jaw, Tools.PresentationType defaultType)
        {
            switch (jaw)
            {
                case JawType.UpperJaw:
                    DefaultUpperPresentationType = defaultType;
                    break;
                case JawType.LowerJaw:
                    DefaultLowerPresentationType = defaultType;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// These fields have no initializer, so both stay null until InitializeScanOptions first
        /// runs. Callers that read them earlier get null rather than an empty list.
        /// </summary>
        public static List<Tools.PresentationType> FullImpressionCompatiblePresentationModes;
        public static List<Tools.ScanModeTypes> OneJawIndicationScanModes;

        /// <summary>
        /// Builds fresh lists on every call, so entries do not pile up when it runs again. Later
        /// lists copy or extend earlier ones (OneJaw, AllArticulators, AllArticulated,
        /// TwoJawScanModesWhenIndication), so moving a block can change results. Articulator
        /// support is read from the scanner argument, while the individual articulator checks, the
        /// Map FX check and the AllIn device check read static DeviceInfo state.
        /// </summary>
        public static void InitializeScanOptions(SO.ScannerInfo.DeviceInfo scanner, SO.Licensing.FeatureList availableFeatures, bool isOemTelviRen)
        {
            // must be initalized in same order as in Welnodor dll to ensure values match
            CompleteModelPresentations = new List<Tools.PresentationType> { Tools.PresentationType.CompleteJaw };
            // With a non-TelviRen OEM and the hybrid feature, the list becomes CompleteJaw,
            // CompleteJawFast, HybridScan. With TelviRen and no hybrid feature it is CompleteJaw
            // alone.
            if (!isOemTelviRen)
            {
                CompleteModelPresentations.Add(Tools.PresentationType.CompleteJawFast);
            }
            if (availableFeatures.HybridScanFeature)
            {
                CompleteModelPresentations.Add(Tools.PresentationType.HybridScan);
            }
            // This copies the complete-arch list before the hybrid mode is taken out, so the
            // hybrid mode is never compatible with a full impression, while Impression is
            // added only with the impression feature.
            FullImpressionCompatiblePresentationModes = new List<Tools.PresentationType>(CompleteModelPresentations);
            FullImpressionCompatiblePresentationModes.Remove(Tools.PresentationType.HybridScan);
            if (availableFeatures.ImpressionScanFeature)
            {
                FullImpressionCompatiblePresentationModes.Add(Tools.PresentationType.Impression);
            }

            // Per-tooth modes come first, then the multi-die modes, then the complete-arch modes
            // appended at the end. For example: EveryTooth, Every2ndTooth, MultiDie, MultiDiePlus,
            // CompleteJaw, CompleteJawFast.
            AllModelPresentationModes = new List<Tools.PresentationType> { Tools.PresentationType.EveryTooth };
            // Every second tooth is left out only on a Map FX device that has no impression
            // upgrade.
            if (!(SO.ScannerInfo.DeviceInfo.Current.IsCeramillMapFX && !SO.ScannerInfo.DeviceInfo.Current.MapFxImpressionUpgradeAvailable))
            {
                AllModelPresentationModes.Add(Tools.PresentationType.Every2ndTooth);
            }
            if (availableFeatures.MultiDiePresentationFeature)
            {
                AllModelPresentationModes.Add(Tools.PresentationType.MultiDie);
                // MultiDiePlus needs both the multi-die feature and a non-AG OEM.
                if (!SO.ApplicationSettings.Oem.OemSettings.IsAG)
                {
                    AllModelPresentationModes.Add(Tools.PresentationType.MultiDiePlus);
                }
            }
            AllModelPresentationModes.AddRange(CompleteModelPresentations);


            OneJaw = new List<Tools.ScanModeTypes> { Tools.ScanModeTypes.OneJaw };
            // RegisteredJaws always starts with TwoJawsInOcclusion. AllIn follows only when both
            // the licence feature and the device's AllIn support are present. Articulator modes
            // may be appended further down.
            Welnodor_RegisteredJaws = new List<Tools.ScanModeTypes> { Tools.ScanModeTypes.TwoJawsInOcclusion };
			if (availableFeatures.AllInScanProcedureFeature && SO.ScannerInfo.DeviceInfo.HasAllInScanFeature)
			{
				Welnodor_RegisteredJaws.Add(Tools.ScanModeTypes.AllIn);
			}

            // Each articulator list is recreated empty here, so a repeated call starts from
            // nothing before the checks below fill the lists.
            AllArticulators = new List<Tools.ScanModeTypes> { };
            Welnodor_Articulator_Unknown = new List<Tools.ScanModeTypes> { };
            Welnodor_Articulator_ArtexFamily = new List<Tools.ScanModeTypes> { };
            Welnodor_Articulator_SAMLegacy = new List<Tools.ScanModeTypes> { };
            Welnodor_Articulator_SAM3 = new List<Tools.ScanModeTypes> { };
            Welnodor_Articulator_Denar = new List<Tools.ScanModeTypes> { };
            Welnodor_Articulator_Protar = new List<Tools.ScanModeTypes> { };
            Welnodor_Articulator_Gamma = new List<Tools.ScanModeTypes> { };
            Welnodor_Articulator_AdessoSplit = new List<Tools.ScanModeTypes> { };

            // The AG OEM puts the other articulator into the Artex family. Other builds use the
            // generic articulator, which also joins RegisteredJaws.
            if (scanner.isArticulatorScanningSupported())
            {
                if(SO.ApplicationSettings.Oem.OemSettings.IsAG)
                {
					AllArticulators.Add(Tools.ScanModeTypes.TwoJawsInOtherArticulator);
					Welnodor_Articulator_ArtexFamily.Add(Tools.ScanModeTypes.TwoJawsInOtherArticulator);
				}
                else
                {
					AllArticulators.Add(Tools.ScanModeTypes.TwoJawsInGenericArticulator);
                    Welnodor_RegisteredJaws.Add(Tools.ScanModeTypes.TwoJawsInGenericArticulator);
					Welnodor_Articulator_Unknown.Add(Tools.ScanModeTypes.TwoJawsInGenericArticulator);
				}
			}
            // Each available articulator adds its mode to AllArticulators and to exactly one
            // category list, and Gamma and Artist (AdessoSplit) also join RegisteredJaws. The
            // order of these checks sets the order in AllArticulators and therefore in
            // AllArticulated.
            if (scanner.getCanUseFixatorForArticulation())
            {
                if (SO.ScannerInfo.DeviceInfo.Current.IsArticulatorAvailable("ArtexCarbon", false))
                {
                    AllArticulators.Add(Tools.ScanModeTypes.TwoJawsInArtexCR);
                    Welnodor_Articulator_ArtexFamily.Add(Tools.ScanModeTypes.TwoJawsInArtexCR);
                }
                if (SO.ScannerInfo.DeviceInfo.Current.IsArticulatorAvailable("ArtexCN", false))
                {
                    AllArticulators.Add(Tools.ScanModeTypes.TwoJawsInArtexCN);
                    Welnodor_Articulator_ArtexFamily.Add(Tools.ScanModeTypes.TwoJawsInArtexCN);
                }
                if (SO.ScannerInfo.DeviceInfo.Current.IsArticulatorAvailable("TypeP", false))
                {
                    AllArticulators.Add(Tools.ScanModeTypes.TwoJawsInProtar);
                    Welnodor_Articulator_Protar.Add(Tools.ScanModeTypes.TwoJawsInProtar);
                }
                if (SO.ScannerInfo.DeviceInfo.Current.IsArticulatorAvailable("SAM", false))
                {
                    AllArticulators.Add(Tools.ScanModeTypes.TwoJawsInSAM);
                    Welnodor_Articulator_SAMLegacy.Add(Tools.ScanModeTypes.TwoJawsInSAM);
                }
                if (SO.ScannerInfo.DeviceInfo.Current.IsArticulatorAvailable("SAM3", false))
                {
                    AllArticulators.Add(Tools.ScanModeTypes.TwoJawsInSAM3);
                    Welnodor_Articulator_SAM3.Add(Tools.ScanModeTypes.TwoJawsInSAM3);
                }
                if (SO.ScannerInfo.DeviceInfo.Current.IsArticulatorAvailable("Gamma", false))
                {
                    AllArticulators.Add(Tools.ScanModeTypes.TwoJawsInGamma);
                    Welnodor_Articulator_Gamma.Add(Tools.ScanModeTypes.TwoJawsInGamma);
                    Welnodor_RegisteredJaws.Add(Tools.ScanModeTypes.TwoJawsInGamma);
                }
                if (SO.ScannerInfo.DeviceInfo.Current.IsArticulatorAvailable("Artist", false))
                {
                    AllArticulators.Add(Tools.ScanModeTypes.TwoJawsInAdessoSplit);
                    Welnodor_Articulator_AdessoSplit.Add(Tools.ScanModeTypes.TwoJawsInAdessoSplit);
                    Welnodor_RegisteredJaws.Add(Tools.ScanModeTypes.TwoJawsInAdessoSplit);
                }
                if (SO.ScannerInfo.DeviceInfo.Current.IsArticulatorAvailable("Denar", false))
                {
                    AllArticulators.Add(Tools.ScanModeTypes.TwoJawsInDenar);
                    Welnodor_Articulator_Denar.Add(Tools.ScanModeTypes.TwoJawsInDenar);
                }
            }


            // Copied from OneJaw so the additions below leave OneJaw with its single entry. Unlike
            // RegisteredJaws, this list gets AllIn from the licence feature alone, without the
            // device check.
            OneJawIndicationScanModes = new List<Tools.ScanModeTypes>(OneJaw);
            if (availableFeatures.ImpressionScanFeature)
            {
                OneJawIndicationScanModes.Add(Tools.ScanModeTypes.FullImpression);
                OneJawIndicationScanModes.Add(Tools.ScanModeTypes.FullImpressionInOcclusion);
            }
            if(availableFeatures.AllInScanProcedureFeature)
            {
                OneJawIndicationScanModes.Add(Tools.ScanModeTypes.AllIn);
            }

            // TwoJawsInOcclusion always comes first, followed by every articulator, in the order they
            // were found above. The capacity is 1 plus the articulator count.
            AllArticulated = new List<Tools.ScanModeTypes>(1 + AllArticulators.Count) { Tools.ScanModeTypes.TwoJawsInOcclusion };
            // For example, a non-AG scanner with articulator support and only Gamma available
            // gives AllArticulators = GenericArticulator, Gamma. AllArticulated is then
            // TwoJawsInOcclusion, GenericArticulator, Gamma.
            AllArticulated.AddRange(AllArticulators);

            // Holds either all four impression modes in this order or, without the impression
            // feature, nothing. Welnodor_DigitalImpression later copies this list.
            Impressions = new List<Tools.ScanModeTypes>();
            if (availableFeatures.ImpressionScanFeature)
            {
                Impressions.Add(Tools.ScanModeTypes.FullImpression);
                Impressions.Add(Tools.ScanModeTypes.FullImpressionInOcclusion);
                Impressions.Add(Tools.ScanModeTypes.BalticDenture);
                Impressions.Add(Tools.ScanModeTypes.TripleTray);
            }

            // This copies AllArticulated, so it must run after the articulator lists are complete.
            // The impression modes added here leave out BalticDenture, unlike Impressions.
            TwoJawScanModesWhenIndication = new List<Tools.ScanModeTypes>(AllArticulated);
            // AllIn goes after the articulated modes and before the impression modes. A typical
            // order is TwoJawsInOcclusion, the articulators, AllIn, FullImpression,
            // FullImpressionInOcclusion, TripleTray.
            if(availableFeatures.AllInScanProcedureFeature && SO.ScannerInfo.DeviceInfo.HasAllInScanFeature)
            {
				TwoJawScanModesWhenIndication.Add(Tools.ScanModeTypes.AllIn);
			}
			if (availableFeatures.ImpressionScanFeature)
			{
				TwoJawScanModesWhenIndication.Add(Tools.ScanModeTypes.FullImpression);
				TwoJawScanModesWhenIndication.Add(Tools.ScanModeTypes.FullImpressionInOcclusion);
				TwoJawScanModesWhenIndication.Add(Tools.ScanModeTypes.TripleTray);
			}

            // The capacity is the exact final size. Two-jaw modes come first and OneJaw last, so
            // with no articulators and no features the result is TwoJawsInOcclusion, OneJaw.
            OneOrTwoJawScanModesWhenIndication = new List<Tools.ScanModeTypes>(TwoJawScanModesWhenIndication.Count + OneJaw.Count);
            OneOrTwoJawScanModesWhenIndication.AddRange(TwoJawScanModesWhenIndication);
            OneOrTwoJawScanModesWhenIndication.AddRange(OneJaw);

            // The in-occlusion impression and the Baltic denture, only with the impression feature.
            ImpressionsWithVestibular = new List<Tools.ScanModeTypes>();
            if (availableFeatures.ImpressionScanFeature)
            {
                ImpressionsWithVestibular.Add(Tools.ScanModeTypes.FullImpressionInOcclusion);
                ImpressionsWithVestibular.Add(Tools.ScanModeTypes.BalticDenture);
            }

            // A new list rather than OneJaw itself, so a change to one does not show in the other.
            Welnodor_OneStone = new List<Tools.ScanModeTypes> { Tools.ScanModeTypes.OneJaw };
            // A separate copy of Impressions, empty when the impression feature is off.
            Welnodor_DigitalImpression = new List<Tools.ScanModeTypes>(Impressions);
            // Unlike the other impression lists, this one ignores the impression feature and
            // always holds FullImpression and TripleTray.
            Welnodor_DigitalImpressionFull = new List<Tools.ScanModeTypes>(2) { Tools.ScanModeTypes.FullImpression, Tools.ScanModeTypes.TripleTray };

            // Built last so that each category points at its finished list. The dictionary holds
            // the same list objects as the static fields: adding to a field's list shows through
            // here, but assigning a new list to a field does not.
            Welnodor_Dictionary = new Dictionary<WelnodorScanModeCategory, List<Tools.ScanModeTypes>>
            {
                { WelnodorScanModeCategory.OneStoneModel, Welnodor_OneStone },
                { WelnodorScanModeCategory.RegisteredJaws, Welnodor_RegisteredJaws },
                { WelnodorScanModeCategory.DigitalImpression, Welnodor_DigitalImpression },
                { WelnodorScanModeCategory.Articulator_Unknown, Welnodor_Articulator_Unknown },
                { WelnodorScanModeCategory.Articulator_ArtexFamily, Welnodor_Articulator_ArtexFamily },
                { WelnodorScanModeCategory.Articulator_SAMLegacy, Welnodor_Articulator_SAMLegacy },
                { WelnodorScanModeCategory.Articulator_SAM3, Welnodor_Articulator_SAM3 },
                { WelnodorScanModeCategory.Articulator_Denar, Welnodor_Articulator_Denar },
                { WelnodorScanModeCategory.Articulator_Protar, Welnodor_Articulator_Protar },
                { WelnodorScanModeCategory.Articulator_Gamma, Welnodor_Articulator_Gamma },
                { WelnodorScanModeCategory.Articulator_AdessoSplit, Welnodor_Articulator_AdessoSplit },
                { WelnodorScanModeCategory.DigitalImpressionFull, Welnodor_DigitalImpressionFull }
            };
		}
    }
}
