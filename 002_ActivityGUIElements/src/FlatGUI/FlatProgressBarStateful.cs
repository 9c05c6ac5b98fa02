/*
 * Adds a Working, Success or Failure state to the progress bar. Setting the state applies that
 * state's back and text colours and calls Reset for Success and Failure.
 */
using System.Drawing;

namespace ActivityGUIElements.FlatGUI
{
    public class FlatProgressBarStateful : FlatProgressBar
    {
        public enum States
        {
            Working,
            Success,
            Failure
        }

        private States m_state;
        public States State
        {
            get => m_state;
            // There is no equality check, so setting the same state again reapplies its colours
            // and calls Reset again. The colour properties are read only here, so a later change
            // to them shows only after State is assigned again.
            set
            {
                m_state = value;

                switch (value)
                {
                    case States.Working:
                    {
                        // Working uses a transparent back colour, so the bar's own drawing shows
                        // through.
                        BackColor = Color.Transparent;
                        TextColor = TextColorWorking;
                        break;
                    }
                    case States.Success:
                    {
                        Reset();
                        BackColor = FillColorSuccess;
                        TextColor = TextColorSuccess;
                        break;
                    }
                    case States.Failure:
                    {
                        Reset();
                        BackColor = FillColorFailure;
                        TextColor = TextColorFailure;
                        break;
                    }
                }
            }
        }


        public Color TextColorWorking { get; set; }
        public Color FillColorSuccess { get; set; }
        public Color TextColorSuccess { get; set; }
        public Color FillColorFailure { get; set; }
        public Color TextColorFailure { get; set; }
    }
}
