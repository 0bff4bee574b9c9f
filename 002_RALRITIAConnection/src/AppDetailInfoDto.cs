using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;


namespace RALRITIA.Connection
{
    /// <summary>
    /// 当前最新应用详情
    /// </summary>
    public class AppDetailInfoDto
    {
        /// <summary>
        /// 应用id
        /// </summary>
        [JsonProperty("plugId")]
        public string Id { get; set; }
        /// <summary>
        /// 应用版本
        /// </summary>
        [JsonProperty("plugVersion")]
        public string Version { get; set; }
        /// <summary>
        /// 下载url地址
        /// </summary>
        [JsonProperty("plugLink")]
        public string Link { get; set; }
        /// <summary>
        /// 创建时间
        /// </summary>
        [JsonProperty("createTs")]
        [JsonConverter(typeof(BIMModelDateUTC8Converter))]
        public DateTime CreationTime { get; set; }
        /// <summary>
        /// 最后修改时间
        /// </summary>
        [JsonProperty("modifyTs")]
        [JsonConverter(typeof(BIMModelDateUTC8Converter))]
        public DateTime LastModify { get; set; }
    }
}
