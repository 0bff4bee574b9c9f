/*
 * Models the progress of an approval flow: FlowSpeed holds the flow's user and a list of
 * FlowProgress steps, each with task ids, role and status codes, and timestamps turned into
 * DateTime by BIMModelDateConverter. The speeds list arrives through a private field and is read
 * through Speeds, which never returns null.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace RALRITIA.Connection
{
    [JsonObject(MemberSerialization.OptOut)]
    public class FlowProgress
    {
        [JsonProperty("userInfo")]
        public User UserInfo { get; set; }
        [JsonProperty("taskId")]
        public string TaskId { get; set; }
        [JsonProperty("taskName")]
        public string TaskName { get; set; }
        [JsonProperty("assignee")]
        public string Assignee { get; set; }
        [JsonProperty("createTime")]
        [JsonConverter(typeof(BIMModelDateConverter))]
        public DateTime CreateTime { get; set; }
        /// <summary>
        /// Nullable, so a JSON null due date becomes null; a null for createTime or approvalTs
        /// instead makes the converter throw ArgumentException.
        /// </summary>
        [JsonProperty("dueDate")]
        [JsonConverter(typeof(BIMModelDateConverter))]
        public DateTime? DueDate { get; set; }
        [JsonProperty("comment")]
        public string Comment { get; set; }
        [JsonProperty("approvalTs")]
        [JsonConverter(typeof(BIMModelDateConverter))]
        public DateTime ApprovalTime { get; set; }
        [JsonProperty("processInstanceId")]
        public string ProcessInstanceId { get; set; }
        //1：申请 2：审批 3：会签 4：复审 5：终审 6：抄送 7：结束
        [JsonProperty("roleCd")]
        public int RoleCode { get; set; }
        //0 到达，1：允许，2：不允许，3：已审核，4：任务结束
        //5: 中断；6：转审；7：转审中；8：会签中；9：加签；10：减签
        [JsonProperty("memStatus")]
        public int MemberStatus { get; set; }
        //0：开始节点；1：中间节点，3：结束节点（审批结果）
        [JsonProperty("nodeType")]
        public int NodeType { get; set; }
        [JsonProperty("regUser")]
        public bool IsRegUser { get; set; }
    }

    [JsonObject(MemberSerialization.OptOut)]
    public class FlowSpeed
    {
        /// <summary>
        /// An empty list replaces a field that has been set to null, and the field itself is
        /// returned.
        /// </summary>
        public List<FlowProgress> Speeds
        {
            get
            {
                _speeds = _speeds ?? new List<FlowProgress>();
                return _speeds;
            }
        }

        public User userInfo { get; set; }

        [JsonProperty("speeds")]
        private List<FlowProgress> _speeds = new List<FlowProgress>();
    }
}
