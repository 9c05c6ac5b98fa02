using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using AxSO_3DVCONTROLLib;
using PcmStorage;
using SO_Registration;

namespace MultiViewRegistration
{
    public partial class PCMRegistrationObjectDesc
    {
        /// <summary>
        /// The pixel class that marks a pixel without a valid point.
        /// </summary>
        private const byte InvalidPixel = 255;

        /// <summary>
        /// The valid points of a PCM in object coordinates (its transformation applied; as measured
        /// when not placed), every (skip+1)-th pixel in x and y, with confidence of at least minConf.
        /// pixels receives the pixel index of each point when not null. The PCM holds micrometres;
        /// the points are given in millimetres, as the registration engine takes them.
        /// </summary>
        private static List<float> PcmPoints(PcmFile pcm, int skipX, int skipY, float minConf, List<int> pixels, bool placed = true)
        {
            var pts = new List<float>();
            float[] t = placed ? pcm.Trafo : new float[] { 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1 };
            for (int y = 0; y < pcm.Height; y += skipY + 1)
            {
                for (int x = 0; x < pcm.Width; x += skipX + 1)
                {
                    int i = y * pcm.Width + x;
                    if (!pcm.IsValid(i) || pcm.Confidence[i] < minConf)
                        continue;
                    float px = pcm.Xyz[3 * i], py = pcm.Xyz[3 * i + 1], pz = pcm.Xyz[3 * i + 2];
                    pts.Add(0.001f * (t[0] * px + t[1] * py + t[2] * pz + t[3]));
                    pts.Add(0.001f * (t[4] * px + t[5] * py + t[6] * pz + t[7]));
                    pts.Add(0.001f * (t[8] * px + t[9] * py + t[10] * pz + t[11]));
                    pixels?.Add(i);
                }
            }
            return pts;
        }

