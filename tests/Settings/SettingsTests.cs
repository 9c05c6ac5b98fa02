/*
 * Covers the settings layers: NamedKey keys backed by a process-wide XML document, the
 * application's user settings, sensor IDs parsed from calibration folder names, device info read
 * from a calibration folder, the mirror-sensor check and the virtual scanner schema. Tests that
 * need a settings file write one to a fresh temporary folder and load it as the shared document.
 * xUnit disposes the class after each test, which restores the shipped document. Tests that change
 * other shared state save it first and put it back in a finally block.
 */
using System.IO;
using System.Xml.Linq;
using System.Xml.Schema;
using BelvoVex;
using SO.ScannerInfo;
using SO.SensorInfo;
using Tools;
using Xunit;
using UserSettings = SO.ApplicationSettings.Properties.Settings;

namespace Activity.Tests.Settings
{
    public class SettingsTests : System.IDisposable
    {
        // The settings document is process-wide: the shipped one is loaded again for the tests after these.
        public void Dispose()
        {
            NamedKey.LoadXmlDocument(ResourceDirectories.PathToSettingsFile);
        }

        /// <summary>
        /// Each call makes a new randomly named folder under the system temp path; the folder is
        /// not removed.
        /// </summary>
        private static string TempFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "SettingsTests_" + Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            return folder;
        }

        /// <summary>
        /// Loading replaces the one shared document that every NamedKey reads and writes.
        /// </summary>
        private static void LoadSystemSettings(string xml)
        {
            string file = Path.Combine(TempFolder(), "SystemSettings.xml");
            File.WriteAllText(file, xml);
            NamedKey.LoadXmlDocument(new FilePath(file));
        }

        [Fact]
        public void NamedKeyReadsTheSettingsFileAndWritesItsValueBack()
        {
            LoadSystemSettings("<Settings><Activity><WaxUp><WaxUpMaxFillSize Value=\"15\"/></WaxUp></Activity></Settings>");
            // The key is addressed by path and name and has a default of 12.
            var key = new NamedKey(NamedKey.Type.Xml, "Activity/WaxUp/", "WaxUpMaxFillSize", "12", false);

            // The file's 15 wins over the default 12.
            Assert.Equal(15.0, key.ToDouble());
            key.Value = "20";
            // Setting Value writes through to the attribute in the shared document.
            Assert.Equal("20", NamedKey.XmlDoc.SelectSingleNode("//WaxUp/WaxUpMaxFillSize/@Value").Value);
        }

        [Fact]
        public void NamedKeyMissingFromTheFileIsAddedWithItsDefaultUnlessItMayBeMissing()
        {
            LoadSystemSettings("<Settings><Activity/></Settings>");

            // With mayBeMissing false, the absent key takes its default and is added to the
            // document.
            Assert.Equal("3", new NamedKey(NamedKey.Type.Xml, "Activity/", "NotThere", "3", false).Value);
            Assert.Equal("3", NamedKey.XmlDoc.SelectSingleNode("//Activity/NotThere/@Value").Value);
            Assert.Equal("3", new NamedKey(NamedKey.Type.Xml, "Activity/", "MayBeMissing", "3", true).Value);
            // With mayBeMissing true, the default is returned but no node is created.
            Assert.Null(NamedKey.XmlDoc.SelectSingleNode("//Activity/MayBeMissing"));
        }

        [Fact]
        public void OneItemOfASplitSettingIsChangedInTheFileAndInMemory()
        {
            LoadSystemSettings("<Settings><Activity><AxisPoint Value=\"1;2;3\"/></Activity></Settings>");
            var key = new NamedKey(NamedKey.Type.Xml, "Activity/", "AxisPoint", "0;0;0", false);
            // This key takes only a name and a value, and is not read from the document.
            var intern = new NamedKey("AxisPoint", "1;2;3");

            // Item 1 of the semicolon list is replaced, turning 1;2;3 into 1;5;3 in the file.
            key.set_ValueItem(1, "5");
            Assert.Equal("1;5;3", NamedKey.XmlDoc.SelectSingleNode("//Activity/AxisPoint/@Value").Value);
            key.set_ValueExternItem(2, "7");
            // After the extern write of item 2, the key's value reads 1;5;7.
            Assert.Equal("1;5;7", key.Value);
            intern.set_ValueItem(0, "4");
            Assert.Equal("4;2;3", intern.Value);
        }

        [Fact]
        public void ChangedUserSettingIsSavedAndReadBack()
        {
            string folder = TempFolder();
            UserSettings.Default.TimerArticulatorScan = 9;
            UserSettings.Default.ProjectRepositoryExtendedPath = new DirectoryInfo(folder);
            UserSettings.Default.Save();

            // Default is the same instance, so Reload must re-read the saved values for the
            // asserts to mean anything.
            var reloaded = UserSettings.Default;
            reloaded.Reload();
            Assert.Equal((ushort)9, reloaded.TimerArticulatorScan);
            // Trailing slashes are trimmed because the saved path may differ from the original
            // only by one.
            Assert.Equal(new DirectoryInfo(folder).FullName.TrimEnd('/'), reloaded.ProjectRepositoryExtendedPath.FullName.TrimEnd('/'));
        }

