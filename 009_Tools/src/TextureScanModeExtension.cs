/*
 * Maps a TextureScanMode value to its localized display text from the shared resource manager
 * singleton.
 */
namespace Tools
{
    public static class TextureScanModeExtension
    {
        /// <summary>
        /// The <see cref="SO.Resources.ResourceManager" /> singleton
        /// instance used to obtain gui localizations.
        /// </summary>
        private static readonly SO.Resources.ResourceManager s_resources = SO.Resources.ResourceManager.Instance;

        public static string Description(this TextureScanMode val)
        {
            switch (val)
            {
                case TextureScanMode.Disabled: return s_resources.Disabled;
                case TextureScanMode.Monochrome: return s_resources.Monochrome;
                case TextureScanMode.Colored: return s_resources.Colored;
                // Any other mode, including unnamed numeric values cast to the enum, returns null,
                // so callers must handle a missing text.
                default: return null;
            }
        }
    }
}
