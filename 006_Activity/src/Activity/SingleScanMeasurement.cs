using CommonWin32;
using DentInfoModul;
using TorneLin;
using Tools;

namespace Activity
{
    /// <summary>
    /// Abstraction of a single scan measurement (standard scan process without separating layers).
    /// </summary>
    public class SingleScanMeasurement : Measurement
    {
        /// <summary>
        /// A single scan has no jaw of its own, so the arch starts as None.
        /// </summary>
        public SingleScanMeasurement(string mainName, string title, DentalProjectModel projectModel)
            : base(mainName, title, null, projectModel, ActivityControl.Scanner.Instance)
        {
            DentalArch = new DentalArch(JawType.None);
        }
    }
}
