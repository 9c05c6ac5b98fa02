namespace CalviDex
{
    /// <summary>
    /// Interaction modes for the projected touchscreen. They differ in whether buttons are placed
    /// relative to the mounting plate or relative to the scanner front.
    /// </summary>
    public enum TouchscreenState
    {
        /// <summary>
        /// Generic button polling for popup buttons. Only the placement of
        /// popup buttons is dependent on scanner position, with the popups
        /// shown flat on the mounting plate
        /// </summary>
        GenericContinueButtonPolling,
        /// <summary>
        /// Polling for an already known StartScan button. Unlike the
        /// GenericContinueButtonPolling mode, the buttons are placed in
        /// dist-to-scanner-front space, which means that they're placed
        /// linked to the scanner's image and distance camera coordinate
        /// system
        /// </summary>
        StartScanButtonPolling,
        /// <summary>
        /// Polling for a matching button, basically set StartScanButtonPolling
        /// where we're using arbitrary matching buttons instead!
        /// </summary>
        MatchingButtonPolling,
        /// <summary>
        /// Logo state. mounting plate relative. The scanner
        /// moves to its service position in this state and
        /// the service position is assumed to be the projector 
        /// center.
        /// </summary>
        Logo,
        /// <summary>
        /// Busy state, overlaps all others. No touch polling. Loading
        /// screen shown instead!
        /// </summary>
        Busy,
        ButtonAction,
        ButtonActionTriggered,
    }
}
