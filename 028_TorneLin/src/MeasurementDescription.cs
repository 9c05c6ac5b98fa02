/*
 * Wraps a single measurement-type enum value in a small value type and answers classification
 * questions about it, such as which jaw it belongs to, which category group it falls in, and
 * whether it can be combined. Equality, hashing and every predicate come from the one Type value;
 * the only other state is a static resource manager shared by all instances. The meshing methods
 * first check IsLayeredMeasurement, then find the category and read the matching flag from
 * Tools.SystemSettings.Instance. The clip-plane properties read those same flags without the
 * layered check. ResourceString maps a subset of types to display strings and throws for the rest.
 */
namespace TorneLin
{
    /// <summary>
    /// Holds nothing but Type. Two instances with the same Type are therefore interchangeable, and
    /// default(MeasurementDescription) carries Undefined because that member is 0.
    /// </summary>
    public struct MeasurementDescription
    {
        #region Properties

        /// <summary>
        /// Only Undefined has an explicit value, and the compiler numbers every later member one
        /// higher than the one before it. Inserting or reordering a member therefore renumbers
        /// every member after it, which changes what GetHashCode returns and which integer any
        /// stored or compared value maps to.
        /// </summary>
        [System.Serializable]
        public enum MeasurementType
        {
            Undefined = 0,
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

