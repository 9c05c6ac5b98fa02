using ActivityControl;
using CalviDex;

namespace Activity
{
    /// <summary>
    /// Manages the MainWindow GUI state.
    /// </summary>
    internal static class MainWindowManager
    {
        /// <summary>
        /// Fields for saving and restoring the GUI state.
        /// </summary>
        static bool m_trashBinEnabled;
        /// <summary>
        /// Only one snapshot is held, so a second push overwrites the first and a restore always
        /// returns to the latest push.
        /// </summary>
        static bool m_buttonShowResultVisible;
        static bool m_continueEnabled;
        static bool m_rescanEnabled;
        static bool m_cuttingDisabled;
        static System.Drawing.Point m_scanPanelLocation;
        static System.Drawing.Size m_scanPanelSize;

        /// <summary>
        /// Pushes the actual GUI state for restoring it at a later point of time.
        /// </summary>
        public static void pushGUIState()
        {
            m_trashBinEnabled = MainWindow.get().ButtonTrashBin.Enabled;
            m_buttonShowResultVisible = MainWindow.get().ButtonShowResult.Visible;
            m_scanPanelLocation = MainWindow.get().ScanPanel.Location;
            m_scanPanelSize = MainWindow.get().ScanPanel.Size;

            // These three are read through accessor methods and a viewer property rather than
            // control properties, and are written back the same way on restore.
            m_continueEnabled = MainWindow.get().IsContinueButtonEnabled();
            m_rescanEnabled = MainWindow.get().RescanModeButtonEnabled();
            m_cuttingDisabled = MainWindow.get().Viewer3D.CuttingButtonsDisabled;
        }

        /// <summary>
        /// Restores the pushed GUI state.
        /// </summary>
        public static void restoreGUIState()
        {
            MainWindow.get().ButtonTrashBin.Enabled = m_trashBinEnabled;
            MainWindow.get().ButtonShowResult.Visible = m_buttonShowResultVisible;
            MainWindow.get().ScanPanel.Location = m_scanPanelLocation;
            MainWindow.get().ScanPanel.Size = m_scanPanelSize;
            MainWindow.get().EnableContinueButton(m_continueEnabled);
            MainWindow.get().EnableRescanModeButton(m_rescanEnabled);
            MainWindow.get().Viewer3D.CuttingButtonsDisabled = m_cuttingDisabled;
            // These last four are not part of the snapshot: project options and service position
            // are always enabled, the tab control always disabled and the cursor always an arrow,
            // whatever they were when pushed.
            MainWindow.get().EnableProjectOptions(true);
            MainWindow.get().EnableMoveToServicePosition(true);
            MainWindow.get().EnableTabControl(false);
            MainWindow.get().SetCursorArrow();
        }
    }
}
