/*
 * Drives the MultiDie presentation scan and the multi-view registration (MVR) stage from the main
 * window. A MultiDiePresentationController is built for the current dental measurement, and its
 * events are routed to handlers here. Each handler first re-runs itself on the UI thread before it
 * touches any control. The controller's events set the sequence: a scan starts with the UI locked;
 * registration connects the MVR button, status and progress events; the end of registration
 * disconnects them; and the finished event disposes the controller and picks which measurement to
 * show. The guards m_MVRConnected and m_MVRGeneralButtonsConnected keep connect and disconnect
 * paired, and handler delegates are kept in fields so the same instances can be removed later.
 */
#region

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Resources;
using System.Windows.Forms;
using TorneLin;
using System.Windows;

using log4net;
using SO;
using SO.ApplicationSettings.Oem;
using SO.ApplicationSettings.Properties;
using SO.ScannerInfo;
using Tools;
using PCMInterface;
using System.Diagnostics.CodeAnalysis;
using SO.SensorInfo;
using SO.Licensing;
using SO.Version;
using ActivityControl;
using System.Linq.Expressions;
using System.Xml.Linq;
using ScanDataProcessing;
using SO.Utils;
using SO.Logging;
using System.Xml.Serialization;
using ActivityGUIElements.FlatGUI;
using Automation;
using SO.SocketCommunication;
using ActivityGUIElements;
using System.Windows.Threading;
using Viewer3DControl = ActivityControl.Viewer3DControl;
using System.Security.Policy;
using System.Windows.Interop;
using System.Runtime.InteropServices;
using Multi3DViewerRegistrationAdapter;
using SharpGL;
using System.Runtime.CompilerServices;
using System.Management;
using AxesModul;
using System.Windows.Media.Effects;
using EventArgs = System.EventArgs;
using ActivityControl.Actions;
using System.Runtime.ExceptionServices;
using SO.FlexeraFacade;
using SO.FlexeraFacade.Core;
using Application = System.Windows.Forms.Application;
using System.Security.Cryptography;
using MultiViewRegistration;
using System.IO.Compression;
using System.Runtime;
using System.Runtime.Serialization.Formatters.Binary;
using ScanModeling;
using SO_Drawing;
using CalviDex;
#endregion

