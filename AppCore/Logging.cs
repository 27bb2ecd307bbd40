/*
 * Provides one shared logger that records each message as a LogItem in an in-memory list and
 * echoes it to the console. Each public Log method reads the name of the method that called it
 * from the stack. It then passes that name, a fixed level and the message to WriteLog. LogLevel
 * orders severities from Debug to Error, and LogItem is the record type, whose constructors fill
 * different subsets of its fields.
 */
using System;
using System.Diagnostics;


using Newtonsoft.Json;

using System.Reflection;
using System.Collections.Generic;
using Xamarin.Forms;

namespace AppCore
{
    /// <summary>
    /// Declared in ascending severity, so the numeric values run from Debug (0) to Error (4).
    /// </summary>
    public enum LogLevel
    {
        Debug,
        Info,
        InfoWithEvent,
        Warning,
        Error
    }

    public sealed class Logging
    {
        #region Constructors
        private Logging()
        {

        }

        private static Logging _instance;

        /// <summary>
        /// Built on first access and shared afterwards.
        /// </summary>
        public static Logging Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new Logging();
                }

                return _instance;
            }
        }
        #endregion 

        public string LogText
        {
            get
            {
                return string.Empty;
            }
        }
        /// <summary>
        /// Grows by one entry for each logging call, and each entry holds only level, message and
        /// timestamp.
        /// </summary>
        public List<LogItem> LogFile { get; private set; } = new List<LogItem>();

        /// <summary>
        /// Protokollierte Meldungen konsolenausgabe
        /// </summary>
        /// <param name="caller"></param>
        /// <param name="level"></param>
        /// <param name="message"></param>
        /// <param name="ex"></param>
        /// <param name="obj"></param>
        private void WriteLog(string caller, LogLevel level, string message, Exception ex = null, object obj = null)
        {
            // A null message is stored as an empty string; the caller name and the ex and obj
            // arguments are not kept in the item.
            LogFile.Add(new LogItem(level, string.IsNullOrEmpty(message) ? "" : message));

            // Example: LogDebug("OnStart()") called from Base.OnStart prints "Debug -> OnStart()
            // -> OnStart()".
            Console.WriteLine(Enum.GetName(typeof(LogLevel), level) + " -> " + caller + "() -> " + message);
        }

        public void LogDebug(string message)
        {
            // Frame 0 is LogDebug itself, so frame 1 is the method that called it, and its Name
            // becomes the caller shown in the console line.
            WriteLog(new StackTrace().GetFrame(1).GetMethod().Name, LogLevel.Debug, message);
        }

        public void LogInfo(string message)
        {
            WriteLog(new StackTrace().GetFrame(1).GetMethod().Name, LogLevel.Info, message);
        }

        public void LogInfoWithEvent(string message)
        {
            WriteLog(new StackTrace().GetFrame(1).GetMethod().Name, LogLevel.InfoWithEvent, message);
        }


        public void LogWarn(string message)
        {
            WriteLog(new StackTrace().GetFrame(1).GetMethod().Name, LogLevel.Warning, message);
        }

        public void LogWarn(string message, Exception exception)
        {
            // exception must be non-null because its Message is read; its text follows " -> ", so
            // "save" with message "Disk full" becomes "save -> Disk full".
            WriteLog(new StackTrace().GetFrame(1).GetMethod().Name, LogLevel.Warning, message + " -> " + exception.Message);
        }

        public void LogError(string message)
        {
            WriteLog(new StackTrace().GetFrame(1).GetMethod().Name, LogLevel.Error, message);
        }

        public void LogError(string message, Exception exception)
        {
            WriteLog(new StackTrace().GetFrame(1).GetMethod().Name, LogLevel.Error, message + " -> " + exception.Message);
        }

    }

    /// <summary>
    /// Every constructor except the parameterless one sets Timestamp from local time at
    /// construction; the parameterless one leaves all fields at their defaults.
    /// </summary>
    public class LogItem
    {
        public LogItem()
        {
            
        }

        public LogItem(LogLevel level, string message, object obj)
        {
            Level = level;
            Timestamp = DateTime.Now;
            Message = message;
            Object = obj;
        }

        public LogItem(LogLevel level, string message)
        {
            Level = level;
            Timestamp = DateTime.Now;
            Message = message;
        }

        public LogItem(LogLevel level, string message, object obj, string caller)
        {
            Level = level;
            Timestamp = DateTime.Now;
            Message = message;
            Object = obj;
            CallerMethod = caller;
        }

        public LogItem(LogLevel level, string message, string caller)
        {
            Level = level;
            Timestamp = DateTime.Now;
            Message = message;
            CallerMethod = caller;
        }
        public LogItem(LogLevel level, string message, Exception exception)
        {
            Level = level;
            Timestamp = DateTime.Now;
            Message = message;
            Exception = exception;
        }

        public LogItem(LogLevel level, string message, Exception exception, object obj)
        {
            Level = level;
            Timestamp = DateTime.Now;
            Message = message;
            Exception = exception;
            Object = obj;
        }

        public DateTime Timestamp { get; set; }
        public LogLevel Level { get; set; }
        public string CallerMethod { get; set; }
        public string Message { get; set; }
        public Exception Exception { get; set; }
        public object Object { get; set; }
    }
}
