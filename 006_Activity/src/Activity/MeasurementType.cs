/*
 * Wraps a scan-type enum in a value type and answers, from that type alone or together with
 * registry settings and a scan layer, how a measurement is grouped and processed. Equality and
 * hashing rest entirely on the enum's integer value, so two instances with the same Type are
 * interchangeable. The category properties (IsWaxUp, IsGingiva, IsAntagonist and the like) are the
 * building blocks for the reference-measurement checks, which first require a layered measurement
 * and then read the matching ActivityRegKey flag. The clip-plane properties combine the same
 * categories with those flags and with Settings.IsToCutOutMultiDieHolder. ResourceString maps a
 * subset of types to display strings and throws for the rest.
 */
using System;

using Tools;
using SO.Resources;

namespace Activity
{
    /// <summary>
    /// Mutable struct: Type can be set after construction, and default(MeasurementType) carries
    /// Type Undefined because that member is the enum's zero value.
    /// </summary>
    public struct MeasurementType
    {
        /// <summary>
        /// Members take implicit values in declaration order, from Undefined = 0 and Mushbite = 1
        /// up to VestibularImpression = 44; GetHashCode and the enum comparison operators use these
        /// integers, so inserting or reordering members changes them.
        /// </summary>
        [Serializable]
        public enum Enum : int
        {
            Undefined,
            Mushbite,
            Waxup,
            Gingiva,
            Abutment,
            UpperJaw,
            LowerJaw,
            AntagonistOfUpperJaw,
            AntagonistOfLowerJaw,
            Vestibular,
            GingivaOfUpperJaw,
            GingivaOfLowerJaw,
            SituOfUpperJaw,
            SituOfLowerJaw,
            WaxupOfUpperJaw,
            WaxupOfLowerJaw,
            AbutmentOfUpperJaw,
            AbutmentOfLowerJaw,
            Situ,
            Jaw,
            MultiScan,
            AestheticPlate,
            MovementMarkerOfUpperJaw,
            Correction,
            TripleTrayUpper,
            TripleTrayLower,
            Additional,
            AllInVestibular,
            AllInUniversal,
            ImpressionUpper,
            ImpressionLower,
            AllInRegistr,
            TripleTrayRegistration,
            BalticDentureUpper,
            BalticDentureLower,
            BalticDentureRegistration,
            CombineMeshRegistration,
            HybridScanUpperJaw,
            HybridScanLowerJaw,
            AestheticPlateUpperJaw,
            AestheticPlateLowerJaw,
            AdditionalOcclusion,
            AdditionalArticulator,
            AdditionalMultiCase,
            VestibularImpression
        }

        /// <summary>
        /// Shared resource instance whose text properties ResourceString returns.
        /// </summary>
        private static readonly ResourceManager s_resources = ResourceManager.Instance;

        public MeasurementType(MeasurementType.Enum type)
        {
            Type = type;
        }

        public MeasurementType.Enum Type { get; set; }

        /// <summary>
        /// Equal exactly when both Type values are equal, since GetHashCode is the enum's integer;
        /// obj is unboxed as a MeasurementType, so the method expects one.
        /// </summary>
        public override Boolean Equals(Object obj)
        {
            return GetHashCode() == ((MeasurementType)obj).GetHashCode();
        }

        /// <summary>
        /// The hash is the enum value itself, e.g. Waxup gives 2; Equals and all four operators
        /// compare these integers.
        /// </summary>
        public override Int32 GetHashCode()
        {
            return (Int32)Type;
        }

        public static Boolean operator ==(MeasurementType a, MeasurementType b)
        {
            return a.Equals(b);
        }

        public static Boolean operator !=(MeasurementType a, MeasurementType b)
        {
            return !a.Equals(b);
        }

        /// <summary>
        /// Lets a MeasurementType be compared directly with an enum member: new
        /// MeasurementType(Enum.Waxup) == Enum.Waxup compares 2 with 2 and is true.
        /// </summary>
        public static Boolean operator ==(MeasurementType a, MeasurementType.Enum b)
        {
            return (a.GetHashCode() == (int)b) ? true : false;
        }

        public static Boolean operator !=(MeasurementType a, MeasurementType.Enum b)
        {
            return !(a.GetHashCode() == (int)b);
        }

        #region Operations and methods according to the type

