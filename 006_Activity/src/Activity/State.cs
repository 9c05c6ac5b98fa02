/*
 * Runs a small state machine in which each MachineState subclass supplies enter, exit and a
 * comparison, and StateMachine holds the current state. A derived machine must call initialize
 * first, since every other method uses the current state and it starts unset. Changes then run
 * exit on the old state before enter on the new one.
 */
using ActivityGUIElements;
using AxSO_3DVCONTROLLib;
using ActivityControlNative;
using DentControlModul;
using DentInfoModul;
using FlatGUIFramework;
using System.Diagnostics;
#pragma warning disable IDE0060 // remove unused parameters (needed to be polymorphically compatible)



namespace Activity
{ 
    //
    // -----------------
    // Base class State 
    // -----------------
    //
    abstract public class MachineState
    {
        public StateMachine m_stateMachine;

        abstract public void enter();
        abstract public void exit();
        abstract public bool isNotEqual(MachineState other);

	    public MachineState(StateMachine stateMachine) 
		{
            m_stateMachine = stateMachine;
		}
    }


    //
    // ------------------------
    // Class 'StateMachine'
    // ------------------------
    //
    public class StateMachine
    {
        private MachineState m_state;

        protected void initialize(MachineState initialState)
        {
            m_state = initialState;
            m_state.enter();
        }

        public void reenterCurrentState()
        {
            // Passes the current state to changeTo, so the same object runs exit and then enter
            // again.
            changeTo(m_state);
        }

        public void changeTo(MachineState newState )
        {
            m_state.exit();
            m_state = newState;
            m_state.enter();
        }

        public void changeToSilently(MachineState newState)
        {
            // Neither exit nor enter runs here, so any setup or teardown in those hooks is
            // skipped.
            m_state = newState;
        }

        public bool changeToIfNewState(MachineState newState, bool silently)
        {
            // The current state's own isNotEqual decides whether to switch; true is returned only
            // when the state was replaced.
            if(m_state.isNotEqual(newState))
            {
                if(silently)
                {
                    changeToSilently(newState);
                }
                else {
                    changeTo(newState);
                }
                return true;
            }
            return false;
        }

        public MachineState getState()
        {
            return m_state;
        }
    }
}
