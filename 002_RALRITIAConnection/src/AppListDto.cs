/*
 * Holds one page of the server's app list: the paging numbers and the apps. The apps are read
 * through Apps as an array and appended through Add.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace RALRITIA.Connection
{
    public class AppListDto
    {
        [JsonProperty("start")]
        public long Start { get; set; }
        [JsonProperty("total")]
        public long Total { get; set; }
        [JsonProperty("limit")]
        public int Limit { get; set; }
        /// <summary>
        /// Json.NET fills this private field from the list key because of JsonProperty. A "list":
        /// null in the reply leaves it null, which is why both members below guard against null.
        /// </summary>
        [JsonProperty("list")]
        List<AppInfoDto> _plugins = new List<AppInfoDto>();

        [JsonIgnore]
        public AppInfoDto[] Apps
        {
            get
            {
                _plugins = _plugins ?? new List<AppInfoDto>();
                // ToArray returns a copy, so editing the returned array does not change the stored
                // list; use Add to append.
                return _plugins.ToArray();
            }
        }

        public void Add(AppInfoDto info)
        {
            _plugins = _plugins ?? new List<AppInfoDto>();
            _plugins.Add(info);
        }
    }
}
