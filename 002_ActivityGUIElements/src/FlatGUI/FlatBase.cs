using System;
using System.Drawing.Drawing2D;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using SO_Resources;
using RalsaVia;
using RaltaTor;
using Image = System.Drawing.Image;
using Pen = System.Drawing.Pen;
using Size = System.Drawing.Size;
using SO_Text;

namespace ActivityGUIElements.FlatGUI
{
    #region Enums
    /// <summary>
    /// Flags enum for specifying borders
    /// </summary>
    [FlagsAttribute]
    public enum Borders
    {
        // The same value "0" may not appear twice.
        None = 1,
        /// <summary>
        /// All is a separate bit, not the union of Left, Right, Top and Bottom. Setting those four
        /// does not set All.
        /// </summary>
        All = 2,
        Left = 4,
        Right = 8,
        Top = 16,
        Bottom = 32      
    }

    /// <summary>
    /// Flags enum for specifying properties
    /// </summary>
    [FlagsAttribute]
    public enum Effects
    {
        None = 0,
        /// <summary>
        /// NoEffects is bit 1 rather than 0, so it can be combined with other effects and must be
        /// checked like any other flag.
        /// </summary>
        NoEffects = 1,
        SurroundingCircleAroundIcon = 2,
        DarkenOnDisabled = 4,
        IconResize = 8,
        FitHeightToText = 16,

        /// <summary>
        /// a thin border will be shown if the control has focus
        /// </summary>
        ShowFocusBorder = 32,
        HorizontalColorSplit = 64,
        RoundedCorner = 128,
        
        /// <summary>
        /// the icon will be centered within the lower half (in vertical direction)
        /// of the control, and 
        /// </summary>
        IconCenteredAndOffset = 256,

        /// <summary>
        /// Resize Icon to the control size
        /// </summary>
        IconResizeToControl = 512,

        /// <summary>
        /// Darkens the background of the control if selected is set to false
        /// </summary>
        DarkenOnNotSelected =1024,
        /// <summary>
        /// The vertical-only and horizontal-only centring bits are independent of
        /// IconCenteredAndOffset.
        /// </summary>
        IconCenteredVAndOffset = 2048,
        IconCenteredHAndOffset = 4096,

        /// <summary>
        /// Sets whether the control the menu indicator is shown.
        /// </summary>
        DrawMenuIndicator = 8192,
        /// <summary>
        /// when recoloring icons, use
        /// multiplicative blending - result =(I*R)
        /// instead of additive blending - result = H*I + M*R + none*T
        /// as described here:
        /// https://stackoverflow.com/questions/3536483/changing-lightness-of-a-texture-in-xna-4-0
        /// NOTE: additive blending allows for re-inverting an icon that it is supposed to be inversed of 
        /// its original design and TintOrShade should therefore be used if possible. Otherwise, graying out
        /// the light part of an icon by passing it through RecolorIcon will/may result in coloring it with black!
        /// </summary>
        MultiplicativeRecoloring = 16384, 
        /// <summary>
        /// Each value is a distinct power of two, so every effect can be combined freely with the
        /// others.
        /// </summary>
        ProperAlphaBlendingDarkening = 32768, // during darkening, if the icon has an alpha channel, we can respect it by weighing in the original icon image according to it's transparency
        /// <summary>
        /// Glow also exists as Behavior.GlowOnMouseOver, with a different bit value. The two enums
        /// are not interchangeable by number.
        /// </summary>
        GlowOnMouseOver = 65536,
        DarkenIconOnDisabled = 131072,
        InvertIconColors = 262144,
        AddForegroundColor = 524288,
        AddMouseOverColor = 1048576
    }

    /// <summary>
    /// Progress of a height detection, from off through starting to running. Plain enum, not flags.
    /// </summary>
    public enum HeightSelectionState
    {
        Off=0,
        Starting = 1,
        Running = 2
    
    }
    /// <summary>
    /// HeightSource Enum using for detecting proper source of height value
    /// Unset - height value not yet set
    /// Default - default height value from ActionControl
    /// Manual - user input
    /// AutomaticHeightDetermination - SelectPatientToUpgradeControl_HeightAdjustment,./// SelectLogFileToUpgradeControl_HeightAdjustment
    /// </summary>
    public enum HeightSource
    {
        /// <summary>
        /// Value not set
        /// </summary>
        Unset = 0,
        /// <summary>
        /// Default value from ActionControl or ActionControl constructor
        /// </summary>
        Default = 1,
        /// <summary>
        /// Height value set manually
        /// </summary>
        Manual = 2,
        /// <summary>
        /// Height value determined automatically
        /// </summary>
        AutomaticHeightDetermination = 3
    }


    /// <summary>
    /// Flags enum for specifying behavior
    /// </summary>
    [FlagsAttribute]
    public enum Behavior
    {
        // The same value "0" may not appear twice.
        Normal = 1,
        /// <summary>
        /// Both DisableInsteadOfHide and HideInsteadOfDisable are separate bits, so nothing stops
        /// both from being set at once.
        /// </summary>
        DisableInsteadOfHide = 2,
        HideInsteadOfDisable = 4,
        NoMouseOverColorSwitch = 8,


        /// <summary>
        /// if set to true, an icon glows up when the mouse is over it, i.e. the icon is overlayed with a usually white image such, that the lighter parts of the icon are brightend
        /// </summary>
        GlowOnMouseOver=16
        
    }
    #endregion

    #region Interfaces
    /// <summary>
    /// Controls exposing a border selection, its sizes and its colour.
    /// </summary>
    public interface IBordered
    {
        BorderSizes BorderSizes { get; set; }
        Borders Borders { get; set; }
        Color BorderColor { get; set; }
    };
    /// <summary>
    /// Controls that can switch between a collapsed size and a full size.
    /// </summary>
    public interface ICollapsableControl
    {
        bool Collapse { get; set; }
        Size CollapsedSize { get; }
        Size UnCollapsedSize { get; }
    }
    #endregion
}
