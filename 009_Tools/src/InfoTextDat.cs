using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using SO_Reflection;

namespace Tools
{
    /// <summary>
    /// Class derived from http://msdn.microsoft.com/en-us/library/kztecsys(v=vs.110).aspx
    /// </summary>
    public class InfoTextDat : IDisposable
    {
        private Stream stream;
        private StreamWriter writer;
        private List<StreamWriter> supplementalLogWriters;

        /// <summary>
        /// Lazily created singleton without locking; two threads calling first at once could each
        /// create an instance and open the log file.
        /// </summary>
        public static InfoTextDat Current {
            get {
                if (instance == null) {
                    instance = new InfoTextDat();
                }
                return instance;
            }
        }

        public static string Filename {
            get {
                return InfoTextDat.filename;
            }
        }

        public static string Filepath {
            get {
                return Path.Combine(InfoTextDat.basedir, InfoTextDat.filename);
            }
        }

        public static string filename="Info.log";
        /// <summary>
        /// Evaluated once at type initialisation, so the session directory must exist before
        /// InfoTextDat is first touched.
        /// </summary>
        public static string basedir = SO_App.Current.SessionDirectory.Path;

        private static InfoTextDat instance = null;

        private InfoTextDat() {
            stream = null;
            writer = null;
            supplementalLogWriters = new List<StreamWriter>();
            createStreamWriter();
        }

        /// <summary>
        /// calling it Destructor isn't exactly right since it does not execute in the
        /// destructor of the base object (object).
        /// </summary>
        public void Dispose()
        {
            // Closing the stream without flushing the writer is enough only because every write is
            // flushed in toFile.
            if (stream != null)
            {
                /// close the stream writer. NOTE: i have read that issuing Close() on a 'using'-Object is redundant.
                /// the 'using' block will also Dispose() the object at the end of the block, but I prefer to explicitely
                /// call some magic words on object going out of scope.
                stream.Close();
                stream = null;
                writer = null;
            }
            /// close any important supplemental logging outlet
            ClearSupplementalLogStreams();
        }

        public static string GetTimestamp()
        {
            return System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff");
        }

        public void Log(string timestamp, string message)
        {
            toFile(timestamp, message);
        }

        public void Log(string message)
        {
            this.Log(InfoTextDat.GetTimestamp(), message);
        }

        /// <summary>
        /// Invokes the Close() method on any important supplemental logging Text File StreamWriter.
        /// Use only when shutting down the application to avoid filestream closed related exceptions.
        /// </summary>
        public void ClearSupplementalLogStreams() {
            foreach (StreamWriter sw in supplementalLogWriters) {
                if (sw != null) {
                    try {
                        // Close failures are swallowed so that one broken stream does not stop the
                        // others being closed.
                        sw.Close();
                    }
                    catch (Exception) {
                        /* yummy! */
                    }
                }
            }
            supplementalLogWriters.Clear();
        }

        /// <summary>
        /// Note that next time the normal log file writeTo() method will be attempted to fail,
        /// we will have acquired the ref to it already and can thus invoke Close() on it,
        /// when shutting down the program
        /// </summary>
        /// <param name="newStream">a FileStream to a safety dump file</param>
        public void AddSupplementalLogStream(FileStream newStream) {
            if (newStream == null) return;
            /// see if we already have a ref to it
            StreamWriter found = findStreamWriter(newStream);
            if (found == null) {
                // The writer wraps the caller's stream; closing it here later also closes that
                // stream.
                supplementalLogWriters.Add(new StreamWriter(newStream, new UTF8Encoding(true)));
            }
            else {
                /// all is fine. Writer is already registered
            }
        }

        /// <summary>
        /// remove specified stream from the list of
        /// important supplemental logging outlets,
        /// presumably when we close the stream ourselfes.
        /// </summary>
        public void RemoveSupplementalLogStream(FileStream streamToRemove) {
            if (streamToRemove == null) return;
            /// see if we have such a ref
            StreamWriter streamle = findStreamWriter(streamToRemove);
            if (streamle != null) {
                /// close the StreamWriter (which will also close the Stream, implicitely)
                streamle.Close();
                supplementalLogWriters.Remove(streamle);
            }
            else {
                /// no ref was registered there...
            }
        }

        public void ChangeLogFileName(string fn)
        {
            // The old writer is not closed, only its stream, before a new file is opened under the
            // new name.
            if (stream != null)
                stream.Close();
            InfoTextDat.filename = fn;
            createStreamWriter();
        }

        public void MoveAndReopen(string dst)
        {
            if (stream != null)
            {
                // The file must be closed before File.Move, otherwise the move fails on the open
                // handle.
                writer.Close();
                stream.Close();
            }
            // Moving while the stream is null still moves the file; if dst exists File.Move
            // throws.
            File.Move(Path.Combine(InfoTextDat.basedir, InfoTextDat.filename), dst);
            createStreamWriter();
        }

        // Writes information about the exception to the log file and
        // flushes the log file after each write. This is a good practice
        // because if the program fails due to some unforeseen circumstance,
        // then the log file might have crucial information that can lead
        // to the reason for the failure.
        private void toFile(string timestamp, string message)
        {
            // If opening the log file failed, messages are silently dropped.
            if (writer == null) return;
            try
            {
                /// write the line of information to the normal log file
                writer.Write(timestamp);
                writer.Write("   ");
                writer.WriteLine(message);
                // Flushing after each line keeps the file complete if the process dies.
                writer.Flush();

                /// also write the line of information to any supplemental logging Text File StreamWriters
                foreach (StreamWriter sw in supplementalLogWriters) {
                    if (sw != null) {
                        sw.Write(timestamp);
                        sw.Write("   ");
                        sw.WriteLine(message);
                        sw.Flush();
                    }
                }
            }
            catch (IOException) {
                /* yummy! */
            }
            catch (ObjectDisposedException) {
            }
            catch (NotSupportedException) {
            }
            catch (Exception)
            {
            }
        }

        private void createStreamWriter()
        {
            try
            {
                // Append creates the log if needed and extends an existing one rather than
                // overwriting it from the start; the synchronized wrapper
                // serialises writes from several threads.
                stream = System.IO.Stream.Synchronized(
                    new FileStream(
                        InfoTextDat.Filepath,
                        FileMode.Append,
                        FileAccess.Write,
                        FileShare.ReadWrite) );
                // UTF8Encoding(true) writes a byte-order mark at the start of the file.
                writer = new StreamWriter(stream, new UTF8Encoding(true));
            }
            catch (ArgumentNullException) {
            }
            catch (ArgumentException) {
            }
            catch (System.IO.DirectoryNotFoundException) {
            }
            catch (System.IO.PathTooLongException) {
            }
            catch (System.IO.IOException) {
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// helper function to locate a particular StreamWriter, which we have cached as an
        /// important supplemental logging text file output through one of its associated FileStream objects
        /// </summary>
        /// <param name="fileStreamToSeek"></param>
        /// <returns></returns>
        private StreamWriter findStreamWriter(FileStream fileStreamToSeek) {
            if (fileStreamToSeek == null) return null;
            foreach (StreamWriter stw in supplementalLogWriters) {
                if (fileStreamToSeek == stw.BaseStream) {
                    return stw;
                }
            }
            /// nothing found
            return null;
        }
    }

}
