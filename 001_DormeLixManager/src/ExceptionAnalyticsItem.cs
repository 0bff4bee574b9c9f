using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace DormeLixManager
{
    public class ExceptionAnalyticsItem : AnalyticsItemBase
    {
        public readonly Exception Exception;
        public readonly string Name;
        public readonly bool F;

        public ExceptionAnalyticsItem(Exception exception, string name = "", bool f = false)
        {
            this.Exception = exception;
            this.Name = name;
            this.F = f;
        }

        /// <summary>
        /// A null Exception throws here, and the base swallows it, so nothing is sent.
        /// </summary>
        protected override Dictionary<string, string> GetData()
        {
            Screen screen = Screen.PrimaryScreen;

            Dictionary<string, string> postData = new Dictionary<string, string>
            {
                { "t", "exception" }
            };

            string str = string.Empty;

            if (!string.IsNullOrEmpty(Name))
            {
                // Drops one space after each line break, then flattens breaks to one line: "a\r\n
                // b" becomes "a->b".
                str = string.Format("{0}:{1}", this.Name, this.Exception.ToString().Trim().Replace("\r\n ", "\r\n").Replace('\r', '-').Replace('\n', '>'));
            }
            else
            {
                str = this.Exception.ToString().Trim().Replace("\r\n ", "\r\n").Replace('\r', '-').Replace('\n', '>');
            }
            // Capped at 150 characters, and a Name prefix uses part of that limit.
            postData.Add("exd", str.Length > 150 ? str.Substring(0, 150) : str);
            postData.Add("exf", F ? "1" : "0");


            return postData;
        }
    }
}
