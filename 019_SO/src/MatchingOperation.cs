/*
 * Runs matching on the point cloud from one dependency, changing that object in place, and
 * forwards the same object as its result.
 */
using System;
using SO_Data3D;
using SO.Resources;
using RaltaTor;

namespace SO
{
    public class MatchingOperation : GeometryTask<PointcloudMaybeMeshed>
    {
        private readonly GeometryTask<PointcloudMaybeMeshed> m_geometryToMatch;
        private static readonly ResourceManager s_resources = ResourceManager.Instance;
        public MatchingOperation(ViewUI viewUi, string shortName, GeometryTask<PointcloudMaybeMeshed> pointcloudToMatch) : 
            base("Matching of " + pointcloudToMatch.Name, shortName, viewUi, 20)
        {
           
            m_geometryToMatch = pointcloudToMatch;
            Progress.WaitMessage = s_resources.TutorAdvice_MatchingProcess;

            AddDependency(pointcloudToMatch);
        }

        protected override void TriggerWork()
        {
            PointcloudMaybeMeshed pointcloud = m_geometryToMatch.Result;
            try
            {
                pointcloud.executeMatching();
            }
            catch (Exception e)
            {
                // A failure is only logged by its message; the pointcloud is still forwarded and
                // progress completed, so dependent tasks run on unmatched data.
                m_logger.Error(e.Message);
            }
            
            Result = pointcloud;
            Progress.completeProgress();
            FinishedWork();
        }
    }
}
