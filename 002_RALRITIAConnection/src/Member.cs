/*
 * Maps a user's membership in an enterprise. The apply, join and leave times are read through
 * BIMModelDateConverter, and the role and status codes are kept as plain ints.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;

namespace RALRITIA.Connection
{
    /// <summary>
    /// There are no JsonProperty names here, so Json.NET matches JSON keys to these property names
    /// ignoring case, such as applicationTs and memStatus.
    /// </summary>
    [JsonObject]
    public class Member
    {
        /// <summary>
        /// 用户申请加入企业的时间
        /// </summary>
        [JsonConverter(typeof(BIMModelDateConverter))]
        public DateTime applicationTs { get; set; }

        /// <summary>
        /// 用户加入时间
        /// </summary>
        [JsonConverter(typeof(BIMModelDateConverter))]
        public DateTime approvalTs { get; set; }

        /// <summary>
        /// 用户离开企业时间
        /// </summary>
        [JsonConverter(typeof(BIMModelDateConverter))]
        public DateTime leaveTs { get; set; }

        /// <summary>
        /// 角色码(0表示企业管理员，1表示企业普通成员)
        /// </summary>
        public int roleCd { get; set; }

        /// <summary>
        /// 成员状态(3:已加入，4:已离开)
        /// </summary>
        public int memStatus { get; set; }
    }
}
