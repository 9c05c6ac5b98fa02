using System.Drawing;
using ActivityControl;
using ActivityControlNative;
using SO_Data3D;

namespace SO
{
    /// <summary>
    /// Geometry of a scan workflow as a tab's 3D viewer shows it: added to the viewer when shown,
    /// taken out when hidden; cuts drawn in the viewer are applied to its data.
    /// </summary>
    public abstract class DisplayableGeometry
    {
        protected Viewer3DControl Viewer { get; private set; }

        protected bool Visible { get; private set; }

        public void SetViewer3DControl(Viewer3DControl viewer)
        {
            Viewer = viewer;
        }

        public void Show()
        {
            Visible = true;
            AddToViewer();
        }

        public void Hide(bool refresh = true)
        {
            RemoveFromViewer(refresh);
            Visible = false;
        }

        public abstract int ApplyVisualCuttingToData(ViewerCutMask[] cutMasks, ClipPlaneDef clipPlane, bool reloadIntoViewer);

        protected abstract void AddToViewer();

        protected abstract void RemoveFromViewer(bool refresh);

        /// <summary>
        /// Hands the points of a viewer mesh to the viewer under the given name, placed by its
        /// transformation.
        /// </summary>
        protected static void ImportIntoViewer(Viewer3DControl viewer, string name, ViewerMesh viewerMesh, Color color)
        {
            viewer.Viewer.ImportPoints(name, viewerMesh.Points, color.ToArgb() & 0xFFFFFF);
            float[] t = viewerMesh.Trafo;
            viewer.Viewer.SetTrafoOfScan((short)(viewer.Viewer.GetNumObjects() - 1), t[0], t[1], t[2], t[3], t[4], t[5], t[6], t[7], t[8], t[9], t[10], t[11], t[12], t[13], t[14], t[15]);
            viewer.Viewer.PerformRefresh();
        }
    }
}
