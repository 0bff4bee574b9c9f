/*
 * Combines the signing view of an approval: process details, project info and the myOpt permission
 * flags in SignStatusModel.
 */
using Newtonsoft.Json;

namespace RALRITIA.Connection
{
    [JsonObject(MemberSerialization.OptOut)]
    public class SignStatusModel
    {
        /// <summary>
        /// 审批单状态
        /// </summary>
        public int approveStatus { get; set; }

        /// <summary>
        /// 允许审批动作
        /// </summary>
        public bool allowOpt { get; set; }

        /// <summary>
        /// 允许取消审批单
        /// </summary>
        public bool allowCancel { get; set; }
    }

    [JsonObject(MemberSerialization.OptOut)]
    public class SignDetailModel
    {
        public ProcessDetailModel prsInfo { get; set; }

        public ProjectInfo prjInfo { get; set; }

        /// <summary>
        /// Carries approveStatus, allowOpt and allowCancel for the approval.
        /// </summary>
        public SignStatusModel myOpt { get; set; }
    }
}
