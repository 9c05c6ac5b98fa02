/*
 * A terminal workflow state for a cancelled task. Its next index is -1, entering and leaving it do
 * nothing, and it reports MVR_CANCELED as a Hint while marking itself ReadyForUserInput.
 */
namespace MultiViewRegistration
{
    public class CancelState : SpecialWorkflowItem
    {
        public CancelState(RegistrationTask owner) : base(-1, owner)
        {
        }

        public override void Enter()
        {
        }

        public override void Leave()
        {
        }

        public override string Information() => 
            "MVR_CANCELED";

        public override AbstractUserInterface.MessageType InformationMsgType() => 
            AbstractUserInterface.MessageType.Hint;

        public override BusyStatusHintEnum BusyStatusHint =>
            BusyStatusHintEnum.ReadyForUserInput;
    }
}
