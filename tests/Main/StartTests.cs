using System;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading;
using Xunit;
using UserSettings = SO.ApplicationSettings.Properties.Settings;

namespace Activity.Tests.Main
{
    public class StartTests
    {
        /// <summary>
        /// The start lets only one copy run: while one holds the single-instance lock, a second
        /// start does not get it (and hands its command line over instead).
        /// </summary>
        [Fact]
        public void SecondStartDoesNotGetTheSingleInstanceLock()
        {
            Assert.True(SingleInstance.tryAcquire());
            try
            {
                bool secondStartAcquired = true;
                var secondStart = new Thread(() => secondStartAcquired = SingleInstance.tryAcquire());
                secondStart.Start();
                secondStart.Join();
                Assert.False(secondStartAcquired);
            }
            finally
            {
                SingleInstance.m_mutex.ReleaseMutex();
            }
        }

        /// <summary>
        /// The first copy (holding the single-instance lock) keeps a dental project on its command line for its
        /// own window to open, instead of handing it over.
        /// </summary>
        [Fact]
        public void FirstCopyKeepsTheDentalProjectOnItsCommandLine()
        {
            Assert.True(SingleInstance.tryAcquire());
            try
            {
                string project = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "Case9.dentalproject");
                bool isToTerminate = false;
                MainWindow.InterpretCommandLineArguments(new[] { "Activity.exe", project }, ref isToTerminate);

                var kept = (BelvoVex.FilePath)typeof(MainWindow).GetField("myStartupDentalProjectFile", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
                Assert.Equal(project, kept.Path);
            }
            finally
            {
                SingleInstance.m_mutex.ReleaseMutex();
            }
        }

        /// <summary>
        /// Under Mono the window's Load comes again each time its handle is made anew (as standby's
        /// ShowInTaskbar does); its work runs once: the standby socket is not opened a second time.
        /// </summary>
        [Fact]
        public void WindowLoadWorkRunsOnceWhenLoadComesAgain()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            // A start without arguments, with standby on.
            const BindingFlags Static = BindingFlags.NonPublic | BindingFlags.Static;
            typeof(MainWindow).GetField("myStartupDentalProjectFile", Static).SetValue(null, null);
            typeof(MainWindow).GetField("myStartupSelnoTiaProjectAssignment", Static).SetValue(null, null);
            typeof(MainWindow).GetField("myIsBeginningInStandbyMode", Static).SetValue(null, false);
            bool wasStandbyEnabled = UserSettings.Default.EnableStandby;
            uint previousPort = Tools.Settings.StandbyPort;
            UserSettings.Default.EnableStandby = true;
            Tools.Settings.StandbyIP_Address = "127.0.0.1";
            Tools.Settings.StandbyPort = (uint)port;

            // The window's own steps are not needed for its Load work (the constructor connects the scanner).
            var window = (MainWindow)FormatterServices.GetUninitializedObject(typeof(MainWindow));
            GC.SuppressFinalize(window);
            var onLoad = typeof(MainWindow).GetMethod("OnLoad", BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { typeof(object), typeof(EventArgs) }, null);
            var communicator = typeof(MainWindow).GetField("myProjectCommunicator", BindingFlags.NonPublic | BindingFlags.Instance);
            object first = null;
            try
            {
                onLoad.Invoke(window, new object[] { window, EventArgs.Empty });
                first = communicator.GetValue(window);
                onLoad.Invoke(window, new object[] { window, EventArgs.Empty });

                Assert.NotNull(first);
                Assert.Same(first, communicator.GetValue(window));
            }
            finally
            {
                (communicator.GetValue(window) as IDisposable)?.Dispose();
                if (first != communicator.GetValue(window))
                    (first as IDisposable)?.Dispose();
                UserSettings.Default.EnableStandby = wasStandbyEnabled;
                Tools.Settings.StandbyPort = previousPort;
            }
        }

        /// <summary>
        /// At start the scanner's EEPROM sensor ID is checked against the calibration folder's name:
        /// the same ID matches, another one does not.
        /// </summary>
        [Fact]
        public void EepromSensorIdIsCheckedAgainstTheCalibrationFolder()
        {
            var check = typeof(MainWindow).GetMethod("EEPROMSensorIdMatchesCalibrationFolder", BindingFlags.NonPublic | BindingFlags.Static);
            var eepromId = new ActivityControl.EEPROMSensorID(new IxbeLix.SO_SensorID(2023302100451ul));
            object[] args = { eepromId, "/calibration/SO-2023302100451/", null };
            Assert.True((bool)check.Invoke(null, args));
            args = new object[] { eepromId, "/calibration/SO-2023302100452/", null };
            Assert.False((bool)check.Invoke(null, args));
        }
    }
}
