/*
 * Reads a batch record of an approval: folder and file counts, creation and modification times
 * converted to DateTime by BIMModelDateConverter, the registering user and the batch users. The
 * users list is filled through the private field bound to the users key and read through Users,
 * which never returns null.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace RALRITIA.Connection
{
    [JsonObject(MemberSerialization.OptOut)]
    public class BatchInfoDTO
    {
        /// <summary>
        /// 审批单Id
        /// </summary>
        [JsonProperty("prsId")]
        public string ApprovalId { get; set; }

        /// <summary>
        /// Id
        /// </summary>
        [JsonProperty("batchId")]
        public string Id { get; set; }

        /// <summary>
        /// 所有文件夹总数
        /// </summary>
        [JsonProperty("totalFolderCnt")]
        public int TotalFolderCount { get; set; }

        /// <summary>
        /// 所有文件总数
        /// </summary>
        [JsonProperty("totalFileCnt")]
        public int TotalFileCount { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        [JsonProperty("createTs")]
        [JsonConverter(typeof(BIMModelDateConverter))]
        public DateTime CreationTime { get; set; }

        /// <summary>
        /// 更新时间
        /// </summary>
        [JsonProperty("modifyTs")]
        [JsonConverter(typeof(BIMModelDateConverter))]
        public DateTime ModifyTime { get; set; }

        /// <summary>
        /// 审批单发起人
        /// </summary>
        [JsonProperty("apvRegUser")]
        public string AprrovalRegUser { get; set; }

        /// <summary>
        /// 批量人信息
        /// </summary>
        public IList<User> Users
        {
            // A field that has been set to null is replaced with an empty list; the field itself
            // is returned, so items added through Users stay on this object.
            get
            {
                _users = _users ?? new List<User>();
                return _users;
            }
        }

        [JsonProperty("regUser")]
        public User RegUser { get; set; }

        /// <summary>
        /// JsonProperty lets Json.NET fill this private field; the initializer leaves an empty list
        /// when the key is absent.
        /// </summary>
        [JsonProperty("users")]
        private List<User> _users = new List<User>();

        /// <summary>
        /// Within BatchInfoDTO, User names this nested type, used for both Users entries and
        /// RegUser.
        /// </summary>
        [JsonObject(MemberSerialization.OptOut)]
        public class User
        {
            /// <summary>
            /// 用户账户ID
            /// </summary>
            [JsonProperty("userId")]
            public string Id { get; set; }

            /// <summary>
            /// 用户名
            /// </summary>
            [JsonProperty("trueName")]
            public string TrueName { get; set; }

            /// <summary>
            /// 用户手机
            /// </summary>
            [JsonProperty("userTel")]
            public string Telephone { get; set; }

            /// <summary>
            /// 用户照片Url
            /// </summary>
            [JsonProperty("userPhoto")]
            public string Photo { get; set; }
        }
    }
}
