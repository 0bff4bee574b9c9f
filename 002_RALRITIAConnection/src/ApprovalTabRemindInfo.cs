using Newtonsoft.Json;
using System;

namespace RALRITIA.Connection
{
    /// <summary>
    /// Red-dot and count data for the approval tab.
    /// </summary>
    [JsonObject(MemberSerialization.OptOut)]
    public class ApprovalTabRemindInfo
    {
        /// <summary>
        /// Long 审批单待处理的总数的数目
        /// </summary>
        public long todoDrawCnt { get; set; }

        /// <summary>
        /// Boolean 审批单待处理图纸的红点的key
        /// </summary>
        public bool todoDrawFlag { get; set; }

        /// <summary>
        /// Boolean 我发起的审批单处理图纸的红点的key
        /// </summary>
        public bool myDrawFlag { get; set; }

        /// <summary>
        /// The id of a new approval form.
        /// </summary>
        public string newPrsId { get; set; }

        /// <summary>
        /// Boolean 已处理的图纸
        /// </summary>
        public bool passedDrawFlag { get; set; }
    }
}
