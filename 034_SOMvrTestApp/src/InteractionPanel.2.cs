using System;
using System.Windows.Forms;
using AxSO_3DVCONTROLLib;
using MultiViewRegistration;
using SO_3DVCONTROLLib;
using Point3 = Serialization.MatrixXnet.Point3;

namespace SO.MvrTestApp
{
    public partial class InteractionPanel : Form
    {
        public InteractionPanel()
        {
            InitializeComponent();
        }

        public void BT_Next_Click(object sender, EventArgs e)
        {
            m_signal.Set();
        }

        private void InfoPanel_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Closing is always cancelled, so the panel lives as long as the main form and its
            // controls stay valid for the running task.
            e.Cancel = true;
        }

        private void BT_Finalize_Click(object sender, EventArgs e)
        {
            // Copying the handler to a local first means a handler removed between the null check
            // and the call cannot cause a null reference.
            var fin = FinalizeClicked;

            fin?.Invoke(this, e);
        }
    }
}
