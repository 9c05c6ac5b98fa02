using System.Collections.Generic;
using System.Threading.Tasks;

namespace Activity
{
    /// <summary>
    /// Meshes measurements one after the other.
    /// </summary>
    internal static class MeasurementProcessor
    {
        /// <summary>Creates the mesh of each measurement that can be meshed and isn't being meshed.</summary>
        public static async Task CreateMesh(IEnumerable<Measurement> measurements)
        {
            foreach (Measurement measurement in new List<Measurement>(measurements))
            {
                if (measurement.CreateMeshPossible && !measurement.CreateMeshIsRunning)
                    await measurement.CreateMeshAndLoadIntoViewer();
            }
        }
    }
}
