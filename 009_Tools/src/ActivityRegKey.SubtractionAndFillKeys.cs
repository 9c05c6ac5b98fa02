/*
 * Exposes the settings held in ActivityRegKey's keys as typed static members. Each getter reads a
 * key's stored form and converts it to double, int, float or bool with the matching
 * NamedKey.TO_TYPE_ converter, and each setter converts through NamedKey.FROM_TYPE_ before writing
 * back to the same key. These wrappers keep no copy of their own, so every read goes to the key
 * and sees any earlier write, whether it came through a wrapper or through the key directly. A
 * setting may be reachable through up to four forms: the key's Value, ValueExtern, indexed Value
 * items and indexed ValueExtern items. Which forms a setting has varies from group to group.
 */
using RalsaVia;

namespace Tools {
    public partial class ActivityRegKey : ResourceDirectories { 
        // spring force
        public static double dSpringForceExtern { get { return NamedKey.TO_TYPE_DOUBLE(ActivityRegKey.SpringForce.ValueExtern); } set { ActivityRegKey.SpringForce.ValueExtern = NamedKey.FROM_TYPE_DOUBLE(value); } }
        /// <summary>
        /// Reads entry i of the spring force key's ValueExtern items through get_ValueExternItem
        /// and converts it with TO_TYPE_DOUBLE. The index reaches the key exactly as given, with no
        /// range check in this wrapper. Spring force has only these Extern forms here, with no
        /// wrapper for its Value.
        /// </summary>
        public static double get_dSpringForceExternItem(int i) { return NamedKey.TO_TYPE_DOUBLE(ActivityRegKey.SpringForce.get_ValueExternItem(i)); }
        /// <summary>
        /// This item setter is an instance method while its getter is static, so it needs an
        /// ActivityRegKey object to be called. The write goes to the SpringForce key reached
        /// through the class name, not through this, so it makes no difference which instance is
        /// used. The same holds for every set_ item method below.
        /// </summary>
        public        void   set_dSpringForceExternItem(int i, double value) { ActivityRegKey.SpringForce.set_ValueExternItem(i, NamedKey.FROM_TYPE_DOUBLE(value)); }
        
