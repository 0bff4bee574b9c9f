/*
 * Data shapes for enterprise details and member listings. EnterpriseInfo turns its createTs and
 * modifyTs timestamps into DateTime through BIMModelDateConverter, while ListItem and
 * EnterpriseMembers keep every value, times and paging numbers included, as strings.
 * EnterpriseInfoNRole pairs an EnterpriseInfo with a role string.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace RALRITIA.Connection
{
    /// <summary>
    /// 企业信息
    /// </summary>
    [JsonObject(MemberSerialization.OptOut)]
    public class EnterpriseInfo
    {
        /// <summary>
        /// 企业Id
        /// </summary>
        public string enpId { get; set; }

        /// <summary>
        /// 企业所在股票Id
        /// </summary>
        public string stkId { get; set; }

        /// <summary>
        /// 企业名称
        /// </summary>
        public string enpNm { get; set; }

        /// <summary>
        /// 注册者用户Id
        /// </summary>
        public string authorId { get; set; }

        /// <summary>
        /// 备注信息
        /// </summary>
        public string remark { get; set; }

        /// <summary>
        /// 创建毫秒时间
        /// </summary>
        [JsonConverter(typeof(BIMModelDateConverter))]
        public DateTime createTs { get; set; }

        /// <summary>
        /// 修改毫秒时间
        /// </summary>
        [JsonConverter(typeof(BIMModelDateConverter))]
        public DateTime modifyTs { get; set; }

        /// <summary>
        /// 是否是试用企业 0：否；1：是
        /// </summary>
        public int isProbation { get; set; }
    }

    /// <summary>
    /// Project id and title pair listed under a member's enpPrjList.
    /// </summary>
    public class EnpPrjListItem
    {
        public string prjId { get; set; }

        public string prjTitle { get; set; }
    }

    /// <summary>
    /// One entry of EnterpriseMembers.list; its createTs and modifyTs stay raw strings, unlike the
    /// converted times on EnterpriseInfo.
    /// </summary>
    public class ListItem
    {
        /// <summary>
        /// 企业Id
        /// </summary>
        public string enpId { get; set; }

        /// <summary>
        /// 用户名
        /// </summary>
        public string trueName { get; set; }

        public string userPhoto { get; set; }

        public string namePinyin { get; set; }

        public List<EnpPrjListItem> enpPrjList { get; set; }

        public string prjNum { get; set; }

        public string modifyTs { get; set; }

        public string userTel { get; set; }

        public string createTs { get; set; }

        public string memRole { get; set; }

        /// <summary>
        /// 用户ID;
        /// </summary>
        public string userId { get; set; }
    }

    /// <summary>
    /// A page of members; start, limit and total are strings and need parsing before any paging
    /// arithmetic.
    /// </summary>
    public class EnterpriseMembers
    {
        public string start { get;set;}

        public string limit { get; set; }

        public string total { get; set; }

        public List<ListItem> list { get; set; }
    }

    /// <summary>
    /// The property names equal the JSON keys role and enpInfo, so no JsonProperty mapping is
    /// needed.
    /// </summary>
    public class EnterpriseInfoNRole
    {
        public string role { get; set; }

        public EnterpriseInfo enpInfo { get; set; }
    }
}
