/*
 * Maps texture scan modes to localized display text from the shared resource manager, and chooses
 * the default mode from application settings together with the modes the current device offers.
 */
using System.ComponentModel;
using System.Linq;
using SO.ApplicationSettings;
using SO.ApplicationSettings.Properties;
using SO.Resources;

namespace SO.ScannerInfo
{
    /// <summary>
    ///     <see cref="TextureScanMode"/> extension methods, used for readability.
    /// </summary>
    public static class TextureScanModeExtension
    {
        private static readonly ResourceManager s_resources = ResourceManager.Instance;
        
        public static string Description(this TextureScanMode val)
        {
            switch (val)
            {
                case TextureScanMode.Disabled: return s_resources.Disabled;
                case TextureScanMode.Monochrome: return s_resources.Monochrome;
                case TextureScanMode.Colored: return s_resources.Colored;
                // White, and any value outside the three listed modes, has no localized text and
                // yields null.
                default: return null;
            }
        }


        public static TextureScanMode GetDefault()
        {
            if (Settings.Default.EnableScanTexture)
            {
                // Colored needs both settings flags and device support, e.g. colour enabled on a
                // device without Colored falls back to Monochrome.
                if (Settings.Default.EnableScanColorTexture && DeviceInfo.Current.AvailableTextureScanModes().Contains(TextureScanMode.Colored))
                {
                    return TextureScanMode.Colored;
                }
                return TextureScanMode.Monochrome;
            }
            return TextureScanMode.Disabled;
        }
    }

    /// <summary>
    /// Enum delimiting types of <see cref="TextureScanMode"/>.
    /// </summary>
    public enum TextureScanMode
    {
        /// <summary>
        /// These attributes hold fixed strings, while Description() returns localized resource text
        /// instead.
        /// </summary>
        [Description("Disabled")] Disabled,
        [Description("Monochrome")] Monochrome,
        [Description("Colored")] Colored,
        /// <summary>
        /// White has no Description attribute and is never chosen by GetDefault.
        /// </summary>
        White,
    }

    /// <summary>
    /// Enum delimiting types of <see cref="HolderTypes"/>.
    /// </summary>
    [System.Serializable]
    public enum HolderTypes
    {
        ImpressionHolderFlat = 0,
        ImpressionHolderTilted30DegreeBackwards = 1
    }
}
