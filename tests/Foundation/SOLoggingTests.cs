/*
 * Checks that the log level is read from a system settings file, and that switching InfoTextDat to
 * an existing log file appends to it. Both tests change process-wide static state and restore it
 * in finally blocks, so later tests see the program's own settings again.
 */
using System.IO;
using SO.Logging;
using Xunit;

namespace Activity.Tests.Foundation
{
    public class SOLoggingTests
    {
        [Fact]
        public void LogLevelComesFromTheSystemSettingsAndAnUnknownNameKeepsIt()
        {
            // The current level is saved because reading the settings file changes it. The second
            // assertion shows this: an unknown name returns the level that is already set.
            LogLevel before = Logger.LogLevel;
            try
            {
                string file = Path.GetTempFileName();
                File.WriteAllText(file, "<Settings><Logging><LogLevel Value=\"debug\"/></Logging></Settings>");
                // The name debug in the Value attribute maps to LogLevel.Debug.
                Assert.Equal(LogLevel.Debug, Logger.ReadLogLevelFromSystemSettingsFile(file));

                File.WriteAllText(file, "<Settings><Logging><LogLevel Value=\"verbose\"/></Logging></Settings>");
                // verbose names no level, so the Debug set by the previous read stays in place.
                Assert.Equal(LogLevel.Debug, Logger.ReadLogLevelFromSystemSettingsFile(file));
            }
            finally
            {
                Logger.LogLevel = before;
            }
        }

        [Fact]
        public void ReopenedInfoLogKeepsItsEarlierLines()
        {
            string baseBefore = InfoTextDat.BaseDirectory;
            string nameBefore = InfoTextDat.Filename;
            string dir = Path.Combine(Path.GetTempPath(), "SOLoggingTests_" + System.Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            try
            {
                // The file already holds one line and starts with a UTF-8 byte order mark.
                // ReadAllText drops the mark, so after reopening, the text must still start with
                // the earlier line and end with the new one.
                File.WriteAllText(Path.Combine(dir, "reopened.log"), "earlier line" + System.Environment.NewLine, new System.Text.UTF8Encoding(true));
                InfoTextDat.BaseDirectory = dir;
                // Switching to an existing file and logging one line must append to the file
                // rather than overwrite it.
                InfoTextDat.Current.ChangeLogFileName("reopened.log");
                InfoTextDat.Current.Log("later line");
                InfoTextDat.Current.ChangeLogFileName(nameBefore);

                string text = File.ReadAllText(Path.Combine(dir, "reopened.log"));
                Assert.StartsWith("earlier line", text);
                Assert.EndsWith("later line" + System.Environment.NewLine, text);
            }
            finally
            {
                // The base directory is restored before the file name, and the temporary folder is
                // then removed together with its log.
                InfoTextDat.BaseDirectory = baseBefore;
                InfoTextDat.Current.ChangeLogFileName(nameBefore);
                Directory.Delete(dir, true);
            }
        }
    }
}
