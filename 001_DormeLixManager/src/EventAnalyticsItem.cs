/*
 * Describes an event hit, always typed "event" and always carrying "na" set to "1". Category,
 * action and label are added only when they are not blank, and the value only when it is positive.
 */
using System.Collections.Generic;
using System.Globalization;

namespace DormeLixManager
{
    public class EventAnalyticsItem : AnalyticsItemBase
    {
        public readonly string Category;
        public readonly string Action;
        public readonly string Label;
        public readonly int Value;

        public EventAnalyticsItem(string category, string action, string label, int value = 0)
        {
            this.Category = category;
            this.Action = action;
            this.Label = label;
            this.Value = value;
        }

        protected override Dictionary<string, string> GetData()
        {
            Dictionary<string, string> postData = new Dictionary<string, string>
            {
                { "t", "event" }
            };
            // The trimmed text is used only for the blank test, so a whitespace-only category is
            // skipped, but a non-blank one is sent untrimmed.
            if (!string.IsNullOrEmpty(this.Category?.Trim()))
            {
                postData.Add("ec", this.Category);
            }
            if (!string.IsNullOrEmpty(this.Action?.Trim()))
            {
                postData.Add("ea", this.Action);
            }
            if (!string.IsNullOrEmpty(this.Label?.Trim()))
            {
                postData.Add("el", this.Label);
            }
            // Zero, the constructor default, and negative values are omitted; a value of 5 is sent
            // as "5".
            if (this.Value > 0)
            {
                postData.Add("ev", this.Value.ToString(CultureInfo.InvariantCulture));
            }
            postData.Add("na", "1");


            return postData;
        }
    }
}