            /// <summary>
            /// The blank line above does not affect numbering: counting from Undefined = 0,
            /// TripleTrayLower is 25 and Additional is 26.
            /// </summary>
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
            VestibularImpression,
            CopyDentureUpperTop,
            CopyDentureUpperBottom,
            CopyDentureUpperCombined,
            CopyDentureLowerTop,
            CopyDentureLowerBottom,
            CopyDentureLowerCombined,
            CopyDentureVestibular,
            /// <summary>
            /// No member from here to the end is named by any switch or comparison in this struct.
            /// For these types every Type-based predicate returns false, ResourceString throws, and
            /// IsMushbite can still return true, but only through its scanLayer clause.
            /// </summary>
            ANATOMY_SCAN_BOTHJAWS,
            ANATOMY_SCAN_COMBINED,
            ANTAGONIST_SCAN_UPPERJAW,
            ANTERIOR_SCAN_UPPERJAW,
            AbutmentLower,
            AbutmentMeasurementAssistant,
            AbutmentUpper,
            Abutment_MultiDieHolder,
            AdditionalScan,
            AdditionalScanArea,
            AdditionalScanArticulator,
            AdditionalScanOcclusion,
            AdditionalVestibulumWithArticulatorMeasurement,
            AdditionalVestibulumWithRubberMeasurement,
            Aesthetic3DVestibular,
            AestheticPlateLower,
            AestheticPlateLowerAssistant,
            AestheticPlateLowerVestibular,
            AestheticPlateUpper,
            AestheticPlateUpperVestibular,
            AestheticPlate_LowerEntry,
            AestheticPlate_UpperEntry,
            AesthetikAntagonistLower,
            AesthetikAntagonistUpper,
            AllCasesBiteLower,
            AllCasesBiteLowerGum,
            AllCasesBiteUpper,
            AllCasesBiteUpperGum,
            AllInSituScan_UniversalPlate,
            AmeScanMand,
            AmeScanMandet,
            AmeScanMax,
            AmeScanMaxet,
            AmeScanScanbodysDCM,
            AmeScanScanbodysSGM,
            Anatomy,
            Antagonist,
            Antagonist_MultiDieHolder,
            ArtExDesignLowerStart,
            ArtExDesignUpperStart,
            Articulator,
            BITEREGISTER,
            BalticDentureJawLower,
            BalticDentureJawLowerDS,
            BalticDentureJawUpper,
            BalticDentureJawUpperDS,
            BiteLowerGum,
            BiteScanAuto,
            BiteScanManual,
            BiteUpperGum,
            BiteVestibularFront,
            BiteVestibularUpperRight,
            COPYDENTURE_AESTHETICPLATE_LOWERJAW,
            COPYDENTURE_AESTHETICPLATE_UPPERJAW,
            COPYDENTURE_LOWERJAW,
            COPYDENTURE_UPPERJAW,
            Combination,
            Combine3DToothlessContours,
            CommonMovementMarker,
            CongruentPair_LowerJaw,
            ConstructionAdditional,
            CopyDentureDraftLowerJaw,
            CopyDentureDraftUpperJaw,
            CopyDentureLB,
            CopyDentureLT,
            CopyDentureLowerJaw,
            CopyDenturePreparationLowerJaw,
            CopyDenturePreparationUpperJaw,
            CopyDentureUB,
            CopyDentureUT,
            CopyDentureUpperJaw,
            Copy_Antagonist,
            Copy_Direct,
            Copy_Impression,
            Copy_Indirect,
            Copy_Vestibular,
            CorrectionScan,
            CorrectionVestibularLowerJaw,
            CorrectionVestibularUpperJaw,
            DD_Measurement,
            DentureDraftLowerJaw,
            DentureDraftUpperJaw,
            DentureLowerBottom,
            DentureLowerTop,
            DentureUpperBottom,
            DentureUpperTop,
            DentureVestibular,
            ECO_OBJECT_CATEGORY_ANTAGONIST,
            ECO_OBJECT_CATEGORY_OUTER_BUCCAL_LOWER,
            ECO_OBJECT_CATEGORY_OUTER_BUCCAL_UPPER,
            ECO_OBJECT_CATEGORY_SINGLE_TOOTH,
            ECO_OBJECT_CATEGORY_VESTIBULAR,
            ECO_OBJECT_CATEGORY_VESTIBULAR_LOWER,
            ECO_OBJECT_CATEGORY_VESTIBULAR_UPPER,
            ECO_OBJECT_CATEGORY_VESTIBULAR_ZOOM,
            ExportSituLoverJawWithAntagonist,
            ExportSituLowerJaw,
            ExportSituUpperJaw,
            FreeScan,
            FreeScan_MultiDieHolder,
            FullDentureArchLower,
            FullDentureArchUpper,
            GingivaLowerJaw,
            GingivaLowerJawNoMesh,
            GingivaMeasurementAssistant,
            GingivaUpperJaw,
            GingivaWithCheck,
            HYBRID_LOWERJAW,
            HYBRID_UPPERJAW,
            HybridScanLower,
            HybridScanUpper,
            Hybrid_LowerScan,
            Hybrid_UpperScan,
            ImageSurvey,
            Impression,
            ImpressionLowerJaw,
            ImpressionUpperJaw,
            Impression_Master,
            Impression_Master_MultiDieHolder,
            Impression_MultiDieHolder,
            Impression_Vestibular,
            Invert,
            IsCopyDentureDefinitionLower,
            IsCopyDentureDefinitionLowerClosed,
            IsCopyDentureDefinitionUpper,
            IsCopyDentureDefinitionUpperClosed,
            IsDenturePhoto,
            IsHybridScanLower,
            IsHybridScanUpper,
            IsMasterLower,
            IsPreparedToothLowerJaw,
            IsPreparedToothUpperJaw,
            IsVestibular,
            JawCross,
            LimitedCorrection,
            LowerArchLeft,
            LowerArchRight,
            LowerJawAnatomy_Abutment,
            LowerJawAnatomy_Gingiva,
            LowerJawAnatomy_Situ,
            LowerJawAnatomy_Waxup,
            LowerJawDenture,
            LowerJawDentureCombined,
            LowerJawImplant,
            LowerJawImplant_Antagonist,
            LowerJawImplant_Vestibular,
            LowerJawImpression,
            LowerJawImpressionHybrid,
            LowerJawTripleTray,
            LowerJawWax,
            LowerJawWithAntagonist,
            LowerJaw_Antagonist,
            LowerJaw_UniveralAdl,
            LowerOnly_Measurement,
            MANDI,
            MANDI_ANT_TRIPLE_SCAN,
            MANDI_BITE_TMNT,
            MANDI_OTHERJAW_STATIC_TRIPLE_SCAN,
            MANDI_STATIC_TRIPLE_SCAN,
            MAXI,
            MAXI_ANT_TRIPLE_SCAN,
            MAXI_BITE,
            MAXI_MODEL_CASE,
            MAXI_OTHERJAW_STATIC_TRIPLE_SCAN,
            MAXI_STATIC_TRIPLE_SCAN,
            MAXI_WAXUP,
            Mandibula,
            Mandibular,
            Mandibular30,
            MarkerWithSitu,
            Maxilla,
            Maxillar,
            Maxillar30,
            ModelReplacement,
            MovementMarker,
            MovementMarkerScan,
            MultiCase,
            MultiCaseAdditional,
            MultiCaseMasterlayer,
            MultiCaseTray,
            MultiCaseTraySingle,
            MultiDie,
            MultiDieHolder,
            MultiScan_Measurement,
            MushRegLowerJawBite,
            MushRegLowerJawBiteEvvino,
            MushRegUpperJawBite,
            MushbiteLower,
            MushbiteUpper,
            Mydent,
            MydentOpen,
            Neutral,
            OcclusalContact,
            Occlusion,
            Occlusion30,
            OcclusionScan,
            OrthodonticInsertUniversalPlate,
            OrthodonticInsertVestibular,
            OwnContentLowerJaw,
            OwnContentUpperJaw,
            PURE_OK,
            PURE_UK,
            PartialLowerJaw,
            PartialUpperJaw,
            PartialUpperJawForHybridPositioning,
            Partial_Measurement,
            PlanningLower,
            PlanningUpper,
            PreparationLowerJaw,
            PreparationUpperJaw,
            PreparationVestibular,
            ProjectBox,
            REGISTRATION_SCAN_COPYDENTURE,
            RegistrarToothless,
            Registration,
            Registration3D,
            RegistrationCloud,
            RelaxedOcclusalPosition,
            SCAN_LOWERJAW,
            SCAN_UPPERJAW,
            ScanAdditionalVestibular,
            ScanAdditionalVestibularLower,
            ScanbodyLowerJaw,
            ScanbodyLowerJawWithAntagonist,
            ScanbodyUpperJaw,
            Setup,
            SiTu_StumpImpression,
            SiTu_StumpImpression_MultiDieHolder,
            SingleScan,
            SituMand,
            SituMax,
            SituMeasurementAssistant,
            Stone,
            ToothPrep,
            ToothlessJaws,
            TransferredDenture,
            TransferredLowerDenture,
            TransferredUpperDenture,
            Triple,
            TripleTrayLowerJaw,
            TripleTrayUpperJaw,
            UISelection,
            UniversalJob,
            UniversalMeasurement,
            UpperJawAnatomy_Abutment,
            UpperJawAnatomy_Gingiva,
            UpperJawAnatomy_Situ,
            UpperJawAnatomy_Waxup,
            UpperJawDenture,
            UpperJawDentureCombined,
            UpperJawImplant,
            UpperJawImplant_Antagonist,
            UpperJawImplant_Vestibular,
            UpperJawImpression,
            UpperJawImpressionHybrid,
            UpperJawTripleTray,
            UpperJawWax,
            UpperJaw_Antagonist,
            UpperJaw_UniveralAdl,
            UpperOnly_Measurement,
            VESTIBULAR_COPYDENTURE,
            VarioSimAdditional,
            VestibularCombination,
            VestibularLowerArticMiddle,
            VestibularLowerArticStart,
            VestibularLowerArticStop,
            VestibularLowerBiteStop,
            VestibularMasterlayer,
            VestibularPlanningMaster,
            VestibularUpperArticMiddle,
            VestibularUpperArticStart,
            VestibularUpperBiteStart,
            VestibularUpperThirdView,
            Vestibular_Entry,
            WaxUpAntagonistLower,
            WaxUpAntagonistUpper,
            WaxUpMeasurementAssistant,
            WaxUpRimScan,
            WaxUpScan,
            WaxupLowerJaw,
            WaxupLowerJawWithAntagonist,
            WaxupUpperJaw,
        }

