using System;

namespace SO.ApplicationSettings.Enumerations
{
    /// <summary>
    /// Serializable, so renaming or reordering members can break previously saved values.
    /// </summary>
    [Serializable]
    public enum CameraBinningTypes
    {
        /// <summary>
        /// Grabs the camera at full resolution
        /// </summary>
        HighResolution,
        /// <summary>
        /// Grabs the camera at half the resolution
        /// </summary>
        LowResolution,
    }

    /// <summary>
    /// Whether scanning uses only the primary camera or every camera found.
    /// </summary>
    [Serializable]
    public enum DefaultCameraScanTypes
    {
        PrimaryOnly,
        AllAvailable,
    }

    [Serializable]
    public enum DefaultFullImpressionScanTypes
    {
        /// <summary>
        /// Starts with a 360 scan of upper jaw, followed by a 360 scan of lower jaw, followed by an occlusion scan.
        /// </summary>
        FullImpression,
        /// <summary>
        /// Starts with an occlusion scan, followed by a 360 scan of upper jaw, followed by a 360 scan of lower jaw.
        /// </summary>
        FullImpressionInOcclusion,
        /// <summary>
        /// Full Impression scan is disabled. 
        /// </summary>
        Disabled,
        AlwaysAsk,
    }

    [Serializable]
    public enum DefaultPlasterModelScanTypes
    {
        /// <summary>
        /// Starts with a full jaws and full occlusion scan.
        /// </summary>
        TwoJawsInOcclusion,
        /// <summary>
        /// Starts with a combined full jaws and full occlusion scan.
        /// </summary>
        AllIn,
        /// <summary>
        /// Plaster scan is disabled. 
        /// </summary>
        Disabled,
        AlwaysAsk,
        RegisteredJaws,
    }

    /// <summary>
    /// Values are implicit from declaration order, so new members belong at the end to keep stored
    /// numbers valid.
    /// </summary>
    [Serializable]
    public enum DefaultPresentationTypes
    {
        EveryTooth,
        Every2ndTooth,
        MultiDie,
        MultiDiePlus
    }

    [Serializable]
    public enum DentalJobTypes
    {
        PatientBased,
        Multicase,
        Universal,
        Orthodontic
    }

    [Serializable]
    public enum DentalNotationTypes
    {
        FDI,
        UNS,
    }

    [Serializable]
    public enum PlasterTypes
    {
        /// <summary>
        /// For use with bright plasters 
        /// </summary>
        Bright,
        /// <summary>
        /// For use with standard plasters
        /// </summary>
        Standard,
        /// <summary>
        /// Limited ROI for use with known dark plasters 
        /// </summary>
        Dark
    }

    /// <summary>
    /// Explicit values keep stored numbers stable if members are reordered.
    /// </summary>
    [Serializable]
    public enum ProjectedButtonAlignmentTypes
    {
        Left = 0,
        Right = 1
    }

    /// <summary>
    /// Lower numbers mean finer scans: VeryHigh is 0 and Coarse is 3.
    /// </summary>
    [Serializable]
    public enum ScanQualityTypes
    {
        VeryHigh = 0,
        High = 1,
        Normal = 2,
        Coarse = 3,
    }

    /// <summary>
    /// Names the axis order of the mesh after transformation; used with the three sign flags in
    /// MeshTransformation and written by name in its text form.
    /// </summary>
    [Serializable]
    public enum XyzTransformationTypes
    {
        XYZ = 0,
        XZY = 1,
        YXZ = 2,
        YZX = 3,
        ZXY = 4,
        ZYX = 5
    }
}
