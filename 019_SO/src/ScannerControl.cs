/*
 * Links the scan workflow to the scanner singleton. StartScan connects and raises
 * ScannerBecameBusy, then starts a pure 3D scan. For every finished measurement, it pushes a
 * Measurement built from the file name into the caller's BlockingCollection. A named helper thread
 * waits for the scanning thread, removes that handler and raises ScanFinished with the abort flag.
 * Pause, unpause and abort go straight to the scanner.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using ActivityControl;
using AlneVik;
using BelvoVex;
using MelbeRix;
using MelbeRix.Progress;
using ScanModeling.Objects;
using SO_Data3D;
using Tools;
using SO.ScannerInfo;

namespace SO
{
    /// <summary>
    /// The scan workflow's way to the scanner (Scanner.Instance). A scan runs as a pure 3D scan of
    /// a DummyScanObject; each PCM file the scanner writes for it is handed on as a Measurement,
    /// and ScanFinished tells whether the scan was aborted.
    /// </summary>
    public static class ScannerControl
    {
        /// <summary>
        /// None makes the ScanInfo z position null; a set value is passed on unchanged.
        /// </summary>
        public static Optional<float> ScanZPosition { get; set; } = Optional<float>.None;

        public static event Action<bool> ScanFinished;

        public static event System.Action ScannerBecameBusy;

        /// <summary>
        /// Handlers are attached to the scanner's own event, and nothing is kept here.
        /// </summary>
        public static event System.Action ScanPaused
        {
            add { Scanner.Instance.ScanPaused += value; }
            remove { Scanner.Instance.ScanPaused -= value; }
        }

        public static bool StartScan(string scanStrategyName, string name, FolderPath directory, Progress progress,
            ScanQuality scanQuality, TextureScanMode textureScanMode, CameraBinning binningMode, CameraScanMode cameraMode,
            BlockingCollection<Measurement> measurements)
        {
            var scanner = Scanner.Instance;
            // Returns false, raising no event, when there is no scanner or it cannot connect.
            if (scanner == null || !scanner.Connect())
            {
                return false;
            }

            ScannerBecameBusy?.Invoke();

            var scanInfo = new ScanInfo
            {
                TextureMode = textureScanMode,
                BinningMode = binningMode,
                CameraMode = cameraMode,
                ScanStrategy = scanStrategyName,
                ScanZPosition = ScanZPosition.HasValue ? ScanZPosition.Value : (float?)null
            };
            var scanObject = new DummyScanObject(Path.Combine(directory.Path, name)) { ScanStrategy = scanStrategyName };
            // The index of scanQuality is taken as a ScanQualityTypes value; the resulting skip
            // value is fixed once for every measurement of this scan.
            var skipValue = Scanner.SkipValueFromScanQuality((SO.ApplicationSettings.Enumerations.ScanQualityTypes)scanQuality.Index);

            // Item1 of the event tuple is the PCM file name; each measurement is created as no
            // rescan with group -1.
            EventHandler<(string, string)> onMeasurementFinished = (sender, measurement) =>
                measurements.Add(CreateMeasurementFromFilename(measurement.Item1, skipValue, false, -1));
            scanner.MeasurementFinished += onMeasurementFinished;

            scanner.Scanning.StartPure3DScan(scanInfo, scanObject, progress);
            var scanningThread = scanner.Scanning.ScanningThread;
            Threading.CreateNamedThread("Scan workflow scan finished thread", () =>
            {
                // The handler is removed only after the scanning thread has ended, and
                // ScanFinished is raised on this helper thread, not the caller's.
                scanningThread.Join();
                scanner.MeasurementFinished -= onMeasurementFinished;
                ScanFinished?.Invoke(scanner.Is3dScanningToBeAborted);
            }).Start();
            // True means only that the scan started; results arrive later through the collection
            // and ScanFinished.
            return true;
        }

        public static void StartRescan(string baseFileName, bool doReference, float[] spinAngleOffsets)
        {
            ScannerBecameBusy?.Invoke();
            Scanner.Instance.Viewer3DControl.StartRescan(ProjectInfo.CurrentScan, baseFileName, doReference, spinAngleOffsets, null);
        }

        public static Measurement CreateMeasurementFromFilename(string filename, eSKIPVALUE skipValue, bool isRescan, int rescanGroup)
        {
            return new Measurement(new PcmFilePath(filename), skipValue, new MeasurementInstruction(0, 0, true), isRescan, rescanGroup);
        }

        public static void TransformMeasurementIntoMountingPlatelRelativeCoordSystem(Measurement measurement)
        {
            var toMountingPlate = Scanner.GetAxesMovementCorrectedToMountingPlateRelativeCoordinates(SO.ScannerInfo.DeviceInfo.Current);
            // The mounting-plate correction is multiplied with the measurement's current trafo,
            // and the product is handed to OnTrafoChanged.
            measurement.OnTrafoChanged(toMountingPlate * new RaltaTor.SimpleTrafo(measurement.getTrafo()));
        }

        public static void RequestPause()
        {
            Scanner.Instance.RequestPause();
        }

        public static void Unpause()
        {
            Scanner.Instance.Unpause();
        }

        public static void AbortScan()
        {
            Scanner.Instance.SetAbort();
            // Unpause follows SetAbort so a scan held in pause is released and can act on the
            // abort.
            Scanner.Instance.Unpause();
        }
    }
}
