/*
 * Chooses scan-processing parameters for a measurement from application and system settings. Each
 * getter classifies the MeasurementDescription through an ordered if/else chain, so the first
 * matching flag decides and later flags are ignored. The thinning factor from GetThinningFactor
 * feeds both the import skip value and the meshing radius, and the combined-mesh radius is derived
 * from the meshing radius. The subtraction getters test the mushbite case for the given scan layer
 * before any material flag. The jawClassifiesAsAntagonist argument only matters when no specific
 * flag matches.
 */
using ActivityControl;
using DentInfoModul;
using SO;
using TorneLin;
using Tools;

using static SO.ApplicationSettings.Properties.Settings;
using static Tools.SystemSettings;

namespace Activity.Workflow
{
    internal class ProcessingParameterProvider
    {
        /// <summary>
        /// Returns 2 only when the thinning factor is LOW (every second pixel); every other
        /// thinning factor, including an unset one, imports with a skip of 1.
        /// </summary>
        public static int GetImportSkipValue(MeasurementDescription type, bool jawClassifiesAsAntagonist)
        {
            return GetThinningFactor(type, jawClassifiesAsAntagonist) == eSKIPVALUE.LOW ? 2 : 1;
        }

        /// <summary>
        /// The thinning factor is first mapped from a raw value of -1 to OFF. The scanner's merge
        /// radius is then looked up for that factor and for the scan's binning mode, whose index is
        /// cast to CameraBinningTypes.
        /// </summary>
        public static float GetMeshingRadius(MeasurementDescription type, ScanInfo scanInfo, bool jawClassifiesAsAntagonist)
        {
            var thinningFactor = GetThinningFactor(type, jawClassifiesAsAntagonist);
            if ((int)thinningFactor == -1)
            {
                thinningFactor = eSKIPVALUE.OFF;
            }
            return (float)Scanner.Instance.GetMergeRadius(thinningFactor, (SO.ApplicationSettings.Enumerations.CameraBinningTypes)scanInfo.BinningMode.Index);
        }

        /// <summary>
        /// Twice the meshing radius: a meshing radius of 0.05 gives 0.1. The type, scan info and
        /// antagonist flag reach GetThinningFactor unchanged.
        /// </summary>
        public static float GetCombineMeshMeshingRadius(MeasurementDescription type, ScanInfo scanInfo, bool jawClassifiesAsAntagonist)
        {
            return GetMeshingRadius(type, scanInfo, jawClassifiesAsAntagonist) * 2;
        }

        /// <summary>
        /// The mushbite test depends on the scan layer as well as the type, and it wins over every
        /// material flag. After it, wax-up is tested before abutment, gingiva and aesthetic plate,
        /// so a type with several flags gets the first one's limit. A type with none of them gets
        /// the general limit.
        /// </summary>
        public static float GetSubtractionMaxAllowedDistanceDiffInMM(MeasurementDescription type, ScanLayerType scanLayer)
        {
            if (type.IsMushbite(scanLayer))
            {
                return (float)SystemSettings.Instance.MushbiteSubtractionMaxAllowedDistanceDifferenceInMM;
            }
            else
            {
                if (type.IsWaxUp)
                {
                    return (float)SystemSettings.Instance.WaxupSubtractionMaxAllowedDistanceDifferenceInMM;
                }
                else if (type.IsAbutment)
                {
                    return (float)SystemSettings.Instance.AbutmentSubtractionMaxAllowedDistanceDifferenceInMM;
                }
                else if (type.IsGingiva)
                {
                    return (float)SystemSettings.Instance.GingivaSubtractionMaxAllowedDistanceDifferenceInMM;
                }
                else if (type.IsAestheticPlate)
                {
                    return (float)SystemSettings.Instance.AestheticPlateSubtractionMaxAllowedDistanceDifferenceInMM;
                }
                else
                {
                    return (float)SystemSettings.Instance.SubtractionMaxAllowedDistanceDifferenceInMM;
                }
            }
        }

        /// <summary>
        /// Uses the same order of checks as the distance getter but reads the normal-difference
        /// settings. Changing the order in only one chain would give a type with several flags
        /// thresholds from different categories.
        /// </summary>
        public static float GetSubtractionMaxAllowedNormalDiff(MeasurementDescription type, ScanLayerType scanLayer)
        {
            if (type.IsMushbite(scanLayer))
            {
                return (float)SystemSettings.Instance.MushbiteSubtractionMaxAllowedNormalDifference;
            }
            else
            {
                if (type.IsWaxUp)
                {
                    return (float)SystemSettings.Instance.WaxupSubtractionMaxAllowedNormalDifference;
                }
                else if (type.IsAbutment)
                {
                    return (float)SystemSettings.Instance.AbutmentSubtractionMaxAllowedNormalDifference;
                }
                else if (type.IsGingiva)
                {
                    return (float)SystemSettings.Instance.GingivaSubtractionMaxAllowedNormalDifference;
                }
                else if (type.IsAestheticPlate)
                {
                    return (float)SystemSettings.Instance.AestheticPlateSubtractionMaxAllowedNormalDifference;
                }
                else
                {
                    return (float)SystemSettings.Instance.SubtractionMaxAllowedNormalDifference;
                }
            }
        }

