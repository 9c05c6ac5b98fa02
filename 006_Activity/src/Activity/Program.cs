using System;
using System.Windows.Forms;
using ActivityGUIElements.FlatGUI;
using SO.ApplicationSettings.Runtime;
using SO.ScannerInfo;
using SO_Reflection;
using Tools;

namespace Activity
{
    /// <summary>
    /// Entry point of the scanner program. The log folder and level are set before any logging;
    /// only one copy runs: a second start hands its command line to the running copy and ends.
    /// </summary>
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            SO_App.Current = new SO_ActivityApp(null);
            SO.Logging.InfoTextDat.BaseDirectory = RuntimeSettings.Instance.SessionDirectory;
            SO.Logging.Logger.LogLevel = SO.Logging.Logger.ReadLogLevelFromSystemSettingsFile(ResourceDirectories.PathToSettingsFile.Path);

            // A project on the command line goes to the running copy, or, in the first copy, opens
            // once its window has loaded; a second start without one only brings the running copy
            // back from standby.
            bool isFirstCopy = SingleInstance.tryAcquire();
            bool isToTerminate = false;
            MainWindow.InterpretCommandLineArguments(System.Environment.GetCommandLineArgs(), ref isToTerminate);
            if (!isFirstCopy)
            {
                if (!isToTerminate)
                    MainWindow.RestoreMaybeRunningOtherActivity();
                return;
            }

            try
            {
                DeviceInfo.CreateInstance(SystemSettings.Instance.CalibrationDirectory);
                Customization.LoadCustomGuiSettings(ResourceDirectories.ResourcesDir, Settings.Theme);

                using (var splashScreen = new SplashScreenThread())
                {
                    splashScreen.Start();
                    MultiViewRegistration.Library.InitializeLibrary();
                    new MainWindow();
                    splashScreen.TerminateSafely();
                }

                Application.Run(MainWindow.get());

                MultiViewRegistration.Library.FinalizeLibrary();
            }
            finally
            {
                SingleInstance.m_mutex.ReleaseMutex();
            }
        }
    }
}
