/*
 * The base of every workflow step. Each step stores the index of the step that follows it, the
 * index used on cancel (RegistrationTask.CancelStateIndex unless changed), and the owning task.
 * The owner gives access to the user interface. Subclasses supply Enter, Leave and the status text
 * with its message type. The defaults describe a step that cannot be skipped, has no preferred
 * draw mode (-1) and has an unknown busy state.
 */
namespace MultiViewRegistration
{
    using System;
    using System.Diagnostics;
    using System.Runtime.InteropServices;

    public abstract class WorkflowItem
    {
        private int m_nextIndex;
        private int m_cancelIndex;
        private RegistrationTask m_owner;

        public WorkflowItem(int nextIndex, RegistrationTask owner)
        {
            this.m_nextIndex = nextIndex;
            this.m_cancelIndex = RegistrationTask.CancelStateIndex;
            this.m_owner = owner;
        }

        public abstract void Enter();
        public abstract void Leave();
        public abstract string Information();
        public abstract AbstractUserInterface.MessageType InformationMsgType();
        /// <summary>
        /// The default only writes a debug message. Subclasses that support AutoFinalize override
        /// it; AutoProceedWorkflowItem replaces it with an empty body.
        /// </summary>
        protected virtual void HandleCannotSkip()
        {
            Debug.WriteLine("AutoFinalize won't work: HandleCannotSkip() not implemented.");
            GC.KeepAlive(this);
        }

        public RegistrationTask Owner =>
            this.m_owner;

        /// <summary>
        /// Returns -1 by default, and the setter ignores its value, so only overrides can store a
        /// draw mode.
        /// </summary>
        public virtual short PreferredDrawMode
        {
            get => -1;
            set { }
        }

        /// <summary>
        /// False unless a subclass overrides it.
        /// </summary>
        public virtual bool UserCanSkipMe
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get =>
                false;
        }

        public int NextIndex
        {
            get => 
                this.m_nextIndex;
            set => 
                this.m_nextIndex = value;
        }

        public int CancelIndex
        {
            get => 
                this.m_cancelIndex;
            set => 
                this.m_cancelIndex = value;
        }

        public virtual BusyStatusHintEnum BusyStatusHint =>
            BusyStatusHintEnum.Unknown;

        protected AbstractUserInterface UserInterface 
        {
            get
            {
                // Read from the owner on every access. A null owner throws NullReferenceException
                // here.
                var retVal = this.m_owner.UserInterface;
                GC.KeepAlive(this);
                return retVal;
            }
        }

        public enum BusyStatusHintEnum
        {
            Unknown = 0,
            IsBusy = 1,
            ReadyForUserInput = 2
        }
    }
}
