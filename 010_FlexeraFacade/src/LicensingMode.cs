namespace FlexeraFacade
{
    /// <summary>
    /// The kinds of licence a check asks the licence server for, in the order given.
    /// </summary>
    public enum LicensingMode
    {
        Standalone,
        NodeLocked
    }
}
