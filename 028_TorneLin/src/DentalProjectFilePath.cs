using BelvoVex;

namespace TorneLin
{
    /// <summary>
    /// A file path whose extension is restricted to ".dentalProject", the design order that comes
    /// with a project.
    /// </summary>
    public sealed class DentalProjectFilePath : FilePathWithRestrictedExtension
    {
        public DentalProjectFilePath(string pathToDentalProjectFile) : base(pathToDentalProjectFile, Extension, Description)
        {
        }

        public static string Extension { get { return ".dentalProject"; } }
        public static string Description { get { return "Dental project file"; } }
    }
}
