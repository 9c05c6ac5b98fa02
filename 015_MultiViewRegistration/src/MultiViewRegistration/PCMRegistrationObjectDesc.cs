/*
 * Keeps an ordered list of PCM files, each with per-file flags, and runs work over them through
 * the shared PCMCache singleton. Every reader first registers the files with the cache
 * (AddFilesToCache or LoadFilesIntoCache), then takes a read or read/write lock, loads, and
 * releases the lock in a finally block, so a lock is never left held after an exception.
 * Point-cloud operations such as Subtract fill a BigOpParams subclass and pass it with a BigOpProc
 * callback to doBigPointCloudOp. Per-file work instead goes through WorkOnPcms with a
 * WorkOnPcmsProc callback and an untyped parameter object. AddObjectToViewCtrl imports every PCM
 * into a 3D viewer control with one task per file, then offsets each new scan so the object is
 * centred on its negated centre.
 */
using SO_Registration;
using MelbeRix;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using AxSO_3DVCONTROLLib;
using System.Drawing;
using System.Threading;
using System.Threading.Tasks;


namespace MultiViewRegistration
{
    public partial class PCMRegistrationObjectDesc : RegistrationObjectDesc
    {

        //----------- ExtractLargestRegion --------------
        public void ExtractLargestRegion()
        {
            // Uses the object's own file names as destinations, then calls the three-argument
            // overload with the same fixed second and third arguments as the one-list overload
            // below.
            List<string> destFileNames = new List<string>();
            AddFileNamesToList(destFileNames);
            ExtractLargestRegion(destFileNames, 10, 0.300f);

        }

        public void ExtractLargestRegion(List<string> destFileNames)
        {
            ExtractLargestRegion(destFileNames, 10, 0.300f);
        }

        /// <summary>
        /// Parameter holder for the largest-region operation. The constructor sets minNumPt and
        /// filterRadius to zero, so a caller must assign both after construction.
        /// </summary>
        private class ExtractLargestRegion_Params : BigOpParams
        {
            public int minNumPt;
            public float filterRadius;

            public ExtractLargestRegion_Params(int skip_pixels_x, int skip_pixels_y)
                : base(skip_pixels_x, skip_pixels_y)
            {
                minNumPt = 0;
                filterRadius = 0.0f;
            }
        }

        /// <summary>
        /// A progress handler that is called when a reduction progresses.
        /// </summary>
        /// <param name="progress">Progress in percent.</param>
        public delegate void ReductionProgressEventHandler(float progress, object userParams);

        //----------- Subtract --------------

        /// <summary>
        /// Computes a PCM that represents the points of this object that are farther away from the 
        /// closest points of some other objects than a given tolerance, and saves the result to the
        /// given destination files. Resolution is not enhanced. If the files already existed, they 
        /// are overwritten without warning. 
        /// 
        /// Since v1.0.0.14932
        /// </summary>
        /// <param name="objs">The objects whose points are used as subtrahends.</param>
        /// <param name="tolerance">Defines the threshold for subtration.</param>
        /// <param name="destFileNames">Where to save the results.</param>
        public void Subtract(List<PCMRegistrationObjectDesc> objs,
            float tolerance, List<string> destFileNames)
        {
            // Forwards with no abort flag, no progress handler and no user parameters.
            Subtract(objs, tolerance, destFileNames, null, null, null);
        }

        /// <summary>
        /// Computes a PCM that represents the points of this object that are farther away from the 
        /// closest points of some other objects than a given tolerance, and saves the result to the
        /// given destination files. Resolution is not enhanced. If the files already existed, they 
        /// are overwritten without warning. 
        /// 
        /// Since v1.0.0.14932
        /// </summary>
        /// <param name="objs">The objects whose points are used as subtrahends.</param>
        /// <param name="tolerance">Defines the threshold for subtration.</param>
        /// <param name="destFileNames">Where to save the results.</param>
        /// <param name="abortFlag">May be null.</param>
        public void Subtract(List<PCMRegistrationObjectDesc> objs,
            float tolerance, List<string> destFileNames, ManualResetEventSlim abortFlag)
        {
            // Same as the overload above, but passes the caller's abort flag; the progress handler
            // and user parameters stay null.
            Subtract(objs, tolerance, destFileNames, abortFlag, null, null);
        }

