/*
 * Enumerations of output mesh file formats and user interface themes.
 */
namespace SO.ApplicationSettings.Enumerations
{
    public enum OutputFormatTypes
    {
        STL,
        PLY,
        None
    }
    public enum ThemeTypes
    {
        Default,
        Dark,
        Light
    }
}
