/*
 * Exposes the scan-processing engine as static calls that return PAGRetVal codes. Some are
 * P/Invoke declarations into SO_ScanProcessingV7.dll; others are managed methods that forward to
 * AlneVik.Module1 or AlneVik.ScanProcessor and cast the integer they return to PAGRetVal. Data
 * lives in the engine as objects named by integer IDs: add, load and execute calls hand back an ID
 * through an out parameter, and later matching, hole, filter, write and delete calls take that ID.
 * Several read-backs work in two steps, first a call that reports counts, then a call that fills
 * arrays the caller has allocated at those sizes.
 */
using System;
using System.Runtime.InteropServices;

namespace ActivityControl
{
    /// <summary>
    /// This class serves as a wrapper for all scan to scan operations
    /// </summary>
    public static class PagodaLibWrapper
    {
        // These are the return values of the most commonly called functions, so it seems
        // to be naural that the error code which references these constants is declared
        // inside the wrapper itself.
        /// <summary>
        /// These are the return values of the PAGODA library
        /// </summary>
        public enum PAGRetVal
        {
            /// <summary>
            /// Zero is success and every other named value is a failure kind. The forwarding
            /// methods cast the engine's integer straight to this enum, so an integer outside 0 to
            /// 18 becomes an unnamed value rather than an exception; callers should compare against
            /// PAG_OK instead of relying on a switch over the names.
            /// </summary>
            PAG_OK = 0,
            PAG_DLL_LOCKED = 1,
            PAG_INVALID_KEY = 2,
            PAG_INVALID_PARAMS = 3,
            PAG_INVALID_RESULT = 4,
            PAG_ADDDATA_FAILED = 5,
            PAG_MATCHING_FAILED = 6,
            PAG_MESHING_FAILED = 7,
            PAG_FILLHOLE_FAILED = 8,
            PAG_CANCELLED = 9,
            PAG_MEMORY_EXCEPTION = 10,
            PAG_UNKNOWN_EXCEPTION = 11,
            PAG_INVALID_CONDITION = 12,
            PAG_WAXUPALIGN_FAILED = 13,
            PAG_WAXUPDIFF_FAILED = 14,
            PAG_WRITERESULT_FAILED = 15,
            PAG_OOCMODE_FAILED = 16,
            PAG_SUBTRACTMESH_FAILED = 17,
            /// <summary>
            /// The values run without gaps from 0 to 18 and must stay equal to the codes the engine
            /// returns, because they are produced by casting, not by mapping.
            /// </summary>
            PAG_PROCESSING_FAILED = 18
        }
        // Definition of progress callback function
        public delegate int PAGProgressCallbackProc(int iProgress, IntPtr userData);
        // This section contains the wrapper functions

