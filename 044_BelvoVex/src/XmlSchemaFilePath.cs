using SO_Text;

namespace BelvoVex
{
    /// <summary>
    /// This class can be used to represent a file path whose filename is restricted to not only having a specific
    /// extension, but also having a specific format, one that is set aside for XML schema files
    /// </summary>
    /// <remarks>
    /// This class can be used to represent a file path whose filename is restricted to not only having a specific
    /// extension, but also having a specific format, one that is set aside for XML schema files
    /// </remarks>
    public class XmlSchemaFilePath : FilePathWithRestrictedExtension
    {
        /// <summary>
        /// This property returns the file extension to be used for any instance of this type
        /// </summary>
        public static string Extension
        {
            get
            {
                // The extension includes its leading dot, and it is shared by both constructors
                // through the base class.
                return (".xsd");
            }
        }

        /// <summary>
        /// This property returns the description to be associated with the XML schema files to which instances of
        /// this type point
        /// </summary>
        public static string Description
        {
            get
            {
                // This description is passed to the base class along with the extension for every
                // instance.
                return ("XML schema file path");
            }
        }

        // Note: this class has no properties or methods that override those in the base classes; its purpose is 
        // to enable a path to an XML schema file to be specified without the need for the user to supply the filename
        // extension each time

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="pathToXmlSchema">
        /// A string containing the path and filename (including extension) of an XML schema file to be
        /// represented by this object, the extension being used as provided if the specified extension
        /// agrees with that required by objects of this type or appended to the filename if the provided
        /// extension does not agree with the extension required by objects of this type
        /// </param>
        public XmlSchemaFilePath(string pathToXmlSchema)
            : base(pathToXmlSchema, Extension, Description)
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="pathToFolder">
        /// A FolderPath object indicating the path to the folder containing the XML schema file to be represented
        /// by this object
        /// </param>
        /// <param name="filename">
        /// A string containing the filename (including extension) of an XML schema file to be represented by this
        /// object, the extension being used as provided if the specified extension agrees with that required by
        /// objects of this type or appended to the filename if the provided extension does not agree with the 
        /// extension required by objects of this type
        /// </param>
        public XmlSchemaFilePath(FolderPath pathToFolder, string filename)
            : base(pathToFolder, filename, Extension, Description)
        {
        }
    }
}
