/*
 * Plugin-wide settings singleton. The first read of Instance loads the JSON file once, callers
 * change properties in place, and Save writes the whole object back. Property initializers supply
 * defaults both for a fresh object and for properties missing from an older file, because Json.NET
 * fills a constructed instance.
 */
namespace DormeLix.Presenter.Entity
{
    using System.IO;
    using Newtonsoft.Json;
    using DormeLix.Presenter.App;

    /// <summary>
    ///     插件设置，保存在数据目录的 NBSettings.json；没有该文件时为默认值
    /// </summary>
    public class NBSettings
    {
        const string FileName = "NBSettings.json";
        static readonly object Locker = new object();
        static NBSettings _instance;

        public static NBSettings Instance
        {
            get
            {
                lock (Locker)
                {
                    // The lock makes the first load happen only once, even if two threads ask at
                    // the same time.
                    return _instance ?? (_instance = Read());
                }
            }
        }

        internal static NBSettings Read()
        {
            var file = AppHelper.DataFile(FileName);
            // Read builds a fresh object on each call and does not replace Instance.
            return File.Exists(file) ? JsonConvert.DeserializeObject<NBSettings>(File.ReadAllText(file)) : new NBSettings();
        }

        public void Save()
        {
            // Overwrites the file with every public property, defaults included, as indented JSON.
            File.WriteAllText(AppHelper.DataFile(FileName), JsonConvert.SerializeObject(this, Formatting.Indented));
        }

        // 批量打印
        public ColumnSortEntity PlotListSortColumn { get; set; }

        public string LastPlotDir { get; set; }

        public string LastPlotDevice { get; set; }

        public string LastStyleSheet { get; set; }

        public bool EnableMergPdf { get; set; }

        public PrintSettings PrintSettings { get; set; } = new PrintSettings();

        /// <summary>
        /// Placeholders {0}..{4} are 图号, 图名, 子项, 图幅, 序号 (see FileNameFormat).
        /// </summary>
        public string FileNameFormat { get; set; } = "{0}-{1}";

        // 智能识图
        public bool SmartFrameEnableWucha { get; set; }

        public bool SmartFrameEnableAdjustRotation { get; set; }

        public bool SmartFrameEnableBoundsAndRect { get; set; }

        // 插入图幅
        public Rotation LastFrameRotation { get; set; }

        public int PaperScale { get; set; } = 1;

        public bool StandardFrame { get; set; } = true;

        public bool CustomFrame { get; set; } = true;

        public bool PopupSelectRegionForm { get; set; } = true;

        public FrameSizeCalcMode StandardFrameSizeCalcMode { get; set; } = FrameSizeCalcMode.Standard;
    }
}
