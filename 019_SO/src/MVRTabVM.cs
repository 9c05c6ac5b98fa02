/*
 * Adapts the multi-view registration library's abstract user interface to this application's view.
 * Library calls such as ShowStatus, the button-state setters and Progress become events that the
 * view subscribes to. Application actions for next, restart and cancel are wired to the library's
 * Fire… handlers through ConnectWithActions, and DisconnectFromActions must be called with the
 * same action objects to undo that wiring. The button setters raise their events only on a real
 * change and queue them asynchronously on the UI dispatcher. ShowStatus and Progress raise their
 * events synchronously on whatever thread calls them.
 */
using System;
using System.Windows.Threading;
using SO.Resources;
using MelbeRix;
using MelbeRix.Progress;
using static MultiViewRegistration.AbstractUserInterface;
using static MultiViewRegistration.AbstractUserInterface.MessageType;

namespace SO
{
    public class MVRTabVM : MultiViewRegistration.AbstractUserInterface
    {
        /// <summary>
        /// Shared source of the localized message strings chosen in ShowStatus.
        /// </summary>
        private static readonly ResourceManager s_resources = ResourceManager.Instance;
        /// <summary>
        /// Backing fields let the setters compare against the last value and skip events when
        /// nothing changed.
        /// </summary>
        private int m_progress;
        private bool m_nextBtnEnabled;
        private bool m_cancelBtnEnabled;

        /// <summary>
        /// Invoke ON UI-THREAD
        /// <para>First parameter is the message type</para>
        /// <para>Second parameter is the message</para>
        /// </summary>
        public event Action<MessageType, string> DisplayProgressMessage;

        /// <summary>
        /// Invoke ON UI-THREAD
        /// <para>Parameter is whether finalize button should be enabled</para>
        /// </summary>
        public event Action<bool> DisplayFinalizeButtonChanged;

        /// <summary>
        /// Invoke ON UI-THREAD
        /// <para>First parameter is the sender (this)</para>
        /// <para>Second parameter is the new progress in percent</para>
        /// </summary>
        public event EventHandler<int> DisplayProgress;

        /// <summary>
        /// Invoke ON UI-THREAD
        /// <para>Parameter is whether continue button should be enabled</para>
        /// </summary>
        public event Action<bool> ContinueEnabledChanged;

        /// <summary>
        /// Invoke ON UI-THREAD
        /// <para>Parameter is whether abort button should be enabled</para>
        /// </summary>
        public event Action<bool> AbortEnabledChanged;

        /// <summary>
        /// All states start false or zero, and no events are raised here.
        /// </summary>
        public MVRTabVM(MultiViewRegistration.ViewControlProvider viewControlProvider, Dispatcher uiDispatcher)
        {
            ViewControls = viewControlProvider;
            UiThreadDispatcher = uiDispatcher;

            m_progress = 0;
            IsBusy = false;
            m_nextBtnEnabled = false;
            m_cancelBtnEnabled = false;
        }

        /// <summary>
        /// restartAction may be null and is then skipped; next and cancel are required. Restart is
        /// hooked through AddAction, not through a triggered event.
        /// </summary>
        public void ConnectWithActions(SOAction nextAction, SOAction restartAction, SOAction cancelAction)
        {
            nextAction.triggered += FireNextClicked;
            restartAction?.AddAction(FireRestartClicked);
            cancelAction.triggered += FireCancelClicked;
        }

        /// <summary>
        /// Removes exactly the handlers ConnectWithActions added, so it must receive the same
        /// action instances.
        /// </summary>
        public void DisconnectFromActions(SOAction nextAction, SOAction restartAction, SOAction cancelAction)
        {
            nextAction.triggered -= FireNextClicked;
            restartAction?.RemoveAction(FireRestartClicked);
            cancelAction.triggered -= FireCancelClicked;
        }

