/*
 * Hosts an ActiveX 3D viewer control in a Windows Forms test window and gives most viewer features
 * their own button or menu item. The constructor builds the designer layout, then puts the viewer
 * in the place of a placeholder text box. The Load handler applies the rendering settings once the
 * form loads. Most handlers send a fixed mode number to the control and then ask it to redraw;
 * toggles either keep their own flag (pick points, overlay icon) or read the current state back
 * from the control. The needle and line handlers pin managed arrays and the overlay handler locks
 * bitmap memory, and each passes these to the control as pointers wrapped by VariantHelper.
 */
using AxSO_3DVCONTROLLib;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Diagnostics;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.IO;

namespace Test3DViewer_Net
{
    /// <summary>
    /// Test application for the 3D viewer control.
    /// </summary>
    public class Test3DViewer : System.Windows.Forms.Form
    {
        #region Fields
        /// <summary>
        /// Reference to the native control.
        /// </summary>
        private AxSO_3DVControl m_viewer = new AxSO_3DVControl();

        /// <summary>
        /// Stores whether the pick mode (point selection) is currently enabled.
        /// </summary>
        private bool m_pickmodeEnabled;

        /// <summary>
        /// Stores whether an overlay icon is drawn into the viewer.
        /// </summary>
        private bool m_showIcon;

        /// <summary>
        /// User file selection dialog.
        /// </summary>
        private OpenFileDialog m_openFileDialog = new OpenFileDialog();

        /// <summary>
        /// Index of the overlay added into the viewer representing an icon.
        /// </summary>
        private int m_iconIndex = -1;

        /// <summary>
        /// Declares the C runtime memcpy, which copies count bytes from src to dest with no bounds
        /// or overlap checks; its pointer parameters mean it can only be called from unsafe code.
        /// </summary>
        [DllImport("msvcrt.dll", EntryPoint = "memcpy")]
        private static extern unsafe IntPtr memcpy(
            void* dest,
            void* src,
            int count);
        #endregion

        #region Designer fields
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Panel m_viewerContainer;
        private System.Windows.Forms.FlowLayoutPanel m_buttonLayout;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Button m_btnDisplayList;
        /// <summary>
        /// Placeholder inside m_viewerContainer; the constructor reaches the container through this
        /// box's Parent, removes the box and adds the viewer control in its place.
        /// </summary>
        private System.Windows.Forms.TextBox m_dummyTexTbox;
        private System.Windows.Forms.Button m_btnShadow;
        private System.Windows.Forms.Button m_btnDepth;
        private System.Windows.Forms.Button m_btnPPL;
        private System.Windows.Forms.Button m_btnGouraud;
        private System.Windows.Forms.Button m_btnShaded;
        private System.Windows.Forms.Button m_btnWire;
        private System.Windows.Forms.Button m_btnPoint;
        private System.Windows.Forms.Button m_btnCut;
        private System.Windows.Forms.Button m_btnPickmode;
        private System.Windows.Forms.Button m_btnDrawBB;
        private System.Windows.Forms.Button m_btnLoadFile;
        private System.Windows.Forms.Button m_btnClearViewer;
        private System.Windows.Forms.Button m_btnShowOverlay;
        private System.Windows.Forms.Button m_btnScreenShot;
        private System.Windows.Forms.Button m_btnNeedleMode;
        private System.Windows.Forms.Button m_btnSetNeedles;
        private System.Windows.Forms.ContextMenuStrip m_contextMenuButtonCut;
        private System.Windows.Forms.ToolStripMenuItem m_menuItemCutInside;
        private System.Windows.Forms.ToolStripMenuItem m_menuItemCutOutside;
        private System.Windows.Forms.ToolStripMenuItem m_menuItemCutFrontFacing;
        private System.Windows.Forms.ToolStripMenuItem m_menuItemLassoCutInside;
        private System.Windows.Forms.ToolStripMenuItem m_menuItemLassoCutOutside;
        private System.Windows.Forms.ToolStripMenuItem m_menuItemLassoCutFrontFacing;
        /// <summary>
        /// Bound to button1_Click, which switches the control's 3D line drawing mode on or off.
        /// </summary>
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Button btnSetLines;
        private System.Windows.Forms.ToolStripMenuItem m_menuItemCuttingPlane;
        #endregion

        /// <summary>
        /// Application Constructor.
        /// </summary>
        public Test3DViewer()
        {
            // InitializeComponent has to run first, because the lines below read
            // m_dummyTexTbox.Parent, which stays null until the designer code creates the box and
            // adds it to m_viewerContainer.
            InitializeComponent();
            // The viewer is configured later in OnLoad; the constructor only places the control.
            Load += OnLoad;
            ConfigureOpenFileDialog();

            m_viewer.Dock = System.Windows.Forms.DockStyle.Fill;
            // The viewer takes the placeholder's slot, and because Dock is Fill it covers the
            // whole container rather than the text box's fixed 100x20 area.
            Control parent = m_dummyTexTbox.Parent;
            parent.Controls.Remove(m_dummyTexTbox);
            parent.Controls.Add(m_viewer);
            m_viewer.Show();
        }

        /// <summary>
        /// Initializes the static state of the file selection dialog.
        /// </summary>
        private void ConfigureOpenFileDialog()
        {
            // InitialDirectory starts at the drive root and is moved to the folder of the first
            // selected file after each successful load; RestoreDirectory puts the process working
            // directory back after the dialog closes.
            m_openFileDialog.InitialDirectory = "c:\\";
            m_openFileDialog.Filter = "All data files (*.pcm; *.ply; *.stl)|*.pcm; *.ply; *.stl";
            m_openFileDialog.RestoreDirectory = true;
        }

        /// <summary>
        /// Runs on Form.Load, after the constructor has put the viewer into its container, and
        /// applies the viewer's fixed rendering settings.
        /// </summary>
        private void OnLoad(object sender, EventArgs e)
        {
            m_viewer.RecreateOpenglContext(4, 5, 8);
            m_viewer.Show();

            m_viewer.UnlockControl(111);
            m_viewer.SetBackgroundColorsFourCorners(0xcccccc, 0xffffff, 0xdddddd, 0xbbbbbb);

            // Color components are scaled from 0..255 to 0..1 floats, so the (0, 0, 102) color
            // becomes (0, 0, 0.4).
            Color clr = Color.FromArgb(255, 0, 0, 102);
            m_viewer.SetShadowColor(clr.R/255f, clr.G/255f, clr.B/255f);
            m_viewer.FlipMouseButtons(0);

            m_viewer.SetReflection(0.8f, 0.4f);
            m_viewer.SetConfidenceFilter(0.2f);
        }

        /// <summary>
        /// Convert a color into the expected format.
        /// </summary>
        /// <param name="color">The source color.</param>
        /// <returns>The color value as expected by OcxInterop.</returns>
        private static int ConvertColor(Color color)
        {
            // Packs blue into bits 16-23, green into bits 8-15 and red into bits 0-7, with no
            // alpha; for example (R=251, G=188, B=94) becomes 0x5EBCFB.
            return (color.B << 16) | (color.G << 8) | (color.R);
        }

