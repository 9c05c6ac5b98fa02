/*
 * Checks that the current version prints as its version number string. It also checks that
 * SoftwareVersion comparisons count the patch only when asked to.
 */
using SO.Version;
using Xunit;

namespace Activity.Tests.Foundation
{
    public class SOVersionTests
    {
        [Fact]
        public void VersionComesFromTheBuildAsMajorDotPatch()
        {
            SoftwareVersion version = VersionProvider.FromCurrentVersion();
            Assert.Equal(VersionProvider.GetVersionNumberString(), version.ToString());
            // The pretty string must start with the number string followed by a space and an
            // opening parenthesis.
            Assert.StartsWith(VersionProvider.GetVersionNumberString() + " (", VersionProvider.GetPrettyVersionString());
        }

        [Fact]
        public void PatchCountsOnlyWhenAsked()
        {
            var older = new SoftwareVersion(2, 1);
            var newer = new SoftwareVersion(2, 5);
            Assert.True(older < newer);
            // 2.1 and 2.5 differ only in the patch. The < operator orders them, but IsOlderThan
            // with false ignores the patch, while 3.0 counts as newer on its major number alone.
            Assert.False(older.IsOlderThan(newer, false));
            Assert.True(new SoftwareVersion(3, 0).IsNewerThan(newer, false));
        }
    }
}
