/*
 * Holds the upload target the server returns for a template: the bucket, the object name, a direct
 * upload flag and the token string. It implements INOSToken so it can be passed where that
 * interface is expected.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using RALRITIA.Common.FileTranse;
using RALRITIA.Common;

namespace RALRITIA.Connection
{
    /// <summary>
    /// With no JsonProperty names, each property reads the JSON key of the same name, including
    /// Object.
    /// </summary>
    [JsonObject]
    public class NOSTemplateToken : INOSToken
    {
        /// <summary>
        /// bucketName
        /// </summary>
        public string bucketName { get; set; }
        /// <summary>
        /// Object
        /// </summary>
        public string Object { get; set; }
        /// <summary>
        /// bool
        /// </summary>
        public bool directUpload { get; set; }
        /// <summary>
        /// token
        /// </summary>
        public string token { get; set; }
    }
}