        public event Action UserInteractionStarted;
        public event Action UserInteractionFinished;
        public event Action UserInteractionAborted;

        public void StopInteraction() => UserInteractionFinished?.Invoke();

        public void StartInteraction() => UserInteractionStarted?.Invoke();

        public void AbortInteraction() => UserInteractionAborted?.Invoke();

        /// <summary>
        /// Lets the view start the library's cancel path without going through an action.
        /// </summary>
        public void OnCancelClicked() => FireCancelClicked();

        /// <summary>
        /// msg is a message tag that MvrMessageTagMapper turns into text. DisplayProgressMessage
        /// and DisplayFinalizeButtonChanged are invoked without a null check, so both need a
        /// subscriber before the library calls this.
        /// </summary>
        public override void ShowStatus(MessageType t, string msg)
        {
            var message = Tools.MvrMessageTagMapper.GetMessage(msg);

            if (msg == "MVR_VERIFY_RESULT")
            {
                // For the verify tag, the mapped text is replaced by one of two variants chosen by
                // the viewer mouse rotation setting, and the message type is forced to Info.
                message = ApplicationSettings.Properties.Settings.Default.EnableViewerIgdMouseRotationMode
                    ? s_resources.MVR_VERIFY_RESULT_ALLIN
                    : s_resources.MVR_VERIFY_RESULT_ALLIN_DBLCLICK;

                t = Info;
                // The continue-or-finalize warning is posted before the main message, so the view
                // receives the warning first.
                DisplayProgressMessage.Invoke(Warning, s_resources.ALLIN_MVR_CONTINUE_OR_FINALIZE_PROJECT);

                // Only in the IsAG configuration does the verify step enable the finalize button.
                if (ApplicationSettings.Oem.OemSettings.IsAG)
                    DisplayFinalizeButtonChanged.Invoke(true);
            }
            else
            {
                // Any other tag first clears the previous message and disables finalize, so a
                // verify warning does not stay visible.
                DisplayProgressMessage.Invoke(Clear, "");

                DisplayFinalizeButtonChanged.Invoke(false);

                // Outside IsAG, continue is disabled for every non-warning message; a warning
                // leaves the continue state as it was.
                if (!ApplicationSettings.Oem.OemSettings.IsAG && t != Warning)
                    ContinueEnabledChanged?.Invoke(false);
            }

            // The actual message is always posted last, after any Clear or warning posted above.
            DisplayProgressMessage.Invoke(t, message);
        }

        public override bool NextBtnEnabled
        {
            get => m_nextBtnEnabled;
            set
            {
                // The early return avoids queuing a dispatcher call when the state is unchanged.
                if (m_nextBtnEnabled == value)
                    return;
                m_nextBtnEnabled = value;
                // BeginInvoke only queues the event on the UI thread, so the getter already
                // returns the new value before subscribers run.
                UiThreadDispatcher.BeginInvoke(ContinueEnabledChanged, value);
            }
        }

        public override bool CancelBtnEnabled
        {
            get => m_cancelBtnEnabled;
            set
            {
                if (m_cancelBtnEnabled == value)
                    return;
                m_cancelBtnEnabled = value;
                UiThreadDispatcher.BeginInvoke(AbortEnabledChanged, value);
            }
        }

        public override MultiViewRegistration.ViewControlProvider ViewControls { get; }

        public override bool IsBusy { get; set; }

        /// <summary>
        /// Setting this has no effect; the value is ignored.
        /// </summary>
        public override bool ShowProgressBar
        {
            set
            {
            }
        }

        /// <summary>
        /// Unlike the button setters, every set raises DisplayProgress, even when the value is
        /// unchanged, and it is invoked without a null check.
        /// </summary>
        public override int Progress
        {
            get => m_progress;
            set
            {
                m_progress = value;
                DisplayProgress.Invoke(this, value);
            }
        }

        public override Dispatcher UiThreadDispatcher { get; }
    }
}
