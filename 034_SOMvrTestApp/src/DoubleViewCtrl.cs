/*
 * User control stacking two ActiveX 3D view controls in a horizontal split and handing each one
 * out through UpperView and LowerView.
 */
using AxSO_3DVCONTROLLib;
using System.Windows.Forms;


namespace SO.MvrTestApp
{
    public partial class DoubleViewCtrl : UserControl
    {
        public DoubleViewCtrl()
        {
            InitializeComponent();
        }

        public AxSO_3DVControl UpperView()
        {
            return axSO_3DVControl1;
        }
        public AxSO_3DVControl LowerView()
        {
            return axSO_3DVControl2;
        }
    }
}
