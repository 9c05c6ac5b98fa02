using System;
using System.Windows.Forms;

namespace ActivityKalibration
{
    /// <summary>
    /// Entry point: the log folder must be set before any logging, and the device calibration data
    /// must be loaded before the window opens.
    /// </summary>
    static class Program
    {
        /// <summary>
        /// Der Haupteinstiegspunkt für die Anwendung.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            try
            {
                // the program's context first: the log folder and settings are read through it
                SO_Reflection.SO_App.Current = new SO_Reflection.SO_ActivityApp(null);

                // set InfoText.DataBaseDirectory for Log file
                SO.Logging.InfoTextDat.BaseDirectory = SO.ApplicationSettings.Runtime.RuntimeSettings.Instance.SessionDirectory;

                // create instance
                SO.ScannerInfo.DeviceInfo.CreateInstance(Tools.SystemSettings.Instance.CalibrationDirectory);

                // The library is set up before the window opens and shut down only after Run
                // returns normally.
                MultiViewRegistration.Library.InitializeLibrary();

                // [STAThread] has made it STA already; Mono refuses to set the state of a running thread again
                if (System.Threading.Thread.CurrentThread.GetApartmentState() != System.Threading.ApartmentState.STA)
                    System.Threading.Thread.CurrentThread.SetApartmentState(System.Threading.ApartmentState.STA);
                Application.Run(new MainWindow());

                MultiViewRegistration.Library.FinalizeLibrary();

                Environment.Exit(0);
            }
            catch (Exception expc)
            {
                // Any startup or run failure is shown to the user in full, and the process exits
                // with code 1.
                MessageBox.Show(expc.ToString(), "ActivityKalibration Error");
                Environment.Exit(1);
            }
        }
    }
}
