/*
 * Request body asking whether a resource was already uploaded, keyed by parent resource, name,
 * project and size, with md5 optional. pResId, resName, prjId and resSize are marked Required
 * through BIMParameterAttribute.
 */
using Newtonsoft.Json;

namespace RALRITIA.Connection
{
    /// <summary>
    /// 查询是否已经传过接口
    /// </summary>
    [JsonObject(MemberSerialization.OptOut)]
    public class UploadChecksumParameter
    {
        /// <summary>
        /// 目录性质的资源Id，文件传父文件同传，文件夹必传
        /// </summary>
        [BIMParameter(type = BIMParameterType.Required)]
        public string pResId { set; get; }

        /// <summary>
        /// 资源名称
        /// </summary>
        [BIMParameter(type = BIMParameterType.Required)]
        public string resName { set; get; }

        /// <summary>
        /// 资源所属的项目ID
        /// </summary>
        [BIMParameter(type = BIMParameterType.Required)]
        public string prjId { set; get; }

        /// <summary>
        /// 相对路径
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string path { set; get; }

        /// <summary>
        /// 文件大小
        /// </summary>
        [BIMParameter(type = BIMParameterType.Required)]
        public long resSize { set; get; }

        /// <summary>
        /// 文件还是文件夹
        /// </summary>
        public bool uploadFolder { set; get; }

        /// <summary>
        /// 文件Md5
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string md5 { set; get; }

        /// <summary>
        /// resId, like path and md5, is left out of the JSON when null, while the other properties
        /// are always written, with uploadFolder as false and resSize as 0 unless set.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string resId { get; set; }
    }
}
