/*
 * Raised by the plot form's DisplayPreview; PluginEntry passes its three fields unchanged to
 * IPrinter.Preview.
 */
namespace DormeLix.Presenter.Entity
{
    using System.Collections.Generic;

    /// <summary>
    ///     打印预览参数
    /// </summary>
    public class PreviewArg
    {
        public List<PlotRequest> Requests { get; set; }

        public string Device { get; set; }

        public string StyleSheet { get; set; }
    }
}