        // subtraction
        public static double dSubtractionMaxAllowedDistanceDiffInMM { get { return NamedKey.TO_TYPE_DOUBLE(ActivityRegKey.SubtractionMaxAllowedDistanceDiffInMM.Value); } set { ActivityRegKey.SubtractionMaxAllowedDistanceDiffInMM.Value = NamedKey.FROM_TYPE_DOUBLE(value); } }
        /// <summary>
        /// Like the general distance limit above it, this per-kind limit has only the whole-Value
        /// form. There is no indexed or Extern wrapper for any subtraction setting.
        /// </summary>
        public static double dMushbiteSubtractionMaxAllowedDistanceDiffInMM { get { return NamedKey.TO_TYPE_DOUBLE(ActivityRegKey.MushbiteSubtractionMaxAllowedDistanceDiffInMM.Value); } set { ActivityRegKey.MushbiteSubtractionMaxAllowedDistanceDiffInMM.Value = NamedKey.FROM_TYPE_DOUBLE(value); } }
        /// <summary>
        /// The subtraction keys spell this kind Waxup with a lowercase u, while the fill-size keys
        /// further down use WaxUp. A search by name has to cover both spellings.
        /// </summary>
        public static double dWaxupSubtractionMaxAllowedDistanceDiffInMM { get { return NamedKey.TO_TYPE_DOUBLE(ActivityRegKey.WaxupSubtractionMaxAllowedDistanceDiffInMM.Value); } set { ActivityRegKey.WaxupSubtractionMaxAllowedDistanceDiffInMM.Value = NamedKey.FROM_TYPE_DOUBLE(value); } }
        /// <summary>
        /// Conversion happens at read time. A value set here comes back as
        /// TO_TYPE_DOUBLE(FROM_TYPE_DOUBLE(value)), so whether the exact double returns depends on
        /// the two NamedKey converters.
        /// </summary>
        public static double dAbutmentSubtractionMaxAllowedDistanceDiffInMM { get { return NamedKey.TO_TYPE_DOUBLE(ActivityRegKey.AbutmentSubtractionMaxAllowedDistanceDiffInMM.Value); } set { ActivityRegKey.AbutmentSubtractionMaxAllowedDistanceDiffInMM.Value = NamedKey.FROM_TYPE_DOUBLE(value); } }
        /// <summary>
        /// The setter writes straight into GingivaSubtractionMaxAllowedDistanceDiffInMM.Value. The
        /// general threshold and the other per-kind thresholds stay unchanged.
        /// </summary>
        public static double dGingivaSubtractionMaxAllowedDistanceDiffInMM { get { return NamedKey.TO_TYPE_DOUBLE(ActivityRegKey.GingivaSubtractionMaxAllowedDistanceDiffInMM.Value); } set { ActivityRegKey.GingivaSubtractionMaxAllowedDistanceDiffInMM.Value = NamedKey.FROM_TYPE_DOUBLE(value); } }
        public static double dAestheticPlateSubtractionMaxAllowedDistanceDiffInMM { get { return NamedKey.TO_TYPE_DOUBLE(ActivityRegKey.AestheticPlateSubtractionMaxAllowedDistanceDiffInMM.Value); } set { ActivityRegKey.AestheticPlateSubtractionMaxAllowedDistanceDiffInMM.Value = NamedKey.FROM_TYPE_DOUBLE(value); } }
        /// <summary>
        /// The key here is named SubtractionMaxAllowdNormalDiff, without the e that the per-kind
        /// normal-difference keys below carry. Anyone searching for this setting needs both
        /// spellings.
        /// </summary>
        public static double dSubtractionMaxAllowdNormalDiff { get { return NamedKey.TO_TYPE_DOUBLE(ActivityRegKey.SubtractionMaxAllowdNormalDiff.Value); } set { ActivityRegKey.SubtractionMaxAllowdNormalDiff.Value = NamedKey.FROM_TYPE_DOUBLE(value); } }
        /// <summary>
        /// The normal-difference limits form a second set that parallels the distance limits above.
        /// They list the same kinds in the same order: Mushbite, Waxup, Abutment, Gingiva,
        /// AestheticPlate.
        /// </summary>
        public static double dMushbiteSubtractionMaxAllowedNormalDiff { get { return NamedKey.TO_TYPE_DOUBLE(ActivityRegKey.MushbiteSubtractionMaxAllowedNormalDiff.Value); } set { ActivityRegKey.MushbiteSubtractionMaxAllowedNormalDiff.Value = NamedKey.FROM_TYPE_DOUBLE(value); } }
        public static double dWaxupSubtractionMaxAllowedNormalDiff { get { return NamedKey.TO_TYPE_DOUBLE(ActivityRegKey.WaxupSubtractionMaxAllowedNormalDiff.Value); } set { ActivityRegKey.WaxupSubtractionMaxAllowedNormalDiff.Value = NamedKey.FROM_TYPE_DOUBLE(value); } }
        public static double dAbutmentSubtractionMaxAllowedNormalDiff { get { return NamedKey.TO_TYPE_DOUBLE(ActivityRegKey.AbutmentSubtractionMaxAllowedNormalDiff.Value); } set { ActivityRegKey.AbutmentSubtractionMaxAllowedNormalDiff.Value = NamedKey.FROM_TYPE_DOUBLE(value); } }
        public static double dGingivaSubtractionMaxAllowedNormalDiff { get { return NamedKey.TO_TYPE_DOUBLE(ActivityRegKey.GingivaSubtractionMaxAllowedNormalDiff.Value); } set { ActivityRegKey.GingivaSubtractionMaxAllowedNormalDiff.Value = NamedKey.FROM_TYPE_DOUBLE(value); } }
        /// <summary>
        /// As with every subtraction threshold, reading returns the key's current Value on each
        /// call, so a change made elsewhere is seen at once.
        /// </summary>
        public static double dAestheticPlateSubtractionMaxAllowedNormalDiff { get { return NamedKey.TO_TYPE_DOUBLE(ActivityRegKey.AestheticPlateSubtractionMaxAllowedNormalDiff.Value); } set { ActivityRegKey.AestheticPlateSubtractionMaxAllowedNormalDiff.Value = NamedKey.FROM_TYPE_DOUBLE(value); } }
        /// <summary>
        /// The triangle-count minimums are ints that pass through TO_TYPE_INT and FROM_TYPE_INT.
        /// These setters do no range check of their own, so any limit on the count depends on
        /// NamedKey and on whatever reads it.
        /// </summary>
        public static int iSubtractMinNumOfTriangles { get { return NamedKey.TO_TYPE_INT(ActivityRegKey.SubtractMinNumOfTriangles.Value); } set { ActivityRegKey.SubtractMinNumOfTriangles.Value = NamedKey.FROM_TYPE_INT(value); } }
        public static int iMushbiteSubtractMinNumOfTriangles { get { return NamedKey.TO_TYPE_INT(ActivityRegKey.MushbiteSubtractMinNumOfTriangles.Value); } set { ActivityRegKey.MushbiteSubtractMinNumOfTriangles.Value = NamedKey.FROM_TYPE_INT(value); } }
        public static int iWaxupSubtractMinNumOfTriangles { get { return NamedKey.TO_TYPE_INT(ActivityRegKey.WaxupSubtractMinNumOfTriangles.Value); } set { ActivityRegKey.WaxupSubtractMinNumOfTriangles.Value = NamedKey.FROM_TYPE_INT(value); } }
        public static int iAbutmentSubtractMinNumOfTriangles { get { return NamedKey.TO_TYPE_INT(ActivityRegKey.AbutmentSubtractMinNumOfTriangles.Value); } set { ActivityRegKey.AbutmentSubtractMinNumOfTriangles.Value = NamedKey.FROM_TYPE_INT(value); } }
        public static int iGingivaSubtractMinNumOfTriangles { get { return NamedKey.TO_TYPE_INT(ActivityRegKey.GingivaSubtractMinNumOfTriangles.Value); } set { ActivityRegKey.GingivaSubtractMinNumOfTriangles.Value = NamedKey.FROM_TYPE_INT(value); } }
        /// <summary>
        /// The three subtraction sets (distance, normal difference and triangle count) each hold
        /// the general entry followed by the same five kinds. Each entry is a single whole-Value
        /// wrapper.
        /// </summary>
        public static int iAestheticPlateSubtractMinNumOfTriangles { get { return NamedKey.TO_TYPE_INT(ActivityRegKey.AestheticPlateSubtractMinNumOfTriangles.Value); } set { ActivityRegKey.AestheticPlateSubtractMinNumOfTriangles.Value = NamedKey.FROM_TYPE_INT(value); } }