        /// <summary>
        /// True when the settings ask either to align this measurement to the reference or to
        /// subtract the reference from it; both checks are false for any type that is not layered
        /// for the given scan layer.
        /// </summary>
        public Boolean ReferenceMeasurementIsRequiredForMeshing(ScanLayerType scanLayer)
        {
            return IsToBeAlignedToReferenceMeasurement(scanLayer) || IsToBeSubtractedFromReferenceMeasurement(scanLayer);
        }

        /// <summary>
        /// Only layered measurements can be aligned; for those, the matching category picks its
        /// ActivityRegKey flag, e.g. WaxupOfUpperJaw returns
        /// bFitIntoReferenceBeforeMeshingForWaxup. AdditionalMultiCase is not layered, so only
        /// MultiScan on the Preparation layer reaches the multi-case flag; non-layered types such
        /// as Vestibular or UpperJaw return false.
        /// </summary>
        public Boolean IsToBeAlignedToReferenceMeasurement(ScanLayerType scanLayer)
        {
            if( IsLayeredMeasurement(scanLayer) )
            {
                if (IsWaxUp)
                    return ActivityRegKey.bFitIntoReferenceBeforeMeshingForWaxup;
                if (IsAbutment)
                    return ActivityRegKey.bFitIntoReferenceBeforeMeshingForAbutment;
                if (IsGingiva)
                    return ActivityRegKey.bFitIntoReferenceBeforeMeshingForGingiva;
                if (IsAntagonist)
                    return ActivityRegKey.bFitIntoReferenceBeforeMeshingForMushbite;
                if (IsMultiCase)
                    return ActivityRegKey.bFitIntoReferenceBeforeMeshingForWaxupMultiCase;
                if (IsToothless)
                    return ActivityRegKey.bFitIntoReferenceBeforeMeshingForAestheticPlate;
            }
            
            return false;
        }

        /// <summary>
        /// Follows the same layered gate and category order as IsToBeAlignedToReferenceMeasurement,
        /// but reads the subtract flags.
        /// </summary>
        public Boolean IsToBeSubtractedFromReferenceMeasurement(ScanLayerType scanLayer)
        {
            if (IsLayeredMeasurement(scanLayer))
            {
                if (IsWaxUp)
                    return ActivityRegKey.bSubtractReferenceMeasurementFromWaxup;
                if (IsAbutment)
                    return ActivityRegKey.bSubtractReferenceMeasurementFromAbutment;
                if (IsGingiva)
                    return ActivityRegKey.bSubtractReferenceMeasurementFromGingiva;
                if (IsAntagonist)
                    return ActivityRegKey.bSubtractReferenceMeasurementFromMushbite;
                // Multi-case measurements are never subtracted, whatever the settings.
                if (IsMultiCase)
                    return false;
                // Of the toothless types, only AestheticPlateUpperJaw and AestheticPlateLowerJaw
                // can be subtracted, and only when the aesthetic-plate flag is set; plain
                // AestheticPlate always yields false here.
                if (IsToothless)
                    return (Type == MeasurementType.Enum.AestheticPlateUpperJaw || Type == MeasurementType.Enum.AestheticPlateLowerJaw) 
                        && ActivityRegKey.bSubtractReferenceMeasurementFromAestheticPlate;
            }
            return false;
        }

        /// <summary>
        /// Classifies the types scanned as an extra layer over a reference: abutment,
        /// aesthetic-plate, gingiva, antagonist and wax-up types in all their jaw variants.
        /// MultiScan counts only on the Preparation layer; every other type, including the listed
        /// jaw, situ and vestibular types and all unlisted ones, falls to false.
        /// </summary>
        public Boolean IsLayeredMeasurement(ScanLayerType scanLayer)
        {
            switch (Type)
            {
                case MeasurementType.Enum.Abutment:
                case MeasurementType.Enum.AbutmentOfLowerJaw:
                case MeasurementType.Enum.AbutmentOfUpperJaw:
                case MeasurementType.Enum.AestheticPlate:
                case MeasurementType.Enum.AestheticPlateLowerJaw:
                case MeasurementType.Enum.AestheticPlateUpperJaw:
                case MeasurementType.Enum.Gingiva:
                case MeasurementType.Enum.GingivaOfLowerJaw:
                case MeasurementType.Enum.GingivaOfUpperJaw:
                case MeasurementType.Enum.Mushbite:
                case MeasurementType.Enum.AntagonistOfUpperJaw:
                case MeasurementType.Enum.AntagonistOfLowerJaw:
                case MeasurementType.Enum.Waxup:
                case MeasurementType.Enum.WaxupOfLowerJaw:
                case MeasurementType.Enum.WaxupOfUpperJaw:
                    return true;
                case MeasurementType.Enum.MultiScan:
                    return scanLayer == ScanLayerType.Preparation;
                case MeasurementType.Enum.UpperJaw:
                case MeasurementType.Enum.LowerJaw:
                case MeasurementType.Enum.Vestibular:
                case MeasurementType.Enum.SituOfUpperJaw:
                case MeasurementType.Enum.SituOfLowerJaw:
                case MeasurementType.Enum.Situ:
                case MeasurementType.Enum.Jaw:
                default:
                    return false;
            }
        }

