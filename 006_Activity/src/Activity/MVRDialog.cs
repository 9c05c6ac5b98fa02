using System;
using MelbeRix;
using MultiViewRegistration;
using SO;

namespace Activity
{
    /// <summary>
    /// A step of the new scan workflow that asks the user something in the window (no tab of its
    /// own): while active, the window's continue and abort buttons act on it, and its messages and
    /// progress go to the window.
    /// </summary>
    internal sealed class MVRDialog
    {
        private readonly MVRViewUI m_vm;

        public event Action<AbstractUserInterface.MessageType, string> updateStatusMessages;
        public event Action<int, bool, bool> updateProgress;

        public SOAction ContinueAction { get; } = new SOAction();
        public SOAction AbortAction { get; } = new SOAction();

        public MVRDialog(MVRViewUI vm)
        {
            m_vm = vm;
            ContinueAction.disable();
            AbortAction.disable();
            m_vm.DisplayProgressMessage += (type, message) => updateStatusMessages?.Invoke(type, message);
            m_vm.DisplayProgress += (sender, progress) => updateProgress?.Invoke(progress, false, false);
            // The window has no finalize button of its own: continue finalizes.
            m_vm.DisplayFinalizeButtonChanged += visible => { };
            // The step's continue and abort states are the window's buttons too, which the user presses.
            m_vm.ContinueEnabledChanged += enabled => { if (enabled) ContinueAction.enable(); else ContinueAction.disable(); MainWindow.get().EnableContinueButton(enabled); };
            m_vm.AbortEnabledChanged += enabled => { if (enabled) AbortAction.enable(); else AbortAction.disable(); MainWindow.get().EnableAbortButton(enabled); };
        }

        public MVRViewUI getVM()
        {
            return m_vm;
        }

        public void activate()
        {
            m_vm.ConnectWithActions(ContinueAction, null, AbortAction);
            ContinueAction.enable();
            AbortAction.enable();
        }

        public void deactivate()
        {
            ContinueAction.disable();
            AbortAction.disable();
            m_vm.DisconnectFromActions(ContinueAction, null, AbortAction);
        }
    }
}
