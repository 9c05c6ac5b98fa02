/*
 * Names the kinds of project provider; SelnoTia has value zero, so it is the default.
 */
namespace TorneLin
{
    public enum DentalProjectProvider
    {
        SelnoTia, WelnoDor,
        CEREC,
        INLAB,
        None,
        ScanFromDentist,
        WelnodorProjectFile,
        Proprietary,
    }
}
