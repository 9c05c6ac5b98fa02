/*
 * An abstract base requires each output format to supply a file extension, and two sealed
 * subclasses return fixed suffixes.
 */
namespace DalroTec
{
    public abstract class OutputFormat
    {
        /// <summary>
        /// Both shown implementations include the leading dot in the returned suffix.
        /// </summary>
        public abstract string getExtension();
    }

    public sealed class StlOutputFormat : OutputFormat
    {
        public override string getExtension()
        {
            return ".stl";
        }
    }

    public sealed class PlyOutputFormat : OutputFormat
    {
        public override string getExtension()
        {
            return ".ply";
        }
    }
}
