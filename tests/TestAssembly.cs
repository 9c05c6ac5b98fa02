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

namespace Activity.Tests
{
    /// <summary>
    /// The one scanner of the test run, connected as the programs connect it: to the virtual scanner,
    /// whose files lie in <see cref="BaseDirectory"/>. A process holds one scanner, as a program does.
    /// </summary>
    internal static class VirtualScanner
    {
        internal static readonly string BaseDirectory = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "virtual-scanner-" + System.Guid.NewGuid().ToString("N"));

        /// <summary>Writes VirtualScanner.xml (other tests write their own): enabled, files in BaseDirectory.</summary>
        internal static void Enable()
        {
            string xml = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData), "3D-Scanner", "VirtualScanner.xml");
            System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(xml));
            System.IO.Directory.CreateDirectory(BaseDirectory);
            System.IO.File.WriteAllText(xml, "<VirtualScanner><Enabled>true</Enabled><ScanBaseDirectory>" + BaseDirectory + "/</ScanBaseDirectory></VirtualScanner>");
        }

        private static readonly System.Lazy<ActivityControl.Scanner> s_scanner = new System.Lazy<ActivityControl.Scanner>(() =>
        {
            Enable();
            // the settings tests load settings files of their own: the program's is the one it reads
            Tools.NamedKey.LoadXmlDocument(Tools.ResourceDirectories.PathToSettingsFile);
            SO.ScannerInfo.DeviceInfo.CreateInstance(Tools.SystemSettings.Instance.CalibrationDirectory);
            var scanner = new ActivityControl.Scanner(true);
            var log = new System.Diagnostics.TextWriterTraceListener(new System.IO.StringWriter());
            System.Diagnostics.Trace.Listeners.Add(log);
            var report = scanner.InitializeAll(new string[0]);
            System.Diagnostics.Trace.Listeners.Remove(log);
            InitializationLog = log.Writer.ToString();
            Assert.True(report.State == ActivityControl.InitializationReport.InitializationState.AllInitializationsOkay, report.State + " " + report.InnerException);
            return scanner;
        });

        internal static ActivityControl.Scanner Scanner => s_scanner.Value;

        /// <summary>What the scanner logged while it was initialized.</summary>
        internal static string InitializationLog { get; private set; }
    }
}
