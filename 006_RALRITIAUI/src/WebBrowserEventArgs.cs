/*
 * Plain event argument types with settable strings; nothing here validates them, so Url or Error
 * may be null.
 */
using System;

namespace RALRITIA.UI
{
    /// <summary>
    /// INEWebBrowserHost.DocumentCompleted 的参数：载入完成的地址。
    /// </summary>
    public class DocumentCompletedEventArgs : EventArgs
    {
        public string Url { get; set; }
    }

    /// <summary>
    /// INEWebBrowserHost.LoadError 的参数：出错的地址和错误信息。
    /// </summary>
    public class WebBrowserLoadErrorEventArgs : EventArgs
    {
        public string Url { get; set; }
        public string Error { get; set; }
    }
}
