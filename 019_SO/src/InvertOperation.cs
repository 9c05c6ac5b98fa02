/*
 * Inverts the mesh produced by another task once it finishes and passes that same mesh object on
 * as its own result.
 */
using SO.Resources;
using SO_Data3D;

namespace SO
{

    public class InvertOperation : GeometryTask<Mesh>
    {
        private readonly GeometryTask<Mesh> m_meshToBeInverted;
        private static readonly ResourceManager s_resources = ResourceManager.Instance;

        public InvertOperation(ViewUI viewUi, GeometryTask<Mesh> meshToBeInverted) : 
            base("Inversion of " + meshToBeInverted.Name , "Invert", viewUi, 2)
        {
            Progress.WaitMessage = s_resources.OperationName_Inversion;
            m_meshToBeInverted = meshToBeInverted;
            AddDependency(meshToBeInverted);
        }

        protected override void TriggerWork()
        {
            Result = m_meshToBeInverted.Result;
            // The inversion changes the dependency's mesh itself; a null result is passed on
            // without inversion.
            Result?.invert();
            FinishedWork();
        }
    }
}