        // border filter
        public static int iBorderFilter                    { get { return                        NamedKey.TO_TYPE_INT(ActivityRegKey.BorderFilter.Value);                                } set { ActivityRegKey.BorderFilter.Value = NamedKey.FROM_TYPE_INT(value); } }
        /// <summary>
        /// Indexed read of the border filter. get_ValueItem(i) returns entry i of the key's Value,
        /// which TO_TYPE_INT then turns into an int; ValueExtern is not touched.
        /// </summary>
        public static int get_iBorderFilterItem(int i) { return NamedKey.TO_TYPE_INT(ActivityRegKey.BorderFilter.get_ValueItem(i)); }
        /// <summary>
        /// Indexed write converts value with FROM_TYPE_INT and stores it only at index i of Value.
        /// </summary>
        public        void set_iBorderFilterItem(int i, int value) { ActivityRegKey.BorderFilter.set_ValueItem(i, NamedKey.FROM_TYPE_INT(value)); }
        /// <summary>
        /// ValueExtern is a separate member of the same BorderFilter key, and this setter assigns
        /// only ValueExtern. For example, after iBorderFilterExtern = 3, this property reads back
        /// TO_TYPE_INT(FROM_TYPE_INT(3)), while iBorderFilter still reads from Value.
        /// </summary>
        public static int iBorderFilterExtern             { get { return                 NamedKey.TO_TYPE_INT(ActivityRegKey.BorderFilter.ValueExtern);                          } set { ActivityRegKey.BorderFilter.ValueExtern = NamedKey.FROM_TYPE_INT( value); } }
        /// <summary>
        /// This is the Extern counterpart of get_iBorderFilterItem. It uses the same index i but
        /// reads through get_ValueExternItem, so the Value and ValueExtern entries at one index can
        /// hold different numbers.
        /// </summary>
        public static int get_iBorderFilterExternItem(int i) { return NamedKey.TO_TYPE_INT(ActivityRegKey.BorderFilter.get_ValueExternItem(i)); }
        /// <summary>
        /// Writes entry i of ValueExtern only; the Value items at the same index keep their
        /// content.
        /// </summary>
        public        void set_iBorderFilterExternItem(int i, int value) { ActivityRegKey.BorderFilter.set_ValueExternItem(i, NamedKey.FROM_TYPE_INT(value)); }

