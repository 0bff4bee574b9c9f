using Newtonsoft.Json;

namespace RALRITIA.Connection
{
    /// <summary>
    /// The body sent with an approval action.
    /// </summary>
    public class ApproveVariable
    {
        /// <summary>
        /// 动作编码 0 拒绝 1 批准 2 重审
        /// </summary>
        public int approveOperate { get; set; }
    }
}
