/*
 * Tests build the main window's layout from the Default theme without its constructor and check
 * that every part fits the design-time size with no overlaps. They also run the flat layout
 * engines directly on plain panels and compare where the children land. The window test calls its
 * customize steps by reflection in a fixed order, after setting the layout style field they may
 * depend on.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Windows.Forms;
using ActivityGUIElements.FlatGUI;
using BelvoVex;
using Xunit;

namespace Activity.Tests.Gui
{
    [Collection(nameof(ProgramSettingsCollection))]
    public class MainWindowLayoutTests
    {
        /// <summary>
        /// Reflection flags for the window's private and public instance fields, properties and
        /// methods.
        /// </summary>
        private const BindingFlags Members = BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance;

        /// <summary>
        /// The main window's parts, customized from the Default theme by the window's own steps, stand inside
        /// a window of a usable size, each in a place of its own (the 2D view's place is the code's).
        /// </summary>
        [Fact]
        public void DefaultThemeGivesEveryPanelOfTheMainWindowAPlaceOfItsOwn()
        {
            Customization.LoadCustomGuiSettings(new FolderPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources")), "Default");
            // Only the customize steps run: the rest of the constructor connects the scanner.
            var window = (MainWindow)FormatterServices.GetUninitializedObject(typeof(MainWindow));
            // The object was never constructed, so its finalizer is suppressed to keep it from
            // running on a half-made form.
            GC.SuppressFinalize(window);
            // The layout style comes from the theme's Layout/Style entry, falling back to 0 when
            // the entry is absent.
            typeof(MainWindow).GetField("m_layoutStyle", Members).SetValue(window, (MainWindow.LayoutTypes)Customization.GetInteger("Layout", "Style", 0));
            foreach (var step in new[] { "customizeMainForm", "customize3DViewer", "customize2DPanel", "customizeProjectPanel", "customizeScanPanel",
                                         "customizeActionsPanel", "customizeViewerToolbar", "customizeWizardPanel", "customizeSideBar" })
            {
                typeof(MainWindow).GetMethod(step, Members).Invoke(window, null);
            }
            // Looks up a field first; when GetField returns null, the ?. yields null and the
            // lookup falls through to a property of that name.
            object Get(string name) => (object)typeof(MainWindow).GetField(name, Members)?.GetValue(window) ?? typeof(MainWindow).GetProperty(name, Members).GetValue(window);

            // The 3D viewer has no control here, so its rectangle is built from its stored
            // location and size.
            var parts = new List<Rectangle> { new Rectangle((Point)Get("m_viewer3DLocation"), (Size)Get("m_viewer3DSize")) };
            parts.AddRange(new[] { "View2DPanel", "ViewerToolbar", "ToothBowButtonSlidePanel", "SideBarPanel", "FlatProgress", "SelnoTiaWizardAreaPanel",
                                   "ButtonMinimizeApp", "ButtonMaximizeApp", "ButtonCloseApp" }.Select(name => ((Control)Get(name)).Bounds));

            // The window's area starts at the origin, so each part's bounds are compared in the
            // window's own coordinates.
            var windowArea = new Rectangle(Point.Empty, window.MainFormConfig.DesignTimeSize);
            Assert.True(windowArea.Width >= 1024 && windowArea.Height >= 768, windowArea.ToString());
            // Each part must lie wholly inside the window and have a positive width and height.
            Assert.All(parts, part => Assert.True(windowArea.Contains(part) && part.Width > 0 && part.Height > 0, part.ToString()));
            // Skip(i + 1) pairs each part only with the ones after it, so the ten parts give 45
            // unordered pairs and none is compared with itself.
            Assert.All(parts.SelectMany((a, i) => parts.Skip(i + 1).Select(b => (a, b))), pair => Assert.False(pair.a.IntersectsWith(pair.b), pair.ToString()));
        }

        /// <summary>
        /// The flat layout engines place a panel's children one after the other inside it.
        /// </summary>
        [Fact]
        public void LayoutEnginesPlaceEveryChildInsideThePanel()
        {
            using (var column = new Panel { ClientSize = new Size(100, 100) })
            using (var row = new Panel { Padding = new Padding(0, 5, 0, 5) })
            {
                // Three children of 30×20 keep Control's default margin of 3.
                column.Controls.AddRange(Enumerable.Range(0, 3).Select(i => new Control { Size = new Size(30, 20) }).ToArray());
                new ActivityGUIElements.FlatGUI.Layout.PrimitiveFlowLayout(ActivityGUIElements.FlatGUI.Layout.PrimitiveFlowLayout.FlowDirection.TopDown)
                    .Layout(column, new LayoutEventArgs(column, null));
                // The expected points 0, 20 and 40 show no margin or gap added between the stacked
                // children.
                Assert.Equal(new[] { new Point(0, 0), new Point(0, 20), new Point(0, 40) }, column.Controls.Cast<Control>().Select(c => c.Location));

                // The row keeps Panel's default size, and its padding takes 5 from the top and the
                // bottom.
                var child = new Control { Size = new Size(30, 20) };
                row.Controls.Add(child);
                new ActivityGUIElements.FlatGUI.Layout.FixedDirectionFlowLayout(ActivityGUIElements.FlatGUI.Layout.FixedDirectionFlowLayout.LayoutDirection.Horizontal)
                    .Layout(row, new LayoutEventArgs(row, null));
                // The child must stay within the client rectangle after the horizontal layout,
                // wherever in it the child is placed.
                Assert.True(row.ClientRectangle.Contains(child.Bounds), child.Bounds + " in " + row.ClientRectangle);
            }
        }

        /// <summary>
        /// The layouts made for a top-down flow stack the children of the panel they lay out one below
        /// the other, narrow ones too, as the combo box's drop-down list its entries.
        /// </summary>
        [Fact]
        public void TopDownLayoutsStackTheChildrenOfAnyPanel()
        {
            using (var menu = new Panel())
            using (var column = new Panel { ClientSize = new Size(100, 100) })
            {
                foreach (var panel in new[] { menu, column })
                {
                    // Widths 60, 20, 20 with no margin: the two narrow children could fit side by
                    // side and must still stack.
                    panel.Controls.AddRange(new[] { 60, 20, 20 }.Select(width => new Control { Size = new Size(width, 20), Margin = Padding.Empty }).ToArray());
                }
                new ActivityGUIElements.FlatGUI.Layout.FixedDirectionFlowLayout(ActivityGUIElements.FlatGUI.Layout.FixedDirectionFlowLayout.LayoutDirection.Vertical)
                    .Layout(menu, new LayoutEventArgs(menu, null));
                // The column uses the general FlowLayout, while the menu uses the fixed-direction
                // one, so both engines are held to the same result.
                new ActivityGUIElements.FlatGUI.Layout.FlowLayout(FlowDirection.TopDown).Layout(column, new LayoutEventArgs(column, null));

                // Both panels must give the same positions, 20 pixels apart, which is each child's
                // height.
                Assert.All(new[] { menu, column }, panel => Assert.Equal(new[] { new Point(0, 0), new Point(0, 20), new Point(0, 40) },
                                                                          panel.Controls.Cast<Control>().Select(c => c.Location)));
            }
        }
    }
}
