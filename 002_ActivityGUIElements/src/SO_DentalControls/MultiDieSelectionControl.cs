/*
 * Draws a holder's slot buttons on a filled surface and toggles a slot's selection on click. The
 * styling setters copy one pen or brush onto every button in SlotCircles at the moment of the
 * call. Each paint first runs PlaceSlots, then draws every button with the last mouse position,
 * which mouse moves keep current. When the control is selectable, a click flips the first button
 * under the pointer, repaints and raises SlotSelectionChanged.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using RaltaTor;

namespace SO_DentalControls
{
    /// <summary>
    /// Shows the slots of a multi-die holder as round buttons, scaled to the control; a click on a
    /// slot selects or unselects it when the control is selectable.
    /// </summary>
    public sealed partial class MultiDieSelectionControl : Control
    {
        private Brush mySurfaceBackground = Brushes.Transparent;
        private bool mySelectable;
        private Point myLastMousePosition = NoMousePosition;
        /// <summary>
        /// Static, so it is set before the instance initializer above reads it, even though it is
        /// declared later.
        /// </summary>
        private static readonly Point NoMousePosition = new Point(-1, -1);

        /// <summary>
        /// Starts empty, so hasSelectedSlots, GetSelectedIndices and the setters work before any
        /// slot is placed.
        /// </summary>
        public MultiDieSlotButton[] SlotCircles { get; private set; } = new MultiDieSlotButton[0];

        /// <summary>
        /// The fill of each slot while it is selected, by slot index.
        /// </summary>
        public Color[] SlotSelectedColors { get; set; } = new Color[0];

        public event Action<MultiDieSlotButton> SlotSelectionChanged;

        public void SetSelectable(bool selectable) => mySelectable = selectable;

        public bool hasSelectedSlots() => SlotCircles.Any(s => s.IsSelected);

        /// <summary>
        /// Indices come out in slot order; with four slots of which 0 and 2 are selected, the
        /// result is [0, 2].
        /// </summary>
        public int[] GetSelectedIndices() => Enumerable.Range(0, SlotCircles.Length).Where(i => SlotCircles[i].IsSelected).ToArray();

        /// <summary>
        /// Forgets where the mouse was, so no slot is drawn highlighted until it moves again.
        /// </summary>
        public void ResetLastMousePosition()
        {
            myLastMousePosition = NoMousePosition;
            Invalidate();
        }

        public void SetSurfaceBackground(Brush brush) => mySurfaceBackground = brush;

        public void SetSlotIndexColor(Color color) => Array.ForEach(SlotCircles, s => s.IndexColor = color);

        public void SetSlotEdge(Pen pen) => Array.ForEach(SlotCircles, s => s.Edge = pen);

        public void SetSlotBackground(Brush brush) => Array.ForEach(SlotCircles, s => s.Background = brush);

        public void SetHighlightedSlotEdge(Pen pen) => Array.ForEach(SlotCircles, s => s.HighlightedEdge = pen);

        public void SetHighlightedSlotBackground(Brush brush) => Array.ForEach(SlotCircles, s => s.HighlightedBackground = brush);

        public void SetClickedSlotEdge(Pen pen) => Array.ForEach(SlotCircles, s => s.ClickedEdge = pen);

        public void SetClickedSlotBackground(Brush brush) => Array.ForEach(SlotCircles, s => s.ClickedBackground = brush);

        public void SetSelectedSlotBackground(Brush brush) => Array.ForEach(SlotCircles, s => s.SelectedBackground = brush);

        /// <summary>
        /// Builds a new pen from each button's current SelectedEdge colour, so every button needs a
        /// SelectedEdge before this is called.
        /// </summary>
        public void SetEdgeWidth(float width) => Array.ForEach(SlotCircles, s => s.SelectedEdge = new Pen(s.SelectedEdge.Color, width));

        /// <summary>
        /// Places the slot buttons for the holder shown (MultiDieSelectionControl.Holder.cs).
        /// </summary>
        partial void PlaceSlots();

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            e.Graphics.FillRectangle(mySurfaceBackground, ClientRectangle);
            // Slots are placed on every paint, before any is drawn, so they follow the control's
            // current size.
            PlaceSlots();
            var mouse = myLastMousePosition;
            for (int i = 0; i < SlotCircles.Length; i++)
            {
                // A per-slot colour replaces the selected fill only if the slot is selected, the
                // slot has an entry in SlotSelectedColors and that entry isn't Color.Empty; with
                // two colours given, a selected slot 3 keeps its earlier brush.
                if (SlotCircles[i].IsSelected && i < SlotSelectedColors.Length && SlotSelectedColors[i] != Color.Empty)
                {
                    SlotCircles[i].SelectedBackground = new SolidBrush(SlotSelectedColors[i]);
                }
                SlotCircles[i].Draw(e.Graphics, mouse);
            }
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            if (!mySelectable)
            {
                return;
            }
            // If buttons overlap, the first one in array order takes the click.
            var slot = SlotCircles.FirstOrDefault(s => s.IsScreenPointWithin(e.Location));
            if (slot != null)
            {
                slot.IsSelected = !slot.IsSelected;
                // Repaints before the event is raised, and the event receives the button whose
                // IsSelected has already been flipped.
                Invalidate();
                SlotSelectionChanged?.Invoke(slot);
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            // Every move triggers a repaint, so the highlighted slot follows the pointer.
            myLastMousePosition = e.Location;
            Invalidate();
        }
    }
}
