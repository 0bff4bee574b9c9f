/*
 * Bridges the host's service implementations and the plugin's windows. The constructor only stores
 * the five services, and Initialize is to run once on the UI thread before any command. Each
 * command method creates a new form, shows it modelessly and returns it to the host.
 */
using System;
using System.IO;
using System.Windows.Forms;
using DormeLix.Presenter.Interface;
using RALRITIA.Async;
using RALRITIA.Connection;
using RALRITIA.UI.Analytics;
using RALRITIA.UI.Window;

namespace RALRITIA.UI
{
    /// <summary>
    /// 插件入口：宿主 CAD 交给插件它的接口实现，调用 Initialize，再按命令名调用各命令。
    /// </summary>
    public class PluginEntry
    {
        private readonly IDatabase _database;
        private readonly IPrinter _printer;
        private readonly IJigger _jigger;
        private readonly ISmartFrame _smartFrame;
        private readonly IMessageDisplayer _displayer;

        public PluginEntry(IDatabase database, IPrinter printer, IJigger jigger, ISmartFrame smartFrame, IMessageDisplayer displayer)
        {
            _database = database;
            _printer = printer;
            _jigger = jigger;
            _smartFrame = smartFrame;
            _displayer = displayer;
        }

        /// <summary>
        /// 在界面线程上调用：读取插件目录（原位置，不是影子副本）下的 server.json，记下界面线程，启动统计心跳。
        /// </summary>
        public void Initialize()
        {
            // CodeBase is a file URI; LocalPath turns it into a plain path before its folder is
            // taken.
            var folder = Path.GetDirectoryName(new Uri(typeof(PluginEntry).Assembly.CodeBase).LocalPath);
            NBSessionContext.SetServerConfig(Path.Combine(folder, "server.json"));
            AsyncManager.Instance.OnAppStarted();
            AnalyticsHeartbeat.Instance.Start();
        }

        /// <summary>
        /// 批量打印。预览交给宿主的 IPrinter.Preview，之后打印窗口重新显示。
        /// </summary>
        public Form BatchPrint()
        {
            var form = new PlotForm(_printer, _database, null);
            // The handler only posts work through the form's BeginInvoke, so Preview runs on the
            // form's UI thread after the event has returned. The preview flag is then cleared and
            // the form shown again.
            form.DisplayPreview += (sender, arg) => form.BeginInvoke((MethodInvoker)(() =>
            {
                _printer.Preview(arg.Requests, arg.Device, arg.StyleSheet);
                form.IsPreviewing = false;
                form.Show();
            }));
            form.Show();
            return form;
        }

        /// <summary>
        /// 插入图幅：拖放、框选由宿主的 IJigger、IDatabase 完成，出错信息显示在宿主的命令行。
        /// </summary>
        public Form InsertFrame()
        {
            // Each call builds a separate form; earlier forms are neither closed nor reused.
            var form = new SelectFrameForm(_database, _jigger) { Displayer = _displayer };
            form.Show();
            return form;
        }

        /// <summary>
        /// 智能识图：识别结果由宿主的 ISmartFrame 给出。
        /// </summary>
        public Form SmartInsertFrame()
        {
            var form = new SmartInsertFrameForm(_smartFrame);
            form.Show();
            return form;
        }
    }
}
