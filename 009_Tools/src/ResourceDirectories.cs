using System;

using BelvoVex;
using SO_Reflection;

namespace Tools
{
    public class ResourceDirectories
    {

        public static FolderPath ResourcesDir
        {
            #if !DEBUG
            get { return new FolderPath(SO_App.AppDirectory.Path + "Resources\\"); }
            #elif DEBUG
                get { return new FolderPath(SO_App.AppDirectory.Path + "Resources\\"); }
            #endif
        }

        public static FolderPath UserResourcesDir
        {
            get { return new FolderPath(System.IO.Path.Combine(Environment.GetFolderPath(
                Environment.SpecialFolder.LocalApplicationData), "3D-Scanner", "Resources")); }
        }

        public static FilePath PathToSettingsFile { get { return new FilePath(ResourceDirectories.ResourcesDir, "SystemSettings.xml"); } }

        public static string PathToHardwareDb { get { return new FilePath(ResourceDirectories.ResourcesDir, "HardwareDB.xml").Path; } }

        public static FolderPath ImageResourcesDir { get { return new FolderPath(ResourcesDir.Path + @"Images\"); } }

        /// <summary>
        /// Directory containing the single projection images. The file names denote the position in real time and the
        /// exposure in case of color or laser images.
        /// </summary>
        public static FolderPath ProjectionsResourcesDir { get { return new FolderPath(ImageResourcesDir.Path + @"Projections\"); } }

        public static FolderPath FontsResourcesDir { get { return new FolderPath(ResourcesDir.Path + @"Fonts\"); } }

        /// <summary>
        /// The image folders below the resources folder.
        /// </summary>
        public enum ImageSourceDirectory
        {
            Images,
            Projections,
            Icons,
            ActivityTaskPanel,
            FrameworkResource,
            OemResource,
            Touchscreen,
            UserSelectable,
            Themed,
            Themes,
        }

        /// <summary>
        /// The folder of the images of that kind, relative to the resources folder, without a
        /// separator at its end.
        /// </summary>
        public static string GetResourcesSubFolder(ImageSourceDirectory directory)
        {
            switch (directory)
            {
                case ImageSourceDirectory.Images: return "Images";
                case ImageSourceDirectory.Themed:
                case ImageSourceDirectory.Themes: return "Themes";
                default: return @"Images\" + directory;
            }
        }

        /// <summary>
        /// User-selectable images are kept with the user's resources, the others with the program.
        /// </summary>
        public static FolderPath GetPath(ImageSourceDirectory directory)
        {
            FolderPath root = directory == ImageSourceDirectory.UserSelectable ? UserResourcesDir : ResourcesDir;
            return new FolderPath(System.IO.Path.Combine(root.Path, GetResourcesSubFolder(directory)));
        }

        /// <summary>
        /// The image file named relative to the folder of its kind, e.g. (FrameworkResource,
        /// "TabIcons/UpperJaw.png").
        /// </summary>
        public static FilePath GetPath((ImageSourceDirectory directory, string relativePath) image)
        {
            return new FilePath(System.IO.Path.Combine(GetPath(image.directory).Path, image.relativePath));
        }
    }
}
