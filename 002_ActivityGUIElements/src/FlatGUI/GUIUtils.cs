using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

namespace ActivityGUIElements.FlatGUI
{
    /// <summary>
    /// Helpers shared by the flat controls.
    /// </summary>
    public static class GUIUtils
    {
        /// <summary>
        /// True while the controls are created by the forms designer rather than by the program.
        /// </summary>
        public static bool isInDesigner()
        {
            return LicenseManager.UsageMode == LicenseUsageMode.Designtime
                || Process.GetCurrentProcess().ProcessName == "devenv";
        }

        /// <summary>
        /// The name of a type without the "`1" that a generic type's name carries.
        /// </summary>
        public static string GetNameWithoutGenericArity(Type type)
        {
            string name = type.Name;
            int index = name.IndexOf('`');
            return index < 0 ? name : name.Substring(0, index);
        }

        /// <summary>
        /// The rectangle less the borders that the selection draws.
        /// </summary>
        public static Rectangle ShrinkBy(Rectangle rect, BorderSizes sizes, Borders borders)
        {
            if (borders.HasFlag(Borders.None))
            {
                return rect;
            }
            bool all = borders.HasFlag(Borders.All);
            int left = all || borders.HasFlag(Borders.Left) ? sizes.Left : 0;
            int top = all || borders.HasFlag(Borders.Top) ? sizes.Top : 0;
            int right = all || borders.HasFlag(Borders.Right) ? sizes.Right : 0;
            int bottom = all || borders.HasFlag(Borders.Bottom) ? sizes.Bottom : 0;
            return Rectangle.FromLTRB(rect.Left + left, rect.Top + top, rect.Right - right, rect.Bottom - bottom);
        }

        /// <summary>
        /// The control itself or the nearest parent whose back colour is not transparent.
        /// </summary>
        public static Control FindNonTransparentParent(Control control)
        {
            while (control != null && control.BackColor.A < 255 && control.Parent != null)
            {
                control = control.Parent;
            }
            return control;
        }

        public static void SuspendLayoutRecursively(Control control)
        {
            control.SuspendLayout();
            foreach (Control child in control.Controls)
            {
                SuspendLayoutRecursively(child);
            }
        }

        public static void ResumeLayoutRecursively(Control control, bool performLayout)
        {
            foreach (Control child in control.Controls)
            {
                ResumeLayoutRecursively(child, performLayout);
            }
            control.ResumeLayout(performLayout);
        }
    }
}
