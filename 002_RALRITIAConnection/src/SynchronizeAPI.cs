/*
 * Defines the JSON request and response models used to talk to a resource server. Parameter
 * classes for uploads, logs, folders, rename, move and copy, authorization and approval are
 * serialized by Json.NET, and opt-out serialization sends every public property unless it is
 * marked JsonIgnore. The response side covers projects, version notices, checksums and resources.
 * SResource is a flat resource record that can also be built from one CSV row. For that,
 * parseCSVKeys must first set the shared column order that every later SResource(string) call uses
 * to match values to fields. Resource extends SResource into a tree of child resources, with a
 * deep copy constructor and three levels of equality: same resource, same version, and same
 * version including the whole subtree.
 */
namespace RALRITIA.Connection
{
    using System;
    using System.Collections.Generic;
    using FrameworkPatch.Linq;
    using Newtonsoft.Json;
    using RALRITIA.Common;
    using RestSharp;

    [JsonObject(MemberSerialization.OptOut)]
    public class UpdateFileParameter
    {
        /// <summary>
        /// 资源名称
        /// </summary>
        [BIMParameter(type = BIMParameterType.Required)]
        public string resName { get; set; }

        /// <summary>
        /// 项目ID
        /// </summary>
        [BIMParameter(type = BIMParameterType.Required)]
        public string prjId { get; set; }

        /// <summary>
        /// 准备文件大小
        /// </summary>
        [BIMParameter(type = BIMParameterType.Required)]
        public long resSize { get; set; }

        /// <summary>
        /// "object" is a keyword, so escape
        /// </summary>
        [BIMParameter(type = BIMParameterType.Required)]
        public string @object { get; set; }

        /// <summary>
        /// 版本id
        /// </summary>
        [BIMParameter(type = BIMParameterType.Required)]
        public long versionId { get; set; }

        /// <summary>
        /// 资源的父资源ID
        /// </summary>
        public string pResId { get; set; }

        /// <summary>
        /// 资源的ID
        /// </summary>
        public string resId { get; set; }

        /// <summary>
        /// 文件的相对源文件的路径
        /// </summary>
        [JsonProperty(NullValueHandling=NullValueHandling.Ignore)]
        public string path { get; set; }

        /// <summary>
        /// ifc版本
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string ifcSchema { get; set; }

        /// <summary>
        /// 目录id
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string uploadFolderId { get; set; }

        /// <summary>
        /// 是否要自动创建目录的标志
        /// </summary>
        public bool uploadFolder { get; set; }

        /// <summary>
        /// 本地创建时间
        /// </summary>
        [BIMParameter(type = BIMParameterType.Required)]
        [JsonConverter(typeof(BIMNanoDateConverter))]
        public long localCreateTime { get; set; }
        
        /// <summary>
        /// 本地修改时间
        /// </summary>
        [BIMParameter(type = BIMParameterType.Required)]
        [JsonConverter(typeof(BIMNanoDateConverter))]
        public long localModifyTime { get; set; }

        /// <summary>
        /// 是否直接上传
        /// </summary>
        public bool directUpload { get; set; }

        /// <summary>
        /// Dropped from the JSON entirely when null rather than sent as null, the same as path,
        /// ifcSchema and uploadFolderId.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string md5 { get; set; }

        /// <summary>
        /// 是否是断点续传
        /// </summary>
        public bool isPatchUpload { get; set; }
        

        /// <summary>
        /// range上传，目标服务端的上传目标版本，大于OSS OBJECT 的head 的 versionid
        /// </summary>
        public long versionTo { get; set; }
    }

    /// <summary>
    /// Request body for a new log upload. content and os are omitted when null, while the required
    /// identity fields and the type are always written.
    /// </summary>
    [JsonObject(MemberSerialization.OptOut)]
    public class UploadLogParameter
    {
        /// <summary>
        /// Without a string enum converter, Json.NET writes these members as numbers, so System
        /// goes out as 0 and User as 1. Reordering them changes the values sent.
        /// </summary>
        public enum LogType
        {
            System,
            User
        }

        [BIMParameter(type = BIMParameterType.Required)]
        public string userId { get; set; }

        [BIMParameter(type = BIMParameterType.Required)]
        public string nosName { get; set; }

        [BIMParameter(type = BIMParameterType.Required)]
        public string fileName { get; set; }

        [BIMParameter(type = BIMParameterType.Required)]
        public string version { get; set; }

