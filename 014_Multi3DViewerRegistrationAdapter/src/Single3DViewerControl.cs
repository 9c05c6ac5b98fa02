/*
 * Hosts a single 3D viewer ActiveX control that fills the whole user control, and applies display
 * settings to it. The constructor builds the viewer hidden, and getViewer hands it to callers to
 * show and configure.
 */
using System.ComponentModel;
using System.Windows.Forms;
using AxSO_3DVCONTROLLib;

namespace Multi3DViewerRegistrationAdapter
{
    internal sealed class Single3DViewerControl : UserControl, I3DViewerControl
    {
        private AxSO_3DVControl viewer;

        public Single3DViewerControl()
        {
            InitializeComponent();
            BringToFront();
        }

        public void ApplyViewerCustomization(ViewerCustomizationData viewerCustomization)
        {
            viewer.SetBackgroundColorsFourCorners(
                viewerCustomization.getTopLeftColor(),
                viewerCustomization.getTopRightColor(),
                viewerCustomization.getBottomLeftColor(),
                viewerCustomization.getBottomRightColor());
            viewer.DrawMode = (short)viewerCustomization.getDrawMode();
            viewer.SetReflection(viewerCustomization.getBrightness(), viewerCustomization.getShining());
            // Boolean options are passed to the viewer as short, with true as 1 and false as 0.
            viewer.SetIGDRotation(viewerCustomization.getIgdRotation() ? (short)1 : (short)0);
            
            viewer.FlipMouseButtons(viewerCustomization.getFlipMouseButtons() ? (short)1 : (short)0);
            viewer.MoveReduced = viewerCustomization.getMoveReduced();
            viewer.SetScanSkipVal((short)viewerCustomization.getScanSkipValue());
            viewer.SetConfidenceFilter(viewerCustomization.getConfidenceFilter());
        }

        public AxSO_3DVControl getViewer()
        {
            return viewer;
        }

        /// <summary>
        /// The viewer's ActiveX state is loaded from this type's resources between BeginInit and
        /// EndInit. The viewer fills the 1263 by 1000 control and starts with Visible false.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(Single3DViewerControl));
            viewer = new AxSO_3DVControl();
            ((ISupportInitialize)viewer).BeginInit();
            SuspendLayout();
            // 
            // viewer
            // 
            viewer.Dock = DockStyle.Fill;
            viewer.Enabled = true;
            viewer.Location = new System.Drawing.Point(0, 0);
            viewer.Name = "viewer";
            viewer.OcxState = ((AxHost.State)(resources.GetObject("viewer.OcxState")));
            viewer.Size = new System.Drawing.Size(1263, 1000);
            viewer.TabIndex = 0;
            viewer.Visible = false;
            // 
            // Single3DViewerControl
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(viewer);
            Name = "Single3DViewerControl";
            Size = new System.Drawing.Size(1263, 1000);
            ((ISupportInitialize)viewer).EndInit();
            ResumeLayout(false);
        }
    }
}
