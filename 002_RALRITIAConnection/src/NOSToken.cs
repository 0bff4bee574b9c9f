/*
 * Two NOS upload token shapes, both implementing INOSToken: NOSFileToken carries per-file data
 * such as token, resource and version ids, names, md5 and a direct-upload value, and NOSToken
 * carries a bucket name and token.
 */
using Newtonsoft.Json;
using System;

namespace RALRITIA.Connection
{
    [JsonObject(MemberSerialization.OptOut)]
    public class NOSFileToken : INOSToken
    {
        /// <summary>
        /// With OptOut, every public property here, Object included, is serialized under its own
        /// name.
        /// </summary>
        public string Object { get; set; }
        public string token { get; set; }
        public string resId { get; set; }
        public string versionId { get; set; }
        /// <summary>
        /// 控制NOS包与原文件名一致，和Start上传时的rename参数配套
        /// </summary>
        public string rename { get; set; }
        public string resName { get; set; }
        public string directUpload { get; set; }

        public string md5 { get; set; }
    }

    /// <summary>
    /// 服务器内部获取Nos Token
    /// </summary>
    [JsonObject(MemberSerialization.OptOut)]
    public class NOSToken : INOSToken
    {
        public string Object { get; set; }

        /// <summary>
        /// NOS上bucket名称
        /// </summary>
        public string bucketName { get; set; }

        /// <summary>
        /// NOS上传token
        /// </summary>
        public string token { get; set; }
    }
}
