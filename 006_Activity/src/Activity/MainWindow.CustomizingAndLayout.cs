/*
 * Creates the main window's buttons, panels and menus and places them into their containers, in
 * one of two arrangements chosen by isLayoutAG. The customize and Create methods construct
 * controls into the form's fields and pass each one to AG.Customization.Apply with its field name,
 * caption and tooltip from s_resources. The layout methods only move controls that already exist
 * into panels and menus. Because of this, call order matters: customizeActionsPanel must run
 * before customizeViewerToolbar and layoutSideBarMenus, customizeWizardPanel before
 * layoutSideBarMenus, and CreateWorkflowTabPanel before layoutSideBarMenus when isLayoutAG is
 * true.
 */
using ActivityGUIElements.FlatGUI;
using Automation;
using FlatGUIFramework;
using MultiViewRegistration;
using SO;
using SO.ApplicationSettings.Oem;
using SO.ApplicationSettings.Runtime;
using SO.Licensing;
using SO.ScannerInfo;
using SO.SocketCommunication;
using scModeling = ScanModeling;
using SO.Resources;
using SO.Utils;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using Thread = System.Threading.Thread;
using ThreadState = System.Threading.ThreadState;
using SO.SensorInfo;
using Activity.Views.So;
using Microsoft.Win32;
using Multi3DViewerRegistrationAdapter;
using System.Diagnostics.CodeAnalysis;
using SO.Version;
using SO.Logging;
using System.Windows;
using Activity.ViewModels;
using MessageBox = System.Windows.Forms.MessageBox;
using Activity.Views.Ag;

using AG = ActivityGUIElements.FlatGUI;

namespace Activity
{
	internal partial class MainWindow : AG.WindowStateHandledForm, IAutomationClient, IProjectFolderProjectExecutorClient, IProjectExecutorClient, IDentalProjectExecutorClient, INorviZaProjectExecutorClient, ISelnoTiaProjectExecutorClient, ISocketCommunicationClient
	{
		/// <summary>
		/// Builds the four rotation radio buttons and the seven view buttons. When isLayoutAG is
		/// true, every caption except the view cube's is passed as empty, so these buttons show no
		/// text, but they still get a tooltip.
		/// </summary>
		private void customizeSideBarViewAndRotationButtons() {
			ButtonRotateAroundXAxis = new AG.FlatRadioButton();
			AG.Customization.Apply(nameof(ButtonRotateAroundXAxis), ButtonRotateAroundXAxis, isLayoutAG ? String.Empty : s_resources.VIEWER_AXIS_X, s_resources.VIEWER_AXIS_X_TOOLTIP);

			ButtonRotateAroundYAxis = new AG.FlatRadioButton();
			AG.Customization.Apply(nameof(ButtonRotateAroundYAxis), ButtonRotateAroundYAxis, isLayoutAG ? String.Empty : s_resources.VIEWER_AXIS_Y, s_resources.VIEWER_AXIS_Y_TOOLTIP);

			ButtonRotateAroundZAxis = new AG.FlatRadioButton();
			AG.Customization.Apply(nameof(ButtonRotateAroundZAxis), ButtonRotateAroundZAxis, isLayoutAG ? String.Empty : s_resources.VIEWER_AXIS_Z, s_resources.VIEWER_AXIS_Z_TOOLTIP);

			ButtonRotateAroundAllAxis = new AG.FlatRadioButton();
			AG.Customization.Apply(nameof(ButtonRotateAroundAllAxis), ButtonRotateAroundAllAxis, isLayoutAG ? String.Empty : s_resources.VIEWER_AXIS_ALL, s_resources.VIEWER_AXIS_ALL_TOOLTIP);

			// All four buttons are given the same list instance, so they form one radio group. A
			// button left out of this assignment would be outside that group.
			List<FlatRadioButton> buttons = FlatRadioButton.CreateGroup();
			ButtonRotateAroundXAxis.RadioButtonsGroup = buttons;
			ButtonRotateAroundYAxis.RadioButtonsGroup = buttons;
			ButtonRotateAroundZAxis.RadioButtonsGroup = buttons;
			ButtonRotateAroundAllAxis.RadioButtonsGroup = buttons;

			ButtonViewCube = new AG.FlatImageButton();
			// The view cube gets an empty caption and an empty tooltip in both layouts.
			AG.Customization.Apply(nameof(ButtonViewCube), ButtonViewCube, string.Empty, string.Empty);

			ButtonViewFront = new AG.FlatImageButton();
			AG.Customization.Apply(nameof(ButtonViewFront), ButtonViewFront, isLayoutAG ? String.Empty : s_resources.VIEWMODE_FRONT, s_resources.VIEWMODE_FRONT_TOOLTIP);

			ButtonViewBack = new AG.FlatImageButton();
			AG.Customization.Apply(nameof(ButtonViewBack), ButtonViewBack, isLayoutAG ? String.Empty : s_resources.VIEWMODE_BACK, s_resources.VIEWMODE_BACK_TOOLTIP);

			ButtonViewLeft = new AG.FlatImageButton();
			AG.Customization.Apply(nameof(ButtonViewLeft), ButtonViewLeft, isLayoutAG ? String.Empty : s_resources.Left, s_resources.VIEWMODE_LEFT_TOOLTIP);

			ButtonViewRight = new AG.FlatImageButton();
			AG.Customization.Apply(nameof(ButtonViewRight), ButtonViewRight, isLayoutAG ? String.Empty : s_resources.Right, s_resources.VIEWMODE_RIGHT_TOOLTIP);

			ButtonViewTop = new AG.FlatImageButton();
			AG.Customization.Apply(nameof(ButtonViewTop), ButtonViewTop, isLayoutAG ? String.Empty : s_resources.VIEWMODE_TOP, s_resources.VIEWMODE_TOP_TOOLTIP);

			ButtonViewBottom = new AG.FlatImageButton();
			AG.Customization.Apply(nameof(ButtonViewBottom), ButtonViewBottom, isLayoutAG ? String.Empty : s_resources.VIEWMODE_BOTTOM, s_resources.VIEWMODE_BOTTOM_TOOLTIP);
		}

