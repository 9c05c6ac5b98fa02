/*
 * Supplies WinForms extension methods for measuring and arranging child controls. Sizes include
 * each control's Margin. Groups of controls are combined by summing, by componentwise maximum, or
 * by uniting their rectangles. The centering helpers take the space left between a control and the
 * union of its children and either move the children or turn that space into Padding through
 * ToPadding, which halves each dimension whose Centering flag is set. ResizeFittingClientArea and
 * ResizeClientArea enlarge a control when its content does not fit and then recompute its Padding.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace ActivityGUIElements.FlatGUI.Layout.Utils
{
    public static class LayoutUtils
    {
        /// <summary>
        /// Margins widen the bounds on both sides, e.g. 100x20 with margins of 5 left, 5 right, 2
        /// top and 2 bottom gives 110x24.
        /// </summary>
        public static Size SizeWithMargin(this Control control)
           => new Size(control.Bounds.Width + control.Margin.Left + control.Margin.Right,
                       control.Bounds.Height + control.Margin.Top + control.Margin.Bottom);
        /// <summary>
        /// The rectangle starts at Location, not shifted by the margin, and has the
        /// margin-inclusive size.
        /// </summary>
        public static Rectangle ControlRectWithMargin(this Control control)
            => new Rectangle(control.Location, control.SizeWithMargin());


        public static Size SizeMax(Size a, Size b)
            => new Size(Math.Max(a.Width, b.Width),
                Math.Max(a.Height,b.Height));

        public static Size SizeMin(Size a, Size b)
            => new Size(Math.Min(a.Width,b.Width),
                Math.Min(a.Height, b.Height));

        /// <summary>
        /// MaximumSize uses 0 for no limit in each dimension, so a zero is widened to int.MaxValue
        /// before clamping; e.g. minimum 50x0, maximum 0x200 and size 30x300 give 50x200.
        /// </summary>
        public static Size ClampByControlLimits(this Size size, Control control)
        {
            Size Minimum = control.MinimumSize, Maximum = control.MaximumSize;
            if (Maximum.Width == 0)
                Maximum.Width = int.MaxValue;
            if (Maximum.Height == 0)
                Maximum.Height = int.MaxValue;
            return SizeMin(SizeMax(Minimum, size), Maximum);
        }

        public static Size TotalControlsSize(this Control.ControlCollection controls)
            => controls.Cast<Control>().TotalControlsSize();

        public static bool HasVisibleControls(this Control control)
            => control.Controls.Cast<Control>().Any(a => a.Visible);

        /// <summary>
        /// Adds both widths and heights, so 10x20 and 30x5 give 40x25, and an empty sequence gives
        /// 0x0.
        /// </summary>
        public static  Size TotalControlsSizeFiltered(this IEnumerable<Control> controls, Func<Control,bool> filter)
            => controls.Where(filter).Select(SizeWithMargin).Aggregate(new Size(), Size.Add);

        public static Size TotalControlsSizeVisible(this Control.ControlCollection controls)
            => controls.Cast<Control>().TotalControlsSizeFiltered(a => a.Visible);

        public static Size TotalControlsSizeVisible(this IEnumerable<Control> controls)
            => controls.TotalControlsSizeFiltered(a => a.Visible);

        public static  Size TotalControlsSize(this IEnumerable<Control> controls)
            => controls.Select(SizeWithMargin).Aggregate(new Size(), Size.Add);

        public static  Size MaxControlsSize(this Control.ControlCollection controls)
            => controls.Cast<Control>().MaxControlsSize();

        /// <summary>
        /// Componentwise maximum seeded with 0x0, so an empty sequence returns 0x0.
        /// </summary>
        public static  Size MaxControlsSize(this IEnumerable<Control> controls)
            => controls.Select(SizeWithMargin).Aggregate(new Size(), SizeMax);

        public static  Rectangle UnifiedControlRects(this Control.ControlCollection controls)
            => controls.Cast<Control>().UnifiedControlRects();

        /// <summary>
        /// Aggregate without a seed throws on an empty sequence, so a control with no children
        /// yields an empty rectangle at the origin.
        /// </summary>
        public static  Rectangle UnifiedControlRects(this IEnumerable<Control> controls)
        {
            if (controls.Any())
                return controls.Select(ControlRectWithMargin).Aggregate(Rectangle.Union);
            else 
                return new Rectangle();
        }

        /// <summary>
        /// A control with children contributes only the rectangles of its leaf descendants, not its
        /// own.
        /// </summary>
        public static  Rectangle UnifiedControlRectsRecursive(this Control control)
        {
            if (control.Controls.Count == 0)
                return control.ControlRectWithMargin();
            return control.Controls.Cast<Control>().Select(UnifiedControlRectsRecursive).Aggregate(Rectangle.Union);
        }

        public static Size FixedClientSize(this Control control)
            => control.FixedClientSizeCustomPadding(control.Padding);

        /// <summary>
        /// When ClientSize reaches DisplayRectangle in both dimensions, the minimums equal the
        /// DisplayRectangle size, which is returned with padding ignored; otherwise padding is
        /// subtracted from ClientSize, e.g. 200x100 less 10 on each side gives 180x80.
        /// </summary>
        public static  Size FixedClientSizeCustomPadding(this Control control, Padding padding)
        {
            int clampWidth = Math.Min(control.DisplayRectangle.Width, control.ClientSize.Width),
            clampHeight = Math.Min(control.DisplayRectangle.Height, control.ClientSize.Height);

            if (control.ClientSize.Width >= control.DisplayRectangle.Width &&  // if the actual display width is reported larger than the controls total width,
                control.ClientSize.Height >= control.DisplayRectangle.Height)  // and the height is larger than the total controls height, it is perceived as an invalid size
                return new Size(clampWidth, clampHeight);  // clamp to display size

            return Size.Subtract(control.ClientSize, padding.ToSize());
        }

        /// <summary>
        /// Moves all children by one offset so the union of their margin-inclusive rectangles sits
        /// in the middle of DisplayRectangle along the flagged axes; e.g. a display at 0,0 sized
        /// 100x60 and a union at 10,10 sized 40x20 give a half-excess of 30x20 and an offset of
        /// 20x10, moving the union to 30,20.
        /// </summary>
        public static void CenterContents(this Control control, Centering centering)
        {
            Rectangle UnifiedRect = control.Controls.UnifiedControlRects();
            Size offsetSize = Size.Empty;
            // Layout is suspended so that moving each child does not trigger a layout pass;
            // ResumeLayout(false) resumes without forcing one.
            control.SuspendLayout();

            Point controlOrigin = control.DisplayRectangle.Location;

            // Holds the excess in both dimensions; a negative excess moves the content up or left
            // so it overhangs equally on both sides.
            Size heightExcess = control.DisplayRectangle.Size - UnifiedRect.Size;
            heightExcess = new Size(heightExcess.Width / 2, heightExcess.Height / 2);
            if (centering.HasFlag(Centering.Horizontal))
                offsetSize.Width =
                    controlOrigin.X + (heightExcess.Width) - UnifiedRect.X;

            if (centering.HasFlag(Centering.Vertical))
                offsetSize.Height =
                    controlOrigin.Y + (heightExcess.Height) - UnifiedRect.Y;


            foreach (Control subControl in control.Controls)
                subControl.Location += offsetSize;
            control.ResumeLayout(false);
        }

        public static Padding CenterContentsUsingPadding(this Control control, Centering centering, Padding minimumPadding)
            => control.CenterContentsUsingPadding(control.Controls, centering, minimumPadding);

        /// <summary>
        /// Takes the room left around the union of the content rectangles and splits it into
        /// padding with ToPadding.
        /// </summary>
        public static  Padding CenterContentsUsingPadding(this Control control, Control.ControlCollection contentControls, Centering centering, Padding minimumPadding)
        {
            Size controlSize = control.Size,
                 controlsContentSize = contentControls.UnifiedControlRects().Size;

            return Size.Subtract(controlSize, controlsContentSize).ToPadding(centering);
        }

        public static  void ResizeFittingClientArea(this Control control, Centering contentCentering, Padding minimumPadding)
        {
            Size controlSize = control.Size,
                 controlsContentSize = control.Controls.UnifiedControlRects().Size;

            // if the combined padding of min and content centering is larger than current sizing, the controls are clipped.
            // We have to resize accordingly
            if (controlSize.IsSmallerThan(Size.Add(controlsContentSize,
                minimumPadding.ToSize())))
            {
                // Grows to content plus minimum padding in both dimensions, even if only one was
                // short; controlSize follows so the padding below is computed from the new size.
                control.Size = Size.Add(controlsContentSize, minimumPadding.ToSize());
                controlSize = Size.Add(controlsContentSize, minimumPadding.ToSize());
            }
            // apply padding dictated by containated controls placement
            Padding centerPadding = Size.Subtract(controlSize, controlsContentSize).ToPadding(contentCentering);
            // The whole leftover becomes padding, so any space beyond the minimum is also shared
            // out by contentCentering.
            control.Padding = centerPadding;
        }

        /// <summary>
        /// Enlarges only: if usableArea fits in both dimensions, the client size stays as it is.
        /// </summary>
        public static  void ResizeClientArea(this Control control, Size usableArea, bool keepPaddingOnEnlarge)
        {
            // paddingAddition starts as the current ClientSize, so when usableArea already fits,
            // ClientSize is only reassigned its own value.
            Size clientArea = control.FixedClientSize(), paddingAddition = control.ClientSize;

            if (usableArea.Width > clientArea.Width ||
                usableArea.Height > clientArea.Height)
            {
                if (keepPaddingOnEnlarge)
                    paddingAddition =  Size.Add(usableArea, control.Padding.ToSize());
                else 
                {
                    // Example with zero padding: usable 100x50 over an 80x50 fixed client area
                    // gives 20x0, split into 10 left and 10 right, and the new ClientSize 80x50
                    // plus 20x0 is 100x50.
                    Size divSize = Size.Subtract(usableArea, clientArea);
                    Padding padding = Padding.Add(control.Padding, divSize.ToPadding(Centering.Horizontal | Centering.Vertical));
                    control.Padding = padding;
                    paddingAddition =  Size.Add(clientArea,padding.ToSize());
                }
            }
            control.ClientSize = paddingAddition;
        }

        public static Size ToSize(this Padding padding)
            => new Size(padding.Left + padding.Right, padding.Top + padding.Bottom);

        /// <summary>
        /// Splits a size into two sides per axis: with the flag, 21 gives 10 on the left and 11 on
        /// the right; without it, the whole amount goes to left or top and 0 to the opposite side.
        /// </summary>
        public static  Padding ToPadding(this Size size, Centering centering)
        {
            int centerWidth = size.Width, wDiff = 0, centerHeight = size.Height, hDiff = 0;
            if (centering.HasFlag(Centering.Horizontal))
            {
                centerWidth = size.Width / 2;
                wDiff = size.Width - centerWidth;
            }
            if (centering.HasFlag(Centering.Vertical))
            {
                centerHeight = size.Height / 2;
                hDiff = size.Height - centerHeight;
            }
            return new Padding(centerWidth, centerHeight, wDiff, hDiff);
        }

        public static  Padding ToPadding(this Size size)
            => size.ToPadding(Centering.None);

        /// <summary>
        /// True if either dimension is smaller, so 100x50 counts as smaller than 80x60.
        /// </summary>
        public static bool IsSmallerThan(this Size sizeA, Size sizeB)
            => sizeA.Width < sizeB.Width || sizeA.Height < sizeB.Height;
    }
}
