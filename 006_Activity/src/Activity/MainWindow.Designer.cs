using ActivityControl;
using ActivityGUIElements.FlatGUI;
using ActivityGUIElements;
using Automation;
using SO.ApplicationSettings.Properties;
using SO.CardControl;
using SO.Resources;
using SO.ScannerInfo;
using SO.SocketCommunication;
using System;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows.Forms;
using Tools;
using DentInfoModul;
namespace Activity
{
    internal partial class MainWindow : WindowStateHandledForm, IAutomationClient, IProjectFolderProjectExecutorClient, ISocketCommunicationClient, IProjectExecutorClient, IDentalProjectExecutorClient, INorviZaProjectExecutorClient, ISelnoTiaProjectExecutorClient
    {
        private Views.TabButton CreateWorkflowButton(ViewModels.Osw.TabVm tabVm)
        {
            string buttonText = MeasurementTitleMapper.TypeToDisplayTitle(GetCurrentProjectScanMode(), tabVm.AssociatedMeasurementType, GetCurrentProjectJobType());
            string tooltip = MeasurementTitleMapper.TypeToDisplayTitle(GetCurrentProjectScanMode(), tabVm.AssociatedMeasurementType, GetCurrentProjectJobType());
            var mDesc = new TorneLin.MeasurementDescription(tabVm.AssociatedMeasurementType);
            // Show case specific title
            bool showCaseSpecificTitle = (mDesc.IsMultiCase && GetCurrentProjectJobType() == DentalJobType.NightGuard) || mDesc.IsAdditional || mDesc.IsCombineMeshRegistration || mDesc.Type == TorneLin.MeasurementDescription.MeasurementType.TransferredDenture;
            var measurement = tabVm.Measurement;
            if (showCaseSpecificTitle)
            {
                if (measurement != null)
                {
                    buttonText = measurement.Title;
                    tooltip = measurement.Title;
                }
                else
                {
                    buttonText = tabVm.SelectableName();
                    tooltip = tabVm.SelectableName();
                }
            }
            var button = new Views.TabButton(tabVm, buttonText);
            tabVm.StateChanged += button.HandleMeasurementStateChange;
            if (measurement != null)
            {
                button.HandleMeasurementStateChange(measurement.State);
            }
            tabVm.Selected += (_) =>
            {
                button.SetSelected(true);
                ScanPanelHeaderLabel.Text = button.ButtonText;
                UpdateScanPanel();
            };
            tabVm.UnSelected += () =>
            {
                button.SetSelected(false);
            };
            tabVm.SelectionDone += DoStatusUpdate;
            Customization.Apply("ScanTabButtonTemplate", button, buttonText, tooltip);
            if (Customization.GetBoolean("ScanTabButtonTemplate", "ShowScanTypeIcon", false))
            {
                var imageKey = IconProvider.TabIconFromMeasurementType(tabVm.AssociatedMeasurementType, GetCurrentProjectJobType() == DentalJobType.SmileReboundingStl);
                if (imageKey.HasValue && imageKey.Value.Item2 != null)
                {
                    var iconPath = ResourceDirectories.GetPath(imageKey.Value);
                    if (iconPath.FileExists())
                    {
                        button.PathToIcon = iconPath;
                    }
                }
            }
            // newly created tabs can be selected already
            if (tabVm.IsSelected)
                button.SetSelected(true);
            return button;
        }
        private void OnRescanModeClicked(object sender, EventArgs e)
        {
            PreToggleRescanMode();
            Viewer3D.ToggleRescanMode();
        }
        private void PreToggleRescanMode()
        {
            if (Viewer3D.GetViewerMode() == ViewerMode.rescan)
            {
                return;
            }
            // Prepare Scanner for Rescan
            if (m_tabListVm.CurrentMeasurement != null && DeviceInfo.Current.hasMotorizedElevator())
            {
                m_scannerUserInterface.EnterState(CalviDex.ScannerUserInterface.State.rescan, new CalviDex.ScannerUiStateConfig { KeepInteriorSensorRunningEvenIfUnused = true });
                var elevatorTarget = m_tabListVm.CurrentMeasurement.ScanInfo?.ScanZPosition;
                if (elevatorTarget.HasValue)
                    m_scanner.MoveElevatorToPosition(elevatorTarget.Value);
            }
        }
        private void OnShowResultsClicked(object sender, EventArgs e)
        {
            if (!ButtonShowResult.Toggled)
            {
                BlockTabChange = false;
                Viewer3D.SaveVisualChangesToFiles();
                Viewer3D.ClearData();
                Viewer3D.SetViewerMode(ViewerMode.normal);
                // Clipplane aktivieren
                m_Measurement.ActivateClipPlane(m_tabListVm.Measurements);
                if (m_tabListVm.CurrentMeasurement.ScanInfo is not null 
                    && (m_tabListVm.CurrentMeasurement.MeasurementCategory.Type != TorneLin.MeasurementDescription.MeasurementType.MarkerWithSitu)
                    && (!m_tabListVm.CurrentMeasurement.MeasurementCategory.IsAdditionalVestibular)
                    && ScanLayerType.Marker == m_tabListVm.CurrentMeasurement.ScanInfo.ScanLayer)
                {
                    Viewer3D.ImportJawsUsingCustomColors(
                        m_projectModel.Articulation.UpperJawMeshFileName, 
                        m_projectModel.Articulation.LowerJawMeshFileName);
                    Viewer3D.SetViewMode(ActivityControl.Viewer3DControl.ViewModePreset.Front);
                }
                else
                {
                    Viewer3D.LoadMeshFile(m_tabListVm.CurrentMeasurement.MeshFileName);
                    var measurementDescription = m_tabListVm.CurrentMeasurement.MeasurementCategory;
                    if (measurementDescription.IsVestibular
                        || measurementDescription.Type == TorneLin.MeasurementDescription.MeasurementType.MarkerWithSitu
                        || measurementDescription.Type == TorneLin.MeasurementDescription.MeasurementType.ScanAdditionalVestibular
                        || measurementDescription.Type == TorneLin.MeasurementDescription.MeasurementType.ScanAdditionalVestibularLower
                        )
                        Viewer3D.SetViewMode(ActivityControl.Viewer3DControl.ViewModePreset.Front);
                }
                Viewer3D.StatusInfo.Name = m_tabListVm.CurrentMeasurement.StatusInfo.Name;
                Viewer3D.Invalidate();
                UpdateWorkflow();
            }
            else
            {
                BlockTabChange = true;
                // Viewer für Resultate aufbereiten
                Viewer3D.SetViewerMode(ViewerMode.result);
                Viewer3D.FinishSave();
                Viewer3D.DisableButtons(true);
                Viewer3D.ClearData();
                Viewer3D.SetViewMode(ActivityControl.Viewer3DControl.ViewModePreset.Front);
                if (m_projectModel.Articulation.IsFinished)
                {
                    Viewer3D.ImportJawsUsingCustomColors(m_projectModel.Articulation.UpperJawMeshFileName, m_projectModel.Articulation.LowerJawMeshFileName);
                }
                else
                {
                    var measurementUpperJaw = m_tabListVm.Measurements.GetUpperJawMaster();
                    if (measurementUpperJaw != null && File.Exists(measurementUpperJaw.MeshFileName))
                    {
                        var color = DetermineMeshColorFromPath(measurementUpperJaw.MeshFileName);
                        Viewer3D.ImportScan(measurementUpperJaw.MeshFileName, color, true);
                    }

                    var measurementLowerJaw = m_tabListVm.Measurements.GetLowerJawMaster();
                    if (measurementLowerJaw != null && File.Exists(measurementLowerJaw.MeshFileName))
                    {
                        var color = DetermineMeshColorFromPath(measurementLowerJaw.MeshFileName);
                        Viewer3D.ImportScan(measurementLowerJaw.MeshFileName, color, true);
                    }
                }
                bool showAestheticPlate = m_projectModel.Articulation.IsFinished && 
                    m_projectModel.Articulation.BasedOnPhysicalArticulator ||
                    m_projectModel is not null && m_projectModel.DentalDefinition.ScanMode == ScanModeTypes.Denture;
                foreach (var measurement in m_tabListVm.Measurements)
                {
                    if (measurement == m_tabListVm.Measurements.GetUpperJawMaster() ||
                        measurement == m_tabListVm.Measurements.GetLowerJawMaster() ||
                        measurement.MeasurementCategory.IsVestibular ||
                        measurement.MeasurementCategory.IsAdditional ||
                        measurement.MeasurementCategory.IsSitu ||
                        (measurement.MeasurementCategory.IsAestheticPlate && !showAestheticPlate)
                        )
                        continue;
                    {
                        var color = DetermineMeshColorFromPath(measurement.MeshFileName);
                        Viewer3D.ImportScan(measurement.MeshFileName, color, true);
                    }
                }
                Viewer3D.DisableButtons(false);
                m_Measurement.DeactivateClipPlane(m_tabListVm.Measurements);
                ourTextForHints = null;
                ourTextForNextStep = null;
                ourTextForTaskFinished = null;
                ourTextForHints = s_resources.SHOW_RESULT_HINT;
                EnableAbortButton(false);
                UpdateInfoButtons(false, false);
            }
        }
        /// <summary>
        /// Provides a color for a specific mesh file name or the normal one.
        /// </summary>
        /// <param name="path">The file name or path to it of the mesh.</param>
        private static int DetermineMeshColorFromPath(string path)
        {
            if (path.ToUpper(CultureInfo.CurrentCulture).Contains("GINGIVA"))
            {
                return Viewer3DControl.GetPagodaColor(ColorTranslator.FromHtml("#BF84B8"));
            }
            else if (path.ToUpper(CultureInfo.CurrentCulture).Contains("SITU"))
            {
                return Viewer3DControl.GetPagodaColor(ColorTranslator.FromHtml("#FCC800"));
            }
            else if (path.ToUpper(CultureInfo.CurrentCulture).Contains("WAXUP"))
            {
                return Viewer3DControl.GetPagodaColor(ColorTranslator.FromHtml("#179057"));
            }
            else if (path.ToUpper(CultureInfo.CurrentCulture).Contains("MOVEMENTMARKER"))
            {
                return Viewer3DControl.GetPagodaColor(ColorTranslator.FromHtml("#00C9BE"));
            }
            else if (path.ToUpper(CultureInfo.CurrentCulture).Contains("MUSHBITE"))
            {
                return Viewer3DControl.GetPagodaColor(ColorTranslator.FromHtml("#C95300"));
            }
            else if (path.ToUpper(CultureInfo.CurrentCulture).Contains("MARKER"))
            {
                return Viewer3DControl.GetPagodaColor(ColorTranslator.FromHtml("#BEBEBE"));
            }

            return Viewer3DControl.GetPagodaColor(SO.ApplicationSettings.Properties.Settings.Default.ViewerObjectColor);
        }
        private void OnShowResultsVisibleChanged(object sender, EventArgs e)
        {
            if (ButtonShowResultBorderedDummy is not null)
            {
                ButtonShowResultBorderedDummy.Visible = !ButtonShowResult.Visible;
            }
        }
        /// <summary>
        /// Commands the elevator to move to given height and returns the measured value.
        /// </summary>
        private Task<float> AsyncMoveElevatorAbsolute(double heightMM)
        {
            return Task.Run(() =>
            {
                var position = 0f;
                m_actionQueue.EnqueueAction(() =>
                {
                    var minMaxRange = DeviceInfo.ElevatorRange;
                    var cappedHeight = Math.Min(minMaxRange.Item2, Math.Max(heightMM, minMaxRange.Item1));
                    m_scanner.MoveElevatorToPosition(cappedHeight);
                    position = (float)m_scanner.GetNullCorrectedElevatorPosition();
                }).Wait();
                return position;
            });
        }
        /// <summary>
        /// Commands the elevator to move by given delta and returns the measured value.
        /// </summary>
        private Task<float> AsyncMoveElevatorRelative(double delta)
        {
            // wait on the action queue so we can return the position
            return Task.Run(() =>
            {
                var position = 0f;
                m_actionQueue.EnqueueAction(() =>
                {
                    m_scanner.MoveElevatorFromCurrentPosition(delta);
                    position = (float)m_scanner.GetNullCorrectedElevatorPosition();
                }).Wait();
                return position;
            });
        }
        private Task AsyncMoveSpin(double delta)
        {
            return m_actionQueue.EnqueueAction(() =>
            {
                m_scanner.MoveRelative(delta, null, null);
            });
        }
        public static MainWindow get()
        {
            return ourInstance;
        }
        /// <summary>
        /// Fill an STL's holes
        /// </summary>
        public void ShowHoleFillingDialog()
        {
            var dialog = new FlatGUIFramework.HoleFillingDialog();
            if (ActivityControl.Actions.ActionType.Cancel == dialog.Show(ourInstance))
                return;
            // Check for strange situations
            if (!Viewer3D.IsShowingMeshFile())
            {
                return;
            }
            float fillValue = float.Parse(dialog.Text, CultureInfo.InvariantCulture);
            if (m_projectModel.IsNewScanWorkflow())
            {
                // Use new A/B/C button logic
                m_tabDispatcher?.CurrentTab?.FillHolesAction?.trigger(fillValue);
                return;
            }
            try
            {
                Viewer3D.DisableButtons(true);
                int numObjects = Viewer3D.StatusInfo.Objects.Count;
                var step = 0;
                var reportProgress = new Progress<int>((int p) =>
                {
                    if (!m_scanner.IsAborted())
                    {
                        OnProgress(new ProgressUpdate(ProgressType.HoleFilling, (100 * step + p ) / numObjects));
                    }
                });
                var task = Task.Run(() =>
                {
                    int count = Viewer3D.StatusInfo.Objects.Count;
                    for (int i = 0; i < count; i++)
                    {
                        var obj = Viewer3D.StatusInfo.Objects[i];
                        if (m_scanner.DoFileHoleFilling(obj.Filename, fillValue,
                            (int a) => { ((IProgress<int>)reportProgress).Report(a);}))
                        {
                            var color = obj.iColor;
                            Viewer3D.RemoveFile(obj.Filename);
                            Viewer3D.ImportScan(obj.Filename, color, true);
                        }
                        step++;
                    }

                    ActivityControl.Viewer3DControl.PostProcessingMakeCopyForArticulation(m_projectModel.Articulation, Viewer3D.StatusInfo.Objects[0].Filename);
                });
                while (!task.Wait(100))
                {
                    Application.DoEvents();
                }
            }
            finally
            {
                Viewer3D.DisableButtons(false);
            }
        }
    }
}
