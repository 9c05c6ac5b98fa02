using System;
using System.IO;
using System.Xml;
using System.Xml.Schema;
using SO_Text;

namespace BelvoVex
{
    /// <summary>
    /// This class contains handy methods or working with XML documents
    /// </summary>
    /// <remarks>
    /// This class contains handy methods or working with XML documents
    /// </remarks>
    public class SO_XmlDocument
    {
        /// <summary>
        /// This method can be used to open an XML document even if the path to the schema file used to validate it, 
        /// as that path is indicated in the document itself, cannot be found as indicated by the actual path to the 
        /// schema file on the machine where the code is executing; in that case, the method will look for a file by 
        /// the same name in the same folder as the document being opened and if the schema file is not found, then
        /// in the base directory of the application; if the schema file cannot be found, even using those other two
        /// methods, then the document is opened without validation
        /// </summary>
        /// <param name="pathToDoc">
        /// A FilePath object indicating the path to an XML file that is to be opened
        /// </param>
        /// <param name="schemaFilename">
        /// A string indicating the filename (just the filename and extension; not the full path of the
        /// file) that is to be used as a backup means of locating the schema file to be used in validating
        /// the XML document being opened
        /// </param>
        /// <param name="invalidDocumentProcessor">
        /// A delegate that points to a method which will be called in the event that the document being
        /// opened is found not to be valid; the method pointed to by the delegate can, for example, pop up 
        /// a message box indicating that the document is not valid, indicate where in the execution of the 
        /// process that document validity checking failed, etc.; may be NULL, in which case no validation
        /// notification will be performed while the document is being opened
        /// </param>
        /// <returns>
        /// If the XML document can be opened, an XmlDocument object representing the document opened is returned;
        /// if the document cannot be opened for whatever reason, an exception is thrown
        /// </returns>
        /// <remarks>
        /// This method can be used to open an XML document even if the path to the schema file used to validate it, 
        /// as that path is indicated in the document itself, cannot be found as indicated by the actual path to the 
        /// schema file on the machine where the code is executing; in that case, the method will look for a file by 
        /// the same name in the same folder as the document being opened and if the schema file is not found, then
        /// in the base directory of the application; if the schema file cannot be found, even using those other two
        /// methods, then the document is opened without validation
        /// </remarks>
        public static XmlDocument AutoOpenDocument(FilePath pathToDoc, string schemaFilename, 
            ValidationEventHandler invalidDocumentProcessor)
        {
            // Arguments are checked here so that bad input fails before any file system lookup is
            // made.
            if (null == pathToDoc)
            {
                throw (new ArgumentNullException("pathToDoc", "The path to an XML document to be opened must be " +
                    "provided in order to open an XML document"));
            }

            if (null == schemaFilename)
            {
                throw (new ArgumentNullException("schemaFilename", "A schema filename must be provided to open an " +
                    "XML document in a validated fashion"));
            }
            // A filename made only of whitespace counts as missing, so "  " is rejected just like
            // an empty string.
            if (schemaFilename.Trim().Length < 1)
            {
                throw (new ArgumentException("A schema filename must be provided to open an XML document in a " +
                    "validated fashion", "schemaFilename"));
            }

            // The folder holding the document is searched first, so a schema placed beside the
            // document takes priority over one in the application folder.
            XmlSchemaFilePath pathToSchemaInDocFolder = new XmlSchemaFilePath(pathToDoc.Directory, schemaFilename);
            if (pathToSchemaInDocFolder.FileExists())
            {
                return (OpenDocument(pathToDoc, pathToSchemaInDocFolder, invalidDocumentProcessor));
            }

            // If the schema is not in the application folder either, OpenDocument loads the
            // document without validation instead of throwing.
            return (OpenDocument(pathToDoc, new XmlSchemaFilePath(new FolderPath(AppDomain.CurrentDomain.BaseDirectory),
                schemaFilename), invalidDocumentProcessor));
        }

        /// <summary>
        /// This method can be used to open an XML document without validation based on an XML schema
        /// </summary>
        /// <param name="pathToDoc">
        /// A FilePath object indicating the path to an XML file that is to be opened
        /// </param>
        /// <returns>
        /// If the XML document can be opened, an XmlDocument object representing the document opened is returned;
        /// if the document cannot be opened for whatever reason, an exception is thrown
        /// </returns>
        /// <remarks>
        /// NOTE: an exception is thrown if the XML document cannot be opened for whatever reason, including if it does
        /// not exist
        /// </remarks>
        public static XmlDocument OpenDocument(FilePath pathToDoc)
        {
            // Passing a null schema path sends the load down the unvalidated branch, so no handler
            // is needed.
            return (OpenDocument(pathToDoc, null, null));
        }