        /// <summary>
        /// Locks and loads this object's PCMs, hands them to proc and unlocks them again.
        /// </summary>
        private unsafe void WorkOnPcms(WorkOnPcmsProc proc, object userParams)
        {
            AddFilesToCache();
            List<string> fileNames = new List<string>();
            AddFileNamesToList(fileNames);
            List<PCMCache.CacheEntry> lockedCacheEntries = new List<PCMCache.CacheEntry>();
            PCMCache.Instance().BatchReadWriteLock(fileNames, lockedCacheEntries);
            ByteLengthBlock* pcms = null;
            try
            {
                PCMCache.Instance().BatchLoad(lockedCacheEntries);
                List<PcmFile> data = new List<PcmFile>();
                foreach (PCMCache.CacheEntry entry in lockedCacheEntries)
                    data.Add(entry.Data);
                pcms = NativeBlock.New<ByteLengthBlock>(data);
                proc(lockedCacheEntries, pcms, userParams);
            }
            finally
            {
                NativeBlock.Delete(pcms);
                PCMCache.Instance().BatchReadWriteUnlock(lockedCacheEntries);
            }
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Writes the PCMs to the file names given as userParams (one per PCM, in order).
        /// </summary>
        private unsafe void ExportToImpl(List<PCMCache.CacheEntry> lockedCacheEntries, ByteLengthBlock* pcms, object userParams)
        {
            List<string> fileNames = (List<string>)userParams;
            List<PcmFile> data = (List<PcmFile>)NativeBlock.Get(pcms);
            if (fileNames.Count != data.Count)
                throw new ArgumentException("Expected " + data.Count + " file names, got " + fileNames.Count + ".");
            for (int i = 0; i < data.Count; i++)
                data[i].Write(fileNames[i]);
        }

        /// <summary>
        /// Merges the valid points of all PCMs into one cloud, runs op on it, and writes every
        /// PCM to its destination file with the pixels whose mask op cleared marked invalid.
        /// </summary>
        private unsafe void doBigPointCloudOp(List<string> destFileNames, BigOpProc op, BigOpParams @params)
        {
            if (destFileNames.Count != Count)
                throw new ArgumentException("Expected " + Count + " destination file names, got " + destFileNames.Count + ".");
            WorkOnPcms((entries, pcms, userParams) =>
            {
                List<PcmFile> data = (List<PcmFile>)NativeBlock.Get(pcms);
                var merged = new List<float>();
                var registry = new List<int[]>();
                var masks = new List<bool[]>();
                for (int k = 0; k < data.Count; k++)
                {
                    var pixels = new List<int>();
                    merged.AddRange(PcmPoints(data[k], @params.skipPixelsX, @params.skipPixelsY, 0.0f, pixels));
                    foreach (int pixel in pixels)
                        registry.Add(new[] { k, pixel });
                    bool[] mask = new bool[data[k].Width * data[k].Height];
                    for (int i = 0; i < mask.Length; i++)
                        mask[i] = @params.defaultMaskValue;
                    masks.Add(mask);
                }
                @params.totalNumPts = registry.Count;
                EmPointer* cloud = NativeBlock.New<EmPointer>(merged.ToArray());
                RegistryBlock* indices = NativeBlock.New<RegistryBlock>(registry);
                DigestBlock* digest = NativeBlock.New<DigestBlock>(masks);
                try
                {
                    op(cloud, pcms, indices, digest, @params);
                }
                finally
                {
                    NativeBlock.Delete(cloud);
                    NativeBlock.Delete(indices);
                    NativeBlock.Delete(digest);
                }
                if (@params.abortFlag != null && @params.abortFlag.IsSet)
                    return;
                for (int k = 0; k < data.Count; k++)
                {
                    PcmFile result = PcmFile.Read(entries[k].FileName);
                    for (int i = 0; i < masks[k].Length; i++)
                        if (!masks[k][i])
                            result.Classification[i] = InvalidPixel;
                    result.Write(destFileNames[k]);
                }
            }, null);
        }

        /// <summary>
        /// Clears the mask of every point of the merged cloud that lies within the tolerance of a
        /// point of the subtrahend objects.
        /// </summary>
        private unsafe void SubtractOp(EmPointer* mergedPCMCloud, ByteLengthBlock* pcms, RegistryBlock* pcmIndices,
            DigestBlock* masks, BigOpParams @params)
        {
            Subtract_Params p = (Subtract_Params)@params;
            float[] points = (float[])NativeBlock.Get(mergedPCMCloud);
            List<int[]> registry = (List<int[]>)NativeBlock.Get(pcmIndices);
            List<bool[]> maskList = (List<bool[]>)NativeBlock.Get(masks);

            IPointCloud* minuend = Engine.SO_Reg_CreatePointCloud(points);
            var subtrahends = new IPointCloud*[p.objs.Count];
            try
            {
                for (int i = 0; i < p.objs.Count; i++)
                {
                    EmPointer* cloud = p.objs[i].CreatePointCloud(ScanProcessingModule.ModuleHandle, 0.0f);
                    subtrahends[i] = Engine.SO_Reg_CreatePointCloud((float[])NativeBlock.Get(cloud));
                    NativeBlock.Delete(cloud);
                    p.progressHandler?.Invoke(50.0f * (i + 1) / p.objs.Count, p.cbUserParams);
                    if (p.abortFlag != null && p.abortFlag.IsSet)
                        return;
                }
                bool[] keep = new bool[registry.Count];
                for (int i = 0; i < keep.Length; i++)
                    keep[i] = true;
                Engine.SO_Reg_Subtract(minuend, subtrahends, p.tolerance, keep);
                for (int i = 0; i < keep.Length; i++)
                    maskList[registry[i][0]][registry[i][1]] = keep[i];
                p.progressHandler?.Invoke(100.0f, p.cbUserParams);
            }
            finally
            {
                Engine.SO_Reg_DeletePointCloud(minuend);
                foreach (IPointCloud* s in subtrahends)
                    Engine.SO_Reg_DeletePointCloud(s);
            }
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Keeps only the largest region of points that are connected within the filter radius.
        /// </summary>
        private unsafe void ExtractLargestRegionOp(EmPointer* mergedPCMCloud, ByteLengthBlock* pcms, RegistryBlock* pcmIndices,
            DigestBlock* masks, BigOpParams @params)
        {
            ExtractLargestRegion_Params p = (ExtractLargestRegion_Params)@params;
            float[] points = (float[])NativeBlock.Get(mergedPCMCloud);
            List<int[]> registry = (List<int[]>)NativeBlock.Get(pcmIndices);
            List<bool[]> maskList = (List<bool[]>)NativeBlock.Get(masks);
            IPointCloud* cloud = Engine.SO_Reg_CreatePointCloud(points);
            try
            {
                bool[] keep = new bool[registry.Count];
                for (int i = 0; i < keep.Length; i++)
                    keep[i] = true;
                Engine.SO_Reg_ExtractLargestRegion(cloud, p.filterRadius, p.minNumPt, keep);
                for (int i = 0; i < keep.Length; i++)
                    maskList[registry[i][0]][registry[i][1]] = keep[i];
            }
            finally
            {
                Engine.SO_Reg_DeletePointCloud(cloud);
            }
        }

        public unsafe void ExtractLargestRegion(List<string> destFileNames, int minNumPt, float filterRadius)
        {
            ExtractLargestRegion_Params p = new ExtractLargestRegion_Params(0, 0);
            p.minNumPt = minNumPt;
            p.filterRadius = filterRadius;
            doBigPointCloudOp(destFileNames, new BigOpProc(this.ExtractLargestRegionOp), p);
        }

        /// <summary>
        /// Like Subtract: keeps the points farther from the subtrahends' points than the tolerance.
        /// </summary>
        public void SubtractByDistance(List<PCMRegistrationObjectDesc> objs, float tolerance, List<string> destFileNames,
            ManualResetEventSlim abortFlag, SubtractionProgressEventHandler progressHandler, object userParams)
        {
            Subtract(objs, tolerance, destFileNames, abortFlag, progressHandler, userParams);
        }

        /// <summary>
        /// The valid points of all PCMs (their transformations applied), every skipPixels+1-th
        /// pixel in x and y.
        /// </summary>
        internal unsafe float[] GetPoints(int skipPixels)
        {
            var points = new List<float>();
            WorkOnPcms((entries, pcms, userParams) =>
            {
                foreach (PcmFile pcm in (List<PcmFile>)NativeBlock.Get(pcms))
                    points.AddRange(PcmPoints(pcm, skipPixels, skipPixels, 0.0f, null));
            }, null);
            return points.ToArray();
        }

        /// <summary>
        /// Lowers the confidence of the points that lie closer than updateRadius to a point of the
        /// other objects: a point at distance d keeps the share 1 - exp(-d²/2sigma²) of it. The
        /// cached PCMs are changed and written to destFileNames (one per PCM), or over their own
        /// files when null.
        /// Progress is reported in [0, 1].
        /// </summary>
        public unsafe void ReduceConfsByDistance(List<PCMRegistrationObjectDesc> objs, float sigma, float updateRadius,
            List<string> destFileNames, ManualResetEventSlim abortFlag, ReductionProgressEventHandler progressHandler, object userParams)
        {
            if (destFileNames == null)
            {
                destFileNames = new List<string>();
                AddFileNamesToList(destFileNames);
            }
            var others = new IPointCloud*[objs.Count];
            for (int i = 0; i < objs.Count; i++)
                others[i] = Engine.SO_Reg_CreatePointCloud(objs[i].GetPoints(0));
            try
            {
                WorkOnPcms((entries, pcms, unused) =>
                {
                    List<PcmFile> data = (List<PcmFile>)NativeBlock.Get(pcms);
                    for (int k = 0; k < data.Count; k++)
                    {
                        if (abortFlag != null && abortFlag.IsSet)
                            return;
                        var pixels = new List<int>();
                        IPointCloud* cloud = Engine.SO_Reg_CreatePointCloud(PcmPoints(data[k], 0, 0, 0.0f, pixels).ToArray());
                        float[] dist = new float[pixels.Count];
                        try
                        {
                            Engine.SO_Reg_ClosestDistances(cloud, others, updateRadius, dist);
                        }
                        finally
                        {
                            Engine.SO_Reg_DeletePointCloud(cloud);
                        }
                        PcmFile result = data[k];
                        for (int i = 0; i < pixels.Count; i++)
                            if (dist[i] <= updateRadius)
                                result.Confidence[pixels[i]] *= (float)(1.0 - Math.Exp(-dist[i] * dist[i] / (2.0 * sigma * sigma)));
                        result.Write(destFileNames[k]);
                        progressHandler?.Invoke((k + 1) / (float)data.Count, userParams);
                    }
                }, null);
            }
            finally
            {
                foreach (IPointCloud* o in others)
                    Engine.SO_Reg_DeletePointCloud(o);
            }
        }

        /// <summary>
        /// The centre of the valid points of all PCMs.
        /// </summary>
        public override unsafe void CalcCenter(ref float out_cx, ref float out_cy, ref float out_cz)
        {
            EmPointer* cloud = CreatePointCloud(ScanProcessingModule.ModuleHandle, 0.0f);
            float[] p = (float[])NativeBlock.Get(cloud);
            NativeBlock.Delete(cloud);
            int n = p.Length / 3;
            double x = 0, y = 0, z = 0;
            for (int i = 0; i < n; i++)
            {
                x += p[3 * i];
                y += p[3 * i + 1];
                z += p[3 * i + 2];
            }
            if (n > 0)
            {
                out_cx = (float)(x / n);
                out_cy = (float)(y / n);
                out_cz = (float)(z / n);
            }
        }

        /// <summary>
        /// A cloud of the valid points of all PCMs with confidence of at least minConf, every
        /// AddScanSkipPixels-th pixel.
        /// </summary>
        protected override unsafe EmPointer* CreatePointCloud(EmPointer* module, float minConf)
        {
            var points = new List<float>();
            WorkOnPcms((entries, pcms, userParams) =>
            {
                foreach (PcmFile pcm in (List<PcmFile>)NativeBlock.Get(pcms))
                    points.AddRange(PcmPoints(pcm, m_addScanSkipPixels - 1, m_addScanSkipPixels - 1, minConf, null));
            }, null);
            return NativeBlock.New<EmPointer>(points.ToArray());
        }

        /// <summary>
        /// One scan per PCM: its points and its trafo (in millimetres).
        /// </summary>
        internal override unsafe List<float[]> ScanPoints(List<Matrix4f> trafos)
        {
            var scans = new List<float[]>();
            WorkOnPcms((entries, pcms, userParams) =>
            {
                foreach (PcmFile pcm in (List<PcmFile>)NativeBlock.Get(pcms))
                {
                    scans.Add(PcmPoints(pcm, m_addScanSkipPixels - 1, m_addScanSkipPixels - 1, 0.0f, null).ToArray());
                    trafos.Add(MillimetreTrafo(pcm));
                }
            }, null);
            return scans;
        }

        /// <summary>
        /// The trafo of a PCM in millimetres, as the registration has its trafos (the PCM holds micrometres).
        /// </summary>
        internal static Matrix4f MillimetreTrafo(PcmFile pcm)
        {
            Matrix4f trafo = new Matrix4f(pcm.Trafo);
            trafo.ScaleTranslation(0.001f);
            return trafo;
        }

        /// <summary>
        /// Adds one scan to the viewer, at its place among the scans of the import: the points of the
        /// cached PCM given in the parameter tuple, placed by the PCM's trafo (the scan's trafo in
        /// the viewer, which the registration sets).
        /// </summary>
        private void AddScansConcurrently(object param)
        {
            var p = (Tuple<PCMCache.CacheEntry, AxSO_3DVControl, IntPtr, IntPtr, int, bool, int>)param;
            PcmFile pcm = p.Item1.Data;
            List<float> points = PcmPoints(pcm, m_addScanSkipPixels - 1, m_addScanSkipPixels - 1, 0.0f, null, false);
            p.Item2.ImportPoints(p.Item1.FileName, points.ToArray(), p.Item7, MillimetreTrafo(pcm).Data(), p.Item5);
        }

        /// <summary>
        /// Finds the die slots of a multi-die model: the regions of points below MinZCoord that
        /// are connected within twice the point spacing (PtDensity points per mm), drops regions
        /// smaller than MinFragSizeRatio of the largest, and writes each slot as a PCM
        /// (Slot1.pcm, Slot2.pcm, ...) into the folder, and the slot images to BinarySlotMask and
        /// LabelImage. SlotLocationTable receives the centre of each slot (x, y in mm, and z).
        /// </summary>
        public unsafe void ExtractMultiDieSlots(string folder, ExtractMultiDieSlotParameters param)
        {
            float cx = 0, cy = 0, cz = 0;
            CalcCenter(ref cx, ref cy, ref cz);
            float zLimit = param.MinZCoordInAbsCoords ? param.MinZCoord : cz + param.MinZCoord;
            float radius = 2.0f / Math.Max(param.PtDensity, 1e-3f);
            List<string> fileNames = new List<string>();
            AddFileNamesToList(fileNames);
            var table = new List<Tuple<float, float, float>>();
            WorkOnPcms((entries, pcms, userParams) =>
            {
                List<PcmFile> data = (List<PcmFile>)NativeBlock.Get(pcms);
                var merged = new List<float>();
                var registry = new List<int[]>();
                for (int k = 0; k < data.Count; k++)
                {
                    var pixels = new List<int>();
                    List<float> pts = PcmPoints(data[k], 0, 0, 0.0f, pixels);
                    for (int i = 0; i < pixels.Count; i++)
                    {
                        if (pts[3 * i + 2] > zLimit)
                            continue;
                        merged.AddRange(new[] { pts[3 * i], pts[3 * i + 1], pts[3 * i + 2] });
                        registry.Add(new[] { k, pixels[i] });
                    }
                }
                float[] points = merged.ToArray();
                bool[] remaining = new bool[registry.Count];
                for (int i = 0; i < remaining.Length; i++)
                    remaining[i] = true;
                IPointCloud* cloud = Engine.SO_Reg_CreatePointCloud(points);
                try
                {
                    int largest = 0;
                    var slots = new List<bool[]>();
                    while (true)
                    {
                        bool[] keep = (bool[])remaining.Clone();
                        int n = Engine.SO_Reg_ExtractLargestRegion(cloud, radius, 1, keep);
                        if (n == 0 || n < param.MinFragSizeRatio * largest)
                            break;
                        largest = Math.Max(largest, n);
                        slots.Add(keep);
                        for (int i = 0; i < keep.Length; i++)
                            remaining[i] &= !keep[i];
                    }
                    Directory.CreateDirectory(folder);
                    for (int s = 0; s < slots.Count; s++)
                    {
                        double sx = 0, sy = 0, sz = 0;
                        int count = 0;
                        var results = new Dictionary<int, PcmFile>();
                        for (int i = 0; i < slots[s].Length; i++)
                        {
                            if (!slots[s][i])
                                continue;
                            sx += points[3 * i]; sy += points[3 * i + 1]; sz += points[3 * i + 2];
                            count++;
                        }
                        for (int k = 0; k < data.Count; k++)
                        {
                            PcmFile result = PcmFile.Read(entries[k].FileName);
                            for (int i = 0; i < result.Classification.Length; i++)
                                result.Classification[i] = InvalidPixel;
                            results[k] = result;
                        }
                        for (int i = 0; i < slots[s].Length; i++)
                            if (slots[s][i])
                                results[registry[i][0]].Classification[registry[i][1]] = data[registry[i][0]].Classification[registry[i][1]];
                        for (int k = 0; k < data.Count; k++)
                        {
                            string name = data.Count == 1 ? string.Format("Slot{0}.pcm", s + 1) : string.Format("Slot{0}_{1}.pcm", s + 1, k + 1);
                            results[k].Write(Path.Combine(folder, name));
                        }
                        table.Add(new Tuple<float, float, float>((float)(sx / count), (float)(sy / count), (float)(sz / count)));
                    }
                    WriteSlotImages(points, slots, param);
                }
                finally
                {
                    Engine.SO_Reg_DeletePointCloud(cloud);
                }
            }, null);
            param.SlotLocationTable = table;
        }

        /// <summary>
        /// Writes the slots as images seen from above, PtDensity pixels per mm over the points'
        /// bounding box, where their file names are given: the binary slot mask (PGM, 255 on a
        /// slot) and the label image (PPM, one colour per slot, black elsewhere).
        /// </summary>
        private static void WriteSlotImages(float[] points, List<bool[]> slots, ExtractMultiDieSlotParameters param)
        {
            float minX = float.MaxValue, minY = float.MaxValue, maxX = float.MinValue, maxY = float.MinValue;
            for (int i = 0; i < points.Length; i += 3)
            {
                minX = Math.Min(minX, points[i]); maxX = Math.Max(maxX, points[i]);
                minY = Math.Min(minY, points[i + 1]); maxY = Math.Max(maxY, points[i + 1]);
            }
            int w = points.Length == 0 ? 1 : (int)((maxX - minX) * param.PtDensity) + 1;
            int h = points.Length == 0 ? 1 : (int)((maxY - minY) * param.PtDensity) + 1;
            var label = new int[w * h];
            for (int s = 0; s < slots.Count; s++)
                for (int i = 0; i < slots[s].Length; i++)
                    if (slots[s][i])
                        label[(h - 1 - (int)((points[3 * i + 1] - minY) * param.PtDensity)) * w + (int)((points[3 * i] - minX) * param.PtDensity)] = s + 1;
            if (param.BinarySlotMask != null)
                WriteNetpbm(param.BinarySlotMask, "P5", w, h, label, l => new[] { (byte)(l > 0 ? 255 : 0) });
            if (param.LabelImage != null)
                WriteNetpbm(param.LabelImage, "P6", w, h, label, l => new[] { (byte)(l * 53), (byte)(l * 101), (byte)(l * 197) });
        }

        private static void WriteNetpbm(string fileName, string magic, int w, int h, int[] label, Func<int, byte[]> pixel)
        {
            using (var stream = new FileStream(fileName, FileMode.Create))
            {
                byte[] header = System.Text.Encoding.ASCII.GetBytes(magic + "\n" + w + " " + h + "\n255\n");
                stream.Write(header, 0, header.Length);
                foreach (int l in label)
                {
                    byte[] bytes = pixel(l);
                    stream.Write(bytes, 0, bytes.Length);
                }
            }
        }
    }
}
