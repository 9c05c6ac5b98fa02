using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Activity
{
    /// <summary>
    /// Meshes measurements one after the other.
    /// </summary>
    internal static class MeasurementProcessor
    {
        /// <summary>Creates the mesh of each measurement that can be meshed and isn't being meshed. A layer whose
        /// meshing needs its reference's mesh (gingiva, wax-up, ... scanned before their jaw) comes after the others.</summary>
        public static async Task CreateMesh(IEnumerable<Measurement> measurements)
        {
            foreach (Measurement measurement in measurements.OrderBy(m => m.MeasurementCategory.ReferenceMeasurementIsRequiredForMeshing(m.ScanInfo.ScanLayer)).ToList())
            {
                if (measurement.CreateMeshPossible && !measurement.CreateMeshIsRunning)
                    await measurement.CreateMeshAndLoadIntoViewer();
            }
        }
    }
}
