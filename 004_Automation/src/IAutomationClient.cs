using BelvoVex;

namespace Automation
{
    /// <summary>
    /// Inheriting every executor contract means one client object must serve folder, dental,
    /// NorviZa and SelnoTia jobs alike.
    /// </summary>
    public interface IAutomationClient : IProjectFolderProjectExecutorClient, IProjectExecutorClient, IDentalProjectExecutorClient, INorviZaProjectExecutorClient, ISelnoTiaProjectExecutorClient
    {
        void LogMessage(string messageToLog);
        void LogError(string errorMessageToLog, System.Exception e);
        string ProjectName { get; }
        FolderPath PathToProject { get; }
        bool AreScannerAxesCalibrated();
        bool RestoreFromStandBy();
    }
}
