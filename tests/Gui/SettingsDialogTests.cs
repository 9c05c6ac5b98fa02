using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ActivityGUIElements;
using ActivityGUIElements.FlatGUI;
using BelvoVex;
using SO.ApplicationSettings.Enumerations;
using Xunit;
using UserSettings = SO.ApplicationSettings.Properties.Settings;

namespace Activity.Tests.Gui
{
    /// <summary>
    /// The program's settings (Settings.Default, DeviceInfo.Current) are one per process, so the
    /// dialog test runs apart from the tests that set them too.
    /// </summary>
    [CollectionDefinition(nameof(ProgramSettingsCollection), DisableParallelization = true)]
    public class ProgramSettingsCollection
    {
    }

    [Collection(nameof(ProgramSettingsCollection))]
    public class SettingsDialogTests
    {
        private static T Field<T>(object owner, string name) =>
            (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);

        private static Button OkButton(Control root) =>
            root.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(c.Controls.Cast<Control>()))
                .OfType<Button>().First(b => b.DialogResult == DialogResult.OK);

        [Fact]
        public void SettingsDialogClosedWithOkWritesTheChangedSetting()
        {
            string folder = Path.Combine(Path.GetTempPath(), "SettingsDialogTests_" + Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            Customization.LoadCustomGuiSettings(new FolderPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources")), "Default");
            SO.ScannerInfo.DeviceInfo.CreateInstance(folder);
            // A fresh install: no work folder or cache folder chosen yet.
            UserSettings.Default.ProjectRepositoryExtendedPath = null;
            UserSettings.Default.FileCachePath = null;
            UserSettings.Default.DentalNotationType = DentalNotationTypes.FDI;

            // Mono's WinForms posts every await's continuation to the thread that made its first control: the test's own, which goes on
            _ = new WindowsFormsSynchronizationContext();
            // The dialog runs on a thread of its own that does not keep the test process alive.
            DialogResult result = DialogResult.None;
            Exception error = null;
            var uiThread = new System.Threading.Thread(() =>
            {
                try
                {
                    using (var dialog = new AGSettingsDialog())
                    using (var timer = new Timer { Interval = 200 })
                    {
                        timer.Tick += (s, e) =>
                        {
                            timer.Stop();
                            Field<FlatRadioButton>(dialog, "radioButtonDentalNotationUNS").PerformClick();
                            OkButton(dialog).PerformClick();
                        };
                        dialog.Shown += (s, e) => timer.Start();

                        result = dialog.ShowDialog();
                    }
                }
                catch (Exception e)
                {
                    error = e;
                }

            }) { IsBackground = true };
            uiThread.SetApartmentState(System.Threading.ApartmentState.STA);
            uiThread.Start();
            uiThread.Join();

            Assert.Null(error);
            Assert.Equal(DialogResult.OK, result);
            Assert.Equal(DentalNotationTypes.UNS, UserSettings.Default.DentalNotationType);
        }
    }
}
