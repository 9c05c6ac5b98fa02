namespace FlexeraFacade
{
    /// <summary>
    /// Outcome of a licensing check for one activation id, as the callers read it.
    /// </summary>
    public enum FeatureStatus
    {
        FEATURES_OK,
        GRANTED,
        DURATION_OFFLINE,
        Enabled,
        EnabledButSoonToExpire,
        Disabled,
        Expired
    }
}
