/*
 * Logger turns each call into one text line and hands it to the shared InfoTextDat. A message
 * passes only if its level is not above the static LogLevel. The line is prefixed with the thread
 * name and id, the level and the logger's Name, and is echoed to System.Diagnostics.Trace. For
 * Error, Fatal or a given exception, the calling stack and up to ten exception traces are appended
 * before the write, which holds a lock on InfoTextDat.Current. Instances come from GetLogger with
 * an explicit name or GetClassLogger, which takes the caller's class name from the stack. Format
 * overloads send formatting failures to an internal "Logger" logger at Error level.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Text;
using System.Xml;
using System.Collections.Generic;
using System.Threading;


namespace SO.Logging
{
    /// <summary>
    /// Logger:
    /// - Logger.LogLevel is one value for all log instances
    /// </summary>
    public sealed class Logger
    {
        /// <summary>
        /// Records each name a Logger was created with; being a HashSet, a repeated name is stored
        /// once.
        /// </summary>
        private static readonly HashSet<string> s_loggerList = new HashSet<string>();

        /// <summary>
        /// Shared by every instance, so changing it affects all loggers at once. With the enum
        /// order Off=0 up to Trace=6, the default Info (4) lets Fatal, Error, Warning and Info
        /// through and drops Debug and Trace. Off drops every message sent through the public
        /// methods.
        /// </summary>
        public static LogLevel LogLevel { get; set; } = LogLevel.Info;

        public string Name { get; }

        private static Logger s_internalLogger;

        /// <summary>
        /// Created on first use and named "Logger"; the format overloads report their own
        /// formatting failures through it.
        /// </summary>
        private static Logger InternalLogger
        {
            get
            {
                if (s_internalLogger == null)
                {
                    s_internalLogger = GetLogger("Logger");
                }

                return s_internalLogger;
            }
        }

        /// <summary>
        /// Internal Class Logger constructor 
        /// </summary>
        private Logger()
        {
            // Stays "root" when the stack walk finds no usable name, for example when the class
            // name after the last dot is empty.
            Name = "root";
            // Walks the frames from innermost outward and skips every frame declared by Logger
            // itself, so the first remaining frame is the code that called GetClassLogger.
            StackTrace stackTrace = new StackTrace(true);
            StackFrame currentMethod = stackTrace.GetFrame(0);
            
            string declareType = null;
            for (int framecount = 0; framecount < stackTrace.FrameCount; framecount++)
            {
                StackFrame method = stackTrace.GetFrame(framecount);
                string methodName = method.GetMethod().Name;
                Type methodType = method.GetMethod().DeclaringType;

                // declareType is reset to null after each skipped frame, so a frame without a
                // declaring type falls through to the method-name branch instead of reusing a
                // stale type.
                if (methodType != null)
                {
                    declareType = methodType.ToString();
                }

                // No dot is inserted before names that already start with one, so the constructor
                // frame reads "/SO.Logging.Logger.ctor()" and still matches the Logger prefix
                // below.
                string textOfNextFrame = $"/{declareType}{((methodName[0] != '.') ? "." : "")}{methodName}()";

                if (textOfNextFrame.StartsWith($"/{typeof(Logger).FullName}."))
                {
                    declareType = null;
                    continue;
                }
                else if (declareType != null)
                {
                    string textOfClassName = declareType;
                    // Keeps only the text after the last dot, e.g. "App.Ui.MainView" becomes
                    // "MainView".
                    textOfClassName = textOfClassName.Substring(textOfClassName.LastIndexOf(".") + 1);
                    if (string.IsNullOrEmpty(textOfClassName))
                    {
                        break;
                    }
                    Name = string.Copy(textOfClassName);
                    break;
                }
                else
                {
                    // Reached only for a frame with no declaring type; its method name becomes the
                    // logger name.
                    Name = string.Copy(methodName);
                    break;
                }
            }

            if (!s_loggerList.Contains(Name))
            {
                s_loggerList.Add(Name);
            }
        }

        /// <summary>
        /// Internal Class Logger constructor 
        /// </summary>
        /// <param name="ChannelName">Name of logger</param>
        private Logger(string ChannelName)
        {
            // string.Copy throws ArgumentNullException for a null name, so a name must be given.
            Name = string.Copy(ChannelName);

            if (!s_loggerList.Contains(Name))
            {
                s_loggerList.Add(Name);
            }
        }

        /// <summary>
        /// Check if char c is a dot.
        /// </summary>
        /// <param name="c">Input char</param>
        /// <returns>true if c is a dot, false otherwise</returns>
        protected static bool CharEqualsDot(char c) => c == '.';

        /// <summary>
        /// Get current thread
        /// </summary>
        /// <returns>Name of the thread</returns>
        protected static string GetNameForCurrentThread()
        {
            string threadName = string.Empty;

            // Managed thread id 1 is always reported as "main" without further lookup.
            if (Environment.CurrentManagedThreadId == 1)
            {
                return "main";
            }
            else if (!string.IsNullOrEmpty(Thread.CurrentThread.Name))
            {
                threadName = string.Copy(Thread.CurrentThread.Name);
            }
            else
            {
                // For an unnamed thread, the walk keeps the name of the outermost method seen
                // before the "ThreadStart_Context" frame. Without that frame, the outermost
                // frame's method wins, and an empty stack yields an empty string.
                StackTrace stackTrace = new StackTrace(true);
                StackFrame currentMethod = stackTrace.GetFrame(0);
                
                for (int framecount = 0; framecount < stackTrace.FrameCount; framecount++)
                {
                    StackFrame method = stackTrace.GetFrame(framecount);
                    if (method.GetMethod().Name.Equals("ThreadStart_Context"))
                    {
                        break;
                    }
                    threadName = string.Copy(method.GetMethod().Name);
                }
            }

            return threadName;
        }

        protected void LogMessage(LogLevel logLevel, string logMessage)
        {
            LogMessage(logLevel, logMessage, null);
        }

        /// <summary>
        /// Log given message to the console and to InfoText File
        /// </summary>
        /// <param name="logLevelOfMessage">LogLevel</param>
        /// <param name="logMessage">Message</param>
        /// <param name="exception">If exception is available</param>
        protected void LogMessage(LogLevel logLevelOfMessage, string logMessage, Exception exception)
        {
            // Taken before the level check and the stack walks, so it records when the call was
            // made rather than when the line is written.
            string timestamp = InfoTextDat.GetTimestamp();

            // Example: with LogLevel Warning (3), a Debug (5) message is dropped while an Error
            // (2) message continues.
            if (logLevelOfMessage > LogLevel)
            {   // Do not log
                return;
            }

            // Build Log-Message
            StringBuilder log = new StringBuilder();
            string thread = "main";
            
            // Ids of 1 or below keep the default "main"; others are named by the thread-name
            // lookup.
            if (Environment.CurrentManagedThreadId > 1)
            {
                thread = GetNameForCurrentThread();
            }
                
            // Built line for example: "[main 1] Warning Camera: text". InfoTextDat later puts the
            // timestamp and three spaces in front.
            log.Append($"[{thread} {Environment.CurrentManagedThreadId}]");
            log.Append(' ');
            log.Append(logLevelOfMessage); // LogLevel
            log.Append(' ');
            log.Append(Name); // LogName/Class
            log.Append(':');
            log.Append(' ');
            log.Append(logMessage); // LogMessage
            
            // Log for Console log in Debug mode in Visual Studio
            System.Diagnostics.Trace.WriteLine(log.ToString());

            // Error and Fatal always carry the caller's stack, even without an exception. Lower
            // levels get it only when an exception is passed.
            if (exception != null || logLevelOfMessage == LogLevel.Error || logLevelOfMessage == LogLevel.Fatal)
            {   // If an exception is given or we have error loglevel
                log.Append(" - ");
                AppendStackTraceInfoOfLogCall(log);
            }

            // Loop through all exceptions
            for (uint i = 0; exception != null && i < 10; exception = exception.InnerException, i++)
            {
                AppendStackTraceInfoOfException(log, exception);
            }
            
            // Locking the shared instance orders writes from several threads.
            // soException.AddsoException locks the same object, so both paths share one lock.
            lock (InfoTextDat.Current)
            {
                InfoTextDat.Current.Log(timestamp, log.ToString());
            }
        }

        /// <summary>
        /// Try to get all information of the stack and append it to the end of the log message
        /// </summary>
        /// <param name="sb">Append extracted stack-trace information to this string</param>
        /// <param name="e">Linked exception to check</param>
        protected static void AppendStackTraceInfoOfException(StringBuilder sb, Exception e)
        {
            // Uses the frames recorded where the exception was thrown. The thread name printed is
            // that of the logging thread.
            StackTrace stackTrace = new StackTrace(e, true);
            sb.AppendFormat("Exception in thread \"{0}\" {1}: {2}",
                GetNameForCurrentThread(),
                e.GetType().Name,
                e.Message);

            AppendDisplayStackFrames(sb, stackTrace);
        }

        /// <summary>
        /// Try to get all information of the stack and append it to the end of the log message
        /// </summary>
        /// <param name="sb">Append stack trace information to this log entry</param>
        protected static void AppendStackTraceInfoOfLogCall(StringBuilder sb)
        {
            // Captures the current call stack, including Logger's own frames, which GetFrameInfo
            // filters out.
            StackTrace stackTrace = new StackTrace(true);

            sb.AppendFormat("Message logged in thread \"{0}\"",
                GetNameForCurrentThread());
            
            AppendDisplayStackFrames(sb, stackTrace);
        }

        /// <summary>
        /// Puts each frame on its own line. It stops at the thread start frame, or right after the
        /// frame containing "Activity.MainWindow.MainWindow_Load". An exception during the walk is
        /// swallowed and leaves the text built so far.
        /// </summary>
        protected static void AppendDisplayStackFrames(StringBuilder sb, StackTrace stack)
        {
            try
            {
                for (int i = 0; i < stack.FrameCount; i++)
                {
                    string frameInfo = GetFrameInfo(stack.GetFrame(i));
                    if (!string.IsNullOrEmpty(frameInfo))
                    {
                        if (frameInfo.Equals("ThreadStart_Context"))
                        {
                            break;
                        }
                        sb.AppendLine("");
                        sb.Append(frameInfo);
                        if (frameInfo.Contains("Activity.MainWindow.MainWindow_Load"))
                        {
                            break;
                        }
                    }
                }
            }
            catch (Exception)
            {
                // skip
            }
        }


        /// <summary>
        /// Formats a frame according to the visual studio output pattern.
        /// Frames of the logger itself are skipped.
        /// </summary>
        /// <param name="frame">Frame for formating</param>
        /// <returns>Formated string</returns>
        protected static string GetFrameInfo(StackFrame frame)
        {
            // Returns "" for frames of Logger, which the caller skips. It returns the marker
            // "ThreadStart_Context" to end the walk. Otherwise it returns text such as "at
            // App.Ui.MainView.OnLoad(MainView.cs:42)".
            StringBuilder sb = new StringBuilder();

            try
            {
                MethodBase method = frame.GetMethod();
                string declareType = string.Empty;

                if (method.DeclaringType != null)
                {
                    declareType = method.DeclaringType.ToString();
                    // A prefix match, so any declaring type whose full name begins with Logger's
                    // full name is hidden as well.
                    if (declareType.StartsWith(typeof(Logger).FullName))
                    {
                        return "";
                    }
                }

                MethodBase methodBase = method;

                if (methodBase.Name.Equals("ThreadStart_Context"))
                {
                    return "ThreadStart_Context";
                }

                sb.Append("at ");

                // Append declare type
                if (!string.IsNullOrEmpty(declareType))
                {
                    sb.Append(declareType);

                    if (!methodBase.Name.StartsWith("."))
                    {
                        sb.Append('.');
                    }
                }

                sb.Append(methodBase.Name);

                string fileName = frame.GetFileName();
                int fileLineNumber = frame.GetFileLineNumber();
                // Without symbol information the line number is 0, and the file part is omitted.
                if (fileName != null && fileLineNumber != 0)
                {
                    // Only backslashes are treated as separators: "C:\src\App\MainView.cs" becomes
                    // "MainView.cs", while a path with forward slashes is kept whole.
                    int sep = fileName.LastIndexOf("\\");
                    string file = (-1 != sep) ? fileName.Substring(sep + 1, fileName.Length - sep - 1) : fileName;
                    // The line number printed is the one the frame reports.
                    sb.AppendFormat("({0}:{1})", file, fileLineNumber);
                }

                return sb.ToString();
            }
            catch (Exception)
            {
            }

            // Reached when reading the frame throws; the caller then skips the frame.
            return "";
        }

        /// <summary>
        /// Read the LogLevel value out of the Settings/Logging/LogLevel-Node.
        /// </summary>
        /// <param name="pathToSystemSettingsFile">Path of the settings file</param>
        /// <returns></returns>
        public static LogLevel ReadLogLevelFromSystemSettingsFile(string pathToSystemSettingsFile)
        {
            // With no path the current level is returned unchanged and no file is read. Errors
            // from opening or parsing the file are not caught here.
            if (string.IsNullOrEmpty(pathToSystemSettingsFile))
            {
                return LogLevel;
            }

            XmlDocument xmlDoc = new XmlDocument();
            using (XmlReader reader = XmlReader.Create(pathToSystemSettingsFile))
            {
                xmlDoc.Load(reader);
            }

            XmlNode xmlNodeLogLevel = xmlDoc.DocumentElement.SelectNodes("/Settings/Logging/LogLevel").Item(0);

            // Only the first "/Settings/Logging/LogLevel" node counts, and its "Value" attribute
            // is parsed case-insensitively. "debug" or the number "5" both give Debug. A value
            // that does not parse keeps the current level.
            if (xmlNodeLogLevel != null && Enum.TryParse(xmlNodeLogLevel.Attributes["Value"].Value, true, out LogLevel logLevel))
            {
                LogLevel = logLevel;
            }

            return LogLevel;
        }

        /// <summary>
        /// Returns a new instance on every call; the same name twice gives two separate loggers
        /// sharing that Name.
        /// </summary>
        public static Logger GetLogger(string ChannelName)
        {
            return new Logger(ChannelName);
        }

        /// <summary>
        /// The name comes from the first stack frame outside Logger, so calling this from a helper
        /// names the logger after the helper's class.
        /// </summary>
        public static Logger GetClassLogger()
        {
            return new Logger();
        }

        /// <summary>
        /// Formatting happens before the level check. A bad format at Trace level therefore still
        /// produces an Error entry, even when LogLevel is Info.
        /// </summary>
        public void Trace(Exception e, string format, params object[] args)
        {
            try
            {
                Trace(e, string.Format(format, args));
            }
            catch (FormatException fe)
            {
                InternalLogger.Error(fe, "Exception while formatting a log message with [{0}] and {1} argument(s) given.", format, args.Length);
            }
            catch (ArgumentNullException ane)
            {
                InternalLogger.Error(ane, "Exception while formatting a log message. Format string is nullptr ({0} argument(s) given).", args.Length);
            }
        }
        /// <summary>
        /// A FormatException (e.g. "{1}" with one argument) or a null format is not rethrown. It is
        /// logged with the format text and the argument count.
        /// </summary>
        public void Trace(string format, params object[] args)
        {
            try
            {
                Trace(string.Format(format, args));
            }
            catch (FormatException fe)
            {
                InternalLogger.Error(fe, "Exception while formatting a log message with [{0}] and {1} argument(s) given.", format, args.Length);
            }
            catch (ArgumentNullException ane)
            {
                InternalLogger.Error(ane, "Exception while formatting a log message. Format string is nullptr. {0} argument(s) given.", args.Length);
            }
        }
        /// <summary>
        /// The exception is passed on, so its trace chain is appended whenever this level passes
        /// the filter.
        /// </summary>
        public void Trace(Exception e, string text)
        {
            LogMessage(LogLevel.Trace, text, e);
        }
        public void Trace(string text)
        {
            LogMessage(LogLevel.Trace, text);
        }

        /// <summary>
        /// Same formatting guard as Trace; failures are reported as Error through the internal
        /// logger.
        /// </summary>
        public void Debug(Exception e, string format, params object[] args)
        {
            try
            {
                Debug(e, string.Format(format, args));
            }
            catch (FormatException fe)
            {
                InternalLogger.Error(fe, "Exception while formatting a log message with [{0}] and {1} argument(s) given.", format, args.Length);
            }
            catch (ArgumentNullException ane)
            {
                InternalLogger.Error(ane, "Exception while formatting a log message. Format string is nullptr ({0} argument(s) given).", args.Length);
            }
        }
        public void Debug(string format, params object[] args)
        {
            try
            {
                Debug(string.Format(format, args));
            }
            catch (FormatException fe)
            {
                InternalLogger.Error(fe, "Exception while formatting a log message with [{0}] and {1} argument(s) given.", format, args.Length);
            }
            catch (ArgumentNullException ane)
            {
                InternalLogger.Error(ane, "Exception while formatting a log message. Format string is nullptr ({0} argument(s) given).", args.Length);
            }
        }
        public void Debug(Exception e, string text)
        {
            LogMessage(LogLevel.Debug, text, e);
        }
        public void Debug(string text)
        {
            LogMessage(LogLevel.Debug, text);
        }

        /// <summary>
        /// Same formatting guard; a failure is logged at Error level instead of Info.
        /// </summary>
        public void Info(Exception e, string format, params object[] args)
        {
            try
            {
                Info(e, string.Format(format, args));
            }
            catch (FormatException fe)
            {
                InternalLogger.Error(fe, "Exception while formatting a log message with [{0}] and {1} argument(s) given.", format, args.Length);
            }
            catch (ArgumentNullException ane)
            {
                InternalLogger.Error(ane, "Exception while formatting a log message. Format string is nullptr ({0} argument(s) given).", args.Length);
            }
        }
        public void Info(string format, params object[] args)
        {
            try
            {
                Info(string.Format(format, args));
            }
            catch (FormatException fe)
            {
                InternalLogger.Error(fe, "Exception while formatting a log message with [{0}] and {1} argument(s) given.", format, args.Length);
            }
            catch (ArgumentNullException ane)
            {
                InternalLogger.Error(ane, "Exception while formatting a log message. Format string is nullptr ({0} argument(s) given).", args.Length);
            }
        }
        public void Info(Exception e, string text)
        {
            LogMessage(LogLevel.Info, text, e);
        }
        public void Info(string text)
        {
            LogMessage(LogLevel.Info, text);
        }

        /// <summary>
        /// These overloads map to LogLevel.Warning.
        /// </summary>
        public void Warn(Exception e, string format, params object[] args)
        {
            try
            {
                Warn(e, string.Format(format, args));
            }
            catch (FormatException fe)
            {
                InternalLogger.Error(fe, "Exception while formatting a log message with [{0}] and {1} argument(s) given.", format, args.Length);
            }
            catch (ArgumentNullException ane)
            {
                InternalLogger.Error(ane, "Exception while formatting a log message. Format string is nullptr ({0} argument(s) given).", args.Length);
            }
        }
        public void Warn(string format, params object[] args)
        {
            try
            {
                Warn(string.Format(format, args));
            }
            catch (FormatException fe)
            {
                InternalLogger.Error(fe, "Exception while formatting a log message with [{0}] and {1} argument(s) given.", format, args.Length);
            }
            catch (ArgumentNullException ane)
            {
                InternalLogger.Error(ane, "Exception while formatting a log message. Format string is nullptr ({0} argument(s) given).", args.Length);
            }
        }
        public void Warn(Exception e, string text)
        {
            LogMessage(LogLevel.Warning, text, e);
        }
        public void Warn(string text)
        {
            LogMessage(LogLevel.Warning, text);
        }

        /// <summary>
        /// When formatting fails, the report carries the caller's exception e rather than the
        /// formatting exception.
        /// </summary>
        public void Error(Exception e, string format, params object[] args)
        {
            try
            {
                Error(e, string.Format(format, args));
            }
            catch (FormatException)
            {
                InternalLogger.Error(e, "Exception while formatting a log message with [{0}] and {1} argument(s) given.", format, args.Length);
            }
            catch (ArgumentNullException)
            {
                InternalLogger.Error(e, "Exception while formatting a log message. Format string is nullptr ({0} argument(s) given).", args.Length);
            }
        }
        /// <summary>
        /// Error entries always include the calling stack, whatever the arguments.
        /// </summary>
        public void Error(string format, params object[] args)
        {
            try
            {
                Error(string.Format(format, args));
            }
            catch (FormatException fe)
            {
                InternalLogger.Error(fe, "Exception while formatting a log message with [{0}] and {1} argument(s) given.", format, args.Length);
            }
            catch (ArgumentNullException ane)
            {
                InternalLogger.Error(ane, "Exception while formatting a log message. Format string is nullptr ({0} argument(s) given).", args.Length);
            }
        }
        public void Error(Exception e, string text)
        {
            LogMessage(LogLevel.Error, text, e);
        }
        public void Error(string text)
        {
            LogMessage(LogLevel.Error, text);
        }

        /// <summary>
        /// As with Error, a formatting failure is reported with the caller's exception e attached.
        /// </summary>
        public void Fatal(Exception e, string format, params object[] args)
        {
            try
            {
                Fatal(e, string.Format(format, args));
            }
            catch (FormatException)
            {
                InternalLogger.Error(e, "Exception while formatting a log message with [{0}] and {1} argument(s) given.", format, args.Length);
            }
            catch (ArgumentNullException)
            {
                InternalLogger.Error(e, "Exception while formatting a log message. Format string is nullptr ({0} argument(s) given).", args.Length);
            }
        }
        /// <summary>
        /// Fatal entries always include the calling stack. They are dropped only when LogLevel is
        /// Off.
        /// </summary>
        public void Fatal(string format, params object[] args)
        {
            try
            {
                Fatal(string.Format(format, args));
            }
            catch (FormatException fe)
            {
                InternalLogger.Error(fe, "Exception while formatting a log message with [{0}] and {1} argument(s) given.", format, args.Length);
            }
            catch (ArgumentNullException ane)
            {
                InternalLogger.Error(ane, "Exception while formatting a log message. Format string is nullptr ({0} argument(s) given).", args.Length);
            }
        }
        public void Fatal(Exception e, string text)
        {
            LogMessage(LogLevel.Fatal, text, e);
        }
        public void Fatal(string text)
        {
            LogMessage(LogLevel.Fatal, text);
        }
    }
}
