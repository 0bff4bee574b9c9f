/*
 * Converts between DateTime and millisecond Unix timestamps, reports bitness, and posts work to a
 * control's UI thread only while the control can still take it.
 */
using System;

namespace RALRITIA.Common
{
    public static class UtilityHelper
    {
        private static readonly DateTime _epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        public static bool Is64BitOperatingSystem { get { return Environment.Is64BitOperatingSystem; } }

        public static bool Is64BitProcess { get { return Environment.Is64BitProcess; } }

        /// <summary>
        /// 1970-01-01 UTC 起的毫秒数（时间按 UTC 看待）
        /// </summary>
        public static long GetTSSince1970UTC(DateTime dt)
        {
            // The ticks are relabelled as UTC, not converted, so a local time is read as if it
            // were UTC. The cast truncates sub-millisecond parts; for example, one day after the
            // epoch gives 86400000.
            return (long)(new DateTime(dt.Ticks, DateTimeKind.Utc) - _epoch).TotalMilliseconds;
        }

        public static DateTime ByTSSince1970UTC(long ts)
        {
            return _epoch.AddMilliseconds(ts);
        }

        /// <summary>
        /// 毫秒时间戳转为东八区时间
        /// </summary>
        public static DateTime ByTSSince1970UTC8(long ts)
        {
            // Adds a fixed eight hours and marks the result Unspecified, so 0 gives 08:00 on the
            // epoch day.
            return new DateTime(_epoch.AddMilliseconds(ts).AddHours(8).Ticks, DateTimeKind.Unspecified);
        }

        /// <summary>
        /// 在控件的界面线程上异步执行；控件已关闭（句柄不存在或已释放）时不执行。
        /// </summary>
        public static void SafeBeginInvoke(System.Windows.Forms.Control control, Action action)
        {
            try
            {
                if (control != null && !control.IsDisposed && control.IsHandleCreated)
                {
                    control.BeginInvoke(action);
                }
            }
            catch (ObjectDisposedException)
            {
            }
            catch (InvalidOperationException)
            {
            }
        }
    }
}
