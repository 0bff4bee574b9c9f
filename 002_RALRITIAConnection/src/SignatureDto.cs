/*
 * Maps a user's signature record: the owner and drawing user ids, the storage bucket, two
 * timestamps read through BIMModelDateConverter, and the signature's download URL.
 */
using RALRITIA.Common;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using System;

namespace RALRITIA.Connection
{
    /// <summary>
    /// Unlike DownloadSigResponse.SignUrl, SignatureUrl is returned exactly as the server sent it,
    /// with no percent-decoding.
    /// </summary>
    [JsonObject]
    public class SignatureDto
    {
        /// <summary>
        /// 用户ID
        /// </summary>
        [JsonProperty("userId")]
        public String UserId { get; set; }

        /// <summary>
        /// 绘制用户ID
        /// </summary>
        [JsonProperty("drawUserId")]
        public String DrawUserId { get; set; }

        /// <summary>
        /// 存储空间名
        /// </summary>
        [JsonProperty("bucketName")]
        public String BucketName { get; set; }

        /// <summary>
        /// 存储空间ID
        /// </summary>
        [JsonProperty("bucketId")]
        public String BucketId { get; set; }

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
        [JsonProperty("signatureUrl")]
        public String SignatureUrl { get; set; }
    }
}
