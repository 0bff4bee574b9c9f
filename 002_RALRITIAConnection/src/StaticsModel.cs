using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace RALRITIA.Connection
{
    /// <summary>
    /// A record of traffic used, reported per project and user.
    /// </summary>
    public class StaticsModel
    {
        /// <summary>
        /// 项目ID
        /// </summary>
        public string prjId { get; set; }
        /// <summary>
        /// 用户ID
        /// </summary>
        public string userId { get; set; }
        /// <summary>
        /// API 地址
        /// </summary>
        public string apiUrl { get; set; }
        /// <summary>
        /// 上传下载的类型
        /// {上传：-1}
        /// {下载：1}
        /// </summary>
        public int transType { get; set; }
        /// <summary>
        /// 流量的类型：1.Create 2.modify
        /// </summary>
        public int flowType { get; set; }
        /// <summary>
        /// 时间戳
        /// </summary>
        public long timestamp { get; set; }
        /// <summary>
        /// 产生的流量大小
        /// </summary>
        public long flowSize { get; set; }
    }
}