namespace Activity
{
    // ReSharper disable ObjectCreationAsStatement
    /// <summary>
    /// Dieses Fenster stellt die Hauptschnittstelle der Bedienungssoftware dar.
    /// </summary>
    partial class MainWindow : WindowStateHandledForm, IAutomationClient, IProjectFolderProjectExecutorClient,
        IProjectExecutorClient, IDentalProjectExecutorClient, INorviZaProjectExecutorClient, ISelnoTiaProjectExecutorClient,ISocketCommunicationClient
    {
        /// <summary>
        /// True when the measurement belongs to a jaw whose presentation mode in the project's
        /// dental definition is MultiDie. Each jaw is checked only against its own mode, so a
        /// lower-jaw measurement yields false even when only the upper jaw uses MultiDie. A
        /// category that is in neither jaw also yields false.
        /// </summary>
        private bool IsMeasurementBasedOnMultiDie(Measurement measurement)
        {
            return (measurement.MeasurementCategory.IsLowerJaw &&
                m_projectModel.DentalDefinition.Jaws.Lower.PresentationMode == PresentationType.MultiDie) ||
                (measurement.MeasurementCategory.IsUpperJaw &&
                m_projectModel.DentalDefinition.Jaws.Upper.PresentationMode == PresentationType.MultiDie);
        }
        /// <summary>
        /// Modifies the MVR hint message as required for MultiDie+ scans.
        /// MultiDie+ should use another hint message when modifying a MultiDie measurement
        /// </summary>
        /// <remarks>
        /// Also appends the DBLClick suffix to the verify and double view hints when the IGD mouse rotation mode is disabled.
        /// </remarks>
        /// <param name="msg">The current hint message</param>
        /// <returns>The new hint message</returns>
        private string ModifyUserHintForMultiDiePlus(string msg)
        {
            // The MultiDie+ hint replaces the verify hint only when all of these hold: the tag
            // starts with MVR_VERIFY_RESULT, IsAG is on, a presentation scan exists, and that scan
            // matches by Subtraction. Because this is a prefix test, MVR_VERIFY_RESULT_VESTI is
            // also swapped to MVR_VERIFY_RESULT_MDPLUS under those conditions.
            if (msg.StartsWith("MVR_VERIFY_RESULT") && OemSettings.IsAG && m_multiDiePresentationScan != null &&
                m_multiDiePresentationScan.MatchingMode == MultiDiePresentationController.MultiDieMatchingMode.Subtraction)
                msg = "MVR_VERIFY_RESULT_MDPLUS";

            // The suffix step runs after the swap. With rotation mode off, MVR_VERIFY_RESULT in a
            // Subtraction scan becomes MVR_VERIFY_RESULT_MDPLUS_DBLCLICK.
            if (!SO.ApplicationSettings.Properties.Settings.Default.EnableViewerIgdMouseRotationMode)
            {
                // This is an exact-equality test, unlike the prefix test above, so only these four
                // tags get the suffix. A tag that already ends in _DBLCLICK is not in the list, so
                // calling the method twice does not add the suffix twice.
                if (msg == "MVR_VERIFY_RESULT" || msg == "MVR_VERIFY_RESULT_MDPLUS" || msg == "MVR_VERIFY_RESULT_VESTI" || msg == "MVR_DOUBLE_VIEW_REG")
                {
                    msg += "_DBLCLICK";
                }
            }
            return msg;
        }

        private void MultiDiePresentationShowDialogHandler(object sender, ActionEventArgs args)
        {
            // Controller events may arrive off the UI thread. Invoke runs this handler again,
            // synchronously, on the window's thread, and the return stops the original call from
            // touching controls. The handlers below open with the same pattern.
            if (InvokeRequired)
            {
                Object[] arguments = new Object[] { this, args };
                EventHandler<ActionEventArgs> de = new EventHandler<ActionEventArgs>(MultiDiePresentationShowDialogHandler);
                
                Invoke(de, arguments);
                return;
            }

            // Passes the controller's user-input request, with its action data, to PresentTooth.
            PresentTooth(args);
        }

        private void MultiDiePresentationStartScanHandler(object sender, EventArgs args)
        {
            if (InvokeRequired)
            {
                Object[] arguments = new Object[] { this, args };
                EventHandler<EventArgs> de = new EventHandler<EventArgs>(MultiDiePresentationStartScanHandler);

                Invoke(de, arguments);
                return;
            }

            // Prepares the window for a running scan in this order: Abort enabled, Continue
            // disabled, scan started on the current measurement, then the rest of the UI locked.
            // ScanFinishedEvent lifts the lock.
            EnableAbortButton(true);
            EnableContinueButton(false);
            ScanProcedure.StartScan(m_tabListVm.CurrentMeasurement);
            ActivateUserInterface(false);
        }

        private void MultiDiePresentationScanFinishedHandler(object sender, EventArgs args)
        {
            if (InvokeRequired)
            {
                Object[] arguments = new Object[] { this, args };
                EventHandler<EventArgs> de = new EventHandler<EventArgs>(MultiDiePresentationScanFinishedHandler);

                Invoke(de, arguments);
                return;
            }

            // Undoes the lock set when the scan started, then refreshes the status display.
            ActivateUserInterface(true);
            DoStatusUpdate();
        }

        private void MultiDiePresentationStartRegistrationHandler(object sender, EventArgs args)
        {
            if (InvokeRequired)
            {
                Object[] arguments = new Object[] { this, args };
                EventHandler<EventArgs> de = new EventHandler<EventArgs>(MultiDiePresentationStartRegistrationHandler);

                Invoke(de, arguments);
                return;
            }

            // The UI stays locked during registration. Connecting with status events routes the
            // adapter's buttons, messages and progress to this window until
            // RegistrationFinishedEvent disconnects them. A second connect while already connected
            // is ignored by the m_MVRConnected guard.
            ActivateUserInterface(false);
            ScanPanelHeaderLabel.Text = s_resources.Registration;
            ConnectMultiViewRegistrationEvents(true);

        }
        private void MultiDiePresentationAutoRegistrationFinishedHandler(object sender, EventArgs args)
        {
            if (InvokeRequired)
            {
                Object[] arguments = new Object[] { this, args };
                EventHandler<EventArgs> de = new EventHandler<EventArgs>(MultiDiePresentationAutoRegistrationFinishedHandler);

                Invoke(de, arguments);
                return;
            }

            // After automatic registration, the trash bin and side bar become usable again. The
            // viewer toolbar and the move-to-service item stay disabled until the
            // registration-finished handler enables them.
            ButtonTrashBin.Enabled = true;
            SideBarPanel.Enabled = true;

            // The small side-bar buttons and mesh modification are disabled only when IsAG is off.
            // With IsAG on, they keep whatever state they already had.
            if (!OemSettings.IsAG)
            {
                SideBarSmallButtonsPanel.Enabled = false;
                FlatToolMenuModifyMesh.Enabled = false;
            }

            ViewerToolbar.Enabled = false;
            MenuItemMoveToService.Enabled = false;
        }

        private void MultiDiePresentationRegistrationFinishedHandler(object sender, EventArgs args)
        {
            // This trace is written before the thread check, so a call from a worker thread logs
            // it twice: once on the worker thread and once after Invoke.
            log.Trace("MainWindow::multiDiePresentationRegistrationFinishedHandler()");
            if (InvokeRequired)
            {
                Object[] arguments = new Object[] { this, args };
                EventHandler<EventArgs> de = new EventHandler<EventArgs>(MultiDiePresentationRegistrationFinishedHandler);

                Invoke(de, arguments);
                return;
            }

            // Removes every MVR subscription group, including status events, then reverses what
            // the auto-registration handler disabled. The UI is unlocked last, followed by a
            // status refresh.
            DisconnectMultiViewRegistrationEvents();
            if (!OemSettings.IsAG)
            {
                SideBarSmallButtonsPanel.Enabled = true;
                FlatToolMenuModifyMesh.Enabled = true;
            }
            ViewerToolbar.Enabled = true;
            MenuItemMoveToService.Enabled = true;
            ActivateUserInterface(true);
            DoStatusUpdate();
        }

        private void MultiDieWorkflowFinished(Measurement measurement)
        {
            if (InvokeRequired)
            {
                // Invoke with a System.Action keeps the measurement argument and runs this method
                // again on the UI thread.
                Invoke(new System.Action<Measurement>(MultiDieWorkflowFinished), measurement);
                return;
            }
            // Status info is refreshed from the project directory before the measurement becomes
            // current, so selecting it shows the refreshed state.
            measurement.RefreshStatusInfoObject(m_projectModel.ProjectDirectory);
            m_tabListVm.CurrentMeasurement = measurement;
        }

        private void MultiDiePresentationFinishedHandler(object sender, 
            MultiDiePresentationController.FinishState finishState)
        {
            if (InvokeRequired)
            {
                // Unlike the other handlers, this one forwards the original sender, not this, to
                // the UI-thread call.
                Object[] arguments = new Object[] { sender, finishState };
                EventHandler<MultiDiePresentationController.FinishState> de =
                    new EventHandler<MultiDiePresentationController.FinishState>(MultiDiePresentationFinishedHandler);
                
                Invoke(de, arguments);
                return;
            }

            log.Trace("MainWindow::multiDiePresentationFinishedHandler()");

            // The parent measurement is read before Dispose because the controller is released and
            // the field cleared right after. From here on, m_multiDiePresentationScan is null, and
            // ModifyUserHintForMultiDiePlus then no longer applies the Subtraction hint.
            var parentMeasurement = m_multiDiePresentationScan.ParentMeasurement;
            m_multiDiePresentationScan.Dispose();
            m_multiDiePresentationScan = null;

            // Re-enables the cut buttons that CreateMultiDiePresentationScan disabled.
            ButtonCutInner.Enabled = true;
            ButtonCutOuter.Enabled = true;
            ButtonCutInsideDepth.Enabled = true;

            ActivateUserInterface(true);

            // On this path, the trash-bin enable and the status update at the end of the method
            // are both skipped.
            if (finishState == MultiDiePresentationController.FinishState.ForcedAbort)
            {
                // scan was actively ended via UI, i.e. the control provider will still
                // do some work in the background after this method has returned, so we
                // leave now ...
                return;
            }

            // When the target is reached, the parent becomes the current tab and is marked
            // Finished.
            if (finishState == MultiDiePresentationController.FinishState.TargetReached)
            {
                m_tabListVm.CurrentMeasurement = parentMeasurement;
                parentMeasurement.ScanState = ScanState.Finished;

                // show always the merged 3D-Object from this scanning when leaving the MultiDie scanning - for the case the user forget to make the merging

                parentMeasurement.ActivateClipPlane(m_tabListVm.Measurements);
            }
            else if (finishState == MultiDiePresentationController.FinishState.PresentationScanCanceled)
            {
                // Suspend and resume bracket the tab restart and the reselection of the parent.
                // The DoStatusUpdate after the branches then runs once the updates have been
                // resumed.
                SuspendDoStatusUpdate();
                RestartTab(parentMeasurement, false);
                m_tabListVm.CurrentMeasurement = parentMeasurement;
                ResumeDoStatusUpdate();
            }

            // Reached for TargetReached, PresentationScanCanceled and any other state except
            // ForcedAbort.
            DoStatusUpdate();

            ButtonTrashBin.Enabled = true;
        }

        private void MultiDiePresentationProgressHandler(object sender, int progress)
        {
            if (InvokeRequired)
            {
                // The int progress value is boxed into the argument array for Invoke.
                Object[] arguments = new Object[] { this, progress };
                EventHandler<int> de = new EventHandler<int>(MultiDiePresentationProgressHandler);

                Invoke(de, arguments);
                return;
            }

            FlatProgress.UpdateProgress(progress);
        }

        internal void TriggerMultiDiePresentationScan()
        {
            if (InvokeRequired)
            {
                // Both trigger methods move to the UI thread before starting. They differ only in
                // the matching mode: Default here, Subtraction for MultiDie+.
                Invoke(new System.Action(TriggerMultiDiePresentationScan));
                return;
            }

            // The current measurement must be a DentDefineMeasurement; otherwise
            // CreateMultiDiePresentationScan throws.
            StartMultiDiePresentationScan(m_tabListVm.CurrentMeasurement, MultiDiePresentationController.MultiDieMatchingMode.Default);
        }
        internal void TriggerMultiDiePlusPresentationScan()
        {
            if (InvokeRequired)
            {
                Invoke(new System.Action(TriggerMultiDiePlusPresentationScan));
                return;
            }

            StartMultiDiePresentationScan(m_tabListVm.CurrentMeasurement, MultiDiePresentationController.MultiDieMatchingMode.Subtraction);
        }

        private void StartMultiDiePresentationScan(Measurement parentMeasurement, 
            MultiDiePresentationController.MultiDieMatchingMode matchingMode)
        {
            // The controller is stored in the field before Start runs, so any handler raised
            // during Start finds it in m_multiDiePresentationScan.
            m_multiDiePresentationScan = CreateMultiDiePresentationScan(parentMeasurement, matchingMode);
            m_multiDiePresentationScan.Start();
        }

        private void ContinueMultiDiePresentationScan(Measurement parentMeasurement, 
            List<MultiCaseMeasurement> multiCaseMeasurements, 
            MultiDiePresentationController.MultiDieMatchingMode matchingMode)
        {
            // Builds the controller the same way as for a fresh scan. Instead of calling Start, it
            // resumes from the loaded project model and the MultiCase measurements passed in.
            m_multiDiePresentationScan = CreateMultiDiePresentationScan(parentMeasurement, matchingMode);
            m_multiDiePresentationScan.ContinueFromLoadedProject(m_projectModel, multiCaseMeasurements);
        }

        private MultiDiePresentationController CreateMultiDiePresentationScan(Measurement parentMeasurement, 
            MultiDiePresentationController.MultiDieMatchingMode matchingMode)
        {
            // Null parents and parents that are not a DentDefineMeasurement are rejected before
            // any event is wired or button disabled, so an exception leaves the window unchanged.
            if (parentMeasurement == null)
                throw new ArgumentNullException("parentMeasurement");

            DentDefineMeasurement meas = parentMeasurement as DentDefineMeasurement;
            if (meas == null)
                throw new ArgumentException("parentMeasurement must be a DentDefineMeasurement");

            // Every subscription below goes to this new controller, which
            // MultiDiePresentationFinishedHandler later disposes.
            var presentationController = new MultiDiePresentationController(m_scanner, meas, m_multiViewUIAdapter, matchingMode);
            
            presentationController.SwitchMeasurementEvent += SwitchMeasurement;
            presentationController.AwaitUserInputEvent += MultiDiePresentationShowDialogHandler;
            presentationController.TriggerScanEvent += MultiDiePresentationStartScanHandler;
            presentationController.ScanFinishedEvent += MultiDiePresentationScanFinishedHandler;
            presentationController.StartRegistrationEvent += MultiDiePresentationStartRegistrationHandler;
            presentationController.AutoRegistrationFinishedEvent += MultiDiePresentationAutoRegistrationFinishedHandler;
            presentationController.RegistrationFinishedEvent += MultiDiePresentationRegistrationFinishedHandler;
            presentationController.MultiDieWorkflowFinished += MultiDieWorkflowFinished;
            presentationController.FinishedEvent += MultiDiePresentationFinishedHandler;
            presentationController.ProgressEvent += MultiDiePresentationProgressHandler;

            // ClearMessagesEvent blanks all four status slots. Each message event below fills one
            // slot by position (wait, hint, next step, task finished) and passes null for the
            // slots before it.
            presentationController.ClearMessagesEvent += (Object Object, EventArgs EventArgs) => { SetAllStatusMessages("", "", "", ""); }; 
            presentationController.WaitMessageEvent += (_, msg) => { ChangeStatusMessage(msg); };
            presentationController.HintMessageEvent += (_, msg) => { ChangeStatusMessage(null, msg); };
            presentationController.NextStepMessageEvent += (_, msg) => { ChangeStatusMessage(null, null, msg); };
            presentationController.TaskFinishedMessageEvent += (_, msg) => { ChangeStatusMessage(null, null, null, msg); };

            // The cut buttons stay disabled for the whole presentation scan;
            // MultiDiePresentationFinishedHandler enables them again.
            ButtonCutInner.Enabled = false;
            ButtonCutOuter.Enabled = false;
            ButtonCutInsideDepth.Enabled = false;

            return presentationController;
        }

        private void SwitchMeasurement(Measurement targetMeasurement)
        {
            // A true result from the helper ends this call; the body runs only when the helper
            // returns false.
            if (MelbeRix.EventHandling.InvokeOnlyIfRequired(this, SwitchMeasurement, targetMeasurement))
            {
                return;
            }

            SuspendDoStatusUpdate();
            // m_Measurement is updated only when IsToProceedWithCombineMeshOperation returns true.
            // The tab selection changes in either case.
            if (IsToProceedWithCombineMeshOperation())
            {
                m_Measurement = targetMeasurement;
            }

            m_tabListVm.CurrentMeasurement = targetMeasurement;
            ResumeDoStatusUpdate();
        }

        public void DeleteMeasurement(Measurement measurement, bool selectAdjacentMeasurement)
        {
            // Uses the BeginInvoke variant, so a caller on another thread does not wait for the
            // removal to finish.
            if (MelbeRix.EventHandling.BeginInvokeOnlyIfRequired(this, DeleteMeasurement, measurement, selectAdjacentMeasurement))
            {
                return;
            }
            // BlockTabChange is cleared before the removal. The removal may select an adjacent
            // measurement when selectAdjacentMeasurement is true.
            BlockTabChange = false;
            m_tabListVm.RemoveMeasurement(measurement, keepTabVm: false, selectAdjacentMeasurement);
        }

        private ViewerCustomizationData CreateMvrViewerCustomization()
        {
            // Builds the MVR viewer's look from the main viewer: its four corner colors, draw
            // mode, reflection brightness and shining factor, mouse-rotation and reduce-details
            // settings, and confidence filter.
            return new ViewerCustomizationData(Viewer3DControl.GetPagodaColor(Viewer3DTopLeftColor),
                Viewer3DControl.GetPagodaColor(Viewer3DTopRightColor),
                Viewer3DControl.GetPagodaColor(Viewer3DBottomLeftColor),
                Viewer3DControl.GetPagodaColor(Viewer3DBottomRightColor), Viewer3D.GetDrawMode(),
                (float)SO.ApplicationSettings.Properties.Settings.Default.ViewerObjectReflectionBrightness, (float)SO.ApplicationSettings.Properties.Settings.Default.ViewerObjectReflectionShiningFactor,
                SO.ApplicationSettings.Properties.Settings.Default.EnableViewerIgdMouseRotationMode, SO.ApplicationSettings.Properties.Settings.Default.EnableViewerIgdMouseRotationMode, SO.ApplicationSettings.Properties.Settings.Default.EnableReduceDetailsRotating, 2,
                Viewer3D.GetConfidenceFilter());
        }

        /// <summary>
        /// Collapses the slide panel in MVR
        /// </summary>
        /// <param name="sender">ViewControlProvider the message was sent from</param>
        private void OnMVRCollapseSlidePanel(ViewControlProvider sender)
        {
            // The null check lets this run safely when no slide panel exists.
            if (ToothBowButtonSlidePanel != null)
            {
                ToothBowButtonSlidePanel.Collapse = true;
            }
        }

        private void ConnectMultiViewRegistrationEvents(bool withStatusEvents)
        {
            // This guard keeps each group subscribed only once. Without it, a repeated
            // registration start would add the same handlers again.
            if (m_MVRConnected)
            {
                log.Debug("MultiViewRegistration already active!");
                return;
            }

            ConnectMVRWorkflowButtons();
            ConnectMVRGeneralButtons();
            ConnectMVRButtonStatusEvents();
            ConnectMVRProgressEvents();

            // Status events are optional; the MultiDie registration handler passes true.
            if (withStatusEvents)
            {
                ConnectMVRStatusEvents();
            }

            // The flag is set only after all groups are connected.
            m_MVRConnected = true;
        }

        private void DisconnectMultiViewRegistrationEvents()
        {
            if (!m_MVRConnected)
            {
                log.Debug("MultiViewRegistration already inactive!");
                return;
            }

            // Removes the groups in the same order as connect. Status events are always removed,
            // whether or not connect added them.
            DisconnectMVRWorkflowButtons();
            DisconnectMVRGeneralButtons();
            DisconnectMVRButtonStatusEvents();
            DisconnectMVRProgressEvents();
            DisconnectMVRStatusEvents();

            m_MVRConnected = false;
        }

        private void ConnectMVRWorkflowButtons()
        {
            // Handler delegates are kept in fields so DisconnectMVRWorkflowButtons removes these
            // exact instances from ContinueAction, the abort buttons and the adapter events.
            m_OnNextClickedHandler = m_multiViewUIAdapter.OnNextClicked;
            ContinueAction += m_OnNextClickedHandler;

            m_OnCancelClickedHandler = m_multiViewUIAdapter.OnCancelClicked;

            // Either abort button may be absent; each one that exists is wired to cancel.
            if (ButtonAbortWithDynamicVisibility != null)
            {
                ButtonAbortWithDynamicVisibility.Click += m_OnCancelClickedHandler;
            }

            if (ButtonAbort != null)
            {
                ButtonAbort.Click += m_OnCancelClickedHandler;
            }

            // The adapter's Next and Cancel enabled states drive the window's Continue and Abort
            // buttons. ConnectMVRButtonStatusEvents adds a second subscriber to the same two
            // events.
            m_ButtonContinueChangedEnabledHandler = MVRButtonContinueChangeEnabled;
            m_multiViewUIAdapter.NextBtnStateChanged += m_ButtonContinueChangedEnabledHandler;

            m_ButtonAbortChangeEnabledHandler = OnButtonAbortChangeEnabled;
            m_multiViewUIAdapter.CancelBtnStateChanged += m_ButtonAbortChangeEnabledHandler;
        }

        private void ConnectMVRGeneralButtons()
        {
            // This guard is separate from m_MVRConnected, so the general buttons are wired at most
            // once.
            if (m_MVRGeneralButtonsConnected)
            {
                log.Debug("m_MVRGeneralButtonsConnected already inactive!");
                return;
            }

            // Each lambda is stored in a field because writing the same lambda again creates a
            // different delegate that would not unsubscribe. DisconnectMVRGeneralButtons removes
            // these stored instances.
            m_changeViewDirectionToFrontHandler = (a, b) =>
            {
                m_multiViewControlProvider.ChangeViewDirection(Multi3DViewerControlProvider.ViewDirection.Front);
            };

            m_changeViewDirectionToBackHandler = (a, b) =>
            {
                m_multiViewControlProvider.ChangeViewDirection(Multi3DViewerControlProvider.ViewDirection.Back);
            };

            m_changeViewDirectionToLeftHandler = (a, b) =>
            {
                m_multiViewControlProvider.ChangeViewDirection(Multi3DViewerControlProvider.ViewDirection.Left);
            };

            m_changeViewDirectionToRightHandler = (a, b) =>
            {
                m_multiViewControlProvider.ChangeViewDirection(Multi3DViewerControlProvider.ViewDirection.Right);
            };

            m_changeViewDirectionToTopHandler = (a, b) =>
            {
                m_multiViewControlProvider.ChangeViewDirection(Multi3DViewerControlProvider.ViewDirection.Top);
            };

            m_changeViewDirectionToBottomHandler = (a, b) =>
            {
                m_multiViewControlProvider.ChangeViewDirection(Multi3DViewerControlProvider.ViewDirection.Bottom);
            };

            // The six view buttons map one-to-one to the provider's view directions.
            ButtonViewFront.Click += m_changeViewDirectionToFrontHandler;
            ButtonViewBack.Click += m_changeViewDirectionToBackHandler;
            ButtonViewLeft.Click += m_changeViewDirectionToLeftHandler;
            ButtonViewRight.Click += m_changeViewDirectionToRightHandler;
            ButtonViewTop.Click += m_changeViewDirectionToTopHandler;
            ButtonViewBottom.Click += m_changeViewDirectionToBottomHandler;

            m_changeRotationModeXHandler = (a, b) =>
            {
                m_multiViewControlProvider.ChangeRotationMode(Multi3DViewerControlProvider.RotationMode.X);
            };

            m_changeRotationModeYHandler = (a, b) =>
            {
                m_multiViewControlProvider.ChangeRotationMode(Multi3DViewerControlProvider.RotationMode.Y);
            };

            m_changeRotationModeZHandler = (a, b) =>
            {
                m_multiViewControlProvider.ChangeRotationMode(Multi3DViewerControlProvider.RotationMode.Z);
            };

            m_changeRotationModeAllHandler = (a, b) =>
            {
                m_multiViewControlProvider.ChangeRotationMode(Multi3DViewerControlProvider.RotationMode.All);
            };

            // The rotation buttons select rotation about X, Y, Z or all axes.
            ButtonRotateAroundXAxis.Click += m_changeRotationModeXHandler;
            ButtonRotateAroundYAxis.Click += m_changeRotationModeYHandler;
            ButtonRotateAroundZAxis.Click += m_changeRotationModeZHandler;
            ButtonRotateAroundAllAxis.Click += m_changeRotationModeAllHandler;

            m_changeRenderModePointsHandler = (a, b) =>
            {
                m_multiViewControlProvider.ChangeRenderMode(Multi3DViewerControlProvider.RenderMode.Points);
            };

            m_changeRenderModeTrianglesHandler = (a, b) =>
            {
                m_multiViewControlProvider.ChangeRenderMode(Multi3DViewerControlProvider.RenderMode.Triangle);
            };

            m_changeRenderModeFlatHandler = (a, b) =>
            {
                m_multiViewControlProvider.ChangeRenderMode(Multi3DViewerControlProvider.RenderMode.Flat);
            };

            m_changeRenderModeGouraudHandler = (a, b) =>
            {
                m_multiViewControlProvider.ChangeRenderMode(Multi3DViewerControlProvider.RenderMode.Gouraud);
            };

            // While connected, the draw-mode menu items set the MVR provider's render mode:
            // Points, Triangle, Flat or Gouraud.
            MenuItemDrawModePoints.Click += m_changeRenderModePointsHandler;
            MenuItemDrawModeTriangles.Click += m_changeRenderModeTrianglesHandler;
            MenuItemDrawModeFlatShaded.Click += m_changeRenderModeFlatHandler;
            MenuItemDrawModeGouraudShaded.Click += m_changeRenderModeGouraudHandler;
            // The flag is set last, after all fourteen subscriptions.
            m_MVRGeneralButtonsConnected = true;
        }

        private void ConnectMVRStatusEvents()
        {
            // The same four handlers serve both the StatusChanged and the MessageThrown event
            // families, so either kind of update lands in the same status slot.
            m_updateWaitStatusMessageHandler = DisplayOnlyWaitStatusMessage;
            m_updateHintStatusMessageHandler = DisplayOnlyHintStatusMessage;
            m_updateNextStepStatusMessageHandler = DisplayOnlyNextStepStatusMessage;
            m_updateTaskFinishedStatusMessageHandler = DisplayOnlyTaskFinishedStatusMessage;

            m_multiViewUIAdapter.WaitStatusChanged += m_updateWaitStatusMessageHandler;
            m_multiViewUIAdapter.HintStatusChanged += m_updateHintStatusMessageHandler;
            m_multiViewUIAdapter.NextStepStatusChanged += m_updateNextStepStatusMessageHandler;
            m_multiViewUIAdapter.TaskFinishedStatusChanged += m_updateTaskFinishedStatusMessageHandler;

            m_multiViewUIAdapter.WaitMessageThrown += m_updateWaitStatusMessageHandler;
            m_multiViewUIAdapter.HintMessageThrown += m_updateHintStatusMessageHandler;
            m_multiViewUIAdapter.NextStepMessageThrown += m_updateNextStepStatusMessageHandler;
            m_multiViewUIAdapter.TaskFinishedMessageThrown += m_updateTaskFinishedStatusMessageHandler;

            // StatusChanged switches the trash bin and Continue by message tag; IsBusyChanged
            // drives the meshing animation.
            m_multiViewUIAdapter.StatusChanged += OnMVRStateChanged;
            m_multiViewUIAdapter.IsBusyChanged += OnMVRBusyChanged;
        }

        private void ConnectMVRButtonStatusEvents()
        {
            // Any change to the Next or Cancel state triggers a full status update; the bool value
            // is ignored.
            m_mvrStatusUpdateHandler = (object _, bool _) =>
            {
                DoStatusUpdate();
            };

            // Kept in a field so DisconnectMVRButtonStatusEvents can remove it; that method also
            // sets the field to null.
            m_multiViewUIAdapter.NextBtnStateChanged += m_mvrStatusUpdateHandler;
            m_multiViewUIAdapter.CancelBtnStateChanged += m_mvrStatusUpdateHandler;
        }

        /// <summary>
        /// Connects the fromMVRprogress events to the mainWindow
        /// </summary>
        private void ConnectMVRProgressEvents()
        {
            // Progress goes to OnMVROrIntercuspProgressChanged, and bar visibility to
            // OnProgressBarVisibilityChanged, until DisconnectMVRProgressEvents removes them.
            m_progressChangedHandler = OnMVROrIntercuspProgressChanged;
            m_progressBarVisibilityChangedHandler = OnProgressBarVisibilityChanged;

            m_multiViewUIAdapter.ProgressChanged += m_progressChangedHandler;
            m_multiViewUIAdapter.ShowProgressBarChanged += m_progressBarVisibilityChangedHandler;
        }

        public void OnMVRStateChanged(object sender, MVREventArgs args)
        {
            if (MelbeRix.EventHandling.InvokeOnlyIfRequired(this, OnMVRStateChanged, sender, args))
            {
                return;
            }

            // These are prefix tests. Any tag starting with MVR_DOUBLE_VIEW_REG or
            // MVR_POSTPROCESSING, such as MVR_DOUBLE_VIEW_REG_DBLCLICK, disables the trash bin.
            // Any MVR_VERIFY_RESULT variant, including _MDPLUS and _VESTI, enables it and
            // Continue. Other tags change nothing.
            if (args.MessageTag.StartsWith("MVR_DOUBLE_VIEW_REG") || args.MessageTag.StartsWith("MVR_POSTPROCESSING"))
            {
                EnableTrashBin(false);
            }
            else if (args.MessageTag.StartsWith("MVR_VERIFY_RESULT"))
            {
                EnableTrashBin(true);
                EnableContinueButton(true);
            }
        }
        public void OnMVRBusyChanged(object sender, bool isBusy)
        {
            if (MelbeRix.EventHandling.InvokeOnlyIfRequired(this, OnMVRBusyChanged, sender, isBusy))
            {
                return;
            }
            // Only the busy case is handled; when isBusy is false, the scanner UI state is left as
            // it is.
            if (isBusy)
            {
                // MeshingAnimationRunning is entered only when the setting is on, the scanner UI
                // supports that state and it is not already current. In every other case,
                // including when it is already running, the plain MeshingAnimation state is
                // entered.
                if (SO.ApplicationSettings.Properties.Settings.Default.EnableMeshingAnimation &&
                    m_scannerUserInterface.SupportsState(ScannerUserInterface.State.MeshingAnimationRunning) &&
                    m_scannerUserInterface.CurrentState != ScannerUserInterface.State.MeshingAnimationRunning)
                {
                    m_scannerUserInterface.EnterState(
                        ScannerUserInterface.State.MeshingAnimationRunning);
                    return;
                }

                m_scannerUserInterface.EnterState(
                    ScannerUserInterface.State.MeshingAnimation);
            }
        }

        private void DisconnectMVRWorkflowButtons()
        {
            // Removes the instances stored by ConnectMVRWorkflowButtons, with the same null checks
            // on the abort buttons.
            ContinueAction -= m_OnNextClickedHandler;

            if (ButtonAbortWithDynamicVisibility != null)
            {
                ButtonAbortWithDynamicVisibility.Click -= m_OnCancelClickedHandler;
            }

            if (ButtonAbort != null)
            {
                ButtonAbort.Click -= m_OnCancelClickedHandler;
            }

            m_multiViewUIAdapter.NextBtnStateChanged -= m_ButtonContinueChangedEnabledHandler;
            m_multiViewUIAdapter.CancelBtnStateChanged -= m_ButtonAbortChangeEnabledHandler;
        }

        private void DisconnectMVRGeneralButtons()
        {
            // Returns early when the general buttons are not connected, so the stored lambdas are
            // not removed twice.
            if (!m_MVRGeneralButtonsConnected)
            {
                log.Debug("m_MVRGeneralButtonsConnected already inactive!");
                return;
            }

            ButtonViewFront.Click -= m_changeViewDirectionToFrontHandler;
            ButtonViewBack.Click -= m_changeViewDirectionToBackHandler;
            ButtonViewLeft.Click -= m_changeViewDirectionToLeftHandler;
            ButtonViewRight.Click -= m_changeViewDirectionToRightHandler;
            ButtonViewTop.Click -= m_changeViewDirectionToTopHandler;
            ButtonViewBottom.Click -= m_changeViewDirectionToBottomHandler;
            MenuItemDrawModePoints.Click -= m_changeRenderModePointsHandler;
            MenuItemDrawModeTriangles.Click -= m_changeRenderModeTrianglesHandler;
            MenuItemDrawModeFlatShaded.Click -= m_changeRenderModeFlatHandler;
            MenuItemDrawModeGouraudShaded.Click -= m_changeRenderModeGouraudHandler;
            ButtonRotateAroundXAxis.Click -= m_changeRotationModeXHandler;
            ButtonRotateAroundYAxis.Click -= m_changeRotationModeYHandler;
            ButtonRotateAroundZAxis.Click -= m_changeRotationModeZHandler;
            ButtonRotateAroundAllAxis.Click -= m_changeRotationModeAllHandler;

            m_MVRGeneralButtonsConnected = false;
        }

        private void DisconnectMVRStatusEvents()
        {
            // Removal uses the handler fields, which still hold the delegates from the last
            // ConnectMVRStatusEvents call.
            m_multiViewUIAdapter.WaitStatusChanged -= m_updateWaitStatusMessageHandler;
            m_multiViewUIAdapter.HintStatusChanged -= m_updateHintStatusMessageHandler;
            m_multiViewUIAdapter.NextStepStatusChanged -= m_updateNextStepStatusMessageHandler;
            m_multiViewUIAdapter.TaskFinishedStatusChanged -= m_updateTaskFinishedStatusMessageHandler;

            m_multiViewUIAdapter.WaitMessageThrown -= m_updateWaitStatusMessageHandler;
            m_multiViewUIAdapter.HintMessageThrown -= m_updateHintStatusMessageHandler;
            m_multiViewUIAdapter.NextStepMessageThrown -= m_updateNextStepStatusMessageHandler;
            m_multiViewUIAdapter.TaskFinishedMessageThrown -= m_updateTaskFinishedStatusMessageHandler;

            m_multiViewUIAdapter.StatusChanged -= OnMVRStateChanged;
            m_multiViewUIAdapter.IsBusyChanged -= OnMVRBusyChanged;
        }

        private void DisconnectMVRButtonStatusEvents()
        {
            m_multiViewUIAdapter.NextBtnStateChanged -= m_mvrStatusUpdateHandler;
            m_multiViewUIAdapter.CancelBtnStateChanged -= m_mvrStatusUpdateHandler;
            // Setting the field to null leaves no stale delegate behind; the next connect creates
            // a fresh one.
            m_mvrStatusUpdateHandler = null;
        }

        /// <summary>
        /// Disconnects the fromMVRprogress events from the mainWindow
        /// </summary>
        private void DisconnectMVRProgressEvents()
        {
            m_multiViewUIAdapter.ProgressChanged -= m_progressChangedHandler;
            m_multiViewUIAdapter.ShowProgressBarChanged -= m_progressBarVisibilityChangedHandler;
        }

    }
}
