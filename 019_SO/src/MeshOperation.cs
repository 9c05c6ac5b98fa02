/*
 * Produces a mesh from the point cloud of one task, meshing it only when it is not already meshed,
 * and swaps the displayed geometry from the cloud to the mesh. RevertWork reverses this by
 * deleting the mesh on the input and showing the cloud again, and Dispose withdraws the mesh from
 * display.
 */
using System;
using SO_Data3D;
using Tools;
using SO.Resources;

namespace SO
{
    public class MeshOperation : GeometryTask<Mesh>
    {
        private readonly GeometryTask<PointcloudMaybeMeshed> m_pointcloudTaskToBeMeshed;
        private bool m_disposed;
        private static readonly ResourceManager s_resources = ResourceManager.Instance;

        public MeshOperation(ViewUI viewUi, GeometryTask<PointcloudMaybeMeshed> pointcloudToBeMeshed) : 
            base("Meshing of " + pointcloudToBeMeshed.Name, "Meshing", viewUi, 30)
        {
            m_pointcloudTaskToBeMeshed = pointcloudToBeMeshed;
            Progress.WaitMessage = s_resources.TutorAdvice_MatchingProcess;
            AddDependency(pointcloudToBeMeshed);
        }

        protected override void Dispose(bool disposing)
        {
            if (m_disposed) return;

            if (disposing && Result != null)
            {
                FireGeometryRemoved(Result);
            }
                
            m_disposed = true;
            base.Dispose(disposing);
        }

        protected override void TriggerWork()
        {
            
            var input = m_pointcloudTaskToBeMeshed.Result;
            // An already meshed input is reused as is, and in that case progress is not completed
            // here.
            bool noCompleteMeshAvailable = !input.isMeshed();
            
            if(noCompleteMeshAvailable)
                input.executeMeshing(Progress);
                

            Result = input.getMesh();
            // A null or empty mesh leaves the point cloud displayed, though it still becomes the
            // result.
            if ( Result != null && !Result.isEmpty())
            {
                FireGeometryRemoved(input);
                FireGeometryAdded(Result);
            }

            if (noCompleteMeshAvailable)
                Progress.completeProgress();

            FinishedWork();
        }

        protected override void RevertWork()
        {
            base.RevertWork();

            if (Result != null)
            {
                if (Result != null && !Result.isEmpty())
                {
                    FireGeometryRemoved(Result);
                    // The mesh lives on the input cloud, so it is deleted there before the cloud
                    // is shown again.
                    m_pointcloudTaskToBeMeshed.Result.deleteMesh();
                    FireGeometryAdded(m_pointcloudTaskToBeMeshed.Result);
                }
               
                Result = null;
            }
        }
    }
}
