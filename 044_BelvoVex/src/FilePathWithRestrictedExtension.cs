using System;

namespace BelvoVex
{
    /// <summary>
    /// A file path whose filename must carry one given extension: a path that has it is used as
    /// provided, any other path gets the extension appended to its filename.
    /// </summary>
    public class FilePathWithRestrictedExtension : FilePath
    {
        public FilePathWithRestrictedExtension (string pathToFile, string requiredExtension, string description)
            : base (withRequiredExtension (pathToFile, requiredExtension))
        {
        }

        public FilePathWithRestrictedExtension (FolderPath pathToFolder, string filename, string requiredExtension, string description)
            : base (pathToFolder, withRequiredExtension (filename, requiredExtension))
        {
        }

        private static string withRequiredExtension (string path, string requiredExtension)
        {
            // A null path is passed on for the base class to reject.
            if (null == path)
                return null;
            string sPath = path.Trim ();
            return string.Equals (System.IO.Path.GetExtension (sPath), requiredExtension, StringComparison.OrdinalIgnoreCase) ? sPath : sPath + requiredExtension;
        }
    }
}
