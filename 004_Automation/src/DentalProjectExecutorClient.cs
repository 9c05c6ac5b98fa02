/*
 * Callback the dental executor uses to start a dental project run.
 */
using BelvoVex;

namespace Automation {
    public interface DentalProjectExecutorClient : ProjectExecutorClient {
        void PerformDentalProject(FilePath pathToDentalProject, string multiDiePluginName);
    }
}
