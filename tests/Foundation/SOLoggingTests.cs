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
            LogLevel before = Logger.LogLevel;
            try
            {
                string file = Path.GetTempFileName();
                File.WriteAllText(file, "<Settings><Logging><LogLevel Value=\"debug\"/></Logging></Settings>");
                Assert.Equal(LogLevel.Debug, Logger.ReadLogLevelFromSystemSettingsFile(file));

                File.WriteAllText(file, "<Settings><Logging><LogLevel Value=\"verbose\"/></Logging></Settings>");
                Assert.Equal(LogLevel.Debug, Logger.ReadLogLevelFromSystemSettingsFile(file));
            }
            finally
            {
                Logger.LogLevel = before;
            }
        }
    }
}