        /// <summary>
        /// True for Mushbite and both antagonist types whatever the layer; any other type counts
        /// only when scanLayer is Antagonist, e.g. an UpperJaw scan on that layer returns true.
        /// </summary>
        public Boolean IsMushbite(ScanLayerType scanLayer)
        {
            if (
                Type == MeasurementType.Enum.Mushbite ||
                Type == MeasurementType.Enum.AntagonistOfLowerJaw ||
                Type == MeasurementType.Enum.AntagonistOfUpperJaw )
                return true;

            return (scanLayer == ScanLayerType.Antagonist);
        }

        public Boolean IsUndefined
        {
            get { return Type == MeasurementType.Enum.Undefined; }
        }

        /// <summary>
        /// Lists the types that may be combined: the main and Additional jaws, the layered
        /// categories in all jaw variants, situ types and the upper movement marker. Among others,
        /// Vestibular, impression, hybrid, multi-case, correction, triple-tray, the other
        /// additional types and Undefined are excluded.
        /// </summary>
        public Boolean IsCombinable
        {
            get
            {
                return  Type == MeasurementType.Enum.Jaw ||
                        Type == MeasurementType.Enum.UpperJaw ||
                        Type == MeasurementType.Enum.LowerJaw ||
                        Type == MeasurementType.Enum.Additional ||

                        Type == MeasurementType.Enum.Mushbite ||

                        Type == MeasurementType.Enum.Waxup ||
                        Type == MeasurementType.Enum.WaxupOfLowerJaw ||
                        Type == MeasurementType.Enum.WaxupOfUpperJaw ||

                        Type == MeasurementType.Enum.Gingiva ||
                        Type == MeasurementType.Enum.GingivaOfLowerJaw ||
                        Type == MeasurementType.Enum.GingivaOfUpperJaw ||

                        Type == MeasurementType.Enum.Abutment ||
                        Type == MeasurementType.Enum.AbutmentOfLowerJaw ||
                        Type == MeasurementType.Enum.AbutmentOfUpperJaw ||

                        Type == MeasurementType.Enum.AntagonistOfLowerJaw ||
                        Type == MeasurementType.Enum.AntagonistOfUpperJaw ||

                        Type == MeasurementType.Enum.Situ ||
                        Type == MeasurementType.Enum.SituOfLowerJaw ||
                        Type == MeasurementType.Enum.SituOfUpperJaw ||
                        Type == MeasurementType.Enum.AestheticPlate ||

                        Type == MeasurementType.Enum.AestheticPlateLowerJaw ||
                        Type == MeasurementType.Enum.AestheticPlateUpperJaw ||

                        Type == MeasurementType.Enum.MovementMarkerOfUpperJaw;
            }
        }

        /// <summary>
        /// Upper-jaw layers over the upper master scan; UpperJaw itself is not included, and unlike
        /// IsLowerJawAdditionalLayer this set also holds MovementMarkerOfUpperJaw, which has no
        /// lower counterpart in the enum.
        /// </summary>
        public Boolean IsUpperJawAdditionalLayer
        {
            get
            {
                return Type == MeasurementType.Enum.AbutmentOfUpperJaw ||
                       Type == MeasurementType.Enum.AntagonistOfUpperJaw ||
                       Type == MeasurementType.Enum.GingivaOfUpperJaw ||
                       Type == MeasurementType.Enum.SituOfUpperJaw ||
                       Type == MeasurementType.Enum.MovementMarkerOfUpperJaw ||
                       Type == MeasurementType.Enum.WaxupOfUpperJaw;
            }
        }

