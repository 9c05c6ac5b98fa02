namespace Automation
{
    public interface INorviZaProjectExecutorClient : IProjectExecutorClient
    {
        /// <summary>
        /// NorviZa jobs arrive as one assignment object rather than separate path arguments.
        /// </summary>
        void PerformNorviZaProject(NorviZaProjectAssignment projectToPerform);
    }
}