        public unsafe void Subtract(List<PCMRegistrationObjectDesc> objs,
            float tolerance, List<string> destFileNames,
            ManualResetEventSlim abortFlag,
            PCMRegistrationObjectDesc.SubtractionProgressEventHandler progressHandler, object userParams)
        {
            // Skip pixels are 0 in both directions. defaultMaskValue is set to true, which
            // overrides the false default from BigOpParams.
            PCMRegistrationObjectDesc.Subtract_Params subtract_params = new PCMRegistrationObjectDesc.Subtract_Params(0, 0);
            subtract_params.defaultMaskValue = true;
            subtract_params.tolerance = tolerance;
            subtract_params.objs = objs;
            subtract_params.abortFlag = abortFlag;
            subtract_params.progressHandler = progressHandler;
            subtract_params.cbUserParams = userParams;

            // Hands the destination names, the SubtractOp callback and the filled parameter object
            // to doBigPointCloudOp. The BigOpProc signature shows the callback receives the merged
            // cloud, the PCM block, the index block, the mask block and this same parameter
            // object.
            this.doBigPointCloudOp(destFileNames,
                new PCMRegistrationObjectDesc.BigOpProc(this.SubtractOp),
                subtract_params);
        }

        /// <summary>
        /// Parameter holder for subtraction. The constructor zeroes tolerance and both snag skip
        /// values. The object list, progress handler and callback user object start null until
        /// Subtract assigns them.
        /// </summary>
        private class Subtract_Params : BigOpParams
        {
            public float tolerance;
            public int snagSkipPixelsX;
            public int snagSkipPixelsY;
            public List<PCMRegistrationObjectDesc> objs;

            public PCMRegistrationObjectDesc.SubtractionProgressEventHandler progressHandler;
            public Object cbUserParams;

            public Subtract_Params(int skip_pixels_x, int skip_pixels_y)
                : base(skip_pixels_x, skip_pixels_y)
            {
                tolerance = 0.0f;
                snagSkipPixelsX = 0;
                snagSkipPixelsY = 0;
            }
        }


        public void SubtractByDistance(List<PCMRegistrationObjectDesc> objs, float tolerance,
            List<string> destFileNames, ManualResetEventSlim abortFlag)
        {
            // Forwards with a null progress handler and null user parameters.
            this.SubtractByDistance(objs, tolerance, destFileNames, abortFlag, null, null);


        }
        /// <summary>
        /// A progress handler that is called when a subtraction progresses.
        /// </summary>
        /// <param name="progress">Progress in percent.</param>
        public delegate void SubtractionProgressEventHandler(float progress, object userParams);
        /// <summary>
        /// Carries a tolerance and a raw native pointer to a subtrahend cloud. The empty
        /// constructor leaves tolerance at 0 and the pointer null, so both must be set before use.
        /// </summary>
        private class SubtractSinglePc_Params : BigOpParams
        {
            public float tolerance;
            public unsafe IPointCloud* subtrahend;

            public SubtractSinglePc_Params(int skip_pixels_x, int skip_pixels_y)
                : base(skip_pixels_x, skip_pixels_y)
            {

            }
        }


        //------------------------- GetResolutionFromFile --------------

        /// <summary>
        /// Returns the image resolution of the first PCM of this object.
        /// </summary>
        public unsafe Size GetResolutionFromFirstFile()
        {
            // Precondition: at least one entry must exist, or the method throws before touching
            // the cache.
            if (this.Count == 0)
                throw new Exception("No PCMs in this object description.");

            // Registers every file with the cache first, because ReadLock below returns null for a
            // file the cache does not know.
            AddFilesToCache();

            PCMCache cache = PCMCache.Instance();

            string fileToLoad = this.get_Item(0);

            // A null lock result means the entry is absent, so the method throws. It does so
            // before the try block, so no unlock is attempted for a lock that was never taken.
            PCMCache.CacheEntry lockedCacheEntry = cache.ReadLock(fileToLoad);
            if (lockedCacheEntry == null)
            {
                throw new Exception("Required cache entry unexpectedly gone.");
            }

            try
            {
                // The native PCM pointer is read only while the read lock is held.
                PcmStorage.PCM* pcm = lockedCacheEntry.Load();

                // The native calls return height first, then width, but Size takes width first.
                // For example, a 1920 by 1200 PCM gives Size(1920, 1200).
                int yres = NativeModule.pcmStorageHeight(pcm);
                int xres = NativeModule.pcmStorageWidth(pcm);

                Size size = new Size(xres, yres);
                GC.KeepAlive(this);
                return size;
            }
            finally
            {
                // Releases the lock taken on the same file name, on both the return path and the
                // exception path, including when Load throws.
                PCMCache.Instance().ReadUnlock(this.get_Item(0));
            }

        }

