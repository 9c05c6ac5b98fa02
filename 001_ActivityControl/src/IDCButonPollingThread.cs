/*
 * Watches the camera link for a fixed two-byte sequence, raising the click event and sending a
 * fixed four-byte reply each time it arrives. Before polling it sets a click mask on the card, and
 * after polling it sends a two-byte message.
 */
using SO_CameraWrapper;
using MotorControl;
using MelbeRix.Threads;


namespace ActivityControl
{
    public class IDCButonPollingThread : ScannerPollingThread
    {
        private Camera m_camera;

        public IDCButonPollingThread(MotorControllerCard card, Camera camera)
            : base(card)
        {
            m_camera = camera;
        }

        /// <summary>
        /// Casts the constructor's card to SO_Card, so a card of any other type throws here.
        /// </summary>
        protected override void preStartPolling()
        {
            ((SO_CardControl.SO_Card)m_Card).DSP_ClickMask(0xFF);
        }

        protected override bool pollAction()
        {
            // A null read makes data?[0] null, so the comparison fails and this poll ends; the
            // second byte is read only after the first one matches.
            var data = m_camera.ReceiveBytes(1, 50);
            if (data?[0] == 0xE0)
            {
                data = m_camera.ReceiveBytes(1, 50);
                if (data?[0] == 0x80)
                {
                    // Click!
                    SignalClickedEvent(this, System.EventArgs.Empty);

                    data = new byte[] { 0x4C, 0x4D, 0x43, 0xFF };
                    m_camera.SendBytes(data);
                }
            }

            return true;
        }

        protected override void postStopPolling()
        {
            var data = new byte[] { 0x4C, 0x4D };
            m_camera.SendBytes(data);
        }
    }
}