        public static PAGRetVal PAGDLL_AddScan(
            int iSizeX,
            int iSizeY,
            [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 0, ArraySubType = UnmanagedType.R4)] float[] fCoords,
            [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 0, ArraySubType = UnmanagedType.R4)] float[] fConfs,
            [MarshalAs(UnmanagedType.LPArray, SizeConst = 16, ArraySubType = UnmanagedType.R4)] float[] fTrafo,
            [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 0, ArraySubType = UnmanagedType.U4)] uint[] iColor,
            int iSkipVal,
            float fCylRad,
            float fCylTop,
            int iDoCylTop,
            float fCylBottom,
            int iDoCylBottom,
            [MarshalAs(UnmanagedType.LPArray, SizeConst = 3, ArraySubType = UnmanagedType.R4)] float[] fClippingPlanePoint,
            [MarshalAs(UnmanagedType.LPArray, SizeConst = 3, ArraySubType = UnmanagedType.R4)] float[] fClippingPlaneNrv,
            int iDoClippingPlane,
            float fConfFilter,
            int iBorderFilter,
            out int iID)
        {
            // The engine takes the scan as a cloud of points placed by the scan's transformation.
            float[] points = (float[])fCoords.Clone();
            // fCoords was cloned just above, so the in-place transform leaves the caller's array
            // untouched; a null fTrafo skips the transform and the points go in unchanged, while a
            // null fCoords already throws at the Clone.
            if (fTrafo != null)
                new RaltaTor.SimpleTrafo(fTrafo).transformInPlace(points);
            // The engine receives the grid's point count, the transformed copy, the confidences,
            // the colours and fConfFilter, with null for normals; for example a 640 by 480 grid
            // gives 307200 points. The new cloud's ID comes back in iID.
            return (PAGRetVal)AlneVik.Module1.PAGDLL_AddCloudData(iSizeX * iSizeY, points, null, fConfs, iColor, fConfFilter, out iID);
        }

        /// <summary>
        /// Goes straight into the native library, unlike AddScan, so fTrafo is handed to the engine
        /// as it is rather than applied here; iID names the scan whose data is replaced.
        /// </summary>
        [DllImport("SO_ScanProcessingV7.dll", CharSet = CharSet.Ansi)]
        public static extern PAGRetVal PAGDLL_ReplaceScanData(
            int iID,
            int iSizeX,
            int iSizeY,
            [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 0, ArraySubType = UnmanagedType.R4)] float[] fCoords,
            [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 0, ArraySubType = UnmanagedType.R4)] float[] fConfs,
            [MarshalAs(UnmanagedType.LPArray, SizeConst = 16, ArraySubType = UnmanagedType.R4)] float[] fTrafo,
            [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 0, ArraySubType = UnmanagedType.U4)] uint[] iColor,
            int iSkipVal,
            float fCylRad,
            float fCylTop,
            int iDoCylTop,
            float fCylBottom,
            int iDoCylBottom,
            [MarshalAs(UnmanagedType.LPArray, SizeConst = 3, ArraySubType = UnmanagedType.R4)] float[] fClippingPlanePoint,
            [MarshalAs(UnmanagedType.LPArray, SizeConst = 3, ArraySubType = UnmanagedType.R4)] float[] fClippingPlaneNrv,
            int iDoClippingPlane,
            float fConfFilter,
            int iBorderFilter);

        /// <summary>
        /// Hands a 16-float transform to the engine for the scan with this ID; the array must hold
        /// at least 16 elements because the marshaller sends a fixed 16.
        /// </summary>
        [DllImport("SO_ScanProcessingV7.dll", CharSet = CharSet.Ansi)]
        public static extern PAGRetVal PAGDLL_TrafoScan(
            int iID,
            [MarshalAs(UnmanagedType.LPArray, SizeConst = 16, ArraySubType = UnmanagedType.R4)] float[] fTrafo);

        /// <summary>
        /// iNumScans must match the length of iIDs. bPerformClipping is marshalled as I1, a single
        /// byte, which differs from the four-byte Bool used by RemoveJawCollision.
        /// </summary>
        [DllImport("SO_ScanProcessingV7.dll", CharSet = CharSet.Ansi)]
        public static extern PAGRetVal PAGDLL_CalcClippingPlane(
            int iNumScans,
            [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 0, ArraySubType = UnmanagedType.I4)] int[] iIDs,
            float fClippingDepth,
            [MarshalAs(UnmanagedType.LPArray, SizeConst = 3, ArraySubType = UnmanagedType.R4)] float[] fClippingPlanePoint,
            [MarshalAs(UnmanagedType.LPArray, SizeConst = 3, ArraySubType = UnmanagedType.R4)] float[] fClippingPlaneNrv,
            [MarshalAs(UnmanagedType.I1)] bool bPerformClipping);


        /// <summary>
        /// Native cloud import; AddScan does not use this declaration but the AlneVik method of the
        /// same name. The SizeConst of 0 gives the marshaller no length, so iNumPts alone tells the
        /// engine how much of each array to read.
        /// </summary>
        [DllImport("SO_ScanProcessingV7.dll", CharSet = CharSet.Ansi)]
        public static extern PAGRetVal PAGDLL_AddCloudData(
            int iNumPts,
            [MarshalAs(UnmanagedType.LPArray, SizeConst = 0, ArraySubType = UnmanagedType.R4)] float[] fCoords,
            [MarshalAs(UnmanagedType.LPArray, SizeConst = 0, ArraySubType = UnmanagedType.R4)] float[] fNrvs,
            [MarshalAs(UnmanagedType.LPArray, SizeConst = 0, ArraySubType = UnmanagedType.R4)] float[] fConfs,
            [MarshalAs(UnmanagedType.LPArray, SizeConst = 0, ArraySubType = UnmanagedType.U4)] uint[] iColor,
            float fConfFilter,
            out int iID);

        /// <summary>
        /// Forwards every argument to AlneVik and returns the new mesh object's ID through iID.
        /// </summary>
        public static PAGRetVal PAGDLL_AddMeshData(
            int iNumPts,
            int iNumTris,
            [MarshalAs(UnmanagedType.LPArray, SizeConst = 0, ArraySubType = UnmanagedType.R4)] float[] fPtsCoord,
            [MarshalAs(UnmanagedType.LPArray, SizeConst = 0, ArraySubType = UnmanagedType.I4)] int[] iTriPtIdx,
            [MarshalAs(UnmanagedType.LPArray, SizeConst = 0, ArraySubType = UnmanagedType.U4)] uint[] iColor,
            out int iID) => (PAGRetVal)AlneVik.Module1.PAGDLL_AddMeshData(iNumPts, iNumTris, fPtsCoord, iTriPtIdx, iColor, out iID);

        /// <summary>
        /// Calls the same AlneVik AddMeshData method with the same arguments as AddMeshData above,
        /// so the two methods behave identically.
        /// </summary>
        public static PAGRetVal PAGDLL_SetTriMeshData(
            int iNumPts,
            int iNumTris,
            [MarshalAs(UnmanagedType.LPArray, SizeConst = 0, ArraySubType = UnmanagedType.R4)] float[] fPtsCoord,
            [MarshalAs(UnmanagedType.LPArray, SizeConst = 0, ArraySubType = UnmanagedType.I4)] int[] iTriPtIdx,
            [MarshalAs(UnmanagedType.LPArray, SizeConst = 0, ArraySubType = UnmanagedType.U4)] uint[] iColor,
            out int iID) => (PAGRetVal)AlneVik.Module1.PAGDLL_AddMeshData(iNumPts, iNumTris, fPtsCoord, iTriPtIdx, iColor, out iID);

        /// <summary>
        /// The file name is converted to an ANSI string, so characters outside the system ANSI code
        /// page cannot be represented; on success iID names the loaded mesh.
        /// </summary>
        [DllImport("SO_ScanProcessingV7.dll", CharSet = CharSet.Ansi)]
        public static extern PAGRetVal PAGDLL_LoadTriangleMesh(
            [MarshalAs(UnmanagedType.LPStr)] string strFileName,
            out int iID);

        /// <summary>
        /// Reports the point and triangle counts of the object with this ID, which are the sizes
        /// the caller needs before allocating arrays for GetTriMeshData.
        /// </summary>
        public static PAGRetVal PAGDLL_GetTriMeshInfo(
            int iID,
            out int iNumPts,
            out int iNumTris) => (PAGRetVal)AlneVik.Module1.PAGDLL_GetTriMeshInfo(iID, out iNumPts, out iNumTris);

        /// <summary>
        /// Fills caller-allocated arrays through AlneVik with point coordinates, triangle point
        /// indices and colours for the given ID; only those three arrays and the ID are passed on.
        /// </summary>
        public static PAGRetVal PAGDLL_GetTriMeshData(
            int iID,
            [MarshalAs(UnmanagedType.LPArray, SizeConst = 0, ArraySubType = UnmanagedType.R4)] float[] fPtsCoord,
            [MarshalAs(UnmanagedType.LPArray, SizeConst = 0, ArraySubType = UnmanagedType.R4)] float[] fPtsNrv,
            [MarshalAs(UnmanagedType.LPArray, SizeConst = 0, ArraySubType = UnmanagedType.R4)] float[] fTriNrv,
            [MarshalAs(UnmanagedType.LPArray, SizeConst = 0, ArraySubType = UnmanagedType.I4)] int[] iTriPtIdx,
            [MarshalAs(UnmanagedType.LPArray, SizeConst = 0, ArraySubType = UnmanagedType.U4)] uint[] iColor) => (PAGRetVal)AlneVik.Module1.PAGDLL_GetTriMeshData(iID, fPtsCoord, iTriPtIdx, iColor);

        /// <summary>
        /// Wraps the file name in BelvoVex.FilePath and writes the object through
        /// AlneVik.ScanProcessor, casting its integer result to a PAGRetVal.
        /// </summary>
        public static PAGRetVal PAGDLL_WriteResultMesh(
            int iID,
            [MarshalAs(UnmanagedType.LPStr)] string strFileName) => (PAGRetVal)AlneVik.ScanProcessor.writeResultMesh(iID, new BelvoVex.FilePath(strFileName));

        /// <summary>
        /// Forwards the ID to AlneVik's delete call and returns its result as a PAGRetVal.
        /// </summary>
        public static PAGRetVal PAGDLL_DeleteObject(int iID) => (PAGRetVal)AlneVik.Module1.PAGDLL_DeleteObject(iID);

        /// <summary>
        /// Native call with no arguments; it acts on the native library's whole data set rather
        /// than on one ID.
        /// </summary>
        [DllImport("SO_ScanProcessingV7.dll", CharSet = CharSet.Ansi)]
        public static extern PAGRetVal PAGDLL_ClearAllData();

        /// <summary>
        /// Passes the key through to AlneVik unchanged; PAG_DLL_LOCKED and PAG_INVALID_KEY are the
        /// codes in this enum that relate to a key.
        /// </summary>
        public static PAGRetVal PAGDLL_UnlockDLL(int iKey) => (PAGRetVal)AlneVik.Module1.PAGDLL_UnlockDLL(iKey);

        /// <summary>
        /// iOn is an integer switch, and the log file name is marshalled as an ANSI string like
        /// LoadTriangleMesh's.
        /// </summary>
        [DllImport("SO_ScanProcessingV7.dll", CharSet = CharSet.Ansi)]
        public static extern PAGRetVal PAGDLL_EnableLogging(
            int iOn,
            [MarshalAs(UnmanagedType.LPStr)] string strFileName);

        /// <summary>
        /// Forwards the thread count to AlneVik unchanged; any range check is left to AlneVik.
        /// </summary>
        public static PAGRetVal PAGDLL_SetNumThreads(int iNumThreads) => (PAGRetVal)AlneVik.Module1.PAGDLL_SetNumThreads(iNumThreads);

        /// <summary>
        /// fTrafo is In and Out: the caller's 16-float starting transform is sent in and the
        /// engine's result is written back into that same array. The delegate is kept alive by the
        /// runtime only for the duration of the call, so if the engine keeps the pointer longer the
        /// caller must hold its own reference; userData is passed to the callback as given.
        /// </summary>
        [DllImport("SO_ScanProcessingV7.dll", CharSet = CharSet.Ansi)]
        public static extern PAGRetVal PAGDLL_Match2Scans(
            int iSrcID,
            int iDestID,
            float fSearchRadFac,
            int iNumSample,
            [MarshalAs(UnmanagedType.LPArray, SizeConst = 16, ArraySubType = UnmanagedType.R4), In, Out] float[] fTrafo,
            out int iNumCorr,
            out float fAvgDist,
            PAGProgressCallbackProc pProgressProc,
            IntPtr userData);

        /// <summary>
        /// iAuxIDs is marshalled as exactly four IDs and must hold at least four elements; fTrafo
        /// is read and written back like Match2Scans'.
        /// </summary>
        [DllImport("SO_ScanProcessingV7.dll", CharSet = CharSet.Ansi)]
        public static extern PAGRetVal PAGDLL_Match5Scans(
            int iSrcID,
            int iDestID,
            [MarshalAs(UnmanagedType.LPArray, SizeConst = 4, ArraySubType = UnmanagedType.I4), In] int[] iAuxIDs,
            float fSearchRadFac,
            int iNumSample,
            [MarshalAs(UnmanagedType.LPArray, SizeConst = 16, ArraySubType = UnmanagedType.R4), In, Out] float[] fTrafo,
            PAGProgressCallbackProc pProgressProc,
            IntPtr userData);

        /// <summary>
        /// iIDs and bMaster are parallel arrays of length iNumScans, and each flag goes over as one
        /// byte; for three scans with only the first flagged, iIDs is {a, b, c} and bMaster is
        /// {true, false, false}.
        /// </summary>
        [DllImport("SO_ScanProcessingV7.dll", CharSet = CharSet.Ansi)]
        public static extern PAGRetVal PAGDLL_ExecuteMatching(
            int iNumScans,
            [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 0, ArraySubType = UnmanagedType.I4), In] int[] iIDs,
            [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 0, ArraySubType = UnmanagedType.I1), In] bool[] bMaster,
            float fSearchRadFac,
            out int iNumCorr,
            out float fAvgDist,
            PAGProgressCallbackProc pProgressProc,
            IntPtr userData);

        /// <summary>
        /// Each count parameter comes right before its array, and the SizeParamIndex values 0, 2
        /// and 4 point at iNumLJScans, iNumUJScans and iNumVeScans respectively, so each count must
        /// equal the length of the array that follows it.
        /// </summary>
        [DllImport("SO_ScanProcessingV7.dll", CharSet = CharSet.Ansi)]
        public static extern PAGRetVal PAGDLL_ExecuteOKUKMatching(
            int iNumLJScans,
            [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 0, ArraySubType = UnmanagedType.I4), In] int[] iLJIDs,
            int iNumUJScans,
            [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 2, ArraySubType = UnmanagedType.I4), In] int[] iUJIDs,
            int iNumVeScans,
            [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 4, ArraySubType = UnmanagedType.I4), In] int[] iVeIDs,
            float fSearchRadFac,
            out int iNumCorr,
            out float fAvgDist,
            PAGProgressCallbackProc pProgressProc,
            IntPtr userData);

        /// <summary>
        /// The array is Out only, so the caller must supply a float[16] that the engine fills; its
        /// starting contents are ignored.
        /// </summary>
        [DllImport("SO_ScanProcessingV7.dll", CharSet = CharSet.Ansi)]
        public static extern PAGRetVal PAGDLL_GetScanTrafo(
            int iID,
            [MarshalAs(UnmanagedType.LPArray, SizeConst = 16, ArraySubType = UnmanagedType.R4), Out] float[] fTrafo);

        /// <summary>
        /// Takes the scans, a single iMasterID and both matching and meshing settings, and returns
        /// correspondence count, average distance and the ID of the result object.
        /// </summary>
        [DllImport("SO_ScanProcessingV7.dll", CharSet = CharSet.Ansi)]
        public static extern PAGRetVal PAGDLL_Execute(
            int iNumScans,
            [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 0, ArraySubType = UnmanagedType.I4), In] int[] iScanIDs,
            int iMasterID,
            float fSearchRadFac,
            float fMergeRad,
            float fCylFilterDist,
            int iSplitLimit,
            int iSmoothing,
            float fMeshSearchRadFac,
            float fMeshRelRadFac,
            float fMeshLimRad,
            out int iNumCorr,
            out float fAvgDist,
            out int iResID,
            PAGProgressCallbackProc pProgressProc,
            IntPtr userData);

        /// <summary>
        /// The stump coordinates in fAlignCoords are counted by iNumStumps, apart from the two scan
        /// ID lists; the result comes back as a new ID in iResID.
        /// </summary>
        [DllImport("SO_ScanProcessingV7.dll", CharSet = CharSet.Ansi)]
        public static extern PAGRetVal PAGDLL_ExecuteJawAlign(
            int iNumJawScans,
            [MarshalAs(UnmanagedType.LPArray, SizeConst = 0, ArraySubType = UnmanagedType.I4)] int[] iJawScanIDs,
            int iNumStumpScans,
            [MarshalAs(UnmanagedType.LPArray, SizeConst = 0, ArraySubType = UnmanagedType.I4)] int[] iStumpScanIDs,
            int iNumStumps,
            [MarshalAs(UnmanagedType.LPArray, SizeConst = 0, ArraySubType = UnmanagedType.R4)] float[] fAlignCoords,
            float fSegCylRad,
            float fSearchRadFac,
            float fMergeRad,
            float fCylFilterDist,
            int iSplitLimit,
            int iSmoothing,
            float fMeshSearchRadFac,
            float fMeshRelRadFac,
            float fMeshLimRad,
            out int iResID,
            PAGProgressCallbackProc pProgressProc,
            IntPtr userData);


        /// <summary>
        /// Takes the same meshing settings as Execute but no matching radius and no master, and
        /// reports no correspondences; only the result ID comes back.
        /// </summary>
        [DllImport("SO_ScanProcessingV7.dll", CharSet = CharSet.Ansi)]
        public static extern PAGRetVal PAGDLL_ExecuteMeshing(
            int iNumScans,
            [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 0, ArraySubType = UnmanagedType.I4), In] int[] iScanIDs,
            float fMergeRad,
            float fCylFilterDist,
            int iSplitLimit,
            int iSmoothing,
            float fMeshSearchRadFac,
            float fMeshRelRadFac,
            float fMeshLimRad,
            out int iResID,
            PAGProgressCallbackProc pProgressProc,
            IntPtr userData);


        /// <summary>
        /// Forwards only fMaxArea and iMaxHoleBorderPoints to AlneVik; iID, the callback and
        /// userData are not passed on.
        /// </summary>
        public static PAGRetVal PAGDLL_FillHoles(
            int iID,
            float fMaxArea,
            int iMaxHoleBorderPoints,
            PAGProgressCallbackProc pProgressProc,
            IntPtr userData) => (PAGRetVal)AlneVik.Module1.PAGDLL_FillHoles(fMaxArea, iMaxHoleBorderPoints);


        /// <summary>
        /// iFairing is sent as a plain integer, and progress is reported through the callback with
        /// the caller's userData.
        /// </summary>
        [DllImport("SO_ScanProcessingV7.dll", CharSet = CharSet.Ansi)]
        public static extern PAGRetVal PAGDLL_FillLargeHoles(
            int iID,
            int iFairing,
            PAGProgressCallbackProc pProgressProc,
            IntPtr userData);

        /// <summary>
        /// Reports how many holes the object has, which is the length the caller must allocate
        /// before GetHoleIDs.
        /// </summary>
        [DllImport("SO_ScanProcessingV7.dll", CharSet = CharSet.Ansi)]
        public static extern PAGRetVal PAGDLL_FindHoles(int iID, out int iNumHoles);

        /// <summary>
        /// With a SizeConst of 0 the marshaller knows no length, so iHoleIDs must already have room
        /// for the iNumHoles that FindHoles reported.
        /// </summary>
        [DllImport("SO_ScanProcessingV7.dll", CharSet = CharSet.Ansi)]
        public static extern PAGRetVal PAGDLL_GetHoleIDs(
            int iID,
            [MarshalAs(UnmanagedType.LPArray, SizeConst = 0, ArraySubType = UnmanagedType.I4), Out] int[] iHoleIDs);

        /// <summary>
        /// fHoleDirection must hold at least three floats; iNumPts gives the count the caller needs
        /// to size the array for GetHoleData.
        /// </summary>
        [DllImport("SO_ScanProcessingV7.dll", CharSet = CharSet.Ansi)]
        public static extern PAGRetVal PAGDLL_GetHoleInfo(int iHoleID, out float fArea, out int iNumPts, [MarshalAs(UnmanagedType.LPArray, SizeConst = 3, ArraySubType = UnmanagedType.R4), Out] float[] fHoleDirection);

        /// <summary>
        /// Writes the hole's points into a caller-allocated array sized from the iNumPts that
        /// GetHoleInfo returned for the same hole ID.
        /// </summary>
        [DllImport("SO_ScanProcessingV7.dll", CharSet = CharSet.Ansi)]
        public static extern PAGRetVal PAGDLL_GetHoleData(
            int iHoleID,
            [MarshalAs(UnmanagedType.LPArray, SizeConst = 0, ArraySubType = UnmanagedType.R4), Out] float[] fPtsCoord);

        /// <summary>
        /// Takes hole IDs as returned by GetHoleIDs; iNumHoles must equal the array's length.
        /// </summary>
        [DllImport("SO_ScanProcessingV7.dll", CharSet = CharSet.Ansi)]
        public static extern PAGRetVal PAGDLL_FillMultipleHoles(
            int iNumHoles,
            [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 0, ArraySubType = UnmanagedType.I4), In] int[] iHoleIDs,
            PAGProgressCallbackProc pProgressProc,
            IntPtr userData);


        /// <summary>
        /// Compares two objects named by ID using the two distance limits and returns the
        /// difference as a new object in iResID.
        /// </summary>
        [DllImport("SO_ScanProcessingV7.dll", CharSet = CharSet.Ansi)]
        public static extern PAGRetVal PAGDLL_CalcWaxUpDifference(
            int iStumpID,
            int iWaxUpID,
            float fAlignMaxDist,
            float fDiffMinDist,
            out int iResID);

        /// <summary>
        /// Forwards every argument unchanged to AlneVik and returns the new object's ID through
        /// iResID.
        /// </summary>
        public static PAGRetVal PAGDLL_SubtractMesh(int iStumpID, int iWaxUpID, float fMaxDiff, float fNrvMaxDiff, int iMinSize, out int iResID) => (PAGRetVal)AlneVik.Module1.PAGDLL_SubtractMesh(iStumpID, iWaxUpID, fMaxDiff, fNrvMaxDiff, iMinSize, out iResID);


        /// <summary>
        /// Takes only an object ID and returns a status code.
        /// </summary>
        [DllImport("SO_ScanProcessingV7.dll", CharSet = CharSet.Ansi)]
        public static extern PAGRetVal PAGDLL_HookFilter(int iID);


        /// <summary>
        /// Filters the object in place by ID, using a test distance, an area enlargement and a
        /// split limit, with progress reported through the callback.
        /// </summary>
        [DllImport("SO_ScanProcessingV7.dll", CharSet = CharSet.Ansi)]
        public static extern PAGRetVal PAGDLL_FilterArtifacts(
            int iID,
            float fTestDistance,
            float fAreaEnlargement,
            int iSplitLimit,
            PAGProgressCallbackProc pProgressProc,
            IntPtr userData);

        /// <summary>
        /// Adds a spike angle and a neighbour ring count to the artifact filter settings, with the
        /// same area enlargement, split limit and progress reporting.
        /// </summary>
        [DllImport("SO_ScanProcessingV7.dll", CharSet = CharSet.Ansi)]
        public static extern PAGRetVal PAGDLL_FilterStrongArtifacts(
            int iID,
            float fSpikeAngle,
            int iSpikeNeighborRings,
            float fAreaEnlargement,
            int iSplitLimit,
            PAGProgressCallbackProc pProgressProc,
            IntPtr userData);


        /// <summary>
        /// The engine's verdict comes back as an integer in iCSIResult, separate from the PAGRetVal
        /// status.
        /// </summary>
        [DllImport("SO_ScanProcessingV7.dll", CharSet = CharSet.Ansi)]
        public static extern PAGRetVal PAGDLL_CheckSelfIntersections(int iID, out int iCSIResult);


        /// <summary>
        /// Returns a new result ID and its point count; the caller then sizes the array for
        /// GetIntersectionPointData from iNumPts and passes that result ID.
        /// </summary>
        [DllImport("SO_ScanProcessingV7.dll", CharSet = CharSet.Ansi)]
        public static extern PAGRetVal PAGDLL_CalculateIntersectionPoints(
            int iID1, 
            int iID2, 
            out int iResID, 
            out int iNumPts);

        /// <summary>
        /// Fills a caller-allocated array for the result ID from CalculateIntersectionPoints; the
        /// marshaller knows no length, so the caller must size it.
        /// </summary>
        [DllImport("SO_ScanProcessingV7.dll", CharSet = CharSet.Ansi)]
        public static extern PAGRetVal PAGDLL_GetIntersectionPointData(
            int iID,
            [MarshalAs(UnmanagedType.LPArray, SizeConst = 0, ArraySubType = UnmanagedType.R4), Out] float[] fPtsCoord);

        /// <summary>
        /// bJustDetect is marshalled as a four-byte Win32 BOOL, unlike the one-byte I1 flags
        /// elsewhere in this wrapper. The point counts returned here give the sizes the caller
        /// needs for GetCollisionPointData.
        /// </summary>
        [DllImport("SO_ScanProcessingV7.dll", CharSet = CharSet.Ansi)]
        public static extern PAGRetVal PAGDLL_RemoveJawCollision(
            int iLJID,
            int iUJID,
            float fMoveDistFac,
            float fMaxAllowedRatio,
            float fMaxPenetration,
            float fMaxGapDistance,
            [MarshalAs(UnmanagedType.Bool), In] bool bJustDetect,
            out float fMaxDist,
            out int iNumLowerPts,
            out int iNumUpperPts);

        /// <summary>
        /// The four arrays are parallel and caller-allocated; each needs room for the point count
        /// that RemoveJawCollision reported.
        /// </summary>
        [DllImport("SO_ScanProcessingV7.dll", CharSet = CharSet.Ansi)]
        public static extern PAGRetVal PAGDLL_GetCollisionPointData(
            int iID,
            [MarshalAs(UnmanagedType.LPArray, SizeConst = 0, ArraySubType = UnmanagedType.R4), Out] float[] fPtsCoord,
            [MarshalAs(UnmanagedType.LPArray, SizeConst = 0, ArraySubType = UnmanagedType.R4), Out] float[] fDists,
            [MarshalAs(UnmanagedType.LPArray, SizeConst = 0, ArraySubType = UnmanagedType.I4), Out] int[] iOrgPtIdx,
            [MarshalAs(UnmanagedType.LPArray, SizeConst = 0, ArraySubType = UnmanagedType.I4), Out] int[] iHitTriIdx);

        /// <summary>
        /// Takes a target ID plus iNumScans further scan IDs, together with matching, merging and
        /// smoothing settings and a progress callback.
        /// </summary>
        [DllImport("SO_ScanProcessingV7.dll", CharSet = CharSet.Ansi)]
        public static extern PAGRetVal PAGDLL_StitchScans(
            int iID,
            int iNumScans,
            [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 0, ArraySubType = UnmanagedType.I4), In] int[] iScanIDs,
            float fSearchRadFac,
            float fMergeRad,
            float fCylFilterDist,
            int iSmoothing,
            PAGProgressCallbackProc pProgressProc,
            IntPtr userData);

        /// <summary>
        /// Takes a tolerance and a triangle count as the reduction limits for the object with this
        /// ID, with progress reported through the callback.
        /// </summary>
        [DllImport("SO_ScanProcessingV7.dll", CharSet = CharSet.Ansi)]
        public static extern PAGRetVal PAGDLL_ReduceMesh(
            int iID,
            float fTolerance,
            int iNumTris,
            PAGProgressCallbackProc pProgressProc,
            IntPtr userData);
    }
}