        //------------ Export   -------
        public unsafe void Export()
        {
            // Exports in place: the destination names are the object's own file names, and
            // ExportToImpl runs on each PCM through WorkOnPcms.
            List<string> destFileNames = new List<string>();
            this.AddFileNamesToList(destFileNames);
            this.WorkOnPcms(new WorkOnPcmsProc(this.ExportToImpl), destFileNames);
        }

        //----------ExportTo-------------
        public unsafe void ExportTo(List<string> filenames)
        {
            // Same as Export, but writes to the caller's file names. Those names are passed to
            // WorkOnPcms as given.
            this.WorkOnPcms(new WorkOnPcmsProc(this.ExportToImpl), filenames);
        }

        //----------------- ExtractLargestRegion v1.0.0.14900 --------------

        private unsafe delegate void BigOpProc(EmPointer* mergedPCMCloud, ByteLengthBlock* pcms,
            RegistryBlock* pcmIndices,
            DigestBlock* masks, BigOpParams @params);

        #region HybridScan
        /// <summary>
        /// Possible result states of a hybrid scan.
        /// </summary>
        public enum HybridScanResult
        {
            /// <summary>
            /// The numeric values are fixed explicitly, so the codes keep their meaning wherever
            /// the value is passed as an integer.
            /// </summary>
            Ok = 0,
            Canceled = 1,
            NoData = 2,
            InternalError = 3,
        }

        /// <summary>
        /// A progress handler for an asynchronous hybrid scan.
        /// </summary>
        /// <param name="p">Current progress in [0, 1].</param>
        /// <returns>Whether operation should continue.</returns>
        [return: MarshalAs(UnmanagedType.U1)]
        public delegate bool HybridScanAsyncProgressEventHandler(float p, object userParams);

        /// <summary>
        /// Bundles a native merger pointer and a patch radius so both can travel through the
        /// untyped userParams argument of a WorkOnPcmsProc.
        /// </summary>
        private class WorkOnPcmsParams_HybridScanOp
        {
            unsafe public IHybridScanMerger* hsm;
            public float patchRadius;
        }
        #endregion

        /// <summary>
        /// Argument bundle read by ExtractPointCloudsImpl: the target native cloud array, the pixel
        /// skip steps and whether to generate normals.
        /// </summary>
        private class WorkOnPcmsParams_ExtractPointClouds
        {
            public unsafe NativePointCloudArray* pcs;
            public int skipPixelsX;
            public int skipPixelsY;
            public bool genNormals;
        }


        #region Extraction
        /// <summary>
        /// Static form of the extraction: it passes explicit arguments straight to
        /// PcmNative.ExtractPointClouds instead of unpacking a parameter object.
        /// </summary>
        private static unsafe void ExtractPointCloudsFromPCMs(ByteLengthBlock* pcms, NativePointCloudArray* pcmClouds,
            int skipPixelsX, int skipPixelsY, [MarshalAs(UnmanagedType.U1)] bool genNormals)
        {

            PcmNative.ExtractPointClouds(pcms, pcmClouds, skipPixelsX, skipPixelsY, genNormals);
        }

