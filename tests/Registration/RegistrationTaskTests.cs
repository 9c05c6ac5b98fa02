using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows.Threading;
using AxSO_3DVCONTROLLib;
using MultiViewRegistration;
using PcmStorage;
using RaltaTor;
using Xunit;

namespace Activity.Tests.Registration
{
    /// <summary>
    /// The registration jobs of SOMvrTestApp run through their tasks on small point clouds: a
    /// bumpy 20 x 20 mm surface and copies of it (or of parts of it) moved by a known motion.
    /// </summary>
    public class RegistrationTaskTests : IDisposable
    {
        private readonly string m_dir = Path.Combine(Path.GetTempPath(), "regtask-tests-" + Guid.NewGuid().ToString("N"));
        private readonly TestUi m_ui = new TestUi();

        public RegistrationTaskTests()
        {
            Directory.CreateDirectory(m_dir);
            if (RegistrationTask.SceneLockObject == null)
                Library.InitializeLibrary();
            ResourcePool.Instance().Reset();
        }

        public void Dispose()
        {
            ResourcePool.Instance().Reset();
            PCMCache.Instance().Clear();
            Directory.Delete(m_dir, true);
        }

        private static float Z(int x, int y) => (float)(2 * Math.Sin(0.5 * x) + 1.5 * Math.Cos(0.4 * y));

        /// <summary>A rotation by 3° about z and the translation (0.6, -0.4, 0.3).</summary>
        private static Matrix4f Motion()
        {
            float c = (float)Math.Cos(0.05), s = (float)Math.Sin(0.05);
            return new Matrix4f(new[] { c, -s, 0, 0.6f, s, c, 0, -0.4f, 0, 0, 1, 0.3f, 0, 0, 0, 1 });
        }

        private static Matrix4f Identity()
        {
            var m = new Matrix4f();
            m.SetIdentity();
            return m;
        }

        /// <summary>
        /// The surface's pixels with fromX &lt;= x &lt; toX, moved by the PCM's transformation, in
        /// micrometres as the scanner writes them.
        /// </summary>
        private PCMRegistrationObjectDesc Pcm(string name, Matrix4f motion, int fromX = 0, int toX = 20)
        {
            var pcm = new PcmFile(20, 20);
            for (int y = 0; y < 20; y++)
                for (int x = 0; x < 20; x++)
                {
                    int i = y * 20 + x;
                    pcm.Xyz[3 * i] = 1000 * x;
                    pcm.Xyz[3 * i + 1] = 1000 * y;
                    pcm.Xyz[3 * i + 2] = 1000 * Z(x, y);
                    pcm.Confidence[i] = 1;
                    pcm.Classification[i] = (byte)(x >= fromX && x < toX ? 0 : 255);
                }
            pcm.Trafo = Matrix4f.toSimpleTrafo(motion).ToFloatArray();
            string file = Path.Combine(m_dir, name + ".pcm");
            pcm.Write(file);
            var rod = new PCMRegistrationObjectDesc(name);
            rod.AddPCMFile(file);
            return rod;
        }

        /// <summary>The surface as the vertices of a PLY file, moved by motion.</summary>
        private PLYRegistrationObjectDesc Ply(string name, Matrix4f motion)
        {
            var text = new StringBuilder("ply\nformat ascii 1.0\nelement vertex 400\nproperty float x\nproperty float y\nproperty float z\nelement face 0\nproperty list uchar int vertex_indices\nend_header\n");
            for (int y = 0; y < 20; y++)
                for (int x = 0; x < 20; x++)
                {
                    float px = x, py = y, pz = Z(x, y);
                    motion.TransformV3D(ref px, ref py, ref pz);
                    text.AppendFormat(CultureInfo.InvariantCulture, "{0} {1} {2}\n", px, py, pz);
                }
            string file = Path.Combine(m_dir, name + ".ply");
            File.WriteAllText(file, text.ToString());
            return new PLYRegistrationObjectDesc(name) { FileName = file };
        }

