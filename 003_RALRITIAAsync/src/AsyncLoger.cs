/*
 * Prefixes each message with its level and the sender's type name; a null sender leaves the name
 * empty.
 */
using System;
using System.Diagnostics;

namespace RALRITIA.Async
{
    /// <summary>
    /// 异步日志：级别不低于 LogLevel 的消息写入 Trace
    /// </summary>
    public static class AsyncLoger
    {
        public static AsyncLogLevel LogLevel = AsyncLogLevel.Info;

        public static void OnLog(object sender, AsyncLogLevel level, string format, params object[] args)
        {
            if (level < LogLevel)
            {
                return;
            }
            string message = args == null || args.Length == 0 ? format : string.Format(format, args);
            // If formatting left the text unchanged because format had no placeholders, the
            // arguments are appended instead; for example, "done" with 3 gives "done 3".
            if (message == format && args != null && args.Length > 0)
            {
                message += " " + string.Join(" ", args);
            }
            Trace.WriteLine(string.Format("[{0}] {1}: {2}", level, sender == null ? "" : sender.GetType().Name, message));
        }
    }
}