		/// <summary>
		/// Builds the actions panel, the trigger and filler panels, and the action buttons. Several
		/// of these buttons are later reused by the viewer toolbar and the side-bar menus.
		/// </summary>
		private void customizeActionsPanel() {
			ActionsPanel = new AG.FlatPanel {
				Name = nameof(ActionsPanel)
			};
			AG.Customization.Apply(ActionsPanel);

			// This test uses OemSettings.IsAG rather than isLayoutAG, so the handler depends on
			// the OEM setting and not on the layout flag.
			if (OemSettings.IsAG) {
				ActionsPanel.VisibleChanged += UpdateScanPanelContainerPosition;
			}

			ShowActionsTriggerPanel = new AG.FlatPanel {
				Name = nameof(ShowActionsTriggerPanel)
			};
			AG.Customization.Apply(ShowActionsTriggerPanel);

			WizardDummyFiller = new Panel {
				Name = nameof(WizardDummyFiller)
			};
			AG.Customization.Apply(WizardDummyFiller);

			ButtonRescanMode = new AG.FlatImageButton();
			AG.Customization.Apply(nameof(ButtonRescanMode), ButtonRescanMode, s_resources.BUTTONTEXT_RESCANMODE, s_resources.START_RESCAN_MODE);

			ButtonMeasurement = new AG.FlatImageButton();
			AG.Customization.Apply(nameof(ButtonMeasurement), ButtonMeasurement, s_resources.Scan, s_resources.ButtonPerformRescanToolTip);

			// Both rescan buttons are always constructed, so the fields are never null. Under IsAG
			// they skip customization, and the viewer toolbar that lists them returns early in
			// that case, so they are not added there either.
			ButtonPerformRescanSequence = new AG.FlatImageButton();
			ButtonPerform360DegreeRescan = new AG.FlatImageButton();
			if (! SO.ApplicationSettings.Oem.OemSettings.IsAG) {
				AG.Customization.Apply(nameof(ButtonPerformRescanSequence), ButtonPerformRescanSequence, s_resources.ButtonPerformRescanSequence, s_resources.ButtonPerformRescanSequenceToolTip);

				AG.Customization.Apply(nameof(ButtonPerform360DegreeRescan), ButtonPerform360DegreeRescan, s_resources.ButtonPerform360DegreeRescan, s_resources.ButtonPerform360DegreeRescanToolTip);
			}

			// Unlike its siblings, the undo button also gets its Name set in the initializer
			// before Apply is called.
			ButtonUndo = new FlatImageButtonLinked {
				Name = nameof(ButtonUndo)
			};

			AG.Customization.Apply(nameof(ButtonUndo), ButtonUndo, s_resources.Undo, s_resources.UndoToolTip);

			ButtonCutInner = new FlatImageButtonLinked();
			AG.Customization.Apply(nameof(ButtonCutInner), ButtonCutInner, s_resources.CutInwards, s_resources.CutInwardsToolTip);

			ButtonCutOuter = new FlatImageButtonLinked();
			AG.Customization.Apply(nameof(ButtonCutOuter), ButtonCutOuter, s_resources.CutOutwards, s_resources.CutOutwardsToolTip);

			ButtonCutInsideDepth = new FlatImageButtonLinked();
			AG.Customization.Apply(nameof(ButtonCutInsideDepth), ButtonCutInsideDepth, s_resources.CutSurface, s_resources.CutSurfaceToolTip);

			ButtonFillHoles = new FlatImageButton();
			AG.Customization.Apply(nameof(ButtonFillHoles), ButtonFillHoles, s_resources.ButtonFillHoles, s_resources.ButtonFillHolesToolTip);

			ButtonSave = new FlatImageButtonLinked();
			AG.Customization.Apply(nameof(ButtonSave), ButtonSave, s_resources.Save, s_resources.SaveToolTip);

			ButtonAddScan = new AG.FlatImageButton();
			AG.Customization.Apply(nameof(ButtonAddScan), ButtonAddScan, s_resources.AdditionalScansMenu_AddScan, s_resources.AdditionalScansMenu_AddScan_Tooltip);

			ButtonAddMultiCaseScan = new AG.FlatImageButton();
			AG.Customization.Apply(nameof(ButtonAddMultiCaseScan), ButtonAddMultiCaseScan, s_resources.AdditionalScansMenu_AddMultiObjectScan, s_resources.AdditionalScansMenu_AddMultiObjectScan_Tooltip);

			ButtonAddOcclusionScan = new AG.FlatImageButton();
			AG.Customization.Apply(nameof(ButtonAddOcclusionScan), ButtonAddOcclusionScan, s_resources.OcclusionMenuItem, s_resources.AdditionalScansMenu_AddOcclusionScan_Tooltip);

			ButtonAddArticulatorScan = new AG.FlatImageButton();
			AG.Customization.Apply(nameof(ButtonAddArticulatorScan), ButtonAddArticulatorScan, s_resources.ArticulatorMenuItem, s_resources.AdditionalScansMenu_AddArticulatorScan_Tooltip);

			ButtonCombineMesh = new AG.FlatImageButton();
			// Combine and invert mesh each use the same resource string for both caption and
			// tooltip.
			AG.Customization.Apply(nameof(ButtonCombineMesh), ButtonCombineMesh, s_resources.AdditionalScansMenu_CombineMesh, s_resources.AdditionalScansMenu_CombineMesh);

			ButtonInvertMesh = new AG.FlatImageButton();
			AG.Customization.Apply(nameof(ButtonInvertMesh), ButtonInvertMesh, s_resources.AdditionalScansMenu_InvertMesh, s_resources.AdditionalScansMenu_InvertMesh);
		}

