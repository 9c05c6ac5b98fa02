/*
 * Enum with two values that selects whether a license test runs online or offline.
 */
namespace FlexeraFacade
{
    public enum LicenseTestMode
    {
        Online,
        Offline
    }
}