        // fill (closing hole)
        public static double dMaxFillSize      { get { return NamedKey.TO_TYPE_DOUBLE(ActivityRegKey.MaxFillSize.Value); } set { ActivityRegKey.MaxFillSize.Value = NamedKey.FROM_TYPE_DOUBLE(value); } }
        /// <summary>
        /// MaxFillSize carries all four forms: whole Value, indexed Value, whole ValueExtern and
        /// indexed ValueExtern, each converted with the double converters. The four fill-size keys
        /// after it repeat this six-member layout exactly.
        /// </summary>
        public static double get_dMaxFillSizeItem(int i) { return NamedKey.TO_TYPE_DOUBLE(ActivityRegKey.MaxFillSize.get_ValueItem(i)); }
        public        void   set_dMaxFillSizeItem(int i, double value) { ActivityRegKey.MaxFillSize.set_ValueItem(i, NamedKey.FROM_TYPE_DOUBLE(value)); }
        /// <summary>
        /// Both this property and the Extern item members go through ValueExtern, never through
        /// Value. Reading one form never reflects a write made to the other through these wrappers.
        /// </summary>
        public static double dMaxFillSizeExtern       { get { return NamedKey.TO_TYPE_DOUBLE(ActivityRegKey.MaxFillSize.ValueExtern);                          } set { ActivityRegKey.MaxFillSize.ValueExtern = NamedKey.FROM_TYPE_DOUBLE( value); } }
        public static double get_dMaxFillSizeExternItem(int i) { return NamedKey.TO_TYPE_DOUBLE(ActivityRegKey.MaxFillSize.get_ValueExternItem(i)); }
        public        void   set_dMaxFillSizeExternItem(int i, double value) { ActivityRegKey.MaxFillSize.set_ValueExternItem(i, NamedKey.FROM_TYPE_DOUBLE(value)); }
        /// <summary>
        /// WaxUpMaxFillSize is its own key. A value set here has no effect on dMaxFillSize or on
        /// the other per-kind fill sizes, as read through these wrappers.
        /// </summary>
        public static double dWaxUpMaxFillSize { get { return NamedKey.TO_TYPE_DOUBLE(ActivityRegKey.WaxUpMaxFillSize.Value); } set { ActivityRegKey.WaxUpMaxFillSize.Value = NamedKey.FROM_TYPE_DOUBLE(value); } }
        public static double get_dWaxUpMaxFillSizeItem(int i) { return NamedKey.TO_TYPE_DOUBLE(ActivityRegKey.WaxUpMaxFillSize.get_ValueItem(i)); }
        public        void   set_dWaxUpMaxFillSizeItem(int i, double value) { ActivityRegKey.WaxUpMaxFillSize.set_ValueItem(i, NamedKey.FROM_TYPE_DOUBLE(value)); }
        /// <summary>
        /// The Extern form of the WaxUp fill size follows the same pattern as dMaxFillSizeExtern,
        /// only on the WaxUpMaxFillSize key.
        /// </summary>
        public static double dWaxUpMaxFillSizeExtern       { get { return NamedKey.TO_TYPE_DOUBLE(ActivityRegKey.WaxUpMaxFillSize.ValueExtern);                          } set { ActivityRegKey.WaxUpMaxFillSize.ValueExtern = NamedKey.FROM_TYPE_DOUBLE( value); } }
        public static double get_dWaxUpMaxFillSizeExternItem(int i) { return NamedKey.TO_TYPE_DOUBLE(ActivityRegKey.WaxUpMaxFillSize.get_ValueExternItem(i)); }
        public        void   set_dWaxUpMaxFillSizeExternItem(int i, double value) { ActivityRegKey.WaxUpMaxFillSize.set_ValueExternItem(i, NamedKey.FROM_TYPE_DOUBLE(value)); }
        /// <summary>
        /// The fill-size key for this kind is BiteMaxFillSize, while the subtraction settings above
        /// use the name Mushbite. The two groups read and write different keys.
        /// </summary>
        public static double dBiteMaxFillSize  { get { return NamedKey.TO_TYPE_DOUBLE(ActivityRegKey.BiteMaxFillSize.Value); } set { ActivityRegKey.BiteMaxFillSize.Value = NamedKey.FROM_TYPE_DOUBLE(value); } }
        public static double get_dBiteMaxFillSizeItem(int i) { return NamedKey.TO_TYPE_DOUBLE(ActivityRegKey.BiteMaxFillSize.get_ValueItem(i)); }
        public        void   set_dBiteMaxFillSizeItem(int i, double value) { ActivityRegKey.BiteMaxFillSize.set_ValueItem(i, NamedKey.FROM_TYPE_DOUBLE(value)); }
        /// <summary>
        /// The whole ValueExtern of BiteMaxFillSize is converted as one double. The indexed members
        /// next to it reach single entries of that same member.
        /// </summary>
        public static double dBiteMaxFillSizeExtern       { get { return NamedKey.TO_TYPE_DOUBLE(ActivityRegKey.BiteMaxFillSize.ValueExtern);                          } set { ActivityRegKey.BiteMaxFillSize.ValueExtern = NamedKey.FROM_TYPE_DOUBLE( value); } }
        public static double get_dBiteMaxFillSizeExternItem(int i) { return NamedKey.TO_TYPE_DOUBLE(ActivityRegKey.BiteMaxFillSize.get_ValueExternItem(i)); }
        public        void   set_dBiteMaxFillSizeExternItem(int i, double value) { ActivityRegKey.BiteMaxFillSize.set_ValueExternItem(i, NamedKey.FROM_TYPE_DOUBLE(value)); }
        /// <summary>
        /// The Gingiva fill size uses the same six-member layout. Index i is passed unchanged to
        /// get_ValueItem, set_ValueItem and their Extern versions.
        /// </summary>
        public static double dGingivaMaxFillSize  { get { return NamedKey.TO_TYPE_DOUBLE(ActivityRegKey.GingivaMaxFillSize.Value); } set { ActivityRegKey.GingivaMaxFillSize.Value = NamedKey.FROM_TYPE_DOUBLE(value); } }
        public static double get_dGingivaMaxFillSizeItem(int i) { return NamedKey.TO_TYPE_DOUBLE(ActivityRegKey.GingivaMaxFillSize.get_ValueItem(i)); }
        public        void   set_dGingivaMaxFillSizeItem(int i, double value) { ActivityRegKey.GingivaMaxFillSize.set_ValueItem(i, NamedKey.FROM_TYPE_DOUBLE(value)); }
        public static double dGingivaMaxFillSizeExtern       { get { return NamedKey.TO_TYPE_DOUBLE(ActivityRegKey.GingivaMaxFillSize.ValueExtern);                          } set { ActivityRegKey.GingivaMaxFillSize.ValueExtern = NamedKey.FROM_TYPE_DOUBLE( value); } }
        public static double get_dGingivaMaxFillSizeExternItem(int i) { return NamedKey.TO_TYPE_DOUBLE(ActivityRegKey.GingivaMaxFillSize.get_ValueExternItem(i)); }
        public        void   set_dGingivaMaxFillSizeExternItem(int i, double value) { ActivityRegKey.GingivaMaxFillSize.set_ValueExternItem(i, NamedKey.FROM_TYPE_DOUBLE(value)); }
        /// <summary>
        /// Setting dGreatHoleMaxFillSize = 4.0 stores FROM_TYPE_DOUBLE(4.0) in
        /// GreatHoleMaxFillSize.Value. dGreatHoleMaxFillSizeExtern still reads ValueExtern, which
        /// that assignment does not touch.
        /// </summary>
        public static double dGreatHoleMaxFillSize  { get { return NamedKey.TO_TYPE_DOUBLE(ActivityRegKey.GreatHoleMaxFillSize.Value); } set { ActivityRegKey.GreatHoleMaxFillSize.Value = NamedKey.FROM_TYPE_DOUBLE(value); } }
        public static double get_dGreatHoleMaxFillSizeItem(int i) { return NamedKey.TO_TYPE_DOUBLE(ActivityRegKey.GreatHoleMaxFillSize.get_ValueItem(i)); }
        public        void   set_dGreatHoleMaxFillSizeItem(int i, double value) { ActivityRegKey.GreatHoleMaxFillSize.set_ValueItem(i, NamedKey.FROM_TYPE_DOUBLE(value)); }
        /// <summary>
        /// Extern whole-value access for the great-hole fill size. It is the last of the five
        /// fill-size keys, all built the same way.
        /// </summary>
        public static double dGreatHoleMaxFillSizeExtern       { get { return NamedKey.TO_TYPE_DOUBLE(ActivityRegKey.GreatHoleMaxFillSize.ValueExtern);                          } set { ActivityRegKey.GreatHoleMaxFillSize.ValueExtern = NamedKey.FROM_TYPE_DOUBLE( value); } }
        public static double get_dGreatHoleMaxFillSizeExternItem(int i) { return NamedKey.TO_TYPE_DOUBLE(ActivityRegKey.GreatHoleMaxFillSize.get_ValueExternItem(i)); }
        public        void   set_dGreatHoleMaxFillSizeExternItem(int i, double value) { ActivityRegKey.GreatHoleMaxFillSize.set_ValueExternItem(i, NamedKey.FROM_TYPE_DOUBLE(value)); }