        private unsafe void ExtractPointCloudsImpl(
                List<PCMCache.CacheEntry> lockedCacheEntries,
                ByteLengthBlock* pcms,
                object userParams
                )
        {
            // The as cast yields null for any other parameter type, and then the dereference on
            // the next line throws a NullReferenceException.
            WorkOnPcmsParams_ExtractPointClouds wopp = userParams as WorkOnPcmsParams_ExtractPointClouds;

            PcmNative.ExtractPointClouds(pcms, wopp.pcs, wopp.skipPixelsX, wopp.skipPixelsY, wopp.genNormals);
            // GC.KeepAlive(this) keeps this instance reachable until this point while native code
            // runs. It has no other effect; the same call recurs throughout the class.
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Callback shape used by WorkOnPcms: the locked cache entries, a native block holding the
        /// loaded PCMs, and an untyped parameter object. ExportToImpl and ExtractPointCloudsImpl
        /// match it.
        /// </summary>
        private unsafe delegate void WorkOnPcmsProc(
                List<PCMCache.CacheEntry> lockedCacheEntries,
                ByteLengthBlock* pcms,
                object userParams);

        /// <summary>
        /// Settings object for slot extraction. Every property has its default in its initializer,
        /// so a freshly constructed instance is usable as is.
        /// </summary>
        public class ExtractMultiDieSlotParameters
        {
            /// <summary>
            /// specification of z coord below which slots are searched
            /// </summary>
            public float MinZCoord { get; set; } = 0.0f;

            /// <summary>
            /// If true, <see cref="MinZCoord"/> is specified in object absolute
            /// coordinates. Otherwise it is zeroed on the point cloud's centroid
            /// </summary>
            public bool MinZCoordInAbsCoords
            {
                // U1 marshals the bool as a single byte when crossing into native code. The same
                // attribute pattern is used on the other bool members.
                [return: MarshalAs(UnmanagedType.U1)] get;
                [param: MarshalAs(UnmanagedType.U1)] set;
            } = false;

            /// <summary>
            /// The density of points on the slot surface. Injected density value is
            /// considered in a 2 nearest neighbor search.
            /// </summary>
            public float PtDensity { get; set; } = 6.0f;

            /// <summary>
            /// Minimal thickness of the die. Really cutoff value for gray values of
            /// the distance-transformed point cloud.
            /// </summary>
            public float MinThickness { get; set; } = 5.0f;

            /// <summary>
            /// Relative enlargement of the bounding box. Used to determine the bound
            /// for the distance transform.
            /// </summary>
            public float BBoxEnlargement { get; set; } = 1.2f;

            /// <summary>
            /// Upper limit of the distance of the points mapped into the image to
            /// the final filtered surface (in mm). Used to remove surface points
            /// that are too far away in distance.
            /// </summary>
            public float DistanceToSurface { get; set; } = 5.0f;

            /// <summary>
            /// Minimal area of a region in the distance transform that qualifies
            /// it for a slot. In pixels.
            /// </summary>
            public int MinAreaInPixels { get; set; } = 500;

            /// <summary>
            /// Size of the kernel used in unsharp masking.
            /// </summary>
            public int KernelSizeInPx { get; set; } = 7;

            /// <summary>
            /// Standard deviation of the gaussian used within the unsharp masking.
            /// </summary>
            public float KernelSigmaInPx { get; set; } = 3.0f;

            /// <summary>
            /// File name of the binary mask of the slot documenting the complete processing pipeline.
            /// </summary>
            public string BinarySlotMask { get; set; } = null;

            /// <summary>
            /// File name of the label image whose blobs correspond to the slot masks.
            /// </summary>
            public string LabelImage { get; set; } = null;

            /// <summary>
            /// minimum ratio of blob size to biggest blob
            /// </summary>
            public float MinFragSizeRatio { get; set; } = 0.2f;

            /// <summary>
            /// minimum relative density of a blob to survive filtering
            /// </summary>
            public float RelMinDensity { get; set; } = 0.01f;

            /// <summary>
            /// Input/Ouput parameter for slot locations. values are each [mm], [deg], [deg]
            /// </summary>
            public IList<Tuple<float, float, float>> SlotLocationTable { get; set; } = null;


        }


        #endregion
        /// <summary>
        /// Maps a resolution to a skip value. Below 1000 gives 0, 1000 to 1499 gives 1, and 1500 to
        /// 1999 gives 2. At 2000 or more it gives 4, because the scale steps 1, then +1, then +2;
        /// for example, res 2400 gives 4. The value 3 is never returned.
        /// </summary>
        public static int chooseSkipPixelsValue(int res)
        {
            int scale = 0;

            scale = res < 1000 ? 0 : 1;
            if (res >= 1500) scale++;
            if (res >= 2000) scale += 2;
            return scale;
        }
        #region Document
        public override bool IsEmpty
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                // Counts only file entries, so IsEmpty is true exactly when no PCM file has been
                // added.
                bool __ret = m_entries.Count == 0;
                GC.KeepAlive(this);
                return __ret;
            }
        }

        public override int NumberOfScanIDs
        {
            get
            {
                // Equals Count: one scan ID per file entry.
                int __ret = m_entries.Count;
                GC.KeepAlive(this);
                return __ret;
            }
        }

        /// <summary>
        /// Appends to the caller's list without clearing it, in entry order, and keeps duplicate
        /// names.
        /// </summary>
        public override void AddFileNamesToList(List<string> l)
        {
            foreach (var i in m_entries)
            {
                l.Add(i.FileName);
            }
            GC.KeepAlive(this);
        }

