/*
 * A user-interaction step that waits until all its mesh tasks are done and then hands their
 * results on as one list. Starting the work tells the tab that interaction began and sets the tab
 * to Meshed. When the user finishes, the mesh results are collected in input order as Result.
 * Reverting tells the tab the interaction was aborted and sets it back to Unprocessed.
 */
using System.Collections.Generic;
using System.Linq;
using SO_Data3D;

namespace SO
{
    internal sealed class MeshUserInteractionOperation : UserInteractionBase<List<Mesh>>
    {
        private readonly List<GeometryTask<Mesh>> m_meshes;
        private bool m_disposed;

        public MeshUserInteractionOperation(TabVM tabVm,
            List<GeometryTask<Mesh>> meshes,
            string operationName,
            string shortName) : base(operationName, shortName, tabVm, subTaskWeight: 0.0f)
        {
            this.m_meshes = meshes;

            foreach (var mesh in this.m_meshes)
            {
                AddDependency(mesh);
            }

            // An abort request calls FinishedWork directly, without building Result from the
            // meshes.
            this.abortRequested += FinishedWork;
        }

        public override void OnUserInteractionFinished()
        {
            // The list follows the order of m_meshes, one entry per mesh task.
            Result = m_meshes.Select(m => m.Result).ToList();
            base.OnUserInteractionFinished();
            FinishedWork();
        }

        protected override void TriggerWork()
        {
            base.TriggerWork();
            this.ViewModel.FireUserInteractionStarted();
            ViewModel.GeometryState = TabVM.State.Meshed;
        }

        protected override void RevertWork()
        {
            base.RevertWork();
            this.ViewModel.FireUserInteractionAborted();
            ViewModel.GeometryState = TabVM.State.Unprocessed;
        }

        protected override void Dispose(bool disposing)
        {
            if (!this.m_disposed)
            {
                if (disposing)
                {
                    // DeleteResult runs only on explicit disposal; base.Dispose is reached on
                    // every call, including repeated ones.
                    DeleteResult();
                }

                m_disposed = true;
            }

            base.Dispose(disposing);
        }

        protected override void ConnectToView()
        {
        }

        protected override void DisconnectFromView()
        {
        }
    }
}
