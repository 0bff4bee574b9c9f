/*
 * Assembles a set of string key/value pairs for one analytics hit and sends it as a GET "collect"
 * request through ApiCall to NBSessionContext.AnalyticsUrl. Each subclass supplies its own pairs
 * from GetData. Any key it leaves out gets a default: product name, assembly version, UI culture,
 * primary screen depth, resolution and device name, the session MAC address, fixed constants and a
 * random number. UploadAsync queues the work on AsyncManager, while UploadSync runs it on the
 * calling thread with a null context. Any exception is caught and discarded, so neither caller
 * learns whether the send worked.
 */
using RALRITIA.Async;
using RALRITIA.Common;
using RALRITIA.Connection;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Windows.Forms;

namespace DormeLixManager
{
    public abstract class AnalyticsItemBase
    {
        public void UploadAsync()
        {
            AsyncManager.Instance.BeginInvoke(UploadInternal);
        }

        public void UploadSync()
        {
            UploadInternal(null);
        }

        /// <summary>
        /// Must return a dictionary the base class can add to; any key it already holds wins over
        /// the default below.
        /// </summary>
        protected abstract Dictionary<string, string> GetData();

        private void UploadInternal(AsyncContext context)
        {
            try
            {
                Screen screen = Screen.PrimaryScreen;
                Dictionary<string, string> postData = GetData();
                // Each default is guarded with ContainsKey because Dictionary.Add throws on a
                // duplicate key, and the catch would then silently drop the whole upload.
                if (!postData.ContainsKey("an"))
                {
                    postData.Add("an", PathHelper.ProtuctName);
                }
                if (!postData.ContainsKey("aid"))
                {
                    postData.Add("aid", "YOUR_ANALYTICS_APP_ID");
                }
                if (!postData.ContainsKey("av"))
                {
                    postData.Add("av", Assembly.GetAssembly(GetType()).GetName().Version.ToString());
                }
                if (!postData.ContainsKey("ul"))
                {
                    postData.Add("ul", CultureInfo.CurrentUICulture.Name);
                }
                if (!postData.ContainsKey("sd"))
                {
                    postData.Add("sd", screen.BitsPerPixel.ToString(CultureInfo.InvariantCulture));
                }
                if (!postData.ContainsKey("sr"))
                {
                    // Formatted with the invariant culture as width "x" height, e.g. a 1920 by
                    // 1080 primary screen gives "1920x1080".
                    postData.Add("sr", $"{screen.Bounds.Width.ToString(CultureInfo.InvariantCulture)}x{screen.Bounds.Height.ToString(CultureInfo.InvariantCulture)}");
                }
                if (!postData.ContainsKey("cid"))
                {
                    postData.Add("cid", NBSessionContext.MacAddress);
                }
                if (!postData.ContainsKey("ds"))
                {
                    postData.Add("ds", "nbplugin");
                }
                if (!postData.ContainsKey("v"))
                {
                    postData.Add("v", "1");
                }
                if (!postData.ContainsKey("tid"))
                {
                    postData.Add("tid", "YOUR_TRACKING_ID");
                }
                if (!postData.ContainsKey("cd4"))
                {
                    postData.Add("cd4", screen.DeviceName);
                }
                if (!postData.ContainsKey("z"))
                {
                    // A fresh value from the shared _random instance is drawn for every upload.
                    postData.Add("z", _random.Next().ToString(CultureInfo.InvariantCulture));
                }
                ApiCall apiCall = new ApiCall(NBSessionContext.AnalyticsUrl);
                // The pairs are passed as the parameter set of a GET call, with an empty header
                // dictionary.
                apiCall.CallApi("collect", Method.GET, postData, new Dictionary<string, string>(),
                    "application/x-www-form-urlencoded");
            }
            catch
            {
            }
        }

        Random _random = new Random();
    }
}
