/*
 * Appends timestamped lines to one file per logger name, and GetLogger's registry maps each name
 * to a single instance. Every level method funnels into Write, which builds the line and appends
 * it under one process-wide lock. Write creates the Logs folder first when it is missing.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace RALRITIA.Common
{
    /// <summary>
    /// 日志：每个名称一个文件，写在 PathHelper.AppDataPath\Logs 下（LogUploader 打包上传的就是这个目录）。
    /// </summary>
    public class Logger
    {
        /// <summary>
        /// Registry keyed by name; it also serves as the lock in GetLogger.
        /// </summary>
        private static readonly Dictionary<string, Logger> _loggers = new Dictionary<string, Logger>();
        /// <summary>
        /// Static, so appends from all loggers are serialized, not only appends from loggers that
        /// share a name.
        /// </summary>
        private static readonly object _fileLock = new object();
        private readonly string _name;

        private Logger(string name)
        {
            _name = name;
        }

        public static Logger Default { get { return GetLogger("Default"); } }

        public static Logger GetLogger(string name)
        {
            lock (_loggers)
            {
                Logger logger;
                if (!_loggers.TryGetValue(name, out logger))
                {
                    logger = new Logger(name);
                    _loggers[name] = logger;
                }
                return logger;
            }
        }

        public string FilePath
        {
            // Rebuilt on every read; for example, the name Default gives Logs\Default.log under
            // AppDataPath.
            get { return Path.Combine(Path.Combine(PathHelper.AppDataPath, "Logs"), _name + ".log"); }
        }

        public void Debug(object message) { Write("DEBUG", message, null); }
        /// <summary>
        /// The Format variants call string.Format before Write, so a bad format string throws to
        /// the caller instead of being swallowed.
        /// </summary>
        public void DebugFormat(string format, params object[] args) { Write("DEBUG", string.Format(format, args), null); }
        public void Info(object message) { Write("INFO", message, null); }
        public void InfoFormat(string format, params object[] args) { Write("INFO", string.Format(format, args), null); }
        public void Warn(object message) { Write("WARN", message, null); }
        public void Error(object message) { Write("ERROR", message, null); }
        public void Error(object message, Exception ex) { Write("ERROR", message, ex); }
        public void ErrorFormat(string format, params object[] args) { Write("ERROR", string.Format(format, args), null); }

        private void Write(string level, object message, Exception ex)
        {
            // Line layout: time to milliseconds, managed thread id in brackets, level and message,
            // then a line break and the exception text only when an exception is given.
            string line = string.Format("{0} [{1}] {2} {3}{4}{5}", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff"),
                System.Threading.Thread.CurrentThread.ManagedThreadId, level, message,
                ex == null ? "" : Environment.NewLine, ex) + Environment.NewLine;
            try
            {
                lock (_fileLock)
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
                    File.AppendAllText(FilePath, line);
                }
            }
            catch
            {
                // 写日志失败不影响调用方
            }
        }
    }
}
