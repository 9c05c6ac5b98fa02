/*
 * Adapts the workflow user interface to a view. Triggered actions are forwarded to the base
 * class's click handlers, and status text is turned into message and finalize-button events.
 * Button enablement and progress are reported through events. Enablement events are posted to the
 * UI dispatcher, while message and progress events run on the caller's thread.
 */
using SO.Resources;
using MultiViewRegistration;
using MelbeRix;
using System;
using System.Windows.Threading;
using Tools;

namespace SO
{
    public class MVRViewUI : AbstractUserInterface
    {
        private static readonly ResourceManager s_resources = ResourceManager.Instance;

        /// <summary>
        /// The backing fields are set directly, so construction raises no events and both buttons
        /// start disabled.
        /// </summary>
        public MVRViewUI(ViewControlProvider viewControlProvider, Dispatcher uiDispatcher, Camera initialCamera)
        {
            ViewControls = viewControlProvider;
            UiThreadDispatcher = uiDispatcher;
            InitialCamera = initialCamera;
            m_progress = 0;
            IsBusy = false;
            m_nextBtnEnabled = false;
            m_cancelBtnEnabled = false;
        }

        public event Action<MessageType, string> DisplayProgressMessage;
        public event Action<bool> DisplayFinalizeButtonChanged;
        public event EventHandler<int> DisplayProgress;

        public event Action UserInteractionStarted;
        public event Action UserInteractionFinished;
        public event Action UserInteractionAborted;

        public event Action<bool> ContinueEnabledChanged;
        public event Action<bool> AbortEnabledChanged;

        /// <summary>
        /// The restart action is optional and skipped when null. Unhooking needs
        /// DisconnectFromActions with the same three actions.
        /// </summary>
        public void ConnectWithActions(SOAction nextAction, SOAction restartAction, SOAction cancelAction)
        {
            nextAction.triggered          += FireNextClicked;
            if (restartAction != null)
            {
                restartAction.triggered   += FireRestartClicked;
            }
            cancelAction.triggered        += FireCancelClicked;
        }

        public void DisconnectFromActions(SOAction nextAction, SOAction restartAction, SOAction cancelAction)
        {
            nextAction.triggered          -= FireNextClicked;
            if (restartAction != null)
            {
                restartAction.triggered   -= FireRestartClicked;
            }
            cancelAction.triggered        -= FireCancelClicked;
        }

        public void StopInteraction()
        {
            UserInteractionFinished?.Invoke();
        }

        public void StartInteraction()
        {
            UserInteractionStarted?.Invoke();
        }

        public void AbortInteraction()
        {
            UserInteractionAborted?.Invoke();
        }

        public override void ShowStatus(MessageType t, string message)
        {
            // The special key is replaced by a resource text chosen by the mouse-rotation setting
            // and shown as a Result. Before that, a hidden continue-or-finalize message is sent,
            // and the finalize button is enabled only for the reseller setting. Any other message
            // first clears the display and hides the finalize button.
            string body = message;
            if (message == "MVR_VERIFY_RESULT")
            {
                body = Settings.IsToEnableViewerIGD_MouseRotationMode ? s_resources.MVR_VERIFY_RESULT_ALLIN : s_resources.MVR_VERIFY_RESULT_ALLIN_DBLCLICK;
                t = MessageType.Result;
                DisplayProgressMessage(MessageType.NotVisible, s_resources.ALLIN_MVR_CONTINUE_OR_FINALIZE_PROJECT);
                if (Settings.isResellerAG)
                {
                    DisplayFinalizeButtonChanged(true);
                }
            }
            else
            {
                DisplayProgressMessage(MessageType.None, "");
                DisplayFinalizeButtonChanged(false);
            }
            DisplayProgressMessage(t, body);
        }

        private int m_progress;

        private bool m_nextBtnEnabled;
        public override bool NextBtnEnabled
        {
            get { return m_nextBtnEnabled; }
            set
            {
                // Returning early on an unchanged value means subscribers see only real changes.
                // BeginInvoke queues the event on the UI thread without waiting, using the
                // subscribers present at the time of the set.
                if (m_nextBtnEnabled == value) { return; }
                m_nextBtnEnabled = value;
                UiThreadDispatcher.BeginInvoke(DispatcherPriority.Normal, new Action<bool>(ContinueEnabledChanged), value);
            }
        }

        private bool m_cancelBtnEnabled;
        public override bool CancelBtnEnabled
        {
            get { return m_cancelBtnEnabled; }
            set {
                if (m_cancelBtnEnabled == value) { return; }
                m_cancelBtnEnabled = value;
                UiThreadDispatcher.BeginInvoke(DispatcherPriority.Normal, new Action<bool>(AbortEnabledChanged), value);
            }
        }

        override public ViewControlProvider ViewControls { get; }

        public override bool IsBusy { get; set; }

        /// <summary>
        /// Assigned values are discarded, so the progress bar cannot be toggled here.
        /// </summary>
        public override bool ShowProgressBar { set { } } // Ignored

        public override int Progress
        {
            get { return m_progress; }
            // The progress event is raised synchronously on the setting thread, with this object
            // as sender.
            set { m_progress = value; DisplayProgress(this, value); }
        }
        
        public override Dispatcher UiThreadDispatcher { get; }

        public Camera InitialCamera { get; }

        /// <summary>
        /// Lets code without a cancel action trigger the same cancel path as the action.
        /// </summary>
        public void OnCancelClicked()
        {
            FireCancelClicked();
        }
    }
}
