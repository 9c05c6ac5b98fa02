/*
 * Holds the settings for one scan: texture, camera, layer, strategy, presentation and holder
 * choices, plus an optional Z position. Camera binning and scan mode start from Settings values,
 * read when each instance is created.
 */
using SO.ScannerInfo;
using MelbeRix;
namespace Tools
{
    public class ScanInfo
    {
    public ScanInfo()
		{ }
    public TextureScanMode TextureMode { get; set; }
    /// <summary>
    /// Copied from Settings at construction, so later changes to Settings do not reach an existing
    /// instance.
    /// </summary>
    public CameraBinning BinningMode { get; set; } = Settings.CameraBinningMode;
    public CameraScanMode CameraMode { get; set; } = Settings.DefaultCameraScanMode;
    public ScanLayerType ScanLayer { get; set; }
    public bool SingleShotMode { get; set; }
		public string ScanStrategy { get; set; }
    /// <summary>
    /// Null means no Z position was chosen.
    /// </summary>
    public float? ScanZPosition { get; set; }
    public PresentationType PresentationMode { get; set; } = PresentationType.Undefined;
    /// <summary>
    /// Nullable, so null means no holder type was set; TextureMode and ScanLayer have no
    /// initializer and start at their enum's zero value.
    /// </summary>
    public HolderTypes? HolderType { get; set; }
    }
}
