/*
 * Defines the operations a client session offers against the remote service. These cover login and
 * user data, projects and their resources, approvals and signatures, logs, templates, enterprise
 * members, apps and file patches. Callers work only through this contract, so an implementation
 * can change without touching them. Most calls take one parameter object and return a typed model,
 * while several report success only as a bool. The template calls form a sequence: get an upload
 * token, upload the file, then call TemplateUpload after the upload succeeds.
 */
#region using

using System.Collections.Generic;

#endregion

namespace RALRITIA.Connection
{
    public interface INBSession
    {
        LoginOdiInfo GetLoginOdiInfo();

        /// <summary>
        /// 获取用户所拥有的所有的权限信息
        /// </summary>
        /// <returns>用户所拥有的权限信息</returns>
        UserAuthorizeInfo GetUserAuthorizeInfo();
       
        User[] GetProjectMember(string prjId);

        /// <summary>
        /// 获取企业详情
        /// </summary>
        /// <param name="enpId">企业标识</param>
        /// <returns>企业详情</returns>
        EnterpriseInfo GetEnterpriseInfo(string enpId);
        
        /// <summary>
        /// 获取工程详情
        /// </summary>
        /// <param name="prjId">工程标识</param>
        /// <returns>工程详情</returns>
        Project GetPrjectInfo(string prjId);

        /// <summary>
        /// 获取功能对应状态
        /// </summary>
        /// <param name="type">功能</param>
        /// <returns>一一对应的功能对应状态</returns>
        Config GetConfig(int type = 0x0);

        /// <summary>
        /// 更新客户端和服务器端更新标识
        /// </summary>
        void ProcessUpdateFlag(string prjId, string prsId, int type);

        /// <summary>
        /// 更新服务器端版本号
        /// </summary>
        bool ApprovalTabRemindUpdate(int type);

        /// <summary>
        /// 获取Tab页红字标记信息
        /// </summary>
        ApprovalTabRemindInfo GetApprovalTabRemindInfo();
        
        /// <summary>
        /// 上传客户端日志
        /// </summary>
        UpdataLogResult UploadLog(string log);

        /// <summary>
        /// 查询是否需要上传日志
        /// </summary>
        bool GetUploadLogStatus();

        /// <summary>
        /// 重置查询状态
        /// </summary>
        bool ClearUploadLogStatus();

        /// <summary>
        /// 获取模板(文件)上传token
        /// </summary>
        /// <param name="parameter">触发模板(文件)上传的文件名</param>
        /// <returns>模板(文件)上传token</returns>
        NOSTemplateToken GetTemplateNosToken(GetNOSTemplateTokenParameters parameter);

        /// <summary>
        ///  模板(文件)上传成功后回调
        /// </summary>
        TemplateUploadRespone TemplateUpload(TemplateUploadParameters parameter);

        /// <summary>
        /// 获取模板(文件)信息
        /// </summary>
        TemplateInfo[] GetTemplateInfo(GetTemplateInfoParameters parameter);

