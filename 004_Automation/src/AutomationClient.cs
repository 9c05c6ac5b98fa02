/*
 * Combines every project client contract with logging, current project details and scanner state
 * checks, for a host the automation layer drives.
 */
using System;
using BelvoVex;

namespace Automation {
    public interface AutomationClient : ProjectFolderProjectExecutorClient, ProjectExecutorClient, DentalProjectExecutorClient, NorviZaProjectExecutorClient, SelnoTiaProjectExecutorClient {
        FolderPath WorkDirectory { get; set; }

        void LogMessage(String messageToLog);

        void LogError(String errorMessageToLog, Exception e);

        String ProjectName { get; }

        FolderPath PathToProject { get; }

        Boolean AreScannerAxesCalibrated();

        /// <summary>
        /// Called for each accepted message before an executor is chosen; the result is ignored
        /// there.
        /// </summary>
        Boolean RestoreFromStandBy();
    }
}