        /// <summary>
        /// Sets the auto-property directly. Because this is a struct, each copy carries its own
        /// Type.
        /// </summary>
        public MeasurementDescription(MeasurementType type)
        {
            this.Type = type;
        }

        /// <summary>
        /// Settable on a value type, so assigning Type on a copy, for example an element read out
        /// of a collection, leaves the original unchanged.
        /// </summary>
        public MeasurementType Type { get; set; }


        /// <summary>
        /// Fetched once when the struct type is initialized and shared by every instance.
        /// ResourceString reads its members on each call.
        /// </summary>
        static readonly SO.Resources.ResourceManager s_resources = SO.Resources.ResourceManager.Instance;
        #endregion

        #region Methods

        #region override public functions
        /// <summary>
        /// Equality reduces to comparing GetHashCode results. Since GetHashCode is the Type's
        /// integer value, two descriptions are equal exactly when their Type members match.
        /// </summary>
        public override bool Equals(object obj)
        {
            return this.GetHashCode() == ((MeasurementDescription)obj).GetHashCode();
        }
        /// <summary>
        /// Returns the enum's underlying integer. For example, Waxup yields 2 and Undefined yields
        /// 0, so distinct types never collide.
        /// </summary>
        public override int GetHashCode()
        {
            return (int)Type;
        }
        /// <summary>
        /// Delegates to Equals, so the comparison is by Type value, not by identity.
        /// </summary>
        public static bool operator ==(MeasurementDescription a, MeasurementDescription b)
        {
            return a.Equals(b);
        }
        public static bool operator !=(MeasurementDescription a, MeasurementDescription b)
        {
            return !a.Equals(b);
        }

        /// <summary>
        /// Lets callers compare a description with a bare enum value without constructing one. For
        /// example, new MeasurementDescription(MeasurementType.Waxup) == MeasurementType.Waxup
        /// compares 2 with 2 and is true.
        /// </summary>
        public static bool operator ==(MeasurementDescription a, MeasurementType b)
        {
            return a.GetHashCode() == (int)b;
        }
        /// <summary>
        /// Mirrors the == overload above by comparing the integer values directly.
        /// </summary>
        public static bool operator !=(MeasurementDescription a, MeasurementType b)
        {
            return a.GetHashCode() != (int)b;
        }

        #endregion

        /// <summary>
        /// True when the meshing step needs the reference measurement for either alignment or
        /// subtraction. The alignment check runs first, and the subtraction settings are read only
        /// when it returns false.
        /// </summary>
        public bool ReferenceMeasurementIsRequiredForMeshing(Tools.ScanLayerType scanLayer)
        {
            return this.IsToBeAlignedToReferenceMeasurement(scanLayer)
                || this.IsToBeSubtractedFromReferenceMeasurement(scanLayer);
        }