		/// <summary>
		/// Fills the viewer toolbar with the scan, cut and edit buttons created in
		/// customizeActionsPanel, so that method must already have run. Otherwise the list would
		/// hold null entries.
		/// </summary>
		private void customizeViewerToolbar() {
			// Each call returns a new disabled one-pixel-wide, 30-pixel-high button in the
			// toolbar's border colour, which acts as a divider. A fresh instance is needed per
			// slot because a WinForms control can have only one parent: reusing one instance would
			// move it instead of adding a second divider.
			FlatImageButton separator() {
				var i = new FlatImageButton {
					Enabled = false,
					Size = new System.Drawing.Size(1, 30),
					BackColor = ViewerToolbar.BorderColor,
					Padding = new Padding(2),
					Margin = new Padding(5),
					Anchor = AnchorStyles.None
				};

				return i;
			}

			// The toolbar is constructed before the IsAG check, so the field is non-null in both
			// cases. Under IsAG it stays empty and is never customized.
			ViewerToolbar = new FlatToolBar(System.Windows.Forms.FlowDirection.LeftToRight);
			if (OemSettings.IsAG) {
				return;
			}

			AG.Customization.Apply(nameof(ViewerToolbar), ViewerToolbar);

			// Controls appear in list order because the toolbar flows LeftToRight. The two
			// separators split the row into three groups: four scan buttons, three cut buttons,
			// then undo, fill holes and save.
			var toolbarButtons = new List<FlatImageButton> {
				ButtonRescanMode,
				ButtonMeasurement,
				ButtonPerformRescanSequence,
				ButtonPerform360DegreeRescan,
				separator(),				
				ButtonCutInner,
				ButtonCutOuter,
				ButtonCutInsideDepth,
				separator(),
				ButtonUndo,
				ButtonFillHoles,
				ButtonSave			
			};
			for (var i = 0; i < toolbarButtons.Count; i++) {
				var button = toolbarButtons[i];
				// Clearing Text turns these into image-only buttons. Because they are the same
				// instances customized earlier, this also removes the captions that Apply gave
				// them.
				button.Text = "";
				ViewerToolbar.Controls.Add(button);
			}
		}

