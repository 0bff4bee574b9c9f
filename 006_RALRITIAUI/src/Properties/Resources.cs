/*
 * Exposes UI texts and one image as static read-only properties. Each property is
 * expression-bodied, so its value is rebuilt on every read, and pen therefore hands out a new
 * transparent 16 by 16 Bitmap each time. Several strings are composite format strings that need
 * string.Format with exactly the arguments their placeholders expect.
 */
using System.Drawing;

namespace RALRITIA.UI.Properties
{
    /// <summary>
    /// 界面文字资源（手写类，代替 resx 生成的 Resources）。
    /// </summary>
    public static class Resources
    {
        public static string main_menu_name => "图框工具";
        public static string plot => "打印";
        public static string plotDevice => "打印格式";
        public static string plotCount => "打印份数";
        public static string plotStyle => "打印样式";
        public static string plotDir => "输出路径";
        public static string select => "选择";
        public static string printSetting => "打印设置";
        public static string build_frame_table => "生成目录";
        public static string plotPreview => "打印预览";
        /// <summary>广告页：空白占位页，不访问外部地址。</summary>
        public static string PlotAdUrl => "about:blank";
        public static string loadding => "正在读取图框...";
        public static string printProblem => "打印出现问题：";
        public static string folderPathInvalid => "输出路径无效，请重新选择。";
        public static string mustSelectOneMore => "请至少选择一个图幅。";
        public static string tip => "提示";
        /// <summary>
        /// Takes one argument: the index that was not found.
        /// </summary>
        public static string cantFindFrameByIndex => "找不到序号为{0}的图幅。";
        public static string firstColumnCellHasProblem => "第一列不是勾选框。";
        public static string success => "成功";
        public static string userStopPrint => "用户取消了读取。";
        /// <summary>
        /// {0:P0} expects a fraction, so 0.5 shows as a whole percentage, 50 with culture-dependent
        /// spacing; {1} is the count read so far.
        /// </summary>
        public static string frameReadProgressFormat => "正在读取图框：{0:P0}，已读取{1}个";
        /// <summary>编辑打印样式按钮的图标：空白占位图。</summary>
        public static Image pen => new Bitmap(16, 16);
        /// <summary>
        /// The braces here are literal text shown to the user, so passing this string to
        /// string.Format would throw.
        /// </summary>
        public static string descSetFileName => "在下方编辑区域输入文本，插入公式{图号}_{图名}，返回的图名为“图号_图名”";
        public static string insertVar => "插入变量";
        public static string confirm => "确定";
        public static string Cancel => "取消";
        public static string newFrame => "新增图幅";
        public static string paperScale => "图纸比例 1:";
        public static string rotate => "旋转";
        public static string degree => "度";
        public static string selectFrame => "选择图幅";
        public static string selectNameAndNumber => "设置图名图号";
        public static string selectNameRegion => "设置图名区域";
        public static string selectNumberRegion => "设置图号区域";
        public static string selectRegionComment => "说明：在图纸中框选子项、图名、图号的区域，打印时可以自动命名。";
        public static string rightClickWhenDisabled => "（关闭后可以右击图框打开设置）";
        public static string selectRegion => "框选";
        public static string notToday => "取消";
        public static string neverPopup => "不再提示";
        public static string iknow => "知道了";
        public static string smart_insert_frame => "智能识图";
        /// <summary>
        /// Takes a category name and a count and ends with a comma so that results can be joined;
        /// for example, 标准 and 3 give 标准：3个，
        /// </summary>
        public static string smartResultFormat => "{0}：{1}个，";
        public static string smartResultSuccessFormat => "识别完成：{0}";
        public static string notReadFrame => "没有识别到图框。";
    }
}
