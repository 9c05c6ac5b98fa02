namespace ActivityControl
{
    /// <summary>
    /// One progress report of the scanner: what is in progress and how far (0..100).
    /// </summary>
    public sealed class ProgressUpdate
    {
        public ProgressUpdate(ProgressType type, int value, bool refreshSuggested = false)
        {
            Type = type;
            Value = value;
            RefreshSuggested = refreshSuggested;
        }

        public ProgressType Type { get; }

        public int Value { get; }

        public bool RefreshSuggested { get; }
    }
}
