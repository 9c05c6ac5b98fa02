using System.IO;
using FlexeraFacade;
using IxbeLix;
using Xunit;

namespace Activity.Tests.Licensing
{
    public class LicensingTests
    {
        // Well formed: 13 characters of the code alphabet, the 13th one of the first 16.
        private const string WellFormedActivationCode = "ABCD-EFGHJ-KLM1";

        [Fact]
        public void ActivationCodeIsRefused()
        {
            Assert.Null(IxbeLixgrapher.InterpretActivationCode(WellFormedActivationCode, "5931"));
        }

        [Fact]
        public void FlexeraCheckGrantsNoFeature()
        {
            string licenseDirectory = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            var result = Facade.performLicensingCheck("http://127.0.0.1/flexnet/deviceservices", "SO-2023302100451::id", "id", licenseDirectory,
                new[] { LicensingMode.Standalone, LicensingMode.NodeLocked });

            Assert.Equal(FlexeraFacade.FeatureStatus.Disabled, result.Item1);
            Assert.Empty(result.Item2);
        }
    }
}