        /// <summary>
        /// Returns a settings flag only for layered measurements, chosen by the first category that
        /// matches. The six category groups share no members, so the order of the checks does not
        /// change the result. Every layered type falls into one of the groups, so the trailing
        /// false is reached only for non-layered input. For example, GingivaOfLowerJaw returns
        /// FitIntoReferenceBeforeMeshingForGingiva for any scanLayer. MultiScan with any layer
        /// other than SoftGingivaAndPreparationDies returns false.
        /// </summary>
        public bool IsToBeAlignedToReferenceMeasurement(Tools.ScanLayerType scanLayer)
        {
            // scanLayer matters here only through IsLayeredMeasurement, where it decides the
            // MultiScan case alone.
            if (this.IsLayeredMeasurement(scanLayer))
            {
                if (this.IsWaxUp)
                    return Tools.SystemSettings.Instance.FitIntoReferenceBeforeMeshingForWaxup;
                else if (this.IsAbutment)
                    return Tools.SystemSettings.Instance.FitIntoReferenceBeforeMeshingForAbutment;
                else if (this.IsGingiva)
                    return Tools.SystemSettings.Instance.FitIntoReferenceBeforeMeshingForGingiva;
                else if (this.IsAntagonist)
                    return Tools.SystemSettings.Instance.FitIntoReferenceBeforeMeshingForMushbite;
                else if (this.IsMultiCase)
                    return Tools.SystemSettings.Instance.FitIntoReferenceBeforeMeshingForWaxupMultiCase;
                else if (this.IsToothless)
                    return Tools.SystemSettings.Instance.FitIntoReferenceBeforeMeshingForAestheticPlate;
            }
            // Reached for every type that IsLayeredMeasurement rejects, such as UpperJaw or Situ,
            // whatever the settings are.
            return false;
        }
        /// <summary>
        /// Uses the same layered gate and category order as the alignment check, but two groups
        /// differ. Multi-case measurements never subtract. Among the aesthetic-plate types, only
        /// the UpperJaw and LowerJaw variants can subtract, so plain AestheticPlate returns false
        /// even when SubtractReferenceMeasurementFromAestheticPlate is on.
        /// </summary>
        public bool IsToBeSubtractedFromReferenceMeasurement(Tools.ScanLayerType scanLayer)
        {
            // Non-layered types skip every settings lookup and fall through to false.
            if (this.IsLayeredMeasurement(scanLayer))
            {
                if (this.IsWaxUp)
                    return Tools.SystemSettings.Instance.SubtractReferenceMeasurementFromWaxup;
                else if (this.IsAbutment)
                    return Tools.SystemSettings.Instance.SubtractReferenceMeasurementFromAbutment;
                else if (this.IsGingiva)
                    return Tools.SystemSettings.Instance.SubtractReferenceMeasurementFromGingiva;
                else if (this.IsAntagonist)
                    return Tools.SystemSettings.Instance.SubtractReferenceMeasurementFromMushbite;
                else if (this.IsMultiCase)
                    return false;
                else if (this.IsToothless)
                    return (this.Type == MeasurementType.AestheticPlateLowerJaw || this.Type == MeasurementType.AestheticPlateUpperJaw) && Tools.SystemSettings.Instance.SubtractReferenceMeasurementFromAestheticPlate;
            }
            // As in the alignment method, this is reached only when the type is not layered.
            return false;
        }

        /// <summary>
        /// MultiScan is the only type whose answer depends on scanLayer. Every other case below is
        /// fixed by Type alone. AdditionalMultiCase is not listed, so it is never layered, which
        /// keeps it out of both meshing methods even though IsMultiCase includes it.
        /// </summary>
        public bool IsLayeredMeasurement(Tools.ScanLayerType scanLayer)
        {
            switch (this.Type)
            {
                // MultiScan counts as layered only for the SoftGingivaAndPreparationDies layer and
                // returns false for every other layer.
                case MeasurementType.MultiScan:
                    return scanLayer == Tools.ScanLayerType.SoftGingivaAndPreparationDies;
                case MeasurementType.Mushbite:
                case MeasurementType.Waxup:
                case MeasurementType.Gingiva:
                case MeasurementType.Abutment:
                case MeasurementType.AntagonistOfUpperJaw:
                case MeasurementType.AntagonistOfLowerJaw:
                case MeasurementType.GingivaOfUpperJaw:
                case MeasurementType.GingivaOfLowerJaw:
                case MeasurementType.WaxupOfUpperJaw:
                case MeasurementType.WaxupOfLowerJaw:
                case MeasurementType.AbutmentOfUpperJaw:
                case MeasurementType.AbutmentOfLowerJaw:
                case MeasurementType.AestheticPlate:
                case MeasurementType.AestheticPlateUpperJaw:
                case MeasurementType.AestheticPlateLowerJaw:
                    return true;
                // Every type not named above, including UpperJaw, LowerJaw, Situ and all later
                // enum members, is treated as not layered.
                default: return false;
            }
        }

