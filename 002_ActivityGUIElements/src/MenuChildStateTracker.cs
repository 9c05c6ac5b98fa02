/*
 * Tracks whether a popup menu control has enough usable child controls and reports the result. The
 * constructor hooks the control's ControlAdded and ControlRemoved events. Each added child gets
 * EnabledChanged and VisibleChanged handlers that re-evaluate, and those handlers are detached
 * when the child is removed. Each evaluation counts the children as AvailableStyle requires and
 * stores the result in MenuAvailable. MenuAvailable passes the result to the control's
 * SignalMenuAvailableChanged and raises MenuAvailableChanged.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using ActivityGUIElements.FlatGUI;

namespace ActivityGUIElements
{
    /// <summary>
    ///     True, if a menu has at least two options available which should otherwise be suppressed.
    /// </summary>
    internal sealed class MenuChildStateTracker<T> where T : Control, IPopupMenu
    {
        public enum AvailableStyles
        {
            AT_LEAST_TWO_ACTIVE,
            ANY_ACTIVE,
        }

        private bool m_menuAvailable;


        /// <summary>
        /// The default, ANY_ACTIVE, makes the menu available as soon as a single child is usable.
        /// </summary>
        private AvailableStyles m_availableStyle = AvailableStyles.ANY_ACTIVE;

        /// <summary>
        ///     Configures the fulfillment requirements for <see cref="MenuAvailable" />.
        /// </summary>
        public AvailableStyles AvailableStyle
        {
            get => m_availableStyle;
            set
            {
                // Re-evaluation happens only on a real change, so assigning the current style
                // again raises no events.
                if (m_availableStyle != value)
                {
                    m_availableStyle = value;
                    EvaluateAvailableChanged();
                }
            }
        }


        public MenuChildStateTracker(T attachTo)
        {
            if (attachTo == null)
            {
                throw new ArgumentNullException(nameof(attachTo), "The control to attach to may not be null");
            }
            TrackedControl = attachTo;

            attachTo.ControlAdded += (_, e) => { RegisterAvailableChangedChecker(e.Control); };
            attachTo.ControlRemoved += (_, e) => { UnregisterAvailableChangedChecker(e.Control); };
        }

        /// <summary>
        ///     Indicates that the availability of the menu has been evaluated.
        /// </summary>
        public event EventHandler<bool> MenuAvailableChanged;

        /// <summary>
        ///     Indicates the status of available menu children, in respect to <code><see cref="AvailableStyle" /></code>
        /// </summary>
        public bool MenuAvailable
        {
            get => m_menuAvailable;
            // The setter runs on every evaluation. It signals the control and raises the event
            // even when the value has not changed, so listeners may receive repeated values.
            protected set
            {
                m_menuAvailable = value;
                TrackedControl.SignalMenuAvailableChanged(value);

                MenuAvailableChanged?.Invoke(this, value);
            }
        }

        public T TrackedControl { get; private set; }

        private void EvaluateAvailableChanged(object sender = null, EventArgs args = null)
        {
            var result = false;
            switch (AvailableStyle)
            {
                case AvailableStyles.AT_LEAST_TWO_ACTIVE:
                    // A WinForms child reports Visible as false while its parent is hidden. So for
                    // a hidden menu only Enabled is counted, and for a shown menu both flags are
                    // counted. For example, a shown menu with three enabled children, one of them
                    // hidden, counts 2, which gives true.
                    result = (TrackedControl.Visible
                        ? TrackedControl.Controls.Cast<Control>().Where(a => a.Enabled && a.Visible).Count()
                        : TrackedControl.Controls.Cast<Control>().Where(a => a.Enabled).Count()) >= 2;
                    break;
                case AvailableStyles.ANY_ACTIVE:
                    // The same visibility rule applies here, and Any stops at the first matching
                    // child. An empty menu gives false under both styles.
                    result = TrackedControl.Visible
                        ? TrackedControl.Controls.Cast<Control>().Any(a => a.Enabled && a.Visible)
                        : TrackedControl.Controls.Cast<Control>().Any(a => a.Enabled);
                    break;
            }

            MenuAvailable = result;
        }

        private void RegisterAvailableChangedChecker(Control control)
        {
            control.EnabledChanged += EvaluateAvailableChanged;
            control.VisibleChanged += EvaluateAvailableChanged;

            // This evaluates at once, so adding a child can change availability without any later
            // Enabled or Visible event.
            EvaluateAvailableChanged();
        }

        private void UnregisterAvailableChangedChecker(Control control)
        {
            control.EnabledChanged -= EvaluateAvailableChanged;
            control.VisibleChanged -= EvaluateAvailableChanged;

            EvaluateAvailableChanged();
        }
    }
}
