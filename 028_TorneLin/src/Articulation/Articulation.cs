/*
 * Keeps one articulation case: per-jaw timestamps, measurement and mesh names, meshing parameters,
 * and 4x4 transforms held as flat float[16] arrays in row-major order, with translation at indices
 * 3, 7 and 11. Callers average fine-matching transforms with
 * CalculateAverageFineMatchingTransformation and set them together with the rough articulator
 * transforms. They then call CalculatePreciseArticulatorTransformation to derive the precise ones.
 * IsFinished reports whether those results and the mesh files are all present, and
 * ResetTransformation clears the transforms for a new run.
 */
using System.IO;
using MathNet.Spatial.Euclidean;
using Vector3D = MathNet.Spatial.Euclidean.Vector3D;
using SO.ApplicationSettings.Properties;
using BelvoVex;
using RaltaTor;
using Tools;
using Settings = SO.ApplicationSettings.Properties.Settings;

namespace TorneLin.Articulation
{
    /// <summary>
    /// None and ActualMeasurement compile to the same value as NotStarted, so comparisons treat the
    /// three names as one state.
    /// </summary>
    public enum ArticulationState
    {
        // None and ActualMeasurement are other versions' names of NotStarted: the window waits at the
        // measurement for the articulation's start.
        Initialized, Matching, Meshing, Finished, NotStarted, Reset, Running, None = NotStarted, ActualMeasurement = NotStarted
    };

    /// <summary>
    /// Undetermined is the first member with value zero, so a new Articulation's Mode starts as
    /// Undetermined; Intercusp and SimultaneousArticulation compare equal to Automatic.
    /// </summary>
    public enum ArticulationMode
    {
        Undetermined,
        None,
        UnregisteredVestibularMesh,
        VestibularScanBasedRegistration,
        AutoArticulation,
        AG,
        ArticulationIndependent,
        Automatic,
        BasedOnPhysicalArticulator,
        BasedOnScanPlan,
        CENTRIC,
        Correlated,
        DoNotArticulate,
        FixatorAndIntercuspScan,
        FlatSurface,
        FromScan,
        FromVestibularImage,
        FromVirtualArticulation,
        IntercuspArticulation,
        MultiDies,
        NoArticulation,
        Normal,
        OneBalanced,
        Perpendicularity,
        Resin,
        Temporary,
        articulationModeAllEmpty,
        articulationModeExternalBite3Shot,
        articulationModeVestibularScan,
        // Other versions' names of Automatic: the jaws registered by the vestibular (bite) scan.
        Intercusp = Automatic,
        SimultaneousArticulation = Automatic,
    }

    public sealed class Articulation
    {
        public ArticulationMode Mode { get; set; }
        public bool BasedOnVestibularScan { get; set; }
        public bool BasedOnPhysicalArticulator { get; set; }
        public bool CreateRegisteredVestibularMesh { get; set; } = true;
        public bool MoveJawsIntoExocadsVirtualArticulatorSpace { get; set; } = true;

        /// <summary>
        /// The settings value overrides the true given by the property initializer, which runs
        /// before this body; ArticulatorName is read from the device interface's
        /// ArticulatorStandard entry.
        /// </summary>
        public Articulation()
        {
            CreateRegisteredVestibularMesh = Settings.Default.EnableCreateRegisteredVestibularMesh;
            ArticulatorName = SystemSettings.Instance.DeviceInterface.get_Value("Activity102/ArticulatorStandard", false);
        }

        public long UpperJawTimestamp { get; set; }
        public long LowerJawTimeStamp { get; set; }
        public string UpperJawMeasurementName { get; set; } = "";
        public string LowerJawMeasurementName { get; set; } = "";
        public string LowerJawMeshFileName { get; set; } = "";
        public string UpperJawMeshFileName { get; set; } = "";
        public string ArticulatorName { get; set; } = "";

        /// <summary>
        /// Per-jaw meshing parameters default to skip 1, hole-filling radius 6.0 and merge radius
        /// 1.2; nothing in this class checks or uses them.
        /// </summary>
        public int SkipValueForUpperJawMeshing { get; set; } = 1;
        public int SkipValueForLowerJawMeshing { get; set; } = 1;
        public float HoleFillingRadiusForUpperJawMeshing { get; set; } = 6.0f;
        public float HoleFillingRadiusForLowerJawMeshing { get; set; } = 6.0f;
        public float MergeRadiusForUpperJawMeshing { get; set; } = 1.2f;
        public float MergeRadiusForLowerJawMeshing { get; set; } = 1.2f;

        /// <summary>
        /// Each transform stays null until computed; the methods below read them as row-major 4x4
        /// matrices and use only their top three rows.
        /// </summary>
        public float[] LowerJawAverageFineMatchingTrafo { get; set; }
        public float[] UpperJawAverageFineMatchingTrafo { get; set; }
        public float[] LowerJawRoughTrafoToArticulator { get; set; }
        public float[] UpperJawRoughTrafoToArticulator { get; set; }
        public float[] LowerJawPreciseTrafoToArticulator { get; set; }
        public float[] UpperJawPreciseTrafoToArticulator { get; set; }
        public float[] TrafoToVirtualArticulator { get; set; }

