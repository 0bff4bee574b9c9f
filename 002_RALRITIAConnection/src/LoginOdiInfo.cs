using Newtonsoft.Json;

namespace RALRITIA.Connection
{
    /// <summary>
    /// 单点登录odiIdss信息
    /// </summary>
    [JsonObject]
    public class LoginOdiInfo
    {
        /// <summary>
        /// 单点登录odiIdss URL
        /// </summary>
        public string oauthUrl { get; set; }
    }
}
