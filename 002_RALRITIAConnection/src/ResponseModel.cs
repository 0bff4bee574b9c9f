/*
 * Parses server responses: ResponseModel reads the common fields code, error, msg, debugMsg and
 * ts, and ResponseModel<BIMModel> adds a typed result. Both Create methods reject null or empty
 * text and deserialize with the shared serializerSettings.
 */
using Newtonsoft.Json;
using System;

namespace RALRITIA.Connection
{
    [JsonObject(MemberSerialization.OptOut)]
    public class ResponseModel : IResponseModel
    {
        /// <summary>
        /// Replace makes deserialization assign new collections instead of adding to lists a model
        /// already initialized, NullValueHandling.Ignore skips JSON nulls so initialized values
        /// survive, and unknown keys are ignored instead of failing.
        /// </summary>
        protected static JsonSerializerSettings serializerSettings = new JsonSerializerSettings()
        {
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            NullValueHandling = NullValueHandling.Ignore,
            MissingMemberHandling = MissingMemberHandling.Ignore,
            ReferenceLoopHandling = ReferenceLoopHandling.Serialize,
        };

        public static ResponseModel Create(string jsonString)
        {
            if (string.IsNullOrEmpty(jsonString))
                throw new ArgumentException();

            return JsonConvert.DeserializeObject<ResponseModel>(jsonString, serializerSettings);
        }

        /// <summary>
        /// 响应码
        /// </summary>
        public BIMResponseCode code { get; set; }

        /// <summary>
        /// 错误说明
        /// </summary>
        public string error { get; set; }

        /// <summary>
        /// 用于国际化
        /// </summary>
        public string msg { get; set; }

        /// <summary>
        /// debug用，不用客户端做国际化，直接显示
        /// </summary>
        public string debugMsg { get; set; }

        [JsonConverter(typeof(BIMModelDateConverter))]
        public DateTime ts { get; set; }

        /// <summary>
        /// 不安全，最好由子类自行处理
        /// </summary>
        [JsonIgnore]
        public Object result { get; set; }
    }

    /// <summary>
    /// 返回类型ReturnCode为SUCCESS0,则返回相应Model
    /// </summary>
    /// <typeparam name="BIMModel"></typeparam>
    [JsonObject(MemberSerialization.OptOut)]
    public class ResponseModel<BIMModel> : ResponseModel
    {
        /// <summary>
        /// Hides the base result, which is JsonIgnore and so never filled by deserialization; read
        /// result through a ResponseModel&lt;BIMModel&gt; reference, since a ResponseModel-typed
        /// reference sees the base property.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public BIMModel result { get; set; }

        public static ResponseModel<BIMModel> Create(string jsonString)
        {
            if (string.IsNullOrEmpty(jsonString))
                throw new ArgumentException();

            return JsonConvert.DeserializeObject<ResponseModel<BIMModel>>(jsonString, serializerSettings);
        }
    }
}
