/*
 * Wraps a REST backend in synchronous, typed calls for projects, resources, files, approvals,
 * signatures, logs, templates and apps. Nearly every method runs one pipeline. It collects the
 * arguments into a Dictionary<string,string> and resolves the endpoint through the nested API
 * class. It then writes a RequestLog, sends through NBSessionHelper.CreateSyncTask, writes a
 * ResponseLog tied to that request log, and decodes with NBSessionHelper.getResult or, for void
 * calls, checkResult. Typed parameter objects reach that dictionary through a JSON round trip,
 * done inline or via InternalRequest. GetSResources, GetUnsignedList and QuerySignatures add
 * client-side parsing, enrichment and batching.
 */
namespace RALRITIA.Connection
{
    using FrameworkPatch.Linq;
    using System;
    using System.Collections.Generic;
    using RALRITIA.Common;

    using System.IO;
    using System.Text;
    using Newtonsoft.Json;

    using RestSharp;

    using Method = RestSharp.Method;

    /// <summary>
    /// Holds nothing but compile-time constants, so calls do not affect each other through this
    /// object. GetUnsignedList is the only public method that calls another public one
    /// (GetProjects), so it can cost two requests.
    /// </summary>
    public class NBSession : INBSession
    {
        /// <summary>
        /// Endpoint name segments only: API.ToString puts the version and platform in front. For
        /// example, "template/single-token" with v1 and pc becomes
        /// /v1/api/pc/template/single-token. Each constant is wrapped by a static property of the
        /// nested API class.
        /// </summary>
        private const string _TempleteNOSTokenAPI = "template/single-token";
        private const string _TempleteUploadAPI = "template/upload";
        private const string _TempleteInfoAPI = "template/info";
        /// <summary>
        /// Unlike the other names here, this one is paired with a null platform, so its route has
        /// no /pc segment: /v1/api/view/dwg.
        /// </summary>
        private const string _TempletePreviewAPI = "view/dwg";

        private const string _GetSResourcesAPI = "project/resource/all";
        private const string _GetFileHistoryAPI = "project/file/version/list";
        private const string _GetProjectsAPI = "project/all";
        /// <summary>
        /// This name is served under version v1.1 rather than v1, so the full route is
        /// /v1.1/api/pc/project/resource.
        /// </summary>
        private const string _GetResourcesAPI = "project/resource";
        private const string _CreateFolderAPI = "project/resource/create";
        private const string _LockResourceAPI = "project/resource/lock";
        private const string _UnlockResourceAPI = "project/resource/unlock";
        private const string _MoveResourceAPI = "project/resource/move";
        private const string _RenameResourceAPI = "project/resource/rename";
        private const string _DeleteResourceAPI = "project/resource/delete";
        private const string _ProjectSizeAPI = "project/size";
        private const string _NOSFileTokenAPI = "project/file/single-token";
        private const string _UploadFileAPI = "project/file/upload";
        private const string _GetFileURLAPI = "project/file/download";
        private const string _GetFileChecksumAPI = "project/file/md5";
        private const string _SyncModifyTimeAPI = "project/resource/syn-localtime";
        private const string _GetPatchInfoAPI = "project/file/patch-download";
        private const string _GetLoginTokenAPI = "login/token";
        private const string _GetUserAPI = "user";
        /// <summary>
        /// Besides naming the version endpoint, this text "version" is reused as the query key for
        /// the version value in GetSResources and CheckAppVersion. Changing it changes those
        /// requests as well.
        /// </summary>
        private const string _CheckVersionAPI = "version";
        private const string _GetEnterpriseInfoAPI = "enterprise/info";
        private const string _GetProjectInfoAPI = "project/info";
        private const string _ProjectMemberAllAPI = "project/member/all";
        private const string _LogoutAPI = "user/logout";
        private const string _NOSLogTokenAPI = "logfile/single-token";
        private const string _UploadLogAPI = "logfile/upload";
        private const string _UpdateLogAPI = "logfile/update";
        private const string _HeartBeatAPI = "device/heart";
        private const string _GetYXInfoAPI = "im/get-token";
        private const string _GetSignaturesAPI = "process/signatures";
        private const string _GetUnsignedListAPI = "approval/draw-list";
        private const string _GetSignatureCountAPI = "approval/draw-cnt";
        private const string _GetApprovalDetailAPI = "process/info";
        private const string _ModifyDrawResultAPI = "process/modify-draw";
        private const string _GetApprovalFilesAPI = "process/files";
        private const string _GetApprovalBatchesAPI = "process/batches";
        private const string _GetApprovalRoleAPI = "approval/node/types";
        private const string _GetFlowProgressAPI = "process/speed";
        private const string _LoginSignToolAPI = "login/sign-in";
        private const string _LogoutSignToolAPI = "login/sign-out";
        private const string _FlowStaticsUploadAPI = "flow/external/flow-statics";

        /// <summary>
        /// This and the next constant back UploadLog(string) and GetUploadLogStatus; their clearing
        /// counterpart further down backs ClearUploadLogStatus.
        /// </summary>
        private const string _LogGatherUploadLog = "logfile/upload-log";//日志收集，上报日志
        private const string _LogGatherGetUploadStatus = "logfile/get-status";//日志收集，检测上报状态

        /// <summary>
        /// Backs GetConfig, which adds a type value to the query only when it is above zero.
        /// </summary>
        private const string _GetConfigAPI = "conf";//配置文件接口

        private const string _LogGatherClearUploadStatus = "logfile/del-status";//日志收集，清除上报状态
        private const string _ProcessUpdateFlag = "process/update-flag";//修改审批阅读状态为已阅读
        private const string _ApprovalTabRemindUpdate = "approval/tab/remind/update";//修改审批提醒是否显示状态
        private const string _GetApprovalTabRemindInfo = "approval/tab/remind/info";//获取审批提醒数量与是否显示状态
        private const string _GetUsersInProcesses = "process/speed-users";//获取审批分享时所共享的人员列表
        private const string _GetEnterpriseMemeber = "enterprise/member/enp-query";
        private const string _GetEnterpriseAll = "enterprise/all"; //获取 或 搜索 企业
        private const string _GetEnterpriseMemberPromot = "enterprise/member/promot";
        private const string _GetAppListAPI = "software/list";//获取应用列表接口
        private const string _GetAppVersionAPI = "software/version";//获取应用详情接口
        private const string _GetSoftwareEnterpriseFrameAPI = "software/frame/download";//获取应用所属企业框架下载地址接口
        private const string _GetOCRResultAPI = "process/ocr";

        // 签名API
        private const string _ModifySignatureAPI = "signature/modify";
        private const string _QuerySignaturesAPI = "signature/list";

        /// <summary>
        /// From here through _UploadFrameDataAPI, every name is called only through
        /// InternalRequest, which flattens a request object into parameters.
        /// </summary>
        private const string _PatchTokenAPI = "project/file/patch/single-token"; // 用户附件补丁文件上传token
        private const string _DownloadSigAPI = "project/file/download-sign"; // 获取签名文件信息接口
        private const string _UploadPatchAPI = "project/file/upload-patch"; // 上传批注补丁文件接口
        private const string _SigTokenAPI = "project/file/sign/single-token"; // 用户签名文件部分覆盖文件上传token
        private const string _UploadSigAPI = "project/file/upload-sign"; // 上传签名记录接口
        private const string _QueryPatchStatusAPI = "project/file/patch/status"; // 查询当前文件批注状态
        private const string _DownloadPatchAPI = "project/file/download-patch"; // 获取补丁文件信息接口
        private const string _UploadFrameDataAPI = "logfile/upload-data";// 日志中心图纸查看器数据上报接口

        private const string _UserAuthorizeInfoAPI = "user/authorize/info";//查询用户的会员权限信息
        private const string _LoginOdiAPI = "login/odi"; // 获取odi登录信息

        /// <summary>
        /// Parameterless GET. The request log is created with null parameters while sending and
        /// decoding get a fresh empty dictionary, the shape most parameterless GETs in this class
        /// share.
        /// </summary>
        public LoginOdiInfo GetLoginOdiInfo()
        {
            string API = NBSession.API.LoginOdiAPI.ToString();

            // The request is logged before it is sent, and the ResponseLog below is built from
            // this RequestLog, so each response entry is paired with its request entry.
            RequestLog reqLog = NBSessionHelper.createRequestLog(API, Method.GET, null);
            reqLog.Write();

            var response = NBSessionHelper.CreateSyncTask(API, Method.GET, new Dictionary<string, string>()) as IRestResponse;
            new ResponseLog(reqLog, response).Write();

            // getResult receives the same verb and parameters that were sent, along with the
            // response, and produces the LoginOdiInfo returned to the caller.
            return NBSessionHelper.getResult<LoginOdiInfo>(response, API, Method.GET, new Dictionary<string, string>());
        }

        /// <summary>
        /// 查询用户的会员权限信息
        /// </summary>
        public UserAuthorizeInfo GetUserAuthorizeInfo()
        {
            // Same parameterless GET shape as GetLoginOdiInfo; only the endpoint and the result
            // type UserAuthorizeInfo differ.
            string API = NBSession.API.UserAuthorizeInfoAPI.ToString();

            RequestLog reqLog = NBSessionHelper.createRequestLog(API, Method.GET, null);
            reqLog.Write();

            var response = NBSessionHelper.CreateSyncTask(API, Method.GET, new Dictionary<string, string>()) as IRestResponse;
            new ResponseLog(reqLog, response).Write();

            return NBSessionHelper.getResult<UserAuthorizeInfo>(response, API, Method.GET, new Dictionary<string, string>());
        }

        /// <summary>
        /// 获取项目成员
        /// </summary>
        /// <param name="prjId"></param>
        /// <returns></returns>
        public User[] GetProjectMember(string prjId)
        {
            // 参数判断
            NBSessionHelper.assertParameter(prjId);

            // Both keys are always present, and "self" is fixed to the string "true", so a caller
            // has no way to send it as false.
            var parameter = new Dictionary<string, string>();
            parameter.Add("prjId", prjId);
            parameter.Add("self", "true");

            string API = NBSession.API.ProjectMemberAllAPI.ToString();

            RequestLog reqLog = NBSessionHelper.createRequestLog(API, Method.GET, parameter);
            reqLog.Write();

            var response = NBSessionHelper.CreateSyncTask(API, Method.GET, parameter) as IRestResponse;
            new ResponseLog(reqLog, response).Write();

            return NBSessionHelper.getResult<User[]>(response, API, Method.GET, parameter);
        }

        /// <summary>
        /// 获取企业信息
        /// </summary>
        /// <param name="enpId"></param>
        /// <returns></returns>
        public EnterpriseInfo GetEnterpriseInfo(string enpId)
        {
            // 参数判断
            NBSessionHelper.assertParameter(enpId);

            // The enterprise id is checked by assertParameter before it is placed under enpId, the
            // same guard used for required ids across this class.
            var parameter = new Dictionary<string, string>();
            parameter.Add("enpId", enpId);

            string API = NBSession.API.GetEnterpriseInfoAPI.ToString();

            RequestLog reqLog = NBSessionHelper.createRequestLog(API, Method.GET, parameter);
            reqLog.Write();

            var response = NBSessionHelper.CreateSyncTask(API, Method.GET, parameter) as IRestResponse;
            new ResponseLog(reqLog, response).Write();

            return NBSessionHelper.getResult<EnterpriseInfo>(response, API, Method.GET, parameter);
        }

