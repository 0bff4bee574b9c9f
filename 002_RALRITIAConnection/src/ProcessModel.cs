/*
 * Summarizes one approval process as an item of ApprovalListModel.list, with ids, titles, status,
 * file count, start and current users, and display flags. Unlike ProcessDetailModel, the modify
 * and finish times stay raw long timestamps with no DateTime conversion. ProjectTitle has no
 * JsonProperty, so Json.NET binds it by its own name.
 */
using Newtonsoft.Json;
using RALRITIA.Common;

namespace RALRITIA.Connection
{
    [JsonObject(MemberSerialization.OptOut)]
    public class ProcessModel
    {

        /// <summary>
        /// 项目ID
        /// </summary>
        [JsonProperty("prjId")]
        public string prjId { get; set; }
        /// <summary>
        /// 审批单ID
        /// </summary>
        [JsonProperty("prsId")]
        public string prsId { get; set; }

        /// <summary>
        /// 审批单标题
        /// </summary>
        [JsonProperty("prsTitle")]
        public string prsTitle { get; set; }

        /// <summary>
        /// 项目标题
        /// </summary>
        public string ProjectTitle { get; set; }

        /// <summary>
        /// 审批单状态
        /// </summary>
        [JsonProperty("prsStatus")]
        public byte prsStatus { get; set; }

        /// <summary>
        /// 修改时间
        /// </summary>
        [JsonProperty("modifyTs")]
        public long ModifyTime { get; set; }

        /// <summary>
        /// 审批单完成时间
        /// </summary>
        [JsonProperty("finishTs")]
        public long FinishTime { get; set; }

        /// <summary>
        /// 审批单文件数量
        /// </summary>
        [JsonProperty("totalFileCnt")]
        public int TotalFileCount { get; set; }

        /// <summary>
        /// 发起人
        /// </summary>
        [JsonProperty("startUser")]
        public User StartUser { get; set; }

        /// <summary>
        /// 当前节点操作人
        /// </summary>
        [JsonProperty("currentOptUser")]
        public User CurrentOperateUser { get; set; }

        /// <summary>
        /// 是否是发起人
        /// </summary>
        [JsonProperty("startUserFlag")]
        public bool StartUserFlag { get; set; }

        /// <summary>
        /// 所有审批单印章图纸跳转，传参。0：显示红点；1：不显示
        /// </summary>
        [JsonProperty("drawStatus")]
        public int DrawStatus { get; set; }

        /// <summary>
        /// Boolean flag read from drawUserFlag, separate from the integer DrawStatus.
        /// </summary>
        [JsonProperty("drawUserFlag")]
        public bool DrawUserFlag { get; set; }
        /// <summary>
        /// A byte holds only 0 to 255, so larger approval type codes cannot be stored; prsStatus
        /// uses the same type.
        /// </summary>
        [JsonProperty("apvType")]
        public byte ApprovalType { get; set; }
    }
}
