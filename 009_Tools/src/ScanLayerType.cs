/*
 * Names the layers a measurement can belong to; the numeric values follow declaration order, so
 * inserting a member shifts every later value.
 */
namespace Tools
{
    /// <summary>
    /// The layer a measurement belongs to.
    /// </summary>
    public enum ScanLayerType
    {
        Abutment,
        Additional,
        Antagonist,
        AntagonistAndGingivaUpperJawAndGingivaLowerJaw,
        Attachor,
        Bone,
        CAD_DECK,
        ContrastingAgent,
        DentalStone,
        Dentin,
        Enamel,
        First,
        Gingiva,
        GumLayer,
        Interface,
        InteriorAndContact,
        JigContent,
        JigData,
        LAYER_PLASTIC_CASTS_INDIVIDUAL,
        Layer_4,
        Marker,
        Master,
        MushBite,
        None,
        Preparation,
        ProximalRing,
        ReferenceWaxUp,
        SCANLAYER1,
        SCANLAYER2,
        ScanBody,
        ScanData,
        ScanLayer07,
        Situ,
        SoftGingivaAndPreparationDies,
        SphereDefinement,
        UNDEFINED,
        UPPER_JAW,
        Vestibular,
        /// <summary>
        /// WaxUp and Waxup are distinct members that differ only in letter case.
        /// </summary>
        WaxUp,
        Waxup,
    }
}