        /// <summary>
        /// 获取项目信息
        /// </summary>
        /// <param name="prjId"></param>
        /// <returns></returns>
        public Project GetPrjectInfo(string prjId)
        {
            // 参数判断
            NBSessionHelper.assertParameter(prjId);

            // Returns a single Project, the same type as the items of GetProjects, looked up by
            // its id.
            var parameter = new Dictionary<string, string>();
            parameter.Add("prjId", prjId);

            string API = NBSession.API.GetProjectInfoAPI.ToString();

            RequestLog reqLog = NBSessionHelper.createRequestLog(API, Method.GET, parameter);
            reqLog.Write();

            var response = NBSessionHelper.CreateSyncTask(API, Method.GET, parameter) as IRestResponse;
            new ResponseLog(reqLog, response).Write();

            return NBSessionHelper.getResult<Project>(response, API, Method.GET, parameter);
        }

        /// <summary>
        /// 获取配置文件
        /// </summary>
        /// <param name="type">0:全部配置 1:1号环境配置信息 2:：6号环境配置信息 3：20号环境配置信息</param>
        /// <returns></returns>
        public Config GetConfig(int type = 0)
        {
            // For type 0 or any negative value no "type" key is sent at all, leaving the server's
            // default in place; for type 2 the request carries type=2.
            var parameter = new Dictionary<string, string>();
            if (type > 0)
            {
                parameter.Add("type", type.ToString());
            }

            string api = NBSession.API.GetConfigAPI.ToString();

            RequestLog reqLog = NBSessionHelper.createRequestLog(api, Method.GET, parameter);
            reqLog.Write();

            var response = NBSessionHelper.CreateSyncTask(api, Method.GET, parameter) as IRestResponse;
            new ResponseLog(reqLog, response).Write();

            return NBSessionHelper.getResult<Config>(response, api, Method.GET, parameter);
        }

        /// <summary>
        /// Maps a verb name onto the RestSharp Method enum without regard to case, e.g. "post"
        /// gives Method.POST. A null name raises ArgumentNullException and a name matching no enum
        /// member raises ArgumentException. Call is the only user, so either error surfaces before
        /// anything is logged or sent.
        /// </summary>
        private Method GetMethod(string method)
        {
            if (method == null)
            {
                throw new ArgumentNullException("method");
            }

            // The enum names are compared against the upper-cased input, so the membership test
            // matches only enum names that are themselves upper case; Enum.Parse below is also
            // told to ignore case.
            if (!Enum.GetNames(typeof(Method)).Contains<string>(method.ToUpper()))
            {
                throw new ArgumentException("不支持该函数：" + method, "method");
            }

            return (Method)Enum.Parse(typeof(Method), method.ToUpper(), true);
        }

        /// <summary>
        /// 设置审批阅读状态
        /// </summary>
        /// <param name="prjId">项目编号</param>
        /// <param name="prsId">流程编号</param>
        /// <param name="type">阅读状态 0:表示提醒 1:表示已阅读</param>
        public void ProcessUpdateFlag(string prjId, string prsId, int type)
        {
            // The ids go into the dictionary as given, without assertParameter. The read state is
            // sent as its decimal text, e.g. 1 becomes "1".
            var parameter = new Dictionary<string, string>();
            parameter.Add("prjId", prjId);
            parameter.Add("prsId", prsId);
            parameter.Add("type", type.ToString());

            string api = NBSession.API.ProcessUpdateFlagAPI.ToString();
            RequestLog reqLog = NBSessionHelper.createRequestLog(api, Method.POST, parameter);
            reqLog.Write();
            var responses = NBSessionHelper.CreateSyncTask(api, Method.POST, parameter) as IRestResponse;
            new ResponseLog(reqLog, responses).Write();

            // No value is returned; the outcome is left to NBSessionHelper.checkResult, the
            // counterpart of getResult used by the void calls DeleteResource and LogoutSignTool as
            // well.
            NBSessionHelper.checkResult(responses, api, Method.POST, parameter);
        }
        /// <summary>
        /// 修改审批提醒是否显示状态
        /// </summary>
        /// <param name="type">状态：0 表示显示提醒(相应的资源状态变为提醒状态)，1 表示关闭提醒(相应的资源状态变为非提醒状态)</param>
        /// <returns></returns>
        public bool ApprovalTabRemindUpdate(int type)
        {
            // The int is passed through as text without range checks, so values other than the
            // documented 0 and 1 reach the server unchanged.
            var parameter = new Dictionary<string, string>();
            parameter.Add("type", type.ToString());

            string api = NBSession.API.ApprovalTabRemindUpdateAPI.ToString();
            RequestLog reqLog = NBSessionHelper.createRequestLog(api, Method.POST, parameter);
            reqLog.Write();
            var responses = NBSessionHelper.CreateSyncTask(api, Method.POST, parameter) as IRestResponse;
            new ResponseLog(reqLog, responses).Write();

            return NBSessionHelper.getResult<bool>(responses, api, Method.POST, parameter);
        }
        /// <summary>
        /// 获取审批提醒数量与是否显示状态
        /// </summary>
        /// <returns></returns>
        public ApprovalTabRemindInfo GetApprovalTabRemindInfo()
        {
            // Parameterless GET; the remind count and the visibility flag come back together in
            // one ApprovalTabRemindInfo.
            string api = NBSession.API.GetApprovalTabRemindInfoAPI.ToString();
            var reqLog = NBSessionHelper.createRequestLog(api, Method.GET, null);
            reqLog.Write();
            var responses = NBSessionHelper.CreateSyncTask(api, Method.GET, new Dictionary<string, string>()) as IRestResponse;
            new ResponseLog(reqLog, responses).Write();

            return NBSessionHelper.getResult<ApprovalTabRemindInfo>(responses, api, Method.GET, new Dictionary<string, string>());
        }

        /// <summary>
        /// 上报日志
        /// </summary>
        public UpdataLogResult UploadLog(string log)
        {
            // Sends the raw log text as the single form field "message" to logfile/upload-log. The
            // overload UploadLog(UploadLogParameter) instead targets logfile/upload with a
            // flattened object and returns a string rather than UpdataLogResult.
            NBSessionHelper.assertParameter(log);

            var parameter = new Dictionary<string, string>();
            parameter.Add("message", log);

            string api = NBSession.API.LogGatherUploadLogAPI.ToString();
            RequestLog reqLog = NBSessionHelper.createRequestLog(api, Method.POST, parameter);
            reqLog.Write();
            var responses = NBSessionHelper.CreateSyncTask(api, Method.POST, parameter) as IRestResponse;
            new ResponseLog(reqLog, responses).Write();

            return NBSessionHelper.getResult<UpdataLogResult>(responses, api, Method.POST, parameter);
        }

        /// <summary>
        /// 根据用户判断是否可以日志上传
        /// </summary>
        /// <returns></returns>
        public bool GetUploadLogStatus()
        {
            // No user id or other parameter is sent with this check; the answer is decoded as a
            // boolean.
            string api = NBSession.API.LogGatherGetUploadStatusAPI.ToString();
            var reqLog = NBSessionHelper.createRequestLog(api, Method.GET, null);
            reqLog.Write();
            var responses = NBSessionHelper.CreateSyncTask(api, Method.GET, new Dictionary<string, string>()) as IRestResponse;
            new ResponseLog(reqLog, responses).Write();

            return NBSessionHelper.getResult<bool>(responses, api, Method.GET, new Dictionary<string, string>());
        }

        /// <summary>
        /// 清除用户上传状态
        /// </summary>
        /// <returns></returns>
        public bool ClearUploadLogStatus()
        {
            // Clearing the status is done with a GET and no parameters; the decoded boolean is
            // returned.
            string api = NBSession.API.LogGatherClearUploadStatusAPI.ToString();

            var reqLog = NBSessionHelper.createRequestLog(api, Method.GET, null);
            reqLog.Write();
            var responses = NBSessionHelper.CreateSyncTask(api, Method.GET, new Dictionary<string, string>()) as IRestResponse;
            new ResponseLog(reqLog, responses).Write();

            return NBSessionHelper.getResult<bool>(responses, api, Method.GET, new Dictionary<string, string>());
        }

        /// <summary>
        /// 获取 NOS 模板上传及下载图片用的 Token
        /// </summary>
        /// <param name="parameter">模板参数，详情参见 GetNOSTemplateTokenParameters</param>
        /// <returns>如果获取图片下载的 Token，那么返回的 NOSTemplateToken 中 uploadUrl 为 NullorEmpty</returns>
        public NOSTemplateToken GetTemplateNosToken(GetNOSTemplateTokenParameters parameter)
        {
            // The parameter object is flattened through JSON: it is serialized, then read back as
            // Dictionary<string,string>, so each top-level property becomes one request field
            // under its serialized name. Numbers become their text, e.g. {"width":200} gives
            // width="200". A property holding a nested object or array makes that read fail, so
            // flattened parameter types need scalar top-level fields.
            NBSessionHelper.assertParameter(parameter);
            string s = JsonConvert.SerializeObject(parameter);
            // An empty serialization is rejected with a bare ArgumentException and a JSON null
            // with ArgumentNullException, both before anything is logged or sent; every flattening
            // block in this class repeats these two guards.
            if (string.IsNullOrEmpty(s))
            {
                throw new ArgumentException();
            }
            var paras = JsonConvert.DeserializeObject<Dictionary<string, string>>(s);
            if (paras == null)
            {
                throw new ArgumentNullException();
            }
            string API = NBSession.API.TempleteNOSTokenAPI.ToString();

            RequestLog reqLog = NBSessionHelper.createRequestLog(API, Method.POST, paras);
            reqLog.Write();

            var response = NBSessionHelper.CreateSyncTask(API, Method.POST, paras) as IRestResponse;
            new ResponseLog(reqLog, response).Write();

            return NBSessionHelper.getResult<NOSTemplateToken>(response, API, Method.POST, paras);
        }
        /// <summary>
        /// 模板上传成功后将文件信息录入到 BIM 中心
        /// </summary>
        /// <param name="parameter">模板上传参数，详情参见 TemplateUploadParameters</param>
        /// <returns>附有上传文件信息的表格化取回</returns>
        public TemplateUploadRespone TemplateUpload(TemplateUploadParameters parameter)
        {
            // Same flatten-and-post path as GetTemplateNosToken; only the endpoint and result type
            // differ.
            NBSessionHelper.assertParameter(parameter);
            string s = JsonConvert.SerializeObject(parameter);
            if (string.IsNullOrEmpty(s))
            {
                throw new ArgumentException();
            }
            var paras = JsonConvert.DeserializeObject<Dictionary<string, string>>(s);
            if (paras == null)
            {
                throw new ArgumentNullException();
            }
            string API = NBSession.API.TempleteUploadAPI.ToString();

            RequestLog reqLog = NBSessionHelper.createRequestLog(API, Method.POST, paras);
            reqLog.Write();

            var response = NBSessionHelper.CreateSyncTask(API, Method.POST, paras) as IRestResponse;
            new ResponseLog(reqLog, response).Write();

            return NBSessionHelper.getResult<TemplateUploadRespone>(response, API, Method.POST, paras);
        }
        /// <summary>
        /// 获取指定条件的模板的模板信息
        /// </summary>
        /// <param name="parameter">参数信息，详情参见 GetTemplateInfoParameters</param>
        /// <returns></returns>
        public TemplateInfo[] GetTemplateInfo(GetTemplateInfoParameters parameter)
        {
            // Same flattening as the template POST calls, but sent with GET, and the result is an
            // array of TemplateInfo.
            NBSessionHelper.assertParameter(parameter);
            string s = JsonConvert.SerializeObject(parameter);
            if (string.IsNullOrEmpty(s))
            {
                throw new ArgumentException();
            }
            var paras = JsonConvert.DeserializeObject<Dictionary<string, string>>(s);
            if (paras == null)
            {
                throw new ArgumentNullException();
            }
            string API = NBSession.API.TempleteInfoAPI.ToString();

            RequestLog reqLog = NBSessionHelper.createRequestLog(API, Method.GET, paras);
            reqLog.Write();

            var response = NBSessionHelper.CreateSyncTask(API, Method.GET, paras) as IRestResponse;
            new ResponseLog(reqLog, response).Write();

            return NBSessionHelper.getResult<TemplateInfo[]>(response, API, Method.GET, paras);
        }

