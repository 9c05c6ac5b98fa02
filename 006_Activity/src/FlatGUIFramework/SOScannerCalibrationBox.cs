/*
 * Lays out the calibration dialog derived from ScannerCalibrationBox inside a
 * FlatLeftRightActionHeaderBodyFooter. The constructor calls ConstructLayout. It puts the title on
 * top and a top-down flow panel in the center containing the message, the calibration image beside
 * a two-row table of reference labels and inputs, and the progress control. Abort, OK and Start go
 * into the right action area. OnLayout copies the inner layout size to the client size whenever a
 * layout pass concerns the inner layout.
 */
using ActivityGUIElements.FlatGUI;
using System.Drawing;
using System.Windows.Forms;

namespace FlatGUIFramework
{
    /// <summary>
    /// Represents the specialized version of a scanner calibration box for the scan observe gui
    /// </summary>
    sealed class SOScannerCalibrationBox : ScannerCalibrationBox
    {
        public SOScannerCalibrationBox()
        {
            // ConstructLayout has to run here because OnLayout, AddActionButtonToLayout and the
            // size sync all depend on m_innerLayout.
            ConstructLayout();
        }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);
            // The null check covers layout passes raised before ConstructLayout assigns the field.
            // The AffectedControl test limits resizing to passes caused by the inner layout.
            if(m_innerLayout != null && levent.AffectedControl == m_innerLayout)
            {
                ClientSize = m_innerLayout.Size;
            }
        }

        protected override void ConstructLayout()
        {
            SuspendLayout();

            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;

            m_innerLayout = new FlatLeftRightActionHeaderBodyFooter()
            {
                AutoSize = true,
                AutoSizeMode = AutoSizeMode.GrowAndShrink
            };
            // The inner layout is added before the buttons, so AddActionButtonToLayout already
            // finds the right area in place.
            Controls.Add(m_innerLayout);

            // Abort goes first into the empty right area and therefore gets the zero right margin.
            AddActionButton(ButtonAbort);
            AddActionButton(ButtonOk);
            AddActionButton(ButtonStart);

            Customization.Apply("CalibrationObject", CalibrationObject);
            // These overloads also set the button text from the resource manager.
            Customization.Apply("ActionButtonStart", ButtonStart, s_resources.Dialog_Action_Start);
            Customization.Apply("ActionButtonOK", ButtonOk, s_resources.OK_Button);

            m_innerLayout.TitleArea.Controls.Add(TitleLabel);

            // Both locations are reset to the origin; the flow and table panels they are added to
            // below decide their final positions.
            MessageLabel.Location = Point.Empty;
            CalibrationObject.Location = Point.Empty;

            var messageAndCalibPanel = new FlowLayoutPanel()
            {
                AutoSize = true,
                AutoSizeMode = AutoSizeMode.GrowAndShrink,
                FlowDirection = FlowDirection.TopDown,
                BackColor = System.Drawing.Color.Transparent
            };

            var calibrationImageAndReferenceValuesPanel = new TableLayoutPanel()
            {
                AutoSize = true,
                AutoSizeMode = AutoSizeMode.GrowAndShrink,
                ColumnCount = 2,
                BackColor = System.Drawing.Color.Transparent
            };

            //Adapting SO specific label layout
            LabelTitleDistanceOfHalfSpheres.Dock = DockStyle.None;
            // The title label takes the font of the input next to it, and a 1-pixel top padding
            // adjusts its vertical position beside the input.
            LabelTitleDistanceOfHalfSpheres.Anchor = AnchorStyles.None;
            LabelTitleDistanceOfHalfSpheres.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            LabelTitleDistanceOfHalfSpheres.Font = InputReferenceParamOne.Font;
            LabelTitleDistanceOfHalfSpheres.Margin = new Padding(0);
            LabelTitleDistanceOfHalfSpheres.Padding = new Padding(0, 1, 0, 0);

            LabelTitleHeightOfCylinder.Dock = DockStyle.None;
            LabelTitleHeightOfCylinder.Anchor = AnchorStyles.None;
            LabelTitleHeightOfCylinder.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            LabelTitleHeightOfCylinder.Font = InputReferenceParamTwo.Font;
            LabelTitleHeightOfCylinder.Margin = new Padding(0);
            LabelTitleHeightOfCylinder.Padding = new Padding(0, 1, 0, 0);

            FlatProgress.AutoSize = true;
            FlatProgress.Padding = new Padding(2);

            var labelTable = new TableLayoutPanel
            {
                BackColor = System.Drawing.Color.Transparent,
                AutoSize = true,
                AutoSizeMode = AutoSizeMode.GrowAndShrink,
                RowCount = 2,
                ColumnCount = 2
            };
            // Column 0 holds the captions and column 1 holds the matching reference inputs.
            labelTable.Controls.Add(LabelTitleDistanceOfHalfSpheres, 0, 0);
            labelTable.Controls.Add(InputReferenceParamOne, 1, 0);
            labelTable.Controls.Add(LabelTitleHeightOfCylinder, 0, 1);
            labelTable.Controls.Add(InputReferenceParamTwo, 1, 1);
            labelTable.Anchor = AnchorStyles.None;
            labelTable.Dock = DockStyle.None;
            m_labelTableLayout = labelTable;

            calibrationImageAndReferenceValuesPanel.Controls.Add(CalibrationObject, 0, 0);
            // The calibration image sits in column 0, with the reference-value table to its right
            // in column 1.
            calibrationImageAndReferenceValuesPanel.Controls.Add(m_labelTableLayout, 1, 0);

            messageAndCalibPanel.Controls.Add(MessageLabel);
            messageAndCalibPanel.Controls.Add(calibrationImageAndReferenceValuesPanel);
            // The top-down flow stacks the message, then the image with its values, then the
            // progress control.
            messageAndCalibPanel.Controls.Add(FlatProgress);

            m_innerLayout.CenterArea.Controls.Add(messageAndCalibPanel);

            ResumeLayout();
        }

        protected override void AddActionButtonToLayout(Control button)
        {
            // Only the first button in an empty right area has its right margin set to zero.
            if(m_innerLayout.RightActionArea.Controls.Count == 0)
            {
                //this will apply the right margin for the first action button
                button.Margin = new Padding(button.Margin.Left, button.Margin.Top, 0, button.Margin.Bottom);
            }

            m_innerLayout.RightActionArea.Controls.Add(button);
            UpdateLayout();
        }

        /// <summary>
        /// The field stays null until ConstructLayout runs, which is why OnLayout checks it.
        /// </summary>
        private FlatLeftRightActionHeaderBodyFooter m_innerLayout;
        private Control m_labelTableLayout;
    }
}
