/*
 * Callback the SelnoTia executor uses to start a run from an assignment.
 */
namespace Automation {
    public interface SelnoTiaProjectExecutorClient : ProjectExecutorClient {
        void PerformSelnoTiaProject(SelnoTiaProjectAssignment projectToPerform);
    }
}
