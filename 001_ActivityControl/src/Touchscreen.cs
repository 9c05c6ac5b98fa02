/*
 * Waits for an OK press on the controller card's touchscreen. Before polling starts, the button
 * state is cleared and the OK button is shown. Each poll reads the state; a press resets it,
 * raises the clicked event and returns false.
 */
using System;
using MotorControl;

namespace ActivityControl
{
    public class Touchscreen : ScannerPollingThread
    {
        public Touchscreen(MotorControllerCard card) : base(card)
        {
        }

        protected override void postStopPolling()
        {
        }

        public void showLogo()
        {
            m_Card.SetImageToTouchscreen(0);
        }

        public bool showBusy()
        {
	        return m_Card.SetImageToTouchscreen(1);
        }

        protected override void preStartPolling()
        {
            // Clearing the state first keeps an earlier press from firing at once.
            m_Card.ResetOKButtonState();
            m_Card.SetOKButtonToTouchscreen();
        }

        protected override bool pollAction()
        {
            bool flag = false;
            m_Card.GetOKButtonState(ref flag);
            if (flag)
            {
                m_Card.ResetOKButtonState();
                SignalClickedEvent(this, EventArgs.Empty);
                return false;
            }
            return true;
        }
    }
}