        // scan process related
        public static bool bScanSituFirst                  { get { return NamedKey.TO_TYPE_BOOL(ActivityRegKey.ScanSituFirst.Value);                          } set { ActivityRegKey.ScanSituFirst.Value                  = NamedKey.FROM_TYPE_BOOL(value); } }
        /// <summary>
        /// Bool settings go through TO_TYPE_BOOL and FROM_TYPE_BOOL. The stored form of true and
        /// false is whatever NamedKey produces, and callers of these wrappers see only bool.
        /// </summary>
        public static bool get_bScanSituFirstItem(int i) { return NamedKey.TO_TYPE_BOOL(ActivityRegKey.ScanSituFirst.get_ValueItem(i)); }
        public        void set_bScanSituFirstItem(int i, bool value) { ActivityRegKey.ScanSituFirst.set_ValueItem(i, NamedKey.FROM_TYPE_BOOL(value)); }
        /// <summary>
        /// Reads the whole ValueExtern of ScanSituFirst as one bool, separately from the Value read
        /// by bScanSituFirst.
        /// </summary>
        public static bool bScanSituFirstExtern       { get { return NamedKey.TO_TYPE_BOOL(ActivityRegKey.ScanSituFirst.ValueExtern);                          } set { ActivityRegKey.ScanSituFirst.ValueExtern = NamedKey.FROM_TYPE_BOOL(value); } }
        public static bool get_bScanSituFirstExternItem(int i) { return NamedKey.TO_TYPE_BOOL(ActivityRegKey.ScanSituFirst.get_ValueExternItem(i)); }
        public        void set_bScanSituFirstExternItem(int i, bool value) { ActivityRegKey.ScanSituFirst.set_ValueExternItem(i, NamedKey.FROM_TYPE_BOOL(value)); }

        /// <summary>
        /// ShowScanMushbiteFirstOption, CloseSoftwareAfterFinishingAction and
        /// ShowMultiCaseAlignmentOption each repeat ScanSituFirst's six-member bool layout. They
        /// contain no logic beyond the conversion.
        /// </summary>
        public static bool bShowScanMushbiteFirstOption  { get { return NamedKey.TO_TYPE_BOOL(ActivityRegKey.ShowScanMushbiteFirstOption.Value);                          } set { ActivityRegKey.ShowScanMushbiteFirstOption.Value                  = NamedKey.FROM_TYPE_BOOL(value); } }
        public static bool get_bShowScanMushbiteFirstOptionItem(int i) { return NamedKey.TO_TYPE_BOOL(ActivityRegKey.ShowScanMushbiteFirstOption.get_ValueItem(i)); }
        public        void set_bShowScanMushbiteFirstOptionItem(int i, bool value) { ActivityRegKey.ShowScanMushbiteFirstOption.set_ValueItem(i, NamedKey.FROM_TYPE_BOOL(value)); }
        public static bool bShowScanMushbiteFirstOptionExtern { get { return NamedKey.TO_TYPE_BOOL(ActivityRegKey.ShowScanMushbiteFirstOption.ValueExtern);                          } set { ActivityRegKey.ShowScanMushbiteFirstOption.ValueExtern = NamedKey.FROM_TYPE_BOOL(value); } }
        public static bool get_bShowScanMushbiteFirstOptionExternItem(int i) { return NamedKey.TO_TYPE_BOOL(ActivityRegKey.ShowScanMushbiteFirstOption.get_ValueExternItem(i)); }
        public        void set_bShowScanMushbiteFirstOptionExternItem(int i, bool value) { ActivityRegKey.ShowScanMushbiteFirstOption.set_ValueExternItem(i, NamedKey.FROM_TYPE_BOOL(value)); }

        /// <summary>
        /// This wrapper only stores and returns the flag; it takes no action of its own.
        /// </summary>
        public static bool bCloseSoftwareAfterFinishingAction  { get { return NamedKey.TO_TYPE_BOOL(ActivityRegKey.CloseSoftwareAfterFinishingAction.Value);                          } set { ActivityRegKey.CloseSoftwareAfterFinishingAction.Value                  = NamedKey.FROM_TYPE_BOOL(value); } }
        public static bool get_bCloseSoftwareAfterFinishingActionItem(int i) { return NamedKey.TO_TYPE_BOOL(ActivityRegKey.CloseSoftwareAfterFinishingAction.get_ValueItem(i)); }
        public        void set_bCloseSoftwareAfterFinishingActionItem(int i, bool value) { ActivityRegKey.CloseSoftwareAfterFinishingAction.set_ValueItem(i, NamedKey.FROM_TYPE_BOOL(value)); }
        /// <summary>
        /// Extern form of the same flag. Writing it leaves the Value form, and so
        /// bCloseSoftwareAfterFinishingAction, as it was.
        /// </summary>
        public static bool bCloseSoftwareAfterFinishingActionExtern { get { return NamedKey.TO_TYPE_BOOL(ActivityRegKey.CloseSoftwareAfterFinishingAction.ValueExtern);                          } set { ActivityRegKey.CloseSoftwareAfterFinishingAction.ValueExtern = NamedKey.FROM_TYPE_BOOL(value); } }
        public static bool get_bCloseSoftwareAfterFinishingActionExternItem(int i) { return NamedKey.TO_TYPE_BOOL(ActivityRegKey.CloseSoftwareAfterFinishingAction.get_ValueExternItem(i)); }
        public        void set_bCloseSoftwareAfterFinishingActionExternItem(int i, bool value) { ActivityRegKey.CloseSoftwareAfterFinishingAction.set_ValueExternItem(i, NamedKey.FROM_TYPE_BOOL(value)); }

