/*
 * Steps CalviDex region trackers through frames and checks the off-screen OpenGL renderer. Each
 * tracker Update takes a coverage fraction and two lengths and returns a state whose IsActive the
 * tests follow through runs of identical frames. The constructor numbers set the thresholds and
 * frame counts the trackers work with. The renderer test only checks the size of the rendered
 * frame buffer.
 */
using System.Drawing;
using CalviDex.OpenGLScene;
using CalviDex.RegionMonitoring;
using UnitsNet;
using Xunit;

namespace Activity.Tests.Devices
{
    public class CalviDexTests
    {
        [Fact]
        public void ProjectedButtonActivatesAfterStableFramesAndDecaysSlowly()
        {
            var tracker = new IntegratedActivityTracker("Button", .1f, .2f, Length.FromMillimeters(3), 5);
            // Zero for both lengths keeps every frame still.
            var still = Length.Zero;

            // The first covered frame is a coverage jump, then three stable frames begin the
            // activation, and the count needs five stable frames in all.
            for (int i = 0; i < 7; i++)
            {
                // Seven frames at 0.5 coverage stay inactive.
                Assert.False(tracker.Update(.5f, still, still).IsActive);
            }
            // The eighth identical frame is the first active one.
            Assert.True(tracker.Update(.5f, still, still).IsActive);

            // A finger taken away lets the count decay one frame at a time before it turns off.
            Assert.True(tracker.Update(0f, still, still).IsActive);
        }

        [Fact]
        public void ObjectIsDetectedOnceItLiesStillAndLostWhenItMoves()
        {
            var tracker = new SmoothedZHistoryTracker("Object", .1f, .2f, Length.FromMillimeters(1), Length.FromMillimeters(1), 4, 2);
            var z = Length.FromMillimeters(50);

            // The first frame starts the history and is not asserted.
            tracker.Update(.6f, Length.Zero, z);
            for (int i = 0; i < 3; i++)
            {
                Assert.False(tracker.Update(.6f, Length.Zero, z).IsActive);
            }
            // Three more still frames stay inactive, and the fifth one overall turns active.
            Assert.True(tracker.Update(.6f, Length.Zero, z).IsActive);
            // A 5 mm value in the second length turns the detection off within a single frame.
            Assert.False(tracker.Update(.6f, Length.FromMillimeters(5), z).IsActive);
        }

        [Fact]
        public void ObjectDetectedBeforeARestartStaysDetected()
        {
            // startsActive: true begins in the detected state, so there is no build-up of frames.
            var tracker = new SmoothedZHistoryTracker("Object", .1f, .2f, Length.FromMillimeters(1), Length.FromMillimeters(1), 4, 2, startsActive: true);
            var changes = 0;
            tracker.ActivationChanged += (s, e) => changes++;

            Assert.True(tracker.Update(.6f, Length.Zero, Length.FromMillimeters(50)).IsActive);
            // No ActivationChanged event fires because the state never changes.
            Assert.Equal(0, changes);
        }

        [Fact]
        public void OffScreenRendererLoadsItsShadersAndRendersAFrame()
        {
            using (var renderer = new OffScreenRenderer(new Size(8, 4)))
            {
                // The frame has three bytes per pixel, so 8 × 4 pixels give 3 × 32 = 96 bytes.
                Assert.Equal(3 * 8 * 4, renderer.DoRender().Length);
            }
        }
    }
}
