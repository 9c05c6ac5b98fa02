/*
 * Resolves the collision between a lower and an upper jaw mesh once both source tasks have
 * produced them, and returns the pair as the result.
 */
using System;
using SO_Data3D;
using AlneVik;
using RaltaTor;
using SO.Resources;
using SO.Resources.DummyTranslations;
using Tools;

namespace SO
{
    public class RemoveJawCollisionOperation : GeometryTask<Tuple<Mesh, Mesh>>
    {
        private readonly GeometryTask<Mesh> m_geometryTaskUpperJaw;
        private readonly GeometryTask<Mesh> m_geometryTaskLowerJaw;
        private static readonly ResourceManager s_resources = ResourceManager.Instance;

        public RemoveJawCollisionOperation(ViewUI viewUi, GeometryTask<Mesh> lower, GeometryTask<Mesh> upper) : base("RemoveJawCollision", "RemoveJawCollision", viewUi, 20)
        {
            m_geometryTaskUpperJaw = upper;
            m_geometryTaskLowerJaw = lower;
            Progress.WaitMessage = s_resources.TutorAdvice_MatchingProcess;

            AddDependency(upper);
            AddDependency(lower);
        }

        protected override void TriggerWork()
        {
            Mesh lowerMesh = m_geometryTaskLowerJaw.Result;
            Mesh upperMesh = m_geometryTaskUpperJaw.Result;

            Mesh.removeJawCollision(lowerMesh, upperMesh, Progress);

            // The tuple order is lower first, then upper, which follows the constructor's
            // parameter order and not the order in which the dependencies were added.
            Result = new Tuple<Mesh, Mesh>(lowerMesh, upperMesh);

            FinishedWork();
        }

    }
}