		/// <summary>
		/// Builds the wizard panel, progress bar and the matching, result, continue, abort, delete
		/// and finish buttons, using several isLayoutAG branches.
		/// </summary>
		private void customizeWizardPanel() {
			WizardPanel = new AG.FlatPanel {
				Name = nameof(WizardPanel)
			};
			AG.Customization.Apply(WizardPanel);

			// The SelnoTia area panel and ButtonFinalizeNew are created here only when isLayoutAG
			// is false. Code that touches them in the other layout must allow for them being
			// unset.
			if (!isLayoutAG) {
				SelnoTiaWizardAreaPanel = new AG.FlatPanel {
					Name = nameof(SelnoTiaWizardAreaPanel)
				};
				AG.Customization.Apply(SelnoTiaWizardAreaPanel);

				ButtonFinalizeNew = new AG.FlatImageButton {
					Visible = false,
					Enabled = false
				};
				AG.Customization.Apply(nameof(ButtonFinalizeNew), ButtonFinalizeNew, string.Empty, s_resources.FinalizeProject);
			}

			FlatProgress = new AG.FlatProgressBar {
				Name = nameof(FlatProgress)
			};
			AG.Customization.Apply(FlatProgress);

			ButtonMatching = new AG.FlatImageButton();
			// The caption rule is the reverse of the side-bar buttons: matching shows text only
			// when isLayoutAG is true.
			AG.Customization.Apply(nameof(ButtonMatching), ButtonMatching, isLayoutAG ? s_resources.Matching : string.Empty, s_resources.StartMatching);

			ButtonShowResult = new FlatImageButtonLinked();
			AG.Customization.Apply(nameof(ButtonShowResult), ButtonShowResult, string.Empty, s_resources.SHOW_RESULT);

			ButtonShowResultBorderedDummy = new AG.FlatPanel();
			AG.Customization.Apply(nameof(ButtonShowResultBorderedDummy), ButtonShowResultBorderedDummy);

			ButtonContinue = new AG.FlatImageButton();
			AG.Customization.Apply(nameof(ButtonContinue), ButtonContinue, isLayoutAG ? s_resources.Continue : string.Empty, s_resources.GeneralContinueMessage);
			// Continue starts disabled, and abort (below) starts hidden. Both begin inactive until
			// other code changes them.
			ButtonContinue.Enabled = false;

			ButtonAbortWithDynamicVisibility = new AG.FlatImageButton();
			AG.Customization.Apply(nameof(ButtonAbortWithDynamicVisibility), ButtonAbortWithDynamicVisibility, s_resources.CancelButton, s_resources.CancelButton);

			ButtonAbortWithDynamicVisibility.Visible = false;

			// ButtonDeleteMesh is created here but placed in the modify-mesh menu by
			// layoutSideBarMenus in the standard layout.
			ButtonDeleteMesh = new AG.FlatImageButton();
			AG.Customization.Apply(nameof(ButtonDeleteMesh), ButtonDeleteMesh, s_resources.DeleteMatching, s_resources.DeleteMatching);

			if (!isLayoutAG) {
				ButtonAbort = new AG.FlatImageButton();
				AG.Customization.Apply(nameof(ButtonAbort), ButtonAbort, string.Empty, s_resources.Tooltip_Abort);
			}

			ButtonFinishProject = new AG.FlatImageButton();
			AG.Customization.Apply(nameof(ButtonFinishProject), ButtonFinishProject, s_resources.FinalizeProject, s_resources.PressFinishProject);
		}