        /// <summary>
        /// 获取 DWG 或 DWF 模板预览图片
        /// </summary>
        /// <param name="parameter">GetTemplateImageParameters</param>
        /// <returns></returns>
        public TemplateImage GetTemplatePreviewImage(GetTemplateImageParameters parameter)
        {
            // Flattened and posted like the other template calls, but its route is the only one
            // built with a null platform, /v1/api/view/dwg.
            NBSessionHelper.assertParameter(parameter);
            string s = JsonConvert.SerializeObject(parameter);
            if (string.IsNullOrEmpty(s))
            {
                throw new ArgumentException();
            }
            var paras = JsonConvert.DeserializeObject<Dictionary<string, string>>(s);
            if (paras == null)
            {
                throw new ArgumentNullException();
            }
            string API = NBSession.API.TempletePreviewAPI.ToString();

            RequestLog reqLog = NBSessionHelper.createRequestLog(API, Method.POST, paras);
            reqLog.Write();

            var response = NBSessionHelper.CreateSyncTask(API, Method.POST, paras) as IRestResponse;
            new ResponseLog(reqLog, response).Write();

            return NBSessionHelper.getResult<TemplateImage>(response, API, Method.POST, paras);
        }

        /// <summary>
        /// General-purpose call. The caller supplies the full route string, a verb name and the
        /// parameters, and gets the raw response body back undecoded, without getResult or
        /// checkResult.
        /// </summary>
        public string Call(String api, String method, Dictionary<string, string> parameters)
        {
            // The verb is converted first, so an unsupported name throws before any log entry is
            // written.
            Method m = GetMethod(method);

            RequestLog reqLog = NBSessionHelper.createRequestLog(api, m, parameters);
            reqLog.Write();

            var response = NBSessionHelper.CreateSyncTask(api, m, parameters) as IRestResponse;
            new ResponseLog(reqLog, response).Write();

            // Content is returned as is; this method does not inspect the status or the body.
            return response.Content;
        }
        /// <summary>
        /// Fetches a project's resource list guarded by a version. The caller passes its last known
        /// version by ref, and it is sent under the key "version". If the server answers
        /// RESOURCE_NOTCHANGED, false is returned with nothing updated. Otherwise version takes the
        /// server's value, the CSV in info.data is parsed into SResource rows, and true is
        /// returned.
        /// </summary>
        public bool GetSResources(string prjId, out List<SResource> resList, out int projectRole, ref string version)
        {
            // The outputs are set first, so both false returns hand back an empty list and role 0.
            projectRole = 0;
            resList = new List<SResource>();

            // 参数判断
            NBSessionHelper.assertParameter(prjId);

            var parameter = new Dictionary<string, string>();
            parameter.Add("prjId", prjId);
            parameter.Add(NBSession._CheckVersionAPI, version);

            string API = NBSession.API.GetSResourcesAPI.ToString();

            RequestLog reqLog = NBSessionHelper.createRequestLog(API, Method.GET, parameter);
            reqLog.Write();

            var response = NBSessionHelper.CreateSyncTask(API, Method.GET, parameter) as IRestResponse;
            new ResponseLog(reqLog, response).Write();
            // The body is parsed into a ResponseModel before decoding so its code can be checked
            // here; that model is then passed on to the getResult overload that accepts it.
            var model = ResponseModel.Create(response.Content);
            // An unchanged-resources answer is a normal outcome, not an error: it returns before
            // getResult, and version keeps the value the caller sent.
            if (model.code == BIMResponseCode.RESOURCE_NOTCHANGED)
            {
                return false;
            }
            var info = NBSessionHelper.getResult<SResourceInfo>(response, model, API, Method.GET, parameter);
            // A null decoded payload also yields false, before version or role are touched.
            if (info == null)
            {
                return false;
            }
            var split = new string[] { "\r\n" };
            // From this point the caller's version variable is replaced; if the CSV checks below
            // throw, it has already taken the server's value.
            version = info.version;
            projectRole = Convert.ToInt32(info.prjRoleCd);

            // An empty or whitespace-only data string throws a plain Exception rather than
            // returning false. Callers therefore see "no change" as false and an unusable payload
            // as an exception.
            if (string.IsNullOrEmpty(info.data) || info.data.IsNullOrWhiteSpace())
            {
                throw new Exception("csv string empty");
            }
            // Rows are split on CRLF only and blank entries are dropped. For example,
            // "h1,h2\r\n\r\na,b\r\nc,d" gives three entries, one header and two rows. Text joined
            // with bare LF would arrive as a single entry.
            string[] result = info.data.Split(split, StringSplitOptions.RemoveEmptyEntries);//split the string
            if (result == null || result.Length == 0)
            {
                throw new Exception("csv string parse error");
            }

            //resources
            SResource.parseCSVKeys(result[0]);
            // Entry 0 is the header and was handed to SResource.parseCSVKeys just above before any
            // row is constructed. Rows start at index 1, so a header-only payload returns true
            // with an empty list.
            for (int i = 1; i < result.Length; i++)
            {
                var sres = new SResource(result[i]);
                // Rows with an empty parent id are given prjId as their parent, so in this list
                // the project id stands for the root folder. CreateFolder and MoveResource use ""
                // and GetNOSFileToken uses null for the root instead.
                if (string.IsNullOrEmpty(sres.pResId))
                {
                    //the file is put in project root folder
                    sres.pResId = prjId;
                }
                resList.Add(sres);
            }
            return true;
        }

        /// <summary>
        /// 获取文件的历史记录
        /// </summary>
        /// <param name="prjId"></param>
        /// <param name="resId"></param>
        /// <returns></returns>
        public List<FileVersionInfo> GetFileHistory(string prjId, string resId)
        {
            // 参数判断
            NBSessionHelper.assertParameter(prjId);
            // Both ids are required; the version list is returned in the order decoded, with no
            // sorting here.
            NBSessionHelper.assertParameter(resId);

            var parameter = new Dictionary<string, string>();
            parameter.Add("prjId", prjId);
            parameter.Add("resId", resId);

            string API = NBSession.API.GetFileHistoryAPI.ToString();

            RequestLog reqLog = NBSessionHelper.createRequestLog(API, Method.GET, parameter);
            reqLog.Write();

            var response = NBSessionHelper.CreateSyncTask(API, Method.GET, parameter) as IRestResponse;
            new ResponseLog(reqLog, response).Write();

            return NBSessionHelper.getResult<List<FileVersionInfo>>(response, API, Method.GET, parameter);
        }

        /// <summary>
        /// 获取项目信息清单
        /// </summary>
        /// <param name="status">项目状态：0 为正常，1 为删除</param>
        /// <returns>项目信息列表</returns>
        public List<Project> GetProjects(ProjectStatus status)
        {
            // The enum is sent as its integer text, e.g. a status whose value is 1 goes out as
            // prjStatus=1.
            var parameter = new Dictionary<string, string>();
            parameter.Add("prjStatus", Convert.ToString((int)status));

            string API = NBSession.API.GetProjectsAPI.ToString();

            RequestLog reqLog = NBSessionHelper.createRequestLog(API, Method.GET, parameter);
            reqLog.Write();

            var response = NBSessionHelper.CreateSyncTask(API, Method.GET, parameter) as IRestResponse;
            new ResponseLog(reqLog, response).Write();

            return NBSessionHelper.getResult<List<Project>>(response, API, Method.GET, parameter);
        }

        /// <summary>
        /// 获取资源信息
        /// </summary>
        /// <param name="prjId">项目：全局唯一性标识</param>
        /// <param name="resId">文件夹:null or ""；file：file id；</param>
        /// <returns></returns>
        public Resource GetResourceSync(string prjId, string resId, string versionId = null)
        {
            // 参数判断
            NBSessionHelper.assertParameter(prjId);

            var parameter = new Dictionary<string, string>();
            parameter.Add("prjId", prjId);
            // resId is never sent as null: null becomes "", the value the doc comment associates
            // with folders.
            parameter.Add("resId", resId == null ? "" : resId);
            // versionId is added only when non-empty; without it no version is specified in the
            // request.
            if (!string.IsNullOrEmpty(versionId))
            {
                parameter.Add("versionId", versionId);
            }

            // This call goes to the v1.1 route defined by API.GetResourcesAPI.
            string API = NBSession.API.GetResourcesAPI.ToString();

            RequestLog reqLog = NBSessionHelper.createRequestLog(API, Method.GET, parameter);
            reqLog.Write();

            var response = NBSessionHelper.CreateSyncTask(API, Method.GET, parameter) as IRestResponse;
            new ResponseLog(reqLog, response).Write();

            return NBSessionHelper.getResult<Resource>(response, API, Method.GET, parameter);
        }

        /// <summary>
        /// Parameterless GET whose payload is decoded as a plain string token.
        /// </summary>
        public string GetLoginToken()
        {
            string API = NBSession.API.GetLoginTokenAPI.ToString();

            RequestLog reqLog = NBSessionHelper.createRequestLog(API, Method.GET, null);
            reqLog.Write();

            var response = NBSessionHelper.CreateSyncTask(API, Method.GET, new Dictionary<string, string>()) as IRestResponse;
            new ResponseLog(reqLog, response).Write();

            return NBSessionHelper.getResult<string>(response, API, Method.GET, new Dictionary<string, string>());
        }

        /// <summary>
        /// 新建文件夹
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>
        public Resource CreateFolder(CreateFolderParameter parameter)
        {
            // 参数判断
            NBSessionHelper.assertParameter(parameter);
            // The caller's object is modified in place. A null parent becomes "" (the root), and
            // resType is then forced to Folder, overwriting whatever the caller set; both changes
            // remain on the object after the call.
            if (parameter.pResId == null)
            {
                //new resource to root
                parameter.pResId = "";
            }
            parameter.resType = ResourceType.Folder;
            string s = JsonConvert.SerializeObject(parameter);
            if (string.IsNullOrEmpty(s))
            {
                throw new ArgumentException();
            }
            var paras = JsonConvert.DeserializeObject<Dictionary<string, string>>(s);
            if (paras == null)
            {
                throw new ArgumentNullException();
            }
            string API = NBSession.API.CreateFolderAPI.ToString();

            RequestLog reqLog = NBSessionHelper.createRequestLog(API, Method.POST, paras);
            reqLog.Write();

            var response = NBSessionHelper.CreateSyncTask(API, Method.POST, paras) as IRestResponse;
            new ResponseLog(reqLog, response).Write();

            return NBSessionHelper.getResult<Resource>(response, API, Method.POST, paras);
        }

        /// <summary>
        /// 锁定/解锁文件
        /// </summary>
        /// <param name="parameter"></param>
        /// <param name="lock">True 锁定文件，False 解锁文件</param>
        /// <returns>True 操作成功, False 操作失败</returns>
        public bool LockResource(ResourceParameter parameter, bool @lock)
        {
            // 参数判断
            NBSessionHelper.assertParameter(parameter);

            string s = JsonConvert.SerializeObject(parameter);
            if (string.IsNullOrEmpty(s))
            {
                throw new ArgumentException();
            }
            var paras = JsonConvert.DeserializeObject<Dictionary<string, string>>(s);
            if (paras == null)
            {
                throw new ArgumentNullException();
            }

            // One parameter object serves both directions; @lock only picks between the lock and
            // unlock endpoints, and flattening and decoding are identical.
            string API = @lock ? NBSession.API.LockResourceAPI.ToString() : NBSession.API.UnlockResourceAPI.ToString();

            RequestLog reqLog = NBSessionHelper.createRequestLog(API, Method.POST, paras);
            reqLog.Write();

            var response = NBSessionHelper.CreateSyncTask(API, Method.POST, paras) as IRestResponse;
            new ResponseLog(reqLog, response).Write();

            return NBSessionHelper.getResult<bool>(response, API, Method.POST, paras);
        }

