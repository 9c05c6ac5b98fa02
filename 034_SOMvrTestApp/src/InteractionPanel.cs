/*
 * Form that passes its Restart, Next, Cancel and Finalize button clicks to subscribers as events
 * and shows text messages. A timer polls the shared PCM cache every 500 ms to show how full it is.
 * Reading and clearing the cache both lock the cache instance itself.
 */
using MultiViewRegistration;
using System;
using System.Threading;
using System.Windows.Forms;

namespace SO.MvrTestApp
{
    public partial class InteractionPanel : Form
    {
        public InteractionPanel()
        {
            InitializeComponent();
            FormClosing += InfoPanel_FormClosing;
        }

        public event EventHandler RestartClicked;
        public event EventHandler NextClicked;
        public event EventHandler CancelClicked;
        public event EventHandler FinalizeClicked;

        public void ShowMessage(string msg)
        {
            LB_Msg.Text = msg;
        }

        /// <summary>
        /// The event is invoked directly, so a handler must be attached before the button can be
        /// clicked.
        /// </summary>
        private void BT_Restart_Click(object sender, EventArgs e)
        {
            RestartClicked(this, e);
        }

        /// <summary>
        /// Public, so callers can trigger the Next step without the button.
        /// </summary>
        public void BT_Next_Click(object sender, EventArgs e)
        {
            NextClicked(this, e);
        }

        private void BT_Cancel_Click(object sender, EventArgs e)
        {
            CancelClicked(this, e);
        }

        private void TM_CacheUpdate_Tick(object sender, EventArgs e)
        {
            PCMCache cache = PCMCache.Instance();
            ulong maxSize;
            ulong size = 0;
            bool compressedSizeKnown = false;
            // Holding the lock keeps the maximum and current sizes a consistent pair.
            Monitor.Enter(cache);
            try
            {
                maxSize = cache.MaxCacheSizeInBytes;
                cache.TryGetCurrentSize(ref size, ref compressedSizeKnown, 0);
            }
            finally
            {
                Monitor.Exit(cache);
            }
            // If the size is unknown, the label keeps its last text. Example: 512 MiB used of 2048
            // MiB shows "512.0 MB of 2048.0 MB in use (25.0%)".
            if (compressedSizeKnown)
            {
                double maxSizeMB = ((double)maxSize) / 1024.0 / 1024.0;
                double sizeMB = ((double)size) / 1024.0 / 1024.0;
                double percentage = sizeMB / maxSizeMB;
                LB_Cache.Text = string.Format("{0:F1} MB of {1:F1} MB in use ({2:F1}%)", sizeMB, maxSizeMB, percentage * 100);
            }
        }

        private void BT_UnloadAllPCMs_Click(object sender, EventArgs e)
        {
            PCMCache cache = PCMCache.Instance();
            Monitor.Enter(cache);
            try
            {
                // Runs under the same lock as the timer's reads.
                cache.Clear();
            }
            finally
            {
                Monitor.Exit(cache);
            }
        }

        private void BT_Finalize_Click(object sender, EventArgs e)
        {
            FinalizeClicked(this, e);
        }
    }
}
