using System.Collections.Generic;
using System.IO;
using System.Linq;
using ActivityControl;
using ScanModeling.Objects;
using SO.ApplicationSettings.Properties;
using Tools;
using DentInfoModul;
using TorneLin;
using SO.ScannerInfo;

namespace Activity.Workflow
{
    /// <summary>
    /// This is a class to decouple functionality from Workflow, e.g. Macros.
    /// </summary>
    internal class MeasurementStewart
    {
        /// <summary>
        /// Checks, whether a measurement needs to be clipped or not.
        /// Respects Settings.Default.EnableClipPlane.
        /// </summary>
        /// <param name="measurement">The measurement to check for clipping.</param>
        /// <returns>True, if the given measurement needs to be clipped.</returns>
        public static bool NeedsClipping(Measurement measurement)
        {
            // The global setting overrides everything: with clipping disabled no measurement ever
            // needs clipping.
            if (!SO.ApplicationSettings.Properties.Settings.Default.EnableClipPlane)
            {
                return false;
            }
            bool needs = false;
            if (measurement.ClipPlane != null)
            {
                // An unclipped measurement with a plane always needs clipping. An already clipped
                // one needs it again only when it follows a reference whose plane now differs.
                if (!measurement.Clipped)
                {
                    needs = true;
                }
                else
                {
                    Measurement reference = GetReferenceMeasurement(measurement);
                    if (measurement.MeasurementCategory.UsesClipPlaneOfReferenceMeasurement)
                    {
                        // A reference whose ClipPlane is null counts as having a different plane.
                        if (reference != null && !measurement.ClipPlane.Equals(reference.ClipPlane))
                        {
                            needs = true;
                        }
                    }
                }
            }
            return needs;
        }

        /// <summary>
        /// Determines whether the mesh of the reference measurement exists.
        /// </summary>
        public static bool IsMeshOfReferenceMeasurementAvailable(Measurement measurement)
        {
            bool retValue = true;

            Measurement m = GetReferenceMeasurement(measurement);
            if (m == null)
            {
                retValue = false;
            }
            else
            {
                string path = m.MeshFileName;
                // A null, empty or missing mesh path all count as unavailable.
                if (path == null || path.Length <= 0 || !File.Exists(path))
                {
                    retValue = false;
                }
            }

            return retValue;
        }

        /// <summary>
        /// Given the specified measurement, this returns the appropriate reference measurement which this
        /// measurement should be aligned to. If there's no other suitable reference measurement, returns null.
        /// </summary>
        public static Measurement GetReferenceMeasurement(
            Measurement measurement,
            List<Measurement> existingMeasurements = null)
        {
            // Without an explicit list, the measurements shown in the main window's tab list are
            // searched.
            if (existingMeasurements == null)
            {
                existingMeasurements = MainWindow.TabListVm.Measurements;
            }
            Measurement reference = null;
            // Multi-case references apply only while the scanner holds a multi-die holder;
            // otherwise the jaw checks below decide.
            if (measurement.MeasurementCategory.IsMultiCase &&
                (ActivityControl.Scanner.Instance.ScanObject is MultiDieHolder))
            {
                reference = existingMeasurements.GetFirstOfType(MeasurementDescription.MeasurementType.MAXI_MODEL_CASE);
            }
            else if (measurement.MeasurementCategory.IsUpperJaw)
            {
                reference = existingMeasurements.GetFirstOfType(MeasurementDescription.MeasurementType.UpperJaw);
            }
            else if (measurement.MeasurementCategory.IsLowerJaw)
            {
                reference = existingMeasurements.GetFirstOfType(MeasurementDescription.MeasurementType.LowerJaw);
            }
            else if (measurement.MeasurementCategory.IsAestheticPlate)
            {
                // The aesthetic template will always be matched to a jaw measurement.
                reference = existingMeasurements.GetFirstOfType(MeasurementDescription.MeasurementType.LowerJaw);
            }
            else if (measurement.DentalArch.JawType == JawType.UpperJaw)
            {
                reference = existingMeasurements.GetFirstOfType(MeasurementDescription.MeasurementType.UpperJaw);
            }
            else
            {
                reference = existingMeasurements.GetFirstOfType(MeasurementDescription.MeasurementType.LowerJaw);
            }

            // never match the measurement with itself
            if (ReferenceEquals(measurement, reference)) { reference = null; }
            return reference;
        }

        /// <summary>
        /// Determines whether the mesh of the reference measurement can be matched.
        /// </summary>
        public static bool IsMeshOfReferenceMeasurementMatchable(Measurement measurement)
        {
            Measurement reference = GetReferenceMeasurement(measurement);
            return reference != null &&
                   reference.GetAllRelatedPCMFiles(true).Count > 0;
        }