        /// <summary>
        /// 获取模板预览图(尺寸根据传入进行截取)
        /// </summary>
        TemplateImage GetTemplatePreviewImage(GetTemplateImageParameters parameter);
        /// <summary>
        /// Generic call that names the api and method as strings and passes parameters as string
        /// pairs; the result comes back as a plain string the caller must interpret.
        /// </summary>
        string Call(string api, string method, Dictionary<string, string> parameters);
        /// <summary>
        /// Returns a bool and fills resList and projectRole through out parameters, so both are
        /// assigned on every normal return, even when the method returns false; version is ref, so
        /// the caller's value goes in and may be replaced.
        /// </summary>
        bool GetSResources(string prjId, out List<SResource> resList, out int projectRole, ref string version);
        List<FileVersionInfo> GetFileHistory(string prjId, string resId);
        List<Project> GetProjects(ProjectStatus status);
        /// <summary>
        /// versionId defaults to null, so a call without it names no specific version.
        /// </summary>
        Resource GetResourceSync(string prjId, string resId, string versionId = null);
        string GetLoginToken();
        Resource CreateFolder(CreateFolderParameter parameter);
        /// <summary>
        /// One method serves both directions, with the flag choosing locking or unlocking; the @ is
        /// needed because lock is a C# keyword.
        /// </summary>
        bool LockResource(ResourceParameter parameter, bool @lock);
        Resource MoveResource(MoveParameter parameter);
        Resource RenameResource(RenameParameter parameter);
        /// <summary>
        /// Returns nothing, so success is not reported through a return value.
        /// </summary>
        void DeleteResource(MultiResourceParameter parameter);
        long GetProjectSize();
        UserInfo GetUser();
        VersionInfo CheckAppVersion(string version, string userID);
        bool Logout();
        NOSFileToken GetNOSFileToken(UploadChecksumParameter parameter);
        Resource UpdateFile(UpdateFileParameter parameter);
        NOSToken GetNOSLogToken(string fileName);
        /// <summary>
        /// Overloads UploadLog(string) by parameter type; this form takes a parameter object and
        /// returns a string rather than an UpdataLogResult.
        /// </summary>
        string UploadLog(UploadLogParameter parameter);
        string UpdateLog(UpdateLogParameter parameter);
        /// <summary>
        /// Defaults let callers omit scene, scene id and version; BIMScene.None marks that no scene
        /// is given.
        /// </summary>
        string GetURLOfFile(string prjId, string resId, BIMScene scenes = BIMScene.None, string scenesId = null, string versionId = null);
        bool HeartBeat();
        FileChecksum GetFileChecksum(string prjId, string resId);
        bool SyncResourceModifyTime(ResourceTimeParameter parameter);
        YXInfo GetYXInfo();
        List<SignatureModel> GetSignatures(ApprovalDrawParameter parameter);
        /// <summary>
        /// type picks the list through PageType values 1, 3 or 4, and start and limit select one
        /// page of it.
        /// </summary>
        ApprovalListModel GetUnsignedList(PageType type, int start, int limit, string projectId);
        int GetSignatureCount(ApprovalDrawStatus drawStatus);
        SignDetailModel GetApprovalDetail(string prjId, string prsId);
        bool ModifyApprovalDrawResult(ModifyApprovalDrawParameter parameter);
        List<Resource> GetApprovalFiles(string prjId, string prsId, string batchId);
        List<BatchInfoDTO> GetAprrovalBatches(string prjId, string prsId);
        ApprovalRoleCollection GetApprovalRoleDictionary();
        FlowSpeed GetFlowProgress(string prjId, string prsId);
        /// <summary>
        /// Reports sign-tool login only through its bool result; LogoutSignTool is the void
        /// counterpart.
        /// </summary>
        bool TryLoginSignTool();
        void LogoutSignTool();
        bool FlowStaticsUpload(List<StaticsModel> datas);
        List<UserInfoTiny> GetUsersInProcesses(List<string> processIds);
        EnterpriseMembers GetEnterpriseMembers(EnterpriseMembersParam param);
        List<EnterpriseInfoNRole> GetEnterpriseAll(GetEnterpriseAllParam param);
        List<UserInfoTiny> GetEnterpriseMemberPromot(EnterpriseMemberPromotParam requestParam);
        AppListDto GetApps(int start, int limit);
        AppDetailInfoDto GetAppDetailInfo(string appId, string version);
        EnterpriseFrameDto GetAppEnterpriseFrame(string enterpriseId);
        /// <summary>
        /// The signature image travels as a Base64 string, not as raw bytes.
        /// </summary>
        SignatureDto ModifySignature(string userId, string imageBase64Data);
        /// <summary>
        /// Takes any sequence of user ids and returns an array, so several users are looked up in
        /// one call.
        /// </summary>
        SignatureDto[] QuerySignatures(IEnumerable<string> userIds);
        NOSToken GetFileSignatureNOSToken(SigTokenRequest param);
        bool UploadFileSignature(SigUploadRequest param);
        DownloadSigResponse RequestFileSignatureInfo(DownloadSigRequest param);
        /// <summary>
        /// The patch members form a group parallel to the file signature members: a token request,
        /// an upload, an info request and a status query.
        /// </summary>
        NOSToken GetPatchNOSToken(PatchTokenRequest param);
        UploadPatchResponse UploadFilePatch(UploadPatchRequest param);
        DownloadPatchResponse RequestFilePatchInfo(DownloadPatchRequest param);
        QueryPatchStatusResponse QueryFilePatchingStatus(QueryPatchStatusRequest param);
        void UploadFrameData(UploadFrameDataRequest param);
    }
}