        /// <summary>
        /// 移动资源
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>
        public Resource MoveResource(MoveParameter parameter)
        {
            // 参数判断
            NBSessionHelper.assertParameter(parameter);
            // As in CreateFolder, a null pResId is written back as "" on the caller's object,
            // targeting the root.
            if (parameter.pResId == null)
            {
                //new resource to root
                parameter.pResId = "";
            }
            string s = JsonConvert.SerializeObject(parameter);
            if (string.IsNullOrEmpty(s))
            {
                throw new ArgumentException();
            }
            var paras = JsonConvert.DeserializeObject<Dictionary<string, string>>(s);
            if (paras == null)
            {
                throw new ArgumentNullException();
            }
            // resIds is added after flattening, as the string built by resIdsToString.
            // Dictionary.Add throws ArgumentException if the flattened object already produced a
            // "resIds" key, so that property must not appear in the serialized form.
            paras.Add("resIds", parameter.resIdsToString());
            // targetResNames is sent only when non-null, as its own JSON text, e.g. a list of "a"
            // and "b" becomes the string ["a","b"]. The same duplicate-key rule applies.
            if (parameter.targetResNames != null) paras.Add("targetResNames", JsonConvert.SerializeObject(parameter.targetResNames));
            string API = NBSession.API.MoveResourceAPI.ToString();

            RequestLog reqLog = NBSessionHelper.createRequestLog(API, Method.POST, paras);
            reqLog.Write();

            var response = NBSessionHelper.CreateSyncTask(API, Method.POST, paras) as IRestResponse;
            new ResponseLog(reqLog, response).Write();

            return NBSessionHelper.getResult<Resource>(response, API, Method.POST, paras);
        }

        /// <summary>
        /// 重命名资源
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>
        public Resource RenameResource(RenameParameter parameter)
        {
            // 参数判断
            NBSessionHelper.assertParameter(parameter);

            // Flattened and posted unchanged; unlike MoveResource, no keys are added after
            // flattening.
            string s = JsonConvert.SerializeObject(parameter);
            if (string.IsNullOrEmpty(s))
            {
                throw new ArgumentException();
            }
            var paras = JsonConvert.DeserializeObject<Dictionary<string, string>>(s);
            if (paras == null)
            {
                throw new ArgumentNullException();
            }

            string API = NBSession.API.RenameResourceAPI.ToString();

            RequestLog reqLog = NBSessionHelper.createRequestLog(API, Method.POST, paras);
            reqLog.Write();

            var response = NBSessionHelper.CreateSyncTask(API, Method.POST, paras) as IRestResponse;
            new ResponseLog(reqLog, response).Write();

            return NBSessionHelper.getResult<Resource>(response, API, Method.POST, paras);
        }

        /// <summary>
        /// 删除资源
        /// </summary>
        /// <param name="parameter"></param>
        public void DeleteResource(MultiResourceParameter parameter)
        {
            // 参数判断
            NBSessionHelper.assertParameter(parameter);

            string s = JsonConvert.SerializeObject(parameter);
            if (string.IsNullOrEmpty(s))
            {
                throw new ArgumentException();
            }
            var paras = JsonConvert.DeserializeObject<Dictionary<string, string>>(s);
            if (paras == null)
            {
                throw new ArgumentNullException();
            }
            // As in MoveResource, the id list is appended separately via resIdsToString, so the
            // flattened object must not already carry a "resIds" key.
            paras.Add("resIds", parameter.resIdsToString());
            string API = NBSession.API.DeleteResourceAPI.ToString();

            RequestLog reqLog = NBSessionHelper.createRequestLog(API, Method.POST, paras);
            reqLog.Write();

            var response = NBSessionHelper.CreateSyncTask(API, Method.POST, paras) as IRestResponse;
            new ResponseLog(reqLog, response).Write();

            NBSessionHelper.checkResult(response, API, Method.POST, paras);
        }

        /// <summary>
        /// 获取项目大小
        /// </summary>
        /// <returns></returns>
        public long GetProjectSize()
        {
            // No project id is passed, so this method does not choose which project is measured.
            string API = NBSession.API.ProjectSizeAPI.ToString();

            RequestLog reqLog = NBSessionHelper.createRequestLog(API, Method.GET, null);
            reqLog.Write();

            var response = NBSessionHelper.CreateSyncTask(API, Method.GET, new Dictionary<string, string>()) as IRestResponse;
            new ResponseLog(reqLog, response).Write();
            // The payload is read as a name-to-long map and only "totalSize" is used. A missing
            // key reports 0, e.g. {"totalSize":2048} gives 2048 and {} gives 0.
            var res = NBSessionHelper.getResult<Dictionary<string, long>>(response, API, Method.GET, new Dictionary<string, string>());
            if (!res.ContainsKey("totalSize"))
            {
                return 0;
            }
            return res["totalSize"];
        }

        /// <summary>
        /// 获取用户信息
        /// </summary>
        /// <returns></returns>
        public UserInfo GetUser()
        {
            string API = NBSession.API.GetUserAPI.ToString();

            RequestLog reqLog = NBSessionHelper.createRequestLog(API, Method.GET, null);
            reqLog.Write();

            var response = NBSessionHelper.CreateSyncTask(API, Method.GET, new Dictionary<string, string>()) as IRestResponse;
            new ResponseLog(reqLog, response).Write();

            return NBSessionHelper.getResult<UserInfo>(response, API, Method.GET, new Dictionary<string, string>());
        }

        /// <summary>
        /// version must pass assertParameter, userID is sent as given, and platform is always the
        /// literal "pc".
        /// </summary>
        public VersionInfo CheckAppVersion(string version, string userID)
        {
            NBSessionHelper.assertParameter(version);

            var parameter = new Dictionary<string, string>();
            parameter.Add(NBSession._CheckVersionAPI, version);
            parameter.Add("userId", userID);
            parameter.Add("platform", "pc");
            string API = NBSession.API.CheckVersionAPI.ToString();

            RequestLog reqLog = NBSessionHelper.createRequestLog(API, Method.GET, parameter);
            reqLog.Write();

            var response = NBSessionHelper.CreateSyncTask(API, Method.GET, parameter) as IRestResponse;
            new ResponseLog(reqLog, response).Write();
            // Only decoding sits inside the try, so failures there are logged through
            // Logger.Default and turned into null. Anything thrown while building the request or
            // sending happens before it and still propagates.
            try
            {
                return NBSessionHelper.getResult<VersionInfo>(response, API, Method.GET, parameter);

            }
            catch (Exception ex)
            {
                Logger.Default.Error("CheckAppVersion", ex);
                return null;
            }
        }

        /// <summary>
        /// 登出
        /// </summary>
        /// <returns></returns>
        public bool Logout()
        {
            // Logout is a parameterless GET, and the decoded boolean is returned.
            string API = NBSession.API.LogoutAPI.ToString();

            RequestLog reqLog = NBSessionHelper.createRequestLog(API, Method.GET, null);
            reqLog.Write();

            var response = NBSessionHelper.CreateSyncTask(API, Method.GET, new Dictionary<string, string>()) as IRestResponse;
            new ResponseLog(reqLog, response).Write();

            return NBSessionHelper.getResult<bool>(response, API, Method.GET, new Dictionary<string, string>());
        }

        public NOSFileToken GetNOSFileToken(UploadChecksumParameter parameter)
        {
            // 参数判断
            NBSessionHelper.assertParameter(parameter);
            // A blank parent, or one equal to the project id, is cleared to null on the caller's
            // object before flattening, so root-level files are requested with no parent.
            // GetSResources uses the opposite convention and maps an empty parent back to prjId.
            if (StringHelper.IsNullOrWhiteSpace(parameter.pResId) || parameter.pResId == parameter.prjId)
            {
                parameter.pResId = null;
            }

            string s = JsonConvert.SerializeObject(parameter);
            if (string.IsNullOrEmpty(s))
            {
                throw new ArgumentException();
            }
            var paras = JsonConvert.DeserializeObject<Dictionary<string, string>>(s);
            if (paras == null)
            {
                throw new ArgumentNullException();
            }
            string API = NBSession.API.NOSFileTokenAPI.ToString();

            RequestLog reqLog = NBSessionHelper.createRequestLog(API, Method.POST, paras);
            reqLog.Write();

            var response = NBSessionHelper.CreateSyncTask(API, Method.POST, paras) as IRestResponse;
            new ResponseLog(reqLog, response).Write();

            return NBSessionHelper.getResult<NOSFileToken>(response, API, Method.POST, paras);
        }

        /// <summary>
        /// 文件上传
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>
        public Resource UpdateFile(UpdateFileParameter parameter)
        {
            // 参数判断
            NBSessionHelper.assertParameter(parameter);

            // Posts the flattened parameters to the project/file/upload endpoint and returns the
            // resulting Resource.
            string s = JsonConvert.SerializeObject(parameter);
            if (string.IsNullOrEmpty(s))
            {
                throw new ArgumentException();
            }
            var paras = JsonConvert.DeserializeObject<Dictionary<string, string>>(s);
            if (paras == null)
            {
                throw new ArgumentNullException();
            }
            string API = NBSession.API.UploadFileAPI.ToString();

            RequestLog reqLog = NBSessionHelper.createRequestLog(API, Method.POST, paras);
            reqLog.Write();

            var response = NBSessionHelper.CreateSyncTask(API, Method.POST, paras) as IRestResponse;
            new ResponseLog(reqLog, response).Write();

            return NBSessionHelper.getResult<Resource>(response, API, Method.POST, paras);
        }
        public NOSToken GetNOSLogToken(string fileName)
        {
            // 参数判断
            NBSessionHelper.assertParameter(fileName);

            // The log token is requested with POST and a single fileName field, unlike the file
            // token, which flattens a whole object.
            var parameter = new Dictionary<string, string>();
            parameter.Add("fileName", fileName);
            string API = NBSession.API.NOSLogTokenAPI.ToString();

            RequestLog reqLog = NBSessionHelper.createRequestLog(API, Method.POST, parameter);
            reqLog.Write();

            var response = NBSessionHelper.CreateSyncTask(API, Method.POST, parameter) as IRestResponse;
            new ResponseLog(reqLog, response).Write();

            return NBSessionHelper.getResult<NOSToken>(response, API, Method.POST, parameter);
        }
        /// <summary>
        /// Flatten-and-post to logfile/upload; the result is decoded as a plain string.
        /// </summary>
        public string UploadLog(UploadLogParameter parameter)
        {
            NBSessionHelper.assertParameter(parameter);
            string s = JsonConvert.SerializeObject(parameter);
            if (string.IsNullOrEmpty(s))
            {
                throw new ArgumentException();
            }
            var paras = JsonConvert.DeserializeObject<Dictionary<string, string>>(s);
            if (paras == null)
            {
                throw new ArgumentNullException();
            }
            string API = NBSession.API.UploadLogAPI.ToString();

            RequestLog reqLog = NBSessionHelper.createRequestLog(API, Method.POST, paras);
            reqLog.Write();

            var response = NBSessionHelper.CreateSyncTask(API, Method.POST, paras) as IRestResponse;
            new ResponseLog(reqLog, response).Write();

            return NBSessionHelper.getResult<string>(response, API, Method.POST, paras);
        }