        public override void DeleteDataFromDisk()
        {
            // Removes the files from the cache before deleting them, so the cache keeps no entries
            // for deleted files.
            RemoveFilesFromCache();
            List<string> fileNames = new List<string>();
            AddFileNamesToList(fileNames);
            foreach (string fn in fileNames)
            {
                try
                {
                    ManagedGlobals.logger.Info("Deleting file " + fn);
                    // File.Delete does nothing for a missing file but throws
                    // DirectoryNotFoundException when the directory is missing. That case is only
                    // logged. Any other exception propagates and skips the remaining files.
                    File.Delete(fn);
                }
                catch (DirectoryNotFoundException)
                {
                    ManagedGlobals.logger.Info("Could not delete file " + fn);
                }
            }
            // The entry list itself is not cleared, so the object still names the deleted files
            // afterwards.
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Per-file record. The constructor's defaults are: features on, included in normal ICP,
        /// normals not flipped, resampling allowed. These match the defaults used by AddPCMFile.
        /// </summary>
        private class Entry : ICloneable
        {
            public String FileName { get; set; }
            public bool ProcessFeaturesFlag { [return: MarshalAs(UnmanagedType.U1)] get; [param: MarshalAs(UnmanagedType.U1)] set; }
            public bool ExcludeFromNormalICP { [return: MarshalAs(UnmanagedType.U1)] get; [param: MarshalAs(UnmanagedType.U1)] set; }
            public bool FlipNormals { [return: MarshalAs(UnmanagedType.U1)] get; [param: MarshalAs(UnmanagedType.U1)] set; }
            public bool AllowResampling { [return: MarshalAs(UnmanagedType.U1)] get; [param: MarshalAs(UnmanagedType.U1)] set; }

            public Entry()
            {
                ProcessFeaturesFlag = true;
                ExcludeFromNormalICP = false;
                FlipNormals = false;
                AllowResampling = true;
            }

            /// <summary>
            /// Copies the name and all four flags into a new Entry. Strings are immutable, so
            /// sharing FileName between the two entries has no side effects.
            /// </summary>
            public virtual object Clone()
            {
                PCMRegistrationObjectDesc.Entry ret = new PCMRegistrationObjectDesc.Entry();
                ret.FileName = FileName;
                ret.ProcessFeaturesFlag = ProcessFeaturesFlag;
                ret.ExcludeFromNormalICP = ExcludeFromNormalICP;
                ret.FlipNormals = FlipNormals;
                ret.AllowResampling = AllowResampling;
                GC.KeepAlive(this);
                return ret;
            }
        }
        /// <summary>
        /// The order of this list defines the index used by get_Item and the flag accessors, and
        /// the order in which scans are handed to the viewer.
        /// </summary>
        private List<Entry> m_entries = new List<Entry>();

        public String get_Item(int index)
        {
            // An index outside 0..Count-1 makes the List indexer throw
            // ArgumentOutOfRangeException. The same holds for every index-based accessor below.
            var __ret = m_entries[index].FileName;
            GC.KeepAlive(this);
            return __ret;
        }

        /// <summary>
        /// These index-based get/set pairs read and write a single entry's flags in place. A
        /// changed flag affects later cache registrations, because AddFilesToCache reads
        /// FlipNormals and AllowResampling from the entries.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool get_ProcessFeaturesFlag(int index)
        {
            var __ret = m_entries[index].ProcessFeaturesFlag;
            GC.KeepAlive(this);
            return __ret;
        }

        public void set_ProcessFeaturesFlag(int index, [MarshalAs(UnmanagedType.U1)] bool value)
        {
            m_entries[index].ProcessFeaturesFlag = value;
            GC.KeepAlive(this);
        }


        [return: MarshalAs(UnmanagedType.U1)]
        public bool get_ExcludeFromNormalICP(int index)
        {
            var __ret = m_entries[index].ExcludeFromNormalICP;
            GC.KeepAlive(this);
            return __ret;
        }

        public void set_ExcludeFromNormalICP(int index, [MarshalAs(UnmanagedType.U1)] bool value)
        {
            m_entries[index].ExcludeFromNormalICP = value;
            GC.KeepAlive(this);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool get_FlipNormals(int index)
        {
            var __ret = m_entries[index].FlipNormals;
            GC.KeepAlive(this);
            return __ret;
        }

        public void set_FlipNormals(int index, [MarshalAs(UnmanagedType.U1)] bool value)
        {
            m_entries[index].FlipNormals = value;
            GC.KeepAlive(this);
        }

        /// <summary>
        /// IndexerName exposes this indexer under the name AllowResampling to other languages; from
        /// C# it is still written obj[i].
        /// </summary>
        [IndexerName("AllowResampling")]
        public bool this[int index]
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                var __ret = m_entries[index].AllowResampling;
                GC.KeepAlive(this);
                return __ret;
            }

            [param:MarshalAs(UnmanagedType.U1)]set
            {
                m_entries[index].AllowResampling = value;
                GC.KeepAlive(this);
            }
        }

