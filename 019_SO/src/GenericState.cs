using System.Linq;
using SO.Resources;

namespace SO
{
    /// <summary>
    /// The methods ChangeTo(), Initialize() and ReEnter() may NOT be called from within Enter() or Leave()!
    /// </summary>
    /// <typeparam name="StateMachine">The type of your state machine.</typeparam>
    /// <typeparam name="BaseState">The type of your state.</typeparam>
    public class GenericState<StateMachine, BaseState> where BaseState : GenericState<StateMachine, BaseState>
    {
        protected StateMachine m_machine;

        public GenericState(StateMachine machine)
        {
            m_machine = machine;
        }

        public static void Initialize<ConcreteState>(ref BaseState stateRef, ConcreteState newState) where ConcreteState : BaseState
        {
            stateRef = newState;
            stateRef.Enter();
        }

        protected void ChangeTo<ConcreteState>(ref BaseState stateRef, ConcreteState newState) where ConcreteState : BaseState
        {
            Leave();
            Initialize(ref stateRef, newState);
        }

        protected void ReEnter()
        {
            Leave();
            Enter();
        }

        protected virtual void Enter() { }
        protected virtual void Leave() { }
    }
}