        /// <summary>
        /// Same shape as UploadLog(UploadLogParameter), but to logfile/update.
        /// </summary>
        public string UpdateLog(UpdateLogParameter parameter)
        {
            NBSessionHelper.assertParameter(parameter);
            string s = JsonConvert.SerializeObject(parameter);
            if (string.IsNullOrEmpty(s))
            {
                throw new ArgumentException();
            }
            var paras = JsonConvert.DeserializeObject<Dictionary<string, string>>(s);
            if (paras == null)
            {
                throw new ArgumentNullException();
            }
            string API = NBSession.API.UpdateLogAPI.ToString();

            RequestLog reqLog = NBSessionHelper.createRequestLog(API, Method.POST, paras);
            reqLog.Write();

            var response = NBSessionHelper.CreateSyncTask(API, Method.POST, paras) as IRestResponse;
            new ResponseLog(reqLog, response).Write();

            return NBSessionHelper.getResult<string>(response, API, Method.POST, paras);
        }

        /// <summary>
        /// 获取文件下载URL
        /// </summary>
        /// <param name="prjId"></param>
        /// <param name="resId"></param>
        /// <param name="scenes"></param>
        /// <param name="versionId"></param>
        /// <returns></returns>
        public string GetURLOfFile(string prjId, string resId, BIMScene scenes = BIMScene.None, string scenesId = null, string versionId = null)
        {
            // 参数判断
            NBSessionHelper.assertParameter(prjId);
            NBSessionHelper.assertParameter(resId);

            var parameter = new Dictionary<string, string>();
            parameter.Add("prjId", prjId);
            parameter.Add("resId", resId);
            // scenes is sent as its integer only when above BIMScene.None, and scenesId and
            // versionId only when non-empty. With all defaults the query holds just prjId and
            // resId.
            if (scenes > BIMScene.None)
            {
                parameter.Add("scenes", ((int)scenes).ToString());
            }
            if (!string.IsNullOrEmpty(scenesId))
            {
                parameter.Add("scenesId", scenesId);
            }
            if (!string.IsNullOrEmpty(versionId))
            {
                parameter.Add("versionId", versionId);
            }

            string API = NBSession.API.GetFileURLAPI.ToString();

            RequestLog reqLog = NBSessionHelper.createRequestLog(API, Method.GET, parameter);
            reqLog.Write();

            var response = NBSessionHelper.CreateSyncTask(API, Method.GET, parameter) as IRestResponse;
            new ResponseLog(reqLog, response).Write();

            // The download address itself is the decoded string payload.
            return NBSessionHelper.getResult<string>(response, API, Method.GET, parameter);
        }

        /// <summary>
        /// 获取文件 MD5 校验值, md5:null 认为文件不存在
        /// </summary>
        /// <param name="prjId"></param>
        /// <param name="resId"></param>
        /// <returns></returns>
        public FileChecksum GetFileChecksum(string prjId, string resId)
        {
            // 参数判断
            NBSessionHelper.assertParameter(prjId);
            NBSessionHelper.assertParameter(resId);

            var parameter = new Dictionary<string, string>();
            parameter.Add("prjId", prjId);
            parameter.Add("resId", resId);

            string API = NBSession.API.GetFileChecksumAPI.ToString();

            RequestLog reqLog = NBSessionHelper.createRequestLog(API, Method.GET, parameter);
            reqLog.Write();

            var response = NBSessionHelper.CreateSyncTask(API, Method.GET, parameter) as IRestResponse;
            new ResponseLog(reqLog, response).Write();

            // The checksum object is returned without inspection, so the null-md5 case from the
            // doc comment reaches the caller unchanged.
            return NBSessionHelper.getResult<FileChecksum>(response, API, Method.GET, parameter);
        }

        /// <summary>
        /// 同步资源文件修改时间
        /// </summary>
        /// <param name="parameter"></param>
        public bool SyncResourceModifyTime(ResourceTimeParameter parameter)
        {
            // 参数判断
            NBSessionHelper.assertParameter(parameter);

            // Flatten-and-post; the boolean comes from getResult.
            string s = JsonConvert.SerializeObject(parameter);
            if (string.IsNullOrEmpty(s))
            {
                throw new ArgumentException();
            }
            var paras = JsonConvert.DeserializeObject<Dictionary<string, string>>(s);
            if (paras == null)
            {
                throw new ArgumentNullException();
            }
            string API = NBSession.API.SyncModifyTimeAPI.ToString();

            RequestLog reqLog = NBSessionHelper.createRequestLog(API, Method.POST, paras);
            reqLog.Write();

            var response = NBSessionHelper.CreateSyncTask(API, Method.POST, paras) as IRestResponse;
            new ResponseLog(reqLog, response).Write();

            return NBSessionHelper.getResult<bool>(response, API, Method.POST, paras);
        }

        /// <summary>
        /// 心跳
        /// </summary>
        /// <returns></returns>
        public bool HeartBeat()
        {
            string API = NBSession.API.HeartBeatAPI.ToString();

            // The request log gets an empty dictionary while CreateSyncTask and getResult get null
            // as the parameter map. GetYXInfo, TryLoginSignTool and LogoutSignTool use the same
            // split.
            RequestLog reqLog = NBSessionHelper.createRequestLog(API, Method.POST, new Dictionary<string, string>());
            reqLog.Write();

            var response = NBSessionHelper.CreateSyncTask(API, Method.POST, null) as IRestResponse;
            new ResponseLog(reqLog, response).Write();

            return NBSessionHelper.getResult<bool>(response, API, Method.POST, null);
        }

        public YXInfo GetYXInfo()
        {
            string API = NBSession.API.GetYXInfoAPI.ToString();

            RequestLog reqLog = NBSessionHelper.createRequestLog(API, Method.GET, new Dictionary<string, string>());
            reqLog.Write();

            var response = NBSessionHelper.CreateSyncTask(API, Method.GET, null) as IRestResponse;
            new ResponseLog(reqLog, response).Write();

            return NBSessionHelper.getResult<YXInfo>(response, API, Method.GET, null);
        }

        /// <summary>
        /// 获取签名列表接口
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>
        public List<SignatureModel> GetSignatures(ApprovalDrawParameter parameter)
        {
            // The signature list is fetched with POST carrying the flattened
            // ApprovalDrawParameter.
            NBSessionHelper.assertParameter(parameter);
            string s = JsonConvert.SerializeObject(parameter);
            if (string.IsNullOrEmpty(s))
            {
                throw new ArgumentException();
            }
            var paras = JsonConvert.DeserializeObject<Dictionary<string, string>>(s);
            if (paras == null)
            {
                throw new ArgumentNullException();
            }
            string API = NBSession.API.GetSignaturesAPI.ToString();

            RequestLog reqLog = NBSessionHelper.createRequestLog(API, Method.POST, paras);
            reqLog.Write();

            var response = NBSessionHelper.CreateSyncTask(API, Method.POST, paras) as IRestResponse;
            new ResponseLog(reqLog, response).Write();

            return NBSessionHelper.getResult<List<SignatureModel>>(response, API, Method.POST, paras);
        }

        /// <summary>
        /// 获取待审和已审列表
        /// </summary>
        /// <param name="pageType">列表类型：0:待审批 1:已审批 7:与我相关的审批</param>
        /// <param name="start"></param>
        /// <param name="limit"></param>
        /// <param name="projectId">项目 ID</param>
        /// <returns></returns>
        public ApprovalListModel GetUnsignedList(PageType pageType, int start, int limit, string projectId)
        {
            // Builds a paged query: the page type, start and limit are sent as integer text
            // without range checks, and prjId is added only when projectId is non-empty.
            var parameter = new Dictionary<string, string>();
            parameter.Add("type", ((int)pageType).ToString());
            parameter.Add("start", start.ToString());
            parameter.Add("limit", limit.ToString());
            if (!string.IsNullOrEmpty(projectId))
            {
                parameter.Add("prjId", projectId);
            }

            string API = NBSession.API.GetUnsignedListAPI.ToString();

            RequestLog reqLog = NBSessionHelper.createRequestLog(API, Method.GET, parameter);
            reqLog.Write();

            var response = NBSessionHelper.CreateSyncTask(API, Method.GET, parameter) as IRestResponse;
            new ResponseLog(reqLog, response).Write();

            var approvalListModel = NBSessionHelper.getResult<ApprovalListModel>(response, API, Method.GET, parameter);
            // Titles are filled in only when at least one approval came back, so empty pages do
            // not trigger the second request.
            if (approvalListModel != null && approvalListModel.Approvals != null && approvalListModel.Approvals.Count > 0)
            {
                // A second request fetches the normal-status project list. Approvals whose project
                // is missing from it, or when that list is null or empty, keep ProjectTitle unset.
                var projects = GetProjects(ProjectStatus.Normal);
                if (projects != null && projects.Count > 0)
                {
                    // Keys compare case-insensitively, so "P1" and "p1" match. Projects with empty
                    // ids are skipped, and on duplicate ids the first project wins: given "A"
                    // titled X then "a" titled Y, both spellings map to X.
                    Dictionary<string, Project> dic = new Dictionary<string, Project>(StringComparer.OrdinalIgnoreCase);
                    projects.ForEach(x =>
                    {
                        if (!string.IsNullOrEmpty(x.prjId) && !dic.ContainsKey(x.prjId))
                        {
                            dic.Add(x.prjId, x);
                        }
                    });
                    // The returned model itself is enumerated. Each item whose prjId is known gets
                    // that project's prjTitle, and the same model instance is returned afterwards.
                    foreach (var item in approvalListModel)
                    {
                        if (!string.IsNullOrEmpty(item.prjId) && dic.ContainsKey(item.prjId))
                        {
                            var project = dic[item.prjId];
                            item.ProjectTitle = project.prjTitle;
                        }
                    }
                }
            }
            return approvalListModel;
        }

        /// <summary>
        /// 获取个人签批图纸数量
        /// </summary>
        /// <param name="drawStatus"></param>
        /// <returns></returns>
        public int GetSignatureCount(ApprovalDrawStatus drawStatus)
        {
            // drawStatus goes out as its integer text and the count comes back as an int.
            var parameter = new Dictionary<string, string>();
            parameter.Add("drawStatus", ((int)drawStatus).ToString());

            string API = NBSession.API.GetSignatureCountAPI.ToString();

            RequestLog reqLog = NBSessionHelper.createRequestLog(API, Method.GET, parameter);
            reqLog.Write();

            var response = NBSessionHelper.CreateSyncTask(API, Method.GET, parameter) as IRestResponse;
            new ResponseLog(reqLog, response).Write();

            return NBSessionHelper.getResult<int>(response, API, Method.GET, parameter);
        }

        /// <summary>
        /// Both ids are required; the detail is decoded into a SignDetailModel.
        /// </summary>
        public SignDetailModel GetApprovalDetail(string prjId, string prsId)
        {
            // 参数判断
            NBSessionHelper.assertParameter(prjId);
            NBSessionHelper.assertParameter(prsId);

            var parameter = new Dictionary<string, string>();
            parameter.Add("prjId", prjId);
            parameter.Add("prsId", prsId);

            string API = NBSession.API.GetApprovalDetailAPI.ToString();

            RequestLog reqLog = NBSessionHelper.createRequestLog(API, Method.GET, parameter);
            reqLog.Write();

            var response = NBSessionHelper.CreateSyncTask(API, Method.GET, parameter) as IRestResponse;
            new ResponseLog(reqLog, response).Write();

            return NBSessionHelper.getResult<SignDetailModel>(response, API, Method.GET, parameter);
        }

