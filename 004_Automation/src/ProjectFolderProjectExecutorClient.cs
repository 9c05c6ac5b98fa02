/*
 * Callback the folder executor uses to start a folder-based project.
 */
namespace Automation {
    public interface ProjectFolderProjectExecutorClient : ProjectExecutorClient {
        void PerformProjectFolderProject(ProjectFolderProjectAssignment projectToPerform);
    }
}