        [BIMParameter(type = BIMParameterType.Required)]
        public LogType type { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string content { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string os { get; set; }

        /// <summary>
        /// A long can never be null, so NullValueHandling.Ignore never drops this member, and an
        /// unset size still goes out as 0.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public long fileSize { get; set; }
    }

    /// <summary>
    /// Counterpart of UploadLogParameter for a log that already exists. It is identified by
    /// userLogId instead of userId, version and type.
    /// </summary>
    [JsonObject(MemberSerialization.OptOut)]
    public class UpdateLogParameter
    {
        [BIMParameter(type = BIMParameterType.Required)]
        public string userLogId { get; set; }

        [BIMParameter(type = BIMParameterType.Required)]
        public string nosName { get; set; }

        [BIMParameter(type = BIMParameterType.Required)]
        public string fileName { get; set; }

        /// <summary>
        /// As in UploadLogParameter, the null-ignore setting has no effect on a long, so 0 is sent
        /// when the size is unset.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public long fileSize { get; set; }
    }

    /// <summary>
    ///  添加文件夹接口参数
    /// </summary>
    [JsonObject(MemberSerialization.OptOut)]
    public class CreateFolderParameter
    {
        /// <summary>
        /// 被操作资源的父资源ID
        /// </summary>
        public string pResId { get; set; }

        /// <summary>
        /// 资源名称，不能有空字符，长度小于等于64
        /// </summary>
        [BIMParameter(type = BIMParameterType.Required)]
        public string resName { get; set; }

        /// <summary>
        /// 项目ID
        /// </summary>
        [BIMParameter(type = BIMParameterType.Required)]
        public string prjId { get; set; }

        /// <summary>
        /// 资源类型。
        /// </summary>
        public ResourceType resType { get; set; }

        /// <summary>
        /// 本地创建时间毫秒计量，距离1970-1-1 00:00:00 +0000 (UTC)的毫秒数
        /// </summary>
        [BIMParameter(type = BIMParameterType.Required)]
        [JsonConverter(typeof(BIMNanoDateConverter))]
        public long localCreateTime { get; set; }

        /// <summary>
        /// 本地修改时间毫秒计量，距离1970-1-1 00:00:00 +0000 (UTC)的毫秒数
        /// </summary>
        [BIMParameter(type = BIMParameterType.Required)]
        [JsonConverter(typeof(BIMNanoDateConverter))]
        public long localModifyTime { get; set; }
    }

    /// <summary>
    /// 操作对象是单个资源的参数父类
    /// </summary>
    [JsonObject(MemberSerialization.OptOut)]
    public class ResourceParameter
    {
        /// <summary>
        /// 项目ID
        /// </summary>
        [BIMParameter(type = BIMParameterType.Required)]
        public string prjId { get; set; }

        /// <summary>
        /// 要操作的资源ID
        /// </summary>
        [BIMParameter(type = BIMParameterType.Required)]
        public string resId { get; set; }
    }

    /// <summary>
    /// 资源重命名的参数
    /// </summary>
    [JsonObject(MemberSerialization.OptOut)]
    public class RenameParameter : ResourceParameter
    {
        /// <summary>
        /// 要更改的资源名称
        /// </summary>
        [BIMParameter(type = BIMParameterType.Required)]
        public string resName { get; set; }
    }

    /// <summary>
    /// 操作对象是多个资源的参数，适用于删除，复制，移动等
    /// </summary>
    [JsonObject(MemberSerialization.OptOut)]
    public class MultiResourceParameter
    {
        /// <summary>
        /// 被操作资源的父资源ID
        /// </summary>
        public string pResId { get; set; }

        /// <summary>
        /// 项目ID
        /// </summary>
        [BIMParameter(type = BIMParameterType.Required)]
        public string prjId { get; set; }

        /// <summary>
        /// 要操作的多个资源的资源ID保存在该列表里
        /// 必带参数
        /// </summary>
        [JsonIgnore] // JsonString转换交由底层处理
        [BIMParameter(type = BIMParameterType.Required)]
        public IList<string> resIds { get; set; }

        /// <summary>
        /// 将list序列化为json string
        /// <returns>json string</returns>
        /// </summary>
        public string resIdsToString()
        {
            // Keeps an unset list distinct from an empty one. Null stays null, an empty list
            // serializes to [], and a list holding a and b becomes the JSON array text ["a","b"].
            if (resIds == null)
            {
                return null;
            }
            // This string is the only way resIds reaches the wire, because the property itself is
            // JsonIgnore and is skipped by normal serialization.
            return JsonConvert.SerializeObject(resIds);
        }
    }

    /// <summary>
    /// 移动和复制公用参数
    /// </summary>
    [JsonObject(MemberSerialization.OptOut)]
    public class MoveParameter : MultiResourceParameter
    {
        /// <summary>
        /// 目标资源ID
        /// </summary>
        [BIMParameter(type = BIMParameterType.Required)]
        public string targetPResId { get; set; }

        /// <summary>
        /// 目标资源的名字，要求顺序与resIds对齐，为空时代表用resIds里的名字
        /// 可选参数
        /// </summary>
        [JsonIgnore] // 同 resIds，JsonString转换交由底层处理
        public IList<string> targetResNames { get; set; }
    }

    /// <summary>
    /// Carries a new local modify time for one resource, keyed by resId alone with no project ID.
    /// </summary>
    [JsonObject(MemberSerialization.OptOut)]
    public class ResourceTimeParameter
    {
        [BIMParameter(type = BIMParameterType.Required)]
        public string resId { get; set; }

        /// <summary>
        /// 本地修改时间毫秒计量，距离1970-1-1 00:00:00 +0000 (UTC)的毫秒数
        /// </summary>
        [BIMParameter(type = BIMParameterType.Required)]
        [JsonConverter(typeof(BIMNanoDateConverter))]
        public long localModifyTime { get; set; }
    }

    /// <summary>
    /// With type 0, tokenInfo is usually left unset. It has no null handling, so it is still
    /// written, as JSON null.
    /// </summary>
    [JsonObject(MemberSerialization.OptOut)]
    public class AuthorizationParameter
    {
        /// <summary>
        /// 授权模式 0：账户密码；1：TokenInfo。
        /// </summary>
        public int type { get; set; }

        /// <summary>
        /// 第三方token内容 当授权模式为1时，本字段必填
        /// </summary>
        public AuthorizationTokenParameter tokenInfo { get; set; }
    }

    /// <summary>
    /// Holds the access and refresh token pair that is nested in AuthorizationParameter when its
    /// type is 1.
    /// </summary>
    [JsonObject(MemberSerialization.OptOut)]
    public class AuthorizationTokenParameter
    {
        /// <summary>
        /// 云智易accesstoken
        /// </summary>
        /// <value>The access token.</value>
        public string accessToken { get; set; }

        /// <summary>
        /// 云智易refreshtoken
        /// </summary>
        /// <value>The refresh token.</value>
        public string refreshToken { get; set; }
    }

    /// <summary>
    /// 图纸审批相关人员变更接口的参数
    /// </summary>
    public class ApprovalDrawParameter
    {
        /// <summary>
        /// 项目ID
        /// </summary>
        [BIMParameter(type = BIMParameterType.Required)]
        public string prjId { get; set; }

        /// <summary>
        /// 图纸ID
        /// </summary>
        [BIMParameter(type = BIMParameterType.Required)]
        public string prsId { get; set; }
    }

    /// <summary>
    /// Adds the target drawing status to the project and drawing IDs inherited from the base class.
    /// The base class has no JsonObject attribute but serializes its public properties the same
    /// way, since opt-out is Json.NET's default.
    /// </summary>
    [JsonObject(MemberSerialization.OptOut)]
    public class ModifyApprovalDrawParameter : ApprovalDrawParameter
    {
        /// <summary>
        /// 设置图纸的状态  进行中, 已完成
        /// </summary>
        public ApprovalDrawStatus drawStatus { get; set; }
    }

    /// <summary>
    /// 目录全路径元素。
    /// </summary>
    [JsonObject(MemberSerialization.OptOut)]
    public class ResourcePath
    {
        /// <summary>
        /// 目录资源ID。
        /// </summary>
        public string resId { get; set; }

        /// <summary>
        /// 目录名称。
        /// </summary>
        public string resName { get; set; }

        /// <summary>
        /// Parameterless constructor kept for Json.NET, which needs it once a copy constructor is
        /// declared.
        /// </summary>
        public ResourcePath() { }

        /// <summary>
        /// Copies both strings into a new element, so a copied Resource can change its paths list
        /// without touching the source's list.
        /// </summary>
        public ResourcePath(ResourcePath path)
        {
            resId = path.resId;
            resName = path.resName;
        }
    }

    /// <summary>
    /// The JsonProperty names equal the property names, so they only pin the current names.
    /// userPhoto and namePinyin use Json.NET's default naming, which gives the same result.
    /// </summary>
    [JsonObject(MemberSerialization.OptOut)]
    public class UserInfoTiny
    {
        [JsonProperty("userId")]
        /// <summary>
        /// 用户编号
        /// </summary>
        public string userId { get; set; }

        [JsonProperty("trueName")]
        /// <summary>
        /// 姓名
        /// </summary>
        public string trueName { get; set; }

        [JsonProperty("userTel")]
        /// <summary>
        /// 手机号
        /// </summary>
        public string userTel { get; set; }

        /// <summary>
        /// 用户头像
        /// </summary>
        public string userPhoto { get; set; }

        /// <summary>
        /// 姓名拼音
        /// </summary>
        public string namePinyin { get; set; }
    }

    /// <summary>
    /// 资源角色。
    /// 角色标准，资源角色自身的特征标记信息。可能包括角色配置权限等。不会直接返回给前端。
    /// </summary>
    [JsonObject(MemberSerialization.OptOut)]
    public class ResourceRole
    {
        /// <summary>
        /// 资源角色（资源角色表自增主键）
        /// </summary>
        public int roleId { get; set; }

        /// <summary>
        /// 资源角色标准。
        ///  -1:禁止访问
        /// 1:项目发布者
        /// 2:资源管理者
        /// 3:资源参与者
        /// 4: 资源拥有者
        /// </summary>
        public int roleCd { get; set; }

        /// <summary>
        /// This is a struct, so assignment copies its three flags. The ResourceRole copy
        /// constructor therefore yields permissions that are independent of the source role.
        /// </summary>
        public ResourceOperationAccess operationAuth { get; set; }

        public ResourceRole() { }

        /// <summary>
        /// Copies all three members. Since operationAuth is a value type, nothing is shared with
        /// the source role afterward.
        /// </summary>
        public ResourceRole(ResourceRole role)
        {
            roleId = role.roleId;
            roleCd = role.roleCd;
            operationAuth = role.operationAuth;
        }
    }

    /// <summary>
    /// 资源角色控制几个基础操作权限。
    /// </summary>
    [JsonObject(MemberSerialization.OptOut)]
    public struct ResourceOperationAccess
    {
        /// <summary>
        /// As struct fields, all three flags default to false when the server omits operationAuth.
        /// </summary>
        public bool copy { get; set; }

        public bool move { get; set; }

        public bool delete { get; set; }
    }

    /// <summary>
    /// 资源锁的操作者信息
    /// </summary>
    [JsonObject(MemberSerialization.OptOut)]
    public class OperatorInfo
    {
        /// <summary>
        /// 操作者ID
        /// </summary>
        public string userId { get; set; }
        /// <summary>
        /// 操作者的MAC地址
        /// </summary>
        public string macAddr { get; set; }
        /// <summary>
        /// 操作客户端的平台类型
        /// </summary>
        public string platform { get; set; }

        public OperatorInfo() { }

        /// <summary>
        /// Field-by-field copy used by Resource's copy constructor, so each copied lock entry is a
        /// separate object.
        /// </summary>
        public OperatorInfo(OperatorInfo op)
        {
            userId = op.userId;
            macAddr = op.macAddr;
            platform = op.platform;
        }
    }

    /// <summary>
    /// 版本升级提示的消息对象
    /// </summary>
    [JsonObject(MemberSerialization.OptOut)]
    public class VersionInfo
    {
        /// <summary>
        /// 记录Id (bigint)
        /// </summary>
        public string id { get; set; }

        /// <summary>
        /// 客户端平台：ios windows android...
        /// </summary>
        public string platform { get; set; }

        /// <summary>
        /// 版本号
        /// </summary>
        public string version { get; set; }

        /// <summary>
        /// 版本说明
        /// </summary>
        public string description { get; set; }

        /// <summary>
        /// 下载该版本的地址链接
        /// </summary>
        public string link { get; set; }

        /// <summary>
        /// 是否强制升级 1：强制升级
        /// </summary>
        public int forced { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        [JsonConverter(typeof(BIMModelDateConverter))]
        public DateTime createTs { get; set; }

        /// <summary>
        /// 修改时间
        /// </summary>
        [JsonConverter(typeof(BIMModelDateConverter))]
        public DateTime modifyTs { get; set; }
    }

    /// <summary>
    /// 文件校验数据
    /// </summary>
    [JsonObject(MemberSerialization.OptOut)]
    public class FileChecksum
    {
        /// <summary>
        /// Checksum record for one resource version. resStatus is kept as a raw int with no enum
        /// mapping.
        /// </summary>
        public long versionId { get; set; }

        public string resId { get; set; }

        public int resStatus { get; set; }

        public string md5 { get; set; }
    }

    /// <summary>
    /// Maps the server's versionId and resSize names onto the shorter version and size properties.
    /// </summary>
    [JsonObject(MemberSerialization.OptOut)]
    public class FileVersionInfo
    {
        /// <summary>
        /// 文件的md5
        /// </summary>
        public string md5 { get; set; }

        /// <summary>
        /// 整型，资源版本号，每有一个新的版本则在原先的基础上+1，初始为1
        /// </summary>
        [JsonProperty("versionId")]
        public int version { get; set; }

        /// <summary>
        /// 整型，资源大小
        /// </summary>
        [JsonProperty("resSize")]
        public long size { get; set; }
    }

    /// <summary>
    /// 项目对象定义。
    /// </summary>
    [JsonObject(MemberSerialization.OptOut)]
    public class Project : IEquatable<Project>
    {
        /// <summary>
        /// 项目编号，项目ID
        /// </summary>
        public string prjId { get; set; }


        /// <summary>
        /// 项目创建时间，距离1970-1-1 00:00:00 +0000 (UTC)的秒数
        /// </summary>
        [JsonConverter(typeof(BIMModelDateConverter))]
        public DateTime createTs { get; set; }


        /// <summary>
        /// 项目修改时间，距离1970-1-1 00:00:00 +0000 (UTC)的秒数
        /// </summary>
        [JsonConverter(typeof(BIMModelDateConverter))]
        public DateTime modifyTs { get; set; }

        /// <summary>
        /// 项目名称
        /// </summary>
        public string prjTitle { get; set; }

        /// <summary>
        /// 项目原始名称，仅用于本地显示，不参与序列化
        /// </summary>
        [JsonIgnore]
        public string prjTitleOriginal { get; set; }

        /// <summary>
        /// 项目状态
        /// </summary>
        public ProjectStatus prjStatus { get; set; }

        /// <summary>
        /// 封面地址
        /// </summary>
        public string prjImg { get; set; }

        /// <summary>
        /// 项目成员，只有一个成员
        /// </summary>
        public Member memberInfo { get; set; }

        /// <summary>
        /// 项目作者信息
        /// </summary>
        public User author { get; set; }

        public long freezeStatus { get; set; }
        public long hiddenStatus { get; set; }

        /// <summary>
        /// 企业Id
        /// </summary>
        /// <value>The ent identifier.</value>
        public string enpId { get; set; }

        /// <summary>
        /// 样板项目标识  1:样板项目;  0: 非样板项目
        /// </summary>
        public int isSample { get; set; }

        /// <summary>
        /// 企业信息，程序内部取回时添加不进项目信息中。
        /// </summary>
        [JsonIgnore]
        public EnterpriseInfo enpInfo { get; set; }

        /// <summary>
        /// Not serialized. This is set locally when a project's directory tree has been loaded, and
        /// its presence alone decides fullTree.
        /// </summary>
        [JsonIgnore]
        public Resource resource { get; set; }

        [JsonIgnore]
        public bool fullTree { get { return resource != null; } }	// 是否记录了完整的目录信息
        /// <summary>
        /// Projects compare by prjId alone, so two objects with different titles, status or trees
        /// count as equal when their IDs match.
        /// </summary>
        bool IEquatable<Project>.Equals(Project other)
        {
            return Equals(other);
        }
        /// <summary>
        /// Compares only the IDs. Two projects whose prjId are both null compare as equal.
        /// </summary>
        private bool Equals(Project other)
        {
            return prjId == other.prjId;
        }

        /// <summary>
        /// 项目全称根据项目名与ID组合
        /// </summary>
        /// <returns></returns>
        public string GetFullTitle()
        {
			// A null ID is treated as empty, so the title is followed by a bare dash, for example
			// "Tower-".
			var id = prjId == null ? string.Empty : prjId;
			// Prefers prjTitleOriginal when it is non-empty, then appends the last six ID
			// characters in upper case. For example, title "Tower" with ID "5f3a9c12ab" gives
			// "Tower-9C12AB", and an ID shorter than six characters such as "ab1" is used whole,
			// giving "Tower-AB1".
			return $"{(string.IsNullOrEmpty(prjTitleOriginal) ? prjTitle : prjTitleOriginal)}-{(id.Length < 6 ? id.ToUpper() : $"{id.Substring(id.Length - 6)}".ToUpper())}";
		}
    }

    /// <summary>
    /// 项目资源角色。
    /// </summary>
    [JsonObject(MemberSerialization.OptOut)]
    public class ProjectResRole
    {
        /// <summary>
        /// 资源角色标准。
        /// 1:项目发布者
        /// 2:资源管理者
        /// 3:资源参与者
        /// </summary>
        public int roleCd { get; set; }

        /// <summary>
        /// 角色表中的ID,项目中使用不受约束
        /// </summary>
        public int roleId { get; set; }
    }

    /// <summary>
    /// 资源信息。
    /// </summary>
    [JsonObject(MemberSerialization.OptOut)]
    public class SResourceInfo
    {
        /// <summary>
        /// 资源版本描述（例如："version 2014-09-07"）
        /// </summary>
        public string version { get; set; }

        /// <summary>
        /// 资源数据指纹
        /// </summary>
        public string data { get; set; }

        /// <summary>
        /// 角色CD。
        /// -1:禁止访问
        /// 1:项目发布者
        /// 2:资源管理者
        /// 3:资源参与者
        /// </summary>
        public string prjRoleCd { get; set; }

        /// <summary>
        /// 角色ID。
        /// </summary>
        public string prjRoleId { get; set; }
    }

    /// <summary>
    /// 用于平铺显示列表的精简Resource类
    /// 成员的定义参考Resource基类
    /// </summary>
    [JsonObject(MemberSerialization.OptOut)]
    public class SResource
    {
        /// <summary>
        /// Column names shared by every CSV-built SResource, set by parseCSVKeys. The position of
        /// each name must match the position of its value in every row.
        /// </summary>
        private static string[] csvKeys;

        [JsonProperty("resId")]
        public virtual string resId { get; set; }
        public virtual string pResId { get; set; }
        [JsonProperty("resName")]
        public virtual string resName { get; set; }
        [JsonProperty("resType")]
        public ResourceType resType { get; set; }
        /// <summary>
        /// The server's resSize field is exposed as size, and the CSV path fills it from column s.
        /// </summary>
        [JsonProperty("resSize")]
        public virtual long size { get; set; }

        /// <summary>
        /// 资源审批状态
        /// </summary>
        [JsonProperty("antispamStatus")]
        public ResourceAntiSpamStatus antispamStatus { get; set; }

        /// <summary>
        /// 锁定了资源的操作目标列表
        /// </summary>
        /// <value>The locked operators.</value>
        public virtual IList<OperatorInfo> lockedOperators { get; set; }

        /// <summary>
        /// 锁定资源的操作目标
        /// </summary>
        /// <value>The locked operator.</value>
        [JsonIgnore]
        public OperatorInfo lockedOperator
        {
            // Only the first entry of lockedOperators counts as the lock holder. Null is returned
            // when the list is null or empty.
            get
            {
                if (lockedOperators != null && lockedOperators.Count >= 1)
                {
                    return lockedOperators[0];
                }
                return null;
            }
        }

        /// <summary>
        /// These three accessors read through lockedOperator, so they are null together whenever no
        /// lock entry exists.
        /// </summary>
        [JsonIgnore]
        public string locker { get { return lockedOperator == null ? null : lockedOperator.userId; } }

        [JsonIgnore]
        public string lockerMac { get { return lockedOperator == null ? null : lockedOperator.macAddr; } }

        [JsonIgnore]
        public string lockerPlatform { get { return lockedOperator == null ? null : lockedOperator.platform; } }

        /// <summary>
        /// Virtual so that Resource can attach its date converter. In the CSV path these hold the
        /// shifted tick values set by the constructor.
        /// </summary>
        public virtual long localModifyTs { get; set; }
        public virtual long localCreateTs { get; set; }

        /// <summary>
        /// 角色CD。
        /// -1:禁止访问
        /// 1:项目发布者
        /// 2:资源管理者
        /// 3:资源参与者
        /// </summary>
        public virtual int roleCd { get; set; }
        /// <summary>
        /// Resource overrides this to read and write versionId, so for a tree node version and
        /// versionId are the same value.
        /// </summary>
        public virtual int version { get; set; }

        [JsonProperty("md5")]
        public virtual string md5 { get; set; }

        /// <summary>
        /// 初始化一个SResource对象
        /// 如果资源结构变化，修改此初始化函数
        /// </summary>
        public SResource()
        {
        }

        /// <summary>
        /// Creates a SResource object from a CSV string
        /// </summary>
        /// <param name="csv"></param>
        public SResource(string csv)
        {
            // Rejects null or empty rows before parsing. An empty row would otherwise still yield
            // one empty field.
            if (string.IsNullOrEmpty(csv))
            {
                throw new Exception("csv string empty.");
            }
            var values =  new List<string>(parseCSVValue(csv));
            // A row must yield exactly one value per key. A row with an extra unquoted comma, or a
            // trailing comma that adds an empty last field, fails here.
            if (csvKeys.Length != values.Count)
            {
                throw new Exception("csv string partial count error");
            }

            // Pairs keys and values by position. A key that appears twice in the header makes
            // Dictionary.Add throw.
            Dictionary<string, string> di = new Dictionary<string, string>();
            for (var i = 0; i < csvKeys.Length; i++)
            {
                di.Add(csvKeys[i], values[i]);
            }

            // Each field is read by its short column key. All of r, p, n, t, s, a, lm, lc, rc, v,
            // m and lo must be present in the header, or GetStringValue throws for the first one
            // missing.
            resId = GetStringValue(di, "r");
            pResId = GetStringValue(di, "p");
            resName = GetStringValue(di, "n");
            // The casts do not check the number against the enum, so an undefined value such as 99
            // is kept as that raw value.
            resType = (ResourceType)GetIntValue(di, "t");
            size = GetInt64Value(di, "s");
            antispamStatus = (ResourceAntiSpamStatus)GetIntValue(di, "a");
            localModifyTs = GetInt64Value(di, "lm");
            // A non-zero time is shifted by dt_1970, the DateTime tick count of 1970-01-01 UTC, so
            // a count taken from the Unix epoch becomes one taken from DateTime's zero. A value of
            // 10 becomes 621355968000000010, while 0 stays 0 to mean no time.
            localModifyTs = localModifyTs == 0 ? 0 : (localModifyTs + dt_1970);
            localCreateTs = GetInt64Value(di, "lc");
            localCreateTs = localCreateTs == 0 ? 0 : (localCreateTs + dt_1970);
            roleCd = GetIntValue(di, "rc");
            version = GetIntValue(di, "v");
            md5 = GetStringValue(di, "m");

            // A list is always created, so the lock accessors never see null on a CSV-built
            // record.
            lockedOperators = new List<OperatorInfo>();
            // Lock entries are separated by '|'. An empty lo column splits into a single empty
            // entry, which the length check then skips, leaving the list empty.
            var ops = GetStringValue(di, "lo").Split('|');
            if (ops != null && ops.Length > 0)
            {
                foreach (var lock_str in ops)
                {
                    string[] op = lock_str.Split(new char[] { ';' });
                    // Entries with fewer than three ';' parts are dropped silently. Parts beyond
                    // the third are ignored, so "u1;aa:bb;win;x" still yields user u1, MAC aa:bb
                    // and platform win.
                    if (op.Length >= 3)
                    {
                        lockedOperators.Add(new OperatorInfo { userId = op[0], macAddr = op[1], platform = op[2] });
                    }
                }
            }
        }

        /// <summary>
        /// 从CSV中获取int型数据，如果S_Resource结构修改时修改此函数
        /// <param name="values"></param>
        /// <param name="fieldName"></param>
        /// <returns></returns>
        /// </summary>
        private static int GetIntValue(IDictionary<string, string> values, string fieldName)
        {
            // Blank or whitespace-only text maps to 0. Other text goes through Convert.ToInt32,
            // which throws on non-numeric input or on a value outside the int range.
            string value = GetStringValue(values, fieldName);
            if (StringHelper.IsNullOrWhiteSpace(value))
            {
                return 0;
            }
            return Convert.ToInt32(value);
        }

        /// <summary>
        /// 从CSV中获取long型数据，如果S_Resource结构修改时修改此函数
        /// <param name="values"></param>
        /// <param name="fieldName"></param>
        /// <returns></returns>
        /// </summary>
        private static long GetInt64Value(IDictionary<string, string> values, string fieldName)
        {
            // Same rules as GetIntValue but for the long range, which the size and time columns
            // need.
            string value = GetStringValue(values, fieldName);
            if (StringHelper.IsNullOrWhiteSpace(value))
            {
                return 0;
            }
            return Convert.ToInt64(value);
        }

        /// <summary>
        /// 从CSV中获取string数据，如果S_Resource结构修改时修改此函数
        /// <param name="values"></param>
        /// <param name="fieldName"></param>
        /// <returns></returns>
        /// </summary>
        private static string GetStringValue(IDictionary<string, string> values, string fieldName)
        {
            string value;
            // A missing key throws ArgumentException with the key as the parameter name, which
            // names the absent column. Present but empty values are returned as they are.
            if (!values.TryGetValue(fieldName, out value))
            {
                throw new System.ArgumentException("缺少参数", fieldName);
            }

            return value;
        }

        /// <summary>
        /// Set the CSV keys
        /// </summary>
        /// <param name="key"></param>
        public static void parseCSVKeys(string key)
        {
			// Must be called before any SResource(string) construction. Calling it again replaces
			// the column order for all later rows.
			csvKeys = key.Split(new char[] { ',' });
        }

        /// <summary>
        /// Splits one row lazily into fields. A quoted field may contain commas but ends at the
        /// next quote, since doubled quotes are not unescaped. Tracing a,"b,c",d gives a, then b,c,
        /// then d.
        /// </summary>
        private static IEnumerable<String> parseCSVValue(String value)
        {
            int commaIndex = 0;
            // Using <= rather than < lets a row ending in a comma produce a final empty field. For
            // example, "a," yields a and then an empty string.
            while (commaIndex <= value.Length)
            {
                char type = '\0';
                int iQ = value.IndexOf('"', commaIndex);
                int iC = value.IndexOf(',', commaIndex);

                // A quote is taken as the start of a field only when it comes before the next
                // comma. With no comma left, the rest of the row is the last field, quoted when
                // it starts with a quote.
                if (iQ < 0 && iC >= 0)
                {
                    type = value[iC];
                }
                else if (iC < 0)
                {
                    // With no comma left, the rest of the row is the last field. It is read as
                    // quoted only when a quote sits exactly at the current position.
                    type = iQ == commaIndex ? '"' : '\0';
                }
                else
                {
                    type = iQ < iC ? '"' : ',';
                }

                if (type == '"')
                {
                    // Skips the opening quote at commaIndex and takes the text up to the next
                    // quote. In a,"b,c",d the field runs from index 3 to the quote at 6, giving
                    // b,c.
                    int fieldEnd = value.IndexOf('"', commaIndex + 1);
                    var field =  value.Substring(commaIndex + 1, fieldEnd - commaIndex - 1);
                    // Adding 2 steps over the closing quote and the comma that follows it, so the
                    // next field starts at index 8 in the example.
                    commaIndex = fieldEnd + 2;
                    yield return field;
                }
                else if (type == ',')
                {
                    // An unquoted field runs from the current position to the next comma, and the
                    // scan resumes just after that comma.
                    int fieldEnd = value.IndexOf(',', commaIndex);
                    var field =  value.Substring(commaIndex, fieldEnd - commaIndex);
                    commaIndex = fieldEnd + 1;
                    yield return field;
                }
                else
                {
                    // The last unquoted field takes the rest of the row. Moving commaIndex past
                    // Length then ends the loop.
                    int fieldEnd = value.Length;
                    var field =  value.Substring(commaIndex, fieldEnd - commaIndex);
                    commaIndex = fieldEnd + 1;
                    yield return field;
                }
            }
        }

        /// <summary>
        /// Tick count of the Unix epoch, added to the CSV local times. Static initializers run
        /// before any constructor, so it is ready when first used.
        /// </summary>
        private static readonly long dt_1970 = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).Ticks;
    }

    /// <summary>
    /// 资源树对象。
    /// </summary>
    [JsonObject(MemberSerialization.OptOut)]
    public class Resource : SResource, IEnumerable<Resource>, System.Collections.IEnumerable, IEquatable<Resource>
    {
        /// <summary>
        /// 项目Id
        /// </summary>
        [JsonProperty("prjId")]
        public string prjId { get; set; }

        /// <summary>
        /// Resource is a tree node that adds server metadata and children to the flat SResource
        /// fields. The JSON parent ID is stored in the private _pResId, and the public pResId is
        /// JsonIgnore.
        /// </summary>
        [JsonProperty("prsId")]
        public string prsId { get; set; }

        /// <summary>
        /// 父资源Id。
        /// </summary>
        [JsonProperty("pResId")]
        private string _pResId { get; set; }

        /// <summary>
        /// 重载类型转换过程，当父资源ID为""时转换为项目ID
        /// </summary>
        /// <value></value>
        [JsonIgnore]
        public override string pResId
        {
            // An empty parent ID marks a top-level resource and reads back as the project ID,
            // while null stays null. For example, _pResId "" with prjId "P1" reads as "P1".
            get
            {
                return _pResId == "" ? prjId : _pResId;
            }
            set
            {
                _pResId = value;
            }
        }

        /// <summary>
        /// 版本ID
        /// </summary>
        [JsonProperty("versionId")]
        public int versionId { get; set; }

        /// <summary>
        /// Redirects the base version property to versionId, so only versionId holds data. The JSON
        /// key versionId is therefore read and written once.
        /// </summary>
        public override int version
        {
            get
            {
                return versionId;
            }
            set
            {
                versionId = value;
            }
        }

        /// <summary>
        /// 任务ID
        /// </summary>
        [JsonProperty("jobId")]
        public string jobId { get; set; }

        [JsonProperty("resExtension")]
        public string resExtension { get; set; }

        /// <summary>
        /// 子目录文件夹数。
        /// </summary>
        [JsonProperty("childFolderCnt")]
        public int childFolderCnt { get; set; }

        /// <summary>
        /// 子目录文件数。
        /// </summary>
        [JsonProperty("childFileCnt")]
        public int childFileCnt { get; set; }

        /// <summary>
        /// 目录全路径
        /// </summary>
        [JsonProperty("path")]
        public string path { get; set; }

        /// <summary>
        /// 目录全路径
        /// </summary>
        [JsonProperty("pathId")]
        public string pathId { get; set; }

        /// <summary>
        /// 树深度。
        /// </summary>
        [JsonProperty("deep")]
        public int deep { get; set; }

        /// <summary>
        /// 资源排序。
        /// </summary>
        [JsonProperty("resOrd")]
        public int resOrd { get; set; }

        /// <summary>
        /// 资源颜色。
        /// </summary>
        [JsonProperty("resColor")]
        public string resColor { get; set; }

        /// <summary>
        /// 资源图片链接。
        /// </summary>
        [JsonProperty("resImage")]
        public string resImage { get; set; }

        /// <summary>
        /// 服务器资源创建时间。
        /// </summary>
        [JsonProperty("createTs")][JsonConverter(typeof(BIMModelDateConverter))]
        public DateTime createTs { get; set; }

        /// <summary>
        /// 服务器资源修改时间。
        /// </summary>
        [JsonProperty("modifyTs")][JsonConverter(typeof(BIMModelDateConverter))]
        public DateTime modifyTs { get; set; }

        /// <summary>
        /// 资源的子资源列表。
        /// </summary>
        [JsonProperty(NullValueHandling=NullValueHandling.Ignore)]
        public IList<Resource> childrenResources { get; set; }

        /// <summary>
        /// 目录全路径序列。
        /// </summary>
        [JsonProperty("paths")]
        public IList<ResourcePath> paths { get; set; }

        /// <summary>
        /// 最后操作人的info（userid、realname）
        /// </summary>
        [JsonProperty("lastOptUser")]
        public UserInfoTiny lastOptUser { get; set; }

        /// <summary>
        /// 项目名称。
        /// </summary>
        public string prjTitle { get; set; }

        /// <summary>
        /// 资源角色
        /// </summary>
        [JsonProperty("resRole")]
        public ResourceRole resRole { get; set; }

        /// <summary>
        /// The role code is read from resRole and is 0 when no role is attached. Code that reads
        /// roleCd on a Resource sees this, not the base field.
        /// </summary>
        public override int roleCd { get { return resRole == null ? 0 : resRole.roleCd; } }
        /// <summary>
        /// Overridden so Resource holds its own list, which the constructors fill instead of
        /// relying on the base class.
        /// </summary>
        public override IList<OperatorInfo> lockedOperators { get; set; }

        /// <summary>
        /// 本地修改时间毫秒计量，距离1970-1-1 00:00:00 +0000 (UTC)的毫秒数
        /// </summary>
        [JsonProperty("localModifyTs")][JsonConverter(typeof(BIMNanoDateConverter))]
        public override long localModifyTs { get; set; }

        /// <summary>
        /// 本地创建时间毫秒计量，距离1970-1-1 00:00:00 +0000 (UTC)的毫秒数
        /// </summary>
        [JsonProperty("localCreateTs")][JsonConverter(typeof(BIMNanoDateConverter))]
        public override long localCreateTs { get; set; }

        /// <summary>
        /// Both accessors expect lockedOperators to be a list, as the constructors make it. An
        /// empty list gives null.
        /// </summary>
        public string LockMan { get { return lockedOperators.Count == 0 ? null : lockedOperators.First().userId; } }
        public string LockMac { get { return lockedOperators.Count == 0 ? null : lockedOperators.First().macAddr; } }

        /// <summary>
        /// Initializes a new instance of the <see cref="RALRITIA.Connection.Resource"/> class.
        /// </summary>
        public Resource()
        {
            // Starts with an empty lock list so LockMan and LockMac can read Count without a null
            // check.
            lockedOperators = new List<OperatorInfo>();
        }

        /// <summary>
        /// 拷贝构造函数
        /// </summary>
        /// <param name="res">Res.</param>
        public Resource(Resource res)
        {
            // Copies scalar and string fields directly. roleCd is not copied because it is derived
            // from resRole.
            resId = res.resId;
            prjId = res.prjId;
            prsId = res.prsId;
            // Reads through the public pResId getter, so a source with an empty parent ID stores
            // the resolved project ID in the copy, not "".
            _pResId = res.pResId;
            resName = res.resName;
            resType = res.resType;
            versionId = res.versionId;
            jobId = res.jobId;
            resExtension = res.resExtension;
            childFileCnt = res.childFileCnt;
            childFolderCnt = res.childFolderCnt;
            size = res.size;
            path = res.path;
            pathId = res.pathId;
            deep = res.deep;
            resOrd = res.resOrd;
            resColor = res.resColor;
            resImage = res.resImage;
            createTs = res.createTs;
            modifyTs = res.modifyTs;
            localCreateTs = res.localCreateTs;
            localModifyTs = res.localModifyTs;
            antispamStatus = res.antispamStatus;
            prjTitle = res.prjTitle;
            md5 = res.md5;
            // UserInfoTiny is a class and is assigned by reference here, so the copy and the
            // source share the same last-operator object.
            lastOptUser = res.lastOptUser;
            // A missing resRole, paths or childrenResources stays missing in the copy; the source
            // must have lockedOperators set. Children are copied one by one down the whole tree.
            resRole = res.resRole == null ? null : new ResourceRole(res.resRole);

            if (res.paths != null)
            {
                paths = new List<ResourcePath>();
                foreach (ResourcePath path in res.paths)
                {
                    paths.Add(new ResourcePath(path));
                }
            }

            lockedOperators = new List<OperatorInfo>();
            // Each lock entry is copied into a new OperatorInfo, so changing a lock on the copy
            // leaves the source unchanged.
            foreach (OperatorInfo op in res.lockedOperators)
            {
                lockedOperators.Add(new OperatorInfo(op));
            }

            if (res.childrenResources != null)
            {
                // The recursive call copies every descendant, so the cost grows with the whole
                // subtree, not just the direct children.
                childrenResources = new List<Resource>();
                foreach (Resource child in res.childrenResources)
                {
                    childrenResources.Add(new Resource(child));
                }
            }
        }

        /// <summary>
        /// 通过ID，直接返回当前资源下的子节点在children中保存的资源对象
        /// <param name="resId"></param>
        /// </summary>
        public Resource this[String resId]
        {
            // Linear search of direct children only, returning the first child whose resId
            // matches. Grandchildren are not searched, and null is returned when there are no
            // children.
            get
            {
                if (childrenResources != null)
                {
                    foreach (Resource child in childrenResources)
                    {
                        if (child.resId == resId)
                        {
                            return child;
                        }
                    }
                }
                return null;
            }
        }
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
        public IEnumerator<Resource> GetEnumerator()
        {
            // Walks direct children only, not the whole subtree. childrenResources must be set by
            // the time the enumeration is first advanced.
            foreach (Resource child in childrenResources)
            {
                yield return child;
            }
        }

        /// <summary>
        /// Routes IEquatable to the public Equals, which compares identity only and ignores version
        /// and children.
        /// </summary>
        bool IEquatable<Resource>.Equals(Resource other)
        {
            return Equals(other);
        }

        /// <summary>
        /// 判断当前对象是否与另一个对象是同一个资源（不一定时同一个版本）
        /// 判断的依据是线上资源的生成ID而非本地的生成ID（内容和版本相同但线上不存在仍然为FALSE）
        /// <param name="other"></param>
        /// </summary>
        public bool Equals(Resource other)
        {
            // A resource with no project ID matches nothing. Otherwise both sides must name the
            // same project.
            if (string.IsNullOrEmpty(prjId) || prjId != other.prjId)
            {
                return false;
            }

            // An empty resId on this side matches any resource in the same project. For example,
            // {P1, ""} equals {P1, "r9"}, but {P1, "r9"} does not equal {P1, ""}, because "r9"
            // differs from "".
            if (!string.IsNullOrEmpty(resId) && resId != other.resId)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 判断当前对象是否与另一个对象如果是指同一个资源（而非缓冲区资源）则同时判断版本是否相等
        /// <param name="other"></param>
        /// </summary>
        public bool VersionEquals(Resource other)
        {
            if (!Equals(other))
            {
                return false;
            }

            // Once identity matches, only versionId decides. md5, size and times are not compared.
            return versionId == other.versionId;
        }

        /// <summary>
        /// 判断某个资源的指定版本的完整信息是否与另一个资源相同
        /// 判断包含了资源的版本以及子资源（根据子目录的情况进行递归判断）
        /// </summary>
        public bool FullEquals(Resource other)
        {
            // The subtree check builds on VersionEquals, so every node in it must pass the same
            // project, resource and version tests.
            if (!VersionEquals(other))
            {
                return false;
            }

            // A node with a null child list and a node with an empty list are treated as
            // different.
            if (childrenResources == null && other.childrenResources != null)
            {
                return false;
            }
            if (childrenResources != null && other.childrenResources == null)
            {
                return false;
            }
            if (childrenResources != null && other.childrenResources != null)
            {
                // Equal counts are required, but matching is not one to one. Each child needs only
                // some equal partner, so children [A, A] match [A, B] when A equals A.
                if (childrenResources.Count != other.childrenResources.Count)
                {
                    return false;
                }
                foreach (Resource res in childrenResources)
                {
                    bool found = false;
                    // The inner loop keeps scanning after a match, so each level costs one
                    // FullEquals call per pair of children.
                    foreach (Resource other_res in other.childrenResources)
                    {
                        if (res.FullEquals(other_res))
                        {
                            found = true;
                        }
                    }
                    if (!found)
                    {
                        return false;
                    }
                }
            }

            return true;
        }
    }

    /// <summary>
    /// Request for a patch upload token. It is sent with every member, and patchVersionFrom marks
    /// the version the patch starts from.
    /// </summary>
    [JsonObject(MemberSerialization.OptOut)]
    public class PatchTokenRequest
    {
		public string prjId { get; set; }
		public string resId { get; set; }
		public string pResId { get; set; }
		public long resSize { get; set; }
		public long patchVersionFrom { get; set; }
    }
}
