/*
 * Adapts an InteractionPanel to the library's AbstractUserInterface: status text, busy state,
 * progress and button enabling are written straight to the panel's controls, and the panel's
 * Restart, Next and Cancel clicks are passed on as the base class's Fire calls. It also exposes
 * the view control provider and the dispatcher of the thread that constructs it, so it must be
 * created on the UI thread.
 */
using MultiViewRegistration;
using System;
using System.Windows.Forms;
using System.Windows.Threading;


namespace SO.MvrTestApp
{
    public class TestAppUi : AbstractUserInterface
    {
        private readonly InteractionPanel m_panel;
        private readonly ViewControlProvider m_vcp;
        private readonly Dispatcher m_uiThreadDisp;
        private bool m_isBusy;
        
        public TestAppUi(InteractionPanel panel, ViewControlProvider vcp)
        {
            m_panel = panel;
            m_vcp = vcp;
            m_uiThreadDisp = Dispatcher.CurrentDispatcher;
            m_isBusy = false;
            // Mono's Windows Forms message loop does not run the dispatcher's queue, so a timer on
            // the UI thread runs what the library queued there.
            var dispatcherPump = new Timer { Interval = 20 };
            // Each tick queues a Background-priority item that ends the frame, then PushFrame runs
            // the dispatcher's queue until that item is reached, so work queued at higher
            // priorities runs on every 20 ms tick.
            dispatcherPump.Tick += (sender, e) =>
            {
                var frame = new DispatcherFrame();
                m_uiThreadDisp.BeginInvoke(DispatcherPriority.Background, new Action(() => frame.Continue = false));
                Dispatcher.PushFrame(frame);
            };
            dispatcherPump.Start();
            
            panel.RestartClicked += OnRestartClicked;
            panel.NextClicked    += OnNextClicked;
            panel.CancelClicked  += OnCancelClicked;
        }
        
        
        
        
        
        public override void ShowStatus(MessageType t, string msg)
        {
            // The message type's name is appended in parentheses after the text.
            m_panel.ShowMessage(msg + " (" + t.ToString() + ")");
        }



        public override bool IsBusy 
        { 
            get 
            {
                return m_isBusy; 
            }
            
            set
            {
                m_isBusy = value;
                
                if (value == true)
                {
                    m_panel.LB_Status.Text = "Busy...";
                }
                else
                {
                    m_panel.LB_Status.Text = "Dumm-di-dumm.";
                }
                
                // Refresh repaints the label at once, so the text shows even if the UI thread is
                // kept busy right after this setter.
                m_panel.LB_Status.Refresh();
            }
        }



        public override bool ShowProgressBar
        {
            set
            {
                // The bar and its label are shown or hidden together.
                m_panel.progressBar.Visible = value;
                m_panel.LB_ProgressLb.Visible = value;
            }
        }

        public override int Progress
        {
            get
            {
                return m_panel.progressBar.Value;
            }

            set
            {
                // ProgressBar throws if the value lies outside its Minimum to Maximum range, so
                // callers must stay inside it; Refresh repaints at once.
                m_panel.progressBar.Value = value;
                m_panel.progressBar.Refresh();
            }
        }


        public override ViewControlProvider ViewControls 
        { 
            get { return m_vcp; } 
        }

        public override Dispatcher UiThreadDispatcher
        {
            get { return m_uiThreadDisp; }    
        }
        
        
        
        public override bool NextBtnEnabled
        {
            get { return this.m_panel.BT_Next.Enabled; }
            // Next and Finalize are enabled together, while the getter reports only Next.
            set
            {
                this.m_panel.BT_Next.Enabled = value;
                this.m_panel.BT_Next.Refresh();

                this.m_panel.BT_Finalize.Enabled = value;
                this.m_panel.BT_Finalize.Refresh();
            }
        }
        
        
        public override bool CancelBtnEnabled
        {
            get { return this.m_panel.BT_Cancel.Enabled; }
            set
            {
                this.m_panel.BT_Cancel.Enabled = value;
                this.m_panel.BT_Cancel.Refresh();
            }   
        }
        
        
        
        
        //Event handling

        private void OnRestartClicked(object sender, EventArgs e)
        {
            this.FireRestartClicked();
        }

        private void OnNextClicked(object sender, EventArgs e)
        {
            this.FireNextClicked();
        }

        private void OnCancelClicked(object sender, EventArgs e)
        {
            this.FireCancelClicked();
        }
    }
}