        /// <summary>
        /// Import the specified file into the viewer.
        /// </summary>
        /// <param name="path">The full path to the file.</param>
        private void Loadfile(string path)
        {
            // The extension checks ignore case, so FILE.PLY and file.ply are handled the same way;
            // a path that matches none of the three extensions imports nothing but is still
            // recentered and redrawn below.
            if (path.EndsWith(".pcm", StringComparison.InvariantCultureIgnoreCase))
            {
                m_viewer.ImportScan(path, ConvertColor(Color.AliceBlue));
            }

            if (path.EndsWith(".ply", StringComparison.InvariantCultureIgnoreCase) ||
                path.EndsWith(".stl", StringComparison.InvariantCultureIgnoreCase))
            {
                m_viewer.ImportMesh(path);
                // The mesh just imported is taken to be the last object, at index GetNumObjects()
                // - 1, and is colored 0x5EBCFB in the packed layout.
                m_viewer.SetObjectColor((short)(m_viewer.GetNumObjects() - 1), ConvertColor(System.Drawing.Color.FromArgb(255, 251, 188, 94)));
            }
            // Recentering, showing the axes and redrawing run once per file, so a selection of
            // several files recenters after each import.
            m_viewer.CenterView();
            m_viewer.ShowAxes(1);
            m_viewer.PerformRefresh();

            float x = 0, y = 0, z = 0;
            // Reads the center of object 0, the first object loaded, not necessarily the file just
            // imported, and only writes it to the console.
            m_viewer.GetObjectCenter(0, ref x, ref y, ref z);
            Console.WriteLine("{0} {1} {2}", x, y, z);
            // 3 is the same DrawMode value the Gouraud button sets, so every load switches the
            // view to that mode.
            m_viewer.DrawMode = 3;
        }

        /// <summary>
        /// Show the standard file selection dialog and load any selected file.
        /// </summary>
        private void m_btnLoadFile_Click(object sender, EventArgs e)
        {
            // With Multiselect on, FileNames can hold several paths, and each one is imported
            // through Loadfile in the order the dialog returns them.
            m_openFileDialog.Multiselect = true;

            if (m_openFileDialog.ShowDialog() == DialogResult.OK)
            {
                foreach (string file in m_openFileDialog.FileNames)
                {
                    Loadfile(file);
                }

                // The length check guards the [0] index before the start folder for the next
                // dialog is moved to the first file's directory.
                if (m_openFileDialog.FileNames.Length != 0)
                {
                    m_openFileDialog.InitialDirectory = Path.GetDirectoryName(m_openFileDialog.FileNames[0]);
                }
            }
        }

        /// <summary>
        /// Removes all loaded data from the control and redraws, so the empty scene shows at once.
        /// </summary>
        private void m_btnClearViewer_Click(object sender, EventArgs e)
        {
            m_viewer.ClearData();
            m_viewer.PerformRefresh();
        }

        private void m_btnDisplayList_Click(object sender, EventArgs e)
        {
            // Gives every loaded object the color 255, which in the B<<16 | G<<8 | R layout built
            // by ConvertColor is R=255, G=0, B=0.
            short objectCount = m_viewer.GetNumObjects();

            // The counter is a short to match the control's short object index and count.
            for (short i = 0; i < objectCount; i++)
            {
                m_viewer.SetObjectColor(i, 255);
            }
        }

        private void m_btnShadow_Click(object sender, EventArgs e)
        {
            // Only mode 0 is switched to 1; any other value counts as on and is set to 0.
            short shadowMode = m_viewer.GetShadowMode();

            if (shadowMode == 0)
            {
                m_viewer.SetShadowMode(1);
            }
            else
            {
                m_viewer.SetShadowMode(0);
            }

            m_viewer.PerformRefresh();
        }

        /// <summary>
        /// The draw mode handlers only assign DrawMode: Depth 7, PPL 5, Gouraud 3, Shaded 2, Wire
        /// 1, Point 0.
        /// </summary>
        private void m_btnDepth_Click(object sender, EventArgs e)
        {
            m_viewer.DrawMode = 7;
        }

        private void m_btnPPL_Click(object sender, EventArgs e)
        {
            m_viewer.DrawMode = 5;
        }

        private void m_btnGouraud_Click(object sender, EventArgs e)
        {
            m_viewer.DrawMode = 3;
        }

        private void m_btnShaded_Click(object sender, EventArgs e)
        {
            m_viewer.DrawMode = 2;
        }

        private void m_btnWire_Click(object sender, EventArgs e)
        {
            m_viewer.DrawMode = 1;
        }

        private void m_btnPoint_Click(object sender, EventArgs e)
        {
            m_viewer.DrawMode = 0;
        }

        /// <summary>
        /// Shows the context menu items for the cut button.
        /// </summary>
        private void m_btnCut_Click(object sender, EventArgs e)
        {
            Control ctrl = sender as Control;
            // (0, Height) in the button's own coordinates is its bottom-left corner, so the menu
            // drops down directly below it; the designer also sets the same strip as the button's
            // ContextMenuStrip, so a right-click opens it too.
            m_contextMenuButtonCut.Show(ctrl, new Point(0, ctrl.Height));
        }

        private void m_btnPickmode_Click(object sender, EventArgs e)
        {
            // The on/off state lives in m_pickmodeEnabled, not in the control, so a click switches
            // between PickPoints and None whatever mode the DrawBB button may have set in the
            // meantime.
            m_pickmodeEnabled = !m_pickmodeEnabled;
            m_viewer.SetPickMode(m_pickmodeEnabled ? (short)PickMode.PickPoints : (short)PickMode.None);
            m_viewer.PerformRefresh();
        }

        private void m_btnDrawBB_Click(object sender, EventArgs e)
        {
            // This toggle reads the mode back from the control instead of a field: any mode other
            // than DrawBB becomes DrawBB, and DrawBB becomes None.
            short mode = m_viewer.GetPickMode() != (short)PickMode.DrawBB ?
                                (short)PickMode.DrawBB :
                                (short)PickMode.None;
            m_viewer.SetPickMode(mode);
            m_viewer.PerformRefresh();
        }

        /// <summary>
        /// Switch the display of an overlay icon.
        /// </summary>
        private void m_btnShowOverlay_Click(object sender, EventArgs e)
        {
            // Initialize the WPF GUI library.
            if (!System.UriParser.IsKnownScheme("pack"))
                new System.Windows.Application();

            // m_showIcon decides visibility; the icon bitmap itself is created at most once.
            m_showIcon = !m_showIcon;

            // The icon is built and registered only while m_iconIndex is still -1; later clicks
            // reuse the stored index and only switch its visibility.
            if (m_showIcon && m_iconIndex == -1)
            {
                // The PNG is read as an embedded resource of the Test3DViewer-Net assembly through
                // a pack URI, which resolves only after the WPF Application above exists.
                var bitmapStream = System.Windows.Application.GetResourceStream(new Uri("pack://application:,,,/Test3DViewer-Net;component/stempel_Demo_Unit.png"));
                Image image = Image.FromStream(bitmapStream.Stream);

                // Redrawing into a 32bpp premultiplied ARGB bitmap gives the control four bytes
                // per pixel with color already multiplied by alpha, whatever the PNG's own pixel
                // format is.
                Bitmap bitmap = new Bitmap(image.Width, image.Height, PixelFormat.Format32bppPArgb);
                using (Graphics g = Graphics.FromImage(bitmap))
                {
                    g.DrawImage(image, new Rectangle(0, 0, bitmap.Width, bitmap.Height));
                }
                // Scan0 is the address of the first locked row; VariantHelper wraps it into an
                // object that is passed by ref to AddOverlayData together with the bitmap's width
                // and height.
                object pBits = MelbeRix.VariantHelper.OcxInteropFromPointerMTSafe(bitmap.LockBits(new Rectangle(0, 0, bitmap.Width, bitmap.Height),
                                                        ImageLockMode.ReadOnly, bitmap.PixelFormat).Scan0);

                // The returned index is kept so that later clicks can address this overlay in
                // SetOverlayVisibility.
                m_iconIndex = m_viewer.AddOverlayData(ref pBits, bitmap.Width, bitmap.Height, 0, 1, 0, -1, 30, -30);
            }

            // Visibility is sent as 1 or 0 from the flag that was just flipped.
            m_viewer.SetOverlayVisibility(m_iconIndex, m_showIcon ? 1 : 0);
            m_viewer.PerformRefresh();
        }