        /// <summary>
        /// Differs from IsAntagonist only by the scanLayer clause. When the layer is
        /// AntagonistAndGingivaUpperJawAndGingivaLowerJaw, this returns true for any Type,
        /// including Undefined.
        /// </summary>
        public bool IsMushbite(Tools.ScanLayerType scanLayer)
        {
            return this.Type == MeasurementType.Mushbite
                || this.Type == MeasurementType.AntagonistOfLowerJaw
                || this.Type == MeasurementType.AntagonistOfUpperJaw
                || scanLayer == Tools.ScanLayerType.AntagonistAndGingivaUpperJawAndGingivaLowerJaw
                ;
        }
        #endregion

        /// <summary>
        /// True for default-constructed instances, since Undefined is the enum's zero value.
        /// </summary>
        public bool IsUndefined { get { return this.Type == MeasurementType.Undefined; } }

        /// <summary>
        /// A fixed whitelist. Vestibular, MultiScan, Correction, the hybrid scans and every
        /// CopyDenture type fall to the default case and are not combinable, while
        /// VestibularImpression and both Impression types are.
        /// </summary>
        public bool IsCombinable
        {
            get
            {
                switch (this.Type)
                {
                    case MeasurementType.Mushbite:
                    case MeasurementType.Waxup:
                    case MeasurementType.Gingiva:
                    case MeasurementType.Abutment:
                    case MeasurementType.UpperJaw:
                    case MeasurementType.LowerJaw:
                    case MeasurementType.AntagonistOfUpperJaw:
                    case MeasurementType.AntagonistOfLowerJaw:
                    case MeasurementType.GingivaOfUpperJaw:
                    case MeasurementType.GingivaOfLowerJaw:
                    case MeasurementType.SituOfUpperJaw:
                    case MeasurementType.SituOfLowerJaw:
                    case MeasurementType.WaxupOfUpperJaw:
                    case MeasurementType.WaxupOfLowerJaw:
                    case MeasurementType.AbutmentOfUpperJaw:
                    case MeasurementType.AbutmentOfLowerJaw:
                    case MeasurementType.Situ:
                    case MeasurementType.Jaw:
                    case MeasurementType.AestheticPlate:
                    case MeasurementType.MovementMarkerOfUpperJaw:
                    case MeasurementType.Additional:
                    case MeasurementType.ImpressionUpper:
                    case MeasurementType.ImpressionLower:
                    case MeasurementType.AestheticPlateUpperJaw:
                    case MeasurementType.AestheticPlateLowerJaw:
                    case MeasurementType.VestibularImpression:
                        return true;
                    default: return false;
                }
            }
        }

        /// <summary>
        /// Performs the same two-member test as IsCopyDentureResult, so both properties always
        /// agree.
        /// </summary>
        public bool IsCombined { get { return this.Type == MeasurementType.CopyDentureUpperCombined || this.Type == MeasurementType.CopyDentureLowerCombined; } }

        /// <summary>
        /// Six upper-jaw layer types are listed, against five in the lower-jaw list below. The
        /// extra one is MovementMarkerOfUpperJaw, which has no lower-jaw member in the enum.
        /// </summary>
        public bool IsUpperJawAdditionalLayer
        {
            get
            {
                switch (this.Type)
                {
                    case MeasurementType.GingivaOfUpperJaw:
                    case MeasurementType.AntagonistOfUpperJaw:
                    case MeasurementType.SituOfUpperJaw:
                    case MeasurementType.WaxupOfUpperJaw:
                    case MeasurementType.AbutmentOfUpperJaw:
                    case MeasurementType.MovementMarkerOfUpperJaw:
                        return true;
                    default: return false;
                }
            }
        }
        /// <summary>
        /// Side-less members such as Gingiva or Waxup appear in neither this list nor the upper-jaw
        /// one.
        /// </summary>
        public bool IsLowerJawAdditionalLayer
        {
            get
            {
                switch (this.Type)
                {
                    case MeasurementType.GingivaOfLowerJaw:
                    case MeasurementType.AntagonistOfLowerJaw:
                    case MeasurementType.SituOfLowerJaw:
                    case MeasurementType.WaxupOfLowerJaw:
                    case MeasurementType.AbutmentOfLowerJaw:
                        return true;
                    default: return false;
                }
            }
        }

        /// <summary>
        /// For the gingiva, waxup, antagonist and abutment groups, this is true when either the
        /// fit-into-reference or the subtract flag for that group is on. Unlike the meshing
        /// methods, it skips the layered check and ignores the multi-case and aesthetic-plate
        /// groups. Settings are read on every access, so the result follows their current values.
        /// </summary>
        public bool UsesClipPlaneOfReferenceMeasurement
        {
            get
            {
                // Each line pairs a category test with its two settings. The category sets share
                // no members, so at most one of the four locals can be true.
                bool gingiva = this.IsGingiva && (Tools.SystemSettings.Instance.FitIntoReferenceBeforeMeshingForGingiva || Tools.SystemSettings.Instance.SubtractReferenceMeasurementFromGingiva);
                bool waxup = this.IsWaxUp && (Tools.SystemSettings.Instance.FitIntoReferenceBeforeMeshingForWaxup || Tools.SystemSettings.Instance.SubtractReferenceMeasurementFromWaxup);
                bool antagonist = this.IsAntagonist && (Tools.SystemSettings.Instance.FitIntoReferenceBeforeMeshingForMushbite || Tools.SystemSettings.Instance.SubtractReferenceMeasurementFromMushbite);
                bool abutment = this.IsAbutment && (Tools.SystemSettings.Instance.FitIntoReferenceBeforeMeshingForAbutment || Tools.SystemSettings.Instance.SubtractReferenceMeasurementFromAbutment);
                return gingiva || waxup || antagonist || abutment;
            }
        }

