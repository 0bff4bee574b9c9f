namespace DormeLix.Presenter.App
{
    using System;
    using System.IO;
    using RALRITIA.Common;

    /// <summary>
    ///     插件的标识、版本，以及宿主 CAD 的信息
    /// </summary>
    public static class AppHelper
    {
        public static string AppId
        {
            get { return typeof(AppHelper).Assembly.GetName().Name; }
        }

        public static Version AppVersion
        {
            get { return typeof(AppHelper).Assembly.GetName().Version; }
        }

        /// <summary>
        /// Filled by the host when the plug-in starts.
        /// </summary>
        public static AcadInfo AcadInfo { get; set; } = new AcadInfo();

        /// <summary>
        /// A file of the plug-in's data folder; the folder is created when missing.
        /// </summary>
        internal static string DataFile(string fileName)
        {
            Directory.CreateDirectory(PathHelper.AppDataPath);
            return Path.Combine(PathHelper.AppDataPath, fileName);
        }
    }

    /// <summary>
    ///     宿主 CAD 的版本、位数、操作系统版本和打印样式表目录
    /// </summary>
    public class AcadInfo
    {
        public string AcadVersion { get; set; }

        public string AcadBit { get; set; }

        public string SystemVersion { get; set; }

        /// <summary>
        /// The host's style-sheet folders, separated by ';'.
        /// </summary>
        public string StyleSheetDirs { get; set; }

        public string PrinterStyleSheetDir()
        {
            return StyleSheetDirs;
        }
    }
}
