/*
 * Connects the livestream view's scanner control model to the Scanner singleton. The capture loop
 * is passed straight through with its cancellation token, and the LED command picks SOCL_LED2D
 * when OemSettings.IsGC is set and SOCL_LEDWTH otherwise.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Threading;

using ActivityControl;

using SO.ApplicationSettings.Oem;

using SO_CardControl;

using Tools;

#nullable enable
namespace FlatGUIFramework
{
    sealed class  LiveStreamViewScannerModel : ActivityGUIElements.FlatGUI.LivestreamView.ScannerControlModel
    {
        public override IAsyncEnumerable<Image> CaptureLoop(CancellationToken cancel) =>
            Scanner.Instance.CaptureLoop(cancel);
        /// <summary>
        /// Each read of this property builds a new RelayCommand.
        /// </summary>
        public override System.Windows.Input.ICommand ActivateLED =>
            new SO.ViewModelUtils.Utils.RelayCommand(() =>
            {
                if (OemSettings.IsGC)
                {
                    Scanner.Instance.UseLED(SO_Card.ESOC_LICHT.SOCL_LED2D);
                }
                else
                {
                    Scanner.Instance.UseLED(SO_Card.ESOC_LICHT.SOCL_LEDWTH);
                }
            });
    };
}
