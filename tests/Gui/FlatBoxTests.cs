using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ActivityControl.Actions;
using ActivityGUIElements.FlatGUI;
using BelvoVex;
using FlatGUIFramework;
using Xunit;

namespace Activity.Tests.Gui
{
    [Collection(nameof(ProgramSettingsCollection))]
    public class FlatBoxTests
    {
        /// <summary>
        /// A dialog shown over the main window darkens it with an overlay while it is open; once the dialog
        /// is closed, the overlay is gone and the window shows again.
        /// </summary>
        [Fact]
        public void OverlayClosesWithTheDialog()
        {
            Customization.LoadCustomGuiSettings(new FolderPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources")), "Default");
            bool overlayWhileOpen = false, overlayAfterClose = true;
            // Mono's WinForms posts every await's continuation to the thread that made its first control: the test's own, which goes on
            _ = new WindowsFormsSynchronizationContext();
            var uiThread = new System.Threading.Thread(() =>
            {
                using (var owner = new Form())
                using (var box = GUIFactory.CreateOkButtonSelectionBox("Title", "Message"))
                using (var timer = new Timer { Interval = 200 })
                {
                    owner.Show();
                    timer.Tick += (s, e) =>
                    {
                        timer.Stop();
                        overlayWhileOpen = Application.OpenForms.OfType<FlatOverlay>().Any(f => f.Visible);
                        box.CloseWithSelectedAction(ActionType.Ok);
                    };
                    box.Shown += (s, e) => timer.Start();
                    box.ShowModal(owner);
                    overlayAfterClose = Application.OpenForms.OfType<FlatOverlay>().Any(f => f.Visible);
                }
            }) { IsBackground = true };
            uiThread.SetApartmentState(System.Threading.ApartmentState.STA);
            uiThread.Start();
            uiThread.Join();

            Assert.True(overlayWhileOpen);
            Assert.False(overlayAfterClose);
        }

        /// <summary>
        /// The scan box's Presentation mode list of seven opens whole inside the box: its last entry, clicked
        /// where it shows, is chosen. Before, the list opened below the combo, past the box's bottom.
        /// </summary>
        [Fact]
        public void TheScanBoxsLastPresentationModeCanBeClicked()
        {
            Customization.LoadCustomGuiSettings(new FolderPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources")), "Default");
            SO.ScannerInfo.DeviceInfo.CreateInstance(Tools.SystemSettings.Instance.CalibrationDirectory);
            var args = new ActionEventArgs { Title = "Upper jaw", Message = "Apply jaw", ShowPresentationModeSelection = true, PreSelectedPresentationMode = Tools.PresentationType.EveryTooth };
            args.availablePresentationTypes.AddRange(new[] { Tools.PresentationType.EveryTooth, Tools.PresentationType.Every2ndTooth, Tools.PresentationType.MultiDie, Tools.PresentationType.MultiDiePlus, Tools.PresentationType.CompleteJaw, Tools.PresentationType.CompleteJawFast, Tools.PresentationType.HybridScan });
            args.Actions.Add(new ActivityControl.Actions.Action("Cancel", ActionType.Cancel, false, true));
            Tools.PresentationType? chosen = null;
            // Mono's WinForms posts every await's continuation to the thread that made its first control: the test's own, which goes on
            _ = new WindowsFormsSynchronizationContext();
            var uiThread = new System.Threading.Thread(() =>
            {
                using (var owner = new Form())
                using (var box = GUIFactory.CreateToothPresentationBox())
                using (var timer = new Timer { Interval = 200 })
                {
                    box.Reset();
                    box.SetArgs(args);
                    owner.Show();
                    timer.Tick += (s, e) =>
                    {
                        timer.Stop();
                        var combo = (FlatComboBox)typeof(ToothPresentationBox).GetProperty("PresentationModeSelection", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(box, null);
                        combo.PerformClick();
                        Control last = combo.FlatComboBoxMenu.Controls[6], hit = null;
                        // The pointer lands on what the box shows at the entry's place; outside its client area, on nothing of the box.
                        var at = box.PointToClient(last.PointToScreen(new System.Drawing.Point(last.Width / 2, last.Height / 2)));
                        for (Control c = box.ClientRectangle.Contains(at) ? box : null; c != null; c = c.GetChildAtPoint(c.PointToClient(box.PointToScreen(at))))
                            hit = c;
                        (hit as Button)?.PerformClick();
                        chosen = box.SelectedPresentationMode;
                        box.CloseWithSelectedAction(ActionType.Cancel);
                    };
                    box.Shown += (s, e) => timer.Start();
                    box.ShowModal(owner);
                }
            }) { IsBackground = true };
            uiThread.SetApartmentState(System.Threading.ApartmentState.STA);
            uiThread.Start();
            uiThread.Join();

            Assert.Equal(Tools.PresentationType.HybridScan, chosen);
        }
    }
}
