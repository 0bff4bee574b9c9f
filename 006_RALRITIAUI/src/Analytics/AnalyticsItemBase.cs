/*
 * Sends one analytics record to the "collect" endpoint at NBSessionContext.AnalyticsUrl. Each
 * subclass supplies its own key-value pairs through GetData, and UploadInternal fills in any
 * missing standard keys from app info, the current UI culture, the primary screen and session
 * context before making a GET call. UploadAsync queues this work on AsyncManager, while UploadSync
 * runs it on the calling thread. Any exception is caught and discarded, so a failed upload never
 * reaches the caller.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Forms;
using RALRITIA.Async;
using RALRITIA.Common;
using RALRITIA.Connection;
using DormeLix.Presenter.App;
using RestSharp;

namespace RALRITIA.UI.Analytics
{
    public abstract class AnalyticsItemBase
    {
        /// <summary>
        /// Each instance keeps one Random, so successive uploads from the same object usually carry
        /// different "z" values.
        /// </summary>
        private Random _random = new Random();

        public void UploadAsync()
        {
            AsyncManager.Instance.BeginInvoke(UploadInternal);
        }

        public void UploadSync()
        {
            // Passing null is allowed because UploadInternal never reads its context.
            UploadInternal(null);
        }

        private void UploadInternal(AsyncContext context)
        {
            try
            {
                var screen = Screen.PrimaryScreen;
                // GetData runs first so its keys win: every default below is added only when the
                // key is still absent.
                var dict = GetData();

                if (!dict.ContainsKey("an"))
                {
                    dict.Add("an", PathHelper.ProtuctName);
                }

                if (!dict.ContainsKey("aid"))
                {
                    dict.Add("aid", AppHelper.AppId);
                }

                if (!dict.ContainsKey("av"))
                {
                    dict.Add("av", AppHelper.AppVersion.ToString());
                }

                if (!dict.ContainsKey("ul"))
                {
                    dict.Add("ul", CultureInfo.CurrentUICulture.Name);
                }

                if (!dict.ContainsKey("sd"))
                {
                    dict.Add("sd", screen.BitsPerPixel.ToString(CultureInfo.InvariantCulture));
                }

                if (!dict.ContainsKey("sr"))
                {
                    // Bounds of 1920 by 1080 become "1920x1080"; the invariant culture keeps the
                    // numbers free of locale-specific formatting.
                    dict.Add(
                        "sr",
                        $"{screen.Bounds.Width.ToString(CultureInfo.InvariantCulture)}x{screen.Bounds.Height.ToString(CultureInfo.InvariantCulture)}");
                }

                if (!dict.ContainsKey("cid"))
                {
                    dict.Add("cid", NBSessionContext.MacAddress);
                }

                if (!dict.ContainsKey("ds"))
                {
                    dict.Add("ds", "nbplugin");
                }

                if (!dict.ContainsKey("v"))
                {
                    dict.Add("v", "1");
                }

                if (!dict.ContainsKey("tid"))
                {
                    dict.Add("tid", "YOUR_TRACKING_ID");
                }

                if (!dict.ContainsKey("cd1"))
                {
                    dict.Add("cd1", AppHelper.AcadInfo.AcadVersion);
                }

                if (!dict.ContainsKey("cd2"))
                {
                    dict.Add("cd2", AppHelper.AcadInfo.AcadBit);
                }

                if (!dict.ContainsKey("cd3"))
                {
                    dict.Add("cd3", AppHelper.AcadInfo.SystemVersion);
                }

                if (!dict.ContainsKey("cd4"))
                {
                    dict.Add("cd4", screen.DeviceName);
                }

                if (!dict.ContainsKey("z"))
                {
                    dict.Add("z", _random.Next().ToString(CultureInfo.InvariantCulture));
                }

                var api = new ApiCall(NBSessionContext.AnalyticsUrl);
                // The merged dictionary is passed with an empty second dictionary and a
                // form-urlencoded content type.
                api.CallApi(
                    "collect", Method.GET, dict, new Dictionary<string, string>(),
                    "application/x-www-form-urlencoded");
            }
            catch
            {
            }
        }

        /// <summary>
        /// The result must be a writable, non-null dictionary, because keys are added to it in
        /// place. A null here throws at ContainsKey, the catch swallows it, and nothing is sent.
        /// </summary>
        protected abstract Dictionary<string, string> GetData();
    }
}