        public Boolean IsLowerJawAdditionalLayer
        {
            get
            {
                return Type == MeasurementType.Enum.AbutmentOfLowerJaw ||
                        Type == MeasurementType.Enum.AntagonistOfLowerJaw ||
                        Type == MeasurementType.Enum.GingivaOfLowerJaw ||
                        Type == MeasurementType.Enum.SituOfLowerJaw ||
                        Type == MeasurementType.Enum.WaxupOfLowerJaw;
            }
        }

        /// <summary>
        /// Covers only gingiva, wax-up, antagonist and abutment types: each uses the reference clip
        /// plane when its fit or subtract flag is on. There is no layered check and no multi-case
        /// or aesthetic-plate branch here, so those types return false.
        /// </summary>
        public Boolean UsesClipPlaneOfReferenceMeasurement
        {
            get 
            {
                Boolean uses_ClipPlaneOfReferenceMeasurementForGingiva = IsGingiva && (ActivityRegKey.bFitIntoReferenceBeforeMeshingForGingiva || ActivityRegKey.bSubtractReferenceMeasurementFromGingiva);
                Boolean uses_ClipPlaneOfReferenceMeasurementForWaxUp = IsWaxUp && (ActivityRegKey.bFitIntoReferenceBeforeMeshingForWaxup || ActivityRegKey.bSubtractReferenceMeasurementFromWaxup);
                Boolean uses_ClipPlaneOfReferenceMeasurementForAntagonist = IsAntagonist && (ActivityRegKey.bFitIntoReferenceBeforeMeshingForMushbite || ActivityRegKey.bSubtractReferenceMeasurementFromMushbite);
                Boolean uses_ClipPlaneOfReferenceMeasurementForAbutment = IsAbutment && (ActivityRegKey.bFitIntoReferenceBeforeMeshingForAbutment || ActivityRegKey.bSubtractReferenceMeasurementFromAbutment);

                // The non-short-circuit | evaluates all four terms; at most one can be true
                // because the four categories share no type.
                return uses_ClipPlaneOfReferenceMeasurementForGingiva | uses_ClipPlaneOfReferenceMeasurementForWaxUp | uses_ClipPlaneOfReferenceMeasurementForAntagonist | uses_ClipPlaneOfReferenceMeasurementForAbutment;
            }
        }

        /// <summary>
        /// For the four flag-driven categories this is the exact complement of
        /// UsesClipPlaneOfReferenceMeasurement: e.g. a Gingiva scan with both gingiva flags off
        /// defines its own plane. Situ, additional and correction types always define one, and
        /// multi-case types do so only when Settings.IsToCutOutMultiDieHolder is false.
        /// </summary>
        public Boolean DefinesIndipendentClipPlane
        {
            get
            {
                Boolean defines_IndipendentClipPlaneForGingiva = IsGingiva && !ActivityRegKey.bFitIntoReferenceBeforeMeshingForGingiva && !ActivityRegKey.bSubtractReferenceMeasurementFromGingiva;
                Boolean defines_IndipendentClipPlaneForWaxUp = IsWaxUp && !ActivityRegKey.bFitIntoReferenceBeforeMeshingForWaxup && !ActivityRegKey.bSubtractReferenceMeasurementFromWaxup;
                Boolean defines_IndipendentClipPlaneForAntagonist = IsAntagonist && !ActivityRegKey.bFitIntoReferenceBeforeMeshingForMushbite && !ActivityRegKey.bSubtractReferenceMeasurementFromMushbite;
                Boolean defines_IndipendentClipPlaneForAbutment = IsAbutment && !ActivityRegKey.bFitIntoReferenceBeforeMeshingForAbutment && !ActivityRegKey.bSubtractReferenceMeasurementFromAbutment;

                // The | terms bind tighter than ||, so they form one group; the result equals that
                // of an all-|| chain.
                return (IsSitu || IsAdditional || IsCorrection || defines_IndipendentClipPlaneForGingiva | defines_IndipendentClipPlaneForWaxUp | defines_IndipendentClipPlaneForAntagonist | defines_IndipendentClipPlaneForAbutment || (IsMultiCase && !Settings.IsToCutOutMultiDieHolder));
            }
        }

