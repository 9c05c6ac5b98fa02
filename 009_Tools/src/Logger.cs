/*
 * Named loggers that filter each message by a per-name level and write the messages that pass to
 * the debugger output and to InfoTextDat.Current. GetLogger creates a logger with an explicit
 * name, and GetClassLogger names one after the class that calls it; every name created is kept in
 * loggerList. The static level map is filled once from the settings XML by ReadLogLevel on first
 * lookup, or directly by SetLogLevel. Each Trace through Fatal call goes through LogMessage, which
 * resolves the level from the most specific configured dotted prefix of the name, then from
 * "root", then from a default. Messages that pass get the thread name, the level and the logger
 * name, and errors, fatals and exceptions also get stack frames appended.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Diagnostics;
using System.Threading;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Linq;


namespace Tools
{
  public class Logger
  {
    /// <summary>
    /// P/Invoke into kernel32, so the text shows in an attached debugger or a debug-output viewer;
    /// ODS wraps it with formatting.
    /// </summary>
    [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
    public static extern void OutputDebugString(string message);


    /// <summary>
    /// Any exception from string.Format or from the native call is swallowed, so a bad format
    /// string only loses this one line of debug output.
    /// </summary>
    public static void ODS(string format,params Object[] args)
    {      
        try
        {
          OutputDebugString(string.Format(format, args));
        }
        catch (Exception)
        { // prevent logging to end application
        }      
    }

    
    // the Logger that is used by the application
    private static Logger iLog
    {
        // Created on first access under the name "Logger"; the catch blocks of the format
        // overloads report formatting errors through it.
        get
        {
            if (_iLog == null)
                _iLog = Logger.GetLogger("Logger");

            return _iLog;
        }
    }

    /// <summary>
    /// ReadLogLevel replaces this initial value on every call.
    /// </summary>
    private static string m_settingsFilename = Settings.PathToUserSettingsFile.Path;
    private static Logger _iLog = null;
    // contains all existing logger names and their log level
    protected static Dictionary<string, InfoText.EInfoTextType> logger2loglevel = new Dictionary<string, InfoText.EInfoTextType>();
    // contains all existing logger names (new ones are added, but not removed)
    protected static HashSet<string> loggerList = new HashSet<string>();
    // determines whether the log levels has been read yet
    protected static bool logLevelRead = false;
    // the name of this logger instance
    string m_LoggerName = string.Empty;


    /// <summary>
    /// Walks the current stack from the innermost frame and names the logger after the first caller
    /// outside Tools.Logger; if no frame qualifies, the name stays "root".
    /// </summary>
    private Logger()	
    { 
      m_LoggerName = "root"; // default
      StackTrace stackTrace = new StackTrace(true);
  
      StackFrame stackFrame = stackTrace.GetFrame(0);

      string stackFunction = null;
      string stackClass = null;
  
      for (int i = 0; i < stackTrace.FrameCount; ++i)
      {
        stackFrame = stackTrace.GetFrame(i);
  
        stackFunction = stackFrame.GetMethod().Name;      
        Type stackType = stackFrame.GetMethod().DeclaringType;
        if (stackType != null)
          stackClass = stackType.ToString();

        // Builds "/Class.Method()" only to test for frames of this class; constructor names such
        // as ".ctor" already start with a dot, so no second dot is inserted.
        string tmp = "/" + stackClass + ((stackFunction[0] != '.') ? "." : "") + stackFunction + "()";
        // Skips this constructor, GetClassLogger and other Logger frames; stackClass is reset so a
        // skipped frame's class never carries over to the next frame.
        if (tmp.StartsWith("/Tools.Logger."))
        {
          if (stackClass != null)
            stackClass = null;
          continue;
        }
  
        if (stackClass != null)
        {
          string stackClassShort = stackClass;
          // Keeps only the text after the last dot, so "App.Ui.MainForm" becomes "MainForm"; a
          // name with no dot gives LastIndexOf -1 and stays whole.
          stackClassShort = stackClassShort.Substring(stackClassShort.LastIndexOf(".") + 1);

          // A class name that ends in a dot leaves an empty short name; the loop then stops and
          // the logger keeps the name "root".
          if (string.IsNullOrEmpty(stackClassShort))
            break;

          m_LoggerName = string.Copy(stackClassShort);
          break;
        }
        else
        {
          // A frame without a declaring type uses its method name as the logger name.
          m_LoggerName = string.Copy(stackFunction);
          break;
        }
      }

      // loggerList only grows; LogUsedLogger reports its contents.
      if (!loggerList.Contains(m_LoggerName))
        loggerList.Add(m_LoggerName);
    }
    
    /// <summary>
    /// Uses the given name exactly as passed; string.Copy throws ArgumentNullException for a null
    /// name.
    /// </summary>
    private Logger(string ChannelName)	
    	{
    	  m_LoggerName = string.Copy(ChannelName);
    	  if (!loggerList.Contains(m_LoggerName))
    	    loggerList.Add(m_LoggerName);
    	}
    
    /// <summary>
    /// Produces the level text that appears in each output line; any value outside the seven cases
    /// prints as "UNKNOWN".
    /// </summary>
    protected static string LogLevel2String(InfoText.EInfoTextType type)
    	{
    		
        switch (type)
        {
          case (InfoText.EInfoTextType.ITT_TRACE):
            return "TRACE";
            
          case (InfoText.EInfoTextType.ITT_DEBUG):
            return "DEBUG";
    
          case (InfoText.EInfoTextType.ITT_INFO):
            return "INFO";
    
          case (InfoText.EInfoTextType.ITT_WARN):
            return "WARN";
    
          case (InfoText.EInfoTextType.ITT_ERR):
            return "ERROR";
    
          case (InfoText.EInfoTextType.ITT_FATAL):
            return "FATAL";

          case (InfoText.EInfoTextType.ITT_OFF):
            return "OFF";
    
          default:
            return "UNKNOWN";
        }
    	}
    
    /// <summary>
    /// Matches the Level attribute case-insensitively, so "warn" gives ITT_WARN; any unrecognized
    /// text maps to ITT_ERR instead of failing.
    /// </summary>
    protected static InfoText.EInfoTextType String2LogLevel(string type)
    	{
        type = type.ToUpper();
        
        if (string.Equals(type, "TRACE"))
          return InfoText.EInfoTextType.ITT_TRACE;
        if (string.Equals(type, "DEBUG"))
          return InfoText.EInfoTextType.ITT_DEBUG;
        if (string.Equals(type, "INFO"))
          return InfoText.EInfoTextType.ITT_INFO;
        if (string.Equals(type, "WARN"))
          return InfoText.EInfoTextType.ITT_WARN;
        if (string.Equals(type, "ERROR"))
          return InfoText.EInfoTextType.ITT_ERR;
        if (string.Equals(type, "FATAL"))
          return InfoText.EInfoTextType.ITT_FATAL;
        if (string.Equals(type, "OFF"))
          return InfoText.EInfoTextType.ITT_OFF;
    
        return InfoText.EInfoTextType.ITT_ERR;
    	}

    /// <summary>
    /// Returns true when any frame on the current stack is a Finalize method of a type whose full
    /// name starts with the fixed prefix below.
    /// </summary>
    protected bool IsFinal()
    {
      StackTrace stackTrace = new StackTrace(true);
  
      StackFrame stackFrame = stackTrace.GetFrame(0);
  
      for (int i = 0; i < stackTrace.FrameCount; ++i)
      {
        stackFrame = stackTrace.GetFrame(i);
        MethodBase method = stackFrame.GetMethod();
        string methodName = string.Empty;
        if (method.Name.Equals("Finalize")
          && method.DeclaringType != null
          && method.DeclaringType.ToString().StartsWith("SO_CardControl.PC_COM_VS2005"))
        {
          return true;
        }
      }
      return false;
    }

    /// <summary>
    /// Loads the configuration on the first lookup. logLevelRead takes ReadLogLevel's result, so
    /// while no settings file can be read, the load is tried again on every lookup. A name missing
    /// from the map gives false, with ITT_OFF only as a placeholder.
    /// </summary>
    protected bool GetLogLevel(string LoggerName, out InfoText.EInfoTextType logLevelOfLogger)
    	{
    	  if (!logLevelRead) // value must be re-loaded if CurrentConfiguration has been changed
          logLevelRead = ReadLogLevel();

        if (logger2loglevel.ContainsKey(LoggerName)) // logger found
        {
          logLevelOfLogger = logger2loglevel[LoggerName];
          return true;
        }
        logLevelOfLogger = InfoText.EInfoTextType.ITT_OFF;
        return false;
    	}
    
    /// <summary>
    /// Looks up only this logger's exact name, without loading the settings file and without trying
    /// dotted prefixes or "root".
    /// </summary>
    public  InfoText.EInfoTextType GetLogLevel()
    {
      if (logger2loglevel.ContainsKey(m_LoggerName))
      {
        return logger2loglevel[m_LoggerName];
      }
      else
      {
        return InfoText.EInfoTextType.ITT_OFF;
      }
    }
    
    /// <summary>
    /// Depends on the numeric order of the enum: a message passes when its value is not greater
    /// than the logger's level.
    /// </summary>
    public bool IsLoggingAllowed(InfoText.EInfoTextType logLevelOfLogger, InfoText.EInfoTextType logLevelOfMessage)
    	{
        return (logLevelOfMessage <= logLevelOfLogger); // return true if the log statement is of lower or equal priority than the log filter    	
    	}

    /// <summary>
    /// Predicate used with LINQ Where to count the dots in a logger name.
    /// </summary>
    protected static bool CharEqualsDot(char c) { return (c == '.'); }

    /// <summary>
    /// Tries the longest dotted prefix of the name first and returns the level of the first one
    /// configured. For "A.B.C", the appended dot gives three dots, so i = 3, 2, 1 matches "A.B.C.",
    /// "A.B." and "A.", and the method looks up "A.B.C", "A.B" and "A" in that order.
    /// </summary>
    protected bool GetMostConcreteLogLevel (string LoggerName, out InfoText.EInfoTextType logLevelOfFilter)
    	{
    	  LoggerName += ".";
        List<char> dots = new List<char>(LoggerName.Where(CharEqualsDot));

        for (uint i = (uint)dots.Count; i > 0; i--)
        {
          // Regex.Match returns the leftmost match, and \w does not match characters such as '+'
          // or '-'. For "Outer+Inner." with i = 1, the match is "Inner."; for the name "" the lone
          // "." never matches.
          string regex = @"(\w+\.){" + Convert.ToString(i) + @"}";
          Match match = Regex.Match(LoggerName, regex);
          if (match.Success)
          {
            string loggername = match.Value;
            // Drops the trailing dot that the pattern captures.
            loggername = loggername.Remove(loggername.Length - 1);
            if (GetLogLevel(loggername, out logLevelOfFilter))
            {
              return true;
            }
          }        
        }

        // ITT_OFF is only a placeholder here; LogMessage then falls back to "root".
        logLevelOfFilter = InfoText.EInfoTextType.ITT_OFF;
        return false;
    	}

    /// <summary>
    /// Thread 1 is reported as "main", and a named thread returns its name. Otherwise the stack is
    /// walked outward and the method name just before the "ThreadStart_Context" frame is kept,
    /// which is the thread's entry method. If that frame never appears, the outermost frame's
    /// method name is returned.
    /// </summary>
    protected string GetNameForCurrentThread()
    {
      string result = string.Empty;
      if (Thread.CurrentThread.ManagedThreadId == 1)
        return "main";
      else if (!string.IsNullOrEmpty(Thread.CurrentThread.Name))
        result = string.Copy(Thread.CurrentThread.Name); // cache thread name, as the name cannot be accessed from other threads
      else // thread is not created via the ThreadPool and the user has not called Thread::Name yet
      { 
        StackTrace stackTrace = new StackTrace(true);
        StackFrame stackFrame = stackTrace.GetFrame(0);

        for (int i = 0; i < stackTrace.FrameCount; ++i)
        { // look for the starting point of the thread in the call stack
          stackFrame = stackTrace.GetFrame(i);
          if (stackFrame.GetMethod().Name.Equals("ThreadStart_Context"))
            break;
          result = string.Copy(stackFrame.GetMethod().Name);
        }
      }
      return result;
    }

    protected void LogMessage(InfoText.EInfoTextType logLevel, string logMessage)
    {
        LogMessage(logLevel, logMessage, null);
    }    

    protected void LogMessage(InfoText.EInfoTextType logLevelOfMessage, string logMessage, System.Exception exception)
    	{        
        // Taken before filtering and locking, so the stored time is the time of the call.
        string timestamp = InfoTextDat.GetTimestamp();

        InfoText.EInfoTextType logLevelOfLogger;
        // The level is resolved in this order: the most specific configured dotted prefix of this
        // logger's name, then "root", then the developer flag's level, or ITT_INFO when the flag
        // is not set.
        if (!GetMostConcreteLogLevel(m_LoggerName, out logLevelOfLogger))
        { // if this loggername and all loggernames that include it as a sublogger are not configured (it has no explicitly set configuration)
          if (!GetLogLevel("root", out logLevelOfLogger))
          { // if log level is not specified in config file (use default log level)
              if (DeveloperFlag.IsSet)
                  logLevelOfLogger = DeveloperFlag.LogLevel;
              else
                  logLevelOfLogger = InfoText.EInfoTextType.ITT_INFO;             
          }
        }
        if (!IsLoggingAllowed(logLevelOfLogger, logLevelOfMessage)) 
        { // log message is of inferior priority than defined in the log level of the logger: ignore log call
          return;
        }

        StringBuilder tmp = new StringBuilder();
          
        // Cache the current thread name, as the name cannot be accessed from other threads
        // Notice - changing the thread name after the logger object has been created and this function is called will not work!
        string tmpName = "main";
        // Thread id 1 counts as the main thread, as in GetNameForCurrentThread. A line starts like
        // "[main 1] WARN MainForm: text".
        if (Thread.CurrentThread.ManagedThreadId > 1)
            tmpName = GetNameForCurrentThread();
        tmp.Append(String.Format("[{0} {1}]", tmpName, Thread.CurrentThread.ManagedThreadId));

        tmp.Append(" ");
        tmp.Append(LogLevel2String(logLevelOfMessage));
        tmp.Append(" ");
        tmp.Append(m_LoggerName);
        tmp.Append(":");
        tmp.Append(" ");
        tmp.Append(logMessage);

        string completeMessage = tmp.ToString();
        // Only the debug-output copy is capped; the full text still goes to InfoTextDat. The
        // marker has 24 characters, so a long line keeps its first 488 characters plus the marker,
        // 512 in all, and a line of exactly 512 characters also takes the else branch.
        if (completeMessage.Length < 512)
          ODS("{0}\n", completeMessage);
        else
        {
          string logEnd = "[...](truncated for ODS)";

          ODS("{0}\n", completeMessage.Substring(0, 512 - logEnd.Length) + logEnd);
        }
 
        if (exception != null || (exception == null && (logLevelOfMessage == InfoText.EInfoTextType.ITT_ERR || logLevelOfMessage == InfoText.EInfoTextType.ITT_FATAL)))
        {	// if an exception is specified OR if what is logged is an error or fatal, then print the stack trace which can be used to debug the problem
          // Stack information is appended after ODS has run, so it reaches only InfoTextDat.
          tmp.Append(" - ");
          AppendStackTraceInfoOfLogCall(tmp);
        }
        
        UInt32 count;
        // Follows the InnerException chain for at most 10 levels and appends each exception's own
        // stack; the parameter e is reused as the loop cursor.
        for (count = 0; (exception != null) && (count < 10); exception=exception.InnerException, count++)
        {
          AppendStackTraceInfoOfException(tmp, exception);
        }

        // Locking the shared InfoTextDat instance serializes writes from all threads and all
        // loggers.
        lock (InfoTextDat.Current)
          InfoTextDat.Current.Log(timestamp, tmp.ToString());
    	}
    
    protected void AppendStackTraceInfoOfException(StringBuilder sb, Exception e)
    {
      // Builds the trace from the exception object, so its frames show where it was thrown, not
      // where it was logged.
      StackTrace stackTrace = new StackTrace(e, true);
     
      // The thread name is resolved on the logging thread, which may differ from the thread that
      // threw.
      sb.AppendFormat("Exception in thread \"{0}\" {1}: {2}", GetNameForCurrentThread(), e.GetType().Name, e.Message);
      AppendDisplayStackFrames(sb, stackTrace);
    }

    protected void AppendStackTraceInfoOfLogCall(StringBuilder sb)
    {
      // Captures the stack of the logging call itself; GetFrameInfo drops the Logger frames from
      // it.
      StackTrace stackTrace = new StackTrace(true);

      sb.AppendFormat("Message logged in thread \"{0}\"", GetNameForCurrentThread());
      AppendDisplayStackFrames(sb, stackTrace);
    }


    /// <summary>
    /// Writes one frame per line and skips the empty entries from GetFrameInfo. It stops before the
    /// thread-start frame or after the first frame naming the main window's load method. Any
    /// exception ends the listing but keeps the frames already written.
    /// </summary>
    protected void AppendDisplayStackFrames(StringBuilder sb, StackTrace stack)
    {
      try
      {
        for (int i = 0; i < stack.FrameCount; ++i)
        {
          string frameInfo = GetFrameInfo(stack.GetFrame(i));
          if (!string.IsNullOrEmpty(frameInfo))
          {
            if (frameInfo.Equals("ThreadStart_Context"))
              break;
            sb.AppendLine("");
            sb.Append(frameInfo);
            if (frameInfo.Contains("Activity.MainWindow.MainWindow_Load"))
              break; // do not show very inner stackframes in this app, as they are mainly part of logging framework (e.g. this method)
          }
        }
      }
      catch (Exception)
      {
      }
    }
    /// <summary>
    /// Returns "" for Tools.Logger frames, the marker "ThreadStart_Context" for the thread-start
    /// frame, and otherwise text such as "at App.Ui.MainForm.OnClick(MainForm.cs:42)". Any
    /// exception gives "".
    /// </summary>
    protected string GetFrameInfo(StackFrame frame)
    {
      StringBuilder sb = new StringBuilder();
      try
      {
        MethodBase method = frame.GetMethod();
        string methodName = string.Empty;
        if (method.DeclaringType != null)
        {
          methodName = method.DeclaringType.ToString();
          if (methodName.StartsWith("Tools.Logger"))
            return ""; // do not show log calls
        }

        MethodBase methodbase = method;
        if (methodbase.Name.Equals("ThreadStart_Context"))
          return "ThreadStart_Context";
        else
        {
          sb.Append("at ");
          if (!string.IsNullOrEmpty(methodName))
          {
            sb.Append(methodName);
            // Names such as ".ctor" bring their own leading dot.
            if (!methodbase.Name.StartsWith("."))
              sb.Append(".");
          }
          sb.Append(methodbase.Name);

          string fileName = frame.GetFileName();
          int lineNumber = frame.GetFileLineNumber(); // not filled in bei release mode
          // zeige hinter Funktionsname den Dateinamen und
          // die Zeilen- und Spaltenangabe innerhalb der Datei, falls Debug-Info vorhanden
          if (fileName != null && lineNumber != 0)
          {
            string fileNameShort;
            // Keeps the text after the last backslash, so "C:\src\MainForm.cs" becomes
            // "MainForm.cs".
            int tmpPos = fileName.LastIndexOf("\\");
            if (-1 != tmpPos)
              fileNameShort = fileName.Substring(tmpPos + 1, fileName.Length - tmpPos - 1);
            else
              fileNameShort = fileName;

            sb.AppendFormat("({0}:{1})", fileNameShort, lineNumber);
          }
          return sb.ToString();
        }
      }
      catch (Exception)
      {
        return "";
      }
    }

    /// <summary>
    /// Always re-reads the path from ResourceDirectories, replacing the initial value. An empty
    /// path returns false and loads nothing. A missing or invalid file also returns false.
    /// </summary>
    public static bool ReadLogLevel()
    	{
    		m_settingsFilename = ResourceDirectories.PathToSettingsFile.Path;
        if (string.IsNullOrEmpty(m_settingsFilename))
        {          
          return false;
        }

        XmlDocument doc = new XmlDocument();
        try
        {
          doc.Load(m_settingsFilename);
        }
        catch (Exception)
        { // prevent logging to end application
          return false;
        }

        // Uses an absolute XPath, and each Logger element needs Name and Level attributes.
        // Existing entries are never replaced, so a level set earlier by SetLogLevel wins over the
        // file, and for duplicate names the first one in the file wins.
        foreach (XmlNode node in doc.DocumentElement.SelectNodes("/Settings/Logging/Logger"))
        {
          string name = node.Attributes["Name"].Value;
          InfoText.EInfoTextType tmp = String2LogLevel(node.Attributes["Level"].Value);

          if (!logger2loglevel.ContainsKey(name))
            logger2loglevel.Add(name, tmp);
        }
        return true;
    	}

    public static void LogUsedLogger()
    {
      // Creating this logger adds "Logger" to loggerList before the copy, so that name always
      // appears in the report.
      Logger iLog = GetLogger("Logger");

      SortedSet<string> sloggerlist = new SortedSet<string>(loggerList);
      // Logged at Debug level through the "Logger" logger, so the list appears only where that
      // logger's resolved level allows Debug.
      foreach (string name in sloggerlist)
      {
        iLog.Debug("Used logger [{0}]", name);
      }
    }

    /// <summary>
    /// Each call returns a new instance; an instance holds only its name, and the levels live in
    /// the static map.
    /// </summary>
    public static Logger GetLogger(string ChannelName)
    	{		
        Logger Log = new Logger(ChannelName);

        return Log;
    	}

    /// <summary>
    /// Must be called directly from the class to be named, because the constructor takes the first
    /// frame outside Logger.
    /// </summary>
    public static Logger GetClassLogger()
    	{
        return new Logger();
    	}

    public static void SetLogLevel(string LoggerName, InfoText.EInfoTextType logLevelOfLogger)
    	{
    	  // Adds or overwrites the entry; it takes effect on the next log call, because LogMessage
    	  // resolves the level every time.
    	  logger2loglevel[LoggerName] = logLevelOfLogger;
    	}

    public static void ClearConfig()
    	{
    		// Leaves logLevelRead unchanged, so after a successful load the settings file is not
    		// read again automatically.
    		logger2loglevel.Clear();
    	}

    //---------------------------------------------------


    public void Trace(Exception e, string format, params object[] args)
    {
      // Errors from string.Format are caught here and reported through iLog at Error level in
      // place of the message; each format overload below follows the same pattern.
      try
      {
        Trace(e, string.Format(format, args));
      }
      catch (FormatException fe)
      {
        iLog.Error(fe, "Exception while formatting a log message with [{0}] and {1} argument(s) given.", format, args.Length);
      }
      catch (ArgumentNullException na)
      {
        iLog.Error(na, "Exception while formatting a log message. Format string is nullptr ({0} argument(s) given).", args.Length);
      }
    }

    public  void Trace(string format, params object[] args)
    {
      try
      {
        Trace(string.Format(format, args));
      }
      catch (FormatException fe)
      {
        iLog.Error(fe, "Exception while formatting a log message with [{0}] and {1} argument(s) given.", format, args.Length);
      }
      catch (ArgumentNullException na)
      {
        iLog.Error(na, "Exception while formatting a log message. Format string is nullptr. {0} argument(s) given.", args.Length);
      }
    }
    public  void Trace(Exception e, string text)
    {
      // Passing an exception makes LogMessage append its stack and its inner-exception chain.
      LogMessage(InfoText.EInfoTextType.ITT_TRACE, text, e);
    }
        
    public  void Trace(string text)
    {
      LogMessage(InfoText.EInfoTextType.ITT_TRACE, text);
    }

    //---------------------------------------------------

    public void Debug(Exception e, string format, params object[] args)
    {
      try
      {
        Debug(e, string.Format(format, args));
      }
      catch (FormatException fe)
      {
        iLog.Error(fe, "Exception while formatting a log message with [{0}] and {1} argument(s) given.", format, args.Length);
      }
      catch (ArgumentNullException na)
      {
        iLog.Error(na, "Exception while formatting a log message. Format string is nullptr ({0} argument(s) given).", args.Length);
      }
    }
    
    public  void Debug(string format, params object[] args)
    {
      try
      {
        Debug(string.Format(format, args));
      }
      catch (FormatException fe)
      {
        iLog.Error(fe, "Exception while formatting a log message with [{0}] and {1} argument(s) given.", format, args.Length);
      }
      catch (ArgumentNullException na)
      {
        iLog.Error(na, "Exception while formatting a log message. Format string is nullptr ({0} argument(s) given).", args.Length);
      }
    }

    public  void Debug(Exception e,string text)
    {
      LogMessage(InfoText.EInfoTextType.ITT_DEBUG, text, e);
    }
        
    public  void Debug(string text)
    {
      LogMessage(InfoText.EInfoTextType.ITT_DEBUG, text);
    }

    //---------------------------------------------------

    public void Info(Exception e, string format, params object[] args)
    {
      try
      {
        Info(e, string.Format(format, args));
      }
      catch (FormatException fe)
      {
        iLog.Error(fe, "Exception while formatting a log message with [{0}] and {1} argument(s) given.", format, args.Length);
      }
      catch (ArgumentNullException na)
      {
        iLog.Error(na, "Exception while formatting a log message. Format string is nullptr ({0} argument(s) given).", args.Length);
      }
    }
    
    public  void Info(string format, params object[] args)
    {
      try
      {
        Info(string.Format(format, args));
      }
      catch (FormatException fe)
      {
        iLog.Error(fe, "Exception while formatting a log message with [{0}] and {1} argument(s) given.", format, args.Length);
      }
      catch (ArgumentNullException na)
      {
        iLog.Error(na, "Exception while formatting a log message. Format string is nullptr ({0} argument(s) given).", args.Length);
      }
    }

    public  void Info(Exception e, string text)
    {
      LogMessage(InfoText.EInfoTextType.ITT_INFO, text, e);
    }
        
    public  void Info(string text)
    {
      LogMessage(InfoText.EInfoTextType.ITT_INFO, text);
    }

    //---------------------------------------------------

    public void Warn(Exception e, string format, params object[] args)
    {
      try
      {
        Warn(e, string.Format(format, args));
      }
      catch (FormatException fe)
      {
        iLog.Error(fe, "Exception while formatting a log message with [{0}] and {1} argument(s) given.", format, args.Length);
      }
      catch (ArgumentNullException na)
      {
        iLog.Error(na, "Exception while formatting a log message. Format string is nullptr ({0} argument(s) given).", args.Length);
      }
    }
    
    public  void Warn(string format, params object[] args)
    {
      try
      {
        Warn(string.Format(format, args));
      }
      catch (FormatException fe)
      {
        iLog.Error(fe, "Exception while formatting a log message with [{0}] and {1} argument(s) given.", format, args.Length);
      }
      catch (ArgumentNullException na)
      {
        iLog.Error(na, "Exception while formatting a log message. Format string is nullptr ({0} argument(s) given).", args.Length);
      }
    }

    public  void Warn(Exception e, string text)
    {
      LogMessage(InfoText.EInfoTextType.ITT_WARN, text, e);
    }
        
    public  void Warn(string text)
    {
      LogMessage(InfoText.EInfoTextType.ITT_WARN, text);
    }

    //---------------------------------------------------

    public  void Error(Exception e, string format, params object[] args)
    {
      try
      {
        Error(e, string.Format(format, args));
      }
      catch (FormatException)
      {
        // These catch blocks pass the caller's exception e, not the formatting exception, to iLog.
        iLog.Error(e, "Exception while formatting a log message with [{0}] and {1} argument(s) given.", format, args.Length);
      }
      catch (ArgumentNullException )
      {
        iLog.Error(e, "Exception while formatting a log message. Format string is nullptr ({0} argument(s) given).", args.Length);
      }
    }

    public  void Error(string format, params object[] args)
    {
      try
      {
        Error(string.Format(format, args));
      }
      catch (FormatException fe)
      {
        iLog.Error(fe, "Exception while formatting a log message with [{0}] and {1} argument(s) given.", format, args.Length);
      }
      catch (ArgumentNullException na)
      {
        iLog.Error(na, "Exception while formatting a log message. Format string is nullptr ({0} argument(s) given).", args.Length);
      }
    }

    public  void Error(Exception e, string text)
    {
      // Error and Fatal messages always get a stack trace of the logging call, even when no
      // exception is given.
      LogMessage(InfoText.EInfoTextType.ITT_ERR, text, e);
    }
        
    public  void Error(string text)
    {
      LogMessage(InfoText.EInfoTextType.ITT_ERR, text);
    }
    //---------------------------------------------------

    public  void Fatal(Exception e, string format, params object[] args)
    {
      try
      {
        Fatal(e, string.Format(format, args));
      }
      catch (FormatException)
      {
        iLog.Error(e, "Exception while formatting a log message with [{0}] and {1} argument(s) given.", format, args.Length);
      }
      catch (ArgumentNullException)
      {
        iLog.Error(e, "Exception while formatting a log message. Format string is nullptr ({0} argument(s) given).", args.Length);
      }
    }
    
    public  void Fatal(string format, params object[] args)
    {
      try
      {
        Fatal(string.Format(format, args));
      }
      catch (FormatException fe)
      {
        iLog.Error(fe, "Exception while formatting a log message with [{0}] and {1} argument(s) given.", format, args.Length);
      }
      catch (ArgumentNullException na)
      {
        iLog.Error(na, "Exception while formatting a log message. Format string is nullptr ({0} argument(s) given).", args.Length);
      }
    }

    public  void Fatal(Exception e, string text)
    {
      LogMessage(InfoText.EInfoTextType.ITT_FATAL, text, e);
    }
        
    public  void Fatal(string text)
    {
      LogMessage(InfoText.EInfoTextType.ITT_FATAL, text);
    }
  }

 }
