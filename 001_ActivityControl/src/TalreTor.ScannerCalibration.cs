/*
 * Runs a full scanner calibration. PerformScannerCalibration swaps in a temporary high-resolution
 * scan info and optionally moves the elevator to the calibration height. It then runs the sensor,
 * camera-alignment (only with more than one camera), axis and mesh steps in that order, restoring
 * the previous scan info when a step reports failure and saving the device info only after all
 * steps succeed. The mesh step scans a calibration object and matches, meshes and exports it
 * through a processing chain. It then measures the exported mesh, and the shared abort flag can
 * interrupt it at several points.
 */
using ActivityCommon;
using SO_3DVViewer;
using MotorControl;
using SO_CardControl;
using SO_CameraWrapper;
using System;
using System.Windows.Forms;
using MCUnitsNet;
using SO.UnitsNetExtensions;
using UnitsNet;
using UnitsNet.Units;
using Tools;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Diagnostics;
using System.Diagnostics.Contracts;
using DentInfoModul;
using MelbeRix;
using TorneLin;
using RenmeTix;
using AlneVik;
using BelvoVex;
using TallaRel;
using IxbeLix;
using static MotorControl.MotorControllerCard;
using System.Timers;
using SO_DeviceControl;
using SO_Text;
using SO_Text.TextHandling;
using static SO_CameraWrapper.Camera;
using System.Runtime.InteropServices;
using SO_AppIntegration;
using SO_StereoSensorFacade;
using MultiViewRegistration;
using SO_ProjectorApiFacade;
using System.Threading;
using SO_ProjectorApiFacade.Pinch;
using SO.Resources;

namespace ActivityControl
{
    public partial class TalreTor : IDisposable
    {
        /// <summary>
        /// Returns 0 on success and 1 if anything threw, including a user abort. Status and
        /// progress are reset to idle and ready in both cases. In validation mode the stored mesh
        /// scale factor is applied to the mesh and the correction values are left unchanged.
        /// </summary>
        public int DetermineMeshCorrectionFactors(ScanInfo scanInfo, bool bValidationMode)
        {
            int status = 0;
            setStatus("DSP_STATUS_3DSCANN");
            ProgressInit(DalroTec.eProgress.eProgress3DStep);

            DeviceInfo info = Tools.DeviceInfo.Current;

            try
            {
                string objectFileName = Path.Combine(Tools.ActivityRegKey.sServiceDir, "calobj.stl");
                // Removes a mesh left by an earlier run before the new one is exported and
                // measured.
                if (File.Exists(objectFileName)) File.Delete(objectFileName);

                // Clears calobj0.pcm through calobj99.pcm so the loop that feeds the chain only
                // finds point clouds written by this scan.
                for (int i = 0; i < 100; i++)
                {
                    string pcmFileName = Path.Combine(Tools.ActivityRegKey.sServiceDir, String.Format("calobj{0}.pcm", i));
                    if (File.Exists(pcmFileName))
                        File.Delete(pcmFileName);
                }

                // The thrown exception lands in the catch below, which turns it into status 1 and
                // clears the abort flag.
                if (ourIs3DScanningToBeAborted) throw new Exception("UserAbort");

                MeasurementInformationList measurementInformations = GetCalibrationMeasurementInfoList();

                determineMeshCorrectionFactorScan(scanInfo, objectFileName, measurementInformations);

                if (ourIs3DScanningToBeAborted) throw new Exception("UserAbort");

                OnViewerProgress(0);
                ProgressInit(DalroTec.eProgress.eProgress3D2ndStep_Matching);
                setStatus("DSP_STATUS_MATCHING");

                // Jobs are added in the order they run: matching, meshing, hole filling, scaling
                // in validation mode only, and export to objectFileName.
                ProcessingChain p = new ProcessingChain("calobj", ImportMethod.E_USE_PCM_BBOX);
                p.addProcessingJob(new ProcessingJob_PagodaPureMatching(10, false));
                p.addProcessingJob(new ProcessingJob_PagodaPureMeshing(0.07f, 2, false, 1000, 1, false));
                p.addProcessingJob(new ProcessingJob_PagodaHoleFilling(4, -1));
                if (bValidationMode)
                {
                    p.addProcessingJob(new ProcessingJob_SelnoTiaScaling((float)Tools.DeviceInfo.Current.Correction.MeshScaleFactor));
                }
                p.addProcessingJob(new ProcessingJob_Exporting(new BelvoVex.FilePath(objectFileName)));
                // Only indices below the measurement count are looked up, and a missing file is
                // skipped without error.
                for (int i = 0; i < measurementInformations.Count; i++)
                {
                    var pcmFileName = new BelvoVex.FilePath(Path.Combine(ActivityRegKey.sServiceDir, String.Format("calobj{0}.pcm", i)));
                    if (pcmFileName.FileExists())
                        p.add3DData(pcmFileName, false);
                }

                ourProcessingManager.startProcessingChain(p);

                // Polls every 100 ms while DoEvents keeps the window responsive. On abort the
                // chain is stopped before throwing, so it is not left running.
                while (ourProcessingManager.isChainAlive(p))
                {
                    if (ourIs3DScanningToBeAborted)
                    {
                        ourProcessingManager.abortProcessingChain(p);
                        throw new Exception("UserAbort");
                    }

                    System.Windows.Forms.Application.DoEvents();
                    System.Threading.Thread.Sleep(100);
                }

                // Measures the mesh just exported to objectFileName in the X direction.
                var result = ComputeDistancesFor3DCalibration(0, new[] { new Tuple<string, SensorFactorCalibrationDirection>(objectFileName, SensorFactorCalibrationDirection.DirectionX) });

                if (!bValidationMode)
                {
                    // The cast expects a mesh-based result; any other type throws, and the catch
                    // turns that into status 1.
                    UpdateCorrectionFrom3DCalibrationResult(info.Correction, info.Correction.Reference, (MeshBased3CalibrationResult)result);
                }
            }
            catch (Exception e)
            {
                status = 1;
                log.Debug(e, "Exception occurred");
                // Clearing the flag keeps the next scan from aborting at its first check.
                ourIs3DScanningToBeAborted = false;
            }

            OnViewerProgress(0);
            ProgressInit(DalroTec.eProgress.eProgressIdle);
            setStatus("DSP_STATUS_READY");

            return status;
        }

