using ActivityGUIElements.FlatGUI.Layout.Utils;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.Layout;

namespace ActivityGUIElements.FlatGUI.Layout
{
    /// <summary>
    /// This LayoutEngine gives controls which derive from IVisibleRequestable an option to set their manual visibility to the
    /// total visibility flag which is checked by this layout engine. In all other cases, the visibility of the control is
    /// equal to the .Visible property of the control.
    /// </summary>
    public sealed class FixedDirectionFlowLayout : LayoutEngine
    {
        public enum LayoutDirection
        {
            Horizontal,
            Vertical
        }

        public FixedDirectionFlowLayout(LayoutDirection direction)
        {
            myLayoutDirection = direction;
            this.createDeferredLayoutEngine(direction);
        }

        /// <summary>
        /// To check whether an element should be displayed, it will be checked if the element is visible OR if its derived from
        /// the IVisibleRequestable interface and the element has its VisibleRequested set.
        /// </summary>
        /// <param name="control"></param>
        /// <returns></returns>
        private static bool CheckVisible(Control control)
        {
            var visibility = control.Visible;

            if (control is IVisibleRequestable visibleRequestable) 
                visibility |= visibleRequestable.VisibleRequested;

            return visibility;
        }

        public override bool Layout(object container, LayoutEventArgs layoutEventArgs)
        {
            // Setting ClientSize below sets off a new layout on this same engine, and the flag
            // drops that nested call.
            if (myLayoutLock)
            {
                return false;
            }

            // Looks stupid but recursion is a bitch.
            myLayoutLock = true;
            var parent = container as Control;

            if (parent == null)
            { 
                return false;
            }

            var children = parent.Controls.Cast<Control>().Where(c => CheckVisible(c)).ToList();
            var maxSize = children.MaxControlsSize();
            var totalSize = children.TotalControlsSize();
            // The container is sized to fit its children plus padding along the flow direction,
            // and to the largest child across it.
            totalSize.Width += parent.Padding.Left + parent.Padding.Right;
            totalSize.Height += parent.Padding.Top + parent.Padding.Bottom;

            var mySize = parent.Size;
            switch (myLayoutDirection)
            {
                case LayoutDirection.Horizontal:
                    mySize = new Size(totalSize.Width, maxSize.Height + parent.Padding.Top + parent.Padding.Bottom);
                    break;
                case LayoutDirection.Vertical:
                    mySize = new Size(maxSize.Width + parent.Padding.Left + parent.Padding.Right, totalSize.Height);
                    break;
            }

            if (!parent.ClientSize.Equals(mySize))
                parent.ClientSize = mySize;

            // This brilliant solution allows a deferred layout after the layout has been processed. ^^
            myLayoutLock = false;
            // Placing the children is left to the FlowLayoutPanel engine once the container size
            // is settled, with the lock already cleared. That engine reads its flow direction from
            // the container it lays out, left to right for all but a FlowLayoutPanel, so a
            // vertical layout stacks its children here.
            if (myLayoutDirection == LayoutDirection.Vertical)
            {
                var top = parent.DisplayRectangle.Top;
                foreach (var child in children)
                {
                    child.Location = new Point(parent.DisplayRectangle.Left + child.Margin.Left, top + child.Margin.Top);
                    top = child.Bottom + child.Margin.Bottom;
                }
                return false;
            }
            myDefferedLayoutEngine.Layout(container,layoutEventArgs);
            return false;
        }

        private void createDeferredLayoutEngine(LayoutDirection direction)
        {
            var panel = new FlowLayoutPanel();

            switch (direction)
            {
                // The !"§"F(§"$?! - FlowLayoutPanel constructor is bugged and will always assume the flow direction to be LeftToRight.
                // It wont even call SetFlowDirection while instancing! -.- 
                // Panel.PerformLayout() uses the FlowLayout LayoutEngine and everything might work since this constructor call isn't 
                // bugged on its own! :(
                case LayoutDirection.Horizontal:
                    // The direction is set explicitly after the panel is created; the engine taken
                    // from it still reads the direction of the container it lays out.
                    panel.FlowDirection = FlowDirection.LeftToRight;
                    break;
                case LayoutDirection.Vertical:
                    panel.FlowDirection = FlowDirection.TopDown;
                    break;
            }

            myDefferedLayoutEngine = panel.LayoutEngine;
        }

        LayoutEngine myDefferedLayoutEngine;
        private readonly LayoutDirection myLayoutDirection;

        /// <summary>
        /// This lock is used to allow a deferred execution of this layouting while the initial execution 
        /// of the instanced layout engine already finished.
        /// </summary>
        private bool myLayoutLock;
    }
}