        /// <summary>
        /// The multi-case alignment option has the whole and indexed forms of both Value and
        /// ValueExtern, each converted through the bool converters.
        /// </summary>
        public static bool bShowMultiCaseAlignmentOption  { get { return NamedKey.TO_TYPE_BOOL(ActivityRegKey.ShowMultiCaseAlignmentOption.Value);                          } set { ActivityRegKey.ShowMultiCaseAlignmentOption.Value                  = NamedKey.FROM_TYPE_BOOL(value); } }
        public static bool get_bShowMultiCaseAlignmentOptionItem(int i) { return NamedKey.TO_TYPE_BOOL(ActivityRegKey.ShowMultiCaseAlignmentOption.get_ValueItem(i)); }
        public        void set_bShowMultiCaseAlignmentOptionItem(int i, bool value) { ActivityRegKey.ShowMultiCaseAlignmentOption.set_ValueItem(i, NamedKey.FROM_TYPE_BOOL(value)); }
        public static bool bShowMultiCaseAlignmentOptionExtern { get { return NamedKey.TO_TYPE_BOOL(ActivityRegKey.ShowMultiCaseAlignmentOption.ValueExtern);                          } set { ActivityRegKey.ShowMultiCaseAlignmentOption.ValueExtern = NamedKey.FROM_TYPE_BOOL(value); } }
        public static bool get_bShowMultiCaseAlignmentOptionExternItem(int i) { return NamedKey.TO_TYPE_BOOL(ActivityRegKey.ShowMultiCaseAlignmentOption.get_ValueExternItem(i)); }
        public        void set_bShowMultiCaseAlignmentOptionExternItem(int i, bool value) { ActivityRegKey.ShowMultiCaseAlignmentOption.set_ValueExternItem(i, NamedKey.FROM_TYPE_BOOL(value)); }

        /// <summary>
        /// Unlike its bool neighbours, this flag has only the whole-Value form, with no indexed or
        /// Extern wrappers.
        /// </summary>
        public static bool bMultiDieHolderUsesRandomColors { get { return   NamedKey.TO_TYPE_BOOL(ActivityRegKey.MultiDieHolderUsesRandomColors.Value); } set { ActivityRegKey.MultiDieHolderUsesRandomColors.Value = NamedKey.FROM_TYPE_BOOL(value); } }

        // noise reduction:
        public static int iNumberOfMeasurementsForNoiseReduction             { get { return   NamedKey.TO_TYPE_INT(ActivityRegKey.NumberOfMeasurementsForNoiseReduction.Value); } set { ActivityRegKey.NumberOfMeasurementsForNoiseReduction.Value                             = NamedKey.FROM_TYPE_INT(value); } }
        /// <summary>
        /// Indexed read of the measurement count. TO_TYPE_INT converts stored entry i to an int,
        /// and nothing here checks that the result is positive.
        /// </summary>
        public static int get_iNumberOfMeasurementsForNoiseReductionItem(int i) { return NamedKey.TO_TYPE_INT(ActivityRegKey.NumberOfMeasurementsForNoiseReduction.get_ValueItem(i)); }
        public        void set_iNumberOfMeasurementsForNoiseReductionItem(int i, int value) { ActivityRegKey.NumberOfMeasurementsForNoiseReduction.set_ValueItem(i, NamedKey.FROM_TYPE_INT(value)); }
        /// <summary>
        /// The Extern measurement count is read from ValueExtern. It is independent of
        /// iNumberOfMeasurementsForNoiseReduction, which reads Value.
        /// </summary>
        public static int iNumberOfMeasurementsForNoiseReductionExtern          { get { return   NamedKey.TO_TYPE_INT(ActivityRegKey.NumberOfMeasurementsForNoiseReduction.ValueExtern); } set { ActivityRegKey.NumberOfMeasurementsForNoiseReduction.ValueExtern                              = NamedKey.FROM_TYPE_INT(value); } }
        public static int get_iNumberOfMeasurementsForNoiseReductionExternItem(int i) { return NamedKey.TO_TYPE_INT(ActivityRegKey.NumberOfMeasurementsForNoiseReduction.get_ValueExternItem(i)); }
        public        void set_iNumberOfMeasurementsForNoiseReductionExternItem(int i, int value) { ActivityRegKey.NumberOfMeasurementsForNoiseReduction.set_ValueExternItem(i, NamedKey.FROM_TYPE_INT(value)); }

        /// <summary>
        /// Same six-member int layout as the measurement count above, applied to the
        /// NumberOfValidMeasurePointsToIncreaseSkipValue key.
        /// </summary>
        public static int iNumberOfValidMeasurePointsToIncreaseSkipValue             { get { return   NamedKey.TO_TYPE_INT(ActivityRegKey.NumberOfValidMeasurePointsToIncreaseSkipValue.Value); } set { ActivityRegKey.NumberOfValidMeasurePointsToIncreaseSkipValue.Value                  = NamedKey.FROM_TYPE_INT(value); } }
        public static int get_iNumberOfValidMeasurePointsToIncreaseSkipValueItem(int i) { return NamedKey.TO_TYPE_INT(ActivityRegKey.NumberOfValidMeasurePointsToIncreaseSkipValue.get_ValueItem(i)); }
        public        void set_iNumberOfValidMeasurePointsToIncreaseSkipValueItem(int i, int value) { ActivityRegKey.NumberOfValidMeasurePointsToIncreaseSkipValue.set_ValueItem(i, NamedKey.FROM_TYPE_INT(value)); }
        /// <summary>
        /// Whole ValueExtern access for this key. As with the other int wrappers, the setter adds
        /// no bounds of its own.
        /// </summary>
        public static int iNumberOfValidMeasurePointsToIncreaseSkipValueExtern          { get { return   NamedKey.TO_TYPE_INT(ActivityRegKey.NumberOfValidMeasurePointsToIncreaseSkipValue.ValueExtern); } set { ActivityRegKey.NumberOfValidMeasurePointsToIncreaseSkipValue.ValueExtern                              = NamedKey.FROM_TYPE_INT(value); } }
        public static int get_iNumberOfValidMeasurePointsToIncreaseSkipValueExternItem(int i) { return NamedKey.TO_TYPE_INT(ActivityRegKey.NumberOfValidMeasurePointsToIncreaseSkipValue.get_ValueExternItem(i)); }
        public        void set_iNumberOfValidMeasurePointsToIncreaseSkipValueExternItem(int i, int value) { ActivityRegKey.NumberOfValidMeasurePointsToIncreaseSkipValue.set_ValueExternItem(i, NamedKey.FROM_TYPE_INT(value)); }


