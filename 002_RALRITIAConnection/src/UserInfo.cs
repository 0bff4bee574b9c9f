/*
 * Maps the current user's account reply: a nested User with id, name, phone and photo, plus
 * totalSize. UserInfo also offers the four User fields as flattened read-only properties. Each one
 * returns an empty string, never null, when user or that field is missing. Each is marked
 * JsonIgnore, so it is not written out when a UserInfo is serialized.
 */
using System;
using RALRITIA.Common;
using RALRITIA.Common.FileTranse;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;

namespace RALRITIA.Connection
{
    /// <summary>
    /// Each JsonProperty name equals its property name, so the JSON keys must be spelled userId,
    /// trueName, userTel and userPhoto.
    /// </summary>
    [JsonObject]
    public class User
    {
        /// <summary>
        /// 用户ID
        /// </summary>
        [JsonProperty("userId")]
        public string userId { get; set; }
        /// <summary>
        /// 真实名字
        /// </summary>
        [JsonProperty("trueName")]
        public string trueName { get; set; }
        /// <summary>
        /// 用户手机号
        /// </summary>
        [JsonProperty("userTel")]
        public string userTel { get; set; }
        /// <summary>
        ///用户头像
        /// </summary>
        [JsonProperty("userPhoto")]
        public string userPhoto { get; set; }
    }

    [JsonObject]
    public class UserInfo
    {
        public UserInfo() : base() {
            // totalSize stays 0 when the reply has no totalSize key.
            totalSize = 0;
        }
        /// <summary>
        /// file的总大小单位kb
        /// </summary>
        public long totalSize { get; set; }

        /// <summary>
        /// 用户信息
        /// </summary>
        public User user { get; set; }

        /// <summary>
        /// JsonIgnore keeps these computed properties out of serialized output; without it they
        /// would appear as extra top-level keys.
        /// </summary>
        [JsonIgnore]
        public String trueName
        {
            get
            {
                // Both checks are needed. user is null when the reply has no user object, and the
                // field is null when its key is missing; for example {"user":{}} gives
                // String.Empty.
                if (user != null && user.trueName != null)
                {
                    return user.trueName;
                }
                return String.Empty;
            }
        }
        [JsonIgnore]
        public String userPhoto
        {
            get
            {
                if (user != null && user.userPhoto != null)
                {
                    return user.userPhoto;
                }
                return String.Empty;
            }
        }
        [JsonIgnore]
        public String userTel
        {
            get
            {
                if (user != null && user.userTel != null)
                {
                    return user.userTel;
                }
                return String.Empty;
            }
        }
        [JsonIgnore]
        public String userID
        {
            // userID, with a capital D, reads User.userId and follows the same empty-string
            // fallback as the other flattened properties.
            get
            {
                if (user != null && user.userId != null)
                {
                    return user.userId;
                }
                return String.Empty;
            }
        }
    }
}
