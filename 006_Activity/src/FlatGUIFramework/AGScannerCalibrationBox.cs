/*
 * Lays out a scanner calibration box. The calibration object sits on the left. The title, message
 * and action buttons sit to its right. Two labelled reference-parameter inputs are centred beneath
 * the object. A progress control goes where the next action button would be. The constructor calls
 * ConstructLayout once to add every control and set a minimum height. UpdateLayout then positions
 * the controls and, when the box has an owner, sets its height to end at the progress control.
 */
using System.Drawing;
using System.Windows.Forms;
using ActivityControl.Actions;
using ActivityGUIElements;
using SO_Resources;

namespace FlatGUIFramework
{
    sealed class AGScannerCalibrationBox : ScannerCalibrationBox
    {
        public AGScannerCalibrationBox()
            : base()
        {
            ConstructLayout();
        }

        protected override void ConstructLayout()
        {
            Controls.Add(TitleLabel);
            Controls.Add(MessageLabelPanel);
            Controls.Add(CalibrationObject);
            Controls.Add(FlatProgress);

            AddActionButton(ButtonOk);
            AddActionButton(ButtonStart);
            AddActionButton(ButtonAbort);

            // show input referenceParams as well
            Controls.Add(LabelTitleDistanceOfHalfSpheres);
            Controls.Add(InputReferenceParamOne);
            Controls.Add(LabelTitleHeightOfCylinder);
            Controls.Add(InputReferenceParamTwo);

            // Minimum height covers the calibration object, the vertical padding and 100 more
            // pixels for the two input rows below it. A width of 0 leaves the width unconstrained.
            MinimumSize = new Size(0, CalibrationObject.Height + Padding.Top + Padding.Bottom + 100);
        }

        protected override void UpdateLayout()
        {
            // Every position below is derived from the calibration object and ends with the
            // progress control, so layout is skipped while either is null.
            if (CalibrationObject == null || FlatProgress == null)
            {
                return;
            }

            // Calculate calibration sphere position (left side with padding)
            int sphereX = Padding.Left;
            int sphereY = Padding.Top + 20;

            // If buttons exist, position sphere to the left of button area
            if (GetActionButtonWidth() > 0)
            {
                // Example: Width 600, button width 200 and object width 100 give 300 - 100 - 50 -
                // 20 = 130. The object spans 130 to 230, and the text column then starts 20 pixels
                // further right, at 250.
                sphereX = Width / 2 - GetActionButtonWidth() / 2 - CalibrationObject.Width / 2 - 20;
            }

            CalibrationObject.Location = new Point(sphereX, sphereY);

            // Calculate text and button area (right side)
            Point textAndButtonLocation = new Point(CalibrationObject.Location.X + CalibrationObject.Width + 20, Padding.Top);

            // Reuse base class layout methods for title, message, and buttons
            LayoutTitle(textAndButtonLocation);
            LayoutMessage(textAndButtonLocation);
            LayoutActionButtons(textAndButtonLocation);

            // Position referenceParam controls below the calibration object (center-aligned layout)
            int inputWidth = 50;
            int labelSpacing = 5;
            int totalLabelInputWidth = LabelTitleDistanceOfHalfSpheres.Width + labelSpacing + inputWidth;
            // Both rows use the first label's width to centre the pair. Example: object at x 130
            // with width 100 and a label 80 wide gives a total of 135, so x = 130 + 50 - 67 = 113.
            int labelXCentered = CalibrationObject.Location.X + CalibrationObject.Width / 2 - totalLabelInputWidth / 2;
            
            // Set input width
            InputReferenceParamOne.Width = inputWidth;
            InputReferenceParamTwo.Width = inputWidth;
            
            // Layout first parameter
            LabelTitleDistanceOfHalfSpheres.Location = new Point(labelXCentered, CalibrationObject.Location.Y + CalibrationObject.Height + 10);
            // The input follows its own label after a 5-pixel gap, in a row starting 10 pixels
            // below the object.
            InputReferenceParamOne.Location = new Point(labelXCentered + labelSpacing + LabelTitleDistanceOfHalfSpheres.Width, CalibrationObject.Location.Y + CalibrationObject.Height + 10);
            
            // Layout second parameter below first
            LabelTitleHeightOfCylinder.Location = new Point(labelXCentered, CalibrationObject.Location.Y + CalibrationObject.Height + 10 + 30);
            InputReferenceParamTwo.Location = new Point(labelXCentered + labelSpacing + LabelTitleHeightOfCylinder.Width, CalibrationObject.Location.Y + CalibrationObject.Height + 10 + 30);

            // The progress control takes the slot the next action button would use, so it lines up
            // with the button row.
            FlatProgress.Location = GetLocationOfNextActionButton();

            if (GetLastActionButton() != null)
            {
                // The progress control takes the last button's size to match its neighbours.
                FlatProgress.Size = new Size(GetLastActionButton().Width, GetLastActionButton().Height);
            }
            else
            {
                // With no buttons, the returned location is shifted right by the text column's X
                // offset.
                FlatProgress.Location = new Point(FlatProgress.Location.X + textAndButtonLocation.X, FlatProgress.Location.Y);
            }

            if (Owner != null)
            {
                // The box fits exactly down to the progress control plus bottom padding, and
                // FixedHeight records that value.
                Height = FlatProgress.Location.Y + FlatProgress.Height + Padding.Bottom;
                FixedHeight = Height;
            }
        }
    }
}
