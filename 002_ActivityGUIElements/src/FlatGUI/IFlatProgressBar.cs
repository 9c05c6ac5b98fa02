namespace ActivityGUIElements.FlatGUI
{
    /// <summary>
    /// A progress bar that the long operations (registration, correction scan, mesh combination)
    /// report their overall progress to.
    /// </summary>
    public interface IFlatProgressBar
    {
        /// <summary>
        /// Shows the given progress in percent.
        /// </summary>
        void UpdateProgress(int valueInPercent);
    }
}
