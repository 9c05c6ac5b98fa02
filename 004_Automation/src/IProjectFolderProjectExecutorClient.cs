/*
 * Folder jobs arrive as one assignment object and inherit the project-defined check.
 */
namespace Automation
{
    public interface IProjectFolderProjectExecutorClient : IProjectExecutorClient
    {
        void PerformProjectFolderProject(ProjectFolderProjectAssignment projectToPerform);
    }
}