        /// <summary>
        /// This method can be used to open an XML document possibly performing a validation against a schema 
        /// if the schema is available and a valid XML schema file path can be obtained
        /// </summary>
        /// <param name="pathToDoc">
        /// A FilePath object indicating the path to an XML file that is to be opened
        /// </param>
        /// <param name="pathToSchema">
        /// An XmlSchemaFilePath object indicating the path of the XML schema file that is to be used to validate the
        /// XML document being opened
        /// </param>
        /// <param name="invalidDocumentProcessor">
        /// A delegate that points to a method which will be called in the event that the document being
        /// opened is found not to be valid; the method pointed to by the delegate can, for example, pop up 
        /// a message box indicating that the document is not valid, indicate where in the execution of the 
        /// process that document validity checking failed, etc.; may be NULL, in which case no validation
        /// notification will be performed while the document is being opened
        /// </param>
        /// <returns>
        /// If the XML document can be opened, an XmlDocument object representing the document opened is returned;
        /// if the document cannot be opened for whatever reason, an exception is thrown
        /// </returns>
        /// <remarks>
        /// NOTE: an exception is thrown if the XML document cannot be opened for whatever reason, including if
        /// it does not exist
        /// </remarks>
        public static XmlDocument OpenDocument(FilePath pathToDoc, XmlSchemaFilePath pathToSchema, 
            ValidationEventHandler invalidDocumentProcessor)
        {
            if (null == pathToDoc)
            {
                throw (new ArgumentNullException("pathToDoc", "The path to an XML document to be opened must be " +
                    "provided in order to open an XML document"));
            }

            if (!pathToDoc.FileExists())
            {
                throw (new FileNotFoundException(string.Format("The XML file to be opened, \"{0}\", does not exist",
                    pathToDoc.Path), pathToDoc.Path));
            }

            XmlDocument xmlDoc = new XmlDocument();
            // Whitespace is preserved before loading, so the document's text, including
            // indentation, is kept exactly as read.
            xmlDoc.PreserveWhitespace = true;
            // The reader is declared outside the try block, so both the failure path and the
            // success path can close it.
            XmlReader docReader = null;
            try
            {
                // A schema path whose file does not exist is treated the same as no schema, and
                // the document is loaded without validation.
                if ((null != pathToSchema) && pathToSchema.FileExists())
                {
                    XmlReaderSettings linkSettings = new XmlReaderSettings();
                    // Passing a null target namespace lets the namespace be taken from the schema
                    // file itself.
                    linkSettings.Schemas.Add(null, pathToSchema.Path);
                    linkSettings.ValidationType = ValidationType.Schema;
                    // When no ValidationEventHandler is attached to these settings, a schema
                    // violation during the read throws XmlSchemaValidationException from Load.
                    // With a handler supplied, the read ignores violations; the Validate pass
                    // below reports each of them once.
                    if (invalidDocumentProcessor != null)
                    {
                        linkSettings.ValidationEventHandler += delegate { };
                    }
                    docReader = XmlReader.Create(pathToDoc.Path, linkSettings);
                    xmlDoc.Load(docReader);

                    // validate data read 
                    if (invalidDocumentProcessor != null) // check if user wants notification of validation errors
                    {
                        // This second pass runs against the schemas the document picked up while
                        // loading, and reports each problem to the handler instead of throwing.
                        xmlDoc.Validate(invalidDocumentProcessor);
                    }
                }
                else
                {
                    // This path runs without a reader object, so docReader stays null and the
                    // later Close calls are skipped.
                    xmlDoc.Load(pathToDoc.Path);
                }
            }
            catch (Exception)
            {
                // The reader is closed before rethrowing, so a failed load or validation does not
                // leave the file locked.
                if (null != docReader)
                {
                    docReader.Close();
                }
                throw;
            }

            // On success the reader is closed only after Load has consumed it, so the returned
            // document does not depend on it.
            if (null != docReader)
            {
                docReader.Close();
            }

            return (xmlDoc);
        }
    }
}