        /// <summary>
        /// The calibration evaluation flag uses the full bool layout, with Value and ValueExtern
        /// kept apart.
        /// </summary>
        public static bool bEvaluateCalibration  { get { return NamedKey.TO_TYPE_BOOL(ActivityRegKey.EvaluateCalibration.Value);                          } set { ActivityRegKey.EvaluateCalibration.Value                  = NamedKey.FROM_TYPE_BOOL(value); } }
        public static bool get_bEvaluateCalibrationItem(int i) { return NamedKey.TO_TYPE_BOOL(ActivityRegKey.EvaluateCalibration.get_ValueItem(i)); }
        public        void set_bEvaluateCalibrationItem(int i, bool value) { ActivityRegKey.EvaluateCalibration.set_ValueItem(i, NamedKey.FROM_TYPE_BOOL(value)); }
        public static bool bEvaluateCalibrationExtern { get { return NamedKey.TO_TYPE_BOOL(ActivityRegKey.EvaluateCalibration.ValueExtern);                          } set { ActivityRegKey.EvaluateCalibration.ValueExtern = NamedKey.FROM_TYPE_BOOL(value); } }
        public static bool get_bEvaluateCalibrationExternItem(int i) { return NamedKey.TO_TYPE_BOOL(ActivityRegKey.EvaluateCalibration.get_ValueExternItem(i)); }
        public        void set_bEvaluateCalibrationExternItem(int i, bool value) { ActivityRegKey.EvaluateCalibration.set_ValueExternItem(i, NamedKey.FROM_TYPE_BOOL(value)); }

        /// <summary>
        /// The AutoRegister flag has the same six-member bool layout. Each get re-reads the key
        /// rather than holding a cached copy.
        /// </summary>
        public static bool bAutoRegister  { get { return NamedKey.TO_TYPE_BOOL(ActivityRegKey.AutoRegister.Value);                          } set { ActivityRegKey.AutoRegister.Value                  = NamedKey.FROM_TYPE_BOOL(value); } }
        public static bool get_bAutoRegisterItem(int i) { return NamedKey.TO_TYPE_BOOL(ActivityRegKey.AutoRegister.get_ValueItem(i)); }
        public        void set_bAutoRegisterItem(int i, bool value) { ActivityRegKey.AutoRegister.set_ValueItem(i, NamedKey.FROM_TYPE_BOOL(value)); }
        /// <summary>
        /// Writes only ValueExtern of AutoRegister, converting through FROM_TYPE_BOOL first.
        /// </summary>
        public static bool bAutoRegisterExtern { get { return NamedKey.TO_TYPE_BOOL(ActivityRegKey.AutoRegister.ValueExtern);                          } set { ActivityRegKey.AutoRegister.ValueExtern = NamedKey.FROM_TYPE_BOOL(value); } }
        public static bool get_bAutoRegisterExternItem(int i) { return NamedKey.TO_TYPE_BOOL(ActivityRegKey.AutoRegister.get_ValueExternItem(i)); }
        public        void set_bAutoRegisterExternItem(int i, bool value) { ActivityRegKey.AutoRegister.set_ValueExternItem(i, NamedKey.FROM_TYPE_BOOL(value)); }

        // 3d viewer related
        public static double dViewer3DConfidenceFilter  { get { return NamedKey.TO_TYPE_DOUBLE(ActivityRegKey.Viewer3DConfidenceFilter.Value);                          } set { ActivityRegKey.Viewer3DConfidenceFilter.Value                  = NamedKey.FROM_TYPE_DOUBLE(value); } }
        /// <summary>
        /// The confidence filter is a double with the full four-way layout. Indexed access forwards
        /// i to get_ValueItem, and the Extern members forward it to get_ValueExternItem.
        /// </summary>
        public static double get_dViewer3DConfidenceFilterItem(int i) { return NamedKey.TO_TYPE_DOUBLE(ActivityRegKey.Viewer3DConfidenceFilter.get_ValueItem(i)); }
        public        void   set_dViewer3DConfidenceFilterItem(int i, double value) { ActivityRegKey.Viewer3DConfidenceFilter.set_ValueItem(i, NamedKey.FROM_TYPE_DOUBLE(value)); }
        public static double dViewer3DConfidenceFilterExtern { get { return NamedKey.TO_TYPE_DOUBLE(ActivityRegKey.Viewer3DConfidenceFilter.ValueExtern);                          } set { ActivityRegKey.Viewer3DConfidenceFilter.ValueExtern = NamedKey.FROM_TYPE_DOUBLE(value); } }
        public static double get_dViewer3DConfidenceFilterExternItem(int i) { return NamedKey.TO_TYPE_DOUBLE(ActivityRegKey.Viewer3DConfidenceFilter.get_ValueExternItem(i)); }
        public        void   set_dViewer3DConfidenceFilterExternItem(int i, double value) { ActivityRegKey.Viewer3DConfidenceFilter.set_ValueExternItem(i, NamedKey.FROM_TYPE_DOUBLE(value)); }