        /// <summary>
        /// A new object has no entries, does not pre-match scans, and has an add-scan skip of 1.
        /// </summary>
        public PCMRegistrationObjectDesc(string objName)
            : base(objName)
        {
            m_preMatchScans = false;
            m_addScanSkipPixels = 1;
        }

        public int AddScanSkipPixels
        {
            // No range check is applied to the assigned value.
            set { m_addScanSkipPixels = value; }
            get { return m_addScanSkipPixels; }
        }

        public int Count
        {
            get
            {
                int __ret = m_entries.Count;
                GC.KeepAlive(this);
                return __ret;
            }
        }

        public bool PreMatchScans
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { return m_preMatchScans; }

            [param: MarshalAs(UnmanagedType.U1)]
            set { m_preMatchScans = value; }
        }
        private bool m_preMatchScans;
        private int m_addScanSkipPixels;

        /// <summary>
        /// Forgets the entries only. The cache and the files on disk are left untouched; use
        /// RemoveFilesFromCache or DeleteDataFromDisk for those.
        /// </summary>
        public void Clear() { m_entries.Clear(); GC.KeepAlive(this); }

        /// <summary>
        /// Each file is added with the given features flag, included in normal ICP, not flipped,
        /// and with resampling allowed.
        /// </summary>
        public void AddPCMFiles(IList<string> fileNames, [MarshalAs(UnmanagedType.U1)]bool processFeaturesFlag)
        {
            foreach (string fn in fileNames)
            {
                AddPCMFile(fn, processFeaturesFlag, false, false, true);
            }
            GC.KeepAlive(this);
        }

        public void AddPCMFiles(IList<string> fileNames)
        {
            AddPCMFiles(fileNames, true);
        }

        /// <summary>
        /// Appends a new entry without checking whether the file exists or is already listed, so a
        /// duplicate name creates a second entry.
        /// </summary>
        public void AddPCMFile(string fileName,
            [MarshalAs(UnmanagedType.U1)]bool processFeaturesFlag,
            [MarshalAs(UnmanagedType.U1)]bool excludeFromNormalICPFlag,
            [MarshalAs(UnmanagedType.U1)]bool flipNormals,
            [MarshalAs(UnmanagedType.U1)]bool allowResampling)
        {
            ManagedGlobals.logger.Debug("AddPCMFile: {0}, features = {1}, exclude = {2}, flip = {3}, resample = {4}",
                        fileName, processFeaturesFlag, excludeFromNormalICPFlag, flipNormals, allowResampling);
            Entry entry = new Entry();
            entry.FileName = fileName;
            entry.ProcessFeaturesFlag = processFeaturesFlag;
            entry.ExcludeFromNormalICP = excludeFromNormalICPFlag;
            entry.FlipNormals = flipNormals;
            entry.AllowResampling = allowResampling;
            m_entries.Add(entry);
            GC.KeepAlive(this);
        }

        public void AddPCMFile(string fileName,
            [MarshalAs(UnmanagedType.U1)]bool processFeaturesFlag,
            [MarshalAs(UnmanagedType.U1)]bool excludeFromNormalICPFlag,
            [MarshalAs(UnmanagedType.U1)]bool flipNormals)
        {
            // The shorter overloads fill the missing flags with false for exclusion and flipping,
            // and true for features and resampling.
            AddPCMFile(fileName, processFeaturesFlag, excludeFromNormalICPFlag, flipNormals, true);
        }

        public void AddPCMFile(string fileName,
            [MarshalAs(UnmanagedType.U1)]bool processFeaturesFlag,
            [MarshalAs(UnmanagedType.U1)]bool excludeFromNormalICPFlag)
        {
            AddPCMFile(fileName, processFeaturesFlag, excludeFromNormalICPFlag, false, true);
        }

        public void AddPCMFile(string fileName,
            [MarshalAs(UnmanagedType.U1)]bool processFeaturesFlag)
        {
            AddPCMFile(fileName, processFeaturesFlag, false, false, true);
        }

        public void AddPCMFile(string fileName)
        {
            AddPCMFile(fileName, true, false, false, true);
        }

        public override ViewerObject AddObjectToViewCtrl(AxSO_3DVControl view)
        {
            // The translation is the negated object centre, so multiplying it into each new scan's
            // transform shifts the object's centre to the origin.
            float centerXToSet = -CenterX;
            float centerYToSet = -CenterY;
            float centerZToSet = -CenterZ;
            Matrix4f scanTrafoToSet = new Matrix4f();
            scanTrafoToSet.SetIdentity();
            scanTrafoToSet.SetTranslation(centerXToSet, centerYToSet, centerZToSet);

            // Files must be registered with the cache before BatchReadWriteLock can lock them.
            AddFilesToCache();
            // The viewer's object count before import marks where the new scan IDs will start.
            int numObjectsBefore = view.GetNumObjects();

            // Read PCMs in parallel.
            List<string> filenames = new List<string>();
            AddFileNamesToList(filenames);
            List<PCMCache.CacheEntry> lockedCacheEntries = new List<PCMCache.CacheEntry>();
            // Fills lockedCacheEntries with the locked entries. The finally block below releases
            // them even if loading or importing throws.
            PCMCache.Instance().BatchReadWriteLock(filenames, lockedCacheEntries);
            try
            {
                PCMCache.Instance().BatchLoad(lockedCacheEntries);
                // Two pointer-sized unmanaged slots are wrapped for the control. After
                // BeginParallelImport, ReadIntPtr takes the pointer stored in each slot, and the
                // slots are freed; only the two read values are kept.
                IntPtr intPtr = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(IntPtr)));
                IntPtr intPtr2 = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(IntPtr)));
                object pcms;
                object ppvResult = null;
                pcms = VariantHelper.OcxInteropFromPointerMTSafe(intPtr2);
                ppvResult = VariantHelper.OcxInteropFromPointerMTSafe(intPtr);
                Stopwatch sw = Stopwatch.StartNew();
                view.BeginParallelImport(ref ppvResult, ref pcms);
                IntPtr pPcmKernels = Marshal.ReadIntPtr(intPtr);
                IntPtr vpScanSegmentDirs = Marshal.ReadIntPtr(intPtr2);
                Marshal.FreeHGlobal(intPtr);
                Marshal.FreeHGlobal(intPtr2);
                try
                {
                    List<Task> tasks = new List<Task>();
                    // One task is started per locked entry. Each gets a tuple with its entry, the
                    // view, both import pointers, its index, the vertex-colour flag and the normal
                    // colour.
                    for (int i = 0; i < lockedCacheEntries.Count; i++)
                    {
                        // Create a Task per scan. This gives the amount of
                        // parallelism desired.  Because Task's are executed
                        // in the ThreadPool, we *don't* have to decide how a
                        // ScanSegments should be created for each task.
                        Tuple<PCMCache.CacheEntry, AxSO_3DVControl, IntPtr, IntPtr, int,
                            bool, int> param = new Tuple<PCMCache.CacheEntry, AxSO_3DVControl,
                            IntPtr, IntPtr, int, bool, int>(lockedCacheEntries[i], view, pPcmKernels, vpScanSegmentDirs, i,
                            this.IgnoreVertexColors, NormalColor);

                        Task task = Task.Factory.StartNew(new Action<object>(this.AddScansConcurrently), param);
                        tasks.Add(task);
                    }
                    // Blocks until every task finishes. A failing task surfaces here as an
                    // AggregateException, after the remaining tasks have also finished.
                    Task.WaitAll(tasks.ToArray());
                }
                finally
                {
                    // EndParallelImport runs even if a task failed, so every BeginParallelImport
                    // is paired with an end call.
                    view.EndParallelImport();
                }

                ManagedGlobals.logger.Debug("Imported object {0} into viewer in {1}", ObjectName, sw.Elapsed.ToString(@"dd\:hh\:mm\:ss\.ff"));
            }
            finally
            {
                PCMCache.Instance().BatchReadWriteUnlock(lockedCacheEntries);
            }
            int numObjectsAdded = view.GetNumObjects() - numObjectsBefore; // This should be Count
            // Fewer added objects than entries is only logged as a warning; the method continues
            // with the scans that were added.
            if (numObjectsAdded < Count)
            {
                ManagedGlobals.logger.Warn("Object {0} consists of {1} PCMs, but viewer accepted only {2} of them.",
                    ObjectName, Count, numObjectsAdded);
            }
            // Set scan trafos.
            List<int> scanIDs = new List<int>();

            // Assumes the new scans have consecutive IDs starting at the old count. For example, 5
            // objects before and 3 added gives IDs 5, 6 and 7, each shifted by the centring
            // transform.
            int lastScanID = numObjectsBefore;
            int numAdded = numObjectsAdded;
            while (numAdded > 0)
            {
                scanIDs.Add(lastScanID);
                ViewerObject.MultScanTrafo(view, lastScanID, scanTrafoToSet);
                lastScanID++;
                numAdded--;
            }
            ViewerObject vco = new ViewerObject(view, scanIDs, ObjectName);
            vco.Color = NormalColor; // Important: Before setting the color of any scan in the viewer object!
            GC.KeepAlive(this);
            return vco;
        }

        public override float PickPointSphereRadius()
        {
            // A constant radius of 1, independent of the object's data.
            return 1.0f;
        }

        public override Object Clone()
        {
            var ret = base.Clone() as PCMRegistrationObjectDesc;
            // Replaces the list with clones of each entry, so flag changes on the copy do not
            // reach the original's Entry objects.
            ret.m_entries = new List<Entry>();
            for (var i = 0; i < this.m_entries.Count; ++i)
            {
                ret.m_entries.Add(this.m_entries[i].Clone() as Entry);
            }

            GC.KeepAlive(this);
            return ret;
        }

        /// <summary>
        /// Adds all PCMs of this object to the PCMCache.
        /// </summary>
        public void AddFilesToCache()
        {
            foreach (Entry entry in m_entries)
            {
                // The resampling and flip flags go with each file, so the cache receives each
                // entry's current settings.
                PCMCache.Instance().
                    Add(entry.FileName, entry.AllowResampling, entry.FlipNormals);
            }
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Registers every file, then holds the read/write locks only around BatchLoad and releases
        /// them in finally, even when loading throws.
        /// </summary>
        public void LoadFilesIntoCache(ManualResetEventSlim abortFlag)
        {
            int i = 0;
            List<string> fileNames = new List<string>();
            while (i < this.Count)
            {
                fileNames.Add(m_entries[i].FileName);
                PCMCache.Instance().Add(m_entries[i].FileName,
                    m_entries[i].AllowResampling,
                    m_entries[i].FlipNormals);
                ++i;
            }
            List<PCMCache.CacheEntry> lockedCacheEntries = new List<PCMCache.CacheEntry>();
            PCMCache.Instance().BatchReadWriteLock(fileNames, lockedCacheEntries);
            try
            {
                PCMCache.Instance().BatchLoad(lockedCacheEntries);
            }
            finally
            {
                PCMCache.Instance().BatchReadWriteUnlock(lockedCacheEntries);
            }
            GC.KeepAlive(this);
        }

        public void LoadFilesIntoCache()
        {
            LoadFilesIntoCache(null);
        }

        public void RemoveFilesFromCache()
        {
            List<string> fileNames = new List<string>();
            AddFileNamesToList(fileNames);
            foreach (string fn in fileNames)
            {
                // Removes only the cache entries; the entry list and the files on disk stay as
                // they are.
                PCMCache.Instance().Remove(fn);
            }
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Base for big-operation parameters: pixel skips from the constructor, a point total
        /// starting at 0, a default mask value of false, and no abort flag.
        /// </summary>
        private class BigOpParams
        {
            public int skipPixelsX;
            public int skipPixelsY;
            public int totalNumPts;
            public bool defaultMaskValue;
            public ManualResetEventSlim abortFlag;

            public BigOpParams(int skip_pixels_x, int skip_pixels_y)
            {
                this.skipPixelsX = skip_pixels_x;
                this.skipPixelsY = skip_pixels_y;
                this.totalNumPts = 0;
                this.defaultMaskValue = false;
                this.abortFlag = null;
            }
        }
        /// <summary>
        /// Record describing one scan import: file, scan ID, outcome, transform, resampling and
        /// flip flags, and pixel skip.
        /// </summary>
        private class AddScanParams
        {
            public string FileName { get; set; }
            public int ScanID { get; set; }
            public bool Succeeded { [return: MarshalAs(UnmanagedType.U1)] get; [param: MarshalAs(UnmanagedType.U1)] set; }
            public Matrix4f Trafo { get; set; }
            public bool AllowResampling { [return: MarshalAs(UnmanagedType.U1)] get; [param: MarshalAs(UnmanagedType.U1)] set; }
            public bool FlipNormals { [return: MarshalAs(UnmanagedType.U1)] get; [param: MarshalAs(UnmanagedType.U1)] set; }
            public int SkipPixels { get; set; }
        }
        #endregion
    }
}