        /// <summary>
        /// True only when all six jaw transforms are set, both timestamps are positive, both
        /// measurement names are non-empty and both mesh files exist on disk;
        /// TrafoToVirtualArticulator is not required. With the default empty names and file names,
        /// a new instance is never finished.
        /// </summary>
        public bool IsFinished
        {
            get
            {
                return
                    LowerJawAverageFineMatchingTrafo != null &&
                    UpperJawAverageFineMatchingTrafo != null &&
                    LowerJawRoughTrafoToArticulator != null &&
                    UpperJawRoughTrafoToArticulator != null &&
                    LowerJawPreciseTrafoToArticulator != null &&
                    UpperJawPreciseTrafoToArticulator != null &&
                    UpperJawTimestamp > 0 &&
                    LowerJawTimeStamp > 0 &&
                    UpperJawMeasurementName.Length > 0 &&
                    LowerJawMeasurementName.Length > 0 &&
                    File.Exists(UpperJawMeshFileName) &&
                    File.Exists(LowerJawMeshFileName);
            }
        }

        /// <summary>
        /// Clears every transform and both timestamps, which makes IsFinished false, but keeps
        /// measurement names, mesh file names and meshing parameters.
        /// </summary>
        public void ResetTransformation()
        {
            LowerJawAverageFineMatchingTrafo = null;
            UpperJawAverageFineMatchingTrafo = null;
            LowerJawRoughTrafoToArticulator = null;
            UpperJawRoughTrafoToArticulator = null;
            LowerJawPreciseTrafoToArticulator = null;
            UpperJawPreciseTrafoToArticulator = null;
            TrafoToVirtualArticulator = null;
            UpperJawTimestamp = 0;
            LowerJawTimeStamp = 0;
        }

        /// <summary>
        /// Does nothing unless both rough and both fine-matching transforms are set, and then
        /// leaves any earlier precise transforms untouched; otherwise each jaw's precise transform
        /// is its fine-matching transform applied after its rough one.
        /// </summary>
        public void CalculatePreciseArticulatorTransformation()
        {
            if (LowerJawRoughTrafoToArticulator == null ||
                UpperJawRoughTrafoToArticulator == null ||
                LowerJawAverageFineMatchingTrafo == null ||
                UpperJawAverageFineMatchingTrafo == null)
                return;

            LowerJawPreciseTrafoToArticulator = CalculatePreciseTransformation(LowerJawAverageFineMatchingTrafo, LowerJawRoughTrafoToArticulator);
            UpperJawPreciseTrafoToArticulator = CalculatePreciseTransformation(UpperJawAverageFineMatchingTrafo, UpperJawRoughTrafoToArticulator);
        }

        /// <summary>
        /// Averages the matrices element by element: two transforms with x-translations 1 and 3
        /// give 2 at index 3. An empty list divides each zero sum by zero, which puts NaN in all 16
        /// entries.
        /// </summary>
        public static float[] CalculateAverageFineMatchingTransformation(System.Collections.Generic.IList<SimpleTrafo> list)
        {
            var result = new float[16];
            for (var i = 0; i < list.Count; ++i)
            {
                var array = list[i].getAsFloatArray();
                for (var index = 0; index < 16; ++index)
                    result[index] += array[index];
            }

            for (var index = 0; index < 16; ++index)
                result[index] = result[index] / list.Count;
            return result;
        }

        /// <summary>
        /// Builds fine × rough: the two 3x3 rotation blocks are multiplied, and the rough
        /// translation is rotated by the fine block and then shifted by the fine translation. For
        /// example, identity rotations with fine translation (1,0,0) and rough translation (0,2,0)
        /// give translation (1,2,0). The bottom row is forced to 0,0,0,1, so any bottom-row entries
        /// in the inputs are dropped.
        /// </summary>
        private static float[] CalculatePreciseTransformation(float[] averageFineMatchingTrafo, float[] roughTrafoToArticulator)
        {
            var result = new float[16];
            // Indices 0, 5, 10 and 15 are the ones divisible by 5, so this starts from the
            // identity matrix.
            for (var i = 0; i < 16; i++)
                result[i] = i % 5 == 0 ? 1 : 0;

            for (var i = 0; i < 3; ++i)
            {
                for (var j = 0; j < 3; ++j)
                {
                    result[4 * i + j] = 0;
                    for (var k = 0; k < 3; ++k)
                        result[4 * i + j] += averageFineMatchingTrafo[4 * i + k] * roughTrafoToArticulator[4 * k + j];
                }
            }

            var x = roughTrafoToArticulator[3];
            var y = roughTrafoToArticulator[7];
            var z = roughTrafoToArticulator[11];

            var rotatedPoint = RotatePoint(averageFineMatchingTrafo, x, y, z);
            result[3]  = (float)rotatedPoint.X + averageFineMatchingTrafo[3];
            result[7]  = (float)rotatedPoint.Y + averageFineMatchingTrafo[7];
            result[11] = (float)rotatedPoint.Z + averageFineMatchingTrafo[11];

            return result;
        }

        /// <summary>
        /// Applies only the upper-left 3x3 block of trafo to (x, y, z) and ignores its translation.
        /// </summary>
        private static Vector3D RotatePoint(float[] trafo, float x, float y, float z)
        {
            var x2 = trafo[0] * x + trafo[1] * y + trafo[2] * z;
            var y2 = trafo[4] * x + trafo[5] * y + trafo[6] * z;
            var z2 = trafo[8] * x + trafo[9] * y + trafo[10] * z;
            return new Vector3D(x2, y2, z2);
        }
    }
}
