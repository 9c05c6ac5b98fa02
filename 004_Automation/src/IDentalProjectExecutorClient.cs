/*
 * Dental jobs take a project file path plus a plugin name, not an assignment object.
 */
using BelvoVex;

namespace Automation
{
    public interface IDentalProjectExecutorClient : IProjectExecutorClient
    {
        void PerformDentalProject(FilePath pathToDentalProject, string multiDiePluginName);
    }
}
