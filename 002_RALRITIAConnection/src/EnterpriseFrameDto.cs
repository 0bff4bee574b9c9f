/*
 * Maps one enterprise frame record from the server's JSON: the enterprise and frame ids, the
 * storage bucket, two timestamps read through BIMModelDateConverter, a download URL and a status
 * number. Enabled turns the status into a flag. Only a status of 1 gives true, so 0 and any other
 * number read as not enabled.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;

namespace RALRITIA.Connection
{
    /// <summary>
    /// The timestamps here use BIMModelDateConverter, while AppInfoDto uses
    /// BIMModelDateUTC8Converter. Enabled has no setter, so JSON input never sets it directly.
    /// </summary>
    public class EnterpriseFrameDto
    {
        /// <summary>
        /// 企业ID
        /// </summary>
        [JsonProperty("enpId")]
        public string EnterpriseId { get; set; }
        /// <summary>
        /// 图纸ID
        /// </summary>
        [JsonProperty("frameId")]
        public string FrameId { get; set; }
        /// <summary>
        /// 存储空间名
        /// </summary>
        [JsonProperty("bucketName")]
        public string BucketName { get; set; }
        /// <summary>
        /// 存储空间ID
        /// </summary>
        [JsonProperty("bucketId")]
        public string BucketId { get; set; }
        /// <summary>
        /// 创建时间
        /// </summary>
        [JsonProperty("createTs")]
        [JsonConverter(typeof(BIMModelDateConverter))]
        public DateTime CreationTime { get; set; }
        /// <summary>
        /// 最后修改时间
        /// </summary>
        [JsonProperty("modifyTs")]
        [JsonConverter(typeof(BIMModelDateConverter))]
        public DateTime LastModify { get; set; }
        /// <summary>
        /// 下载路径
        /// </summary>
        [JsonProperty("downloadUrl")]
        public string DownloadUrl { get; set; }
        /// <summary>
        /// 状态
        /// </summary>
        [JsonProperty("frameStatus")]
        public int FrameStatus { get; set; }
        /// <summary>
        /// 是否可用。1表示可用，0表示废弃
        /// </summary>
        public bool Enabled { get { return FrameStatus == 1; } }
    }
}
