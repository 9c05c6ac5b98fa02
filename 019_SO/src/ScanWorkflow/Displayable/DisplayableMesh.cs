/*
 * Puts one Mesh into the 3D viewer through the dummy-file mechanism of its base class, under the
 * name "mesh" with extension "ply", and imports it in the object color read from the settings at
 * the moment it is added. FillHoles hands its arguments straight on to the wrapped Mesh.
 */
using ActivityControl;
using MelbeRix.Progress;
using SO.ScanWorkflow.Displayable;
using SO_Data3D;

namespace SO
{
    /// <summary>
    /// A mesh of the scan workflow in the viewer.
    /// </summary>
    public class DisplayableMesh : DummyFileBackedViewerMesh
    {
        private readonly Mesh m_mesh;

        public DisplayableMesh(Mesh mesh) : base(mesh, "mesh", "ply")
        {
            m_mesh = mesh;
        }

        public void FillHoles(float maximumHoleSize, Progress progress)
        {
            m_mesh.fillHoles(maximumHoleSize, progress);
        }

        protected override void AddToViewerCore(Viewer3DControl viewer, string dummyFilepath, ViewerMesh viewerMesh)
        {
            ImportIntoViewer(viewer, dummyFilepath, viewerMesh, ApplicationSettings.Properties.Settings.Default.ViewerObjectColor);
        }
    }
}
