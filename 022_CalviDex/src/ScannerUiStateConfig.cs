/*
 * Holds a settable snapshot of scanner UI state, such as touchscreen mode, button visibility,
 * status LED, progress and projected overlays, and builds independent copies of it. Clone copies
 * the value fields directly and rebuilds each nullable collection or path, so null stays null and
 * a filled member gets a fresh container. The copy constructor of PositionMarkList does that
 * rebuilding for the position marks, so the two types form one copy path.
 */
using SO.ApplicationSettings.Enumerations;
using BelvoVex;
using RaltaTor;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using static Tools.ResourceDirectories;

namespace CalviDex
{
    public sealed class PositionMarkList : List<(string? filename, FilePath path, UnitsNet.Length angle, UnitsNet.Length minAngle, UnitsNet.Length maxAngle)>
    {
        public PositionMarkList() { }

        /// <summary>
        /// Copies element by element: a non-null filename goes through string.Copy and a null one
        /// stays null, the path is rebuilt from its Path string, and the three lengths are copied
        /// as values.
        /// </summary>
        public PositionMarkList(IEnumerable<(string? filename, FilePath path, UnitsNet.Length angle, UnitsNet.Length minAngle, UnitsNet.Length maxAngle)> other)
        {
            this.AddRange(other.Select(e => (e.filename != null ? string.Copy(e.filename) : null, new FilePath(e.path.Path), e.angle, e.minAngle, e.maxAngle)));
        }
    }

    /// <summary>
    /// New instances start with ObjectDetection and ProjectedStartButton true, the touchscreen on
    /// Logo, and every optional reference member null.
    /// </summary>
    public sealed class ScannerUiStateConfig
    {
        public bool ObjectDetection { get; set; } = true;
        public bool ObjectAlreadyDetected { get; set; }
        public TouchscreenState TouchscreenState { get; set; } = TouchscreenState.Logo;
        public bool ShowBackButton { get; set; }
        public bool ProjectedStartButton { get; set; } = true;
        public bool ShowReferenceAxesButton { get; set; }
        public CameraBinningTypes? CameraBinning { get; set; }
        public bool? UseGlobalEnhancedScanStrategy { get; set; }
        public ActivityControl.StatusLED StatusLEDState { get; set; }
        public bool KeepInteriorSensorRunningEvenIfUnused { get; set; }
        /// <summary>
        /// Pairs the list of scan tab buttons with a scroll position; the whole pair is null until
        /// it is set.
        /// </summary>
        public (List<(ImageSourceDirectory imageDirectory, string fileName_wo_extension, Bitmap bitmap)> buttons_list, int scroll_pos)? ScrollableScanTabButtons { get; set; } = null;
        public (ImageSourceDirectory imageDirectory, string fileName_wo_extension)? TabIconPath { get; set; } = null;
        public FilePath? CompanyLogo { get; set; } = null;
        public List<(Vector3D pos, Color color, UnitsNet.Length radius)>? ProjectColoredPoints { get; set; } = null;
        public double? ProgressValue { get; set; } = null;
        public PositionMarkList? PositionMarks { get; set; } = null;
        public IDictionary<int, float>? TargetAxesPosition { get; set; } = null;

        /// <summary>
        /// Returns a new instance whose lists, dictionary and paths are new containers, so adding
        /// or removing entries on the copy leaves the original untouched.
        /// </summary>
        public ScannerUiStateConfig Clone()
        {
            // The scroll button list is a new list holding the same Bitmap references, so both
            // configs share those bitmaps. TargetAxesPosition always comes back as a Dictionary,
            // whatever IDictionary type the source held.
            return new ScannerUiStateConfig
            {
                ObjectDetection = this.ObjectDetection,
                ObjectAlreadyDetected = this.ObjectAlreadyDetected,
                TouchscreenState = this.TouchscreenState,
                ShowBackButton = this.ShowBackButton,
                ShowReferenceAxesButton = this.ShowReferenceAxesButton,
                CameraBinning = this.CameraBinning,
                UseGlobalEnhancedScanStrategy = this.UseGlobalEnhancedScanStrategy,
                StatusLEDState = this.StatusLEDState,
                ProjectedStartButton = this.ProjectedStartButton,
                KeepInteriorSensorRunningEvenIfUnused = this.KeepInteriorSensorRunningEvenIfUnused,
                TabIconPath = this.TabIconPath != null ? ((ImageSourceDirectory imageDirectory, string fileName_wo_extension)?)(this.TabIconPath.Value.imageDirectory, (string)this.TabIconPath.Value.fileName_wo_extension.Clone()) : null,
                CompanyLogo = this.CompanyLogo?.Clone(),
                ProjectColoredPoints = this.ProjectColoredPoints != null ? new List<(Vector3D pos, Color color, UnitsNet.Length radius)>(this.ProjectColoredPoints.Select(e => (new Vector3D(e.pos), e.color, e.radius))) : null,
                PositionMarks = this.PositionMarks != null ? new PositionMarkList(this.PositionMarks) : null,
                TargetAxesPosition = this.TargetAxesPosition != null ? new Dictionary<int, float>(this.TargetAxesPosition) : null,
                ProgressValue = this.ProgressValue,
                ScrollableScanTabButtons = this.ScrollableScanTabButtons != null ? (new System.Collections.Generic.List<(ImageSourceDirectory imageDirectory, string fileName_wo_extension, Bitmap bitmap)>(this.ScrollableScanTabButtons.Value.buttons_list), this.ScrollableScanTabButtons.Value.scroll_pos) : null,
            };
        }
    }
}
