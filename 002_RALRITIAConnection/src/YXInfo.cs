/*
 * Maps messaging account credentials from the server. The pcYunXin-prefixed keys are mapped onto
 * accId, token and appKey, and the refresh and expire times are read through
 * BIMModelDateConverter.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;

namespace RALRITIA.Connection
{
    [JsonObject]
    public class YXInfo
    {
        /// <summary>
        /// userId has no JsonProperty and is matched to the userId key by name.
        /// </summary>
        public string userId { get; set; }
        [JsonProperty("pcYunXinAccid")]
        public string accId { get; set; }

        [JsonProperty("pcYunXinToken")]
        public string token { get; set; }

        [JsonProperty("pcYunXinAppKey")]
        public string appKey { get; set; }

        [JsonConverter(typeof(BIMModelDateConverter))]
        public DateTime refreshTs { get; set; }

        [JsonConverter(typeof(BIMModelDateConverter))]
        public DateTime expireTs { get; set; }
    }

    /// <summary>
    /// LoginSignToolInfo holds only an accId, read from the accId key.
    /// </summary>
    [JsonObject]
    public class LoginSignToolInfo
    {
        [JsonProperty]
        public string accId { get; set; }
    }
}
