/*
 * Holds the product name and builds two folder paths from it on every read; nothing here creates
 * either folder.
 */
using System;
using System.IO;

namespace RALRITIA.Common
{
    /// <summary>
    /// 产品名称与本地目录
    /// </summary>
    public static class PathHelper
    {
        public const string ProtuctName = "RALRITIA";

        /// <summary>
        /// 应用数据目录（日志在其下）
        /// </summary>
        public static string AppDataPath
        {
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), ProtuctName); }
        }

        /// <summary>
        /// 临时目录
        /// </summary>
        public static string TempPath
        {
            get { return Path.Combine(Path.GetTempPath(), ProtuctName); }
        }
    }
}