		/// <summary>
		/// Returns one of two IWorkflowSelectionControl implementations, both bound to m_tabListVm.
		/// The isLayoutAG branch also wires the scan tabs container, its title label and the
		/// options button.
		/// </summary>
		private IWorkflowSelectionControl CreateWorkflowTabPanel() {
			if (!isLayoutAG) {
				var soPanel = new Views.So.WorkflowTabPanel(m_tabListVm);
				AG.Customization.Apply("WorkflowTabPanel", soPanel);
				return soPanel;
			}

			var agPanel = new Views.Ag.WorkflowTabPanel(m_tabListVm);
			AG.Customization.Apply("WorkflowScanTabsTopDownLayoutPanel", agPanel);
			AG.Customization.Apply("WorkflowScanTabsTopDownLayoutPanelVerticalScroll", agPanel.VerticalScrollbar);
			// ScanTabsContainer, ScanTabsContainerTitleLabel, ButtonOpenAddScanMenu,
			// ButtonScanTabsOptions and ScanPanelContainer are used but not created here, so they
			// must already exist. Only FlatToolMenuScanTabsOptions is built in this method.
			AG.Customization.Apply(nameof(ScanTabsContainer), ScanTabsContainer);
			ScanTabsContainerTitleLabel.Name = nameof(ScanTabsContainerTitleLabel);
			AG.Customization.Apply(ScanTabsContainerTitleLabel, s_resources.PatientLabel);
			FlatToolMenuScanTabsOptions = new AG.FlatToolMenu();
			AG.Customization.Apply(nameof(FlatToolMenuScanTabsOptions), FlatToolMenuScanTabsOptions);

			// The options button mirrors the enabled state of the add-scan button, which
			// layoutSideBarMenus places inside the options menu.
			ButtonOpenAddScanMenu.EnabledChanged += (o, e) => {
				ButtonScanTabsOptions.Enabled = ButtonOpenAddScanMenu.Enabled;
			};

			AG.Customization.Apply(nameof(ButtonScanTabsOptions), ButtonScanTabsOptions, string.Empty, s_resources.AdditionalScansMenu_Tooltip);
			// Clicking the options button toggles its menu through defaultShowHide.
			ButtonScanTabsOptions.Click += (a, b) => {
				defaultShowHide(FlatToolMenuScanTabsOptions, ButtonScanTabsOptions);
			};

			// The panel, the title label and the options button are added in this order to
			// ScanTabsContainer.
			ScanTabsContainer.Controls.Add(agPanel);
			ScanTabsContainer.Controls.Add(ScanTabsContainerTitleLabel);
			ScanTabsContainer.Controls.Add(ButtonScanTabsOptions);

			// Make sure that the workflow tab panel always keeps itself tidied up 
			SizeChanged += (_, _) => { agPanel.UpdateMaximumSize(ScanPanelContainer.Top); };
			// Both the form's resize and the scan panel container's move recompute the tab panel's
			// maximum size from the container's current Top.
			ScanPanelContainer.LocationChanged += (_, _) => { agPanel.UpdateMaximumSize(ScanPanelContainer.Top); };

			return agPanel;
		}

		/// <summary>
		/// Returns a new NewInfoPanel only in the standard layout. When isLayoutAG is true it
		/// returns null, which callers must handle.
		/// </summary>
		private NewInfoPanel CreateInfoPanel() {
			if (!isLayoutAG) {
				return new NewInfoPanel();
			}
			return null;
		}

