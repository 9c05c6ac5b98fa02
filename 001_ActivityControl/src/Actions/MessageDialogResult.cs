namespace ActivityControl.Actions
{
    /// <summary>
    /// How a message dialog's action ends it, given to the action as its option bits (1: the
    /// default action, 2: the escape action).
    /// </summary>
    public enum MessageDialogResult
    {
        VERY_FAST_3D_MEASUREMENT = 1,
        CANCEL = 2
    }
}
