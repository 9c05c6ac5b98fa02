/*
 * Tests the motor readers and the controller card protocol. The reader tests cover named positions
 * from the XML motor file, move-time interpolation in AxisTiming, motor test sequences, text
 * parameter-set files and XML parameter sets looked up by name. ControllerCardTests drive SO_Card
 * through RecordingPort, which records each command frame as bytes and fills PrtDat with the
 * card's reply. Temporary files are written per test and deleted afterwards.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using BelvoVex;
using DalroTec;
using MotorControl;
using SO_CardControl;
using Xunit;

namespace Activity.Tests.Devices
{
    public class MotorControlTests
    {
        [Fact]
        public void NamedPositionIsReadFromTheMotorFile()
        {
            var file = Path.GetTempFileName();
            // TX="12,5" uses a comma as the decimal separator and is expected to read as 12.5.
            File.WriteAllText(file, "<Activity><MotorControl><Configuration TX=\"0\" TY=\"0\" LE=\"100\"/>" +
                                    "<Position Name=\"Front\" TX=\"12,5\" TY=\"3\" WH=\"45\"/></MotorControl></Activity>");
            var info = new MotorInfoDat(file);
            double x = 0, y = 0, w = 0;
            Assert.True(info.GetPosition("Front", ref x, ref y, ref w));
            Assert.Equal((12.5, 3.0, 45.0), (x, y, w));
            // A name that is not in the file returns false.
            Assert.False(info.GetPosition("Back", ref x, ref y, ref w));
            File.Delete(file);
        }

        [Fact]
        public void MoveTimeInterpolatesTheTableAndExtendsItsLastStep()
        {
            // After the name, the table holds angle/time pairs (0,0), (10,100) and (20,150). 15
            // lies halfway between 10 and 20, so the time is 100 + 50/2 = 125.
            var timing = AxisTiming.FromString("TEST;0;10;100;20;150");
            Assert.Equal(125, timing.GetMoveTime(0.0, 15.0), 6);
            // 30 lies past the last entry, so the last step's slope of 50 per 10 degrees carries
            // on: 150 + 50 = 200. The 340-degree move below is 150 + 320 × 5 = 1750.
            Assert.Equal(200, timing.GetMoveTime(0.0, 30.0), 6);
            // Angles are taken modulo 360 and the move does not wrap: -10 to 10 is 340 degrees.
            Assert.Equal(1750, timing.GetMoveTime(-10.0, 10.0), 6);
        }

        [Fact]
        public void MoveTimeWithoutTableIsUnknown()
        {
            // Without a table the move time is -1.
            Assert.Equal(-1, new AxisTiming().GetMoveTime(15.0));
        }

        [Fact]
        public void MotorTestPositionsKeepTheirDecimalsAndTheEntriesAfterALineWithoutClosingSemicolon()
        {
            var file = Path.GetTempFileName();
            // The test expects two positions: 12.7|0|0|0, whose carrier is read as 12, and
            // 0|0|0|30, whose fourth field is the wedge. The expectation holds no entry for
            // 1|0|0|0, which ends at the line break without a semicolon.
            File.WriteAllText(file, "TESTNAME=Positions;TESTTYPE=SEQUENCE;POSITION=12.7|0|0|0;POSITION=1|0|0|0\nPOSITION=0|0|0|30;\n");
            // Load only, not the constructor: that one reads (and makes) MotorTest.txt in the program's folder.
            var info = (Tools.MotorTestInfo)System.Runtime.Serialization.FormatterServices.GetUninitializedObject(typeof(Tools.MotorTestInfo));
            const System.Reflection.BindingFlags Field = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;
            // GetUninitializedObject runs no constructor, so the two fields Load uses are set here
            // by reflection.
            typeof(Tools.MotorTestInfo).GetField("myTests", Field).SetValue(info, new List<Tools.MotorTest>());
            typeof(Tools.MotorTestInfo).GetField("myPathToMotorTestFile", Field).SetValue(info, new BelvoVex.FilePath(file));
            var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            // With en-US as the culture, "12.7" parses with a period as the decimal separator on
            // any machine; the finally block restores the culture.
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("en-US");
            try
            {
                Assert.True(info.Load());
                var positions = info.GetMotorTest("Positions").listMotorPositions;
                Assert.Equal(new[] { (12, 0), (0, 30) }, positions.ConvertAll(p => (p.carrier, p.wedge)));
            }
            finally
            {
                System.Threading.Thread.CurrentThread.CurrentCulture = culture;
                File.Delete(file);
            }
        }

        /// <summary>
        /// A motor config file with one parameter set TEST: four axes with every item 1, each axis
        /// line ending in the given text, and twelve speed lines.
        /// </summary>
        private static string MotorConfigFile(System.Func<int, string> axisLineEnd)
        {
            // Twenty items, each written as "name=1;" on every axis line.
            string[] items = { "vmin", "vmax", "amax", "vmin_ref", "vmax_ref", "amax_ref", "ref_step", "ref_diff", "axistype", "gear_ratio",
                               "steps_per_rev", "a_threshold", "is_v0", "is_agtat", "is_aleat", "rm", "refconf", "stepparameter", "puldiv", "rmpdiv" };
            var text = new StringBuilder("MOTORPARAMETER=TEST;\n");
            for (int axis = 0; axis < 4; axis++)
                text.Append("ACHSE=" + axis + "; " + string.Join(" ", items.Select(i => i + "=1;")) + axisLineEnd(axis) + "\n");
            for (int n = 0; n < 12; n++)
                text.AppendFormat("vmin{0:00}=1; vmax{0:00}=1; amax{0:00}=1;\n", n);
            var file = Path.GetTempFileName();
            File.WriteAllText(file, text.ToString());
            return file;
        }

        [Fact]
        public void MotorConfigLinesMayEndInAComment()
        {
            // Each axis line ends in " // axis n"; exactly one set, TEST, must still be read.
            var file = MotorConfigFile(axis => " // axis " + axis);

            List<MotorParameterSet> sets = MotorParameterSetReader.ReadDefinedSets(new FilePath(file));

            Assert.Equal("TEST", Assert.Single(sets).Name);
            File.Delete(file);
        }

        [Fact]
        public void ParameterSetsReadTwiceFromTheSameFileAreEqual()
        {
            var file = MotorConfigFile(axis => "");

            var first = Assert.Single(MotorParameterSetReader.ReadDefinedSets(new FilePath(file)));
            var second = Assert.Single(MotorParameterSetReader.ReadDefinedSets(new FilePath(file)));

            // Two reads give separate objects, so these checks compare sets and axes by value;
            // equal axes must also give equal hash codes.
            Assert.True(first.Equals(second));
            Assert.Equal(first.Axes[2], second.Axes[2]);
            Assert.Equal(first.Axes[2].GetHashCode(), second.Axes[2].GetHashCode());
            File.Delete(file);
        }

        [Fact]
        public void AParameterSetIsFoundByItsNameWhenItsControllerTypeComesFirst()
        {
            var file = Path.GetTempFileName();
            // ControllerType comes before Name in each ParameterSet element, and both sets must be
            // found by their names.
            File.WriteAllText(file, "<MotorConfig>" +
                                    "<ParameterSet ControllerType=\"TMC5130\" Name=\"Slow\"><Version>1</Version></ParameterSet>" +
                                    "<ParameterSet ControllerType=\"TMC5160\" Name=\"Fast\"><Version>2</Version></ParameterSet></MotorConfig>");

            Assert.NotNull(MotorConfigReader.readMotorParameterSet(file, "Slow"));
            Assert.NotNull(MotorConfigReader.readMotorParameterSet(file, "Fast"));
            File.Delete(file);
        }
    }

    public class ControllerCardTests
    {
        /// <summary>A port that records each frame and answers it as the card does: command echo, status 0.</summary>
        private sealed class RecordingPort : SerialCOMInterface
        {
            public readonly List<byte[]> Frames = new List<byte[]>();
            public byte[] Reply;

            public override void Init(byte comport) { }
            public override byte vf_SetBaudRate(uint bps) => 0;
            public override byte vf_Close() => 0;
            public override byte vf_Put_byte(byte wert) => 0;
            public override byte vf_SendArray(ArrayList buf, int count, int time) => 0;
            public override byte vf_Wait_reply(int count, int time) => 0;
            /// <summary>
            /// Goes through the overload that takes parameters, with an empty list, so a command
            /// without parameters is recorded as a one-byte frame.
            /// </summary>
            public override byte vf_SendCommand(byte command, int count, int time) => vf_SendCommand(command, new ArrayList(), count, time);

            public override byte vf_SendCommand(byte command, ArrayList param, int count, int time)
            {
                var frame = new List<byte> { command };
                foreach (var p in param)
                    frame.Add(System.Convert.ToByte(p));
                Frames.Add(frame.ToArray());
                // Unless Reply is set, the answer is the command byte echoed, followed by status
                // 0.
                var reply = Reply ?? new byte[] { command, 0 };
                // The reply is placed in PrtDat as the card's answer: error code 0, its length and
                // its bytes.
                PrtDat.errorcode = 0;
                PrtDat.length = (byte)reply.Length;
                for (int i = 0; i < reply.Length; i++)
                    PrtDat.set_portin(i, reply[i]);
                return 0;
            }
        }

        [Fact]
        public void GammaGoesOutAsTwoRegisterWritesMsbFirst()
        {
            var port = new RecordingPort();
            // 0x1234 is split into 0x12 and 0x34 and sent with command 0x51 to registers 8 and
            // then 9; a result of 0 means success.
            Assert.Equal(0, new SO_Card(port).SendGamma(1, 0x1234));
            Assert.Equal(new[] { new byte[] { 0x51, 8, 0x12 }, new byte[] { 0x51, 9, 0x34 } }, port.Frames);
        }

        [Fact]
        public void VersionIsTheTextAfterTheTwoReplyHeaderBytes()
        {
            // Two header bytes come first, then the ASCII digits that VersionString returns.
            var port = new RecordingPort { Reply = new byte[] { 0x00, 0x00, (byte)'7', (byte)'5', (byte)'0', (byte)'1', (byte)'0', (byte)'2' } };
            var card = new SO_Card(port);
            Assert.True(card.getVersion());
            Assert.Equal("750102", card.VersionString());
            // The version request is command byte 0x00 with no parameters.
            Assert.Equal(new byte[] { 0x00 }, port.Frames[0]);
        }

        [Fact]
        public void FakeCardRefusesEepromReads()
        {
            var card = new MotorControllerCard();
            // A MotorControllerCard made without a port; only an exception of exactly type
            // System.Exception passes.
            Assert.Throws<System.Exception>(() => new ScanCountOperation(card).ReadBytesInRange());
        }

        [Fact]
        public void EepromWriteOfTheWrongLengthIsRejectedBeforeTheCard()
        {
            var port = new RecordingPort();
            var operation = new ScanCountOperation(new SO_Card(port));
            Assert.Throws<System.ArgumentOutOfRangeException>(() => operation.WriteBytesInRange(new SO_ByteArray(new byte[3])));
            // No frame was recorded, so the three-byte array is rejected before any command goes
            // to the port.
            Assert.Empty(port.Frames);
        }
    }
}
