/*
 * Describes one app entry as the server sends it in JSON. The server's plug-prefixed keys and
 * timestamp keys are mapped onto readable property names. Both timestamps are read through
 * BIMModelDateUTC8Converter, and plugStatus is mapped onto AppOnlineStatus.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;

namespace RALRITIA.Connection
{
    public class AppInfoDto
    {
        [JsonProperty("createTs")]
        [JsonConverter(typeof(BIMModelDateUTC8Converter))]
        public DateTime CreationTime { get; set; }
        [JsonProperty("plugDesc")]
        public string Description { get; set; }
        [JsonProperty("plugId")]
        public string Id { get; set; }
        [JsonProperty("modifyTs")]
        [JsonConverter(typeof(BIMModelDateUTC8Converter))]
        public DateTime LastModify { get; set; }
        [JsonProperty("plugLogo")]
        public string Logo { get; set; }
        [JsonProperty("plugName")]
        public string Name { get; set; }
        [JsonProperty("plugStatus")]
        public AppOnlineStatus Status { get; set; }
        [JsonProperty("plugVersion")]
        public string Version { get; set; }
    }
    public enum AppOnlineStatus
    {
        /// <summary>
        /// Members take values in declaration order, so a plugStatus of 0 maps to Nomormal and 1
        /// maps to OffShelf.
        /// </summary>
        Nomormal,
        OffShelf
    }


}
