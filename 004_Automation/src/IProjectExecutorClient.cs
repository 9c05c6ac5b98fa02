/*
 * The shared base of all four executor contracts; it only reports whether a project is defined.
 */
namespace Automation
{
    public interface IProjectExecutorClient
    {
        bool IsProjectDefined { get; }
    }
}
