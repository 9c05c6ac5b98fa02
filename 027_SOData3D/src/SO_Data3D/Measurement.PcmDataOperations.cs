using System;
using System.IO;
using System.Threading;
using ActivityControl;
using ActivityControlNative;
using AlneVik;
using PcmStorage;
using RaltaTor;

namespace SO_Data3D
{
    public partial class Measurement
    {
        // Pixel class of a point that a cut removed (PCM_PC.NOTASSIGNED1).
        private const byte CutAway = 250;

        private unsafe void loadPCM(PcmStorage.PCM* pcm, PcmFilePath fileNamePath)
        {
            NativeModule.setPcmStorageData(pcm, PcmFile.Read(fileNamePath.Path));
        }

        private unsafe PcmFile data()
        {
            return NativeModule.pcmStorageData(this.m_data);
        }

        internal int calculateNumberOfValidMeasurementPoints()
        {
            return this.data().CountValid();
        }

        /// <summary>
        /// Marks every valid point for which cuts(x, y, z) holds, the point placed by the
        /// measurement's transformation, as cut away; returns how many were.
        /// </summary>
        private int cutPoints(Func<float, float, float, bool> cuts)
        {
            PcmFile pcm = this.data();
            SimpleTrafo trafo = new SimpleTrafo(pcm.Trafo);
            float x = 0, y = 0, z = 0;
            int removed = 0;
            for (int i = 0; i < pcm.Classification.Length; i++)
            {
                if (!pcm.IsValid(i))
                    continue;
                trafo.getTransformedVector(pcm.Xyz[3 * i], pcm.Xyz[3 * i + 1], pcm.Xyz[3 * i + 2], ref x, ref y, ref z);
                if (cuts(x, y, z))
                {
                    pcm.Classification[i] = CutAway;
                    removed++;
                }
            }
            return removed;
        }

        private int cutToBoundingVolumeCalculation(BoundingVolume boundingVolume)
        {
            return this.cutPoints((x, y, z) => !boundingVolume.isInside(x, y, z));
        }

        /// <summary>
        /// Cuts the points under any of the masks and, with a clip plane, the points behind it
        /// (on the side its normal points away from). Both are the viewer's, in millimetres.
        /// </summary>
        private int CutDataImpl(ViewerCutMask[] cutMasks, ClipPlaneDef clipPlane)
        {
            return this.cutPoints((x, y, z) =>
            {
                x *= 0.001f;
                y *= 0.001f;
                z *= 0.001f;
                foreach (ViewerCutMask mask in cutMasks)
                    if (mask.Cuts(x, y, z))
                        return true;
                return clipPlane != null && (x - clipPlane.center.X) * clipPlane.normal.X + (y - clipPlane.center.Y) * clipPlane.normal.Y + (z - clipPlane.center.Z) * clipPlane.normal.Z < 0;
            });
        }

        /// <summary>
        /// The valid points for the viewer, in the measurement's own coordinates with its
        /// transformation beside them, in millimetres as the viewer shows them (the PCM holds
        /// micrometres); null if no point is left.
        /// </summary>
        public virtual ViewerMesh createViewerMesh()
        {
            Monitor.Enter((object)this);
            try
            {
                PcmFile pcm = this.data();
                int count = pcm.CountValid();
                if (count == 0)
                    return null;
                float[] points = new float[3 * count];
                uint[] colors = pcm.Color == null ? null : new uint[count];
                int n = 0;
                for (int i = 0; i < pcm.Classification.Length; i++)
                {
                    if (!pcm.IsValid(i))
                        continue;
                    for (int k = 0; k < 3; k++)
                        points[3 * n + k] = 0.001f * pcm.Xyz[3 * i + k];
                    if (colors != null)
                        colors[n] = pcm.Color[i];
                    n++;
                }
                float[] trafo = (float[])pcm.Trafo.Clone();
                for (int k = 3; k < 12; k += 4)
                    trafo[k] *= 0.001f;
                return new ViewerMesh(points, new int[0], colors, trafo);
            }
            finally
            {
                Monitor.Exit((object)this);
            }
        }

        /// <summary>
        /// Valid points placed by the transformation (x, y, z each), their confidences and colors
        /// (null without colors).
        /// </summary>
        internal void getTransformedValidPoints(out float[] points, out float[] confidences, out uint[] colors)
        {
            Monitor.Enter((object)this);
            try
            {
                PcmFile pcm = this.data();
                int count = pcm.CountValid();
                points = new float[3 * count];
                confidences = new float[count];
                colors = pcm.Color == null ? null : new uint[count];
                int n = 0;
                for (int i = 0; i < pcm.Classification.Length; i++)
                {
                    if (!pcm.IsValid(i))
                        continue;
                    Array.Copy(pcm.Xyz, 3 * i, points, 3 * n, 3);
                    confidences[n] = pcm.Confidence[i];
                    if (colors != null)
                        colors[n] = pcm.Color[i];
                    n++;
                }
                new SimpleTrafo(pcm.Trafo).transformInPlace(points);
            }
            finally
            {
                Monitor.Exit((object)this);
            }
        }

        /// <summary>
        /// Hands the measurement to the processing engine as a scan, as the processing chain hands a
        /// PCM over: its grid of points, placed by its transformation (micrometres) and scaled to
        /// millimetres; points not valid are missing. Returns the scan's id there.
        /// </summary>
        internal int addScanToPagoda()
        {
            Monitor.Enter((object)this);
            try
            {
                PcmFile pcm = this.data();
                float[] confidences = new float[pcm.Width * pcm.Height];
                for (int pixel = 0; pixel < confidences.Length; pixel++)
                    confidences[pixel] = pcm.IsValid(pixel) ? pcm.Confidence[pixel] : float.NaN;
                float[] toMillimetres = (SimpleTrafo.FromScaling(0.001, 0.001, 0.001) * new SimpleTrafo(pcm.Trafo)).ToFloatArray();
                PagodaHelper.check(AlneVik.Module1.PAGDLL_AddScan(pcm.Width, pcm.Height, pcm.Xyz, confidences, toMillimetres, pcm.Color, 1,
                    0, 0, 0, 0, 0, null, null, 0, 0f, 0, out int id));
                return id;
            }
            finally
            {
                Monitor.Exit((object)this);
            }
        }

        public void savePCM(PcmFilePath fileNamePath)
        {
            Monitor.Enter((object)this);
            this.data().Write(fileNamePath.Path);
            Monitor.Exit((object)this);
        }

        public void saveTrafoToExistingPcmFile(PcmFilePath fileNamePath)
        {
            PcmFile.WriteTrafo(fileNamePath.Path, this.getTrafo());
        }

        public void transform(SimpleTrafo trafoToApply)
        {
            Monitor.Enter((object)this);
            PcmFile pcm = this.data();
            SimpleTrafo trafo = new SimpleTrafo(pcm.Trafo).getTransformed(trafoToApply);
            pcm.Trafo = trafo.ToFloatArray();
            Monitor.Exit((object)this);
            this.OnTrafoChanged(trafo);
        }
    }
}