        [Fact]
        public void UserSettingsAreWrittenWithoutAStandbyAddress()
        {
            string file = Path.Combine(TempFolder(), "UserSettings.xml");
            string address = global::Tools.Settings.StandbyIP_Address;
            global::Tools.Settings.StandbyIP_Address = null;
            try
            {
                // The private saveToDisk method is called by reflection with the target file.
                typeof(global::Tools.Settings).GetMethod("saveToDisk", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                    .Invoke(global::Tools.Settings.getInstance(), new object[] { new FilePath(file) });
                Assert.NotNull(XDocument.Load(file).Root.Element("UserSettings"));
            }
            finally
            {
                global::Tools.Settings.StandbyIP_Address = address;
            }
        }

        [Fact]
        public void SensorIdComesFromTheCalibrationFolderNameAndPacksIntoThreeBytes()
        {
            // The folder name's digits split as 20233, 02, 10 and 0451.
            var id = new SensorID(Path.Combine("calibration", "Sensors", "SO-2023302100451"));

            Assert.Equal("SO-2023302100451", id.ToString());
            Assert.Equal(new SensorID(20233, 2, 10, 451), id);
            Assert.Equal(id, new SensorID(id.ToBytes()));
            // The compact form keeps 10 bits of the production number.
            Assert.Equal(1500u % 1024, new SensorID(new SensorID(20233, 4, 10, 1500).ToBytes()).ProductionNumber);
        }

        [Fact]
        public void DeviceInfoReadsScannerXmlOfTheCalibrationFolder()
        {
            string calibration = TempFolder();
            Directory.CreateDirectory(Path.Combine(calibration, "output"));
            File.WriteAllText(Path.Combine(calibration, "output", "sensor.xml"), "<Sensor/>");
            File.WriteAllText(Path.Combine(calibration, "Scanner.xml"),
                "<Scanner><DelayAfterMove Value=\"40\"/><Correction SensorIndex=\"0\"><SensorXY Value=\"1.02\"/></Correction></Scanner>");
            // The current lateral resolution is saved so the finally block can put it back.
            float lateralResolution = SensorProperties.Current.getLateralResolution();
            SensorProperties.Current.Load(calibration, "20233");
            try
            {
                DeviceInfo.CreateInstance(calibration);

                // The 40 and the 1.02 come straight from Scanner.xml, the latter as sensor 0's x
                // scale factor.
                Assert.Equal(40, DeviceInfo.Current.getDelayAfterMove());
                Assert.Equal(1.02, DeviceInfo.Current.Correction.Sensors[0].ScaleFactorX, 6);
            }
            finally
            {
                // the sensor's properties are process-wide: the tests after this mesh with those the start left
                SensorProperties.Current.Load(SystemSettings.Instance.CalibrationDirectory, "");
                // Only a positive saved resolution is restored.
                if (lateralResolution > 0)
                    SensorProperties.Current.setLateralResolution(lateralResolution);
                DeviceInfo.CreateInstance(SystemSettings.Instance.CalibrationDirectory);
            }
        }

        [Fact]
        public void MirrorCheckWorksBeforeTheSharedPropertiesAreRead()
        {
            // The folder name carries the sensor ID that the mirror check goes by.
            string calibration = Path.Combine(TempFolder(), "SO-20216.01-07-089");
            Directory.CreateDirectory(Path.Combine(calibration, "output"));
            File.WriteAllText(Path.Combine(calibration, "output", "sensor.xml"), "<Sensor/>");
            var prefixes = SensorProperties.MirrorSensorList;
            // Clearing the shared prefix list models a check made before that list has been read.
            SensorProperties.MirrorSensorList = null;
            try
            {
                var properties = new SensorProperties();
                properties.Load(calibration, "20216");
                Assert.True(properties.IsMirrorSensor());
            }
            finally
            {
                // The shared list is restored for later tests.
                SensorProperties.MirrorSensorList = prefixes;
            }
        }

        [Fact]
        public void VirtualScannerSchemaNeedsTheEnabledFlag()
        {
            var schemas = new XmlSchemaSet();
            schemas.Add(XmlSchema.Read(new StringReader(ActivityControl.Properties.Resources.VirtualScannerSchema), null));
            bool Valid(string xml)
            {
                bool valid = true;
                // Any validation event, warning or error, marks the document invalid.
                XDocument.Parse(xml).Validate(schemas, (o, e) => valid = false);
                return valid;
            }

            Assert.True(Valid("<VirtualScanner><Enabled>true</Enabled><ImageSets><FringeImages><Subfolder>f</Subfolder></FringeImages></ImageSets></VirtualScanner>"));
            // Without Enabled, even an otherwise plausible file fails validation.
            Assert.False(Valid("<VirtualScanner><ScanBaseDirectory>x</ScanBaseDirectory></VirtualScanner>"));
        }
    }
}