        /// <summary>
        /// 签批图纸 (收回签批任务有专门的接口)
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>
        public bool ModifyApprovalDrawResult(ModifyApprovalDrawParameter parameter)
        {
            // 参数判断
            NBSessionHelper.assertParameter(parameter);

            string s = JsonConvert.SerializeObject(parameter);
            if (string.IsNullOrEmpty(s))
            {
                throw new ArgumentException();
            }
            var paras = JsonConvert.DeserializeObject<Dictionary<string, string>>(s);
            if (paras == null)
            {
                throw new ArgumentNullException();
            }
            string API = NBSession.API.ModifyDrawResultAPI.ToString();

            RequestLog reqLog = NBSessionHelper.createRequestLog(API, Method.POST, paras);
            reqLog.Write();

            var response = NBSessionHelper.CreateSyncTask(API, Method.POST, paras) as IRestResponse;
            new ResponseLog(reqLog, response).Write();

            return NBSessionHelper.getResult<bool>(response, API, Method.POST, paras);
        }

        /// <summary>
        /// 获取审批的图纸列表
        /// </summary>
        /// <param name="prjId">项目 ID</param>
        /// <param name="prsId">流程 ID</param>
        /// <param name="batchId"></param>
        /// <returns></returns>
        public List<Resource> GetApprovalFiles(string prjId, string prsId, string batchId)
        {
            // 参数判断
            NBSessionHelper.assertParameter(prjId);
            NBSessionHelper.assertParameter(prsId);

            var parameter = new Dictionary<string, string>();
            parameter.Add("prjId", prjId);
            parameter.Add("prsId", prsId);

            // batchId is optional and is sent only when non-empty.
            if (!string.IsNullOrEmpty(batchId))
            {
                parameter.Add("batchId", batchId);
            }

            string API = NBSession.API.GetApprovalFilesAPI.ToString();

            RequestLog reqLog = NBSessionHelper.createRequestLog(API, Method.GET, parameter);
            reqLog.Write();

            var response = NBSessionHelper.CreateSyncTask(API, Method.GET, parameter) as IRestResponse;
            new ResponseLog(reqLog, response).Write();

            var resources = NBSessionHelper.getResult<List<Resource>>(response, API, Method.GET, parameter);
            // A null decode becomes an empty list, so the loop below and the caller can iterate
            // without a null check.
            resources = resources ?? new List<Resource>();
            foreach (var item in resources)
            {
                if (!string.IsNullOrEmpty(item.path))
                {
                    // Server paths use '/', and each is rewritten with the local separator, e.g.
                    // "docs/a/b.dwg" becomes "docs\a\b.dwg" on Windows. Empty paths are left
                    // alone.
                    item.path = item.path.Replace('/', Path.DirectorySeparatorChar);
                }
            }
            return resources;
        }

        /// <summary>
        /// 获取审批角色代码及其翻译词典
        /// </summary>
        /// <returns></returns>
        public ApprovalRoleCollection GetApprovalRoleDictionary()
        {
            // One empty dictionary is shared by logging, sending and decoding.
            Dictionary<string, string> parameter = new Dictionary<string, string>();

            string API = NBSession.API.GetApprovalRoleAPI.ToString();

            RequestLog reqLog = NBSessionHelper.createRequestLog(API, Method.GET, parameter);
            reqLog.Write();

            var response = NBSessionHelper.CreateSyncTask(API, Method.GET, parameter) as IRestResponse;
            new ResponseLog(reqLog, response).Write();

            var data = NBSessionHelper.getResult<List<ApprovalRoleList>>(response, API, Method.GET, parameter);
            // The decoded list is wrapped as RoleLists without substitution, so a null decode
            // yields a collection whose RoleLists is null.
            return new ApprovalRoleCollection() { RoleLists = data };
        }

        /// <summary>
        /// 获取审批流程的进度
        /// </summary>
        /// <param name="prjId"></param>
        /// <param name="prsId"></param>
        /// <returns></returns>
        public FlowSpeed GetFlowProgress(string prjId, string prsId)
        {
            // 参数判断
            NBSessionHelper.assertParameter(prjId);
            // Both ids are required; the progress is decoded into a FlowSpeed.
            NBSessionHelper.assertParameter(prsId);

            var parameter = new Dictionary<string, string>();
            parameter.Add("prjId", prjId);
            parameter.Add("prsId", prsId);

            string API = NBSession.API.GetFlowProgressAPI.ToString();

            RequestLog reqLog = NBSessionHelper.createRequestLog(API, Method.GET, parameter);
            reqLog.Write();

            var response = NBSessionHelper.CreateSyncTask(API, Method.GET, parameter) as IRestResponse;
            new ResponseLog(reqLog, response).Write();

            return NBSessionHelper.getResult<FlowSpeed>(response, API, Method.GET, parameter);
        }

        public List<UserInfoTiny> GetUsersInProcesses(List<string> processIds)
        {
            var parameter = new Dictionary<string, string>();
            // The id list is sent as one JSON array string, e.g. ids p1 and p2 give
            // prsIds=["p1","p2"]; a null list serializes to the text "null".
            parameter.Add("prsIds", Newtonsoft.Json.JsonConvert.SerializeObject(processIds));

            string API = NBSession.API.GetUsersInProcesses.ToString();

            RequestLog reqLog = NBSessionHelper.createRequestLog(API, Method.GET, parameter);
            reqLog.Write();

            var response = NBSessionHelper.CreateSyncTask(API, Method.GET, parameter) as IRestResponse;
            new ResponseLog(reqLog, response).Write();

            return NBSessionHelper.getResult<List<UserInfoTiny>>(response, API, Method.GET, parameter);
        }

        /// <summary>
        /// POST with no parameters; the decoded boolean is returned.
        /// </summary>
        public bool TryLoginSignTool()
        {
            string API = NBSession.API.LoginSignToolAPI.ToString();

            var reqLog = NBSessionHelper.createRequestLog(API, Method.POST, new Dictionary<string, string>());
            reqLog.Write();

            var response = NBSessionHelper.CreateSyncTask(API, Method.POST, null) as IRestResponse;
            new ResponseLog(reqLog, response).Write();

            return NBSessionHelper.getResult<bool>(response, API, Method.POST, null);
        }

        public void LogoutSignTool()
        {
            string API = NBSession.API.LogoutSignToolAPI.ToString();

            var reqLog = NBSessionHelper.createRequestLog(API, Method.POST, new Dictionary<string, string>());
            reqLog.Write();

            var response = NBSessionHelper.CreateSyncTask(API, Method.POST, null) as IRestResponse;
            new ResponseLog(reqLog, response).Write();

            NBSessionHelper.checkResult(response, API, Method.POST, null);
        }

        public bool FlowStaticsUpload(List<StaticsModel> datas)
        {
            // The whole list is serialized to JSON and sent as the single field
            // externalFlowModels; a null list sends the text "null".
            string externalFlowModels = Newtonsoft.Json.JsonConvert.SerializeObject(datas);

            Dictionary<string, string> parameters = new Dictionary<string, string>();
            parameters["externalFlowModels"] = externalFlowModels;

            var API = NBSession.API.FlowStaticsUploadAPI.ToString();

            var reqLog = NBSessionHelper.createRequestLog(API, Method.POST, parameters);
            reqLog.Write();

            var response = NBSessionHelper.CreateSyncTask(API, Method.POST, parameters) as IRestResponse;
            new ResponseLog(reqLog, response).Write();

            return NBSessionHelper.getResult<bool>(response, API, Method.POST, parameters);
        }

        /// <summary>
        /// 获取企业成员
        /// </summary>
        /// <param name="param">查询参数</param>
        /// <returns></returns>
        public EnterpriseMembers GetEnterpriseMembers(EnterpriseMembersParam param)
        {
            // The six fields are copied with the indexer, so every key is present in the request
            // even when its value is null or empty.
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            parameters["enpId"] = param.enpId;
            parameters["keyWord"] = param.keyWord;
            parameters["start"] = param.start;
            parameters["pageSize"] = param.pageSize;
            parameters["turn"] = param.turn;
            parameters["orderKey"] = param.orderKey;

            var API = NBSession.API.GetEnterpriseMember.ToString();

            // The member query goes out with POST, although it only reads data.
            var reqLog = NBSessionHelper.createRequestLog(API, Method.POST, parameters);
            reqLog.Write();

            var response = NBSessionHelper.CreateSyncTask(API, Method.POST, parameters) as IRestResponse;
            new ResponseLog(reqLog, response).Write();

            return NBSessionHelper.getResult<EnterpriseMembers>(response, API, Method.POST, parameters);
        }

        /// <summary>
        /// 获取指定企业列表
        /// </summary>
        /// <param name="requestParam"></param>
        /// <returns></returns>
        public List<EnterpriseInfoNRole> GetEnterpriseAll(GetEnterpriseAllParam requestParam)
        {
            // Flattened and sent with GET, like GetEnterpriseMemberPromot below.
            NBSessionHelper.assertParameter(requestParam);

            string s = JsonConvert.SerializeObject(requestParam);
            if (string.IsNullOrEmpty(s))
            {
                throw new ArgumentException();
            }
            var paras = JsonConvert.DeserializeObject<Dictionary<string, string>>(s);
            if (paras == null)
            {
                throw new ArgumentNullException();
            }
            string API = NBSession.API.GetEnterpriseAll.ToString();

            RequestLog reqLog = NBSessionHelper.createRequestLog(API, Method.GET, paras);
            reqLog.Write();

            var response = NBSessionHelper.CreateSyncTask(API, Method.GET, paras) as IRestResponse;
            new ResponseLog(reqLog, response).Write();

            return NBSessionHelper.getResult<List<EnterpriseInfoNRole>>(response, API, Method.GET, paras);
        }

        /// <summary>
        /// 获取部门成员但不包括子部门(跟组织机构相关)
        /// </summary>
        /// <param name="requestParam"></param>
        /// <returns></returns>
        public List<UserInfoTiny> GetEnterpriseMemberPromot(EnterpriseMemberPromotParam requestParam)
        {
            NBSessionHelper.assertParameter(requestParam);

            string s = JsonConvert.SerializeObject(requestParam);
            if (string.IsNullOrEmpty(s))
            {
                throw new ArgumentException();
            }
            var paras = JsonConvert.DeserializeObject<Dictionary<string, string>>(s);
            if (paras == null)
            {
                throw new ArgumentNullException();
            }
            string API = NBSession.API.GetEnterpriseMemberPromot.ToString();

            RequestLog reqLog = NBSessionHelper.createRequestLog(API, Method.GET, paras);
            reqLog.Write();

            var response = NBSessionHelper.CreateSyncTask(API, Method.GET, paras) as IRestResponse;
            new ResponseLog(reqLog, response).Write();

            return NBSessionHelper.getResult<List<UserInfoTiny>>(response, API, Method.GET, paras);
        }

        /// <summary>
        /// Both ids are required; a null decode is replaced with an empty list.
        /// </summary>
        public List<BatchInfoDTO> GetAprrovalBatches(string prjId, string prsId)
        {
            // 参数判断
            NBSessionHelper.assertParameter(prjId);
            NBSessionHelper.assertParameter(prsId);

            var parameter = new Dictionary<string, string>();
            parameter.Add("prjId", prjId);
            parameter.Add("prsId", prsId);

            string API = NBSession.API.GetApprovalBatchesAPI.ToString();

            RequestLog reqLog = NBSessionHelper.createRequestLog(API, Method.GET, parameter);
            reqLog.Write();

            var response = NBSessionHelper.CreateSyncTask(API, Method.GET, parameter) as IRestResponse;
            new ResponseLog(reqLog, response).Write();

            return NBSessionHelper.getResult<List<BatchInfoDTO>>(response, API, Method.GET, parameter) ?? new List<BatchInfoDTO>();
        }