        private void m_btnScreenShot_Click(object sender, EventArgs e)
        {
            int width = 0;
            int height = 0;

            // The viewer's width and height are only logged; the capture below uses a fixed
            // 200x200 size.
            width = m_viewer.Width;
            height = m_viewer.Height;
            Console.WriteLine("Image resolution: {0}x{1}", width, height);

            int screenWidth = 200;
            int screenHeight = 200;

            Bitmap screenShot = new Bitmap(screenWidth, screenHeight, PixelFormat.Format32bppArgb);
            using (Graphics g = Graphics.FromImage(screenShot))
            {
                // PointToScreen(Point.Empty) turns the viewer's (0, 0) into screen coordinates,
                // and CopyFromScreen takes whatever pixels are on screen at that spot, including
                // any window in front of the viewer.
                g.CopyFromScreen(m_viewer.PointToScreen(Point.Empty), Point.Empty, new Size(screenWidth, screenHeight));
            }
            BitmapData bmpData = screenShot.LockBits(new Rectangle(0, 0, screenWidth, screenHeight),
                                                         ImageLockMode.ReadWrite, screenShot.PixelFormat);
            screenShot.UnlockBits(bmpData);
            // Bitmap.Save throws if the c:/test folder does not exist, so it is made first.
            Directory.CreateDirectory("c:/test");
            screenShot.Save("c:/test/screenshot.png");

            // Show the screenshot in a popup window for testing purposes
            Form frm = new Form()
            {
                ClientSize = new System.Drawing.Size(200, 200),
                Text = "Screenshot"
            };
            PictureBox pictureBox = new PictureBox();
            // The 200x200 box stretches the 200x200 capture, so it shows at its own size.
            pictureBox.SizeMode = PictureBoxSizeMode.StretchImage;
            pictureBox.Size = new System.Drawing.Size(200, 200);
            pictureBox.Location = new System.Drawing.Point(0, 0);
            pictureBox.Image = screenShot;
            frm.Controls.Add(pictureBox);
            // ShowDialog blocks this handler until the popup window is closed.
            frm.ShowDialog();
        }

        /// <summary>
        /// Needle Mode
        /// </summary>

