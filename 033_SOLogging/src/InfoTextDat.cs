using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace SO.Logging
{
    /// <summary>
    /// Save a history of all output messages ever seen in a file
    /// </summary>
    public sealed class InfoTextDat : IDisposable
    {
        /// <summary>
        /// File which records all info messages
        /// </summary>
        public static string Filename { get; private set; } = "Info.log";
        /// <summary>
        /// Must be set before Current is first used; if it is null, Filepath throws, the
        /// constructor swallows that, and the file writes are dropped.
        /// </summary>
        public static string BaseDirectory { get; set; } = null;
        
        // Singleton
        private static InfoTextDat instance = null;
        /// <summary>
        /// Lazy creation is not locked, so first use from two threads at once can build two
        /// instances.
        /// </summary>
        public static InfoTextDat Current
        {
            get
            {
                if (instance == null)
                {
                    instance = new InfoTextDat();
                }
                return instance;
            }
        }
        /// <summary>
        /// Get filepath
        /// </summary>
        public static string Filepath => Path.Combine(BaseDirectory, Filename);

        /// <summary>
        /// Stream object to write Filename
        /// </summary>
        private Stream stream;

        /// <summary>
        /// StreamWriter object to write Filename
        /// </summary>
        private StreamWriter writer;
        private readonly List<StreamWriter> supplementalLogWriters;

        /// <summary>
        /// Default constructor
        /// </summary>
        private InfoTextDat()
        {
            stream = null;
            writer = null;
            supplementalLogWriters = new List<StreamWriter>();

            // Any failure opening the file leaves writer null, and from then on toFile drops
            // messages silently.
            createStreamWriter();
        }

        public void Dispose()
        {
            if (stream != null)
            {
                stream.Close();
                stream = null;
                writer = null;
            }
            ClearSupplementalLogStreams();
        }
        
        /// <summary>
        /// Get the current timestamp
        /// </summary>
        public static string GetTimestamp() => DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff");
        /// <summary>
        /// Callers lock on Current around Log, since the supplemental writer list is not
        /// synchronized.
        /// </summary>
        public void Log(string timestamp, string message) => toFile(timestamp, message);
        public void Log(string message) => Log(GetTimestamp(), message);

        public void ClearSupplementalLogStreams()
        {
            foreach (StreamWriter writer in supplementalLogWriters)
            {
                if (writer != null)
                {
                    try
                    {
                        writer.Close();
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            supplementalLogWriters.Clear();
        }

        public void AddSupplementalLogStream(FileStream newStream)
        {
            if (newStream == null)
            {
                return;
            }

            if (findStreamWriter(newStream) == null)
            {
                // UTF8Encoding(true) writes a byte order mark; the same stream is never wrapped
                // twice.
                supplementalLogWriters.Add(new StreamWriter(newStream, new UTF8Encoding(true)));
            }
        }

        public void RemoveSupplementalLogStream(FileStream streamToRemove)
        {
            if (streamToRemove == null)
            {
                return;
            }

            StreamWriter writer = findStreamWriter(streamToRemove);

            if (writer != null)
            {
                // Closing the writer also closes the FileStream the caller passed in.
                writer.Close();
                supplementalLogWriters.Remove(writer);
            }
        }

        public void ChangeLogFileName(string fn)
        {
            // Only the stream is closed; the old writer's buffer is not flushed, though toFile
            // flushes after each write.
            stream?.Close();
            Filename = fn;
            createStreamWriter();
        }

        /// <summary>
        /// Moves current log file to specified location, and restarts the log.
        /// Doesn't dispose the InfoTextDat.
        /// </summary>
        /// <param name="dst">the target to which the current log file is moved</param>
        public void MoveAndReopen(string dst)
        {
            if (stream != null)
            {
                writer.Close();
                stream.Close();
            }

            // Throws if the log file is missing or dst already exists; the writers are already
            // closed at that point, so logging stops until a later reopen.
            File.Move(Path.Combine(BaseDirectory, Filename), dst);
            createStreamWriter();
        }

        /// <summary>
        /// Write a given string to the opened file and flush the stream
        /// </summary>
        /// <param name="timestamp">Timestamp for the logfile</param>
        /// <param name="message">String for the logfile</param>
        private void toFile(string timestamp, string message)
        {
            // With no open main file, nothing is written to the supplemental streams either.
            if (writer == null)
            {
                return;
            }

            // Any failure ends the write quietly, so logging never throws into the caller; a
            // failure on one supplemental stream also skips those after it.
            try
            {
                writer.Write(timestamp);
                writer.Write("   ");
                writer.WriteLine(message);
                // Flushing after every line keeps the file complete if the process ends abruptly,
                // at the cost of one write per message.
                writer.Flush();

                foreach (StreamWriter w in supplementalLogWriters)
                {
                    if (w != null)
                    {
                        w.Write(timestamp);
                        w.Write("   ");
                        w.WriteLine(message);
                        w.Flush();
                    }
                }
            }
            catch (IOException)
            {
                // Do not log in a except;)
            }
            catch (ObjectDisposedException)
            {
                // Do not log in a except;)
            }
            catch (NotSupportedException)
            {
                // Do not log in a except;)
            }
            catch (Exception)
            {
                // Do not log in a except;)
            }
        }

        /// <summary>
        /// Create a StreamWriter
        /// </summary>
        private void createStreamWriter()
        {
            try
            {
                // Append creates the file if needed and extends existing content rather than
                // overwriting it; FileShare.ReadWrite lets other programs read
                // the file while it is open.
                stream = Stream.Synchronized(new FileStream(Filepath, FileMode.Append, System.IO.FileAccess.Write, FileShare.ReadWrite));
                writer = new StreamWriter(stream, new UTF8Encoding(true));
            }
            catch (ArgumentNullException)
            {
            }
            catch (ArgumentException)
            {
            }
            catch (DirectoryNotFoundException)
            {
            }
            catch (PathTooLongException)
            {
            }
            catch (IOException)
            {
            }
            catch (Exception)
            {
            }
        }

        private StreamWriter findStreamWriter(FileStream fileStreamToSeek)
        {
            if (fileStreamToSeek == null)
            {
                return null;
            }

            foreach (StreamWriter streamWriterInList in supplementalLogWriters)
            {
                // Supplemental writers are only created from FileStreams, so this cast holds;
                // comparison is by reference.
                FileStream fileStreamInList = (FileStream)streamWriterInList.BaseStream;
                if (fileStreamToSeek == fileStreamInList)
                {
                    return streamWriterInList;
                }
            }

            return null;
        }
    }

    /// <summary>
    /// The order matters: a message is logged when its level is at or below Logger.LogLevel, so
    /// Trace is the most detailed.
    /// </summary>
    public enum LogLevel
    {
        Off,
        Fatal,
        Error,
        Warning,
        Info,
        Debug,
        Trace
    }
}
