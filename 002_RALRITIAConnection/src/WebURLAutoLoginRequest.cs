using Newtonsoft.Json;

namespace RALRITIA.Connection
{
    /// <summary>
    /// 自动登录请求类
    /// </summary>
    [JsonObject]
    public class WebURLAutoLoginRequest
    {
        /// <summary>
        /// type
        /// </summary>
        [JsonProperty]
        public int type { get; set; }
    }
}