		/// <summary>
		/// The four info buttons get empty captions and empty tooltips.
		/// </summary>
		private void customizeInfoButtons() {
			InfoButtonTaskFinished = new AG.FlatImageButton();
			AG.Customization.Apply(nameof(InfoButtonTaskFinished), InfoButtonTaskFinished, string.Empty, string.Empty);

			InfoButtonHints = new AG.FlatImageButton();
			AG.Customization.Apply(nameof(InfoButtonHints), InfoButtonHints, string.Empty, string.Empty);

			InfoButtonNextStep = new AG.FlatImageButton();
			AG.Customization.Apply(nameof(InfoButtonNextStep), InfoButtonNextStep, string.Empty, string.Empty);

			InfoButtonWait = new AG.FlatImageButton();
			AG.Customization.Apply(nameof(InfoButtonWait), InfoButtonWait, string.Empty, string.Empty);
		}

		/// <summary>
		/// Adds the project header and its title/value label pairs for patient, dentist, technician
		/// and project ID. The technician pair is added only when isLayoutAG is true.
		/// </summary>
		private void layoutProjectPanel() {
			ProjectPanel.Controls.Add(ProjectPanelHeaderLabel);

			ProjectPanel.Controls.Add(PatientTitleLabel);
			ProjectPanel.Controls.Add(PatientNameLabel);

			ProjectPanel.Controls.Add(DentistTitleLabel);
			ProjectPanel.Controls.Add(DentistNameLabel);

			if (isLayoutAG) {
				ProjectPanel.Controls.Add(TechnicianTitleLabel);
				ProjectPanel.Controls.Add(TechnicianNameLabel);
			}

			ProjectPanel.Controls.Add(ProjectTitleIDLabel);
			ProjectPanel.Controls.Add(ProjectIDLabel);
		}

		/// <summary>
		/// With isLayoutAG, the trash bin, header and scan panel go into ScanPanelContainer, and
		/// the scan panel receives four children including the wizard panel.
		/// </summary>
		private void layoutScanPanel() {
			if (isLayoutAG) {
				ScanPanelContainer.Controls.Add(ButtonTrashBin);
				ScanPanelContainer.Controls.Add(ScanPanelHeaderLabel);
				ScanPanelContainer.Controls.Add(ScanPanel);

				ScanPanel.Controls.Add(MultiCaseContainerPanel);
				ScanPanel.Controls.Add(ScanPanelImageOverlay);
				ScanPanel.Controls.Add(ToothbowPanel);
				ScanPanel.Controls.Add(WizardPanel);
			} else {
				// Project panel and scan panel are added at column 0, rows 0 and 1, so the project
				// panel sits above the scan panel inside the slide panel.
				ToothBowButtonSlidePanel.Controls.Add(ProjectPanel, 0, 0);

				ScanPanel.Controls.Add(MultiCaseContainerPanel);
				ScanPanel.Controls.Add(ToothbowPanel);

				ToothBowButtonSlidePanel.Controls.Add(ScanPanel, 0, 1);
				ToothBowButtonSlidePanel.AutoSize = true;
				ToothBowButtonSlidePanel.ToggleButton = ToothBowButtonSlidePanelButton;

				// In the standard layout the trash bin is not added to any container here and is
				// explicitly hidden.
				ButtonTrashBin.Hide();
			}
		}

		/// <summary>
		/// The partner layout puts the option buttons directly in the side bar. The standard layout
		/// splits them into a large panel and a small panel with the scanner options beside it; settings
		/// and service appear as buttons rather than menu entries.
		/// </summary>
		private void layoutSideBar() {
			if (isLayoutAG) {
				SideBarPanel.Controls.Add(ButtonApplicationOptions);
				SideBarPanel.Controls.Add(ButtonProjectOptions);
				SideBarPanel.Controls.Add(ButtonRenderOptions);
				SideBarPanel.Controls.Add(ButtonScannerOptions);
			} else {
				// The two button panels are added before ButtonScannerOptions, so the scanner
				// options button follows them in SideBarPanel's control order.
				SideBarPanel.Controls.Add(SideBarButtonsPanel);
				SideBarPanel.Controls.Add(SideBarSmallButtonsPanel);
				SideBarSmallButtonsPanel.Controls.Add(ButtonProjectOptions);
				SideBarSmallButtonsPanel.Controls.Add(ButtonApplicationOptions);
				SideBarSmallButtonsPanel.Controls.Add(MenuItemSettings);
				SideBarPanel.Controls.Add(ButtonScannerOptions);
				SideBarButtonsPanel.Controls.Add(ButtonModifyMesh);
				SideBarButtonsPanel.Controls.Add(ButtonAdditionalScans);
				SideBarButtonsPanel.Controls.Add(ButtonPerspectives);
				SideBarButtonsPanel.Controls.Add(MenuItemMoveToService);
			}
		}

