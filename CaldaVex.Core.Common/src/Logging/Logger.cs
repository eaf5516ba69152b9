using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using JetBrains.Annotations;

namespace CaldaVex.Core.Common.Logging
{
    /// <summary>
    /// Writes formatted log entries with their level to the log file that the logging configuration
    /// (Config/log.config beside the program, as the management tool writes it) names, and to Trace
    /// output when no log file is configured.
    /// </summary>
    public static class Logger
    {
        /// <summary>
        /// The path of the logging configuration file, relative to the program's base directory.
        /// </summary>
        private static readonly string LoggingConfigFilePath = Path.Combine("Config", "log.config");

        /// <summary>
        /// The name of the listener whose file and level the management tool writes.
        /// </summary>
        private const string TraceListenerName = "Rolling FlatFile TraceListener";

        private static readonly object SyncRoot = new object();

        private static StreamWriter fileWriter;

        private static readonly Lazy<LogTarget> Target = new Lazy<LogTarget>(LogTarget.FromConfiguration, LazyThreadSafetyMode.ExecutionAndPublication);

        /// <summary>
        /// The levels that an entry can be written with, least severe first.
        /// </summary>
        private enum LogLevel
        {
            Debug = 0,
            Verbose = 1,
            Info = 2,
            Warning = 3,
            Error = 4
        }

        #region public methods

        /// <summary>
        /// Writes a debug entry.
        /// </summary>
        /// <param name="message">The message.</param>
        public static void Debug(string message)
        {
            Write(LogLevel.Debug, message, null, null);
        }

        /// <summary>
        /// Writes a verbose entry.
        /// </summary>
        /// <param name="format">The composite format string of the message.</param>
        /// <param name="args">The values to format into the message.</param>
        [StringFormatMethod("format")]
        public static void Verbose(string format, params object[] args)
        {
            Write(LogLevel.Verbose, format, null, args);
        }

        /// <summary>
        /// Writes a verbose entry with the exception that caused it.
        /// </summary>
        /// <param name="format">The composite format string of the message.</param>
        /// <param name="exception">The exception.</param>
        /// <param name="args">The values to format into the message.</param>
        [StringFormatMethod("format")]
        public static void Verbose(string format, Exception exception, params object[] args)
        {
            Write(LogLevel.Verbose, format, exception, args);
        }

        /// <summary>
        /// Writes an informational entry.
        /// </summary>
        /// <param name="format">The composite format string of the message.</param>
        /// <param name="args">The values to format into the message.</param>
        [StringFormatMethod("format")]
        public static void Info(string format, params object[] args)
        {
            Write(LogLevel.Info, format, null, args);
        }

        /// <summary>
        /// Writes an informational entry with the exception that caused it.
        /// </summary>
        /// <param name="format">The composite format string of the message.</param>
        /// <param name="exception">The exception.</param>
        /// <param name="args">The values to format into the message.</param>
        [StringFormatMethod("format")]
        public static void Info(string format, Exception exception, params object[] args)
        {
            Write(LogLevel.Info, format, exception, args);
        }

        /// <summary>
        /// Writes a warning entry.
        /// </summary>
        /// <param name="format">The composite format string of the message.</param>
        /// <param name="args">The values to format into the message.</param>
        [StringFormatMethod("format")]
        public static void Warn(string format, params object[] args)
        {
            Write(LogLevel.Warning, format, null, args);
        }

        /// <summary>
        /// Writes a warning entry with the exception that caused it.
        /// </summary>
        /// <param name="format">The composite format string of the message.</param>
        /// <param name="exception">The exception.</param>
        /// <param name="args">The values to format into the message.</param>
        [StringFormatMethod("format")]
        public static void Warn(string format, Exception exception, params object[] args)
        {
            Write(LogLevel.Warning, format, exception, args);
        }

        /// <summary>
        /// Writes an error entry.
        /// </summary>
        /// <param name="format">The composite format string of the message.</param>
        /// <param name="args">The values to format into the message.</param>
        [StringFormatMethod("format")]
        public static void Error(string format, params object[] args)
        {
            Write(LogLevel.Error, format, null, args);
        }

        /// <summary>
        /// Writes an error entry with the exception that caused it.
        /// </summary>
        /// <param name="format">The composite format string of the message.</param>
        /// <param name="exception">The exception.</param>
        /// <param name="args">The values to format into the message.</param>
        [StringFormatMethod("format")]
        public static void Error(string format, Exception exception, params object[] args)
        {
            Write(LogLevel.Error, format, exception, args);
        }

        #endregion

        #region private methods

        private static void Write(LogLevel level, string format, Exception exception, object[] args)
        {
            LogTarget target = Target.Value;
            if (level < target.MinimumLevel)
            {
                return;
            }

            string entry = FormatEntry(level, format, exception, args);
            lock (SyncRoot)
            {
                if (target.FilePath != null && TryWriteToFile(target.FilePath, entry))
                {
                    return;
                }

                Trace.WriteLine(entry);
            }
        }

