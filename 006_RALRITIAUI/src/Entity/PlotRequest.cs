/*
 * Passed in PreviewArg.Requests, which PluginEntry forwards to IPrinter.Preview.
 */
namespace DormeLix.Presenter.Entity
{
    using System.Collections.Generic;

    /// <summary>
    ///     一个图框的打印请求，每份一个输出路径
    /// </summary>
    public class PlotRequest
    {
        public FrameBlock FrameBlock { get; set; }

        public List<string> OutPaths { get; set; }
    }
}
