/*
 * Holds one page of approval process items with its start offset, limit and total, and lets
 * callers enumerate the items directly with foreach.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace RALRITIA.Connection
{
    /// <summary>
    /// 审批处列表对象模型
    /// </summary>
    [JsonObject(MemberSerialization.OptOut)]
    public class ApprovalListModel : IEnumerable<ProcessModel>
    {
        /// <summary>
        /// 起始位移
        /// </summary>
        [JsonProperty("start")]
        public int Start { get; set; }

        /// <summary>
        /// 会话请求数量
        /// </summary>
        [JsonProperty("limit")]
        public int Limit { get; set; }

        /// <summary>
        /// 列表中的参与项目的总数量
        /// </summary>
        [JsonProperty("total")]
        public int Total { get; set; }

        /// <summary>
        /// 列表信息集合
        /// </summary>
        [JsonProperty("list")]
        public List<ProcessModel> Approvals { get; set; }

        #region IEnumerable<ProcessModel> 成员

        /// <summary>
        /// Enumerates Approvals, or a fresh empty list when Approvals is null, so iterating a page
        /// whose list key was missing yields nothing instead of throwing.
        /// </summary>
        public IEnumerator<ProcessModel> GetEnumerator()
        {
            return (Approvals ?? new List<ProcessModel>()).GetEnumerator();
        }

        #endregion

        #region IEnumerable 成员

        /// <summary>
        /// The non-generic form forwards to the generic enumerator, so both see the same items.
        /// </summary>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        #endregion
    }
}
