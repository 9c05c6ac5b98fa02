/*
 * Builds and runs the dependency graph of geometry tasks for a new scan of a dental project. The
 * constructor sets up Pagoda processing and logs to pagodaLog.txt in the project directory. It
 * then asks DependencyGraphFactory for the graph and the two lists of view UIs. Start runs the
 * graph and relays its ExecutionFinished as NewScanWorkflowFinished. FinalizeProject raises a
 * request event for listeners. Dispose hides the graph's geometries before disposing it.
 */
using System;
using System.Collections.Generic;
using TorneLin;
using SO_Data3D;
using BelvoVex;
using MelbeRix;
using MultiViewRegistration;

namespace SO
{
    public sealed class NewScanWorkflow : IDisposable
    {
        private DependencyGraph m_dependencyGraphOfGeometryTasks;

        public NewScanWorkflow(ProjectModel projectModel, ViewControlProvider mvrViewControlProvider)
        {
            m_dependencyGraphOfGeometryTasks = null;
            var logger = SO.Logging.Logger.GetLogger(workflowLoggerName);
            logger.Debug("NewScanWorkflow.NewScanWorkflow()");

            SO_Data3D.PagodaHelper.initPagodaProcessing();

            FilePath pagodaLogFile = new FilePath(projectModel.ProjectDirectory, "pagodaLog.txt");
            SO_Data3D.PagodaHelper.setLoggingEnabled(1, pagodaLogFile);

            // Only a DentalProjectModel gets a graph. For any other model the graph and both UI
            // lists stay null, so Start and LogDependencyAsciiGraph need a dental project.
            DentalProjectModel dpem = projectModel as DentalProjectModel;
            if (dpem != null)
            {
                var startResult = DependencyGraphFactory.CreateFromDentalProject(dpem, this, mvrViewControlProvider);

                m_dependencyGraphOfGeometryTasks = startResult.Item1;
                UserInteractionUserInterfaces = startResult.Item2;
                DialogUserInterfaces = startResult.Item3;

                var graphLogger = SO.Logging.Logger.GetLogger(workflowGraphLoggerName);
                graphLogger.Trace(m_dependencyGraphOfGeometryTasks.Print());
                LogDependencyAsciiGraph();
            }
        }

        public List<ViewUI> UserInteractionUserInterfaces { get; }

        public List<MVRViewUI> DialogUserInterfaces { get; }

        public DependencyGraph Graph => m_dependencyGraphOfGeometryTasks;

        private bool m_disposed;

        public void Dispose()
        {
            if (m_disposed)
            {
                return;
            }

            // Geometries are hidden while the graph's items still exist, so this loop has to come
            // before the graph is disposed.
            if (m_dependencyGraphOfGeometryTasks != null)
            {
                foreach (DependencyGraphItem item in m_dependencyGraphOfGeometryTasks.GetAllItems())
                {
                    GeometryTaskBase gtb = item as GeometryTaskBase;
                    if (gtb != null)
                    {
                        gtb.DoNotShowGeometries();
                    }
                }
            }

            if (m_dependencyGraphOfGeometryTasks != null)
            {
                m_dependencyGraphOfGeometryTasks.Dispose();
            }
            // Clearing the field and setting m_disposed make a second Dispose call return at once.
            m_dependencyGraphOfGeometryTasks = null;

            m_disposed = true;
        }

        public void LogDependencyAsciiGraph()
        {
            var graphLogger = SO.Logging.Logger.GetLogger(workflowGraphLoggerName);
            graphLogger.Trace("\r\n" + m_dependencyGraphOfGeometryTasks.CreateAsciiGraph());
        }

        public void Start()
        {
            var logger = SO.Logging.Logger.GetLogger(workflowLoggerName);
            logger.Debug("Start new scan workflow: NewScanWorkflow.Start()");

            // The handler is attached before StartExecution, so a finish that is raised while
            // execution starts is still relayed.
            m_dependencyGraphOfGeometryTasks.ExecutionFinished += FireNewScanWorkflowFinished;
            m_dependencyGraphOfGeometryTasks.StartExecution();
        }

        public bool Finalizing { get; private set; } = false;
        public void FinalizeProject()
        {
            // The flag is set before the event is raised, so handlers already read Finalizing as
            // true.
            Finalizing = true;
            FinalizeProjectRequested();
        }

        public event Action FinalizeProjectRequested;

        public event Action NewScanWorkflowFinished;
        private void FireNewScanWorkflowFinished()
        {
            NewScanWorkflowFinished();
        }

        private static readonly string workflowLoggerName = @"Workflow";
        /// <summary>
        /// This gives the child logger name "Workflow.Graph", which the graph printouts go to.
        /// </summary>
        private static readonly string workflowGraphLoggerName = workflowLoggerName + @".Graph";
    }
}
