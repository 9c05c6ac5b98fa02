/*
 * Checks the path and file wrappers. It covers how SopFilePath, XmlSchemaFilePath and FilePath
 * handle extensions, how invalid path characters are removed, reading a text file, and saving an
 * XmlInterface over a read-only file. Every test writes into its own folder from TempFolder, so
 * the tests share no files.
 */
using System.IO;
using System.Text;
using BelvoVex;
using Xunit;

namespace Activity.Tests.Foundation
{
    public class BelvoVexTests
    {
        /// <summary>
        /// Path.GetRandomFileName gives a new name on every call, so each test gets its own empty
        /// folder.
        /// </summary>
        private static string TempFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "BelvoVexTests_" + Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            return folder;
        }

        [Fact]
        public void ProjectFilePathGetsItsExtensionOnlyWhenMissing()
        {
            string folder = TempFolder();
            // The .sop extension is added to "case" but is not doubled on "case.sop", so both end
            // as case.sop.
            Assert.Equal("case.sop", new SopFilePath(Path.Combine(folder, "case")).Filename);
            Assert.Equal("case.sop", new SopFilePath(Path.Combine(folder, "case.sop")).Filename);
            // A period inside the name does not count as an extension, so "schema.v2" still gets
            // .xsd appended.
            Assert.Equal("schema.v2.xsd", new XmlSchemaFilePath(new FolderPath(folder), "schema.v2").Filename);
        }

        [Fact]
        public void FilePathSplitsStemAndExtensionAtTheLastPeriod()
        {
            // report.v2.xml splits at the last period into the stem report.v2 and the extension
            // .xml, which keeps its leading dot.
            var path = new FilePath(Path.Combine(TempFolder(), "report.v2.xml"));
            Assert.Equal("report.v2", path.FilenameWithoutExtension);
            Assert.Equal(".xml", path.Extension);
        }

        [Fact]
        public void RemovesCharactersThatNoPathMayHold()
        {
            char invalid = Path.GetInvalidPathChars()[0];
            // Removing the invalid character from between a and b must leave ab.
            Assert.Equal("ab", FolderPath.RemoveInvalidPathCharacters("a" + invalid + "b"));
        }

        [Fact]
        public void TextFileReadsItsContents()
        {
            string file = Path.Combine(TempFolder(), "licence.txt");
            File.WriteAllText(file, "text", Encoding.UTF8);
            Assert.Equal("text", new SO_TextFile(new FilePath(file), Encoding.UTF8).ObtainContents());
        }

        [Fact]
        public void XmlInterfaceSavesOverAReadOnlyFile()
        {
            string file = Path.Combine(TempFolder(), "settings.xml");
            File.WriteAllText(file, "<Settings><Value>1</Value></Settings>");
            // The file is made read-only before saving. Save must still return true and clear the
            // ReadOnly attribute, and a new XmlInterface must read the new value 2.
            File.SetAttributes(file, FileAttributes.ReadOnly);
            var xml = new XmlInterface(file);
            Assert.True(xml.load());
            xml.set_Value("Value", "2");
            Assert.True(xml.save());
            Assert.False(File.GetAttributes(file).HasFlag(FileAttributes.ReadOnly));
            var reloaded = new XmlInterface(file);
            reloaded.load();
            Assert.Equal("2", reloaded.get_Value("Value"));
        }
    }
}
