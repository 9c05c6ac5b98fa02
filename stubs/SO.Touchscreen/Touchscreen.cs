// Stand-in for the complex touchscreen device library (namespace SO.Touchscreen): a touchscreen
// computer reached over a USB serial port. Without the device it keeps the shown screen in memory,
// reports no button presses and runs no commands.
using System;
using System.IO.Ports;

namespace SO.Touchscreen
{
    public enum TouchscreenImage
    {
        Logo,
        Busy
    }

    public enum CameraBinning
    {
        Binning_11,
        Binning_22
    }

    public sealed class ContinueScreenStateFromActivity
    {
        public ContinueScreenStateFromActivity(string continueButtonImage, bool showBackButton, string insertIconImage,
            bool showReferenceAxesButton, CameraBinning? cameraBinning, bool? useEnhancedGlobalScanStrategy)
        {
            ContinueButtonImage = continueButtonImage;
            ShowBackButton = showBackButton;
            InsertIconImage = insertIconImage;
            ShowReferenceAxesButton = showReferenceAxesButton;
            CameraBinning = cameraBinning;
            UseEnhancedGlobalScanStrategy = useEnhancedGlobalScanStrategy;
        }

        public string ContinueButtonImage { get; set; }
        public bool ShowBackButton { get; set; }
        public string InsertIconImage { get; set; }
        public bool ShowReferenceAxesButton { get; set; }
        public CameraBinning? CameraBinning { get; set; }
        public bool? UseEnhancedGlobalScanStrategy { get; set; }
    }

    /// <summary>What the user pressed on the continue screen since the last query.</summary>
    public sealed class ContinueScreenStateFromTouchscreen
    {
        public bool ContinueClicked { get; set; }
        public bool BackClicked { get; set; }
        public bool ReferenceAxesClicked { get; set; }
        public CameraBinning? CameraBinning { get; set; }
        public bool? UseEnhancedGlobalScanStrategy { get; set; }
    }

    public sealed class Touchscreen
    {
        private readonly SerialPort m_port;
        private string m_theme;

        public Touchscreen(SerialPort port, string serialNumber)
        {
            m_port = port;
            SerialNumber = serialNumber;
        }

        public string SerialNumber { get; }

        public object Screen { get; private set; }

        public (string application, Version appVersion, Version hardwareVersion, Version systemVersion, string vendor) GetVersion(TimeSpan timeout)
        {
            return ("SO_TouchscreenApplication", new Version(0, 0), new Version(0, 0), new Version(0, 0), "");
        }

        public bool GetVersionNoThrow(out (string component, Version application, Version image, Version hardware, string serialNumber) version, TimeSpan timeout)
        {
            version = ("SO_TouchscreenApplication", new Version(0, 0), new Version(0, 0), new Version(0, 0), SerialNumber);
            return true;
        }

        public void Restart()
        {
            Screen = null;
        }

        public void WriteFile(string path, byte[] content, bool overwrite, string md5Hash = null)
        {
        }

        /// <summary>The same with the content encoded in base 64.</summary>
        public void WriteFile(string path, string base64Content, bool overwrite, string md5Hash = null)
        {
        }

        public (int errorCode, string output) ExecuteShellCommand(string command, bool throwOnError, TimeSpan timeout)
        {
            return (0, "");
        }

        public void ShowBusyScreen(float progress)
        {
            Screen = progress;
        }

        public void ShowSimpleScreen(TouchscreenImage image)
        {
            Screen = image;
        }

        public void ShowTabSelectionButtons(string[] images)
        {
            Screen = images;
        }

        public void ShowContinueScreen(ContinueScreenStateFromActivity state)
        {
            Screen = state;
        }

        /// <summary>Returns true when the theme changed.</summary>
        public bool SetTheme(string theme)
        {
            var changed = m_theme != theme;
            m_theme = theme;
            return changed;
        }

        /// <summary>-1 while no tab has been selected.</summary>
        public int GetSelectedTab()
        {
            return -1;
        }

        public ContinueScreenStateFromTouchscreen GetContinueScreenState()
        {
            return new ContinueScreenStateFromTouchscreen();
        }
    }
}
