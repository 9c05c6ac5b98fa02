/*
 * Turns one camera's fringe image into calibrated 3D data plus a one-channel identifier map.
 * Result buffers the size of the image are allocated and filled by ExecutePMT. When any
 * post-processing flag is set, a 4x4 correction matrix is built from that camera's scale factors,
 * alignment and Z offset, around the PMT center, and applied in place. Null is returned if
 * ExecutePMT fails, so callers must check for it.
 */
using System.Collections.Concurrent;

using ActivityCommon;

using SO;
using SO.ApplicationSettings.Runtime;
using SO.ScannerInfo;
using RaltaTor;

using Tools;

using UnitsNet;
using Vec3 = MathNet.Spatial.Euclidean.Vector3D;


namespace ActivityControl
{
    partial class Scanner
    {
        private AnalyzeFringeImagesResult AnalyzeFringeImages(
            int cameraIndex,
            FlatImage imageBuffer,
            AnalyzeFringeImagePostProcessingSettings postProcessing)
        {
            // The trace block is disposed when the method returns, so it spans the whole analysis,
            // including early returns.
            using var measurementTrace = EtwTraceHelper.TraceBlock("Analyze fringes", cameraIndex.ToString());

            // Initialize memory to result buffers
            var w = imageBuffer.m_width;
            var h = imageBuffer.m_height;
            // The calibrated map has three float channels per pixel, which the 3D transform
            // further down rewrites.
            var imageChannels = 3u;

            // The identifier map has a single byte channel per pixel.
            var pmtChannels = 1u;

            var calibratedBuffer = new GenericFloatMap(w, h, imageChannels);
            var identifierBuffer = new GenericUCharMap(w, h, pmtChannels);

            //// Do processing
            if (!ExecutePMT(cameraIndex, calibratedBuffer, identifierBuffer, imageBuffer, postProcessing.UsePencilSharpening))
            {
                // The failure is only logged; no exception is raised, and the caller gets null in
                // place of a result.
                s_scanningLogger.Error("PMT_EXECUTE_ERROR");
                return null;
            }

            // cameraIndex indexes both the correction sensors and m_pmts, so it must be valid for
            // both collections.
            var sc = DeviceInfo.Current.Correction.Sensors[cameraIndex];

            // If no flag is set, the buffer is returned exactly as ExecutePMT produced it.
            if (postProcessing.ApplySensorFactors || postProcessing.ApplyCameraAlignment || postProcessing.ApplyZOffset)
            {
                using var _ = EtwTraceHelper.TraceBlock("Data correction");
                // The correction is built around the PMT center of this camera.
                var center = new Vec3(m_pmts[cameraIndex].Center.Value.Item1, m_pmts[cameraIndex].Center.Value.Item2, m_pmts[cameraIndex].Center.Value.Item3);

                // Alignment entry 0 is used. When it is null, the overload without an alignment
                // argument builds the matrix.
                SimpleTrafo alignment = sc.GetCameraAlignmentMatrix(0);
                // This holds a 4x4 matrix as 16 doubles, which DetermineSensorCorrectionMatrices
                // fills in.
                var matrix = new double[16];
                if (alignment != null)
                {
                    DetermineSensorCorrectionMatrices(matrix, postProcessing.ApplySensorFactors, postProcessing.ApplyCameraAlignment, postProcessing.ApplyZOffset, center, sc.ScaleFactorX, sc.ScaleFactorY, sc.ScaleFactorZ, sc.TranslationOffsetZ, alignment);
                }
                else
                {
                    DetermineSensorCorrectionMatrices(matrix, postProcessing.ApplySensorFactors, postProcessing.ApplyCameraAlignment, postProcessing.ApplyZOffset, center, sc.ScaleFactorX, sc.ScaleFactorY, sc.ScaleFactorZ, sc.TranslationOffsetZ);
                }
                var trafo = new SimpleTrafo(matrix);
                // The transform rewrites calibratedBuffer in place, so the result returned below
                // carries the corrected values.
                trafo.transformInPlaceExceptInvalid(calibratedBuffer.Map);
            }

            return new AnalyzeFringeImagesResult(calibratedBuffer, identifierBuffer);
        }
    }
}
