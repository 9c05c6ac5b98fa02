/*
 * Drives which main window controls are active for a tab by switching between tab states. Each
 * concrete state's EnterState turns on the controls its mode needs. The shared ExitState turns
 * most of them off again and turns project options and move-to-service-position back on.
 * StateMachine keeps the current state: ChangeTo runs ExitState on the old state before EnterState
 * on the new one, while ChangeToSilently swaps the state without running either. Initialize must
 * run first, since every other StateMachine method reads the current state.
 */
namespace Activity.ViewModels.Nsw
{
    abstract class TabState : State
    {
        protected Tab Tab { get; }
        protected MainWindow MainWindow { get; }

        protected static readonly SO.Logging.Logger s_logger = SO.Logging.Logger.GetLogger("Logic");


        protected TabState(Tab tab) {
            Tab = tab;
            MainWindow = MainWindow.get();
        }

        /// <summary>
        /// Sealed, so every tab state leaves the window in the same baseline, whatever its
        /// EnterState turned on.
        /// </summary>
        public sealed override void ExitState()
        {
            s_logger.Trace("TabState.Exit()");

            MainWindow.Viewer3D.disableAll();
            MainWindow.Viewer3D.disableClipPlane();
            MainWindow.EnableMatchingButton( false);
            MainWindow.EnableAbortButton(false);
            MainWindow.EnableRescanModeButton(false);
            MainWindow.EnableFinalizeButton(false);
            MainWindow.EnableTrashBin(false);
            MainWindow.EnableContinueButton(false);
            MainWindow.EnableFillHolesButton(false);
            MainWindow.Viewer3D.SetRescanModeAndToggleButtonIfNecessary(false);
            MainWindow.EnableRescanButtons(false);
            MainWindow.Viewer3D.enableCuttingMenu(false);
            MainWindow.EnableProjectOptions(true);
            MainWindow.EnableMoveToServicePosition(true);
            MainWindow.SetCursorArrow();
            MainWindow.EnableTabControl(false);
        }

        /// <summary>
        /// With getApproveFinalizesProject false, the tab offers the plain continue button and the
        /// scanner UI's generic continue. Otherwise the scanner UI is set to CAPTURE_NOT_ACTIVE and
        /// the finalize button is enabled.
        /// </summary>
        protected void EnableContinueOrFinalizeButton()
        {
            if (!Tab.getApproveFinalizesProject())
            {
                MainWindow.EnableContinueButton(true);
                MainWindow.EnableScannerUiGenericContinueButton();
            }
            else
            {
                MainWindow.ScannerUserInterface.EnterState(CalviDex.ScannerUserInterface.State.CAPTURE_NOT_ACTIVE, null);
                MainWindow.EnableFinalizeButton(true);
            }
        }
    }

    sealed class TabStateDisabled : TabState
    {
        public TabStateDisabled(Tab tab) : base(tab)
        {
        }

        /// <summary>
        /// Keeps the 3D view on but locks project options and service positioning and shows a wait
        /// cursor; unlike Busy, the tab control stays off after the previous ExitState.
        /// </summary>
        public override void EnterState()
        {
            s_logger.Trace("TabStateDisabled.Enter()");

            MainWindow.ScannerUserInterface.EnterState(CalviDex.ScannerUserInterface.State.CAPTURE_NOT_ACTIVE, null);
            MainWindow.EnableProjectOptions(false);
            MainWindow.EnableMoveToServicePosition(false);
            MainWindow.Viewer3D.enable3DView(true);
            MainWindow.SetCursorWait();
        }

        /// <summary>
        /// Compares only the runtime type, so two instances of this class count as equal even when
        /// they wrap different tabs; ChangeToIfNewState then performs no switch.
        /// </summary>
        public override bool IsNotEqual(State other)
        {
            return !(other is TabStateDisabled);
        }
    }

    sealed class TabStateBusy : TabState
    {
        public TabStateBusy(Tab tab) : base(tab)
        {
        }

        public override void EnterState()
        {
            s_logger.Trace("TabStateBusy.Enter()");

            // Busy puts the scanner UI in CAPTURE_ACTIVE and offers abort, but keeps the tab
            // control enabled so tabs can still be switched while waiting.
            MainWindow.ScannerUserInterface.EnterState(CalviDex.ScannerUserInterface.State.CAPTURE_ACTIVE, null);

            MainWindow.Viewer3D.enable3DView(true);
            MainWindow.EnableAbortButton(true);
            MainWindow.EnableProjectOptions(false);
            MainWindow.EnableMoveToServicePosition(false);
            MainWindow.SetCursorWait();

            MainWindow.EnableTabControl(true);
        }