        /// <summary>
        /// True for master jaws and impressions (Jaw, UpperJaw, LowerJaw, ImpressionUpper,
        /// ImpressionLower, VestibularImpression), hybrid scans and Vestibular; layers such as
        /// wax-up or gingiva do not affect articulation.
        /// </summary>
        public Boolean ImpactsArticulation
        {
            get
            {
                return IsMainJaw || IsHybrid || IsImpression || IsVestibular;
            }
        }

        /// <summary>
        /// Because &amp;&amp; binds tighter than ||, the multi-case term is true only with
        /// Settings.IsToCutOutMultiDieHolder set. Clipping is off for vestibular,
        /// additional-vestibular, toothless, hybrid and impression types and for cut-out
        /// multi-case; e.g. MultiScan with that setting false still clips.
        /// </summary>
        public Boolean UsesClipPlaneClipping
        {
            get
            {
                return (IsVestibular || IsAdditionalVestibular || IsToothless || IsHybrid || IsMultiCase && Settings.IsToCutOutMultiDieHolder || IsImpression) == false;
            }
        }

        /// <summary>
        /// Lists the jaw-specific upper and lower types, impressions, MultiScan, Mushbite,
        /// Additional and AdditionalMultiCase; the generic Jaw, Situ, Waxup, Gingiva and Abutment,
        /// the movement marker, hybrid and aesthetic-plate types are not included.
        /// </summary>
        public Boolean CanUseAutoHeightDetermination
        {
            get
            {
                return  Type == MeasurementType.Enum.UpperJaw ||
                        Type == MeasurementType.Enum.AntagonistOfUpperJaw ||
                        Type == MeasurementType.Enum.GingivaOfUpperJaw ||
                        Type == MeasurementType.Enum.SituOfUpperJaw ||
                        Type == MeasurementType.Enum.WaxupOfUpperJaw ||
                        Type == MeasurementType.Enum.AbutmentOfUpperJaw ||
                        Type == MeasurementType.Enum.ImpressionUpper ||

                        Type == MeasurementType.Enum.LowerJaw ||
                        Type == MeasurementType.Enum.AntagonistOfLowerJaw ||
                        Type == MeasurementType.Enum.GingivaOfLowerJaw ||
                        Type == MeasurementType.Enum.SituOfLowerJaw ||
                        Type == MeasurementType.Enum.WaxupOfLowerJaw ||
                        Type == MeasurementType.Enum.AbutmentOfLowerJaw ||
                        Type == MeasurementType.Enum.ImpressionLower ||

                        Type == MeasurementType.Enum.MultiScan ||
                        Type == MeasurementType.Enum.Mushbite ||
                        Type == MeasurementType.Enum.Additional ||
                        Type == MeasurementType.Enum.AdditionalMultiCase;
            }
        }

        /// <summary>
        /// Every type bound to the upper arch, including hybrid, aesthetic-plate, impression and
        /// movement-marker types; Jaw, Mushbite, Waxup and the other types without a jaw suffix
        /// belong to neither IsUpperJaw nor IsLowerJaw.
        /// </summary>
        public Boolean IsUpperJaw
        {
            get
            {
                return  Type == MeasurementType.Enum.UpperJaw ||
                        Type == MeasurementType.Enum.AntagonistOfUpperJaw ||
                        Type == MeasurementType.Enum.GingivaOfUpperJaw ||
                        Type == MeasurementType.Enum.SituOfUpperJaw ||
                        Type == MeasurementType.Enum.WaxupOfUpperJaw ||
                        Type == MeasurementType.Enum.MovementMarkerOfUpperJaw ||
                        Type == MeasurementType.Enum.AbutmentOfUpperJaw ||
                        Type == MeasurementType.Enum.HybridScanUpperJaw ||
                        Type == MeasurementType.Enum.AestheticPlateUpperJaw ||
						Type == MeasurementType.Enum.ImpressionUpper;
            }
        }

        /// <summary>
        /// Only the two types that serve as the upper master scan: UpperJaw and ImpressionUpper.
        /// </summary>
        public Boolean IsUpperJawMaster
        {
            get
            {
                return Type == MeasurementType.Enum.UpperJaw || Type == MeasurementType.Enum.ImpressionUpper;
            }
        }

