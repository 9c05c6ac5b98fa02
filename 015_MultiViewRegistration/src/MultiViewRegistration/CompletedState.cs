/*
 * A terminal workflow state for a finished task. Its next index is -1, entering and leaving it do
 * nothing, and it reports MVR_COMPLETED as a TaskFinished message and ReadyForUserInput.
 */
namespace MultiViewRegistration
{
    public class CompletedState : SpecialWorkflowItem
    {
        public CompletedState(RegistrationTask owner) : base(-1, owner)
        {
        }

        public override void Enter()
        {
        }

        public override void Leave()
        {
        }

        public override string Information() => 
            "MVR_COMPLETED";

        public override AbstractUserInterface.MessageType InformationMsgType() => 
            AbstractUserInterface.MessageType.TaskFinished;

        public override BusyStatusHintEnum BusyStatusHint =>
            BusyStatusHintEnum.ReadyForUserInput;
    }
}
