using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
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

        private static float Z(float x, float y) => (float)(2 * Math.Sin(0.5 * x) + 1.5 * Math.Cos(0.4 * y));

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

        /// <summary>A turn by the angle (degrees) about x, and down by drop (mm).</summary>
        private static Matrix4f Turned(double degrees, float drop)
        {
            float c = (float)Math.Cos(degrees * Math.PI / 180), s = (float)Math.Sin(degrees * Math.PI / 180);
            return new Matrix4f(new[] { 1, 0, 0, 0, 0, c, -s, 0, 0, s, c, -drop, 0, 0, 0, 1 });
        }

        /// <summary>A turn by the angle (degrees) about the axis through the point at, then the shift.</summary>
        private static Matrix4f Turned(float[] axis, double degrees, float[] at, float[] shift)
        {
            double n = Math.Sqrt(axis[0] * axis[0] + axis[1] * axis[1] + axis[2] * axis[2]), a = degrees * Math.PI / 180;
            var m = new float[16];
            for (int i = 0; i < 3; i++)
            {
                for (int j = 0; j < 3; j++)
                    m[4 * i + j] = (float)((i == j ? Math.Cos(a) : 0) + (1 - Math.Cos(a)) * axis[i] * axis[j] / (n * n) + Math.Sin(a) * (i == j ? 0 : (j == (i + 1) % 3 ? -1 : 1) * axis[3 - i - j]) / n);
                m[4 * i + 3] = at[i] + shift[i] - m[4 * i] * at[0] - m[4 * i + 1] * at[1] - m[4 * i + 2] * at[2];
            }
            m[15] = 1;
            return new Matrix4f(m);
        }

        /// <summary>
        /// A PCM of the surface's pixels with fromX &lt;= x &lt; toX, in micrometres as the scanner
        /// writes them: its points as measured stored (the surface moved back by stored), its trafo
        /// putting them where the motion moves the surface. Its pixels lie pitch mm apart, offset
        /// by (offset, offset) mm from the grid, as another view samples the surface at other places;
        /// surface gives another surface's height instead.
        /// </summary>
        private string MakePcm(string name, Matrix4f motion, int fromX = 0, int toX = 20, Matrix4f stored = null, float offset = 0, float pitch = 1, Func<float, float, float> surface = null)
        {
            stored = stored ?? Identity();
            Matrix4f back = stored.Inverse();
            int n = (int)Math.Round(20 / pitch);
            var pcm = new PcmFile(n, n);
            for (int y = 0; y < n; y++)
                for (int x = 0; x < n; x++)
                {
                    int i = y * n + x;
                    float px = x * pitch + offset, py = y * pitch + offset, pz = (surface ?? Z)(px, py);
                    back.TransformV3D(ref px, ref py, ref pz);
                    pcm.Xyz[3 * i] = 1000 * px;
                    pcm.Xyz[3 * i + 1] = 1000 * py;
                    pcm.Xyz[3 * i + 2] = 1000 * pz;
                    pcm.Confidence[i] = 1;
                    pcm.Classification[i] = (byte)(x * pitch >= fromX && x * pitch < toX ? 0 : 255);
                }
            pcm.Trafo = Matrix4f.toSimpleTrafo(Matrix4f.Multiply(motion, stored)).ToFloatArray();
            string file = Path.Combine(m_dir, name + ".pcm");
            pcm.Write(file);
            return file;
        }

        /// <summary>
        /// A die, in micrometres: the surface's disc of radius 3 mm about (cx, cy) on a stem going
        /// 6 mm down from its rim (into the jaw's plaster), 0.15 mm apart, moved by motion.
        /// </summary>
        private PCMRegistrationObjectDesc Die(Matrix4f motion, float cx, float cy)
        {
            // the disc's pixels in the first 41 rows, the stem's (126 round the rim, 40 down) below
            var pcm = new PcmFile(126, 81);
            for (int i = 0; i < 126 * 81; i++)
            {
                int x = i % 126, y = i / 126;
                double a = x * 2 * Math.PI / 126;
                float px = y < 41 ? cx - 3 + 0.15f * x : cx + 3 * (float)Math.Cos(a), py = y < 41 ? cy - 3 + 0.15f * y : cy + 3 * (float)Math.Sin(a);
                float pz = Z(px, py) - (y < 41 ? 0 : 0.15f * (y - 40));
                bool valid = y > 40 || (px - cx) * (px - cx) + (py - cy) * (py - cy) <= 9;
                motion.TransformV3D(ref px, ref py, ref pz);
                pcm.Xyz[3 * i] = 1000 * px;
                pcm.Xyz[3 * i + 1] = 1000 * py;
                pcm.Xyz[3 * i + 2] = 1000 * pz;
                pcm.Confidence[i] = 1;
                pcm.Classification[i] = (byte)(valid ? 0 : 255);
            }
            pcm.Trafo = Matrix4f.toSimpleTrafo(Identity()).ToFloatArray();
            var die = new PCMRegistrationObjectDesc("Die");
            die.AddPCMFile(Path.Combine(m_dir, "Die.pcm"));
            pcm.Write(Path.Combine(m_dir, "Die.pcm"));
            return die;
        }

        private PCMRegistrationObjectDesc Pcm(string name, Matrix4f motion, int fromX = 0, int toX = 20)
        {
            var rod = new PCMRegistrationObjectDesc(name);
            rod.AddPCMFile(MakePcm(name, motion, fromX, toX));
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
        /// (a whole 20 x 20 surface) where its view shows it (off by offset in x), then Next to the
        /// object list and Next.
        /// </summary>
        private void RegisterByHand(MultiObjectRegistrationTask task, RegistrationObjectDesc obj, float offset)
        {
            task.SelectObject(obj.ObjectName);
            task.BeginManualRegistration();
            RunUntil(() => task.CurrentItem is MultiViewRegistrationWorkflowItem);
            AxSO_3DVControl.ViewObject shown = m_ui.Views[1].Objects.First(o => o.Visible);
            foreach (int[] p in new[] { new[] { 2, 3 }, new[] { 15, 4 }, new[] { 8, 17 } })
            {
                m_ui.Views[0].AddPickPointSphere(p[0], p[1], Z(p[0], p[1]), 0);
                float[] q = shown.Points[20 * p[1] + p[0]];
                float x = q[0], y = q[1], z = q[2];
                new Matrix4f(shown.Trafo).TransformV3D(ref x, ref y, ref z);
                m_ui.Views[1].AddPickPointSphere(x + offset, y, z, 0);
            }
            m_ui.Next();
            RunUntil(() => task.CurrentItem is SelectManualRegObjectsWorkflowItem);
            m_ui.Next();
        }

        /// <summary>
        /// The registration of each scan of the object undoes the motion the object was moved by.
        /// </summary>
        private static void AssertRegistered(RegistrationSummary.ObjectSummary obj, Matrix4f motion)
        {
            Assert.True(obj.HasRegSucceeded);
            for (int i = 0; i < obj.NumberOfScans; i++)
                AssertUndoes(obj[i], motion);
        }

        /// <summary>
        /// A trafo of the registration, as the PCM trafo it gives (in micrometres), undoes the motion:
        /// within 0.01 in the rotation and 50 µm in the translation.
        /// </summary>
        private static void AssertUndoes(Matrix4f trafo, Matrix4f motion)
        {
            SimpleTrafo undone = Matrix4f.toSimpleTrafo(trafo) * Matrix4f.toSimpleTrafo(motion);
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
        public void EachPcmOfAnObjectIsAScanOfItsOwnWithItsOwnTrafo()
        {
            var desc = new MultiDieRegistrationTaskDesc { AutoFinalize = true };
            desc.Jaw = Pcm("Jaw", Identity());
            // the slot's two views, each measured turned and 5 mm lower, their trafos taking them back
            Matrix4f[] stored = { Turned(20, 5), Turned(-30, 5) };
            string[] files = { MakePcm("Slot1_1", Motion(), toX: 12, stored: stored[0]), MakePcm("Slot1_2", Motion(), fromX: 8, stored: stored[1]) };
            var slot = new PCMRegistrationObjectDesc("Slot1");
            slot.AddPCMFiles(files);
            desc.AddTooth(slot);

            RegistrationSummary summary = Complete(new MultiDieRegistrationTask(m_ui, desc));

            Assert.Equal(2, summary[1].NumberOfScans);
            AssertRegistered(summary[1], Motion());
            for (int i = 0; i < 2; i++)
            {
                Assert.Equal(files[i], summary[1].get_FileName(i));
                // the scan's whole trafo, its own and the registration, puts it where it was measured from
                AssertUndoes(summary[1].get_TotalScanTrafo(i), stored[i].Inverse());
            }
        }

        [Fact]
        public void CorrectionScanIsRegisteredByThreePickedPointPairs()
        {
            var desc = new CorrectionScanTaskDesc { AutoFinalize = false, EnableAutoRegistration = false };
            desc.MasterObject = Ply("Jaw", Identity());
            // shown moved by a centre, as the programs give a correction scan
            PLYRegistrationObjectDesc snag = Ply("Snag1", Motion());
            snag.CenterX = 14;
            snag.CenterY = 33;
            snag.CenterZ = 7;
            desc.AddObject(snag);
            var task = new CorrectionScanTask(m_ui, desc);

            RegistrationSummary summary = Complete(task, () => RegisterByHand(task, snag, 0));

            AssertRegistered(summary[1], Motion());
        }

        /// <summary>
        /// A vestibular scan in two views with the upper jaw moved by Motion() and the lower jaw by
        /// its inverse, each overlapping the vestibular scan on one side.
        /// </summary>
        private VestScanRegistrationTaskDesc2V VestScanTwoViews()
        {
            return new VestScanRegistrationTaskDesc2V
            {
                AutoFinalize = true,
                EnableAutoRegistration = true,
                ExtraJawICPMode = VestScanRegistrationTaskDesc2V.ExtraJawICPModeEnum.BreakTies,
                VestScan = Pcm("Vestibular", Identity()),
                UpperJaw = Pcm("UpperJaw", Motion(), toX: 12),
                LowerJaw = Pcm("LowerJaw", Motion().Inverse(), fromX: 8),
            };
        }

        [Fact]
        public void VestScanTwoViewsRegistersBothJawsToTheVestibularScan()
        {
            RegistrationSummary summary = Complete(new VestScanRegistrationTask2V(m_ui, VestScanTwoViews()));

            Assert.True(summary[0].HasRegSucceeded);
            AssertRegistered(summary[1], Motion());
            AssertRegistered(summary[2], Motion().Inverse());
        }

        /// <summary>
        /// A vestibular registration in two views run to its end: each viewer object tells whether
        /// the view shows its scans (the vestibular scan, never hidden, said hidden before).
        /// </summary>
        [Fact]
        public void EachViewerObjectOfAVestibularTaskSaysWhetherItsScansAreShown()
        {
            var task = new VestScanRegistrationTask2V(m_ui, VestScanTwoViews());
            RegistrationSummary summary = null;
            task.TaskCompleted += (sender, s) => summary = s;
            task.Start();
            try
            {
                RunUntil(() => summary != null);
                foreach (ViewerObject obj in new[] { task.GetViewerObject(0), task.GetViewerObject(1), task.GetViewerObject(2), task.SecView_UJObject, task.SecView_LJObject })
                    foreach (int id in obj.ObjectIndices)
                        Assert.Equal(obj.Owner.Objects[id].Visible, obj.Visible);
            }
            finally
            {
                task.Cleanup(false);
            }
        }

        [Fact]
        public void VestScanHoldingOnlyTheFrontsRegistersTheWholeJaws()
        {
            var desc = new VestScanRegistrationTaskDesc2V
            {
                AutoFinalize = true,
                EnableAutoRegistration = true,
                ExtraJawICPMode = VestScanRegistrationTaskDesc2V.ExtraJawICPModeEnum.BreakTies,
                VestScan = Pcm("Vestibular", Identity(), toX: 7),
                UpperJaw = Pcm("UpperJaw", Motion()),
            };
            Matrix4f lowerMotion = Motion().Inverse();
            desc.LowerJaw = Pcm("LowerJaw", lowerMotion);

            RegistrationSummary summary = Complete(new VestScanRegistrationTask2V(m_ui, desc));

            AssertRegistered(summary[1], Motion());
            AssertRegistered(summary[2], lowerMotion);
        }

        /// <summary>
        /// Activity's articulation (MainWindow.13): the vestibular scan in two views that overlap on
        /// 6..8 mm, the second sampling the surface half a millimetre off the first's points.
        /// </summary>
        [Fact]
        public void ArticulationWithOverlappingVestibularViewsRegistersBothJaws()
        {
            var vestScan = new PCMRegistrationObjectDesc("Vestibular");
            vestScan.AddPCMFiles(new[] { MakePcm("Vestibular_1", Identity(), toX: 8), MakePcm("Vestibular_2", Identity(), fromX: 6, offset: 0.5f) });
            Matrix4f lowerMotion = Motion().Inverse();

            RegistrationSummary summary = Complete(new VestScanRegistrationTask2V(m_ui, Articulation(vestScan)));

            AssertRegistered(summary[1], Motion());
            AssertRegistered(summary[2], lowerMotion);
        }

        /// <summary>The articulation's task as MainWindow.13 sets it up, the jaws moved by Motion() and its inverse.</summary>
        private VestScanRegistrationTaskDesc2V Articulation(PCMRegistrationObjectDesc vestScan) => new VestScanRegistrationTaskDesc2V
        {
            AutoFinalize = true,
            EnableAutoRegistration = true,
            ExtraJawICPMode = VestScanRegistrationTaskDesc2V.ExtraJawICPModeEnum.Both,
            VestScan = vestScan,
            UpperJaw = Pcm("UpperJaw", Motion()),
            LowerJaw = Pcm("LowerJaw", Motion().Inverse()),
        };

        /// <summary>
        /// Jaws with cusps 4 mm apart (bent by up to 2 /mm), each cloud sampled 0.3 mm apart on a
        /// grid of its own: at their place the jaws lie off the vestibular scan's planes by its bend.
        /// </summary>
        [Fact]
        public void ArticulationRegistersCurvedJawsSampledOnOtherGrids()
        {
            Func<float, float, float> cusps = (x, y) => Z(x, y) + (float)(0.8 * Math.Cos(Math.PI * x / 2) * Math.Cos(Math.PI * y / 2));
            var vestScan = new PCMRegistrationObjectDesc("Vestibular");
            vestScan.AddPCMFile(MakePcm("Vestibular", Identity(), pitch: 0.3f, surface: cusps));
            var upper = new PCMRegistrationObjectDesc("UpperJaw");
            upper.AddPCMFile(MakePcm("UpperJaw", Motion(), offset: 0.15f, pitch: 0.3f, surface: cusps));
            var lower = new PCMRegistrationObjectDesc("LowerJaw");
            lower.AddPCMFile(MakePcm("LowerJaw", Motion().Inverse(), offset: 0.1f, pitch: 0.3f, surface: cusps));
            VestScanRegistrationTaskDesc2V desc = Articulation(vestScan);
            desc.UpperJaw = upper;
            desc.LowerJaw = lower;

            RegistrationSummary summary = Complete(new VestScanRegistrationTask2V(m_ui, desc));

            AssertRegistered(summary[1], Motion());
            AssertRegistered(summary[2], Motion().Inverse());
        }

        /// <summary>
        /// A vestibular scan of other jaws (another surface): the auto-registration settles the jaws
        /// somewhere on it, but they lie off it there, and neither counts as registered.
        /// </summary>
        [Fact]
        public void ArticulationWithAWrongVestibularScanLeavesBothJawsUnregistered()
        {
            var vestScan = new PCMRegistrationObjectDesc("Vestibular");
            vestScan.AddPCMFile(MakePcm("Vestibular", Identity(), surface: (x, y) => (float)(1.6 * Math.Sin(0.42 * x + 0.8) + 1.8 * Math.Cos(0.55 * y) + 0.4 * Math.Sin(0.9 * (x + y)))));

            RegistrationSummary summary = Complete(new VestScanRegistrationTask2V(m_ui, Articulation(vestScan)));

            Assert.False(summary[1].HasRegSucceeded);
            Assert.False(summary[2].HasRegSucceeded);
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

        /// <summary>
        /// A die of 8..11 mm, sampled between the jaw's points (both 0.25 mm apart): the final ICP
        /// after the subtraction keeps it where the registration placed it.
        /// </summary>
        [Fact]
        public void SubtractionDieKeepsAWellPlacedDieInItsPlace()
        {
            var desc = new SubtractionDieRegistrationTaskDesc { AutoFinalize = true };
            var jaw = new PCMRegistrationObjectDesc("Jaw");
            jaw.AddPCMFile(MakePcm("Jaw", Identity(), pitch: 0.25f));
            desc.Jaw = jaw;
            var die = new PCMRegistrationObjectDesc("Die");
            die.AddPCMFile(MakePcm("Die", Motion(), 8, 11, offset: 0.125f, pitch: 0.25f));
            desc.AddTooth(die);

            RegistrationSummary summary = Complete(new SubtractionDieRegistrationTask(m_ui, desc));

            AssertRegistered(summary[1], Motion());
        }

        /// <summary>
        /// A die on its stem at (10, 16) mm, turned by 5° about (0.2, -1, 0.4) through its centre
        /// and shifted by (1.5, -1.2, 0.9) mm: placed back, and only the jaw's points under it
        /// (within its radius and the subtraction's 0.3 mm) subtracted.
        /// </summary>
        [Fact]
        public void SubtractionDiePlacesADieOnItsStemTurnedAndShifted()
        {
            var desc = new SubtractionDieRegistrationTaskDesc { AutoFinalize = true };
            var jaw = new PCMRegistrationObjectDesc("Jaw");
            jaw.AddPCMFile(MakePcm("Jaw", Identity(), pitch: 0.3f));
            desc.Jaw = jaw;
            Matrix4f motion = Turned(new[] { 0.2f, -1, 0.4f }, 5, new[] { 10, 16, Z(10, 16) }, new[] { 1.5f, -1.2f, 0.9f });
            desc.AddTooth(Die(motion, 10, 16));

            RegistrationSummary summary = Complete(new SubtractionDieRegistrationTask(m_ui, desc));

            AssertRegistered(summary[1], motion);
            PcmFile subtracted = PcmFile.Read(Path.Combine(m_dir, "Jaw_subtracted.PCM"));
            for (int i = 0; i < 67 * 67; i++)
            {
                double r = Math.Sqrt(Math.Pow(0.3 * (i % 67) - 10, 2) + Math.Pow(0.3 * (i / 67) - 16, 2));
                Assert.True(r > 2.9 && r < 3.4 || subtracted.IsValid(i) == r >= 3.4, "pixel " + i);
            }
        }

        /// <summary>
        /// A lower jaw with teeth alike along its arch, on which a lone die top comes near the jaw at
        /// wrong places: its crest along the arch y = 20 - 0.04 x² (d the distance from it), its teeth
        /// 7 mm apart.
        /// </summary>
        private static float LowerJaw(float x, float y)
        {
            double d2 = Enumerable.Range(-500, 1001).Min(k => Math.Pow(0.02 * k, 2) + Math.Pow(y - 20 + 0.04 * Math.Pow(x + 0.02 * k, 2), 2));
            return (float)(2 + 8 * Math.Exp(-d2 / 18) + 1.2 * Math.Cos(2 * Math.PI * x / 7) * Math.Exp(-d2 / 8));
        }

        /// <summary>
        /// A die's top only (the jaw's crest within 4 mm of (10, 16), no stem), turned by 90° and
        /// lying 20 mm above its place: the places where it comes near the jaw elsewhere are refused.
        /// </summary>
        [Fact]
        public void SubtractionDieRefusesADieTopWhereItOnlyComesNearTheJaw()
        {
            var desc = new SubtractionDieRegistrationTaskDesc { AutoFinalize = true };
            var jaw = new PCMRegistrationObjectDesc("Jaw");
            jaw.AddPCMFile(MakePcm("Jaw", Identity(), pitch: 0.4f, surface: LowerJaw));
            desc.Jaw = jaw;
            Matrix4f motion = Turned(new[] { -0.26f, 0.292f, -0.03f }, -90, new float[3], new[] { -1.334f, -1.315f, 21.629f });
            var pcm = new PcmFile(54, 54);
            for (int i = 0; i < 54 * 54; i++)
            {
                float px = 6 + 0.15f * (i % 54), py = 12 + 0.15f * (i / 54), pz = LowerJaw(px, py);
                pcm.Classification[i] = (byte)((px - 10) * (px - 10) + (py - 16) * (py - 16) <= 16 ? 0 : 255);
                motion.TransformV3D(ref px, ref py, ref pz);
                pcm.Xyz[3 * i] = 1000 * px;
                pcm.Xyz[3 * i + 1] = 1000 * py;
                pcm.Xyz[3 * i + 2] = 1000 * pz;
                pcm.Confidence[i] = 1;
            }
            pcm.Trafo = Matrix4f.toSimpleTrafo(Identity()).ToFloatArray();
            pcm.Write(Path.Combine(m_dir, "Die.pcm"));
            var die = new PCMRegistrationObjectDesc("Die");
            die.AddPCMFile(Path.Combine(m_dir, "Die.pcm"));
            desc.AddTooth(die);

            RegistrationSummary summary = Complete(new SubtractionDieRegistrationTask(m_ui, desc));

            if (summary[1].HasRegSucceeded)
                AssertRegistered(summary[1], motion);
        }

        [Fact]
        public void SubtractionDieKeepsTheIcpCorrectionOfAManualRegistration()
        {
            var desc = new SubtractionDieRegistrationTaskDesc { AutoFinalize = false, EnableAutoRegistration = false };
            desc.Jaw = Pcm("Jaw", Identity());
            PCMRegistrationObjectDesc die = Pcm("Die", Motion());
            desc.AddTooth(die);
            var task = new SubtractionDieRegistrationTask(m_ui, desc);

            // the die's points are picked 0.3 mm off: the ICP after the picks corrects that
            RegistrationSummary summary = Complete(task, () => RegisterByHand(task, die, 0.3f));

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

        /// <summary>
        /// The All-In workflow puts its objects into the scene in parallel (AddGeometryToMVRegistration),
        /// so in any order: each is registered by its own motion all the same.
        /// </summary>
        [Fact]
        public void AllInAutoRegistrationMovesEachObjectByItsOwnMotionWhereverTheSceneHoldsIt()
        {
            var desc = new AllInRegistrationTaskDesc { AutoFinalize = true };
            desc.Jaw = Pcm("Vestibular", Identity());
            desc.AddObject(Pcm("LeftSlot", Motion(), toX: 10));
            desc.AddObject(Pcm("RightSlot", Identity(), fromX: 10));
            for (int i = desc.GetNumberOfRegistrationObjects() - 1; i >= 0; i--)
                ResourcePool.Instance().AddToScene(desc.GetRegistrationObject(i), desc.GetRegistrationType());

            RegistrationSummary summary = Complete(new AllInRegistrationTask(m_ui, desc));

            AssertRegistered(summary[1], Motion());
            AssertRegistered(summary[2], Identity());
        }

        /// <summary>
        /// An object the All-In's auto step moved (its motion: 25° about z and (14, -10, 3) mm) is
        /// placed again by three point pairs picked where the views show it.
        /// </summary>
        [Fact]
        public void AllInObjectTheAutoStepMovedIsPlacedByThreePickedPointPairs()
        {
            var desc = new AllInRegistrationTaskDesc { AutoFinalize = false };
            desc.Jaw = Pcm("Vestibular", Identity());
            float c = (float)Math.Cos(0.44), s = (float)Math.Sin(0.44);
            var motion = new Matrix4f(new[] { c, -s, 0, 14, s, c, 0, -10, 0, 0, 1, 3, 0, 0, 0, 1 });
            PCMRegistrationObjectDesc slot = Pcm("Slot", motion);
            desc.AddObject(slot);
            var task = new AllInRegistrationTask(m_ui, desc);

            RegistrationSummary summary = Complete(task, () =>
            {
                RunUntil(() => task.CurrentItem is SelectManualRegObjectsWorkflowItem);
                RegisterByHand(task, slot, 0);
            });

            AssertRegistered(summary[1], motion);
        }

        [Fact]
        public void ACanceledTaskCleanedUpWithItsPoolKeptIsBackInTheNullState()
        {
            var desc = new AllInRegistrationTaskDesc { AutoFinalize = false };
            desc.Jaw = Pcm("Vestibular", Identity());
            desc.AddObject(Pcm("Slot", Motion()));
            var task = new AllInRegistrationTask(m_ui, desc);
            bool canceled = false;
            task.TaskCanceled += sender => canceled = true;
            task.Start();
            RunUntil(() => task.CurrentItem is SelectManualRegObjectsWorkflowItem);

            m_ui.Cancel();
            RunUntil(() => canceled);
            task.Cleanup(true);

            Assert.Null(task.CurrentItem);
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
            public void Cancel() => FireCancelClicked();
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
