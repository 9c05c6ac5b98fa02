/*
 * Bundles upper, lower and MultiCase arches into one immutable value.
 */
namespace DentInfoModul
{
    /// <summary>
    /// Record equality compares all three arches, field by field.
    /// </summary>
    public readonly record struct DentalArches(DentalArch Upper, DentalArch Lower, DentalArch MultiCase);
}
