/*
 * Two abstract workflow-item bases: regular items, when the owner's description enables
 * auto-finalize, try to advance straight away on entry, while special items do nothing on entry or
 * exit.
 */
using MelbeRix;

namespace MultiViewRegistration
{
    public abstract class RegularWorkflowItem : WorkflowItem
    {
        public RegularWorkflowItem(int nextIndex, RegistrationTask owner) : base(nextIndex, owner) { }


        public override void Enter()
        {
            if (Owner.Description.AutoFinalize)
            {
                // A skippable item requests the next item with reason NextClickedByUser; otherwise
                // HandleCannotSkip decides what happens.
                if (this.UserCanSkipMe)
                    Owner.AsyncGotoNextWorkflowItem(RegistrationTask.Reason.NextClickedByUser);
                else
                    this.HandleCannotSkip();
            }
        }

        public override void Leave() { }
    }


    public abstract class SpecialWorkflowItem : WorkflowItem
    {
        public SpecialWorkflowItem(int nextIndex, RegistrationTask owner) : base(nextIndex, owner) { }
        

        public override void Enter() { }

        public override void Leave() { }
    }
}