        /// <summary>
        /// Same grouping as IsUpperJaw for the lower arch, without a movement marker.
        /// </summary>
        public Boolean IsLowerJaw
        {
            get
            {
                return  Type == MeasurementType.Enum.LowerJaw ||
                        Type == MeasurementType.Enum.AntagonistOfLowerJaw ||
                        Type == MeasurementType.Enum.GingivaOfLowerJaw ||
                        Type == MeasurementType.Enum.SituOfLowerJaw ||
                        Type == MeasurementType.Enum.WaxupOfLowerJaw ||
                        Type == MeasurementType.Enum.AbutmentOfLowerJaw ||
                        Type == MeasurementType.Enum.HybridScanLowerJaw ||
                        Type == MeasurementType.Enum.AestheticPlateLowerJaw ||
						Type == MeasurementType.Enum.ImpressionLower;
            }
        }

        public bool IsWaxUp
        {
            get
            {
                return Type == MeasurementType.Enum.Waxup || Type == MeasurementType.Enum.WaxupOfLowerJaw || Type == MeasurementType.Enum.WaxupOfUpperJaw;
            }
        }

        public Boolean IsAbutment
        {
            get
            {
                return Type == MeasurementType.Enum.Abutment || Type == MeasurementType.Enum.AbutmentOfLowerJaw || Type == MeasurementType.Enum.AbutmentOfUpperJaw;
            }
        }

        /// <summary>
        /// The same three types IsMushbite accepts on any layer; the reference flags used for this
        /// category are the Mushbite ones.
        /// </summary>
        public Boolean IsAntagonist
        {
            get
            {
                return Type == MeasurementType.Enum.Mushbite || Type == MeasurementType.Enum.AntagonistOfLowerJaw || Type == MeasurementType.Enum.AntagonistOfUpperJaw;
            }
        }

        public Boolean IsSitu
        {
            get
            {
                return Type == MeasurementType.Enum.Situ || Type == MeasurementType.Enum.SituOfUpperJaw || Type == MeasurementType.Enum.SituOfLowerJaw;
            }
        }

        public Boolean IsMovementMarker
        {
            get
            {
                return Type == MeasurementType.Enum.MovementMarkerOfUpperJaw;
            }
        }

        /// <summary>
        /// Includes VestibularImpression, which IsImpression counts as well.
        /// </summary>
        public Boolean IsVestibular
        {
            get
            {
                return Type == MeasurementType.Enum.Vestibular || Type == MeasurementType.Enum.VestibularImpression;
            }
        }

        public Boolean IsCorrection
        {
            get
            {
                return Type == MeasurementType.Enum.Correction;
            }
        }

        /// <summary>
        /// AdditionalMultiCase also counts in IsMultiCase, and AdditionalOcclusion and
        /// AdditionalArticulator also in IsAdditionalVestibular.
        /// </summary>
        public Boolean IsAdditional
        {
            get
            {

                return Type == MeasurementType.Enum.Additional || Type == MeasurementType.Enum.AdditionalOcclusion || Type == MeasurementType.Enum.AdditionalArticulator || Type == MeasurementType.Enum.AdditionalMultiCase;
            }
        }

        public Boolean IsAdditionalVestibular
        {
            get
            {
                return Type == MeasurementType.Enum.AdditionalOcclusion || Type == MeasurementType.Enum.AdditionalArticulator;
            }
        }    

        /// <summary>
        /// Master jaw scans; VestibularImpression is an impression but not a main jaw.
        /// </summary>
        public Boolean IsMainJaw
        {
            get
            {
				return Type == MeasurementType.Enum.Jaw ||
			        Type == MeasurementType.Enum.UpperJaw ||
			        Type == MeasurementType.Enum.LowerJaw||
                    Type == MeasurementType.Enum.ImpressionUpper ||
                    Type == MeasurementType.Enum.ImpressionLower;
            }
        }

        /// <summary>
        /// Same three types as IsAestheticPlate.
        /// </summary>
        public Boolean IsToothless
        {
            get
            {
                return Type == MeasurementType.Enum.AestheticPlate ||
                    Type == MeasurementType.Enum.AestheticPlateUpperJaw ||
                    Type == MeasurementType.Enum.AestheticPlateLowerJaw;
            }
        }

        public Boolean IsHybrid
        {
            get
            {
                return Type == MeasurementType.Enum.HybridScanUpperJaw ||
                    Type == MeasurementType.Enum.HybridScanLowerJaw;
            }
        }

