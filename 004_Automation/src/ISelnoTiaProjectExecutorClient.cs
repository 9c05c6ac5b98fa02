namespace Automation
{
    public interface ISelnoTiaProjectExecutorClient : IProjectExecutorClient
    {
        /// <summary>
        /// SelnoTia jobs, like NorviZa ones, pass a single assignment object describing the work.
        /// </summary>
        void PerformSelnoTiaProject(SelnoTiaProjectAssignment projectToPerform);
    }
}