        public override bool IsNotEqual(State other)
        {
            return !(other is TabStateBusy);
        }
    }

    sealed class TabStatePcmInteraction : TabState
    {
        public TabStatePcmInteraction(Tab tab) : base(tab)
        {
        }

        public override void EnterState()
        {
            s_logger.Trace("TabStatePcmInteraction.Enter()");

            MainWindow.Viewer3D.CuttingButtonsDisabled = !Tab.getVM().CuttingAllowed;
            MainWindow.Viewer3D.enableAll();
            // The rescan mode button needs both the view model flag and the tab's own availability
            // check.
            MainWindow.EnableRescanModeButton(Tab.getVM().RescanEnabled && Tab.isRescanAvailable());
            // There is no else branch because ExitState already disabled the clip plane.
            if (Tab.getVM().UseClipPlane)
            {
                MainWindow.Viewer3D.enableClipPlane(true);
            }
            MainWindow.EnableMatchingButton(Tab.getVM().MatchingEnabled);
            MainWindow.EnableDeleteMeshButton(false);
            MainWindow.EnableTrashBin(Tab.getVM().StartOverAllowed);

            EnableContinueOrFinalizeButton();
            MainWindow.EnableTabControl(true);
        }

        public override bool IsNotEqual(State other)
        {
            return !(other is TabStatePcmInteraction);
        }
    }

    sealed class TabStateMeshInteraction : TabState
    {
        public TabStateMeshInteraction(Tab tab) : base(tab)
        {
        }

        public override void EnterState()
        {
            s_logger.Trace("TabStateMeshInteraction.Enter()");

            // Differs from point cloud interaction: fill holes is offered, while the clip plane
            // and matching button are left off.
            MainWindow.Viewer3D.CuttingButtonsDisabled = !Tab.getVM().CuttingAllowed;
            MainWindow.Viewer3D.enableAll();
            MainWindow.EnableRescanModeButton(Tab.getVM().RescanEnabled && Tab.isRescanAvailable());
            MainWindow.EnableDeleteMeshButton(false);
            MainWindow.EnableFillHolesButton(true);
            MainWindow.EnableTrashBin(Tab.getVM().StartOverAllowed);
            EnableContinueOrFinalizeButton();
            MainWindow.EnableTabControl(true);
        }

        public override bool IsNotEqual(State other)
        {
            return !(other is TabStateMeshInteraction);
        }
    }
    
    /// <summary>
    /// EnterState and ExitState set up and tear down the window; IsNotEqual decides whether
    /// ChangeToIfNewState switches.
    /// </summary>
    public abstract class State
    {
        public abstract void EnterState();
        public abstract void ExitState();
        public abstract bool IsNotEqual(State other);
    }

    class StateMachine
    {
        /// <summary>
        /// Null until Initialize runs.
        /// </summary>
        private State m_state;

        protected State State =>  m_state;

        /// <summary>
        /// Only enters the first state; there is no previous state to exit.
        /// </summary>
        protected void Initialize(State initialState)
        {
            m_state = initialState;
            m_state.EnterState();
        }

        /// <summary>
        /// Runs ExitState and then EnterState on the same instance, which reapplies its controls,
        /// for example after the tab's view model flags change.
        /// </summary>
        public void ReenterCurrentState()
        {
            ChangeTo(m_state);
        }

        public void ChangeTo(State newState)
        {
            m_state.ExitState();
            m_state = newState;
            m_state.EnterState();
        }

        /// <summary>
        /// Runs neither ExitState nor EnterState, so the window keeps the controls of the previous
        /// state until the next non-silent change.
        /// </summary>
        public void ChangeToSilently(State newState)
        {
            m_state = newState;
        }

        /// <summary>
        /// Returns true when the state was replaced, either silently or with exit and enter.
        /// </summary>
        public bool ChangeToIfNewState(State newState, bool silently)
        {
            if (m_state.IsNotEqual(newState))
            {
                if (silently) ChangeToSilently(newState);
                else ChangeTo(newState);
                return true;
            }
            return false;
        }
    }
}
