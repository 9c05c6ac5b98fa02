/*
 * Hosts two 3D viewer ActiveX controls stacked in a horizontal split container, with the upper one
 * in the first panel and the lower one in the second. One set of display settings is copied to
 * both viewers. The constructor builds the layout. The two getters and the split container
 * property hand the parts to callers, who show, collapse or configure them.
 */
using System.ComponentModel;
using System.Windows.Forms;
using AxSO_3DVCONTROLLib;

namespace Multi3DViewerRegistrationAdapter
{
    internal sealed class Double3DViewerControl : UserControl, I3DViewerControl
    {
        private AxSO_3DVControl m_upperViewer;
        private AxSO_3DVControl m_lowerViewer;

        public Double3DViewerControl()
        {
            InitializeComponent();
            BringToFront();
        }

        public void ApplyViewerCustomization(ViewerCustomizationData viewerCustomization)
        {
            m_upperViewer.SetBackgroundColorsFourCorners(
                viewerCustomization.getTopLeftColor(),
                viewerCustomization.getTopRightColor(),
                viewerCustomization.getBottomLeftColor(),
                viewerCustomization.getBottomRightColor());
            m_lowerViewer.SetBackgroundColorsFourCorners(
                viewerCustomization.getTopLeftColor(),
                viewerCustomization.getTopRightColor(),
                viewerCustomization.getBottomLeftColor(),
                viewerCustomization.getBottomRightColor());
            // The draw mode is narrowed to short for the control, and both viewers get the same
            // value so they render alike.
            m_upperViewer.DrawMode = (short)viewerCustomization.getDrawMode();
            m_lowerViewer.DrawMode = (short)viewerCustomization.getDrawMode();
            m_upperViewer.SetReflection(viewerCustomization.getBrightness(), viewerCustomization.getShining());
            m_lowerViewer.SetReflection(viewerCustomization.getBrightness(), viewerCustomization.getShining());
            // The viewer takes on/off flags as short, so true becomes 1 and false becomes 0; the
            // mouse-button flip below works the same way.
            m_upperViewer.SetIGDRotation(viewerCustomization.getIgdRotation() ? (short)1 : (short)0);
            m_lowerViewer.SetIGDRotation(viewerCustomization.getIgdRotation() ? (short)1 : (short)0);
            m_upperViewer.FlipMouseButtons(viewerCustomization.getFlipMouseButtons() ? (short)1 : (short)0);
            m_lowerViewer.FlipMouseButtons(viewerCustomization.getFlipMouseButtons() ? (short)1 : (short)0);
            m_upperViewer.MoveReduced = viewerCustomization.getMoveReduced();
            m_lowerViewer.MoveReduced = viewerCustomization.getMoveReduced();
            m_lowerViewer.SetScanSkipVal((short)viewerCustomization.getScanSkipValue());
            m_upperViewer.SetScanSkipVal((short)viewerCustomization.getScanSkipValue());
            m_lowerViewer.SetConfidenceFilter(viewerCustomization.getConfidenceFilter());
            m_upperViewer.SetConfidenceFilter(viewerCustomization.getConfidenceFilter());
        }

        public AxSO_3DVControl getUpperViewer()
        {
            return m_upperViewer;
        }

        public AxSO_3DVControl getLowerViewer()
        {
            return m_lowerViewer;
        }

        /// <summary>
        /// Both viewers fill their panels and start with Visible false until a caller shows them.
        /// The container is 1000 high with the splitter at 500, so each viewer gets about half.
        /// Each viewer's ActiveX state loads from resources between BeginInit and EndInit.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(Double3DViewerControl));
            SplitContainer = new SplitContainer();
            m_upperViewer = new AxSO_3DVControl();
            m_lowerViewer = new AxSO_3DVControl();
            ((ISupportInitialize)(SplitContainer)).BeginInit();
            SplitContainer.Panel1.SuspendLayout();
            SplitContainer.Panel2.SuspendLayout();
            SplitContainer.SuspendLayout();
            ((ISupportInitialize)(m_upperViewer)).BeginInit();
            ((ISupportInitialize)(m_lowerViewer)).BeginInit();
            SuspendLayout();
            // 
            // splitContainer
            // 
            SplitContainer.Location = new System.Drawing.Point(0, 0);
            SplitContainer.Name = "splitContainer";
            SplitContainer.Orientation = Orientation.Horizontal;
            // 
            // splitContainer.Panel1
            // 
            SplitContainer.Panel1.Controls.Add(m_upperViewer);
            // 
            // splitContainer.Panel2
            // 
            SplitContainer.Panel2.Controls.Add(m_lowerViewer);
            SplitContainer.Size = new System.Drawing.Size(1263, 1000);
            SplitContainer.SplitterDistance = 500;
            SplitContainer.TabIndex = 0;
            // 
            // upperViewer
            // 
            m_upperViewer.Dock = DockStyle.Fill;
            m_upperViewer.Enabled = true;
            m_upperViewer.Location = new System.Drawing.Point(0, 0);
            m_upperViewer.Name = "upperViewer";
            m_upperViewer.OcxState = ((AxHost.State)(resources.GetObject("upperViewer.OcxState")));
            m_upperViewer.Size = new System.Drawing.Size(1263, 500);
            m_upperViewer.TabIndex = 0;
            m_upperViewer.Visible = false;
            // 
            // lowerViewer
            // 
            m_lowerViewer.Dock = DockStyle.Fill;
            m_lowerViewer.Enabled = true;
            m_lowerViewer.Location = new System.Drawing.Point(0, 0);
            m_lowerViewer.Name = "lowerViewer";
            m_lowerViewer.OcxState = ((AxHost.State)(resources.GetObject("lowerViewer.OcxState")));
            m_lowerViewer.Size = new System.Drawing.Size(1263, 496);
            m_lowerViewer.TabIndex = 0;
            m_lowerViewer.Visible = false;
            // 
            // Double3DViewerControl
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(SplitContainer);
            Name = "Double3DViewerControl";
            Size = new System.Drawing.Size(1263, 1000);
            SplitContainer.Panel1.ResumeLayout(false);
            SplitContainer.Panel2.ResumeLayout(false);
            ((ISupportInitialize)(SplitContainer)).EndInit();
            SplitContainer.ResumeLayout(false);
            ((ISupportInitialize)(m_upperViewer)).EndInit();
            ((ISupportInitialize)(m_lowerViewer)).EndInit();
            ResumeLayout(false);
        }

        /// <summary>
        /// Assigned once in InitializeComponent, so callers can collapse the second panel and leave
        /// only the upper viewer visible.
        /// </summary>
        public SplitContainer SplitContainer { get; private set; }
    }
}
