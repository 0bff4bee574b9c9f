using Newtonsoft.Json;
using System;

namespace RALRITIA.Connection
{
    /// <summary>
    /// An uploaded log file record; the three times are millisecond timestamps.
    /// </summary>
    [JsonObject(MemberSerialization.OptOut)]
    public class NOSLog
    {
        /// <summary>
        /// 用户名
        /// </summary>
        public string trueName { get; set; }

        /// <summary>
        /// 应用版本
        /// </summary>
        public string appVersion { get; set; }

        /// <summary>
        /// 日志文件名
        /// </summary>
        public string fileName { get; set; }

        /// <summary>
        /// 用户操作系统
        /// </summary>
        public string operateSystem { get; set; }

        /// <summary>
        /// NOS文件下载地址
        /// </summary>
        public string downloadUrl { get; set; }

        /// <summary>
        /// Storage bucket holding the log.
        /// </summary>
        public string nosBucket { get; set; }

        /// <summary>
        /// 主键Id
        /// </summary>
        public string id { get; set; }

        /// <summary>
        /// 日志名称
        /// </summary>
        public string nosName { get; set; }

        /// <summary>
        /// 用户Id
        /// </summary>
        public string userId { get; set; }

        /// <summary>
        /// 操作异常时间
        /// </summary>
        [JsonConverter(typeof(BIMModelDateConverter))]
        public DateTime crashTs { get; set; }

        /// <summary>
        /// 日志修改时间
        /// </summary>
        [JsonConverter(typeof(BIMModelDateConverter))]
        public DateTime modifyTs { get; set; }

        /// <summary>
        /// 日志创建时间
        /// </summary>
        [JsonConverter(typeof(BIMModelDateConverter))]
        public DateTime createTs { get; set; }
    }
}
