/*
 * Describes an exception hit, typed "exception". It carries the exception's ToString text
 * flattened to one line and capped at 150 characters, with an optional name prefix, and the fatal
 * flag as "1" or "0".
 */
using System;
using System.Collections.Generic;

namespace DormeLixManager
{
    public class ExceptionAnalyticsItem : AnalyticsItemBase
    {
        public readonly Exception Exception;
        public readonly string Name;
        public readonly bool IsFatal;

        public ExceptionAnalyticsItem(Exception exception, string name = "", bool isFatal = false)
        {
            this.Exception = exception;
            this.Name = name;
            this.IsFatal = isFatal;
        }

        protected override Dictionary<string, string> GetData()
        {
            Dictionary<string, string> postData = new Dictionary<string, string>
            {
                { "t", "exception" }
            };

            string exd = string.Empty;

            if (!string.IsNullOrEmpty(Name))
            {
                // Each "\r\n " loses the space after it, then CR becomes '-' and LF '>', so "A\r\n
                // at B" turns into "A->  at B".
                exd = string.Format("{0}:{1}", this.Name, this.Exception.ToString().Trim().Replace("\r\n ", "\r\n").Replace('\r', '-').Replace('\n', '>'));
            }
            else
            {
                exd = this.Exception.ToString().Trim().Replace("\r\n ", "\r\n").Replace('\r', '-').Replace('\n', '>');
            }
            // The 150-character cut is applied after any "Name:" prefix, so a long name leaves
            // less room for the exception text.
            postData.Add("exd", exd.Length > 150 ? exd.Substring(0, 150) : exd);
            postData.Add("exf", IsFatal ? "1" : "0");


            return postData;
        }
    }
}
