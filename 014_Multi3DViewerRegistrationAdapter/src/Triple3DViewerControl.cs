/*
 * Hosts three AxSO_3DVControl ActiveX viewers in nested split containers. The main viewer fills
 * the left panel of an outer vertical split, and the right panel holds a horizontal split with the
 * second viewer above the third. The constructor builds this layout through InitializeComponent,
 * so every viewer field is set before any other member runs. ApplyViewerCustomization then copies
 * one ViewerCustomizationData onto all three viewers alike. The viewers are created hidden, and
 * the getters hand the live controls to callers.
 */
using AxSO_3DVCONTROLLib;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Multi3DViewerRegistrationAdapter
{
    sealed class Triple3DViewerControl : UserControl, I3DViewerControl
    {
        /// <summary>
        /// Each viewer is created in InitializeComponent from OcxState kept in the resources.
        /// </summary>
        private AxSO_3DVControl m_mainViewer;
        private AxSO_3DVControl m_secondViewer;
        private AxSO_3DVControl m_thirdViewer;
        
        public Triple3DViewerControl()
        {
            InitializeComponent();

            this.BringToFront();
        }

        //Apply Viewer Customization
        public void ApplyViewerCustomization(ViewerCustomizationData viewerCustomization)
        {
            //Set Background Color
            m_mainViewer.SetBackgroundColorsFourCorners(viewerCustomization.getTopLeftColor(), viewerCustomization.getTopRightColor(),
                viewerCustomization.getBottomLeftColor(), viewerCustomization.getBottomRightColor());
            // Every viewer receives the same four corner colors, in the order top-left, top-right,
            // bottom-left, bottom-right.
            m_secondViewer.SetBackgroundColorsFourCorners(viewerCustomization.getTopLeftColor(), viewerCustomization.getTopRightColor(),
                viewerCustomization.getBottomLeftColor(), viewerCustomization.getBottomRightColor());
            m_thirdViewer.SetBackgroundColorsFourCorners(viewerCustomization.getTopLeftColor(), viewerCustomization.getTopRightColor(),
                viewerCustomization.getBottomLeftColor(), viewerCustomization.getBottomRightColor());

            //Set Draw Mode
            m_mainViewer.DrawMode = (short)viewerCustomization.getDrawMode();
            // In the default unchecked context the int is narrowed to short with wrapping, so
            // 40000 arrives as -25536.
            m_secondViewer.DrawMode = (short)viewerCustomization.getDrawMode();
            m_thirdViewer.DrawMode = (short)viewerCustomization.getDrawMode();

            //Set Reflection 
            m_mainViewer.SetReflection(viewerCustomization.getBrightness(), viewerCustomization.getShining());
            m_secondViewer.SetReflection(viewerCustomization.getBrightness(), viewerCustomization.getShining());
            m_thirdViewer.SetReflection(viewerCustomization.getBrightness(), viewerCustomization.getShining());

            //Set IGD Mode
            m_mainViewer.SetIGDRotation(viewerCustomization.getIgdRotation()?(short)1:(short)0);
            // The control takes a short flag, so true becomes 1 and false becomes 0. The
            // flip-mouse setting below uses the same mapping.
            m_secondViewer.SetIGDRotation(viewerCustomization.getIgdRotation() ? (short)1 : (short)0);
            m_thirdViewer.SetIGDRotation(viewerCustomization.getIgdRotation() ? (short)1 : (short)0);

            //Set Flip Mouse buttons
            m_mainViewer.FlipMouseButtons(viewerCustomization.getFlipMouseButtons()? (short)1 : (short)0);
            m_secondViewer.FlipMouseButtons(viewerCustomization.getFlipMouseButtons() ? (short)1 : (short)0);
            m_thirdViewer.FlipMouseButtons(viewerCustomization.getFlipMouseButtons() ? (short)1 : (short)0);
            
            //Set Move Reduced
            m_mainViewer.MoveReduced = viewerCustomization.getMoveReduced();
            m_secondViewer.MoveReduced = viewerCustomization.getMoveReduced();
            m_thirdViewer.MoveReduced = viewerCustomization.getMoveReduced();
            
            //Set Scan Skip Value
            m_mainViewer.SetScanSkipVal((short)viewerCustomization.getScanSkipValue());
            m_secondViewer.SetScanSkipVal((short)viewerCustomization.getScanSkipValue());
            m_thirdViewer.SetScanSkipVal((short)viewerCustomization.getScanSkipValue());

            //Set Confidence Filter
            m_mainViewer.SetConfidenceFilter(viewerCustomization.getConfidenceFilter());
            m_secondViewer.SetConfidenceFilter(viewerCustomization.getConfidenceFilter());
            m_thirdViewer.SetConfidenceFilter(viewerCustomization.getConfidenceFilter());
        }

        //Getters
        public AxSO_3DVControl getMainViewer()
        {
            // Returns the hosted control itself, so a caller's changes show on screen, and a later
            // ApplyViewerCustomization can overwrite them.
            return m_mainViewer;
        }

        public AxSO_3DVControl getSecondViewer()
        {
            return m_secondViewer;
        }
        public AxSO_3DVControl getThirdViewer()
        {
            return m_thirdViewer;
        }
        /// <summary>
        /// Outer split at design size 1263 by 1000, with SplitterDistance 631 giving the main
        /// viewer the left half. It is docked Fill, so it follows this control's size.
        /// </summary>
        public SplitContainer SplitContainerMain { get; private set; }
        /// <summary>
        /// Inner horizontal split in the outer right panel. SplitterDistance 500 of its 1000 height
        /// leaves 496 for the third viewer after the 4-pixel splitter.
        /// </summary>
        public SplitContainer SplitContainerSub { get; private set; }

        //Initiallize splited screens and viewers 
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Triple3DViewerControl));
            this.SplitContainerMain = new System.Windows.Forms.SplitContainer();
            this.m_mainViewer = new AxSO_3DVCONTROLLib.AxSO_3DVControl();
            this.SplitContainerSub = new System.Windows.Forms.SplitContainer();
            this.m_secondViewer = new AxSO_3DVCONTROLLib.AxSO_3DVControl();
            this.m_thirdViewer = new AxSO_3DVCONTROLLib.AxSO_3DVControl();
            ((System.ComponentModel.ISupportInitialize)(this.SplitContainerMain)).BeginInit();
            this.SplitContainerMain.Panel1.SuspendLayout();
            this.SplitContainerMain.Panel2.SuspendLayout();
            this.SplitContainerMain.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_mainViewer)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.SplitContainerSub)).BeginInit();
            this.SplitContainerSub.Panel1.SuspendLayout();
            this.SplitContainerSub.Panel2.SuspendLayout();
            this.SplitContainerSub.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_secondViewer)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_thirdViewer)).BeginInit();
            this.SuspendLayout();
            // 
            // splitContainerMain
            // 
            this.SplitContainerMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.SplitContainerMain.Location = new System.Drawing.Point(0, 0);
            this.SplitContainerMain.Name = "splitContainerMain";
            // 
            // splitContainerMain.Panel1
            // 
            this.SplitContainerMain.Panel1.Controls.Add(this.m_mainViewer);
            // 
            // splitContainerMain.Panel2
            // 
            this.SplitContainerMain.Panel2.Controls.Add(this.SplitContainerSub);
            this.SplitContainerMain.Size = new System.Drawing.Size(1263, 1000);
            this.SplitContainerMain.SplitterDistance = 631;
            this.SplitContainerMain.TabIndex = 0;
            // 
            // m_mainViewer
            // 
            this.m_mainViewer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_mainViewer.Enabled = true;
            this.m_mainViewer.Location = new System.Drawing.Point(0, 0);
            this.m_mainViewer.Name = "mainViewer";
            this.m_mainViewer.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("mainViewer.OcxState")));
            this.m_mainViewer.Size = new System.Drawing.Size(631, 1000);
            this.m_mainViewer.TabIndex = 0;
            this.m_mainViewer.Visible = false;
            // 
            // splitContainerSub
            // 
            this.SplitContainerSub.Dock = System.Windows.Forms.DockStyle.Fill;
            this.SplitContainerSub.Location = new System.Drawing.Point(0, 0);
            this.SplitContainerSub.Name = "splitContainerSub";
            this.SplitContainerSub.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainerSub.Panel1
            // 
            this.SplitContainerSub.Panel1.Controls.Add(this.m_secondViewer);
            // 
            // splitContainerSub.Panel2
            // 
            this.SplitContainerSub.Panel2.Controls.Add(this.m_thirdViewer);
            this.SplitContainerSub.Size = new System.Drawing.Size(628, 1000);
            this.SplitContainerSub.SplitterDistance = 500;
            this.SplitContainerSub.TabIndex = 0;
            // 
            // m_secondViewer
            // 
            this.m_secondViewer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_secondViewer.Enabled = true;
            this.m_secondViewer.Location = new System.Drawing.Point(0, 0);
            this.m_secondViewer.Name = "secondViewer";
            this.m_secondViewer.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("secondViewer.OcxState")));
            this.m_secondViewer.Size = new System.Drawing.Size(628, 500);
            this.m_secondViewer.TabIndex = 0;
            this.m_secondViewer.Visible = false;
            // 
            // m_thirdViewer
            // 
            this.m_thirdViewer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_thirdViewer.Enabled = true;
            this.m_thirdViewer.Location = new System.Drawing.Point(0, 0);
            this.m_thirdViewer.Name = "thirdViewer";
            this.m_thirdViewer.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("thirdViewer.OcxState")));
            this.m_thirdViewer.Size = new System.Drawing.Size(628, 496);
            this.m_thirdViewer.TabIndex = 0;
            this.m_thirdViewer.Visible = false;
            // 
            // Triple3DViewerControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.SplitContainerMain);
            this.Name = "Triple3DViewerControl";
            this.Size = new System.Drawing.Size(1263, 1000);
            this.SplitContainerMain.Panel1.ResumeLayout(false);
            this.SplitContainerMain.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.SplitContainerMain)).EndInit();
            this.SplitContainerMain.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_mainViewer)).EndInit();
            this.SplitContainerSub.Panel1.ResumeLayout(false);
            this.SplitContainerSub.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.SplitContainerSub)).EndInit();
            this.SplitContainerSub.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_secondViewer)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_thirdViewer)).EndInit();
            this.ResumeLayout(false);

        }
    }
}