        /// <summary>
        /// Appends an entry to the log file, opening it (shared, so that it can be read meanwhile) on first use.
        /// Must be called under <see cref="SyncRoot"/>.
        /// </summary>
        private static bool TryWriteToFile(string filePath, string entry)
        {
            try
            {
                if (fileWriter == null)
                {
                    fileWriter = new StreamWriter(new FileStream(filePath, FileMode.Append, FileAccess.Write, FileShare.ReadWrite | FileShare.Delete), new UTF8Encoding(false)) { AutoFlush = true };
                }

                fileWriter.WriteLine(entry);
                return true;
            }
            catch (Exception exception) when (exception is IOException || exception is UnauthorizedAccessException)
            {
                // The entry goes to Trace output; the file is opened again for the next entry.
                StreamWriter failedWriter = fileWriter;
                fileWriter = null;
                try
                {
                    failedWriter?.Dispose();
                }
                catch (IOException)
                {
                    // The failed file is given up either way.
                }

                return false;
            }
        }

        private static string FormatEntry(LogLevel level, string format, Exception exception, object[] args)
        {
            string message = FormatMessage(format, args);
            var builder = new StringBuilder();
            builder.Append(DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss.fff'Z'", CultureInfo.InvariantCulture));
            builder.Append(" [").Append(level.ToString().ToUpperInvariant()).Append("] ");
            builder.Append('[').Append(Thread.CurrentThread.ManagedThreadId.ToString(CultureInfo.InvariantCulture)).Append("] ");
            builder.Append(message);
            if (exception != null)
            {
                builder.Append(Environment.NewLine).Append(exception);
            }

            return builder.ToString();
        }

        private static string FormatMessage(string format, object[] args)
        {
            if (format == null)
            {
                return string.Empty;
            }

            if (args == null || args.Length == 0)
            {
                return format;
            }

            try
            {
                return string.Format(CultureInfo.InvariantCulture, format, args);
            }
            catch (FormatException)
            {
                // A message whose placeholders do not match its values is still written, with the values after it.
                return format + " [" + string.Join(", ", args.Select(a => a ?? "<null>")) + "]";
            }
        }

        #endregion

        /// <summary>
        /// The log file and the least severe level to write, as read from the logging configuration.
        /// </summary>
        private sealed class LogTarget
        {
            private LogTarget(string filePath, LogLevel minimumLevel)
            {
                FilePath = filePath;
                MinimumLevel = minimumLevel;
            }

            public string FilePath { get; }

            public LogLevel MinimumLevel { get; }

            /// <summary>
            /// Reads the listener's fileName and filter attributes from the logging configuration file;
            /// without a readable configuration, entries of every level go to Trace output.
            /// </summary>
            public static LogTarget FromConfiguration()
            {
                string baseDirectory = AppDomain.CurrentDomain.BaseDirectory;
                string configPath = Path.Combine(baseDirectory, LoggingConfigFilePath);
                try
                {
                    if (!File.Exists(configPath))
                    {
                        return new LogTarget(null, LogLevel.Debug);
                    }

                    XElement listener = XDocument.Load(configPath)
                                                 .Descendants("listeners")
                                                 .Elements("add")
                                                 .FirstOrDefault(e => string.Equals((string)e.Attribute("name"), TraceListenerName, StringComparison.Ordinal));
                    if (listener == null)
                    {
                        return new LogTarget(null, LogLevel.Debug);
                    }

                    string fileName = (string)listener.Attribute("fileName");
                    string filePath = null;
                    if (!string.IsNullOrEmpty(fileName))
                    {
                        // The management tool writes Windows paths; the separators are made those of this platform.
                        filePath = Path.Combine(baseDirectory, Environment.ExpandEnvironmentVariables(fileName).Replace('\\', Path.DirectorySeparatorChar));
                        string directory = Path.GetDirectoryName(filePath);
                        if (!string.IsNullOrEmpty(directory))
                        {
                            Directory.CreateDirectory(directory);
                        }
                    }

                    return new LogTarget(filePath, ParseLevel((string)listener.Attribute("filter")));
                }
                catch (Exception exception) when (exception is IOException || exception is UnauthorizedAccessException || exception is System.Xml.XmlException || exception is ArgumentException || exception is NotSupportedException)
                {
                    Trace.WriteLine("Logging configuration '" + configPath + "' could not be read; entries go to Trace output. " + exception.Message);
                    return new LogTarget(null, LogLevel.Debug);
                }
            }

            private static LogLevel ParseLevel(string filter)
            {
                switch (filter)
                {
                    case "Error":
                        return LogLevel.Error;
                    case "Warning":
                        return LogLevel.Warning;
                    case "Information":
                        return LogLevel.Info;
                    case "Verbose":
                        return LogLevel.Verbose;
                    default:
                        return LogLevel.Debug;
                }
            }
        }
    }
}