        /// <summary>
        /// Deletes the work directory recursively if present and recreates it, so it always exists
        /// and is empty afterwards.
        /// </summary>
        private void resetCalibrationWorkdir()
        {
            if (Directory.Exists(ActivityRegKey.sCalibrationWorkDir))
                Directory.Delete(ActivityRegKey.sCalibrationWorkDir, true);

            Directory.CreateDirectory(ActivityRegKey.sCalibrationWorkDir);
        }

        /// <summary>
        /// Realiza la calibracion del scanner.
        /// </summary>
        public bool PerformScannerCalibration(bool bValidationMode)
        {
            // Checked before the current scan is swapped, so throwing here leaves nothing to
            // restore.
            if (DeviceInfo.Current.Correction.Reference == null)
            {
                throw new Exception($"{nameof(PerformScannerCalibration)} failed. Reference values for the cylinder height and half sphere distance are missing. " +
                    "Provide valid values in the scanner.xml via ReferenceValueSensorZ " +
                    "and ReferenceValueMesh xml nodes");
            }

            // Kept so every return path below can put it back.
            ScanInfo currScanInfo = ProjectInfo.CurrentScan;

            // create a temporary scan info for callibration
            ProjectInfo.CurrentScan = new ScanInfo();
            // Calibration always scans in high-resolution mode at Z position 0, whatever the
            // user's scan settings were.
            ProjectInfo.CurrentScan.BinningMode = new HighResCameraMode();
            ProjectInfo.CurrentScan.CameraMode = CameraScanMode.E_HIGH_RES;
            ProjectInfo.CurrentScan.ScanZPosition = MelbeRix.Optional<float>.Some(0);

            // move to calibration position
            if (DeviceInfo.Current.hasMotorizedElevator())
                MoveElevatorToPosition(ActivityRegKey.dCalibrationZ);

            // Progress is reported as 5 at the start and 100 once all steps have passed.
            ehScannerCalibrationProgress?.Invoke(this, new IntEventArgs(5));

            // ###############################
            // sensor correction factor
            if (DetermineSensorCorrectionFactors(ProjectInfo.CurrentScan, bValidationMode) != 0)
            {
                ProjectInfo.CurrentScan = currScanInfo;
                return false;
            }

            // ###############################
            // camera alignment
            if (m_Cameras.Length > 1)
            {
                // Camera alignment only runs with more than one camera.
                if (!DetermineCameraAlignmentMatrices())
                {
                    ProjectInfo.CurrentScan = currScanInfo;
                    return false;
                }
            }

            // ###############################
            // axis correction factor
            if (!AxisCalibration())
            {
                ProjectInfo.CurrentScan = currScanInfo;
                return false;
            }

            // ###############################
            // mesh correction factor
            if (DetermineMeshCorrectionFactors(ProjectInfo.CurrentScan, bValidationMode) != 0)     // calibra computa el error
            {
                // Each failing step restores the saved scan info before returning false.
                ProjectInfo.CurrentScan = currScanInfo;
                return false;
            }

            // ###############################
            // save calibration
            ehScannerCalibrationProgress?.Invoke(this, new IntEventArgs(100));

            // The device info is written only when all four steps succeed, so a failed run leaves
            // the saved file unchanged.
            DeviceInfo.Current.saveToFile();

            // reset scanInfo..
            ProjectInfo.CurrentScan = currScanInfo;

            return true;
        }



    }
}