		/// <summary>
		/// Fills the application, project, mesh, additional-scan, scanner, render and scan-tab
		/// menus. Which items go in, and where, depends on the layout, the licensing flag and the
		/// device type.
		/// </summary>
		private void layoutSideBarMenus() {
			if (isLayoutAG) {
				FlatToolMenuApplicationOptions.Add(MenuItemSettings);
				FlatToolMenuApplicationOptions.Add(MenuItemAddActivationCode);
				FlatToolMenuApplicationOptions.Add(MenuItemClearOldMeasurements);
				FlatToolMenuApplicationOptions.Add(MenuItemInfo);
			} else {
				FlatToolMenuApplicationOptions.Add(MenuItemCalibration);
				FlatToolMenuApplicationOptions.Add(MenuItemTrafo);
				FlatToolMenuApplicationOptions.Add(MenuItemAddActivationCode);
				// The remove-activation-codes entry is added only when this runtime licensing flag
				// is set.
				if (RuntimeSettings.Instance.UseFlexeraLicensing) {
					FlatToolMenuApplicationOptions.Add(MenuItemRemoveActivationCodes);
				}
				FlatToolMenuApplicationOptions.Add(MenuItemClearOldMeasurements);
				FlatToolMenuApplicationOptions.Add(MenuItemInfo);
			}

			// The project menu receives New and Load here and Export and Close below. The mesh
			// menus in between do not affect the project menu's order, which stays New, Load,
			// Export, Close.
			FlatToolMenuProjectOptions.Add(MenuItemNew);
			FlatToolMenuProjectOptions.Add(MenuItemLoad);
			if (!isLayoutAG) {
				FlatToolMenuModifyMesh.Add(MenuItemCorrectionScan);
				FlatToolMenuModifyMesh.Add(ButtonCombineMesh);
				FlatToolMenuModifyMesh.Add(ButtonInvertMesh);
				FlatToolMenuModifyMesh.Add(ButtonDeleteMesh);

				FlatToolMenuAdditionalScans.Add(ButtonAddScan);
				FlatToolMenuAdditionalScans.Add(ButtonAddMultiCaseScan);
				FlatToolMenuAdditionalScans.Add(ButtonAddOcclusionScan);
				// The articulator scan button is offered only when the current device is not a
				// scan box.
				if (!DeviceInfo.Current.IsScanBox) {
					FlatToolMenuAdditionalScans.Controls.Add(ButtonAddArticulatorScan);
				}
			}
			FlatToolMenuProjectOptions.Add(MenuItemExport);
			FlatToolMenuProjectOptions.Add(MenuItemClose);
			// The two conditions are exact complements: standby goes to the scanner menu in the
			// standard layout, while service, calibration and trafo go there when isLayoutAG is
			// true.
			if (!isLayoutAG) {
				FlatToolMenuScannerOptions.Add(MenuItemGoInStandBy);
			}
			if (isLayoutAG){
				FlatToolMenuScannerOptions.Add(MenuItemMoveToService);
				FlatToolMenuScannerOptions.Add(MenuItemCalibration);
				FlatToolMenuScannerOptions.Add(MenuItemTrafo);
				FlatToolMenuRenderOptions.Add(MenuItemDrawModePoints);
				FlatToolMenuRenderOptions.Add(MenuItemDrawModeTriangles);
				FlatToolMenuRenderOptions.Add(MenuItemDrawModeFlatShaded);
				FlatToolMenuRenderOptions.Add(MenuItemDrawModeGouraudShaded);

				// ButtonOpenAddScanMenu goes into FlatToolMenuScanTabsOptions, which is created in
				// CreateWorkflowTabPanel, so that method must run first in this layout.
				FlatToolMenuScanTabsOptions.Add(ButtonOpenAddScanMenu);
			}
		}
	}
}
