using DentInfoModul;
using SO.ApplicationSettings.Enumerations;
using Xunit;
using UserSettings = SO.ApplicationSettings.Properties.Settings;

namespace Activity.Tests.Main
{
    public class ToothLabelTests
    {
        /// <summary>
        /// The window sets the notation of the settings at its start and after the settings
        /// dialog: tooth labels then follow the notation the dialog writes (universal numbering
        /// counts 1..32 from the upper right third molar), and without one they stay in FDI.
        /// </summary>
        [Fact]
        public void ToothLabelsFollowTheChosenNotation()
        {
            try
            {
                UserSettings.Default.DentalNotationType = DentalNotationTypes.UNS;
                ToothNames.SetSystem(Tools.Settings.DentalNotation);
                Assert.Equal("1", ToothNames.GetToothLabel(JawType.UpperJaw, 0));
                Assert.Equal("17", ToothNames.GetToothLabel(JawType.LowerJaw, 0));
            }
            finally
            {
                UserSettings.Default.DentalNotationType = DentalNotationTypes.FDI;
                ToothNames.SetSystem(null);
            }
            Assert.Equal("18", ToothNames.GetToothLabel(JawType.UpperJaw, 0));
        }
    }
}
