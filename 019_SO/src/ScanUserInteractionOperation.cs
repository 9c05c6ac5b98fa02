/*
 * Adds a user-interaction step after a Scan, which it depends on. It shares the Scan's Result
 * list, so rescan clouds added later show up here too. The view's rescan requests and finished
 * rescans are sent to the Scan. Scanner busy and finished events are passed on to the view. The
 * step finishes when the user finishes or when an abort is requested.
 */
using System.Collections.Generic;
using ActivityControl;
using SO_Data3D;

namespace SO
{
    public class ScanUserInteractionOperation : UserInteractionBase<List<PointcloudMaybeMeshed>>
    {
        private readonly Scan m_scan;
        private readonly System.Action<bool> m_scanFinishedHandler;

        public ScanUserInteractionOperation(string shortName, ViewUI viewUi, Scan scan) : base(scan.Name + "_ScanUIO", shortName, viewUi)
        {
            m_scan = scan;

            AddDependency(m_scan);

            // These scanner subscriptions last for the whole life of the object, not just while
            // connected, and Dispose removes them.
            ScannerControl.ScannerBecameBusy += viewUi.FireScannerBecameBusy;
            // Kept in a field so Dispose removes the same delegate it added.
            m_scanFinishedHandler = _ => viewUi.FireScannerBecameAvailable();
            ScannerControl.ScanFinished += m_scanFinishedHandler;

            abortRequested += OnAbortRequested;
        }

        public override void OnUserInteractionFinished()
        {
            base.OnUserInteractionFinished();
            FinishedWork();
        }

        public override void ReenterAfterStarted()
        {
            base.ReenterAfterStarted();
            // After the base class has restored progress and the finish subscription, the view
            // goes back to the Scanned state.
            Ui.GeometryState = ViewUI.State.Scanned;
        }

        protected override void Dispose(bool disposing)
        {
            // Result points to the Scan's list, so it is cleared before base disposal runs.
            Result = null;
            ScannerControl.ScannerBecameBusy -= Ui.FireScannerBecameBusy;
            ScannerControl.ScanFinished -= m_scanFinishedHandler;
            base.Dispose(disposing);
        }
        
        protected override void TriggerWork()
        {
            base.TriggerWork();

            // The same list object is used, so clouds added by ConsumeRescan later appear in this
            // result without copying.
            Result = m_scan.Result;
            Ui.FireUserInteractionStarted();
        }

        protected override void RevertWork()
        {
            base.RevertWork();

            Result = null; 
            Ui.FireUserInteractionAborted();
            Ui.GeometryState = ViewUI.State.Unprocessed;
        }

        protected override void ConnectToView()
        {
            Ui.RescanDone += OnRescanDone;
            // These are attached only between ConnectToView and DisconnectFromView, so rescans are
            // handled only while this step is active.
            Ui.PerformRescanRequestedByUser += StartRescan;
        }

        protected override void DisconnectFromView()
        {
            Ui.RescanDone -= OnRescanDone;
            Ui.PerformRescanRequestedByUser -= StartRescan;
        }

        void OnAbortRequested()
        {
            m_logger.Info("SO.ScanUserInteractionOperation.OnAbortRequested: aborting SUIO node...");

            FinishedWork();
        }

        private void OnRescanDone(string filename, int rescanGroup)
        {
            m_scan.ConsumeRescan(filename, rescanGroup);
        }

        private void StartRescan(bool doReference, float[] spinAngleOffsets)
        {
            m_scan.StartRescan(doReference, spinAngleOffsets);
        }



    }
}