        /// <summary>Runs the UI thread's queue until done holds (at most 30 s).</summary>
        private static void RunUntil(Func<bool> done)
        {
            var sw = Stopwatch.StartNew();
            while (!done() && sw.Elapsed < TimeSpan.FromSeconds(30))
            {
                var frame = new DispatcherFrame();
                Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() => frame.Continue = false));
                Dispatcher.PushFrame(frame);
                Thread.Sleep(10);
            }
            Assert.True(done());
        }

        private static RegistrationSummary Complete(RegistrationTask task, Action afterStart = null)
        {
            RegistrationSummary summary = null;
            task.TaskCompleted += (sender, s) => summary = s;
            task.Start();
            afterStart?.Invoke();
            RunUntil(() => summary != null);
            task.Cleanup(false);
            return summary;
        }

        /// <summary>
        /// Registers the object by hand: three point pairs picked on the master and on the object
        /// (moved by the motion, and by offset in x, where the view shows it: moved by its centre),
        /// then Next to the object list and Next.
        /// </summary>
        private void RegisterByHand(MultiObjectRegistrationTask task, string name, float offset)
        {
            RegistrationObjectDesc shown = task.Description.GetRegistrationObject(name);
            task.SelectObject(name);
            task.BeginManualRegistration();
            RunUntil(() => task.CurrentItem is MultiViewRegistrationWorkflowItem);
            foreach (int[] p in new[] { new[] { 2, 3 }, new[] { 15, 4 }, new[] { 8, 17 } })
            {
                float x = p[0], y = p[1], z = Z(p[0], p[1]);
                m_ui.Views[0].AddPickPointSphere(x, y, z, 0);
                Motion().TransformV3D(ref x, ref y, ref z);
                m_ui.Views[1].AddPickPointSphere(x + offset - shown.CenterX, y - shown.CenterY, z - shown.CenterZ, 0);
            }
            m_ui.Next();
            RunUntil(() => task.CurrentItem is SelectManualRegObjectsWorkflowItem);
            m_ui.Next();
        }

        /// <summary>
        /// The object's registration, as the PCM trafo it gives (in micrometres), undoes the motion it
        /// was moved by: within 0.01 in the rotation and 50 µm in the translation.
        /// </summary>
        private static void AssertRegistered(RegistrationSummary.ObjectSummary obj, Matrix4f motion)
        {
            Assert.True(obj.HasRegSucceeded);
            SimpleTrafo undone = Matrix4f.toSimpleTrafo(obj[0]) * Matrix4f.toSimpleTrafo(motion);
            for (int k = 0; k < 12; k++)
                Assert.InRange(undone[k] - (k % 5 == 0 ? 1 : 0), k % 4 == 3 ? -50 : -0.01, k % 4 == 3 ? 50 : 0.01);
        }

        [Fact]
        public void MultiDieAutoRegistrationMovesTheSlotOntoTheJaw()
        {
            var desc = new MultiDieRegistrationTaskDesc { AutoFinalize = true };
            desc.Jaw = Pcm("Jaw", Identity());
            desc.AddTooth(Pcm("Slot1", Motion()));

            RegistrationSummary summary = Complete(new MultiDieRegistrationTask(m_ui, desc));

            Assert.True(summary[0].IsMaster);
            AssertRegistered(summary[1], Motion());
        }

        [Fact]
        public void CorrectionScanIsRegisteredByThreePickedPointPairs()
        {
            var desc = new CorrectionScanTaskDesc { AutoFinalize = false, EnableAutoRegistration = false };
            desc.MasterObject = Ply("Jaw", Identity());
            PLYRegistrationObjectDesc snag = Ply("Snag1", Motion());
            // shown as the window's correction scan (and SOMvrTestApp) sets it up: moved by the jaw's
            // centre and its own (the engine took its points unmoved, so the picks missed them by that)
            float jx = 0, jy = 0, jz = 0, sx = 0, sy = 0, sz = 0;
            desc.MasterObject.CalcCenter(ref jx, ref jy, ref jz);
            snag.CalcCenter(ref sx, ref sy, ref sz);
            snag.CenterX = jx + sx;
            snag.CenterY = jy + sy;
            snag.CenterZ = jz + sz;
            desc.AddObject(snag);
            var task = new CorrectionScanTask(m_ui, desc);

            RegistrationSummary summary = Complete(task, () => RegisterByHand(task, "Snag1", 0));

            AssertRegistered(summary[1], Motion());
        }

        [Fact]
        public void VestScanTwoViewsRegistersBothJawsToTheVestibularScan()
        {
            var desc = new VestScanRegistrationTaskDesc2V
            {
                AutoFinalize = true,
                EnableAutoRegistration = true,
                ExtraJawICPMode = VestScanRegistrationTaskDesc2V.ExtraJawICPModeEnum.BreakTies,
                VestScan = Pcm("Vestibular", Identity()),
                UpperJaw = Pcm("UpperJaw", Motion(), toX: 12),
            };
            Matrix4f lowerMotion = Motion().Inverse();
            desc.LowerJaw = Pcm("LowerJaw", lowerMotion, fromX: 8);

            RegistrationSummary summary = Complete(new VestScanRegistrationTask2V(m_ui, desc));

            Assert.True(summary[0].HasRegSucceeded);
            AssertRegistered(summary[1], Motion());
            AssertRegistered(summary[2], lowerMotion);
        }

        [Fact]
        public void SubtractionDieWritesTheJawWithoutTheDie()
        {
            var desc = new SubtractionDieRegistrationTaskDesc { AutoFinalize = true };
            desc.Jaw = Pcm("Jaw", Identity());
            desc.AddTooth(Pcm("Die", Identity(), fromX: 15));

            Complete(new SubtractionDieRegistrationTask(m_ui, desc));

            PcmFile result = PcmFile.Read(Path.Combine(m_dir, "Jaw_subtracted.PCM"));
            Assert.Equal(15 * 20, result.CountValid());
            Assert.False(result.IsValid(15));
        }

        [Fact]
        public void SubtractionDieSubtractsTheDieWhereItIsRegistered()
        {
            var desc = new SubtractionDieRegistrationTaskDesc { AutoFinalize = true };
            desc.Jaw = Pcm("Jaw", Identity());
            desc.AddTooth(Pcm("Die", Motion()));

            RegistrationSummary summary = Complete(new SubtractionDieRegistrationTask(m_ui, desc));

            Assert.Equal(0, PcmFile.Read(Path.Combine(m_dir, "Jaw_subtracted.PCM")).CountValid());
            AssertRegistered(summary[1], Motion());
        }

        [Fact]
        public void SubtractionDieKeepsTheIcpCorrectionOfAManualRegistration()
        {
            var desc = new SubtractionDieRegistrationTaskDesc { AutoFinalize = false, EnableAutoRegistration = false };
            desc.Jaw = Pcm("Jaw", Identity());
            desc.AddTooth(Pcm("Die", Motion()));
            var task = new SubtractionDieRegistrationTask(m_ui, desc);

            // the die's points are picked 0.3 mm off: the ICP after the picks corrects that
            RegistrationSummary summary = Complete(task, () => RegisterByHand(task, "Die", 0.3f));

            AssertRegistered(summary[1], Motion());
        }

        [Fact]
        public void HybridScanPatchesTheModelScanWhereTheImpressionLies()
        {
            var desc = new HybridScanAlgorithmTaskDesc { AutoFinalize = false, EnableAutoRegistration = false };
            desc.ModelScan = Pcm("ModelScan", Identity());
            desc.ImpressionScan = Pcm("impression", Identity(), fromX: 15);
            var task = new HybridScanAlgorithmTask(m_ui, desc);

            Complete(task, () =>
            {
                RunUntil(() => task.CurrentItem is SelectManualRegObjectsWorkflowItem);
                m_ui.Next();
            });

            Assert.Equal(15 * 20, PcmFile.Read(Path.Combine(m_dir, "ModelScan.pcm")).CountValid());
        }

        private class TestUi : AbstractUserInterface
        {
            public readonly TestViews Views = new TestViews();

            public override void ShowStatus(MessageType t, string msg) { }
            public override bool CancelBtnEnabled { get; set; }
            public override bool IsBusy { get; set; }
            public override bool NextBtnEnabled { get; set; }
            public override int Progress { get; set; }
            public override bool ShowProgressBar { set { } }
            public override Dispatcher UiThreadDispatcher { get; } = Dispatcher.CurrentDispatcher;
            public override ViewControlProvider ViewControls => Views;

            public void Next() => FireNextClicked();
        }

        private class TestViews : ViewControlProvider
        {
            private readonly List<AxSO_3DVControl> m_views = new List<AxSO_3DVControl>();

            public override AxSO_3DVControl AcquireViewControl(int index) => m_views[index];
            public override void PrepareViewControls(int count)
            {
                while (m_views.Count < count)
                    m_views.Add(new AxSO_3DVControl());
            }
            public override void ReleaseViewControl(int index) => m_views[index].ClearData();
            public override bool ShowPrimaryViewOnly { get; set; }
            public override int Count => m_views.Count;
            public override AxSO_3DVControl this[int index] => m_views[index];
        }
    }
}
