using Newtonsoft.Json;

namespace RALRITIA.Connection
{
    /// <summary>
    /// 通过浏览器访问的自动登录实体类
    /// </summary>
    [JsonObject]
    public class WebURLAutoLogin
    {
        /// <summary>
        /// ts
        /// </summary>
        [JsonProperty]
        public long ts { get; set; }

        /// <summary>
        /// code
        /// </summary>
        [JsonProperty]
        public int code { get; set; }

        /// <summary>
        /// msg
        /// </summary>
        [JsonProperty]
        public string msg { get; set; }

        /// <summary>
        /// 自动登录url地址
        /// </summary>
        [JsonProperty]
        public string result { get; set; }
    }
}
