/*
 * Builds the key/value payloads for four kinds of analytics items: exceptions, events, timings and
 * screen views. Each class derives from AnalyticsItemBase, takes its values once in the
 * constructor into readonly fields, and overrides GetData to return a dictionary. In that
 * dictionary the "t" entry names the item kind and the other short keys carry the fields. Optional
 * text fields are left out when blank after trimming, and numeric values are left out unless
 * positive. Callers create an item and call the inherited UploadAsync, as SelectFrameForm does.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Forms;
using RALRITIA.Connection;
using DormeLix.Presenter.Entity;
using RALRITIA.Async;
using RALRITIA.Common;
using DormeLix.Presenter.Interface;

namespace RALRITIA.UI.Analytics
{
    /// <summary>
    /// Exception分析项目
    /// </summary>
    public class ExceptionAnalyticsItem : AnalyticsItemBase
    {
        /// <summary>
        /// GetData calls ToString on this with no null check, so an item built with a null
        /// exception throws when its data is read.
        /// </summary>
        public readonly Exception Exception;
        public readonly string Name;
        /// <summary>
        /// 记录是不是致命错误，如果发生了导致 AutoCAD 发生AcadIsDead，请设置此标记
        /// </summary>
        public readonly bool IsFatal;

        public ExceptionAnalyticsItem(Exception exception, string name = "", bool isFatal = false)
        {
            Exception = exception;
            Name = name;
            IsFatal = isFatal;
        }

        /// <summary>
        /// The "exd" text is the exception's ToString output collapsed onto one line. With a
        /// non-empty Name it is prefixed with "Name:".
        /// </summary>
        protected override Dictionary<string, string> GetData()
        {
            var data = new Dictionary<string, string>
            {
                {"t", "exception"}
            };
            string exd = string.Empty;
            if (!string.IsNullOrEmpty(Name))
            {
                // The text is trimmed, then one space after each CRLF is dropped, then each CR
                // becomes '-' and each LF becomes '>'. For example, "A\r\n   at B" becomes "A\r\n
                // at B" and then "A->  at B".
                exd = $"{Name}:{Exception.ToString().Trim().Replace("\r\n ", "\r\n").Replace('\r', '-').Replace('\n', '>')}";
            }
            else
            {
                exd = Exception.ToString().Trim().Replace("\r\n ", "\r\n").Replace('\r', '-').Replace('\n', '>');
            }
            // Cut to the first 150 characters. When Name is set, the "Name:" prefix counts toward
            // that limit and leaves less room for the exception text.
            data.Add("exd", exd.Length > 150 ? exd.Substring(0, 150) : exd);
            // IsFatal is sent as "1" or "0".
            data.Add("exf", IsFatal ? "1" : "0");
            return data;
        }
    }

    public class EventAnalyticsItem : AnalyticsItemBase
    {
        public readonly string Category;
        public readonly string Action;
        public readonly string Label;
        public readonly int Value;


        public EventAnalyticsItem(string category, string action, string label = null, int value = 0)
        {
            Category = category;
            Action = action;
            Label = label;
            Value = value;
        }


        /// <summary>
        /// Category, action and label are each added only when they are not null or whitespace, and
        /// the untrimmed value is sent. Value is added only when above zero, so the default 0 and
        /// negative numbers are omitted.
        /// </summary>
        protected override Dictionary<string, string> GetData()
        {
            var data = new Dictionary<string, string>();
            data.Add("t", "event");
            if (!string.IsNullOrEmpty(Category?.Trim()))
                data.Add("ec", Category);
            if (!string.IsNullOrEmpty(Action?.Trim()))
                data.Add("ea", Action);
            if (!string.IsNullOrEmpty(Label?.Trim()))
                data.Add("el", Label);
            if (Value > 0)
                data.Add("ev", Value.ToString(CultureInfo.InvariantCulture));
            // Added to every event item regardless of the fields above.
            data.Add("na", "1");
            return data;
        }
    }
    public class TimingAnalyticsItem : AnalyticsItemBase
    {
        public readonly string Category;
        public readonly string ValueName;
        public readonly int Value;

        public TimingAnalyticsItem(string category, string valueName, int value = 0)
        {
            Category = category;
            ValueName = valueName;
            Value = value;
        }

        /// <summary>
        /// Same omission rules as the event item. A timing built with the default value of 0
        /// carries no "utt" entry.
        /// </summary>
        protected override Dictionary<string, string> GetData()
        {
            var data = new Dictionary<string, string>();
            data.Add("t", "timing");
            if (!string.IsNullOrEmpty(Category?.Trim()))
                data.Add("utc", Category);
            if (!string.IsNullOrEmpty(ValueName?.Trim()))
                data.Add("utv", ValueName);
            if (Value > 0)
                data.Add("utt", Value.ToString(CultureInfo.InvariantCulture));
            return data;
        }
    }

    public class ScreenAnalyticsItem : AnalyticsItemBase
    {
        public readonly string ScreenName;
        public ScreenAnalyticsItem(string screenName)
        {
            ScreenName = screenName;
        }

        /// <summary>
        /// Unlike the other items there is no blank check, so a null or empty screen name is still
        /// put under "cd".
        /// </summary>
        protected override Dictionary<string, string> GetData()
        {
            return new Dictionary<string, string>()
            {
                {"t", "screenview"},
                {"cd", ScreenName}
            };
        }
    }
}
