/*
 * Displays a live composite of a stereo sensor's depth image, with each shown monitored region's
 * pixels painted in that region's color, next to a list of per-region coverage and depth readings.
 * Sensor and region callbacks arrive on other threads. The full depth frame is written into a back
 * buffer first, each shown region then paints over it once, and when all tracked regions have done
 * so the buffers swap and the UI thread displays the result. One mutex guards the image state and
 * another guards the region-to-cell map, and handlers drop frames rather than wait. StereoSensor
 * must be set before Load, and closing waits for outstanding callbacks on a separate thread before
 * the form really closes.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using SO.StereoSensorFacade;
using MelbeRix;
using SO.StereoSensorFacade.EventArgs;

namespace CalviDex {

    /// <summary>
    /// Regions can be added before or after Load. Handlers stay inert until Load has allocated the
    /// buffers and set m_callbacksEnabled.
    /// </summary>
    public sealed class MonitoredRegionsVisualization : Form {
        /// <summary>
        /// Maps each region to its list cell. Guarded by m_regionMutex, because region callbacks
        /// read it from non-UI threads.
        /// </summary>
        Dictionary<IMonitoredRegion, MonitoredRegionCell> m_regions = new Dictionary<IMonitoredRegion, MonitoredRegionCell>();
        Mutex m_regionMutex = new Mutex();
        /// <summary>
        /// Holds the exact delegate instances attached to each cell's two checkboxes (index 0 for
        /// show, 1 for test grid), so they can later be detached or reattached.
        /// </summary>
        Dictionary<MonitoredRegionCell, EventHandler[]> m_cellCallbacks = new Dictionary<MonitoredRegionCell, EventHandler[]>();

        /// <summary>
        /// Guards m_newImageData, both combined buffers and m_testGridOverlays. When m_regionMutex
        /// is also needed, it is taken after this one.
        /// </summary>
        Mutex m_imageDataMutex = new Mutex();

        /// <summary>
        /// Tracks progress of the current composite: whether the full frame has been written, and
        /// which shown regions have painted into it.
        /// </summary>
        NewImageDataStatus m_newImageData = new NewImageDataStatus();
        
        /// <summary>
        /// Test-grid bitmaps drawn at each region's Rect onto every newly swapped front buffer.
        /// </summary>
        Dictionary<IMonitoredRegion, Bitmap> m_testGridOverlays = new Dictionary<IMonitoredRegion, Bitmap>();
        /// <summary>
        /// Bitmap currently handed to the picture box, paired with a scale value.
        /// </summary>
        private (Bitmap, float)? m_combinedFrontBuffer = null;
        /// <summary>
        /// Bitmap being composed. It is null from a swap until the UI thread returns the old front
        /// buffer, and handlers skip frames while it is null.
        /// </summary>
        private (Bitmap, float)? m_combinedBackBuffer = null;

        /// <summary>
        /// False until Load finishes and again from the first close request, so late callbacks
        /// return immediately.
        /// </summary>
        ThreadSafeBool m_callbacksEnabled = new ThreadSafeBool();
        ThreadSafeBool m_asyncClosingThreadDone = new ThreadSafeBool();
        private Thread m_asyncClosingThread = null;

        public MonitoredRegionsVisualization() {
            InitializeComponent();
        }

        /// <summary>
        /// Only regions present in NewRegionImage take part in a composite. Unchecking a region
        /// removes its entry.
        /// </summary>
        private sealed class NewImageDataStatus
        {
            public bool NewFullImage = false;
            public Dictionary<IMonitoredRegion, bool> NewRegionImage = new Dictionary<IMonitoredRegion, bool>();

            /// <summary>
            /// A full frame is required first. Then every tracked region must report
            /// MonitoringStarted and have painted. With no regions, All returns true, so the full
            /// frame alone completes the composite.
            /// </summary>
            public bool AllNew() {
                if (NewFullImage) {
                    return NewRegionImage.All(elem => elem.Key.MonitoringStarted && elem.Value);
                }
                return false;
            }

            /// <summary>
            /// Sets every tracked region back to not painted while keeping the keys, so the same
            /// set of regions is awaited in the next cycle.
            /// </summary>
            public void Reset() {
                NewFullImage = false;
                foreach(var elem in NewRegionImage.Keys.ToArray()) {
                    NewRegionImage[elem] = false;
                }
            }
        }

        #region Properties
        /// <summary>
        /// Must be set before the form loads. Load shows an error and does nothing else if it is
        /// null.
        /// </summary>
        public IStereoSensor StereoSensor { get; set; }
        #endregion

        #region Public methods
        /// <summary>
        /// Runs on the UI thread, marshalling itself there with Invoke, because it creates a
        /// control and adds it to the panel.
        /// </summary>
        public void AddMonitoredRegion(object sender, IMonitoredRegion region) {
            if(InvokeRequired) {
                Invoke(new MethodInvoker(() => AddMonitoredRegion(sender, region)));
                return;
            }

            MonitoredRegionCell cell = new MonitoredRegionCell() { Id = region.Id };
            
            // The lambdas capture the region, so one handler pair per cell knows which region to
            // update.
            m_cellCallbacks[cell] = new EventHandler[2] {
                async (s, e) => await ShowRegionCheckedChanged(((CheckBox)s).Checked, region),
                async (s, e) => await ShowRegionTestGridCheckedChanged(((CheckBox)s).Checked, region)
            };
            cell.cbShow.CheckedChanged += m_cellCallbacks[cell][0];
            cell.cbShowTestGrid.CheckedChanged += m_cellCallbacks[cell][1];
            
            fpanelRegions.Controls.Add(cell);

            m_regionMutex.WaitOne();
            m_regions[region] = cell;
            m_regionMutex.ReleaseMutex();

            m_imageDataMutex.WaitOne();
            // Starts as not painted, so the region is awaited in the next composite.
            m_newImageData.NewRegionImage[region] = false;
            m_imageDataMutex.ReleaseMutex();

            region.RegionUpdate += HandleRegionUpdate;
            region.NewDepthImage += HandleNewRegionDepthImage;
            // Disposing removes the region and its cell automatically.
            region.Disposing += RemoveMonitoredRegion;
        }

        /// <summary>
        /// Detaches the image handlers and waits for running callbacks before clearing the region's
        /// state, so no handler is still writing for it.
        /// </summary>
        public void RemoveMonitoredRegion(object sender, EventArgs args) {
            var region = sender as IMonitoredRegion;
            region.RegionUpdate -= HandleRegionUpdate;
            region.NewDepthImage -= HandleNewRegionDepthImage;

            region.WaitForCallbacks();

            m_imageDataMutex.WaitOne();
            m_newImageData.NewRegionImage.Remove(region);
            // Without this, removing the last region after its full frame was written would leave
            // NewFullImage true. The full-frame handler would then skip every later frame, and no
            // region remained to complete the composite.
            if (m_newImageData.NewRegionImage.Count == 0) {
                m_newImageData.NewFullImage = false;
            }
            m_testGridOverlays.Remove(region);
            m_imageDataMutex.ReleaseMutex();

            RemoveMonitoredRegionCell(region);
        }

        public void RemoveMonitoredRegionCell(IMonitoredRegion region) {            
            if(InvokeRequired) {
                Invoke(new MethodInvoker(() => RemoveMonitoredRegionCell(region)));
                return;
            }
            
            m_regionMutex.WaitOne();
            // If the region is unknown, cell stays null and nothing is removed.
            if(m_regions.TryGetValue(region, out MonitoredRegionCell cell)) {
                cell.cbShow.CheckedChanged -= m_cellCallbacks[cell][0];
                cell.cbShowTestGrid.CheckedChanged -= m_cellCallbacks[cell][1];

                m_cellCallbacks.Remove(cell);
                m_regions.Remove(region);
            }
            m_regionMutex.ReleaseMutex();

            // The control is removed outside the mutex. This method already runs on the UI thread.
            if(cell != null) {
                fpanelRegions.Controls.Remove(cell);
            }
        }

        /// <summary>
        /// Pushes the region's coverage, average Z shift and average Z (both in millimeters) into
        /// its cell via Invoke on the cell's thread.
        /// </summary>
        private void HandleRegionUpdate(object sender, RegionUpdateEventArgs args) {
            if(!IsHandleCreated || !m_callbacksEnabled.Value) {
                return;
            }
            var region = (IMonitoredRegion)sender;
            m_regionMutex.WaitOne();
            var cell = m_regions[region];
            m_regionMutex.ReleaseMutex();
            cell.Invoke(new MethodInvoker(() => cell.SetData(args.Coverage, args.AverageZShift.Millimeters, args.AverageZ.Millimeters)));
        }

        public void HandleNewFullDepthImage(int width, int height, nint data, float scale) {
            if(!IsHandleCreated || !m_callbacksEnabled.Value) {
                return;
            }
            // Takes the image mutex without blocking. If another handler or the UI thread holds
            // it, this frame is dropped.
            if(!m_imageDataMutex.WaitOne(0)) {
                return;
            }
            bool releaseMutex = false;
            try {
                // The full frame is written at most once per composite. Later frames are ignored
                // until the swap and Reset.
                if(m_combinedBackBuffer == null || m_newImageData.NewFullImage) {
                    return;
                }
                UpdateCombinedFromFullImage(m_combinedBackBuffer.Value.Item1, data);

                m_combinedBackBuffer = (m_combinedBackBuffer.Value.Item1, scale);
                m_newImageData.NewFullImage = true;

                // When a swap happens, UpdateImageIfAllNew has already released the mutex and
                // returns true, so the finally block must not release it again.
                releaseMutex = UpdateImageIfAllNew();
            } finally {
                if (!releaseMutex) {
                    m_imageDataMutex.ReleaseMutex();
                }
            }
        }

        /// <summary>
        /// Region images only count after the current full frame has been written, so their colored
        /// pixels land on top of it rather than being overwritten by it.
        /// </summary>
        public void HandleNewRegionDepthImage(object sender, RegionDepthImageEventArgs args) {
            if(!IsHandleCreated || !m_callbacksEnabled.Value) {
                return;
            }
            if(!m_imageDataMutex.WaitOne(0)) {
                return;
            }
            bool releaseMutex = false;
            try {
                if(m_combinedBackBuffer == null || !m_newImageData.NewFullImage) {
                    return;
                }
                IMonitoredRegion region = (IMonitoredRegion)sender;

                // Unchecked regions have no entry and are ignored. Each region paints at most once
                // per composite.
                if(m_newImageData.NewRegionImage.ContainsKey(region) && !m_newImageData.NewRegionImage[region]) {
                    m_regionMutex.WaitOne();
                    Color regionColor = default;
                    try {
                        regionColor = m_regions[region].RegionColor;
                    } finally {
                        m_regionMutex.ReleaseMutex();
                    }
                    var r = regionColor.R;
                    var g = regionColor.G;
                    var b = regionColor.B;
                    UpdateCombinedFromRegionImage(m_combinedBackBuffer.Value.Item1, args.Data, r, g, b, args.Rect);

                    m_newImageData.NewRegionImage[region] = true;
                }
                releaseMutex = UpdateImageIfAllNew();
            } finally {
                if (!releaseMutex) {
                    m_imageDataMutex.ReleaseMutex();
                }
            }
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Called with m_imageDataMutex held by the caller. It returns true exactly when it has
        /// released that mutex itself.
        /// </summary>
        private bool UpdateImageIfAllNew()
        {
            if (m_newImageData.AllNew()) {
                var tmp = m_combinedFrontBuffer;
                m_combinedFrontBuffer = m_combinedBackBuffer;
                // The old front buffer may still be shown until the UI thread sets the new one, so
                // handlers see no back buffer until then.
                m_combinedBackBuffer = null;

                // Overlays are drawn onto the front buffer only. The next full frame rewrites
                // every pixel of that bitmap when it returns as the back buffer, so overlays never
                // accumulate.
                using(Graphics g = Graphics.FromImage(m_combinedFrontBuffer.Value.Item1)) {
                    foreach(var elem in m_testGridOverlays) {
                        g.DrawImage(elem.Value, elem.Key.Rect);
                    }
                    var exposureSettings = StereoSensor.GetExposureSettings();
                    if (exposureSettings.Item2 != null) {
                        g.DrawRectangle(new Pen(Color.Yellow), exposureSettings.Item2.Value);
                    }
                }

                m_newImageData.Reset();
                // Released before Invoke because the UI-thread delegate waits on this mutex.
                // Holding it through the synchronous Invoke would deadlock.
                m_imageDataMutex.ReleaseMutex();

                // On the UI thread, shows the new front buffer and returns the old front bitmap as
                // the next back buffer, which lets handlers compose again.
                pbCombinedImage.Invoke(new MethodInvoker(() => {
                    m_imageDataMutex.WaitOne();
                    pbCombinedImage.Image = m_combinedFrontBuffer.Value.Item1;
                    m_combinedBackBuffer = tmp;
                    m_imageDataMutex.ReleaseMutex();
                }));
                return true;
            }
            return false;
        }

        /// <summary>
        /// Buffers are allocated only if none exist yet. Both are 48bpp bitmaps at the sensor's
        /// depth image size, with scale 0.
        /// </summary>
        private void MonitoredRegionsVisualization_Load(object sender, EventArgs e) {
            if(StereoSensor is null) {
                MessageBox.Show("StereoSensor property must be set when starting", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            m_imageDataMutex.WaitOne();
            if (m_combinedBackBuffer == null) {
                var size = StereoSensor.DepthImageSize();

                m_combinedBackBuffer = (new Bitmap(size.Width, size.Height, PixelFormat.Format48bppRgb), 0);
                m_combinedFrontBuffer = (new Bitmap(size.Width, size.Height, PixelFormat.Format48bppRgb), 0);
            }
            m_imageDataMutex.ReleaseMutex();

            ConnectCallbacks();

            // Enabled only after buffers and subscriptions exist, so no handler can see a
            // half-initialized form.
            m_callbacksEnabled.Value = true;
        }

        /// <summary>
        /// Runs on the thread pool, keeping the UI thread free while it subscribes, unsubscribes
        /// and waits.
        /// </summary>
        private async Task ShowRegionCheckedChanged(bool isChecked, IMonitoredRegion region) {
            await Task.Run(() => {
                if (isChecked) {
                    m_imageDataMutex.WaitOne();
                    // The entry is created before subscribing, so the first image delivered after
                    // subscribing is accepted.
                    m_newImageData.NewRegionImage[region] = false;
                    m_imageDataMutex.ReleaseMutex();
                    region.NewDepthImage += HandleNewRegionDepthImage;
                } else {
                    region.NewDepthImage -= HandleNewRegionDepthImage;
                    region.WaitForCallbacks();
                    m_imageDataMutex.WaitOne();
                    m_newImageData.NewRegionImage.Remove(region);
                    // Same reasoning as in RemoveMonitoredRegion. An empty region set must not
                    // leave NewFullImage stuck at true.
                    if (m_newImageData.NewRegionImage.Count == 0) {
                        m_newImageData.NewFullImage = false;
                    }
                    m_imageDataMutex.ReleaseMutex();
                }
            });
        }
        /// <summary>
        /// The grid bitmap is fetched once when checked. Unchecking drops it, so the next swap no
        /// longer draws it.
        /// </summary>
        private async Task ShowRegionTestGridCheckedChanged(bool isChecked, IMonitoredRegion region) {
            await Task.Run(() => {
                if (isChecked) {
                    m_imageDataMutex.WaitOne();
                    m_testGridOverlays[region] = region.GetTestGrid();
                    m_imageDataMutex.ReleaseMutex();
                } else {
                    m_imageDataMutex.WaitOne();
                    m_testGridOverlays.Remove(region);
                    m_imageDataMutex.ReleaseMutex();
                }
            });
        }

        private void ConnectCallbacks() {
            foreach (var cb in m_cellCallbacks) {
                cb.Key.cbShow.CheckedChanged += cb.Value[0];
                cb.Key.cbShowTestGrid.CheckedChanged += cb.Value[1];
            }
            StereoSensor.NewRawDepthImage += HandleNewFullDepthImage;
            foreach (var region in m_regions) {
                var r = region.Key;
                // Removing before adding leaves exactly one RegionUpdate subscription even if
                // AddMonitoredRegion already attached one.
                r.RegionUpdate -= HandleRegionUpdate;
                r.RegionUpdate += HandleRegionUpdate;

                // Only regions whose show box is checked receive depth images.
                if (region.Value.cbShow.Checked) {
                    r.NewDepthImage -= HandleNewRegionDepthImage;
                    r.NewDepthImage += HandleNewRegionDepthImage;
                }
            }
        }

        /// <summary>
        /// Only waits for running callbacks of every region and of the sensor. New calls already
        /// return early because m_callbacksEnabled is false.
        /// </summary>
        private void DisconnectCallbacks() {
            foreach (var region in m_regions) {
                region.Key.WaitForCallbacks();
            }
            StereoSensor?.WaitForCallbacks();
        }

        /// <summary>
        /// Closing takes two passes. The first request is cancelled and starts a thread that waits
        /// for callbacks; that thread then calls Close again. The second pass joins it and lets the
        /// form close. Waiting off the UI thread keeps the UI thread free to run the Invoke calls
        /// those callbacks make.
        /// </summary>
        private void MonitoredRegionsVisualization_FormClosing(object sender, FormClosingEventArgs e) {
            m_callbacksEnabled.Value = false;
            if (m_asyncClosingThread is null) {
                UseWaitCursor = true;
                m_asyncClosingThreadDone.Value = false;
                m_asyncClosingThread = new Thread(() => {
                    DisconnectCallbacks();
                    m_asyncClosingThreadDone.Value = true;
                    BeginInvoke(new MethodInvoker(() => {
                        Close();
                    }));
                });
                m_asyncClosingThread.Start();
                e.Cancel = true;
            } else {
                if (m_asyncClosingThreadDone.Value) {
                    m_asyncClosingThread.Join();
                    UseWaitCursor = false;
                    m_asyncClosingThread = null;
                } else {
                    // A repeated close while the wait is still running is cancelled as well.
                    e.Cancel = true;
                }
            }
        }


        /// <summary>
        /// Copies the raw depth data from the camera into the image
        /// </summary>
        private unsafe void UpdateCombinedFromFullImage(Bitmap image, IntPtr srcData) {

            // The source is read as row-major ushorts with the bitmap's width and height, one
            // value per pixel.
            BitmapData lockData = image.LockBits(new Rectangle(new Point(), image.Size), ImageLockMode.WriteOnly, image.PixelFormat);

            int width = image.Width;
            int height = image.Height;
            ushort* dataPtr = (ushort*)srcData.ToPointer();

            // For 48bpp this is 48/16 = 3 ushorts per pixel. The scaled depth goes to the first
            // component and the other two are zeroed.
            int elementSize = Image.GetPixelFormatSize(image.PixelFormat) / 16;
            // Stride in bytes halved gives ushorts per row. For a width of 640: 640*6 = 3840 bytes
            // gives 1920, so pixel (10,2) starts at 2*1920+30 = 3870, and its source index is
            // 2*640+10 = 1290.
            int lineSize = Math.Abs(lockData.Stride) / 2;
            ushort* curBitmapPtr = (ushort*)(void*)lockData.Scan0;

            for (int y = 0; y < height; y++) {
                for (int x = 0; x < width; x++) {
                    ushort curData = ScaleForGDIImage(dataPtr[y * width + x]);
                    curBitmapPtr[y * lineSize + elementSize * x] = curData;
                    curBitmapPtr[y * lineSize + elementSize * x + 1] = 0;
                    curBitmapPtr[y * lineSize + elementSize * x + 2] = 0;
                }
            }

            image.UnlockBits(lockData);
        }

        private unsafe void UpdateCombinedFromRegionImage(Bitmap image, IntPtr regionData, byte r, byte g, byte b, Rectangle regionOffset) {
            // ReadWrite because only nonzero region pixels are overwritten, and the depth pixels
            // already written must stay.
            BitmapData lockData = image.LockBits(new Rectangle(new Point(), image.Size), ImageLockMode.ReadWrite, image.PixelFormat);

            int regionWidth = regionOffset.Width;
            int regionHeight = regionOffset.Height;
            int offsetX = regionOffset.X;
            int offsetY = regionOffset.Y;

            ushort* srcDataPtr = (ushort*)regionData.ToPointer();

            ushort* curBitmapPtr = (ushort*)(void*)lockData.Scan0;
            int elementSize = Image.GetPixelFormatSize(image.PixelFormat) / 16;
            int lineSize = Math.Abs(lockData.Stride) / 2;

            // Region data is packed at regionWidth per row and shifted by the Rect's origin. For a
            // Rect at (100,50) of width 20, local (3,4) reads source index 4*20+3 = 83 and writes
            // global pixel (103,54).
            for (int y = 0; y < regionHeight; y++) {
                for (int x = 0; x < regionWidth; x++) {
                    var curGlobalX = x + offsetX;
                    var curGlobalY = y + offsetY;
                    CombineRegionAndFullData(curBitmapPtr + curGlobalY * lineSize + elementSize * curGlobalX, srcDataPtr + y * regionWidth + x, r, g, b);
                }
            }

            image.UnlockBits(lockData);
        }

        /// <summary>
        /// A zero region pixel leaves the depth pixel visible. Any other value replaces all three
        /// components with the region color. Multiplying by 255 spreads a byte over 16 bits, so 255
        /// gives 65025.
        /// </summary>
        private unsafe void CombineRegionAndFullData(ushort* combined, ushort* region, byte r, byte g, byte b) {
            if (*region != 0) {
                *combined = ScaleForGDIImage((ushort)(255 * b));
                *(combined + 1) = ScaleForGDIImage((ushort)(255 * g));
                *(combined + 2) = ScaleForGDIImage((ushort)(255 * r));
            }
        }

        /// <summary>
        /// Maps 0..65535 onto 0..8192, the value range GDI+ uses for 48bpp pixels. For example,
        /// 65535 gives 8192, 32768 gives 4096 and 65025 gives 8128.
        /// </summary>
        private static ushort ScaleForGDIImage(ushort v) => (ushort)((8192.0f * v) / 65535.0f);

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if(disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Places the region list on the left and the combined image on the right. The picture box
        /// auto-sizes to the bitmap, and the Load and FormClosing handlers are attached here.
        /// </summary>
        private void InitializeComponent() {
            pbCombinedImage = new System.Windows.Forms.PictureBox();
            fpanelRegions = new System.Windows.Forms.FlowLayoutPanel();
            ((System.ComponentModel.ISupportInitialize)(pbCombinedImage)).BeginInit();
            SuspendLayout();
            // 
            // pbCombinedImage
            // 
            pbCombinedImage.Location = new System.Drawing.Point(291, 12);
            pbCombinedImage.Margin = new System.Windows.Forms.Padding(0);
            pbCombinedImage.Name = "pbCombinedImage";
            pbCombinedImage.Size = new System.Drawing.Size(500, 429);
            pbCombinedImage.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            pbCombinedImage.TabIndex = 1;
            pbCombinedImage.TabStop = false;
            // 
            // fpanelRegions
            // 
            fpanelRegions.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left)));
            fpanelRegions.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            fpanelRegions.Location = new System.Drawing.Point(12, 12);
            fpanelRegions.Name = "fpanelRegions";
            fpanelRegions.Size = new System.Drawing.Size(276, 426);
            fpanelRegions.TabIndex = 2;
            // 
            // MonitoredRegionsVisualization
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            AutoSize = true;
            ClientSize = new System.Drawing.Size(800, 450);
            Controls.Add(fpanelRegions);
            Controls.Add(pbCombinedImage);
            Name = "MonitoredRegionsVisualization";
            Text = "MonitoredRegionsVisualization";
            FormClosing += MonitoredRegionsVisualization_FormClosing;
            Load += MonitoredRegionsVisualization_Load;
            ((System.ComponentModel.ISupportInitialize)(pbCombinedImage)).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }

        /// <summary>
        /// Receives each swapped front buffer from the UI-thread delegate in UpdateImageIfAllNew.
        /// </summary>
        public System.Windows.Forms.PictureBox pbCombinedImage;
        private System.Windows.Forms.FlowLayoutPanel fpanelRegions;
        private System.ComponentModel.IContainer components;
        #endregion
    }
}