        /// <summary>
        /// For the four settings-driven groups, this is the exact complement of
        /// UsesClipPlaneOfReferenceMeasurement: a member defines its own clip plane only when both
        /// of its flags are off. Situ, Additional, Correction and copy-denture scans always return
        /// true. Multi-case returns true only while EnableCutOutMultiDieAdapter is off. Types in
        /// none of these groups, such as UpperJaw, get false from both clip-plane properties.
        /// </summary>
        public bool DefinesIndipendentClipPlane
        {
            get
            {
                bool gingiva = this.IsGingiva && (!Tools.SystemSettings.Instance.FitIntoReferenceBeforeMeshingForGingiva && !Tools.SystemSettings.Instance.SubtractReferenceMeasurementFromGingiva);
                bool waxup = this.IsWaxUp && (!Tools.SystemSettings.Instance.FitIntoReferenceBeforeMeshingForWaxup && !Tools.SystemSettings.Instance.SubtractReferenceMeasurementFromWaxup);
                bool antagonist = this.IsAntagonist && (!Tools.SystemSettings.Instance.FitIntoReferenceBeforeMeshingForMushbite && !Tools.SystemSettings.Instance.SubtractReferenceMeasurementFromMushbite);
                bool abutment = this.IsAbutment && (!Tools.SystemSettings.Instance.FitIntoReferenceBeforeMeshingForAbutment && !Tools.SystemSettings.Instance.SubtractReferenceMeasurementFromAbutment);
                // The multi-case term reads a different settings source, SO.ApplicationSettings,
                // rather than Tools.SystemSettings.
                return this.IsSitu || this.IsAdditional || this.IsCorrection || this.IsCopyDentureScan || gingiva || waxup || antagonist || abutment || (this.IsMultiCase && !SO.ApplicationSettings.Properties.Settings.Default.EnableCutOutMultiDieAdapter);
            }
        }

        /// <summary>
        /// A union of four predicates. ImpressionUpper and ImpressionLower satisfy both IsMainJaw
        /// and IsImpression, which only means the first test already short-circuits the rest.
        /// </summary>
        public bool ImpactsArticulation
        {
            get
            {
                return this.IsMainJaw || this.IsHybrid || this.IsImpression || this.IsVestibular;
            }
        }

		/// <summary>
		/// Mushbite is the only side-less layer type listed, while Waxup, Gingiva, Abutment, Situ
		/// and Jaw return false. Both multi-case types, MultiScan and AdditionalMultiCase, are
		/// included.
		/// </summary>
		public bool CanUseAutoHeightDetermination
		{
			get
			{
				switch (this.Type)
				{
					case MeasurementType.Mushbite:
					case MeasurementType.UpperJaw:
					case MeasurementType.LowerJaw:
					case MeasurementType.AntagonistOfUpperJaw:
					case MeasurementType.AntagonistOfLowerJaw:
					case MeasurementType.GingivaOfUpperJaw:
					case MeasurementType.GingivaOfLowerJaw:
					case MeasurementType.SituOfUpperJaw:
					case MeasurementType.SituOfLowerJaw:
					case MeasurementType.WaxupOfUpperJaw:
					case MeasurementType.WaxupOfLowerJaw:
					case MeasurementType.AbutmentOfUpperJaw:
					case MeasurementType.AbutmentOfLowerJaw:
					case MeasurementType.MultiScan:
					case MeasurementType.Additional:
					case MeasurementType.ImpressionUpper:
					case MeasurementType.ImpressionLower:
					case MeasurementType.AdditionalMultiCase:
						return true;
					default: return false;
				}
			}
		}

		/// <summary>
		/// Side-less types such as Jaw, Mushbite or AestheticPlate are in neither the upper nor the
		/// lower jaw list. Copy-denture top and bottom scans are included, but the combined and
		/// vestibular copy-denture types are not.
		/// </summary>
		public bool IsUpperJaw
        {
            get
            {
                switch (this.Type)
                {
                    case MeasurementType.UpperJaw:
                    case MeasurementType.AntagonistOfUpperJaw:
                    case MeasurementType.GingivaOfUpperJaw:
                    case MeasurementType.SituOfUpperJaw:
                    case MeasurementType.WaxupOfUpperJaw:
                    case MeasurementType.AbutmentOfUpperJaw:
                    case MeasurementType.MovementMarkerOfUpperJaw:
                    case MeasurementType.ImpressionUpper:
                    case MeasurementType.HybridScanUpperJaw:
                    case MeasurementType.AestheticPlateUpperJaw:
                    case MeasurementType.CopyDentureUpperTop:
                    case MeasurementType.CopyDentureUpperBottom:
                        return true;
                    default: return false;
                }
            }
        }