        /// <summary>
        /// 获取应用信息列表
        /// </summary>
        /// <param name="start">Page index</param>
        /// <param name="limit">Page size</param>
        /// <returns></returns>
        public AppListDto GetApps(int start, int limit)
        {
            // 参数判断
            NBSessionHelper.assertParameter(start);

            var parameter = new Dictionary<string, string>();
            // start below 1 is raised to 1, so 0 and -5 both request page 1; limit is sent
            // unchanged.
            parameter.Add("start", (start < 1 ? 1 : start).ToString());
            parameter.Add("limit", limit.ToString());

            string API = NBSession.API.GetAppListAPI.ToString();

            RequestLog reqLog = NBSessionHelper.createRequestLog(API, Method.GET, parameter);
            reqLog.Write();

            var response = NBSessionHelper.CreateSyncTask(API, Method.GET, parameter) as IRestResponse;
            new ResponseLog(reqLog, response).Write();
            // A null decode becomes an empty AppListDto, so callers always receive an object.
            return NBSessionHelper.getResult<AppListDto>(response, API, Method.GET, parameter) ?? new AppListDto();
        }

        /// <summary>
        /// 获取应用详情
        /// </summary>
        /// <param name="appId"></param>
        /// <param name="version"></param>
        /// <returns></returns>
        public AppDetailInfoDto GetAppDetailInfo(string appId, string version)
        {
            // 参数判断
            NBSessionHelper.assertParameter(appId);

            var parameter = new Dictionary<string, string>();
            // The app id goes out under the key "plugId".
            parameter["plugId"] = appId;
            string API = NBSession.API.GetAppVersionAPI.ToString();

            RequestLog reqLog = NBSessionHelper.createRequestLog(API, Method.GET, parameter);
            reqLog.Write();

            var response = NBSessionHelper.CreateSyncTask(API, Method.GET, parameter) as IRestResponse;
            new ResponseLog(reqLog, response).Write();

            // A null decode is replaced with a fresh AppDetailInfoDto.
            return NBSessionHelper.getResult<AppDetailInfoDto>(response, API, Method.GET, parameter) ?? new AppDetailInfoDto();
        }

        /// <summary>
        /// 获取应用所属企业框架下载地址
        /// </summary>
        /// <param name="enterpriseId"></param>
        /// <returns></returns>
        public EnterpriseFrameDto GetAppEnterpriseFrame(string enterpriseId)
        {
            // 参数判断
            NBSessionHelper.assertParameter(enterpriseId);
            var parameter = new Dictionary<string, string>();
            parameter["enpId"] = enterpriseId;
            string API = NBSession.API.GetAppEnterpriseFrameAPI.ToString();

            RequestLog reqLog = NBSessionHelper.createRequestLog(API, Method.GET, parameter);
            reqLog.Write();

            var response = NBSessionHelper.CreateSyncTask(API, Method.GET, parameter) as IRestResponse;
            new ResponseLog(reqLog, response).Write();

            // A null decode is replaced with a fresh EnterpriseFrameDto.
            return NBSessionHelper.getResult<EnterpriseFrameDto>(response, API, Method.GET, parameter) ?? new EnterpriseFrameDto();
        }

        /// <summary>
        /// 获取OCR识别结果
        /// </summary>
        /// <returns></returns>
        public OCRResult GetOCRResult(OCRParam parameter)
        {
            // 参数判断
            NBSessionHelper.assertParameter(parameter);
            
            // Flatten-and-post; OCRParam is subject to the same scalar-field rule as every
            // flattened parameter here.
            string s = JsonConvert.SerializeObject(parameter);
            if (string.IsNullOrEmpty(s))
            {
                throw new ArgumentException();
            }
            var paras = JsonConvert.DeserializeObject<Dictionary<string, string>>(s);
            if (paras == null)
            {
                throw new ArgumentNullException();
            }
            string API = NBSession.API.GetOCRResultAPI.ToString();

            RequestLog reqLog = NBSessionHelper.createRequestLog(API, Method.POST, paras);
            reqLog.Write();

            var response = NBSessionHelper.CreateSyncTask(API, Method.POST, paras) as IRestResponse;
            new ResponseLog(reqLog, response).Write();

            return NBSessionHelper.getResult<OCRResult>(response, API, Method.POST, paras);
        }

        /// <summary>
        /// 修改签章 API
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="imageBase64Data"></param>
        /// <returns></returns>
        public SignatureDto ModifySignature(string userId, string imageBase64Data)
        {
            // Only userId is asserted; the image data is stored under "snapshotImg" as given, so a
            // null image becomes a null value in the dictionary.
            NBSessionHelper.assertParameter(userId);

            var parameter = new Dictionary<string, string>();
            parameter["userId"] = userId;
            parameter["snapshotImg"] = imageBase64Data;
            string api = NBSession.API.ModifySignatureAPI.ToString();

            RequestLog reqLog = NBSessionHelper.createRequestLog(api, Method.POST, parameter);
            reqLog.Write();

            var response = NBSessionHelper.CreateSyncTask(api, Method.POST, parameter) as IRestResponse;
            new ResponseLog(reqLog, response).Write();

            return NBSessionHelper.getResult<SignatureDto>(response, api, Method.POST, parameter);
        }
        
        /// <summary>
        /// 查询企业所有成员的签章
        /// 结果可能有基于客户端的缓存机制：当前用户自己的签章请求接口不使用缓存；其他用户的签章请求接口属于选缓存
        /// </summary>
        /// <param name="userIds"></param>
        /// <returns></returns>
        public SignatureDto[] QuerySignatures(IEnumerable<string> userIds)
        {
            // Splits the ids into requests of at most 100 and concatenates the answers in request
            // order. For example, 250 ids cost three calls of 100, 100 and 50. A null or empty
            // sequence returns an empty array without any request.
            List<SignatureDto> result = new List<SignatureDto>();

            // The input is copied once, so the caller's sequence is enumerated only a single time.
            List<string> ids = new List<string>(userIds ?? new string[0]);
            List<string> batch = new List<string>();
            foreach (var item in ids)
            {
                batch.Add(item);
                // A full batch is sent at once, and the same list is then cleared and refilled.
                // QueryBatch copies the ids before use, so clearing does not touch a finished
                // request.
                if (batch.Count >= 100)
                {
                    result.AddRange(QueryBatch(batch));
                    batch.Clear();
                }
            }
            // The remainder, fewer than 100 ids, is sent last.
            if (batch.Count > 0)
            {
                result.AddRange(QueryBatch(batch));
                batch.Clear();
            }
            return result.ToArray();
        }

        /// <summary>
        /// Sends one batch with GET; a null decode contributes an empty array, so the concatenation
        /// in QuerySignatures never sees null.
        /// </summary>
        private SignatureDto[] QueryBatch(IEnumerable<string> userIds)
        {
            List<string> ids = new List<string>(userIds ?? new string[0]);

            Dictionary<string, string> parameter = new Dictionary<string, string>();
            // The ids travel as one JSON array string, e.g. u1 and u2 give userIds=["u1","u2"].
            parameter["userIds"] = JsonConvert.SerializeObject(ids.ToArray());
            string api = NBSession.API.QuerySignaturesAPI.ToString();

            RequestLog reqLog = NBSessionHelper.createRequestLog(api, Method.GET, parameter);
            reqLog.Write();
            var response = NBSessionHelper.CreateSyncTask(api, Method.GET, parameter) as IRestResponse;
            new ResponseLog(reqLog, response).Write();

            return NBSessionHelper.getResult<SignatureDto[]>(response, api, Method.GET, parameter) ?? new SignatureDto[0];
        }
        /// <summary>
        /// These thin wrappers pick the result type, verb and endpoint and pass the request object
        /// to InternalRequest. The token, signature download, patch download and patch status calls
        /// use GET; the uploads use POST.
        /// </summary>
        public NOSToken GetFileSignatureNOSToken(SigTokenRequest param)
        {
            return InternalRequest<SigTokenRequest, NOSToken>(param, Method.GET, NBSession.API.SigTokenAPI);
        }
        public bool UploadFileSignature(SigUploadRequest param)
        {
            return InternalRequest<SigUploadRequest, bool>(param, Method.POST, NBSession.API.UploadSigAPI);
        }
        public DownloadSigResponse RequestFileSignatureInfo(DownloadSigRequest param)
        {
            return InternalRequest<DownloadSigRequest, DownloadSigResponse>(param, Method.GET, NBSession.API.DownloadSigAPI);
        }
        public NOSToken GetPatchNOSToken(PatchTokenRequest param)
        {
            return InternalRequest<PatchTokenRequest, NOSToken>(param, Method.GET, NBSession.API.PatchTokenAPI);
        }
        public UploadPatchResponse UploadFilePatch(UploadPatchRequest param)
        {
            return InternalRequest<UploadPatchRequest, UploadPatchResponse>(param, Method.POST, NBSession.API.UploadPatchAPI);
        }
        public DownloadPatchResponse RequestFilePatchInfo(DownloadPatchRequest param)
        {
            return InternalRequest<DownloadPatchRequest, DownloadPatchResponse>(param, Method.GET, NBSession.API.DownloadPatchAPI);
        }
        public QueryPatchStatusResponse QueryFilePatchingStatus(QueryPatchStatusRequest param)
        {
            return InternalRequest<QueryPatchStatusRequest, QueryPatchStatusResponse>(param, Method.GET, NBSession.API.QueryPatchStatusAPI);
        }

        /// <summary>
        /// The response is decoded as a loose Dictionary&lt;string,object&gt;, and the decoded
        /// value is discarded.
        /// </summary>
        public void UploadFrameData(UploadFrameDataRequest param)
        {
            InternalRequest<UploadFrameDataRequest, Dictionary<string,object>>(param, Method.POST, NBSession.API.UploadFrameDataAPI);
        }

        /// <summary>
        /// Generic form of the flatten-send-decode pipeline. Request and Response are type
        /// parameters here, not RestSharp types; Response is the type getResult decodes into. The
        /// same assert, the two guards and the JSON round trip run first, as in the inline methods.
        /// </summary>
        private Response InternalRequest<Request, Response>(Request requestParam, Method method, API requestAPI)
        {
            NBSessionHelper.assertParameter(requestParam);

            string s = JsonConvert.SerializeObject(requestParam);
            if (string.IsNullOrEmpty(s))
            {
                throw new ArgumentException();
            }
            var paras = JsonConvert.DeserializeObject<Dictionary<string, string>>(s);
            if (paras == null)
            {
                throw new ArgumentNullException();
            }
            // The route is formatted once, so logging, sending and decoding share the same text.
            string API = requestAPI.ToString();

            RequestLog reqLog = NBSessionHelper.createRequestLog(API, method, paras);
            reqLog.Write();

            var response = NBSessionHelper.CreateSyncTask(API, method, paras) as IRestResponse;
            new ResponseLog(reqLog, response).Write();

            return NBSessionHelper.getResult<Response>(response, API, method, paras);
        }

        /// <summary>
        /// Describes one route as a version, an optional platform and a name segment. Instances
        /// cannot change after construction, and each static property below builds a new one on
        /// every access.
        /// </summary>
        public class API
        {
            public String Version { get; private set; }
            public String Platform { get; private set; }
            public String Name { get; private set; }

            public API(String version, String platform, String name)
            {
                this.Version = version;
                this.Platform = platform;
                this.Name = name;
            }

