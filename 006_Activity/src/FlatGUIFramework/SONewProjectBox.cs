/*
 * Builds the project definition dialog on top of NewProjectBox. The constructor creates the inner
 * header/body/footer layout, applies its customization and then calls ConstructLayout.
 * ConstructLayout nests table panels: a body wrapper holds a one-column body panel, which has the
 * project type radio group in row 0. Row 1 holds the details table beside the column of
 * project-type controls. Cancel and OK go into the right action area and the settings button into
 * the left one. InnerLayoutSizeChanged copies the inner layout size to the client size, trimming
 * the height when the screen is too short. The scan-mode overrides map onto showing, hiding,
 * enabling or filling the matching combo boxes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ActivityGUIElements.FlatGUI;
using SO.ScannerInfo;

namespace FlatGUIFramework
{
	/// <summary>
	///     A dialog to define a new project or to select an older one.
	/// </summary>
	sealed class SONewProjectBox : NewProjectBox
	{
		/// <summary>
		/// The field is assigned in the constructor before ConstructLayout runs, because
		/// ConstructLayout and AddActionButtonToLayout both dereference it.
		/// </summary>
		private readonly FlatLeftRightActionHeaderBodyFooter m_innerLayout;
		private Control m_detailsPanel;
		private Control m_projectControlPanel;

		/// <summary>
		///     The constructor
		/// </summary>
		public SONewProjectBox()
		{
			m_innerLayout = new FlatLeftRightActionHeaderBodyFooter("ProjectDefinitionDialogInnerLayout");

			Padding = new Padding(0);

			// Double buffering reduces flicker while the many nested panels repaint.
			SetStyle(ControlStyles.DoubleBuffer, true);
			Customization.Apply("ProjectDefinitionDialogInnerLayout", m_innerLayout);
			// Customization is applied to the inner layout before ConstructLayout adds content and
			// sets its inner panel to auto-size.
			ConstructLayout();
		}

		#region Overrides

		/// <summary>
		/// we support features:
		/// * TSA (Scan Observe)
		/// </summary>
		public override bool SupportsTextureScanModeSelection => true;

		/// <summary>
		/// read or set the currently selected texture scan mode
		/// </summary>
		public override TextureScanMode SelectedTextureScanMode
		{
			// The getter and setter go straight to the combo box; the dialog keeps no copy of the
			// mode.
			get => ComboSelectedTextureScanMode.SelectedValue();
			set => ComboSelectedTextureScanMode.SelectValue(value);
		}

		public override IList<TextureScanMode> AvailableTextureScanModes
		{
			// The property is write-only and replaces the combo items with the given list.
			set => ComboSelectedTextureScanMode.SetItems(value);
		}

		public override bool TextureScanModeAvailable {
			// This setter disables the combo box rather than hiding it, unlike the HD and camera
			// selectors below.
			set => ComboSelectedTextureScanMode.Enabled = value;
		}

		/// <summary>
		/// is the current scanner sensor support the binning?
		/// </summary>
		/// <param name="_">the properties of the current scanner sensor</param>
		/// <returns>true if the current scanner sensor support the binning</returns>
		public override bool SupportsHDScanModeSelection(SO.SensorInfo.SensorProperties _)
		{
			// The decision rests entirely on the sensor's binning flag; the parameter is used
			// despite its discard-style name.
			return _.isBinningAvailable();
		}

		/// <summary>
		/// shows or hides the UI elements for selecting the HD scan mode.
		/// </summary>
		public override bool ShowHDScanModeSelection
		{
			set
			{
				// The label and the combo box are toggled together, so a row never shows a caption
				// without its selector.
				SelectedHDScanModeLabel.Visible = value;
				ComboSelectedHDScanMode.Visible = value;
			}
		}

		/// <summary>
		/// shows or hides the UI elements for selecting the camera scan mode.
		/// </summary>
		public override bool ShowCameraScanModeSelection
		{
			set
			{
				SelectedCameraScanModeLabel.Visible = value;
				ComboSelectedCameraScanMode.Visible = value;
			}
		}

		/// <summary>
		/// Handles the SizeChanged event of the m_innerLayout control.
		/// </summary>
		/// <param name="_">The source of the event.</param>
		/// <param name="_2">The <see cref="EventArgs"/> instance containing the event data.</param>
		private void InnerLayoutSizeChanged(object _, EventArgs _2)
		{
			// When the screen is too short, the title area's height is left out. For example, with
			// CenterArea 600 and ActionArea 80, the client height becomes 680 whatever the full
			// layout height is.
			var newSize = m_innerLayout.Size;

			if (ScreenTooSmall())
			{
				newSize.Height =
					m_innerLayout.CenterArea.Height +
					m_innerLayout.ActionArea.Height;
			}

			// Setting ClientSize means the form's border and caption are added outside this size.
			ClientSize = newSize;
		}

#endregion

		#region Overrides

		protected override void ConstructLayout()
		{
			// Layout is suspended while the whole control tree is built, and it is resumed once at
			// the end.
			SuspendLayout();

			// With GrowAndShrink, the dialog follows its content in both directions.
			AutoSize = true;
			AutoSizeMode = AutoSizeMode.GrowAndShrink;

			m_innerLayout.InnerLayoutPanel.AutoSize = true;
			m_innerLayout.SizeChanged += InnerLayoutSizeChanged;

			m_innerLayout.TitleArea.Controls.Add(TitleLabel);

			// Cancel is added first, so it is the button that gets the zero right margin in
			// AddActionButtonToLayout.
			AddActionButton(ButtonCancel);
			AddActionButton(ButtonOk);

			m_innerLayout.LeftActionArea.Controls.Add(SettingsButton);
			SettingsButton.Visible = true;

			var bodyWrapper = new DoubleBufferedTableLayoutPanel();
			Customization.Apply("ProjectDefinitionDialog_BodyWrapper",bodyWrapper);

			var bodyPanel = new DoubleBufferedTableLayoutPanel();
			Customization.Apply("ProjectDefinitionDialog_BodyPanel", bodyPanel);
			bodyPanel.ColumnCount = 1;
			bodyPanel.RowCount = 2;
			bodyPanel.ColumnStyles.Insert(0, new ColumnStyle(SizeType.AutoSize));
			// The column width falls back to 200 when the customization entry is missing.
			float columnWidth = Customization.GetFloat("ProjectDefinitionDialog_BodyPanel", "ProjectColumnWidth", 200f);
			bodyPanel.ColumnStyles.Insert(1, new ColumnStyle(SizeType.Absolute, columnWidth));

			var projectTypePanel = new DoubleBufferedTableLayoutPanel();
			Customization.Apply("ProjectDefinitionDialog_PanelTemplate", projectTypePanel);
			projectTypePanel.ColumnCount = 2;
			projectTypePanel.RowCount = 1;


			var projectTypePresentationPanel = new DoubleBufferedTableLayoutPanel();
			Customization.Apply("ProjectDefinitionDialog_PanelTemplate", projectTypePresentationPanel);
			projectTypePresentationPanel.Dock = DockStyle.Top;
			projectTypePresentationPanel.RowCount = 1;
			projectTypePresentationPanel.Controls.Add(ProjectTypeRadioButtonGroup, 0, 0);

			// Both jaw menus are filled and their initial entries are selected before the buttons
			// are placed in the details table.
			initializePresentationTypeMenus();

			var detailsPanelTable = new DoubleBufferedTableLayoutPanel();
			Customization.Apply("ProjectDefinitionDialog_DetailsTable", detailsPanelTable);
			detailsPanelTable.ColumnCount = 2;
			// AddRows lets the table grow as controls are added to rows 0 through 9.
			detailsPanelTable.GrowStyle = TableLayoutPanelGrowStyle.AddRows;
			detailsPanelTable.Controls.Add(ProjectIDLabel, 0, 0);
			detailsPanelTable.Controls.Add(ProjectIDValue, 1, 0);

			detailsPanelTable.Controls.Add(DentistLabel, 0, 1);
			detailsPanelTable.Controls.Add(EnterDentistBox, 1, 1);

			detailsPanelTable.Controls.Add(ProjectNameLabel, 0, 2);
			detailsPanelTable.Controls.Add(UniversalScanLabel, 0, 2);
			detailsPanelTable.Controls.Add(EnterProjectNameBox, 1, 2);

			detailsPanelTable.Controls.Add(NotesLabel, 0, 3);
			detailsPanelTable.Controls.Add(EnterNotesBox, 1, 3);

			detailsPanelTable.Controls.Add(ScanModeLabel, 0, 4);
			detailsPanelTable.Controls.Add(FlatComboBoxScanMode, 1, 4);

			detailsPanelTable.Controls.Add(PresentationModeTitleUpperJaw, 0, 5);
			detailsPanelTable.Controls.Add(PresentationModeButtonUpperJaw, 1, 5);

			detailsPanelTable.Controls.Add(PresentationModeTitleLowerJaw, 0, 6);
			detailsPanelTable.Controls.Add(PresentationModeButtonLowerJaw, 1, 6);

			detailsPanelTable.Controls.Add(SelectedTextureScanModeLabel, 0, 7);
			detailsPanelTable.Controls.Add(ComboSelectedTextureScanMode, 1, 7);

			detailsPanelTable.Controls.Add(SelectedHDScanModeLabel, 0, 8);
			detailsPanelTable.Controls.Add(ComboSelectedHDScanMode, 1, 8);

			detailsPanelTable.Controls.Add(SelectedCameraScanModeLabel, 0, 9);
			detailsPanelTable.Controls.Add(ComboSelectedCameraScanMode, 1, 9);

			// The width is four times the template width. With the default 100 this gives 400. If
			// ProjectIDValue is 150 wide and the margins are 3 and 6, the second column becomes
			// 400 - 150 - 6 = 244.
			int detailsPanelWidth = 4 * Customization.GetSize("ProjectDefinitionDialog_ProjectTypeTemplate", "Size", new Size(100, 100)).Width;
			int detailsPanelSecondColumnWidth = detailsPanelWidth - ProjectIDValue.Width
				- Math.Max(ProjectIDLabel.Margin.Right, ProjectIDValue.Margin.Left);

			detailsPanelTable.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, detailsPanelSecondColumnWidth));

			// Equal minimum and maximum widths fix the table width, while the 20000 height cap
			// leaves the height effectively free.
			detailsPanelTable.MinimumSize = new Size(detailsPanelWidth, 0);
			detailsPanelTable.MaximumSize = new Size(detailsPanelWidth, 20000);

			m_detailsPanel = detailsPanelTable;

			var orthoProjectPanel = new DoubleBufferedTableLayoutPanel();
			Customization.Apply("ProjectDefinitionDialog_OrthoProjectPanel", orthoProjectPanel);
			orthoProjectPanel.RowCount = 3;
			orthoProjectPanel.ColumnCount = 1;
			orthoProjectPanel.Controls.Add(ButtonOrthoProjectUpper, 0, 0);
			orthoProjectPanel.Controls.Add(ButtonOrthoProjectVesti, 0, 1);
			orthoProjectPanel.Controls.Add(ButtonOrthoProjectLower, 0, 2);

			var projectControlPanel = new DoubleBufferedTableLayoutPanel();
			Customization.Apply("ProjectDefinitionDialogProjectControlTable", projectControlPanel);
			projectControlPanel.ColumnCount = 1;
			projectControlPanel.RowCount = 4;
			projectControlPanel.Controls.Add(ToothBow, 0, 0);
			projectControlPanel.Controls.Add(MultiDieSelection, 0, 1);
			projectControlPanel.Controls.Add(UniversalScanImage, 0, 2);

			projectControlPanel.Controls.Add(orthoProjectPanel, 0, 3);

			// The column is as wide as its widest child plus horizontal padding. Child widths of
			// 200, 180, 220 and 150 with padding 5 + 5 give 230.
			int projectPanelWidth = Math.Max(ToothBow.Width,
				Math.Max(MultiDieSelection.Width, Math.Max(UniversalScanImage.Width, orthoProjectPanel.Width)));
			projectPanelWidth += projectControlPanel.Padding.Left + projectControlPanel.Padding.Right;

			projectControlPanel.MinimumSize = new Size(projectPanelWidth, 0);
			projectControlPanel.MaximumSize = new Size(projectPanelWidth, 20000);

			m_projectControlPanel = projectControlPanel;

			// Row 1 of the body shows the details table on the left and the project-type controls
			// on the right.
			projectTypePanel.Controls.Add(detailsPanelTable, 0, 0);
			projectTypePanel.Controls.Add(projectControlPanel, 1, 0);

			bodyPanel.Controls.Add(projectTypePresentationPanel, 0, 0);
			bodyPanel.Controls.Add(projectTypePanel, 0, 1);

			bodyWrapper.Controls.Add(bodyPanel, 0, 0);

			m_innerLayout.CenterArea.Controls.Add(bodyWrapper);

			Controls.Add(m_innerLayout);

			// Passing true performs the pending layout at once, which can raise SizeChanged on the
			// inner layout and run InnerLayoutSizeChanged.
			ResumeLayout(true);
		}

		/// <summary>
		///     Adds an action button to the layout
		/// </summary>
		/// <param name="button">The button that belongs to the action.</param>
		protected override void AddActionButtonToLayout(Control button)
		{
			// Only the first button in an empty right area has its right margin zeroed.
			if(m_innerLayout.RightActionArea.Controls.Count == 0)
			{
				//this will apply the right margin for the first action button
				button.Margin = new Padding(button.Margin.Left, button.Margin.Top, 0, button.Margin.Bottom);
			}

			m_innerLayout.RightActionArea.Controls.Add(button);
			UpdateLayout();
		}

		#endregion

		#region Helper

		/// <summary>
		/// Initializes the presentation type menus for upper and lower jaw.
		/// </summary>
		private void initializePresentationTypeMenus()
		{
			// Each jaw menu receives the same modes in the same sequence of Add calls, with upper
			// and lower jaw calls interleaved.
			PresentationModeButtonUpperJaw.Add(PresentationModeButtonSingleToothUpperJaw);
			PresentationModeButtonLowerJaw.Add(PresentationModeButtonSingleToothLowerJaw);
			PresentationModeButtonUpperJaw.Add(PresentationModeButtonSecondToothUpperJaw);
			PresentationModeButtonLowerJaw.Add(PresentationModeButtonSecondToothLowerJaw);
			PresentationModeButtonUpperJaw.Add(PresentationModeButtonMultiDieUpperJaw);
			PresentationModeButtonLowerJaw.Add(PresentationModeButtonMultiDieLowerJaw);
			PresentationModeButtonUpperJaw.Add(PresentationModeButtonMultiDiePlusUpperJaw);
			PresentationModeButtonLowerJaw.Add(PresentationModeButtonMultiDiePlusLowerJaw);
			PresentationModeButtonUpperJaw.Add(PresentationModeButtonCompleteJawUpperJaw);
			PresentationModeButtonLowerJaw.Add(PresentationModeButtonCompleteJawLowerJaw);
			PresentationModeButtonUpperJaw.Add(PresentationModeButtonCompleteJawFastUpperJaw);
			PresentationModeButtonLowerJaw.Add(PresentationModeButtonCompleteJawFastLowerJaw);
			PresentationModeButtonUpperJaw.Add(PresentationModeButtonImpressionUpperJaw);
			PresentationModeButtonLowerJaw.Add(PresentationModeButtonImpressionLowerJaw);
			PresentationModeButtonUpperJaw.Add(PresentationModeButtonHybridUpperJaw);
			PresentationModeButtonLowerJaw.Add(PresentationModeButtonHybridLowerJaw);

			// The initial entry comes from each jaw's current PresentationMode, which is cast to
			// int for selectButtonForMode.
			selectButtonForMode(PresentationModeButtonUpperJaw, PresentationModeButtonUpperJaw.FlatComboBoxMenu, (int)dentalDefinition.Jaws.Upper.PresentationMode);
			selectButtonForMode(PresentationModeButtonLowerJaw, PresentationModeButtonLowerJaw.FlatComboBoxMenu, (int)dentalDefinition.Jaws.Lower.PresentationMode);
		}

		/// <summary>
		/// check if screen to small for showing td with dialog
		/// </summary>
		/// <returns></returns>
		private bool ScreenTooSmall()
		{
			// The working-area height, which excludes task bars, is compared with the dialog's
			// full outer Height on the screen that Screen.FromControl picks for this control.
			return Screen.FromControl(this).WorkingArea.Height < Height;
		}

		#endregion
	}
}