        private static void needleIsCreated(object sender, _DSO_3DVControlEvents_NeedleCreatedEvent e)
        {
            // The handler treats id -1 as the case where the needle limit was reached; it shows
            // the error box and then still logs the -1 below.
            if (e.id == -1)
                System.Windows.Forms.MessageBox.Show("Maximum number of needles reached!", "Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);

            Console.WriteLine("Needle set: {0}", e.id);
        }

        private static void needleSelected(object sender, _DSO_3DVControlEvents_NeedleSelectedEvent e)
        {
            // Selection and deletion events are only written to the console.
            Console.WriteLine("Needle selected: {0}", e.id);
        }

        private static void needleDeleted(object sender, _DSO_3DVControlEvents_NeedleDeletedEvent e)
        {
            Console.WriteLine("Needle deleted: {0}", e.id);
        }

        private void m_btnNeedleMode_Click(object sender, EventArgs e)
        {
            // The render parameters are applied again on every click, before the mode changes,
            // with the same values m_btnSetNeedles_Click uses.
            const float sizeOfNeedle = 15;
            const float scaleOfNeedle = 1.5f;
            const float pinOpacity = 0.33f;
            const float headOpacity = 0.33f;

            // Same B<<16 | G<<8 | R packing as ConvertColor; for example setColor(0, 0, 255) is
            // 0xFF0000 and setColor(80, 80, 80) is 0x505050.
            Func<int, int, int, int> setColor = (r, g, b) => (b << 16) | (g << 8) | r;
            int pin_color = setColor(0, 0, 255);
            int half_cylinder_color = setColor(0, 0, 255);
            int head_color = setColor(80, 80, 80);
            int head_color_selected = setColor(128, 128, 128);

            m_viewer.SetNeedleRenderParameters(sizeOfNeedle, scaleOfNeedle, pin_color, pinOpacity, head_color, headOpacity, half_cylinder_color, head_color_selected);

            // either enter the needle drawing mode by default or deactivate it if already activated
            if (!m_viewer.GetNeedleDrawingMode() && !m_viewer.GetNeedlePickingMode())
            {
                // From the state with both modes off, picking and drawing are switched on and the
                // three needle events are subscribed.
                m_viewer.SetNeedlePickingMode(true);
                m_viewer.SetNeedleDrawingMode(true);
                m_viewer.NeedleCreated += needleIsCreated;
                m_viewer.NeedleSelected += needleSelected;
                m_viewer.NeedleDeleted += needleDeleted;
            }
            else if (m_viewer.GetNeedleDrawingMode() && m_viewer.GetNeedlePickingMode())
            {
                // From the state with both modes on, picking goes off and the handlers are
                // detached, so each cycle subscribes once and events are never logged twice;
                // drawing stays on, so the needles already placed remain visible.
                m_viewer.SetNeedlePickingMode(false);
                m_viewer.NeedleCreated -= needleIsCreated;
                m_viewer.NeedleSelected -= needleSelected;
                m_viewer.NeedleDeleted -= needleDeleted;
            }
            else if (m_viewer.GetNeedleDrawingMode() && !m_viewer.GetNeedlePickingMode())
            {
                // From the state with drawing on and picking off, drawing goes off and every
                // needle is removed, which leads back to the state the first branch handles.
                m_viewer.SetNeedleDrawingMode(false);
                m_viewer.DeleteNeedles();
            }
            m_viewer.Refresh();
        }

        private unsafe void m_btnSetNeedles_Click(object sender, EventArgs e)
        {
            const float sizeOfNeedle = 15.0f;
            const float scaleOfNeedle = 1.5f;
            const float pinOpacity = 0.33f;
            const float headOpacity = 0.33f;

            Func<int, int, int, int> setColor = (r, g, b) => (b << 16) | (g << 8) | r;
            int pin_color = setColor(0, 0, 255);
            int half_cylinder_color = setColor(0, 0, 255);
            int head_color = setColor(80, 80, 80);
            int head_color_selected = setColor(128, 128, 128);

            m_viewer.SetNeedleRenderParameters(sizeOfNeedle, scaleOfNeedle, pin_color, pinOpacity, head_color, headOpacity, half_cylinder_color, head_color_selected);

            // insert a single needle
            if (!m_viewer.CreateNeedle(1, 56.13295f, 10.76539f, 30.98269f, 56.13295f, 10.76539f, 45.98269f))
                Console.WriteLine("Could not enter needle with id {0}", 1);

            // insert two needles
            int numberEnteredNeedles = 2;

            // Inputs are flat arrays with one id per needle and three floats (x, y, z) per needle
            // for pins and for heads, so needle i uses indices i*3 to i*3+2.
            int[] insert_ids = new int[numberEnteredNeedles];
            float[] insert_pin_positions = new float[numberEnteredNeedles * 3];
            float[] insert_head_positions = new float[numberEnteredNeedles * 3];

            // Ids 2 and 3 follow the needle created on its own with id 1; in each pair the head z
            // is the pin z plus 15, for example 30.98269 to 45.98269.
            insert_ids[0] = 2;
            insert_ids[1] = 3;
            insert_pin_positions[0] = 56.13295f; insert_pin_positions[1] = 10.76539f; insert_pin_positions[2] = 30.98269f;
            insert_pin_positions[3] = 55.88313f; insert_pin_positions[4] = -8.22029f; insert_pin_positions[5] = 30.79473f;
            insert_head_positions[0] = 56.13295f; insert_head_positions[1] = 10.76539f; insert_head_positions[2] = 45.98269f;
            insert_head_positions[3] = 55.88313f; insert_head_positions[4] = -8.22029f; insert_head_positions[5] = 45.79473f;

            // fixed pins the three arrays so the garbage collector cannot move them while the
            // control holds their addresses; the wrapped pointers are valid only inside these
            // blocks.
            fixed (int* p_ids = insert_ids)
            {
                fixed (float* p_pinPositions = insert_pin_positions)
                {
                    fixed (float* p_headPositions = insert_head_positions)
                    {
                        object ids = MelbeRix.VariantHelper.OcxInteropFromPointerMTSafe((IntPtr)p_ids);
                        object pinPositions = MelbeRix.VariantHelper.OcxInteropFromPointerMTSafe((IntPtr)p_pinPositions);
                        object headPositions = MelbeRix.VariantHelper.OcxInteropFromPointerMTSafe((IntPtr)p_headPositions);
                        // A false result is logged for every id in the batch, because the call
                        // reports one result for all the needles.
                        if (!m_viewer.CreateNeedles(numberEnteredNeedles, ref ids, ref pinPositions, ref headPositions))
                        {
                            for (int i = 0; i < numberEnteredNeedles; i++)
                            {
                                Console.WriteLine("Could not enter needle with id {0}", insert_ids[i]);
                            }
                        }
                    }
                }
            }

            // The read-back is sized from GetNumberOfNeedles, so it covers the needles added above
            // plus any left from earlier clicks or from needle drawing.
            int numNeedles = m_viewer.GetNumberOfNeedles();

            // The output arrays use the same layout as the input: one id and three floats per
            // needle.
            int[] ids_out = new int[numNeedles];
            float[] pinPositions_out = new float[numNeedles * 3];
            float[] headPositions_out = new float[numNeedles * 3];

            fixed (int* p_ids_out = ids_out)
            {
                fixed (float* p_pinPositions_out = pinPositions_out)
                {
                    fixed (float* p_headPositions_out = headPositions_out)
                    {
                        object ids = MelbeRix.VariantHelper.OcxInteropFromPointerMTSafe((IntPtr)p_ids_out);
                        object pinPositions = MelbeRix.VariantHelper.OcxInteropFromPointerMTSafe((IntPtr)p_pinPositions_out);
                        object headPositions = MelbeRix.VariantHelper.OcxInteropFromPointerMTSafe((IntPtr)p_headPositions_out);
                        // GetNeedles writes through the wrapped pointers into the pinned output
                        // arrays, so ids_out and the position arrays hold its results once it
                        // returns.
                        m_viewer.GetNeedles(ref ids, ref pinPositions, ref headPositions);

                        // Needle i is printed from ids_out[i] and the triples starting at i*3.
                        for (int i = 0; i < numNeedles; i++)
                            Console.WriteLine("Needle: Id={0} PinPos=({1}, {2}, {3}) HeadPos=({4}, {5}, {6})", ids_out[i], pinPositions_out[i * 3], pinPositions_out[i * 3 + 1], pinPositions_out[i * 3 + 2], headPositions_out[i * 3], headPositions_out[i * 3 + 1], headPositions_out[i * 3 + 2]);
                    }
                }
            }
        }

        private void m_menuItemCutInside_Click(object sender, EventArgs e)
        {
            // The cut variants differ only in the number given to StartSegmentation: inside 1,
            // outside 0, front facing 2; the lasso variants of the same three are those numbers
            // plus 3 (4, 3, 5).
            m_viewer.StartSegmentation(1);
        }

        private void m_menuItemCutOutside_Click(object sender, EventArgs e)
        {
            m_viewer.StartSegmentation(0);
        }

        private void m_menuItemCutFrontFacing_Click(object sender, EventArgs e)
        {
            m_viewer.StartSegmentation(2);
        }

        private void m_menuItemLassoCutInside_Click(object sender, EventArgs e)
        {
            m_viewer.StartSegmentation(4);
        }

        private void m_menuItemLassoCutOutside_Click(object sender, EventArgs e)
        {
            m_viewer.StartSegmentation(3);
        }

        private void m_menuItemLassoCutFrontFacing_Click(object sender, EventArgs e)
        {
            m_viewer.StartSegmentation(5);
        }


        // Threshold Line Mode

        private void button1_Click(object sender, EventArgs e)
        {
            // The drawing state is read back from the control on each click instead of being kept
            // in a field, so the toggle always follows the control's own state.
            bool state = m_viewer.GetLine3DDrawingMode();
            m_viewer.SetLine3DDrawingMode(!state);
            m_viewer.Refresh();
        }

        // Threshold Line Insert

        private unsafe void btnSetLines_Click(object sender, EventArgs e)
        {
            // Each run of three floats is one point of the line in x, y, z order.
            float[] verts = new float[] {-6.2599f, -5.1624f, -0.6949f, -6.2599f, -5.2034f, -0.7463f, -6.2599f, -5.2393f, -0.7977f, -6.2599f, -5.3436f, -0.9519f, -6.2599f, -5.5855f, -1.2603f, -6.2599f, -5.7427f, -1.4145f, -6.2085f, -5.8642f, -1.5173f, -6.2085f, -6.064f, -1.723f, -6.1571f, -6.1606f, -1.8258f, -6.1571f, -6.2064f, -1.8772f, -6.1057f, -6.2204f, -1.8772f, -6.1057f, -6.3131f, -1.98f, -6.0543f, -6.3668f, -2.0314f, -5.9515f, -6.4742f, -2.1342f, -5.9001f, -6.5279f, -2.1856f, -5.9001f, -6.5694f, -2.237f, -5.8487f, -6.5893f, -2.237f, -5.7973f, -6.609f, -2.237f, -5.7459f, -6.6924f, -2.3398f, -5.6945f, -6.7406f, -2.3912f, -5.5917f, -6.7778f, -2.3912f, -5.5403f, -6.8283f, -2.4426f, -5.4375f, -6.8632f, -2.4426f, -5.3347f, -6.8981f, -2.4426f, -5.2833f, -6.9486f, -2.494f, -5.1805f, -6.9852f, -2.494f, -5.1291f, -7.0038f, -2.494f, -5.1291f, -6.9705f, -2.4426f, -5.0777f, -6.9891f, -2.4426f, -5.0263f, -6.9767f, -2.3912f, -4.9749f, -6.9985f, -2.3912f, -4.9235f, -6.9885f, -2.3398f, -4.8721f, -6.9785f, -2.2884f, -4.8207f, -6.9686f, -2.237f, -4.6664f, -7.0021f, -2.1856f, -4.4608f, -6.994f, -2.0314f, -4.4094f, -6.984f, -1.98f, -4.3066f, -6.9969f, -1.9286f, -4.3066f, -6.9794f, -1.8772f, -4.2552f, -7.0031f, -1.8772f, -4.101f, -7.0555f, -1.8258f, -3.9982f, -7.0838f, -1.7744f, -3.844f, -7.1323f, -1.723f, -3.7412f, -7.1661f, -1.723f, -3.6898f, -7.175f, -1.6716f, -3.587f, -7.2211f, -1.6716f, -3.5356f, -7.2442f, -1.6716f, -3.4842f, -7.2672f, -1.6716f, -3.3814f, -7.3134f, -1.6716f, -3.2786f, -7.3576f, -1.6716f, -3.1757f, -7.4019f, -1.6716f, -3.1243f, -7.4204f, -1.723f, -2.9187f, -7.4971f, -1.8258f, -2.5075f, -7.647f, -2.1342f, -2.3019f, -7.736f, -2.2884f, -2.2505f, -7.7644f, -2.3398f, -2.1477f, -7.8125f, -2.3912f, -2.0963f, -7.8353f, -2.3912f, -2.0449f, -7.8682f, -2.4426f, -1.9421f, -7.9373f, -2.5454f, -1.8907f, -7.9783f, -2.5968f, -1.685f, -8.1241f, -2.751f, -1.4794f, -8.3002f, -2.9052f, -1.3252f, -8.4646f, -3.008f, -1.2738f, -8.5681f, -3.1108f, -1.171f, -8.6708f, -3.1623f, -1.1196f, -8.7158f, -3.1623f, -0.8626f, -9.1644f, -3.3679f, -0.7598f, -9.2827f, -3.3679f, -0.657f, -9.4411f, -3.4193f, -0.5542f, -9.6075f, -3.4707f, -0.5028f, -9.6692f, -3.4707f, -0.4514f, -9.7315f, -3.4707f, -0.4f, -9.7941f, -3.4707f, -0.3486f, -9.8704f, -3.4707f, -0.2972f, -9.9489f, -3.4707f, -0.0915f, -10.2071f, -3.4193f, 0.1141f, -10.451f, -3.3679f, 0.3197f, -10.6527f, -3.2137f, 0.4225f, -10.7574f, -3.1623f, 0.5767f, -10.8804f, -3.008f, 0.6795f, -10.9634f, -2.9052f, 0.8337f, -11.0909f, -2.751f, 0.9365f, -11.1671f, -2.6482f, 1.1421f, -11.3673f, -2.5454f, 1.245f, -11.4546f, -2.494f, 1.3478f, -11.5402f, -2.4426f, 1.3478f, -11.526f, -2.3912f, 1.4506f, -11.6146f, -2.3912f, 1.502f, -11.6313f, -2.3398f, 1.7076f, -11.7613f, -2.2884f, 1.8618f, -11.871f, -2.2884f, 1.9646f, -11.9327f, -2.2884f, 2.2216f, -12.0409f, -2.2884f, 2.3244f, -12.0712f, -2.3398f, 2.53f, -12.1235f, -2.3912f, 2.5814f, -12.1351f, -2.3912f, 2.6842f, -12.1822f, -2.494f, 2.7871f, -12.2161f, -2.5968f, 2.9413f, -12.2676f, -2.751f, 2.9927f, -12.2872f, -2.8024f, 3.0955f, -12.3151f, -2.9052f, 3.1983f, -12.3386f, -3.008f, 3.1983f, -12.3576f, -3.0594f, 3.3011f, -12.3766f, -3.1623f, 3.3525f, -12.3944f, -3.2651f, 3.4039f, -12.3952f, -3.3165f, 3.4553f, -12.393f, -3.3679f, 3.4553f, -12.4016f, -3.4193f, 3.5067f, -12.3883f, -3.4193f, 3.5581f, -12.3784f, -3.4707f, 3.6609f, -12.352f, -3.5221f, 3.7123f, -12.3311f, -3.5221f, 3.7637f, -12.3154f, -3.5735f, 3.8151f, -12.2944f, -3.5735f, 3.8665f, -12.2734f, -3.5735f, 3.9179f, -12.2523f, -3.5735f, 4.0207f, -12.1931f, -3.5735f, 4.3292f, -11.9917f, -3.6249f, 4.4834f, -11.8553f, -3.6249f, 4.8432f, -11.4317f, -3.6249f, 4.9974f, -11.2381f, -3.6249f, 5.3058f, -10.7528f, -3.5221f, 5.46f, -10.4247f, -3.4707f, 5.7685f, -9.5189f, -3.3679f, 5.9227f, -8.8434f, -3.2651f, 6.2311f, -6.3267f, -3.0594f, 6.3339f, -5.6239f, -3.008f, 6.5395f, -4.391f, -2.751f, 6.6423f, -4.0502f, -2.6996f, 6.7451f, -3.6459f, -2.5968f, 6.7965f, -3.4552f, -2.5454f, 6.8479f, -3.2877f, -2.494f, 6.8993f, -3.1245f, -2.4426f, 6.9507f, -3.0343f, -2.4426f, 7.0021f, -2.8923f, -2.3912f, 7.0535f, -2.8056f, -2.3912f, 7.1049f, -2.7131f, -2.3912f, 7.1563f, -2.6785f, -2.4426f, 7.2592f, -2.6197f, -2.5454f, 7.362f, -2.506f, -2.5968f, 7.5162f, -2.4193f, -2.6996f, 7.7732f, -2.4182f, -2.9052f, 7.9274f, -2.4336f, -3.008f, 8.133f, -2.6719f, -3.2651f, 8.2358f, -2.6981f, -3.3165f, 8.3386f, -3.01f, -3.5221f, 8.4414f, -3.0394f, -3.5735f, 8.5442f, -3.2155f, -3.7277f, 8.5956f, -3.1757f, -3.7277f, 8.5956f, -3.2447f, -3.7791f, 8.647f, -3.2051f, -3.7791f, 8.6984f, -3.1656f, -3.7791f, 8.7499f, -3.126f, -3.7791f, 8.8013f, -3.1551f, -3.8305f, 8.8527f, -3.0469f, -3.7791f, 8.9041f, -2.9326f, -3.7277f, 8.9555f, -2.814f, -3.6763f, 9.2639f, -1.9899f, -3.2137f, 9.4181f, -1.6228f, -3.008f, 9.4695f, -1.4345f, -2.9052f, 9.6237f, -1.1535f, -2.751f, 9.6751f, -1.0698f, -2.6996f, 9.7265f, -0.986f, -2.6482f, 9.7779f, -0.8973f, -2.5968f, 9.8293f, -0.8074f, -2.5454f, 9.9321f, -0.7708f, -2.5454f, 9.9835f, -0.7525f, -2.5454f, 10.0349f, -0.7342f, -2.5454f, 10.0863f, -0.7159f, -2.5454f, 10.1377f, -0.6976f, -2.5454f, 10.1892f, -0.6792f, -2.5454f, 10.292f, -0.7095f, -2.5968f, 10.3948f, -0.7808f, -2.6996f, 10.4976f, -0.7676f, -2.751f, 10.6004f, -0.7544f, -2.8024f, 10.7032f, -0.7027f, -2.9052f, 10.7546f, -0.639f, -2.9566f, 10.806f, -0.5604f, -3.008f, 10.9088f, -0.2883f, -3.1108f, 10.9602f, -0.0773f, -3.1623f, 11.0116f, 0.2918f, -3.2137f, 11.063f, 0.7546f, -3.2651f};

            // The array is pinned so its address stays valid while CreateLine3D reads it.
            fixed (float* p_verts = verts)
            {
                object resultVertices = MelbeRix.VariantHelper.OcxInteropFromPointerMTSafe((IntPtr)p_verts);
                // verts.Length / 3 is the point count, so the array length has to stay a multiple
                // of three or the last partial point is dropped.
                m_viewer.CreateLine3D(4, verts.Length / 3, ref resultVertices);
            }
        }

        private void cuttingPlaneToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Passes 1 to enable the control's clip plane; this handler never passes 0, so it does
            // not toggle.
            m_viewer.SetClipPlaneEnabled(1);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // components holds the context menu strip, which was created with this.components as
            // its container; the viewer and the other child controls are released by base.Dispose
            // through the form's control tree.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Builds a two-row table layout: the viewer container takes the 100 percent row and the
        /// flow panel of buttons sits in an auto-sized row below it. The placeholder text box
        /// created here is removed again by the constructor. Layout is suspended while the controls
        /// are added and resumed at the end.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.m_viewerContainer = new System.Windows.Forms.Panel();
            this.m_dummyTexTbox = new System.Windows.Forms.TextBox();
            this.m_buttonLayout = new System.Windows.Forms.FlowLayoutPanel();
            this.m_btnLoadFile = new System.Windows.Forms.Button();
            this.m_btnClearViewer = new System.Windows.Forms.Button();
            this.m_btnDisplayList = new System.Windows.Forms.Button();
            this.m_btnShadow = new System.Windows.Forms.Button();
            this.m_btnDepth = new System.Windows.Forms.Button();
            this.m_btnPPL = new System.Windows.Forms.Button();
            this.m_btnGouraud = new System.Windows.Forms.Button();
            this.m_btnShaded = new System.Windows.Forms.Button();
            this.m_btnWire = new System.Windows.Forms.Button();
            this.m_btnPoint = new System.Windows.Forms.Button();
            this.m_btnCut = new System.Windows.Forms.Button();
            this.m_contextMenuButtonCut = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.m_menuItemCutInside = new System.Windows.Forms.ToolStripMenuItem();
            this.m_menuItemCutOutside = new System.Windows.Forms.ToolStripMenuItem();
            this.m_menuItemCutFrontFacing = new System.Windows.Forms.ToolStripMenuItem();
            this.m_menuItemLassoCutInside = new System.Windows.Forms.ToolStripMenuItem();
            this.m_menuItemLassoCutOutside = new System.Windows.Forms.ToolStripMenuItem();
            this.m_menuItemLassoCutFrontFacing = new System.Windows.Forms.ToolStripMenuItem();
            this.m_menuItemCuttingPlane = new System.Windows.Forms.ToolStripMenuItem();
            this.m_btnPickmode = new System.Windows.Forms.Button();
            this.m_btnDrawBB = new System.Windows.Forms.Button();
            this.m_btnShowOverlay = new System.Windows.Forms.Button();
            this.m_btnScreenShot = new System.Windows.Forms.Button();
            this.m_btnNeedleMode = new System.Windows.Forms.Button();
            this.m_btnSetNeedles = new System.Windows.Forms.Button();
            this.button1 = new System.Windows.Forms.Button();
            this.btnSetLines = new System.Windows.Forms.Button();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.m_viewerContainer.SuspendLayout();
            this.m_buttonLayout.SuspendLayout();
            this.m_contextMenuButtonCut.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_viewerContainer
            // 
            this.m_viewerContainer.Controls.Add(this.m_dummyTexTbox);
            this.m_viewerContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_viewerContainer.Location = new System.Drawing.Point(3, 3);
            this.m_viewerContainer.Name = "m_viewerContainer";
            this.m_viewerContainer.Size = new System.Drawing.Size(974, 408);
            this.m_viewerContainer.TabIndex = 0;
            // 
            // m_dummyTexTbox
            // 
            this.m_dummyTexTbox.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.m_dummyTexTbox.Location = new System.Drawing.Point(435, 208);
            this.m_dummyTexTbox.Name = "m_dummyTexTbox";
            this.m_dummyTexTbox.Size = new System.Drawing.Size(100, 20);
            this.m_dummyTexTbox.TabIndex = 0;
            this.m_dummyTexTbox.Text = "Viewer";
            // 
            // m_buttonLayout
            // 
            this.m_buttonLayout.BackColor = System.Drawing.SystemColors.Control;
            this.m_buttonLayout.Controls.Add(this.m_btnLoadFile);
            this.m_buttonLayout.Controls.Add(this.m_btnClearViewer);
            this.m_buttonLayout.Controls.Add(this.m_btnDisplayList);
            this.m_buttonLayout.Controls.Add(this.m_btnShadow);
            this.m_buttonLayout.Controls.Add(this.m_btnDepth);
            this.m_buttonLayout.Controls.Add(this.m_btnPPL);
            this.m_buttonLayout.Controls.Add(this.m_btnGouraud);
            this.m_buttonLayout.Controls.Add(this.m_btnShaded);
            this.m_buttonLayout.Controls.Add(this.m_btnWire);
            this.m_buttonLayout.Controls.Add(this.m_btnPoint);
            this.m_buttonLayout.Controls.Add(this.m_btnCut);
            this.m_buttonLayout.Controls.Add(this.m_btnPickmode);
            this.m_buttonLayout.Controls.Add(this.m_btnDrawBB);
            this.m_buttonLayout.Controls.Add(this.m_btnShowOverlay);
            this.m_buttonLayout.Controls.Add(this.m_btnScreenShot);
            this.m_buttonLayout.Controls.Add(this.m_btnNeedleMode);
            this.m_buttonLayout.Controls.Add(this.m_btnSetNeedles);
            this.m_buttonLayout.Controls.Add(this.button1);
            this.m_buttonLayout.Controls.Add(this.btnSetLines);
            this.m_buttonLayout.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.m_buttonLayout.Location = new System.Drawing.Point(3, 417);
            this.m_buttonLayout.Name = "m_buttonLayout";
            this.m_buttonLayout.Padding = new System.Windows.Forms.Padding(5);
            this.m_buttonLayout.Size = new System.Drawing.Size(974, 72);
            this.m_buttonLayout.TabIndex = 1;
            // 
            // m_btnLoadFile
            // 
            this.m_btnLoadFile.Location = new System.Drawing.Point(8, 8);
            this.m_btnLoadFile.Name = "m_btnLoadFile";
            this.m_btnLoadFile.Size = new System.Drawing.Size(90, 23);
            this.m_btnLoadFile.TabIndex = 17;
            this.m_btnLoadFile.Text = "Load file...";
            this.m_btnLoadFile.UseVisualStyleBackColor = true;
            this.m_btnLoadFile.Click += new System.EventHandler(this.m_btnLoadFile_Click);
            // 
            // m_btnClearViewer
            // 
            this.m_btnClearViewer.Location = new System.Drawing.Point(104, 8);
            this.m_btnClearViewer.Name = "m_btnClearViewer";
            this.m_btnClearViewer.Size = new System.Drawing.Size(90, 23);
            this.m_btnClearViewer.TabIndex = 18;
            this.m_btnClearViewer.Text = "Clear Viewer";
            this.m_btnClearViewer.UseVisualStyleBackColor = true;
            this.m_btnClearViewer.Click += new System.EventHandler(this.m_btnClearViewer_Click);
            // 
            // m_btnDisplayList
            // 
            this.m_btnDisplayList.Location = new System.Drawing.Point(200, 8);
            this.m_btnDisplayList.Name = "m_btnDisplayList";
            this.m_btnDisplayList.Size = new System.Drawing.Size(90, 23);
            this.m_btnDisplayList.TabIndex = 0;
            this.m_btnDisplayList.Text = "Display List";
            this.m_btnDisplayList.UseVisualStyleBackColor = true;
            this.m_btnDisplayList.Click += new System.EventHandler(this.m_btnDisplayList_Click);
            // 
            // m_btnShadow
            // 
            this.m_btnShadow.Location = new System.Drawing.Point(296, 8);
            this.m_btnShadow.Name = "m_btnShadow";
            this.m_btnShadow.Size = new System.Drawing.Size(90, 23);
            this.m_btnShadow.TabIndex = 1;
            this.m_btnShadow.Text = "Shadow";
            this.m_btnShadow.UseVisualStyleBackColor = true;
            this.m_btnShadow.Click += new System.EventHandler(this.m_btnShadow_Click);
            // 
            // m_btnDepth
            // 
            this.m_btnDepth.Location = new System.Drawing.Point(392, 8);
            this.m_btnDepth.Name = "m_btnDepth";
            this.m_btnDepth.Size = new System.Drawing.Size(90, 23);
            this.m_btnDepth.TabIndex = 2;
            this.m_btnDepth.Text = "Depth";
            this.m_btnDepth.UseVisualStyleBackColor = true;
            this.m_btnDepth.Click += new System.EventHandler(this.m_btnDepth_Click);
            // 
            // m_btnPPL
            // 
            this.m_btnPPL.Location = new System.Drawing.Point(488, 8);
            this.m_btnPPL.Name = "m_btnPPL";
            this.m_btnPPL.Size = new System.Drawing.Size(90, 23);
            this.m_btnPPL.TabIndex = 3;
            this.m_btnPPL.Text = "PPL";
            this.m_btnPPL.UseVisualStyleBackColor = true;
            this.m_btnPPL.Click += new System.EventHandler(this.m_btnPPL_Click);
            // 
            // m_btnGouraud
            // 
            this.m_btnGouraud.Location = new System.Drawing.Point(584, 8);
            this.m_btnGouraud.Name = "m_btnGouraud";
            this.m_btnGouraud.Size = new System.Drawing.Size(90, 23);
            this.m_btnGouraud.TabIndex = 4;
            this.m_btnGouraud.Text = "Gouraud";
            this.m_btnGouraud.UseVisualStyleBackColor = true;
            this.m_btnGouraud.Click += new System.EventHandler(this.m_btnGouraud_Click);
            // 
            // m_btnShaded
            // 
            this.m_btnShaded.Location = new System.Drawing.Point(680, 8);
            this.m_btnShaded.Name = "m_btnShaded";
            this.m_btnShaded.Size = new System.Drawing.Size(90, 23);
            this.m_btnShaded.TabIndex = 5;
            this.m_btnShaded.Text = "Shaded";
            this.m_btnShaded.UseVisualStyleBackColor = true;
            this.m_btnShaded.Click += new System.EventHandler(this.m_btnShaded_Click);
            // 
            // m_btnWire
            // 
            this.m_btnWire.Location = new System.Drawing.Point(776, 8);
            this.m_btnWire.Name = "m_btnWire";
            this.m_btnWire.Size = new System.Drawing.Size(90, 23);
            this.m_btnWire.TabIndex = 6;
            this.m_btnWire.Text = "Wire";
            this.m_btnWire.UseVisualStyleBackColor = true;
            this.m_btnWire.Click += new System.EventHandler(this.m_btnWire_Click);
            // 
            // m_btnPoint
            // 
            this.m_btnPoint.Location = new System.Drawing.Point(872, 8);
            this.m_btnPoint.Name = "m_btnPoint";
            this.m_btnPoint.Size = new System.Drawing.Size(90, 23);
            this.m_btnPoint.TabIndex = 7;
            this.m_btnPoint.Text = "Point";
            this.m_btnPoint.UseVisualStyleBackColor = true;
            this.m_btnPoint.Click += new System.EventHandler(this.m_btnPoint_Click);
            // 
            // m_btnCut
            // 
            this.m_btnCut.ContextMenuStrip = this.m_contextMenuButtonCut;
            this.m_btnCut.Location = new System.Drawing.Point(8, 37);
            this.m_btnCut.Name = "m_btnCut";
            this.m_btnCut.Size = new System.Drawing.Size(90, 23);
            this.m_btnCut.TabIndex = 12;
            this.m_btnCut.Text = "Cut";
            this.m_btnCut.UseVisualStyleBackColor = true;
            this.m_btnCut.Click += new System.EventHandler(this.m_btnCut_Click);
            // 
            // m_contextMenuButtonCut
            // 
            this.m_contextMenuButtonCut.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_menuItemCutInside,
            this.m_menuItemCutOutside,
            this.m_menuItemCutFrontFacing,
            this.m_menuItemLassoCutInside,
            this.m_menuItemLassoCutOutside,
            this.m_menuItemLassoCutFrontFacing,
            this.m_menuItemCuttingPlane});
            this.m_contextMenuButtonCut.Name = "m_contextMenuButtonCut";
            this.m_contextMenuButtonCut.Size = new System.Drawing.Size(195, 180);
            // 
            // m_menuItemCutInside
            // 
            this.m_menuItemCutInside.Name = "m_menuItemCutInside";
            this.m_menuItemCutInside.Size = new System.Drawing.Size(194, 22);
            this.m_menuItemCutInside.Text = "Cut Inside";
            this.m_menuItemCutInside.Click += new System.EventHandler(this.m_menuItemCutInside_Click);
            // 
            // m_menuItemCutOutside
            // 
            this.m_menuItemCutOutside.Name = "m_menuItemCutOutside";
            this.m_menuItemCutOutside.Size = new System.Drawing.Size(194, 22);
            this.m_menuItemCutOutside.Text = "Cut Outside";
            this.m_menuItemCutOutside.Click += new System.EventHandler(this.m_menuItemCutOutside_Click);
            // 
            // m_menuItemCutFrontFacing
            // 
            this.m_menuItemCutFrontFacing.Name = "m_menuItemCutFrontFacing";
            this.m_menuItemCutFrontFacing.Size = new System.Drawing.Size(194, 22);
            this.m_menuItemCutFrontFacing.Text = "Cut Front Facing";
            this.m_menuItemCutFrontFacing.Click += new System.EventHandler(this.m_menuItemCutFrontFacing_Click);
            // 
            // m_menuItemLassoCutInside
            // 
            this.m_menuItemLassoCutInside.Name = "m_menuItemLassoCutInside";
            this.m_menuItemLassoCutInside.Size = new System.Drawing.Size(194, 22);
            this.m_menuItemLassoCutInside.Text = "Lasso Cut Inside";
            this.m_menuItemLassoCutInside.Click += new System.EventHandler(this.m_menuItemLassoCutInside_Click);
            // 
            // m_menuItemLassoCutOutside
            // 
            this.m_menuItemLassoCutOutside.Name = "m_menuItemLassoCutOutside";
            this.m_menuItemLassoCutOutside.Size = new System.Drawing.Size(194, 22);
            this.m_menuItemLassoCutOutside.Text = "Lasso Cut Outside";
            this.m_menuItemLassoCutOutside.Click += new System.EventHandler(this.m_menuItemLassoCutOutside_Click);
            // 
            // m_menuItemLassoCutFrontFacing
            // 
            this.m_menuItemLassoCutFrontFacing.Name = "m_menuItemLassoCutFrontFacing";
            this.m_menuItemLassoCutFrontFacing.Size = new System.Drawing.Size(194, 22);
            this.m_menuItemLassoCutFrontFacing.Text = "Lasso Cut Front Facing";
            this.m_menuItemLassoCutFrontFacing.Click += new System.EventHandler(this.m_menuItemLassoCutFrontFacing_Click);
            // 
            // m_menuItemCuttingPlane
            // 
            this.m_menuItemCuttingPlane.Name = "m_menuItemCuttingPlane";
            this.m_menuItemCuttingPlane.Size = new System.Drawing.Size(194, 22);
            this.m_menuItemCuttingPlane.Text = "Cutting Plane";
            this.m_menuItemCuttingPlane.Click += new System.EventHandler(this.cuttingPlaneToolStripMenuItem_Click);
            // 
            // m_btnPickmode
            // 
            this.m_btnPickmode.Location = new System.Drawing.Point(104, 37);
            this.m_btnPickmode.Name = "m_btnPickmode";
            this.m_btnPickmode.Size = new System.Drawing.Size(90, 23);
            this.m_btnPickmode.TabIndex = 14;
            this.m_btnPickmode.Text = "Pickmode";
            this.m_btnPickmode.UseVisualStyleBackColor = true;
            this.m_btnPickmode.Click += new System.EventHandler(this.m_btnPickmode_Click);
            // 
            // m_btnDrawBB
            // 
            this.m_btnDrawBB.Location = new System.Drawing.Point(200, 37);
            this.m_btnDrawBB.Name = "m_btnDrawBB";
            this.m_btnDrawBB.Size = new System.Drawing.Size(90, 23);
            this.m_btnDrawBB.TabIndex = 15;
            this.m_btnDrawBB.Text = "Draw BB";
            this.m_btnDrawBB.UseVisualStyleBackColor = true;
            this.m_btnDrawBB.Click += new System.EventHandler(this.m_btnDrawBB_Click);
            // 
            // m_btnShowOverlay
            // 
            this.m_btnShowOverlay.Location = new System.Drawing.Point(296, 37);
            this.m_btnShowOverlay.Name = "m_btnShowOverlay";
            this.m_btnShowOverlay.Size = new System.Drawing.Size(90, 23);
            this.m_btnShowOverlay.TabIndex = 19;
            this.m_btnShowOverlay.Text = "Overlay";
            this.m_btnShowOverlay.UseVisualStyleBackColor = true;
            this.m_btnShowOverlay.Click += new System.EventHandler(this.m_btnShowOverlay_Click);
            // 
            // m_btnScreenShot
            // 
            this.m_btnScreenShot.Location = new System.Drawing.Point(392, 37);
            this.m_btnScreenShot.Name = "m_btnScreenShot";
            this.m_btnScreenShot.Size = new System.Drawing.Size(90, 23);
            this.m_btnScreenShot.TabIndex = 20;
            this.m_btnScreenShot.Text = "Screenshot";
            this.m_btnScreenShot.UseVisualStyleBackColor = true;
            this.m_btnScreenShot.Click += new System.EventHandler(this.m_btnScreenShot_Click);
            // 
            // m_btnNeedleMode
            // 
            this.m_btnNeedleMode.Location = new System.Drawing.Point(488, 37);
            this.m_btnNeedleMode.Name = "m_btnNeedleMode";
            this.m_btnNeedleMode.Size = new System.Drawing.Size(90, 23);
            this.m_btnNeedleMode.TabIndex = 21;
            this.m_btnNeedleMode.Text = "Show Needles";
            this.m_btnNeedleMode.UseVisualStyleBackColor = true;
            this.m_btnNeedleMode.Click += new System.EventHandler(this.m_btnNeedleMode_Click);
            // 
            // m_btnSetNeedles
            // 
            this.m_btnSetNeedles.Location = new System.Drawing.Point(584, 37);
            this.m_btnSetNeedles.Name = "m_btnSetNeedles";
            this.m_btnSetNeedles.Size = new System.Drawing.Size(90, 23);
            this.m_btnSetNeedles.TabIndex = 22;
            this.m_btnSetNeedles.Text = "Set Needles";
            this.m_btnSetNeedles.UseVisualStyleBackColor = true;
            this.m_btnSetNeedles.Click += new System.EventHandler(this.m_btnSetNeedles_Click);
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(680, 37);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(90, 23);
            this.button1.TabIndex = 23;
            this.button1.Text = "Show Lines";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // btnSetLines
            // 
            this.btnSetLines.Location = new System.Drawing.Point(776, 37);
            this.btnSetLines.Name = "btnSetLines";
            this.btnSetLines.Size = new System.Drawing.Size(90, 23);
            this.btnSetLines.TabIndex = 24;
            this.btnSetLines.Text = "Set Lines";
            this.btnSetLines.UseVisualStyleBackColor = true;
            this.btnSetLines.Click += new System.EventHandler(this.btnSetLines_Click);
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.m_buttonLayout, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.m_viewerContainer, 0, 0);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.Size = new System.Drawing.Size(980, 492);
            this.tableLayoutPanel1.TabIndex = 2;
            // 
            // Test3DViewer
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(980, 492);
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "Test3DViewer";
            this.Text = "Test3DViewer";
            this.m_viewerContainer.ResumeLayout(false);
            this.m_viewerContainer.PerformLayout();
            this.m_buttonLayout.ResumeLayout(false);
            this.m_contextMenuButtonCut.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