		/// <summary>
		/// Narrower than IsUpperJaw: only the two types that IsMainJaw also counts for the upper
		/// side.
		/// </summary>
		public bool IsUpperJawMaster { get { return this.Type == MeasurementType.UpperJaw || this.Type == MeasurementType.ImpressionUpper; } }

		/// <summary>
		/// Mirrors IsUpperJaw without a movement-marker case, since the enum defines that marker
		/// only for the upper jaw.
		/// </summary>
		public bool IsLowerJaw
        {
            get
            {
                switch (this.Type)
                {
                    case MeasurementType.LowerJaw:
                    case MeasurementType.AntagonistOfLowerJaw:
                    case MeasurementType.GingivaOfLowerJaw:
                    case MeasurementType.SituOfLowerJaw:
                    case MeasurementType.WaxupOfLowerJaw:
                    case MeasurementType.AbutmentOfLowerJaw:
                    case MeasurementType.ImpressionLower:
                    case MeasurementType.HybridScanLowerJaw:
                    case MeasurementType.AestheticPlateLowerJaw:
                    case MeasurementType.CopyDentureLowerTop:
                    case MeasurementType.CopyDentureLowerBottom:
                        return true;
                    default: return false;
                }
            }
        }
        /// <summary>
        /// The category properties below are single-line membership tests used by the meshing and
        /// clip-plane logic above. The waxup, abutment, antagonist and gingiva sets each hold the
        /// side-less member plus its two jaw-specific variants.
        /// </summary>
        public bool IsWaxUp { get { return this.Type == MeasurementType.Waxup || this.Type == MeasurementType.WaxupOfUpperJaw || this.Type == MeasurementType.WaxupOfLowerJaw; } }
        public bool IsAbutment { get { return this.Type == MeasurementType.Abutment || this.Type == MeasurementType.AbutmentOfUpperJaw || this.Type == MeasurementType.AbutmentOfLowerJaw; } }
        public bool IsAntagonist { get { return this.Type == MeasurementType.Mushbite || this.Type == MeasurementType.AntagonistOfUpperJaw || this.Type == MeasurementType.AntagonistOfLowerJaw; } }
        public bool IsSitu { get { return this.Type == MeasurementType.SituOfUpperJaw || this.Type == MeasurementType.SituOfLowerJaw || this.Type == MeasurementType.Situ; } }
        public bool IsMovementMarker { get { return this.Type == MeasurementType.MovementMarkerOfUpperJaw; } }
        /// <summary>
        /// Groups the plain, impression and copy-denture vestibular types. This property feeds
        /// ImpactsArticulation.
        /// </summary>
        public bool IsVestibular { get { return this.Type == MeasurementType.Vestibular || this.Type == MeasurementType.VestibularImpression || this.Type == MeasurementType.CopyDentureVestibular; } }
        public bool IsCorrection { get { return this.Type == MeasurementType.Correction; } }
        /// <summary>
        /// Four members, including AdditionalMultiCase, which makes that type satisfy both
        /// IsAdditional and IsMultiCase.
        /// </summary>
        public bool IsAdditional { get { return this.Type == MeasurementType.Additional || this.Type == MeasurementType.AdditionalArticulator || this.Type == MeasurementType.AdditionalMultiCase || this.Type == MeasurementType.AdditionalOcclusion; } }
        /// <summary>
        /// A strict subset of IsAdditional: the occlusion and articulator variants only.
        /// </summary>
        public bool IsAdditionalVestibular { get { return this.Type == MeasurementType.AdditionalOcclusion || this.Type == MeasurementType.AdditionalArticulator; } }
        public bool IsMainJaw { get { return this.Type == MeasurementType.UpperJaw || this.Type == MeasurementType.LowerJaw || this.Type == MeasurementType.Jaw || this.Type == MeasurementType.ImpressionUpper || this.Type == MeasurementType.ImpressionLower; } }
        /// <summary>
        /// Tests the same three members as IsAestheticPlate, so the two properties always agree.
        /// </summary>
        public bool IsToothless { get { return this.Type == MeasurementType.AestheticPlate || this.Type == MeasurementType.AestheticPlateUpperJaw || this.Type == MeasurementType.AestheticPlateLowerJaw; } }
        public bool IsHybrid { get { return this.Type == MeasurementType.HybridScanUpperJaw || this.Type == MeasurementType.HybridScanLowerJaw; } }
        public bool IsImpression { get { return this.Type == MeasurementType.ImpressionUpper || this.Type == MeasurementType.ImpressionLower || this.Type == MeasurementType.VestibularImpression; } }
        /// <summary>
        /// Includes AdditionalMultiCase, but that type never passes IsLayeredMeasurement, so it
        /// reaches neither meshing method's multi-case branch.
        /// </summary>
        public bool IsMultiCase { get { return this.Type == MeasurementType.MultiScan || this.Type == MeasurementType.AdditionalMultiCase; } }
        public bool IsAestheticPlate { get { return this.Type == MeasurementType.AestheticPlate || this.Type == MeasurementType.AestheticPlateUpperJaw || this.Type == MeasurementType.AestheticPlateLowerJaw; } }
		public bool IsGingiva { get { return this.Type == MeasurementType.Gingiva || this.Type == MeasurementType.GingivaOfUpperJaw || this.Type == MeasurementType.GingivaOfLowerJaw; } }
        public bool IsCombineMeshRegistration { get { return this.Type == MeasurementType.CombineMeshRegistration; } }

