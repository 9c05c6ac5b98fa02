/*
 * A terminal error state. Its next index is -1, and it can carry a replaceable Description object
 * that supplies the message text. When no description is set, Information falls back to MVR_ERROR.
 * The message type is always Hint and the busy hint is ReadyForUserInput.
 */
namespace MultiViewRegistration
{
    using System;

    public class ErrorState : SpecialWorkflowItem
    {
        /// <summary>
        /// Starts out null. It is set through CurrentDescription, and setting it to null brings
        /// back the fallback text.
        /// </summary>
        private Description m_errorDesc;

        public ErrorState(RegistrationTask owner) : base(-1, owner)
        {
            this.m_errorDesc = null;
        }

        public Description CurrentDescription
        {
            get => 
                this.m_errorDesc;
            set => 
                this.m_errorDesc = value;
        }

        public override void Enter()
        {
        }

        public override void Leave()
        {
        }

        /// <summary>
        /// Hands the text request on to the current description if one is set. The description's
        /// return value is passed through unchanged, so a null from it stays null.
        /// </summary>
        public override string Information()
        {
            if (this.m_errorDesc != null)
            {
                var information = this.m_errorDesc.Information();
                GC.KeepAlive(this);
                return information;
            }
            else
            {
                GC.KeepAlive(this);
                return "MVR_ERROR";
            }
        }

        public override AbstractUserInterface.MessageType InformationMsgType() => 
            AbstractUserInterface.MessageType.Hint;

        public override BusyStatusHintEnum BusyStatusHint =>
            BusyStatusHintEnum.ReadyForUserInput;

        /// <summary>
        /// Nested extension point. A subclass decides which text the error state shows.
        /// </summary>
        public abstract class Description
        {
            public Description()
            {
            }

            public abstract string Information();
        }

        public class StringDescription : Description
        {
            private string m_msg;

            public override string Information() => 
                this.m_msg;
        }
    }
}
