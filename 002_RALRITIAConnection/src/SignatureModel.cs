using Newtonsoft.Json;

namespace RALRITIA.Connection
{
    /// <summary>
    /// 配置CryptoJS签名请求参数
    /// </summary>
    [JsonObject(MemberSerialization.OptOut)]
    public class SignatureModel
    {
        /// <summary>
        /// Parameter id, the time stamp
        /// </summary>
        public string prsId { get; set; }

        /// <summary>
        /// Resource ID
        /// </summary>
        public string resId { get; set; }

        /// <summary>
        /// The hash string signed with cryptJS
        /// </summary>
        public string signature { get; set; }
    }

    /// <summary>
    /// Project basic info
    /// </summary>
    [JsonObject(MemberSerialization.OptOut)]
    public class ProjectInfo
    {
        /// <summary>
        /// Project ID
        /// </summary>
        public string prjId { get; set; }

        /// <summary>
        /// Title of project
        /// </summary>
        public string prjTitle { get; set; }
    }

    /// <summary>
    /// Approval operation type
    /// </summary>
    [JsonObject(MemberSerialization.OptOut)]
    public class ApvTypeInfo
    {
        /// <summary>
        /// Approval ID
        /// </summary>
        public string apvId { get; set; }

        /// <summary>
        /// Approval type
        /// </summary>
        public int apvType { get; set; }
    }
}
