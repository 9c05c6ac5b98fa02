/*
 * Cancels every close request for the interaction panel in its FormClosing handler, so the window
 * stays open.
 */
using System;
using System.Windows.Forms;
using AxSO_3DVCONTROLLib;
using MultiViewRegistration;
using SO_3DVCONTROLLib;

namespace SO.MvrTestApp
{
    public partial class InteractionPanel : Form
    {
        private void InfoPanel_FormClosing(object sender, FormClosingEventArgs e)
        {
            e.Cancel = true;
        }
    }
}
