/*
 * Two data-loading modes, standard and check-scan-data, valued zero and one.
 */
namespace ActivityControl
{
    public enum eLoadDataMode
    {
        STANDARD = 0,
        CHECKSCANDATA = 1,
    }
}
