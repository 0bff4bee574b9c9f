using Newtonsoft.Json;
using System;

namespace RALRITIA.Connection
{
    /// <summary>
    /// 搜寻与企业联系人有关请求类
    /// </summary>
    [JsonObject]
    public class EnterpriseMemberPromotParam
    {
        /// <summary>
        /// 搜索关键字
        /// </summary>
        [JsonProperty]
        public String keyWord { get; set; }
    }
}
