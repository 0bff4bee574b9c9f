/*
 * Holds client configuration read from JSON, including a support phone number and an expiry time
 * kept as text.
 */
using Newtonsoft.Json;
using System;

namespace RALRITIA.Connection
{
    [JsonObject(MemberSerialization.OptOut)]
    public class Config
    {
        /// <summary>
        /// BIM客服电话
        /// </summary>
        public string bimTel { get; set; }

        public string oldPrjExpireTime { get; set; }

        /// <summary>
        /// Parses oldPrjExpireTime as milliseconds after the 1970 epoch shown in local time, e.g.
        /// 86400000 is one day later; null or unparsable text gives DateTime.MinValue.
        /// </summary>
        public DateTime oldPrjExpireTimeEx
        {
            get
            {
                long ts;
                if(long.TryParse(oldPrjExpireTime,out ts))
                {
                    return TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1)).AddMilliseconds(ts);
                }
                return DateTime.MinValue;
            }
        }
        /// <summary>
        /// BIM客服QQ
        /// </summary>
        public string QQ { get; set; }
    }
}
