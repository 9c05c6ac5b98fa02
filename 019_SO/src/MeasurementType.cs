/*
 * Lists the kinds of jaw, tray, impression and registration measurements as named constants with
 * explicit, non-contiguous integer values.
 */
namespace SO
{
    public enum MeasurementType
    {
        UpperJaw = 5,
        LowerJaw = 6,
        Vestibular = 9,
        TripleTrayUpper = 24,
        TripleTrayLower = 25,
        AllInVestibular = 27,
        AllInUniversal = 28,
        ImpressionUpper = 29,
        ImpressionLower = 30,
        AllInRegistr = 31,
        TripleTrayRegistration = 32,
        BalticDentureUpper = 33,
        BalticDentureLower = 34,
        BalticDentureRegistration = 35
    }
}
