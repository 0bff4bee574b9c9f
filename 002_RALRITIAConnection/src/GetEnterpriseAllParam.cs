using Newtonsoft.Json;

namespace RALRITIA.Connection
{
    /// <summary>
    /// 团队管理请求类
    /// </summary>
    [JsonObject]
    public class GetEnterpriseAllParam
    {
        /// <summary>
        /// 是否获取用户创建的团队
        /// </summary>
        [JsonProperty]
        public bool isOwner { get; set; }
    }
}
