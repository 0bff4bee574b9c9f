using Newtonsoft.Json;

namespace RALRITIA.Connection
{
    /// <summary>
    /// 用户授权信息
    /// </summary>
    [JsonObject]
    public class UserAuthorizeInfo
    {
        /// <summary>
        /// Odi绑定状态（1：绑定，0：未绑定）
        /// </summary>
        public int odiBindStatus { get; set; }
    }
}