        public Boolean IsImpression
        {
            get
            {
                return Type == MeasurementType.Enum.ImpressionLower ||
                    Type == MeasurementType.Enum.ImpressionUpper ||
                    Type == MeasurementType.Enum.VestibularImpression;
            }
        }

        /// <summary>
        /// Both members follow the multi-case clip-plane rules in DefinesIndipendentClipPlane and
        /// UsesClipPlaneClipping.
        /// </summary>
        public Boolean IsMultiCase
        {
            get
            {
                return Type == MeasurementType.Enum.MultiScan || 
                       Type == MeasurementType.Enum.AdditionalMultiCase;
            }
        }

        public Boolean IsAestheticPlate
        {
            get
            {
                return Type == MeasurementType.Enum.AestheticPlate ||
                    Type == MeasurementType.Enum.AestheticPlateUpperJaw ||
                    Type == MeasurementType.Enum.AestheticPlateLowerJaw;
            }   
        }

        public Boolean IsGingiva
        {
            get
            {
                return Type == MeasurementType.Enum.Gingiva || Type == MeasurementType.Enum.GingivaOfLowerJaw || Type == MeasurementType.Enum.GingivaOfUpperJaw;
            }
        }

        public Boolean IsCombineMeshRegistration
        {
            get
            {
                return Type == MeasurementType.Enum.CombineMeshRegistration;
            }
        }
                
        /// <summary>
        /// Maps a type to its display text: each jaw variant shares the label of its category, e.g.
        /// WaxupOfLowerJaw gives WaxUp, abutment types give ScanbodyScan and MultiScan gives
        /// Preparation.
        /// </summary>
        public String ResourceString
        {
            get
            {
                switch (Type)
                {
                    case MeasurementType.Enum.Mushbite:
                    case MeasurementType.Enum.AntagonistOfUpperJaw:
                    case MeasurementType.Enum.AntagonistOfLowerJaw:
                        return s_resources.Mushbite;

                    case MeasurementType.Enum.Gingiva:
                    case MeasurementType.Enum.GingivaOfUpperJaw:
                    case MeasurementType.Enum.GingivaOfLowerJaw:
                        return s_resources.Gingiva;

                    case MeasurementType.Enum.LowerJaw:
                        return s_resources.LowerJaw;

                    case MeasurementType.Enum.UpperJaw:
                        return s_resources.UpperJaw;

                    case MeasurementType.Enum.Vestibular:
                        return s_resources.Vestibular;

                    case MeasurementType.Enum.VestibularImpression:
                        return s_resources.Vestibular;

                    // Only the generic AestheticPlate has a label; the jaw-specific
                    // aesthetic-plate types fall to the default and throw.
                    case MeasurementType.Enum.AestheticPlate:
                        return s_resources.AestheticPlate;

                    case MeasurementType.Enum.Waxup:
					case MeasurementType.Enum.WaxupOfUpperJaw:
					case MeasurementType.Enum.WaxupOfLowerJaw:
						return s_resources.WaxUp;

                  	case MeasurementType.Enum.Abutment:
                    case MeasurementType.Enum.AbutmentOfUpperJaw:
                    case MeasurementType.Enum.AbutmentOfLowerJaw:
                        return s_resources.ScanbodyScan;

                    case MeasurementType.Enum.SituOfUpperJaw:
                    case MeasurementType.Enum.SituOfLowerJaw:
                    case MeasurementType.Enum.Situ:
                        return s_resources.Situ;

                    case MeasurementType.Enum.MultiScan:
                        return s_resources.Preparation;

                    // These three types return fixed literals instead of resource text.
                    case MeasurementType.Enum.Correction:
                        return "Correction";

                    case MeasurementType.Enum.TripleTrayUpper:
                        return "TripleTrayUpper";

                    case MeasurementType.Enum.TripleTrayLower:
                        return "TripleTrayLower";

                    // Every unmapped type lands here, including Undefined, Jaw, hybrid,
                    // impression, additional and registration types, so reading the property for
                    // them raises an exception naming the type.
                    default:
                        String errorMessage = "There is no Tag defined for the MeasurementType: {0}";
                        throw new Exception(String.Format(errorMessage, this.Type.ToString()));
                }
            }
        }

        #endregion
    }
}
