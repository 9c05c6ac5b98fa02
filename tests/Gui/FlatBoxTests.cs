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
    }
}
