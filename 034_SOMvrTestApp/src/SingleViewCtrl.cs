/*
 * Wraps a single AxSO_3DVControl docked to fill the user control, so it resizes with it. ViewCtrl
 * hands out that same instance so callers drive the viewer directly.
 */
using AxSO_3DVCONTROLLib;
using System.Windows.Forms;

namespace SO.MvrTestApp
{
    /// <summary>
    /// One 3D viewer filling the control.
    /// </summary>
    public class SingleViewCtrl : UserControl
    {
        private readonly AxSO_3DVControl axSO_3DVControl1;

        public SingleViewCtrl()
        {
            axSO_3DVControl1 = new AxSO_3DVControl();
            axSO_3DVControl1.Dock = DockStyle.Fill;
            axSO_3DVControl1.Name = "axSO_3DVControl1";
            Controls.Add(axSO_3DVControl1);
            Name = "SingleViewCtrl";
            Size = new System.Drawing.Size(764, 435);
        }

        public AxSO_3DVControl ViewCtrl()
        {
            return axSO_3DVControl1;
        }
    }
}