            /// <summary>
            /// Formats the route as "/" plus version plus "/api", then "/" plus platform when it is
            /// non-empty, then "/" plus name. For example, ("v1","pc","user") gives
            /// "/v1/api/pc/user" and ("v1",null,"view/dwg") gives "/v1/api/view/dwg".
            /// </summary>
            public override string ToString()
            {
                StringBuilder builder = new StringBuilder();
                builder.AppendFormat("/{0}/api", Version);
                // The platform segment is skipped for both null and "", so those two give the same
                // route.
                if (!String.IsNullOrEmpty(this.Platform))
                {
                    builder.AppendFormat("/{0}", Platform);
                }
                builder.AppendFormat("/{0}", Name);
                return builder.ToString();
            }



            /// <summary>
            /// Returns a new instance on each access, like every route property below; changing a
            /// route means editing the version or platform literal in its property.
            /// </summary>
            public static API TempleteNOSTokenAPI
            {
                get
                {
                    return new API("v1", "pc", NBSession._TempleteNOSTokenAPI);
                }
            }

            public static API TempleteUploadAPI
            {
                get
                {
                    return new API("v1", "pc", NBSession._TempleteUploadAPI);
                }
            }

            public static API TempleteInfoAPI
            {
                get
                {
                    return new API("v1", "pc", NBSession._TempleteInfoAPI);
                }
            }

            public static API TempletePreviewAPI
            {
                get
                {
                    return new API("v1", null, NBSession._TempletePreviewAPI);
                }
            }

            public static API GetSResourcesAPI
            {
                get
                {
                    return new API("v1", "pc", NBSession._GetSResourcesAPI);
                }
            }

            public static API GetFileHistoryAPI
            {
                get
                {
                    return new API("v1", "pc", NBSession._GetFileHistoryAPI);
                }
            }

            public static API GetProjectsAPI
            {
                get
                {
                    return new API("v1", "pc", NBSession._GetProjectsAPI);
                }
            }

            public static API GetResourcesAPI
            {
                //后端Api字段已修改，故增加1.1的版本号
                get
                {
                    return new API("v1.1", "pc", NBSession._GetResourcesAPI);
                }
            }

            public static API CreateFolderAPI
            {
                get
                {
                    return new API("v1", "pc", NBSession._CreateFolderAPI);
                }
            }

            public static API LockResourceAPI
            {
                get
                {
                    return new API("v1", "pc", NBSession._LockResourceAPI);
                }
            }

            public static API UnlockResourceAPI
            {
                get
                {
                    return new API("v1", "pc", NBSession._UnlockResourceAPI);
                }
            }

            public static API MoveResourceAPI
            {
                get
                {
                    return new API("v1", "pc", NBSession._MoveResourceAPI);
                }
            }

            public static API RenameResourceAPI
            {
                get
                {
                    return new API("v1", "pc", NBSession._RenameResourceAPI);
                }
            }

            public static API DeleteResourceAPI
            {
                get
                {
                    return new API("v1", "pc", NBSession._DeleteResourceAPI);
                }
            }

            public static API ProjectSizeAPI
            {
                get
                {
                    return new API("v1", "pc", NBSession._ProjectSizeAPI);
                }
            }

            public static API NOSFileTokenAPI
            {
                get
                {
                    return new API("v1", "pc", NBSession._NOSFileTokenAPI);
                }
            }

            public static API UploadFileAPI
            {
                get
                {
                    return new API("v1", "pc", NBSession._UploadFileAPI);
                }
            }

            public static API GetFileURLAPI
            {
                get
                {
                    return new API("v1", "pc", NBSession._GetFileURLAPI);
                }
            }

            public static API GetFileChecksumAPI
            {
                get
                {
                    return new API("v1", "pc", NBSession._GetFileChecksumAPI);
                }
            }

            public static API SyncModifyTimeAPI
            {
                get
                {
                    return new API("v1", "pc", NBSession._SyncModifyTimeAPI);
                }
            }

            public static API GetPatchInfoAPI
            {
                get
                {
                    return new API("v1", "pc", NBSession._GetPatchInfoAPI);
                }
            }

            public static API GetLoginTokenAPI
            {
                get
                {
                    return new API("v1", "pc", NBSession._GetLoginTokenAPI);
                }
            }

            public static API GetUserAPI
            {
                get
                {
                    return new API("v1", "pc", NBSession._GetUserAPI);
                }
            }

            public static API CheckVersionAPI
            {
                get
                {
                    return new API("v1", "pc", NBSession._CheckVersionAPI);
                }
            }

            public static API GetEnterpriseInfoAPI
            {
                get
                {
                    return new API("v1", "pc", NBSession._GetEnterpriseInfoAPI);
                }
            }

            public static API GetProjectInfoAPI
            {
                get
                {
                    return new API("v1", "pc", NBSession._GetProjectInfoAPI);
                }
            }

            public static API ProjectMemberAllAPI
            {
                get
                {
                    return new API("v1", "pc", NBSession._ProjectMemberAllAPI);
                }
            }

            public static API LogoutAPI
            {
                get
                {
                    return new API("v1", "pc", NBSession._LogoutAPI);
                }
            }

            public static API NOSLogTokenAPI
            {
                get
                {
                    return new API("v1", "pc", NBSession._NOSLogTokenAPI);
                }
            }

            public static API UploadLogAPI
            {
                get
                {
                    return new API("v1", "pc", NBSession._UploadLogAPI);
                }
            }

            public static API UpdateLogAPI
            {
                get
                {
                    return new API("v1", "pc", NBSession._UpdateLogAPI);
                }
            }

            public static API HeartBeatAPI
            {
                get
                {
                    return new API("v1", "pc", NBSession._HeartBeatAPI);
                }
            }

            public static API GetYXInfoAPI
            {
                get
                {
                    return new API("v1", "pc", NBSession._GetYXInfoAPI);
                }
            }

            public static API GetSignaturesAPI
            {
                get
                {
                    return new API("v1", "pc", NBSession._GetSignaturesAPI);
                }
            }

            public static API GetUnsignedListAPI
            {
                get
                {
                    return new API("v1", "pc", NBSession._GetUnsignedListAPI);
                }
            }

            public static API GetSignatureCountAPI
            {
                get
                {
                    return new API("v1", "pc", NBSession._GetSignatureCountAPI);
                }
            }

            public static API GetApprovalDetailAPI
            {
                get
                {
                    return new API("v1", "pc", NBSession._GetApprovalDetailAPI);
                }
            }

            public static API ModifyDrawResultAPI
            {
                get
                {
                    return new API("v1", "pc", NBSession._ModifyDrawResultAPI);
                }
            }

            public static API GetApprovalFilesAPI
            {
                get
                {
                    return new API("v1", "pc", NBSession._GetApprovalFilesAPI);
                }
            }

            public static API GetApprovalBatchesAPI
            {
                get
                {
                    return new API("v1", "pc", NBSession._GetApprovalBatchesAPI);
                }
            }

            public static API GetApprovalRoleAPI
            {
                get
                {
                    return new API("v1", "pc", NBSession._GetApprovalRoleAPI);
                }
            }

            public static API GetFlowProgressAPI
            {
                get
                {
                    return new API("v1", "pc", NBSession._GetFlowProgressAPI);
                }
            }

            public static API LoginSignToolAPI
            {
                get
                {
                    return new API("v1", "pc", NBSession._LoginSignToolAPI);
                }
            }

            public static API LogoutSignToolAPI
            {
                get
                {
                    return new API("v1", "pc", NBSession._LogoutSignToolAPI);
                }
            }

            public static API FlowStaticsUploadAPI
            {
                get
                {
                    return new API("v1", "pc", NBSession._FlowStaticsUploadAPI);
                }
            }

            public static API LogGatherUploadLogAPI
            {
                get
                {
                    return new API("v1", "pc", NBSession._LogGatherUploadLog);
                }
            }

            public static API LogGatherGetUploadStatusAPI
            {
                get
                {
                    return new API("v1", "pc", NBSession._LogGatherGetUploadStatus);
                }
            }

            public static API GetConfigAPI
            {
                get
                {
                    return new API("v1", "pc", NBSession._GetConfigAPI);
                }
            }

            public static API LogGatherClearUploadStatusAPI
            {
                get
                {
                    return new API("v1", "pc", NBSession._LogGatherClearUploadStatus);
                }
            }

            public static API GetApprovalTabRemindInfoAPI
            {
                get
                {
                    return new API("v1", "pc", NBSession._GetApprovalTabRemindInfo);
                }
            }

            public static API ApprovalTabRemindUpdateAPI
            {
                get
                {
                    return new API("v1", "pc", NBSession._ApprovalTabRemindUpdate);
                }
            }

            public static API ProcessUpdateFlagAPI
            {
                get
                {
                    return new API("v1", "pc", NBSession._ProcessUpdateFlag);
                }
            }

            public static API GetUsersInProcesses
            {
                get
                {
                    return new API("v1", "pc", NBSession._GetUsersInProcesses);
                }
            }

            public static API GetEnterpriseMember
            {
                get
                {
                    return new API("v1", "pc", NBSession._GetEnterpriseMemeber);
                }
            }

            public static API GetEnterpriseAll
            {
                get
                {
                    return new API("v1", "pc", NBSession._GetEnterpriseAll);
                }
            }

            public static API GetEnterpriseMemberPromot
            {
                get
                {
                    return new API("v1", "pc", NBSession._GetEnterpriseMemberPromot);
                }
            }

            public static API GetOCRResultAPI
            {
                get
                {
                    return new API("v1", "pc", NBSession._GetOCRResultAPI);
                }
            }
            public static API GetAppListAPI
            {
                get
                {
                    return new API("v1", "pc", NBSession._GetAppListAPI);
                }
            }
            public static API GetAppVersionAPI
            {
                get
                {
                    return new API("v1", "pc", NBSession._GetAppVersionAPI);
                }
            }
            public static API GetAppEnterpriseFrameAPI
            {
                get
                {
                    return new API("v1", "pc", NBSession._GetSoftwareEnterpriseFrameAPI);
                }
            }
            public static API ModifySignatureAPI
            {
                get
                {
                    return new API("v1", "pc", NBSession._ModifySignatureAPI);
                }
            }
            public static API QuerySignaturesAPI
            {
                get
                {
                    return new API("v1", "pc", NBSession._QuerySignaturesAPI);
                }
            }
            public static API PatchTokenAPI
            {
                get
                {
                    return new API("v1", "pc", NBSession._PatchTokenAPI);
                }
            }
            public static API DownloadSigAPI
            {
                get
                {
                    return new API("v1", "pc", NBSession._DownloadSigAPI);
                }
            }
            public static API UploadPatchAPI
            {
                get
                {
                    return new API("v1", "pc", NBSession._UploadPatchAPI);
                }
            }
            public static API SigTokenAPI
            {
                get
                {
                    return new API("v1", "pc", NBSession._SigTokenAPI);
                }
            }
            public static API UploadSigAPI
            {
                get
                {
                    return new API("v1", "pc", NBSession._UploadSigAPI);
                }
            }
            public static API QueryPatchStatusAPI
            {
                get
                {
                    return new API("v1", "pc", NBSession._QueryPatchStatusAPI);
                }
            }
            public static API DownloadPatchAPI
            {
                get
                {
                    return new API("v1", "pc", NBSession._DownloadPatchAPI);
                }
            }

            public static API UserAuthorizeInfoAPI
            {
                get
                {
                    return new API("v1", "pc", NBSession._UserAuthorizeInfoAPI);
                }
            }
            public static API LoginOdiAPI
            {
                get
                {
                    return new API("v1", "pc", NBSession._LoginOdiAPI);
                }
            }
            public static API UploadFrameDataAPI
            {
                get
                {
                    return new API("v1", "pc", NBSession._UploadFrameDataAPI);
                }
            }

        }
    }
}
