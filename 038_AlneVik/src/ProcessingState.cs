namespace AlneVik
{
    /// <summary>
    /// State of a processing chain or of the processor that runs one of its jobs.
    /// </summary>
    public enum ProcessingState
    {
        Initial,
        Importing,
        Working,
        Finished,
        Canceled,
        Error
    }

    /// <summary>
    /// How the main program hands the 3D data of a chain over; written into the chain file and
    /// reported back with the progress.
    /// </summary>
    public enum ImportMethod
    {
        Pcm,
        FileImport,
        TempFile,
        ViewCache,
        CacheDirectoryOnly,
        LoadFromPcmFiles,
        NoAdjustment,
        OriginalJawImport,
        OutlineIndexMatch,
        IntersectBsp,
        E_USE_PCM_BBOX
    }

    /// <summary>
    /// Where the executer takes the chain's 3D data from.
    /// </summary>
    public enum InputDataLocation
    {
        Uninitialized,
        ChainDescriptionFile,
        Memory
    }

    /// <summary>
    /// The operation the scan processor is running.
    /// </summary>
    internal enum PagodaOperation
    {
        OPERATION_NONE,
        OPERATION_IMPORTING,
        OPERATION_PAGODA_MATCHING,
        OPERATION_PAGODA_MESHING,
        OPERATION_PAGODA_HOLE_FILLING,
        OPERATION_THINNING,
        OPERATION_EXPORTING,
        OPERATION_ARTICULATING,
        OPERATION_ARTEFACT_FILTERING,
        OPERATION_STRONG_ARTEFACT_FILTERING,
        OPERATION_REMOVE_JAW_COLLISION,
        OPERATION_SUBTRACTION
    }

    /// <summary>
    /// Return codes of the scan-processing engine. The two sets of names stand for the same
    /// native numbers.
    /// </summary>
    public enum PAGRetVal
    {
        OK = 0, PagodaResultValue_Success = 0,
        DLL_IS_LOCKED = 1, PagodaResultValue_ProcessorIsLocked = 1,
        INVALID_KEY = 2, PagodaResultValue_KeyIsInvalid = 2,
        INVALID_PARAMS = 3, PagodaResultValue_ParametersAreInvalid = 3,
        INVALID_RESULT = 4, PagodaResultValue_ResultIsInvalid = 4,
        ADD_DATA_FAILED = 5, PagodaResultValue_MeasurementNoAddValue = 5,
        MATCHING_FAILED = 6, PagodaResultValue_ProcessingFailed = 6,
        MESHING_FAILED = 7, PagodaResultValue_MeshProcessingFailed = 7,
        HOLE_FILLING_FAILED = 8, PagodaResultValue_HoleFillingFailed = 8,
        CANCELED = 9, PagodaResultValue_Canceled = 9,
        MEMORY_FAILURE = 10, PagodaResultValue_Page = 10,
        UNKNOWN_ERROR = 11, PagodaResultValue_Failed = 11,
        INVALID_CONDITION = 12, PagodaResultValue_Condition = 12,
        WAX_UP_ALIGNMENT_FAILED = 13, PagodaResultValue_CloseScan = 13,
        WAX_UP_DIFF_FAILED = 14, PagodaResultValue_Temp = 14,
        WRITE_RESULT_FAILED = 15, PagodaResultValue_WriteFailed = 15,
        OOC_MODE_FAILED = 16, PagodaResultValue_OOC_Init_Failure = 16,
        SUBTRACT_MESH_FAILED = 17, PagodaResultValue_MeshReductionFailed = 17,
        PROCESSING_FAILED = 18
    }
}