        /// <summary>
        /// Only finds measurements in this document that match the specified BaseFileName.
        /// </summary>
        public static Measurement GetMeasurementByBaseFileName(IList<Measurement> measurements, string name)
        {
            if (measurements == null || measurements.Count == 0)
            {
                return null;
            }
            foreach (Measurement m in measurements)
            {
                // The comparison ignores case, so "Scan01" matches "SCAN01"; name must not be null
                // once the list is non-empty.
                if (name.ToUpperInvariant().Equals(m.BaseFileName.ToUpperInvariant()))
                {
                    return m;
                }
            }

            return null;
        }

        /// <summary>
        /// Only finds measurements in this document that match the specified ChainName.
        /// </summary>
        public static Measurement GetMeasurementByChainName(IList<Measurement> measurements, string chainName)
        {
            // The list must not be null here, unlike in GetMeasurementByBaseFileName; null entries
            // and entries without a processing chain are skipped.
            foreach (Measurement m in measurements)
            {
                if (m != null && m.ProcessingChain != null && chainName.Equals(m.ProcessingChain.getName()))
                {
                    return m;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns a list of all measurements such that the mesh can be matched with a reference mesh 
        /// in the background.
        /// </summary>
        public static List<Measurement> GetMeasurementsAvailableForBackgroundMatching(
            DentalProjectModel projectModel, IList<Measurement> measurements)
        {
            // Background matching is disabled for articulations based on vestibular scans unless
            // the mode is temporary, and always in the new scan workflow.
            if (projectModel.Articulation.BasedOnVestibularScan &&
                projectModel.Articulation.Mode != TorneLin.Articulation.ArticulationMode.Temporary)
            {
                // Articulation is based on vestibular scans.
                return new List<Measurement>();
            }
            if (projectModel.IsNewScanWorkflow())
            {
                return new List<Measurement>();
            }
            // Measurements whose mesh creation is already running are excluded to avoid starting
            // it twice.
            return measurements.Where(m => m.CreateMeshPossible && !m.CreateMeshIsRunning).ToList();
        }

        /// <summary>
        /// Calculates the scan z position as [mm] for the given measurement.
        /// Without a motorized elevator the z position does not matter and 0 is returned.
        /// Otherwise the position is taken from compatible measurements, then from a fixed position
        /// of the measurement type, and finally the standard z position is used.
        /// </summary>
        public static float? DetermineScanZPosition(
            Measurement measurement, IList<Measurement> allMeasurements,
            bool motorizedElevator, bool baseOnPhysicalArticulator)
        {
            // The elevator check comes before the null check, so a null measurement still gets 0
            // without an elevator.
            if (!motorizedElevator)
            {
                return 0.0f; // Z does not matter
            }
            if (measurement == null)
            {
                return null;
            }

            // The order is: a compatible measurement's Z, then the type's fixed Z, then the
            // standard Z.
            float? compatibleZ = InferScanZPositionFromCompatibleMeasurements(
                measurement, allMeasurements, baseOnPhysicalArticulator);
            if (!compatibleZ.HasValue)
            {
                float? fixedZ = GetFixedScanZPosition(measurement, baseOnPhysicalArticulator);
                if (fixedZ.HasValue)
                {
                    return fixedZ;
                }
                return (float)SystemSettings.Instance.StandardZ; // fallback if so.z can not be evaluated
            }
            return compatibleZ;
        }

        /// <summary>
        /// Search for compatible measurements in the scans currently loaded. They have the same jaw as the given
        /// measurement, are scanned and have a valid scan Z position.
        /// </summary>
        private static float? InferScanZPositionFromCompatibleMeasurements(
            Measurement measurement, IList<Measurement> allMeasurements, bool baseOnPhysicalArticulator)
        {
            if (measurement.MeasurementCategory.Type == MeasurementDescription.MeasurementType.MAXI_STATIC_TRIPLE_SCAN
                || measurement.MeasurementCategory.Type == MeasurementDescription.MeasurementType.MANDI_STATIC_TRIPLE_SCAN)
            {
                return null; // No Z-height dependency on other measurements for these scans.
            }
            // These types return a set height directly rather than looking at other scans.
            if (measurement.MeasurementCategory.Type == MeasurementDescription.MeasurementType.MANDI_BITE_TMNT)
            {
                return (float)SystemSettings.Instance.StandardZ;
            }
            if (measurement.MeasurementCategory.Type == MeasurementDescription.MeasurementType.MAXI_MODEL_CASE)
            {
                return (float)SystemSettings.Instance.MultiDieZ;
            }
            // Situ scans return null so that the fixed or standard position is used by the caller.
            if (measurement.MeasurementCategory.IsSitu)
            {
                return null; // SITU or SITU REOCC => "Stay where you are!"
            }
            foreach (Measurement m in allMeasurements)
            {
                if (m == measurement)
                {
                    continue; // compare to all other measurements
                }
                if (m.ScanState != ScanState.Finished)
                {
                    continue; // skip measurements that are not (3D)scanned.
                }
                if (m.DentalArch == null)
                {
                    continue;
                }
                // 1. Same jaw
                if (measurement.MeasurementCategory.IsUpperJaw != m.MeasurementCategory.IsUpperJaw)
                {
                    continue;
                }
                if (m.MeasurementCategory.IsSitu || m.MeasurementCategory.IsHybrid)
                {
                    continue; // skip SITU and hybrid measurements
                }

                // Skip measurements that have a fixed Z position.
                float? fixedZ = GetFixedScanZPosition(m, baseOnPhysicalArticulator);
                if (fixedZ.HasValue) continue;

                // The first qualifying measurement in list order decides the height.
                if (m.ScanInfo.ScanZPosition.HasValue)
                {
                    return m.ScanInfo.ScanZPosition;
                }
            }
            return null; // no compatible measurement found
        }

        /// <summary>
        /// Determine the Z height based on certain Scan configurations that warrant a fixed Z height, e.g. Triple Scan
        /// </summary>
        private static float? GetFixedScanZPosition(Measurement measurement, bool baseOnPhysicalArticulator)
        {
            if (measurement == null)
            {
                return null;
            }

            switch (measurement.MeasurementCategory.Type)
            {
                // Based on a physical articulator, the recording jaw keeps its own Z position.
                case MeasurementDescription.MeasurementType.MAXI_STATIC_TRIPLE_SCAN when baseOnPhysicalArticulator:
                case MeasurementDescription.MeasurementType.MANDI_STATIC_TRIPLE_SCAN when baseOnPhysicalArticulator:
                    return measurement.ScanInfo.ScanZPosition;
                // These new workflow measurement types must not be handled here.
                case MeasurementDescription.MeasurementType.MAXI_ANT_TRIPLE_SCAN:
                case MeasurementDescription.MeasurementType.MANDI_ANT_TRIPLE_SCAN:
                case MeasurementDescription.MeasurementType.MAXI_OTHERJAW_STATIC_TRIPLE_SCAN:
                case MeasurementDescription.MeasurementType.MANDI_OTHERJAW_STATIC_TRIPLE_SCAN:
                    MeasurementDescription.MeasurementType type =
                        measurement.MeasurementCategory.Type;
                    throw new System.InvalidOperationException(
                        $"Trying to invalidly handle new workflow measurement type {type.ToString()}");
                default:
                    return null;
            }
        }

        public static bool IsMainMeasurementBasedOnMultiDiePlus(Measurement measurement)
        {
            if (measurement.MeasurementCategory.IsMainJaw)
            {
                // Because && binds tighter than ||, this reads as (lower and lower mode matches)
                // or (upper and upper mode matches), compared against the raw presentation mode
                // value 0x100.
                return measurement.MeasurementCategory.IsLowerJaw &&
                        (int)measurement.ProjectModel.DentalDefinition.Jaws.Lower.PresentationMode == 0x100
                       || measurement.MeasurementCategory.IsUpperJaw &&
                           (int)measurement.ProjectModel.DentalDefinition.Jaws.Upper.PresentationMode == 0x100;
            }
            return false;
        }

        /// <summary>
        /// Deletes the mesh of the specified measurement and restores the appropriate PCMs
        /// such that the measurement will be processed from the beginning.
        /// </summary>
        public static void DeleteMeshAndRestorePcms(Viewer3DControl view3d, Measurement measurement)
        {
            // After the files are deleted, the status info is refreshed from the project directory
            // before the viewer reloads it, so the viewer shows the restored processing state.
            measurement.DeleteAllMeshFiles();
            measurement.RefreshStatusInfoObject(
                measurement.ProjectModel.ProjectDirectory);
            // Resets the system transformation and returns to the point cloud view (GlobalMode, as
            // after a scan) so no stale alignment of the deleted mesh remains.
            view3d.setSystemTrafo((float[])null);
            view3d.SetViewMode(Viewer3DControl.ViewModePreset.GlobalMode);
            view3d.LoadStatusInfo4Work(
                measurement.StatusInfo);
        }
    }
}
