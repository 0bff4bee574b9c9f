using Newtonsoft.Json;
using System;

namespace RALRITIA.Connection
{
    /// <summary>
    /// BIM 请求返回
    /// </summary>
    [JsonObject]
    public class BIMResponse
    {
        /// <summary>
        /// code
        /// </summary>
        [JsonProperty]
        public int code { get; set; }

        /// <summary>
        /// msg
        /// </summary>
        [JsonProperty]
        public String msg { get; set; }

        /// <summary>
        /// 当前服务器的时间戳
        /// </summary>
        [JsonProperty]
        public String ts { get; set; }
    }
}
