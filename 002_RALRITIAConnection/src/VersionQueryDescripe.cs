using Newtonsoft.Json;

namespace RALRITIA.Connection
{
    /// <summary>
    /// Title and description text for an app version query.
    /// </summary>
    [JsonObject]
    public class VersionQueryDescripe
    {
        /// <summary>
        /// App title
        /// </summary>
        [JsonProperty]
        public string title { get; set; }

        /// <summary>
        /// App desc 
        /// </summary>
        [JsonProperty]
        public string desc { get; set; }
    }
}
