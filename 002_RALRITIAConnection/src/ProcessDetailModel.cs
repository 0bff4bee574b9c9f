/*
 * Describes one approval process in detail: ProcessDetailModel holds ids, title, status codes,
 * counts, users and a currentTask of type ProcessTaskModel. Property names equal the JSON keys,
 * and every timestamp passes through BIMModelDateConverter, which turns an integer into a DateTime
 * and throws on null except for the nullable dueDate.
 */
using Newtonsoft.Json;
using System;

namespace RALRITIA.Connection
{
    [JsonObject(MemberSerialization.OptOut)]
    public class ProcessTaskModel
    {
        public string taskId { get; set; }

        public string taskName { get; set; }

        public string assignee { get; set; }

        /// <summary>
        /// createTime and approvalTs are non-nullable, so a JSON null for either throws
        /// ArgumentException from the converter.
        /// </summary>
        [JsonConverter(typeof(BIMModelDateConverter))]
        public DateTime createTime { get; set; }

        /// <summary>
        /// The only nullable time in this file; a JSON null leaves it null.
        /// </summary>
        [JsonConverter(typeof(BIMModelDateConverter))]
        public DateTime? dueDate { get; set; }

        /// <summary>
        /// 审批时间
        /// </summary>
        [JsonConverter(typeof(BIMModelDateConverter))]
        public DateTime approvalTs { get; set; }

        public string comment { get; set; }

        /// <summary>
        /// approveStatus is a string, unlike the int status fields on ProcessDetailModel.
        /// </summary>
        public string approveStatus { get; set; }

        public string processInstanceId { get; set; }
    }

    [JsonObject(MemberSerialization.OptOut)]
    public class ProcessDetailModel
    {
        /// <summary>
        /// 审批单发起人
        /// </summary>
        public string apvRegUser { get; set; }

        /// <summary>
        /// 审批单图纸是否需要盖章Key
        /// </summary>
        public ApprovalDrawStatus drawStatus { get; set; }

        /// <summary>
        /// Nested task details; a missing key leaves it null.
        /// </summary>
        public ProcessTaskModel currentTask { get; set; }

        /// <summary>
        /// 审批单Id
        /// </summary>
        public string apvId { get; set; }

        [JsonConverter(typeof(BIMModelDateConverter))]
        public DateTime modifyTs { get; set; }

        /// <summary>
        /// 审批单流程修改状态，0：无；1：退回修改；2：打回重审
        /// </summary>
        public int prsModifyStatus { get; set; }

        /// <summary>
        /// 审批单异常标识
        /// </summary>
        public int abnormalYn { get; set; }

        public int finishCheckFlag { get; set; }

        /// <summary>
        /// 审批单图纸操作人list，多个逗号分隔。如果为空，表示任意审批人
        /// </summary>
        public string apvDrawUser { get; set; }

        /// <summary>
        /// 审批单id
        /// </summary>
        public string prsId { get; set; }

        /// <summary>
        /// 审批单描述
        /// </summary>
        public string prsExp { get; set; }

        /// <summary>
        /// 审批单状态
        /// </summary>
        public int prsStatus { get; set; }

        /// <summary>
        /// 审批单文件数量
        /// </summary>
        public int totalFileCnt { get; set; }

        /// <summary>
        /// Read through the same converter, so its JSON value must be an integer timestamp.
        /// </summary>
        [JsonConverter(typeof(BIMModelDateConverter))]
        public DateTime createTs { get; set; }

        /// <summary>
        /// 审批单定义ID
        /// </summary>
        public string apvDefine { get; set; }

        /// <summary>
        /// 发起人用户Id
        /// </summary>
        public User startUser { get; set; }

        /// <summary>
        /// 当前审批节点操作人
        /// </summary>
        public string currentOptUser { get; set; }

        /// <summary>
        /// 项目Id
        /// </summary>
        public string prjId { get; set; }

        /// <summary>
        /// 审批单标题
        /// </summary>
        public string prsTitle { get; set; }

        public ApvTypeInfo apvTypeInfo { get; set; }
    }
}
