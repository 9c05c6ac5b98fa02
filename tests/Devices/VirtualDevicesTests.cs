/*
 * Checks the virtual devices through their public interfaces. The projector passes images to its
 * NewImage subscribers and must be calibrated before it composes a frame, and the frame composer
 * draws circles and images into a black frame. The virtual stereo sensor announces regions and
 * unprojects points, and a scanner poller whose setup throws leaves the pollers' shared lock free.
 * The virtual scanner loads fringe images from the folder of the requested resolution. Each test
 * builds its own device in a using block, so the device is disposed even when an assertion fails,
 * and the scanner test puts the per-user settings file back in a finally block.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using RaltaTor;
using SO.StereoSensorFacade;
using SO_ProjectorApiFacade;
using UnitsNet;
using Xunit;

namespace Activity.Tests.Devices
{
    public class VirtualProjectorTests
    {
        [Fact]
        public void UncorrectedImageReachesTheSubscriber()
        {
            // The Bitmap takes its size from the projector's own Size, so the test holds for
            // whatever resolution the virtual projector reports.
            using (IInteriorProjector projector = new VirtualProjector())
            using (var image = new Bitmap(projector.Size.Width, projector.Size.Height, PixelFormat.Format24bppRgb))
            {
                Bitmap received = null;
                // The handler keeps the last frame raised. Assert.Same then requires the very same
                // Bitmap instance to arrive, so handing on a copy would fail the test.
                projector.NewImage += frame => received = frame;
                projector.RenderUncorrectedImage(image);
                Assert.Same(image, received);
            }
        }

        [Fact]
        public void ComposedFrameNeedsCalibration()
        {
            using (IInteriorProjector projector = new VirtualProjector())
            {
                // SetCalibrationInformation is never called here, so composing must throw.
                // Assert.Throws<Exception> accepts exactly System.Exception, and a derived
                // exception type would fail the test.
                Assert.Throws<Exception>(() => projector.RenderComposedFrame());
            }
        }

        [Fact]
        public void ComposedFrameAfterCalibrationHasTheProjectorSize()
        {
            using (IInteriorProjector projector = new VirtualProjector())
            {
                Bitmap received = null;
                projector.NewImage += frame => received = frame;
                // The last argument, 2, is read back below as MinimumPixelPerMillimeter. The file
                // name and the two strings are passed as they stand.
                projector.SetCalibrationInformation("calibProjector.json", "1", "virtual", 2f);
                projector.RenderComposedFrame();
                // If no frame was raised, received stays null and this line throws
                // NullReferenceException instead of failing an assertion.
                Assert.Equal(projector.Size, received.Size);
                Assert.Equal(2f, projector.MinimumPixelPerMillimeter);
            }
        }

        [Fact]
        public unsafe void DrawnCircleLightsTheFrameCentreOnly()
        {
            // The frame is 40 by 20, so its centre pixel is (20, 10). The null first argument and
            // the 2 are passed as they stand.
            using (var composer = new FrameComposer(null, new Size(40, 20), 2f))
            {
                // A circle at the origin under the identity transform must light the centre red.
                // The corner (0, 0) must stay black, so the circle must not reach the frame's
                // edge.
                composer.DrawCircle(new Vector3D(0, 0, 0), 2000f, 255, 0, 0, SimpleTrafo.getIdentityTransformationMatrix());
                using (var frame = composer.GetFrame())
                {
                    Assert.Equal(Color.FromArgb(255, 0, 0).ToArgb(), frame.GetPixel(20, 10).ToArgb());
                    Assert.Equal(Color.Black.ToArgb(), frame.GetPixel(0, 0).ToArgb());
                }
                // Clear must return the frame to black, which is checked again at the centre
                // pixel.
                composer.Clear();
                using (var frame = composer.GetFrame())
                    Assert.Equal(Color.Black.ToArgb(), frame.GetPixel(20, 10).ToArgb());
            }
        }

        [Fact]
        public unsafe void FaintPixelsAreDrawnOnlyWhenTheImageIsOpaque()
        {
            using (var composer = new FrameComposer(null, new Size(40, 20), 2f))
            using (var image = new Bitmap(4, 4, PixelFormat.Format32bppArgb))
            {
                // Every pixel of the 4 by 4 image becomes red with alpha 64, so the image is only
                // partly opaque.
                using (var g = Graphics.FromImage(image))
                    g.Clear(Color.FromArgb(64, 255, 0, 0));
                // The two calls differ only in their third argument. When it is true the frame
                // stays black, and when it is false the same faint image must light at least one
                // pixel.
                composer.DrawImage(image, 2f, true, true, SimpleTrafo.getIdentityTransformationMatrix());
                Assert.False(AnyLit(composer));
                composer.DrawImage(image, 2f, false, true, SimpleTrafo.getIdentityTransformationMatrix());
                Assert.True(AnyLit(composer));
            }
        }

        /// <summary>
        /// Scans the composed frame row by row and returns at the first pixel whose ARGB value
        /// differs from black. Comparing ToArgb values avoids Color equality, which also compares
        /// colour names.
        /// </summary>
        private static bool AnyLit(FrameComposer composer)
        {
            using (var frame = composer.GetFrame())
                for (int y = 0; y < frame.Height; y++)
                    for (int x = 0; x < frame.Width; x++)
                        if (frame.GetPixel(x, y).ToArgb() != Color.Black.ToArgb())
                            return true;
            return false;
        }
    }

    public class VirtualStereoSensorTests
    {
        [Fact]
        public void MonitoredRegionIsAnnouncedWithANewId()
        {
            using (IStereoSensor sensor = new SO.StereoSensorFacade.Virtual.StereoSensor())
            {
                IMonitoredRegion announced = null;
                // The handler keeps only the latest announced region, so after two calls it must
                // hold the second one.
                sensor.NewDepthImageRegionCreated += (s, region) => announced = region;
                // Both calls get identical arguments, so only the ids of the two regions may
                // differ.
                var first = sensor.MonitorRegion(new float[8], new Plane3D(0, 0, 1, 0), Length.FromMillimeters(10), false);
                var second = sensor.MonitorRegion(new float[8], new Plane3D(0, 0, 1, 0), Length.FromMillimeters(10), false);
                Assert.Same(second, announced);
                Assert.NotEqual(first.Id, second.Id);
            }
        }

        [Fact]
        public void UnprojectGivesOnePixelPerWholePoint()
        {
            using (IStereoSensor sensor = new SO.StereoSensorFacade.Virtual.StereoSensor())
            {
                // Seven input floats must give exactly four results, so any change in how points
                // are counted from the array shows up here.
                Assert.Equal(4, sensor.UnprojectPoints(new float[7], false).Length);
            }
        }
    }

    public class ScannerPollingThreadTests
    {
        /// <summary>A poller whose card does not answer the setup before polling.</summary>
        private sealed class CardWithoutAnswer : ActivityControl.UserInterfaceDevices.ScannerPollingThread
        {
            /// <summary>
            /// Throwing from the setup hook makes startPolling fail before any polling runs. The
            /// other two overrides do nothing of note.
            /// </summary>
            protected override void preStartPolling() => throw new System.IO.IOException("no answer from the card");
            protected override bool pollAction() => false;
            protected override void postStopPolling() { }
        }

        /// <summary>
        /// A start whose setup fails leaves the pollers' lock free: another thread can still ask a poller
        /// whether it runs.
        /// </summary>
        [Fact]
        public void FailedStartLeavesOtherPollersFree()
        {
            // The IOException from the setup must reach the caller. A lock that was taken for the
            // setup and not released on this path would block the query below.
            Assert.Throws<System.IO.IOException>(() => new CardWithoutAnswer().startPolling());
            var other = new CardWithoutAnswer();
            // The query runs on a background thread, so if it hangs on the lock it cannot keep the
            // test process alive.
            var query = new System.Threading.Thread(() => other.isPollingThreadRunning()) { IsBackground = true };
            query.Start();
            // Joining with a five-second limit turns a deadlock into a failed assertion instead of
            // a hung test run.
            Assert.True(query.Join(5000));
        }
    }

    public class VirtualScannerTests
    {
        /// <summary>
        /// The virtual camera takes its fringe images from the image set folder named after the requested
        /// resolution, whatever other resolutions lie beside it.
        /// </summary>
        [Fact]
        public void FringeImagesComeFromTheFolderOfTheRequestedResolution()
        {
            // The scanner code reads VirtualScanner.xml under the local application data folder.
            // Its earlier content is kept, so the finally block can restore it, or delete the file
            // if there was none.
            string xml = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "3D-Scanner", "VirtualScanner.xml");
            string before = System.IO.File.Exists(xml) ? System.IO.File.ReadAllText(xml) : null;
            // The GUID makes the folder name unique for each run.
            string folder = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "virtual-fringes-" + Guid.NewGuid().ToString("N"));
            try
            {
                // Four image sets of different resolutions are written, each filled with its own
                // byte value. Only 64x48 holds 7, and its neighbours are both smaller and larger,
                // so reading 7 proves the requested folder was chosen.
                foreach (var (width, height, value) in new[] { (64u, 48u, 7), (32u, 24u, 1), (128u, 96u, 2), (16u, 12u, 3) })
                {
                    var images = new ActivityCommon.FlatImage(width, height, width, height, 1, 1, 1);
                    for (int i = 0; i < images.m_imageDataPtr.Length; i++)
                        images.m_imageDataPtr[i] = (byte)value;
                    // Each folder is named width, "x", height under Fringes, for example
                    // Fringes/64x48.
                    string set = System.IO.Path.Combine(folder, "Fringes", width + "x" + height);
                    System.IO.Directory.CreateDirectory(set);
                    ActivityControl.ImageDumping.DumpFringeImageSet(images, set, 0, 0);
                }
                System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(xml));
                // ScanBaseDirectory is the temp folder with a trailing slash, and the fringe
                // subfolder is Fringes, which matches the folders written above.
                System.IO.File.WriteAllText(xml, "<VirtualScanner><Enabled>true</Enabled><ScanBaseDirectory>" + folder
                    + "/</ScanBaseDirectory><ImageSets><FringeImages><Subfolder>Fringes</Subfolder></FringeImages></ImageSets></VirtualScanner>");

                // The tuple asks for 64 by 48. The other arguments are passed as they stand.
                var loaded = ActivityControl.VirtualScannerUtils.FindVirtualScannerPreExistingFringeImages(0, 1, 0, (64, 48, 64, 48, 1, 1));

                Assert.Equal(7, loaded.m_imageDataPtr[0]);
            }
            finally
            {
                // A file that did not exist before the test is deleted, and an existing one gets
                // its old text back.
                if (before == null)
                    System.IO.File.Delete(xml);
                else
                    System.IO.File.WriteAllText(xml, before);
            }
        }
    }
}