        /// <summary>
        /// Marked readonly, so the compiler guarantees this getter does not modify the struct. This
        /// lets it run on readonly instances without a defensive copy. The vestibular copy-denture
        /// scan is included here but left out of IsCopyDentureTopOrBottom.
        /// </summary>
        public readonly bool IsCopyDentureScan
        {
            get
            {
                switch (this.Type)
                {
                    case MeasurementType.CopyDentureUpperTop:
                    case MeasurementType.CopyDentureUpperBottom:
                    case MeasurementType.CopyDentureLowerTop:
                    case MeasurementType.CopyDentureLowerBottom:
                    case MeasurementType.CopyDentureVestibular:
                        return true;
                    default:
                        return false;
                }
            }
        }

        /// <summary>
        /// Covers the two combined copy-denture types, which IsCopyDentureScan excludes, so no type
        /// satisfies both properties.
        /// </summary>
        public readonly bool IsCopyDentureResult { get { return this.Type == MeasurementType.CopyDentureUpperCombined || this.Type == MeasurementType.CopyDentureLowerCombined; } }

        /// <summary>
        /// Equals IsCopyDentureScan minus CopyDentureVestibular.
        /// </summary>
        public readonly bool IsCopyDentureTopOrBottom 
        {
            get
            {
                return this.Type == MeasurementType.CopyDentureUpperTop || this.Type == MeasurementType.CopyDentureUpperBottom
                    || this.Type == MeasurementType.CopyDentureLowerTop || this.Type == MeasurementType.CopyDentureLowerBottom;
            }
        }

        /// <summary>
        /// Maps a subset of types to display text from the shared resource manager. Jaw-specific
        /// variants reuse their side-less group's string, so AbutmentOfLowerJaw yields
        /// ScanbodyScan, just as Abutment does. Every unlisted type throws, including Undefined,
        /// Jaw and AestheticPlateUpperJaw, even though plain AestheticPlate has a resource.
        /// </summary>
        public string ResourceString
        {
            get
            {
                switch(this.Type)
                {
                    case MeasurementType.Mushbite:
                    case MeasurementType.AntagonistOfUpperJaw:
                    case MeasurementType.AntagonistOfLowerJaw:
                        return s_resources.Mushbite;
                    case MeasurementType.Gingiva:
                    case MeasurementType.GingivaOfUpperJaw:
                    case MeasurementType.GingivaOfLowerJaw:
                        return s_resources.Gingiva;
                    case MeasurementType.LowerJaw:
                        return s_resources.LowerJaw;
                    case MeasurementType.UpperJaw:
                        return s_resources.UpperJaw;
                    // Vestibular and VestibularImpression return the same resource.
                    case MeasurementType.Vestibular:
                        return s_resources.Vestibular;
                    case MeasurementType.VestibularImpression:
                        return s_resources.Vestibular;
                    case MeasurementType.AestheticPlate:
                        return s_resources.AestheticPlate;
                    case MeasurementType.Waxup:
                    case MeasurementType.WaxupOfUpperJaw:
                    case MeasurementType.WaxupOfLowerJaw:
                        return s_resources.WaxUp;
                    case MeasurementType.Abutment:
                    case MeasurementType.AbutmentOfUpperJaw:
                    case MeasurementType.AbutmentOfLowerJaw:
                        return s_resources.ScanbodyScan;
                    case MeasurementType.SituOfUpperJaw:
                    case MeasurementType.SituOfLowerJaw:
                    case MeasurementType.Situ:
                        return s_resources.Situ;
                    case MeasurementType.MultiScan:
                        return s_resources.Preparation;
                    // These three cases return fixed literals instead of reading s_resources, so
                    // their text does not come from the resource manager.
                    case MeasurementType.Correction:
                        return "Correction";
                    case MeasurementType.TripleTrayUpper:
                        return "TripleTrayUpper";
                    case MeasurementType.TripleTrayLower:
                        return "TripleTrayLower";
                    default:
                        // The message embeds the enum member's name, which identifies the unmapped
                        // type when this is thrown.
                        throw new System.NotImplementedException($"There is no Tag defined for the MeasurementType: {this.Type}"); 
                }
            }
        }

    }
}
