using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ActivityGUIElements.FlatGUI
{
    /// <summary>
    /// Which corner of the opening control a popup menu's offset counts from.
    /// </summary>
    public enum LocationOffsetTypes
    {
        Absolute,
        RelativeToAnchor
    }

    /// <summary>
    /// A flat popup menu of buttons: it shows beside the control that opens it and, unless
    /// ExplicitHide is set, closes when one of its items is clicked. It tells through
    /// MenuAvailable whether it has items to offer.
    /// </summary>
    public class FlatToolMenu : FlatPanel, IPopupMenu
    {
        internal readonly MenuChildStateTracker<FlatToolMenu> m_childTracker;

        public FlatToolMenu()
        {
            Visible = false;
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            m_childTracker = new MenuChildStateTracker<FlatToolMenu>(this);
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Point LocationOffset { get; set; }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PopupLocationAnchor LocationAnchor { get; set; }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public LocationOffsetTypes LocationOffsetType { get; set; }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool ExplicitHide { get; set; }

        /// <summary>
        /// Whether the menu has enough enabled items to be offered (see MenuChildStateTracker).
        /// </summary>
        public bool MenuAvailable => m_childTracker.MenuAvailable;

        public event EventHandler<bool> MenuAvailableChanged;

        public void SignalMenuAvailableChanged(bool available)
        {
            MenuAvailableChanged?.Invoke(this, available);
        }

        /// <summary>
        /// Shows the menu beside the control, placed by LocationAnchor and LocationOffset, in the
        /// control's form and within its client area.
        /// </summary>
        public void ShowMenu(Control opener)
        {
            var form = opener.FindForm();
            if (form == null)
            {
                return;
            }
            if (Parent != form)
            {
                form.Controls.Add(this);
            }
            var openerBounds = form.RectangleToClient(opener.RectangleToScreen(opener.ClientRectangle));
            Point anchor;
            switch (LocationAnchor)
            {
                case PopupLocationAnchor.TopLeft: anchor = new Point(openerBounds.Left, openerBounds.Top - Height); break;
                case PopupLocationAnchor.TopRight: anchor = new Point(openerBounds.Right - Width, openerBounds.Top - Height); break;
                case PopupLocationAnchor.BottomRight: anchor = new Point(openerBounds.Right - Width, openerBounds.Bottom); break;
                default: anchor = new Point(openerBounds.Left, openerBounds.Bottom); break;
            }
            Location = LocationOffsetType == LocationOffsetTypes.Absolute && LocationOffset != Point.Empty
                ? LocationOffset
                : new Point(anchor.X + LocationOffset.X, anchor.Y + LocationOffset.Y);
            Visible = true;
            // The menu takes its size once shown (its layout counts visible entries only). A child
            // control cannot paint outside its form: a menu passing the form's bottom opens
            // above the opener, and it is kept within the form's client area.
            var client = form.ClientSize;
            if (Bottom > client.Height && openerBounds.Top >= Height)
            {
                Top = openerBounds.Top - Height;
            }
            Location = new Point(Math.Max(0, Math.Min(Left, client.Width - Width)), Math.Max(0, Math.Min(Top, client.Height - Height)));
            BringToFront();
        }

        public void HideMenu()
        {
            Visible = false;
        }

        /// <summary>
        /// The button that opened the menu; it is untoggled when the menu hides.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public FlatButton SelectorToReset { get; set; }

        /// <summary>
        /// Shows the menu beside the button that opens it, which stays toggled while it is open.
        /// </summary>
        public void ShowHere(FlatButton opener)
        {
            ShowMenu(opener);
            opener.Toggled = true;
        }

        /// <summary>
        /// Adds an item; clicking it closes the menu unless ExplicitHide is set.
        /// </summary>
        public void Add(Control item)
        {
            Controls.Add(item);
            AddClickCloseHandler(item);
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            if (!Visible && SelectorToReset != null)
            {
                SelectorToReset.Toggled = false;
            }
        }

        protected void AddClickCloseHandler(Control control)
        {
            control.Click += CloseOnClick;
        }

        protected void RemoveClickCloseHandler(Control control)
        {
            control.Click -= CloseOnClick;
        }

        private void CloseOnClick(object sender, EventArgs e)
        {
            if (!ExplicitHide)
            {
                HideMenu();
            }
        }
    }

    /// <summary>
    /// The drop-down list of a FlatComboBox: its entries are buttons, one of which is selected.
    /// </summary>
    public class FlatComboBoxMenu : FlatToolMenu
    {
        private readonly System.Windows.Forms.Layout.LayoutEngine myLayoutEngine =
            new ActivityGUIElements.FlatGUI.Layout.FixedDirectionFlowLayout(ActivityGUIElements.FlatGUI.Layout.FixedDirectionFlowLayout.LayoutDirection.Vertical);

        /// <summary>
        /// The entries stand one below the other.
        /// </summary>
        public override System.Windows.Forms.Layout.LayoutEngine LayoutEngine => myLayoutEngine;

        public FlatImageButton SelectedEntry { get; private set; }

        public event EventHandler<FlatImageButton> EntrySelected;

        /// <summary>
        /// The layout engine sizes the menu to its entries. AutoSize would size it again to the
        /// engine's preferred size, which is empty, and a window shrunk to nothing that way is
        /// left unmapped under Mono: the opened menu did not show.
        /// </summary>
        public FlatComboBoxMenu()
        {
            AutoSize = false;
        }

        public void Add(FlatImageButton entry)
        {
            Controls.Add(entry);
            AddClickCloseHandler(entry);
            entry.Click += (sender, e) => SelectEntry(entry);
        }

        /// <summary>
        /// Marks the entry as the chosen one (toggled), the others not.
        /// </summary>
        public void SelectEntry(FlatImageButton entry)
        {
            foreach (Control control in Controls)
            {
                if (control is FlatImageButton button)
                {
                    button.Toggled = button == entry;
                }
            }
            SelectedEntry = entry;
            EntrySelected?.Invoke(this, entry);
        }
    }
}
