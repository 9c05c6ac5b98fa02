using DentInfoModul;
using Tools;
using Xunit;

namespace Activity.Tests.Main
{
    public class ToothLabelTests
    {
        /// <summary>
        /// The window sets the notation of the settings at its start and after the settings
        /// dialog: tooth labels then follow it (universal numbering counts 1..32 from the upper
        /// right third molar), and without one they stay in FDI.
        /// </summary>
        [Fact]
        public void ToothLabelsFollowTheChosenNotation()
        {
            try
            {
                ToothNames.SetSystem(new UNS());
                Assert.Equal("1", ToothNames.GetToothLabel(JawType.UpperJaw, 0));
                Assert.Equal("17", ToothNames.GetToothLabel(JawType.LowerJaw, 0));
            }
            finally
            {
                ToothNames.SetSystem(null);
            }
            Assert.Equal("18", ToothNames.GetToothLabel(JawType.UpperJaw, 0));
        }
    }
}
