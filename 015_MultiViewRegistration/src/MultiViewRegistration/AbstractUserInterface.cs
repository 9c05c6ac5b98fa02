/*
 * Defines what a user interface must provide to a registration workflow: three button events
 * (restart, next, cancel), status messages, busy, progress and button-enable state, a dispatcher
 * for the UI thread and a provider of view controls. A concrete subclass raises the events through
 * the protected Fire methods, and every subscriber gets the interface itself as the sender. Adding
 * and removing handlers locks on the instance, because Synchronized on an instance method locks
 * `this`. Raising an event reads the handler field only once.
 */
namespace MultiViewRegistration
{
    using System;
    using System.Runtime.InteropServices;
    using System.Runtime.CompilerServices;
    using System.Windows.Threading;

    public abstract class AbstractUserInterface
    {
        /// <summary>
        /// Backing delegates for the three events. They stay null until the first handler is added,
        /// and Delegate.Remove sets them back to null once the last handler is removed.
        /// </summary>
        private NotifyEvent eventRestartClicked;
        private NotifyEvent eventNextClicked;
        private NotifyEvent eventCancelClicked;

        public event NotifyEvent RestartClicked
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.eventRestartClicked = (NotifyEvent)Delegate.Combine(this.eventRestartClicked, value);
                GC.KeepAlive(this);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.eventRestartClicked = (NotifyEvent)Delegate.Remove(this.eventRestartClicked, value);
                GC.KeepAlive(this);
            }
        }
        public event NotifyEvent NextClicked
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.eventNextClicked = (NotifyEvent)Delegate.Combine(this.eventNextClicked, value);
                GC.KeepAlive(this);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.eventNextClicked = (NotifyEvent)Delegate.Remove(this.eventNextClicked, value);
                GC.KeepAlive(this);
            }
        }
        public event NotifyEvent CancelClicked
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.eventCancelClicked = (NotifyEvent)Delegate.Combine(this.eventCancelClicked, value);
                GC.KeepAlive(this);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.eventCancelClicked = (NotifyEvent)Delegate.Remove(this.eventCancelClicked, value);
                GC.KeepAlive(this);
            }
        }

        public AbstractUserInterface()
        {
        }

        public abstract void ShowStatus(MessageType t, string msg);

        protected void FireRestartClicked()
        {
            // The field is copied into a local before the null check. If another thread removes
            // the last handler between the check and the call, the local still holds the old
            // non-null delegate.
            NotifyEvent handler = this.eventRestartClicked;
            if (handler != null)
            {
                handler(this);
            }
        }

        protected void FireNextClicked()
        {
            NotifyEvent handler = this.eventNextClicked;
            if (handler != null)
            {
                handler(this);
            }
        }

        protected void FireCancelClicked()
        {
            NotifyEvent handler = this.eventCancelClicked;
            if (handler != null)
            {
                handler(this);
            }
        }

        /// <summary>
        /// The U1 attributes marshal these bools as one byte for callers outside managed code. They
        /// do not change how C# code sees the values.
        /// </summary>
        public abstract bool CancelBtnEnabled { [return: MarshalAs(UnmanagedType.U1)] get; [param: MarshalAs(UnmanagedType.U1)] set; }
        public abstract bool IsBusy { [return: MarshalAs(UnmanagedType.U1)] get; [param: MarshalAs(UnmanagedType.U1)] set; }
        public abstract bool NextBtnEnabled { [return: MarshalAs(UnmanagedType.U1)] get; [param: MarshalAs(UnmanagedType.U1)] set; }
        public abstract int Progress { get; set; }
        /// <summary>
        /// Write-only. Implementations only receive whether the progress bar is shown and never
        /// report it back.
        /// </summary>
        public abstract bool ShowProgressBar { [param: MarshalAs(UnmanagedType.U1)] set; }
        public abstract Dispatcher UiThreadDispatcher { get; }
        public abstract ViewControlProvider ViewControls { get; }

        /// <summary>
        /// The values are set explicitly, so the order they are written in does not matter. None is
        /// 0 and is therefore the default value of this enum.
        /// </summary>
        public enum MessageType
        {
            Hint = 2,
            NextStep = 3,
            TaskFinished = 4,
            Wait = 1,
            None = 0,
            NotVisible = 5,
            Result = 6
        }

        public delegate void NotifyEvent(AbstractUserInterface sender);
    }
}
