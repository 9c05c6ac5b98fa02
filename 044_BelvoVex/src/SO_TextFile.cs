using System;
using System.Linq;
using System.Text;
using System.IO;
using SO_Text;

namespace BelvoVex
{
    /// <summary>
    /// This class can be used to represent a text file that has an associated file path and text encoding, which
    /// can be used to obtain a text reader or to obtain the contents of the file directly
    /// </summary>
    /// <remarks>
    /// This class can be used to represent a text file that has an associated file path and text encoding, which
    /// can be used to obtain a text reader or to obtain the contents of the file directly
    /// </remarks>
    public class SO_TextFile : SO_File
    {
        /// <summary>
        /// This property contains the encoding to be used when reading the associated text file
        /// </summary>
        protected Encoding myTextEncoding;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="pathToTextFile">
        /// A FilePath object indicating the path to the text file represented by the object being created
        /// </param>
        /// <param name="textEncoding">
        /// An Encoding object indicating the encoding to use when reading the text file
        /// </param>
        public SO_TextFile(FilePath pathToTextFile, Encoding textEncoding)
            : base(pathToTextFile)
        {
            // The encoding is stored as given, including null; it is only checked when the
            // contents are read.
            myTextEncoding = textEncoding;
        }

        /// <summary>
        /// This method can be used to obtain a string containing the contents of the text file represented by 
        /// the object from which this method is being executed
        /// </summary>
        /// <returns>
        /// If the text file can be opened and read normally, a string containing the contents of the file is
        /// returned; if the file cannot be opened and read normally, an exception is thrown
        /// </returns>
        // Note: an exception is thrown if the text file cannot be opened and read normally
        public string ObtainContents()
        {
            return ObtainContents(myPathToFile, myTextEncoding);
        }

        /// <summary>
        /// This method can be used to obtain a string containing the contents of the text file represented by 
        /// the object from which this method is being executed
        /// </summary>
        /// <param name="pathToTextFile">
        /// A FilePath object indicating the path to the text file to be read
        /// </param>
        /// <param name="textEncoding">
        /// An Encoding object indicating the encoding to use when reading the text file
        /// </param>
        /// <returns>
        /// If the text file can be opened and read normally, a string containing the contents of the file is
        /// returned; if the file cannot be opened and read normally, an exception is thrown
        /// </returns>
        public static string ObtainContents(FilePath pathToTextFile, Encoding textEncoding)
        {
            // This null check must come before FileExists is called on the path, which would
            // otherwise fail with a less helpful exception.
            if (null == pathToTextFile)
            {
                throw (new ArgumentNullException("The path to a text file must be provided in order to obtain an " +
                    "associated reader"));
            }

            // The existence check happens before the reader is opened, but the file can still
            // vanish or become locked afterwards, so the StreamReader constructor may still throw.
            if (!pathToTextFile.FileExists())
            {
                throw (new FileNotFoundException(string.Format("A reader for the text file \"{0}\" could not be " +
                    "obtained because the file does not exist", pathToTextFile.Path), pathToTextFile.Path));
            }

            // The reader is created outside the try block, so an exception from the constructor
            // propagates directly and there is nothing to close.
            StreamReader contentsReader = new StreamReader(pathToTextFile.Path, textEncoding);

            // A constructor call never yields null, so this branch cannot run; failures to open
            // surface as exceptions from the constructor instead.
            if (contentsReader == null)
            {
                throw (new FileLoadException(string.Format("Could not open the text file \"{0}\" to read its " +
                    "contents", pathToTextFile.Path), pathToTextFile.Path));
            }

            string fileContents;
            try
            {
                // The whole file is read into one string, so memory use grows with file size.
                fileContents = contentsReader.ReadToEnd();
                contentsReader.Close();
            }
            catch (Exception)
            {
                // The reader is closed on failure too, so the file handle is released before the
                // exception is rethrown with its original stack trace.
                contentsReader.Close();
                throw;
            }

            return fileContents;
        }
    }
}
