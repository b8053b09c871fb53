// Stand-in for the SydaRio DtmManager UI framework, which is not here; written from its callers in
// SolviZa/VallaZa.

using System;
using System.Globalization;
using System.IO;

namespace SydaRio.DtmManager.DtmUi.ViewModel
{
    /// <summary>
    /// Log levels, most severe first. TestView uses its own names for two of them:
    /// ErrorNoEntryDisabled = Error and WarningDebugEnabled = Warning.
    /// </summary>
    public enum LogLevel
    {
        Critical = 1,
        Error = 2,
        ErrorNoEntryDisabled = Error,
        Warning = 3,
        WarningDebugEnabled = Warning,
        Info = 4,
        Debug = 5,
        Trace = 6,
    }

    public interface ILogService
    {
        void LogMessage(LogLevel level, string source, string message);
    }

    /// <summary>
    /// Appends one line per message to the file named by Initialize: time, level, source and
    /// message. Messages less severe than the level given to Initialize, and all messages before
    /// Initialize, are dropped.
    /// </summary>
    public class LogService : ILogService
    {
        private static string LevelName(LogLevel level)
        {
            switch (level)
            {
                case LogLevel.Critical: return "CRITICAL";
                case LogLevel.Error: return "ERROR";
                case LogLevel.Warning: return "WARNING";
                case LogLevel.Info: return "INFO";
                case LogLevel.Debug: return "DEBUG";
                case LogLevel.Trace: return "TRACE";
                default: return ((int)level).ToString(CultureInfo.InvariantCulture);
            }
        }

        private readonly object _sync = new object();
        private LogLevel _level = LogLevel.Warning;
        private string _filePath;

        public LogService()
        {
        }

        /// <summary>
        /// Sets the level and the log file; without a directory the file goes to the temp folder.
        /// Calling it again switches to the new level and file.
        /// </summary>
        public void Initialize(LogLevel level, string fileName, string path = null)
        {
            string directory = string.IsNullOrEmpty(path) ? Path.GetTempPath() : path;
            lock (_sync)
            {
                _level = level;
                _filePath = Path.Combine(directory, fileName);
            }
        }

        public void LogMessage(LogLevel level, string source, string message)
        {
            lock (_sync)
            {
                if (_filePath == null || level > _level)
                {
                    return;
                }
                string line = string.Format(CultureInfo.InvariantCulture, "{0:yyyy-MM-dd HH:mm:ss.fff} {1} {2}: {3}{4}",
                    DateTime.Now, LevelName(level), source, message, Environment.NewLine);
                try
                {
                    string directory = Path.GetDirectoryName(_filePath);
                    if (!string.IsNullOrEmpty(directory))
                    {
                        Directory.CreateDirectory(directory);
                    }
                    File.AppendAllText(_filePath, line);
                }
                catch (IOException)
                {
                    // A log file that cannot be written must not break the UI.
                }
                catch (UnauthorizedAccessException)
                {
                }
            }
        }
    }
}
