using System;
using System.Windows.Threading;
using ActivityGUIElements.FlatGUI;
using MultiViewRegistration;
using SO.Logging;

namespace Multi3DViewerRegistrationAdapter
{
    /// <inheritdoc />
    /// <summary>
    ///     Implementation of the abstract MVR user interface for the 3D viewer integration.
    /// </summary>
    public class Multi3DViewerUIAdapter : AbstractUserInterface
    {
        private readonly SO.Logging.Logger log = SO.Logging.Logger.GetLogger("MVR.Adapter");

        /// <summary>
        ///     Public available ModifyUserHintHandler where the user can changed rendered
        ///     string of the wait status event.
        /// </summary>
        /// <param name="userHint"></param>
        /// <returns></returns>
        public delegate string ModifyUserHintHandler(string userHint);

        /// <summary>
        /// Optional. When it is null, ShowStatus passes the messages through unchanged.
        /// </summary>
        private readonly ModifyUserHintHandler m_modifyUserHintHandler;
        private readonly Multi3DViewerControlProvider m_multiViewControlProvider;
        private readonly IFlatProgressBar m_progressBar;
        private readonly Dispatcher m_uiDispatcher;
        /// <summary>
        /// The button states are guarded by lock(this), and their events fire only on a real
        /// change.
        /// </summary>
        private bool m_stateNextButton, m_stateCancelButton;
        /// <summary>
        /// Unlike the button states, busy and progress are written without a lock and raise their
        /// events on every set.
        /// </summary>
        private bool m_isBusy;
        private int m_currentProgress;

        public Multi3DViewerUIAdapter(Multi3DViewerControlProvider multiViewControlProvider,
            IFlatProgressBar progressBar,
            Dispatcher uiDispatcher,
            bool initialStateNextButton,
            bool initialStateCancelButton,
            ModifyUserHintHandler modifyUserHintHandler)
        {
            log.Trace("UI adapter construction");
            m_multiViewControlProvider = multiViewControlProvider;
            m_progressBar = progressBar;
            m_uiDispatcher = uiDispatcher;
            m_stateNextButton = initialStateNextButton;
            m_stateCancelButton = initialStateCancelButton;
            m_isBusy = false;
            m_modifyUserHintHandler = modifyUserHintHandler;
        }

        #region Public properties

        #region Events

        /// <summary>
        ///     Defines an event with a wait status.
        /// </summary>
        public event EventHandler<string> WaitStatusChanged;

        /// <summary>
        ///     Defines an event with a hint status.
        /// </summary>
        public event EventHandler<string> HintStatusChanged;

        /// <summary>
        ///     Defines an event with the next step status.
        /// </summary>
        public event EventHandler<string> NextStepStatusChanged;

        /// <summary>
        ///     Defines an event with the task finished status.
        /// </summary>
        public event EventHandler<string> TaskFinishedStatusChanged;

        /// <summary>
        ///     Defines an event with a wait message.
        /// </summary>
        public event EventHandler<string> WaitMessageThrown;

        /// <summary>
        ///     Defines an event with a hint message.
        /// </summary>
        public event EventHandler<string> HintMessageThrown;

        /// <summary>
        ///     Defines an event with a next step message.
        /// </summary>
        public event EventHandler<string> NextStepMessageThrown;

        /// <summary>
        ///     Defines an event with a task finished message.
        /// </summary>
        public event EventHandler<string> TaskFinishedMessageThrown;

        /// <summary>
        ///     Defines an event with a state change of the next button.
        /// </summary>
        public event EventHandler<bool> NextBtnStateChanged;

        /// <summary>
        ///     Defines an event with a state change of the cancel button.
        /// </summary>
        public event EventHandler<bool> CancelBtnStateChanged;

        /// <summary>
        ///     Defines an event with a busy change of the wizard.
        /// </summary>
        public event EventHandler<bool> IsBusyChanged;

        /// <summary>
        ///     Defines an event with a progress bar state change.
        /// </summary>
        public event EventHandler<bool> ShowProgressBarChanged;

        /// <summary>
        ///     Defines an event with a progress value change value.
        /// </summary>
        public event EventHandler<int> ProgressChanged;

        /// <summary>
        ///     Defines an event with new MVR resource bundle event.
        /// </summary>
        public event EventHandler<MVREventArgs> StatusChanged;

        #endregion

        #region Virtual Methods

        /// <inheritdoc />
        public override void ShowStatus(MessageType t, string msg)
        {
            // First modify the show message string.
            if (m_modifyUserHintHandler != null)
            {
                // The handler may rewrite the tag, but it must not return null, because StartsWith
                // would then throw.
                msg = m_modifyUserHintHandler(msg);
            }

            // Before a verification result is reported, the wait status is reset with an empty
            // string.
            if (msg.StartsWith("MVR_VERIFY_RESULT"))
            {
                OnStatusChanged(MessageType.Wait, "");
            }
            // The raw tag event fires before the mapped-text events, so subscribers to both see
            // the tag first.
            StatusChanged?.Invoke(this, new MVREventArgs(t, msg));
            //Adjust the message by using the virtual mvr resource (not well prepared for i.e. multi-threading)
            OnStatusChanged(t, Tools.MvrMessageTagMapper.GetMessage(msg));
        }

        #endregion

        #region Public procedures

        /// <inheritdoc />
        public override MultiViewRegistration.ViewControlProvider ViewControls => m_multiViewControlProvider;

        /// <inheritdoc />
        public override Dispatcher UiThreadDispatcher => m_uiDispatcher;

