/*
 * Contract for a COM-visible host around a browser Control: navigation by Url, cookies as
 * name-value pairs, the page title, load events, and calls into page JavaScript.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace RALRITIA.UI {
    /// <summary>
    /// ComVisible exposes this interface to COM callers.
    /// </summary>
    [ComVisible(true)]
    public interface INEWebBrowserHost {
  
        Control WebBrowser { get; }

        string Url { get; set; }

        IDictionary<string, string> Cookie {
            get;
            set;
        }

        string Title { get; }

        event EventHandler<EventArgs> TitleChanged;

        event EventHandler<DocumentCompletedEventArgs> DocumentCompleted;

        event EventHandler<WebBrowserLoadErrorEventArgs> LoadError;

        /// <summary>
        /// Because args is params, passing only the function name calls it with an empty argument
        /// array.
        /// </summary>
        void CallJsFunction(string function, params object[] args);

        void ExecuteJavaScript(string jscode);

        void SetContent(string html);

        void ShowDebuger();

        void Reload();
    }
}
