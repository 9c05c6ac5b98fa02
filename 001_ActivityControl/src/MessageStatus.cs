namespace ActivityControl
{
    /// <summary>
    /// The scanner's current status code (e.g. "DSP_STATUS_READY") and how it is shown on the front
    /// LEDs.
    /// </summary>
    public sealed class MessageStatus
    {
        public enum eCategory
        {
            MESSAGE,
            WARNING,
            RUNNING
        }

        public MessageStatus(string status, eCategory category)
        {
            Status = status;
            Category = category;
        }

        public string Status { get; }

        public eCategory Category { get; }
    }
}