        /// <inheritdoc />
        public override bool NextBtnEnabled
        {
            get
            {
                lock (this)
                {
                    return m_stateNextButton;
                }
            }
            set
            {
                lock (this)
                {
                    // Setting the same value returns without raising anything.
                    if (m_stateNextButton == value)
                        return;
                    m_stateNextButton = value;
                }
                // Raised after the lock is released, so handlers run without holding it.
                OnNextBtnStateChanged(value);
            }
        }

        /// <inheritdoc />
        public override bool CancelBtnEnabled
        {
            get
            {
                lock (this)
                {
                    return m_stateCancelButton;
                }
            }
            set
            {
                lock (this)
                {
                    if (m_stateCancelButton == value)
                        return;
                    m_stateCancelButton = value;
                }
                OnCancelBtnStateChanged(value);
            }
        }

        /// <inheritdoc />
        public override bool IsBusy
        {
            get => m_isBusy;
            // Raised on every set, even when the value is unchanged.
            set
            {
                m_isBusy = value;
                OnIsBusyChanged(value);
            }
        }

        /// <inheritdoc />
        public override bool ShowProgressBar
        {
            // Write-only with no stored state; each set is forwarded as an event.
            set => OnShowProgressBarChanged(value);
        }

        /// <inheritdoc />
        public override int Progress
        {
            get => m_currentProgress;
            // No range check is made, and the value is passed on as given.
            set
            {
                m_currentProgress = value;
                OnProgressChanged(value);
            }
        }

        /// <summary>
        ///     Fires the "NextClicked" event.
        /// </summary>
        /// <param name="sender">Ignored</param>
        /// <param name="args">Ignored</param>
        public void OnNextClicked(object sender, EventArgs args)
        {
            FireNextClicked();
        }

        /// <summary>
        ///     Fires the "CancelClicked" event.
        /// </summary>
        /// <param name="sender">Ignored</param>
        /// <param name="args">Ignored</param>
        public void OnCancelClicked(object sender, EventArgs args)
        {
            FireCancelClicked();
        }

        /// <summary>
        ///     Fires the "RestartClicked" event.
        /// </summary>
        /// <param name="sender">Ignored</param>
        /// <param name="args">Ignored</param>
        public void OnRestartClicked(object sender, EventArgs args)
        {
            FireRestartClicked();
        }

        #endregion

        #region Protected Helpers

        /// <summary>
        ///     Raises the necessary status event depended on the type parameter.
        /// </summary>
        /// <param name="type">Indicated the type of the event to be raised.</param>
        /// <param name="message">Parameter of the event to be raised.</param>
        protected void OnStatusChanged(MessageType type, string message)
        {
            // Message types other than these four raise no event.
            switch (type)
            {
                case MessageType.Wait:
                {
                    WaitStatusChanged?.Invoke(this, message);
                    break;
                }
                case MessageType.Hint:
                {
                    HintStatusChanged?.Invoke(this, message);
                    break;
                }
                case MessageType.NextStep:
                {
                    NextStepStatusChanged?.Invoke(this, message);
                    break;
                }
                case MessageType.TaskFinished:
                {
                    TaskFinishedStatusChanged?.Invoke(this, message);
                    break;
                }
            }
            
        }

        /// <summary>
        ///     Raises the necessary message event depended on the type parameter.
        /// </summary>
        /// <param name="type">Indicated the type of the event to be raised.</param>
        /// <param name="message">Parameter of the event to be raised.</param>
        protected void OnMessageThrown(MessageType type, string message)
        {
            // Uses the same type mapping as OnStatusChanged, but targets the MessageThrown events.
            switch (type)
            {
                case MessageType.Wait:
                {
                    WaitMessageThrown?.Invoke(this, message);
                    break;
                }
                case MessageType.Hint:
                {
                    HintMessageThrown?.Invoke(this, message);
                    break;
                }
                case MessageType.NextStep:
                {
                    NextStepMessageThrown?.Invoke(this, message);
                    break;
                }
                case MessageType.TaskFinished:
                {
                    TaskFinishedMessageThrown?.Invoke(this, message);
                    break;
                }
            }
            
        }

        /// <summary>
        ///     Raises the next button state change event.
        /// </summary>
        /// <param name="state">New state of the button.</param>
        protected void OnNextBtnStateChanged(bool state)
        {
            // Raised on the calling thread. The dispatcher is not used here, so UI subscribers
            // must marshal themselves.
            NextBtnStateChanged?.Invoke(this, state);
        }

        /// <summary>
        ///     Raises the cancel button state change event.
        /// </summary>
        /// <param name="state">New state of the button.</param>
        protected void OnCancelBtnStateChanged(bool state)
        {
            CancelBtnStateChanged?.Invoke(this, state);
        }

        /// <summary>
        ///     Raises the is busy changed event.
        /// </summary>
        /// <param name="value">New value.</param>
        protected void OnIsBusyChanged(bool value)
        {
            IsBusyChanged?.Invoke(this, value);
        }

        /// <summary>
        ///     Raises the show progress bar changed event.
        /// </summary>
        /// <param name="value">New value.</param>
        protected void OnShowProgressBarChanged(bool value)
        {
            ShowProgressBarChanged?.Invoke(this, value);
        }

        /// <summary>
        ///     Raises the progress changed event.
        /// </summary>
        /// <param name="progress">New value.</param>
        protected void OnProgressChanged(int progress)
        {
            ProgressChanged?.Invoke(this, progress);
        }

        #endregion

        #endregion
    }
}
