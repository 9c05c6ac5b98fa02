/*
 * Runs a manual hybrid-scan registration between a jaw measurement and an impression measurement
 * and exports the result. Start builds a PCM description for each measurement from its related PCM
 * files and computes one output name per impression PCM next to the jaw mesh. It then loads both
 * descriptions into the shared ResourcePool and starts the task. On completion the jaw PCMs are
 * backed up, the jaw description is exported and the impression description is exported to the
 * computed names. Completion, cancellation and error all raise HybridScanAlgorithmEnded. Cleanup
 * must follow Start.
 */
using System;
using System.Collections.Generic;
using System.IO;
using MultiViewRegistration;
using Multi3DViewerRegistrationAdapter;
using BelvoVex;

namespace Activity
{
    internal class HybridScanAlgorithmController : IDisposable
    {
        public event EventHandler HybridScanAlgorithmEnded;
        private readonly Multi3DViewerUIAdapter mvrUiAdapter;
        private HybridScanAlgorithmTaskDesc hybridScanTaskDescription;
        /// <summary>
        /// Filled in the same order as impression PCMs are added, so ExportTo receives one target
        /// per impression PCM in matching order.
        /// </summary>
        private readonly List<string> targetFilenames = new List<string>(); 
        private HybridScanAlgorithmTask hybridScanTask;
        private PCMRegistrationObjectDesc jawDescription;
        private PCMRegistrationObjectDesc impressionDescription;

        public HybridScanAlgorithmController(Measurement jawParam, Measurement impressionParam, Multi3DViewerUIAdapter mvrUiAdapterParam)
        {
            JawMeasurement = jawParam;
            ImpressionMeasurement = impressionParam;
            this.mvrUiAdapter = mvrUiAdapterParam;

        }

        public Measurement JawMeasurement { get; }
        public Measurement ImpressionMeasurement { get; }

        public void Start()
        {
            jawDescription = new PCMRegistrationObjectDesc("JawMeasurement")
            {
                NormalColor = RegistrationObjectDesc.MakeColor(SO.ApplicationSettings.Properties.Settings.Default.ViewerObjectColor)
            };

            var jawFileInfo = new FileInfo(JawMeasurement.MeshFileName);
            var directoryOfJawMeasurement = jawFileInfo.Directory.ToString();
            // Strips the last extension and appends a suffix, e.g. "Upper.ply" gives
            // "Upper-hybrid-patch_"; the mesh file name must contain a '.' or Substring throws.
            var nameOfJawMeasurement = jawFileInfo.Name.Substring(0, jawFileInfo.Name.LastIndexOf('.')) + "-hybrid-patch_";

            var jawPcms = JawMeasurement.GetAllRelatedPCMFiles(false);
            foreach (var path in jawPcms)
            {
                jawDescription.AddPCMFile(path, false, false, false, true);
            }

            impressionDescription = new PCMRegistrationObjectDesc("ImpressionMeasurement")
            {
                NormalColor = RegistrationObjectDesc.MakeColor(SO.ApplicationSettings.Properties.Settings.Default.ViewerSegmentationColor)
            };

            var impressionPcms = ImpressionMeasurement.GetAllRelatedPCMFiles(false);
            foreach (var path in impressionPcms)
            {
                impressionDescription.AddPCMFile(path, false, false, true, true);
                // The suffix keeps the '#' and everything after it, e.g. a path ending "#3" yields
                // target "Upper-hybrid-patch_#3"; a path without '#' makes Substring throw.
                var idx = path.LastIndexOf('#');
                var pcmNumber = path.Substring(idx);
                var targetFilename = Path.Combine(directoryOfJawMeasurement, nameOfJawMeasurement + pcmNumber);
                targetFilenames.Add(targetFilename);
            }

            hybridScanTaskDescription = new HybridScanAlgorithmTaskDesc()
            {
                ModelScan = jawDescription,
                ImpressionScan = impressionDescription,
                PatchColor = RegistrationObjectDesc.MakeColor(SO.ApplicationSettings.Properties.Settings.Default.ViewerSegmentationColor),
                EnableAutoRegistration = false,
                SecondaryViewViewMode = (Int16)HybridScanAlgorithmTaskDesc.SecondaryViewStates.HideSecondView
            };

            // The pool is cleared and both objects are added and fully loaded before the task is
            // created.
            ResourcePool.Instance().Reset();
            ResourcePool.Instance().AddPagodaObject(jawDescription);
            ResourcePool.Instance().AddPagodaObject(impressionDescription);
            ResourcePool.Instance().WaitForBackgroundCommands();

            hybridScanTask = new HybridScanAlgorithmTask(mvrUiAdapter, hybridScanTaskDescription);
            hybridScanTask.TaskCompleted += HybridScanTask_TaskCompleted;
            hybridScanTask.TaskCanceled += HybridScanTask_TaskCanceled;
            hybridScanTask.ErrorOccured += HybridScanTask_ErrorOccured;
            hybridScanTask.Start();
            hybridScanTask.SelectObject(1);
            hybridScanTask.BeginManualRegistration();

            // Waits again so background work queued while starting and selecting finishes before
            // Start returns.
            ResourcePool.Instance().WaitForBackgroundCommands();
        }

        private void HybridScanTask_ErrorOccured(RegistrationTask sender, ErrorState.Description errorDesc)
        {
            HybridScanAlgorithmEnded?.Invoke(sender, EventArgs.Empty);
        }

        private void HybridScanTask_TaskCompleted(RegistrationTask sender, RegistrationSummary summary)
        {
            // PCMs are backed up before the export writes the jaw data.
            JawMeasurement.BackupPcms();

            jawDescription.Export();
            
            impressionDescription.ExportTo(targetFilenames);

            // we need to ensure that this is the last action
            HybridScanAlgorithmEnded?.Invoke(sender, EventArgs.Empty);
        }

        private void HybridScanTask_TaskCanceled(RegistrationTask sender)
        {
            HybridScanAlgorithmEnded?.Invoke(sender, EventArgs.Empty);
        }

        /// <summary>
        /// hybridScanTask is only created in Start, so calling this first throws; Dispose does not
        /// call it.
        /// </summary>
        public void Cleanup()
        {
            hybridScanTask.TaskCompleted -= HybridScanTask_TaskCompleted;
            hybridScanTask.TaskCanceled -= HybridScanTask_TaskCanceled;
            hybridScanTask.ErrorOccured -= HybridScanTask_ErrorOccured;
            hybridScanTask.Cleanup(false);
        }

        public void Dispose()
        {
        }
    }


}