        /// <summary>
        /// The default zoom factor is the only float setting here. It is converted with
        /// TO_TYPE_FLOAT and FROM_TYPE_FLOAT and has only the Value form.
        /// </summary>
        public static float  fViewer3DDefaultZoomFactor  { get { return NamedKey.TO_TYPE_FLOAT(ActivityRegKey.Viewer3DDefaultZoomFactor.Value); } set { ActivityRegKey.Viewer3DDefaultZoomFactor.Value = NamedKey.FROM_TYPE_FLOAT(value); } }

        /// <summary>
        /// The mouse-button flag has whole and indexed access to both Value and ValueExtern.
        /// </summary>
        public static bool bViewer3DFlipMouseButtons  { get { return NamedKey.TO_TYPE_BOOL(ActivityRegKey.Viewer3DFlipMouseButtons.Value);                          } set { ActivityRegKey.Viewer3DFlipMouseButtons.Value                  = NamedKey.FROM_TYPE_BOOL(value); } }
        public static bool get_bViewer3DFlipMouseButtonsItem(int i) { return NamedKey.TO_TYPE_BOOL(ActivityRegKey.Viewer3DFlipMouseButtons.get_ValueItem(i)); }
        public        void set_bViewer3DFlipMouseButtonsItem(int i, bool value) { ActivityRegKey.Viewer3DFlipMouseButtons.set_ValueItem(i, NamedKey.FROM_TYPE_BOOL(value)); }
        public static bool bViewer3DFlipMouseButtonsExtern { get { return NamedKey.TO_TYPE_BOOL(ActivityRegKey.Viewer3DFlipMouseButtons.ValueExtern);                          } set { ActivityRegKey.Viewer3DFlipMouseButtons.ValueExtern = NamedKey.FROM_TYPE_BOOL(value); } }
        public static bool get_bViewer3DFlipMouseButtonsExternItem(int i) { return NamedKey.TO_TYPE_BOOL(ActivityRegKey.Viewer3DFlipMouseButtons.get_ValueExternItem(i)); }
        public        void set_bViewer3DFlipMouseButtonsExternItem(int i, bool value) { ActivityRegKey.Viewer3DFlipMouseButtons.set_ValueExternItem(i, NamedKey.FROM_TYPE_BOOL(value)); }

        /// <summary>
        /// The viewer mode is a plain int, and this code gives no meaning to particular numbers.
        /// The wrapper only converts and stores them.
        /// </summary>
        public static int iViewer3DMode  { get { return NamedKey.TO_TYPE_INT(ActivityRegKey.Viewer3DMode.Value);                          } set { ActivityRegKey.Viewer3DMode.Value                  = NamedKey.FROM_TYPE_INT(value); } }
        public static int get_iViewer3DModeItem(int i) { return NamedKey.TO_TYPE_INT(ActivityRegKey.Viewer3DMode.get_ValueItem(i)); }
        public        void set_iViewer3DModeItem(int i, int value) { ActivityRegKey.Viewer3DMode.set_ValueItem(i, NamedKey.FROM_TYPE_INT(value)); }
        /// <summary>
        /// Extern form of the viewer mode, read and written through ValueExtern with the int
        /// converters.
        /// </summary>
        public static int iViewer3DModeExtern { get { return NamedKey.TO_TYPE_INT(ActivityRegKey.Viewer3DMode.ValueExtern);                          } set { ActivityRegKey.Viewer3DMode.ValueExtern = NamedKey.FROM_TYPE_INT(value); } }
        public static int get_iViewer3DModeExternItem(int i) { return NamedKey.TO_TYPE_INT(ActivityRegKey.Viewer3DMode.get_ValueExternItem(i)); }
        public        void set_iViewer3DModeExternItem(int i, int value) { ActivityRegKey.Viewer3DMode.set_ValueExternItem(i, NamedKey.FROM_TYPE_INT(value)); }

        // miscellaneous
        public static bool bDeleteScandataOnExit  { get { return NamedKey.TO_TYPE_BOOL(ActivityRegKey.DeleteScandataOnExit.Value);                          } set { ActivityRegKey.DeleteScandataOnExit.Value                  = NamedKey.FROM_TYPE_BOOL(value); } }
        /// <summary>
        /// Indexed read of the delete-on-exit flag from Value. The Extern members after it use
        /// ValueExtern instead.
        /// </summary>
        public static bool get_bDeleteScandataOnExitItem(int i) { return NamedKey.TO_TYPE_BOOL(ActivityRegKey.DeleteScandataOnExit.get_ValueItem(i)); }
        public        void set_bDeleteScandataOnExitItem(int i, bool value) { ActivityRegKey.DeleteScandataOnExit.set_ValueItem(i, NamedKey.FROM_TYPE_BOOL(value)); }
        /// <summary>
        /// Whole ValueExtern access for DeleteScandataOnExit. Assigning it leaves
        /// bDeleteScandataOnExit reading the unchanged Value.
        /// </summary>
        public static bool bDeleteScandataOnExitExtern { get { return NamedKey.TO_TYPE_BOOL(ActivityRegKey.DeleteScandataOnExit.ValueExtern);                          } set { ActivityRegKey.DeleteScandataOnExit.ValueExtern = NamedKey.FROM_TYPE_BOOL(value); } }
        /// <summary>
        /// Reads entry i of ValueExtern and converts it with TO_TYPE_BOOL, the same way the other
        /// Extern item getters do.
        /// </summary>
        public static bool get_bDeleteScandataOnExitExternItem(int i) { return NamedKey.TO_TYPE_BOOL(ActivityRegKey.DeleteScandataOnExit.get_ValueExternItem(i)); }
    }
}
