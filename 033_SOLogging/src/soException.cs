using System;


namespace SO.Logging
{
    /// <summary>
    /// Base class for all custom exception classes.
    /// Each exception will be saved
    /// </summary>
     public class soException : Exception
    {
        /// <summary>
        /// Holds the message of the most recently created soException on any thread; overwritten by
        /// each new one.
        /// </summary>
        public static string LastErrorText { get; private set; } = null;

        /// <summary>
        /// soException default constructor
        /// </summary>
        public soException()
            : base()
        {
        }

        /// <summary>
        /// soException
        /// </summary>
        /// <param name="type">LogLevel for making a log entry in File.log</param>
        /// <param name="msg">Message for making a log entry in File.log</param>
        public soException(LogLevel type, string msg)
            : base(msg)
        {
            // The entry is written while constructing, so an exception is logged even if it is
            // never thrown.
            AddsoException(type, Message);
        }

        /// <summary>
        /// soException method to format an Exception-Message by incl. a given string.
        /// </summary>
        /// <param name="e">Exception for Message construction</param>
        /// <param name="msg">Message to insert</param>
        /// <returns></returns>
        public static string soExceptionMessageText(Exception e, string msg)
        {
            if (e == null)
            {
                return msg;
            }
            if (e.Message.Equals(string.Empty))
            {
                return msg;
            }
            // Example: msg "Open failed" with inner message "denied" gives "Open failed
            // \n\nAdditional info: (denied)".
            return $"{msg} \n\nAdditional info: ({e.Message})";
        }

        /// <summary>
        /// soException constructor
        /// </summary>
        /// <param name="type">LogLevel for making a log entry in File.log</param>
        /// <param name="e">Exception for making a log entry in File.log</param>
        /// <param name="msg">Message for making a log entry in File.log</param>
        public soException(LogLevel type, Exception e, string msg)
            : base(soExceptionMessageText(e, msg))
        {
            AddsoException(type, Message);
        }

        /// <summary>
        /// soException public function to add the exception to the log file.
        /// </summary>
        /// <param name="type">LogLevel for making a log entry in File.log</param>
        /// <param name="msg">Message for making a log entry in File.log</param>
        public virtual void AddsoException(LogLevel type, string msg)
        {
            LastErrorText = msg;
            
            // Same lock as Logger.LogMessage so both writers share one instance without
            // interleaving.
            lock (InfoTextDat.Current)
            {
                // Written straight to the file with no level check, so the type argument does not
                // filter anything here.
                InfoTextDat.Current.Log(msg);
            }
        }
    }
}
