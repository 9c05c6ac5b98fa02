using System;
using System.IO;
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
        /// <summary>
        /// The tests keep their user folders apart from the machine's (Mono takes them from XDG_*),
        /// with the calibration folder there already, which the programs otherwise copy on first
        /// start behind a message box. Every program sets its context first (SO_App.Current).
        /// </summary>
        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void SetProgramContext()
        {
            string home = Path.Combine(Path.GetTempPath(), "activity-tests-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(home, "config"));
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(home, "data"));
            string shipped = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data");
            string sensors = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "3D-Scanner", "Sensors");
            foreach (string file in Directory.GetFiles(shipped, "*", SearchOption.AllDirectories))
            {
                string target = Path.Combine(sensors, file.Substring(shipped.Length + 1));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(file, target, true);
            }

            if (SO_Reflection.SO_App.Current == null)
                SO_Reflection.SO_App.Current = new SO_Reflection.SO_ActivityApp(null);
        }
    }
}
