/*
 * Enumerations shared by request and response code: whether a request parameter is required, the
 * numeric codes the server returns, and the business scene a request is made for.
 */
namespace RALRITIA.Connection
{
    /// <summary>
    /// 请求参数类型
    /// </summary>
    public enum BIMParameterType
    {
        /// <summary>
        /// Optional is 0, so a BIMParameterType left at its default value reads as Optional.
        /// </summary>
        Optional = 0,
        Required = 1
    }

    /// <summary>
    /// 服务器返回码
    /// </summary>
    public enum BIMResponseCode
    {
        /// <summary>
        /// Each value is the literal server code, so an int code such as BIMResponse.code can be
        /// cast to this type. A code not listed here still casts, but to an unnamed value, not to
        /// Other.
        /// </summary>
        SUCCESS = 0,
        SYS_AUTH_LOGIN_EXPIRE = 15012,
        SYS_AUTH_NO_PERMIISON = 15011,
        EXCEED_MAX_DEPTH = 20411,
        PROJECT_USER_NOT_IN_PRJ = 20601,
        PROJECT_NOT_FOUND = 20604,
        PROJET_HAS_ARCHIVED = 20608,
        ANTISPAM_TEXT_INPUT_ERROR = 21601,
        ANTISPAM_FILE_UPLOAD_ERROR = 21602,
        ANTISPAM_FILE_ERROR = 21603,
        RESOURCE_NOT_FOUND = 20403,
        FILE_RESOURCE_LOCKED = 20422,
        FILE_NO_AUTH_OPT_ERROR = 20426,
        /// <summary>
        /// Two distinct codes, 20401 and 20402, carry the same name and are told apart only by the
        /// trailing digit.
        /// </summary>
        FILE_FOLDER_NAME_DUPLICATE_ERROR0 = 20401,
        FILE_FOLDER_NAME_DUPLICATE_ERROR1 = 20402,
        RESOURCE_NAME_FORMAT_ERROR = 20407,
        RESOURCE_TYPE_ERROR = 20408,
        RESOURCE_PARENT_SETTING_ERROR = 20409,
        RESOURCE_PATH_OVER_MAX_LENGTH = 20410,
        RESOURCE_EXTENSION_ERROR = 20412,
        LIMIT_PROJECT_CAPACITY_ERROR = 22301,
        LIMIT_PROJECT_MEMBER_ERROR = 22302,
        RESOURCE_NAME_DUPLICATE_ERROR = 20400,
        RESOURCE_NOTCHANGED = 20431,
        PATCH_ALREADY_EXIST = 20436,
        SIGN_ALREADY_EXIST = 20437,
        PATCH_UPLOAD_ERROR = 20438,
        /// <summary>
        /// Other is -1, below every server code listed here, so it cannot collide with any of them.
        /// </summary>
        Other = -1
    }

    /// <summary>
    /// 业务场景
    /// </summary>
    public enum BIMScene
    {
        /// <summary>
        /// 未指定场景（不发送 scenes）
        /// </summary>
        None = 0,
        /// <summary>
        /// None at 0 is the value of a BIMScene field left unset.
        /// </summary>
        Business = 1,
        Approval = 2,
        Share = 3,
        ApprovalDraw = 4
    }
}
