/*
 * A workflow step built on RegularWorkflowItem that reports progress in percent through its own
 * event and carries a flag for resetting the progress bar. It overrides HandleCannotSkip with an
 * empty body, so the debug message from WorkflowItem is not written. Enter only runs the base
 * behaviour and Leave does nothing.
 */
namespace MultiViewRegistration
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    public abstract class AutoProceedWorkflowItem : RegularWorkflowItem
    {
        private EventHandler<int> eventProgressChanged;
        private bool m_resetProgressbar;

        public AutoProceedWorkflowItem(int nextIndex, RegistrationTask owner) : base(nextIndex, owner) { }

        /// <summary>
        /// Tells the ProgressChanged listeners the progress in percent.
        /// </summary>
        protected void raise_ProgressChanged(object sender, int progress)
        {
            // The null-conditional call reads the field once. With no listeners the call does
            // nothing, and the percent value is passed through without a range check.
            this.eventProgressChanged?.Invoke(sender, progress);
        }

        public event EventHandler<int> ProgressChanged
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.eventProgressChanged = (EventHandler<int>)Delegate.Combine(this.eventProgressChanged, value);
                GC.KeepAlive(this);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.eventProgressChanged = (EventHandler<int>)Delegate.Remove(this.eventProgressChanged, value);
                GC.KeepAlive(this);
            }
        }

        /// <summary>
        /// Left empty, so this step neither writes the base class's debug line nor does any other
        /// work when it cannot be skipped.
        /// </summary>
        protected override void HandleCannotSkip()
        {
        }

        public override void Enter()
        {
            base.Enter();
        }

        public override void Leave()
        {
        }

        /// <summary>
        /// A plain flag with no side effects. It changes only the stored value, and its default is
        /// false.
        /// </summary>
        public bool ResetProgressbar 
        { 
            [return: MarshalAs(UnmanagedType.U1)]
            get => 
                this.m_resetProgressbar;
            [param: MarshalAs(UnmanagedType.U1)]
            set => 
                this.m_resetProgressbar = value;
        }
    }
}
