using Xunit;

// The programs' settings, scanner and logger are process-wide singletons: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace System.Runtime.CompilerServices
{
    [AttributeUsage(AttributeTargets.Method, Inherited = false)]
    internal sealed class ModuleInitializerAttribute : Attribute { }
}

namespace Activity.Tests
{
    internal static class TestAssembly
    {
        /// <summary>Every program sets its context first (SO_App.Current); the log's folder comes from it.</summary>
        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void SetProgramContext()
        {
            if (SO_Reflection.SO_App.Current == null)
                SO_Reflection.SO_App.Current = new SO_Reflection.SO_ActivityApp(null);
        }
    }
}
