/*
 * Declares what a livestream view offers callers: starting, ending or requesting an abort of
 * capture, activating an LED, querying capture state, and exposing its image control.
 */
using System.Windows.Forms;

namespace ActivityGUIElements.FlatGUI
{
    public interface ILivestreamView
    {
        void startCapture();
        void RequestCaptureAbort();
        void endCapture();
        void activateLED();
        Control ImageBox
        {
            get;
        }
        bool isCapturing();
    }
}
