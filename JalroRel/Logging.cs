/*
 * Collects log entries in memory and echoes each one to the console. Every public Log method reads
 * the name of its calling method from the stack and passes it, with the level and message, to
 * WriteLog. WriteLog appends a LogItem and prints a line. LogInfoWithEvent also forwards the
 * message to Info as a progress event.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using AppCore;

namespace JalroRel
{
    public sealed class Logging
    {
        private static Logging _instance;

        public string LogText
        {
            get
            {
                return string.Empty;
            }
        }

        public List<LogItem> LogFile
        {
            get;
            private set;
        } = new List<LogItem>();

        private Logging()
        {
        }

        public static Logging Instance
        {
            get
            {
                if (_instance == null)
                    _instance = new Logging();

                return _instance;
            }
        }

        private void WriteLog(string caller, LogLevel level, string message, Exception ex = null, object obj = null)
        {
            // A null message is stored as an empty string; the caller name is printed but not
            // stored in the LogItem.
            LogFile.Add(new LogItem(level, message ?? ""));
            // For example, level Debug, caller "OnStart" and message "OnStart()" print "Debug ->
            // OnStart() -> OnStart()".
            Console.WriteLine(level.ToString() + " -> " + caller + "() -> " + message);
        }

        public void LogDebug(string message)
        {
            // Frame 0 is this method, so frame 1 is the method that called LogDebug; that name
            // appears as the caller in the output.
            WriteLog(new StackTrace().GetFrame(1).GetMethod().Name, LogLevel.Debug, message);
        }

        public void LogInfo(string message)
        {
            WriteLog(new StackTrace().GetFrame(1).GetMethod().Name, LogLevel.Info, message);
        }

        public void LogInfoWithEvent(string message)
        {
            // The progress event is raised before the entry is written; this message-only Info
            // overload runs its handlers on a thread-pool thread.
            Info.Instance.RaiseEvent(message);
            WriteLog(new StackTrace().GetFrame(1).GetMethod().Name, LogLevel.InfoWithEvent, message);
        }

        public void LogWarn(string message)
        {
            WriteLog(new StackTrace().GetFrame(1).GetMethod().Name, LogLevel.Warning, message);
        }

        public void LogWarn(string message, Exception exception)
        {
            // The exception must be non-null, since its Message is appended after " -> ".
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
    /// Every constructor except the parameterless one stamps Timestamp with the local time from
    /// DateTime.Now; properties a constructor does not take stay null or default.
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