        /// <summary>
        /// Returns the minimum triangle count for subtraction, chosen in the same order as the two
        /// getters above. The setting values are returned as int without a cast.
        /// </summary>
        public static int GetSubtractMinNumOfTriangles(MeasurementDescription type, ScanLayerType scanLayer)
        {
            if (type.IsMushbite(scanLayer))
            {
                return SystemSettings.Instance.MushbiteSubtractMinNumOfTriangles;
            }
            else
            {
                if (type.IsWaxUp)
                {
                    return SystemSettings.Instance.WaxupSubtractMinNumOfTriangles;
                }
                else if (type.IsAbutment)
                {
                    return SystemSettings.Instance.AbutmentSubtractMinNumOfTriangles;
                }
                else if (type.IsGingiva)
                {
                    return SystemSettings.Instance.GingivaSubtractMinNumOfTriangles;
                }
                else if (type.IsAestheticPlate)
                {
                    return SystemSettings.Instance.AestheticPlateSubtractMinNumOfTriangles;
                }
                else
                {
                    return SystemSettings.Instance.SubtractMinNumOfTriangles;
                }
            }
        }

        /// <summary>
        /// Gets the thinning factor. Method determines the settings from its specific classification
        /// </summary>
        public static eSKIPVALUE GetThinningFactor(MeasurementDescription type, bool jawClassifiesAsAntagonist)
        {
            // Wax-up, abutment, gingiva, antagonist and situ each have their own scan-quality
            // setting, tested in that order, and abutments use the marker quality. Movement
            // markers and the fallback use the device's standard quality, except that a fallback
            // jaw classified as antagonist uses the opposing-jaw quality. Every branch converts
            // the quality through Scanner.SkipValueFromScanQuality.
            if (type.IsWaxUp)
            {
                return Scanner.SkipValueFromScanQuality(Default.WaxupScanQualityType);
            }
            else if (type.IsAbutment)
            {
                return Scanner.SkipValueFromScanQuality(Default.MarkerScanQualityType);
            }
            else if (type.IsGingiva)
            {
                return Scanner.SkipValueFromScanQuality(Default.GingivaScanQualityType);
            }
            else if (type.IsAntagonist)
            {
                return Scanner.SkipValueFromScanQuality(Default.BiteScanQualityType);
            }
            else if (type.IsSitu)
            {
                return Scanner.SkipValueFromScanQuality(Default.SituScanQualityType);
            }
            else if (type.IsMovementMarker)
            {
                return Scanner.SkipValueFromScanQuality(SO.ScannerInfo.DeviceInfo.StandardScanQualityForDevice);
            }
            else
            {
                return Scanner.SkipValueFromScanQuality(jawClassifiesAsAntagonist
                    ? Default.OpposingJawScanQualityType
                    : SO.ScannerInfo.DeviceInfo.StandardScanQualityForDevice
                );
            }
        }

        /// <summary>
        /// Gets the hole filling value. Method determines the value from its specific classification
        /// </summary>
        public static float GetHoleFillingValue(MeasurementDescription type, bool jawClassifiesAsAntagonist)
        {
            // Abutment, situ and movement-marker scans share the general MaxFillSize, while
            // wax-up, gingiva and antagonist have their own limits. In the fallback branch a jaw
            // classified as antagonist gets GreatHoleMaxFillSize instead of MaxFillSize.
            float setValue;
            if (type.IsWaxUp)
            {
                setValue = (float)SystemSettings.Instance.WaxUpMaxFillSize;
            }
            else if (type.IsAbutment)
            {
                setValue = (float)SystemSettings.Instance.MaxFillSize;
            }
            else if (type.IsGingiva)
            {
                setValue = (float)SystemSettings.Instance.GingivaMaxFillSize;
            }
            else if (type.IsAntagonist)
            {
                setValue = (float)SystemSettings.Instance.BiteMaxFillSize;
            }
            else if (type.IsSitu)
            {
                setValue = (float)SystemSettings.Instance.MaxFillSize;
            }
            else if (type.IsMovementMarker)
            {
                setValue = (float)SystemSettings.Instance.MaxFillSize;
            }
            else
            {
                setValue = jawClassifiesAsAntagonist
                     ? (float)SystemSettings.Instance.GreatHoleMaxFillSize
                     : (float)SystemSettings.Instance.MaxFillSize;
            }
            return setValue;
        }


        /// <summary>
        /// Gingiva is tested before wax-up, the reverse of the other chains in this class. A type
        /// with both flags therefore gets the gingiva radius here but wax-up settings in the other
        /// getters. Antagonists use the mushbite radius and toothless types the aesthetic-plate
        /// radius, and every other type returns SearchRadiusFactor.
        /// </summary>
        public static double GetReferenceBasedMatchingSearchRadius(MeasurementDescription type)
        {
            if (type.IsGingiva)
            {
                return SystemSettings.Instance.FitIntoReferenceBeforeMeshingSearchRadForGingiva;
            }
            else if (type.IsWaxUp)
            {
                return SystemSettings.Instance.FitIntoReferenceBeforeMeshingSearchRadForWaxup;
            }
            else if (type.IsAntagonist)
            {
                return SystemSettings.Instance.FitIntoReferenceBeforeMeshingSearchRadForMushbite;
            }
            else if (type.IsAbutment)
            {
                return SystemSettings.Instance.FitIntoReferenceBeforeMeshingSearchRadForAbutment;
            }
            else if (type.IsToothless)
            {
                return SystemSettings.Instance.FitIntoReferenceBeforeMeshingSearchRadForAestheticPlate;
            }
            else
            {
                return SystemSettings.Instance.SearchRadiusFactor;
            }
        }


    }
}
