/*
 * Callback the NorviZa executor uses to start a run with a full assignment.
 */
namespace Automation {
    public interface NorviZaProjectExecutorClient : ProjectExecutorClient {
        void PerformNorviZaProject(NorviZaProjectAssignment projectToPerform);
    }
}
