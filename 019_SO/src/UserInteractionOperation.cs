using System;
using System.Collections.Generic;
using SO_Data3D;

namespace SO
{
    /// <summary>
    /// Adds a user-interaction step that depends on the given point cloud tasks and mesh tasks.
    /// When the user finishes, it gathers their current results into a tuple of two new lists that
    /// keep the input order, and then finishes. A null input list gives an empty result list. An
    /// abort request finishes the step straight away.
    /// </summary>
    public class UserInteractionOperation : UserInteractionBase<Tuple<List<PointcloudMaybeMeshed>, List<Mesh>>>
    {
        private readonly List<GeometryTask<PointcloudMaybeMeshed>> m_pointclouds;
        private readonly List<GeometryTask<Mesh>> m_meshes;

        public UserInteractionOperation(ViewUI viewUi,
                                        List<GeometryTask<PointcloudMaybeMeshed>> pointclouds,
                                        List<GeometryTask<Mesh>> meshes,
                                        string operationName,
                                        string shortName)
            : base(operationName, shortName, viewUi)
        {
            m_pointclouds = pointclouds;
            m_meshes = meshes;

            if (m_pointclouds != null)
            {
                foreach (GeometryTask<PointcloudMaybeMeshed> pointcloud in m_pointclouds)
                {
                    AddDependency(pointcloud);
                }
            }
            if (m_meshes != null)
            {
                foreach (GeometryTask<Mesh> mesh in m_meshes)
                {
                    AddDependency(mesh);
                }
            }

            // Empty lists are set at first, so readers get a non-null tuple before the user
            // finishes.
            Result = Tuple.Create(new List<PointcloudMaybeMeshed>(), new List<Mesh>());
            abortRequested += FinishedWork;
        }

        #region GeometryTask

        public override void OnUserInteractionFinished()
        {
            List<PointcloudMaybeMeshed> pointcloudsResult = new List<PointcloudMaybeMeshed>();
            if (m_pointclouds != null)
            {
                foreach (GeometryTask<PointcloudMaybeMeshed> scanGeometryTask in m_pointclouds)
                {
                    pointcloudsResult.Add(scanGeometryTask.Result);
                }
            }

            List<Mesh> meshesResult = new List<Mesh>();
            if (m_meshes != null)
            {
                foreach (GeometryTask<Mesh> mesh in m_meshes)
                {
                    meshesResult.Add(mesh.Result);
                }
            }

            // Result is set before the base call and FinishedWork, so dependents see the gathered
            // geometries when the finish is reported.
            Result = Tuple.Create(pointcloudsResult, meshesResult);

            base.OnUserInteractionFinished();
            FinishedWork();
        }

        private bool m_disposed = false;
        protected override void Dispose(bool disposing)
        {
            if (m_disposed)
            {
                return;
            }

            if (disposing)
            {
                // Dispose managed ressources
                DeleteResult();
            }
            m_disposed = true;
        }

        protected override void TriggerWork()
        {
            base.TriggerWork();
            Ui.FireUserInteractionStarted();
            // After the base class has subscribed to the view's events, the interaction is started
            // and the view is marked as meshed.
            Ui.GeometryState = ViewUI.State.Meshed;
        }

        protected override void RevertWork()
        {
            base.RevertWork();
            Ui.FireUserInteractionAborted();
            // Reverting undoes the started interaction and resets the view to Unprocessed.
            Ui.GeometryState = ViewUI.State.Unprocessed;
        }

        protected override void ConnectToView()
        {
            // not used yet
        }

        protected override void DisconnectFromView()
        {
            // not used yet
        }
        #endregion
    }
}
