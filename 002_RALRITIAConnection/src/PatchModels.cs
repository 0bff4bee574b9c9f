/*
 * Request and response shapes for incremental file updates: uploading a patch against a base
 * version, downloading the patches up to a version, uploading and fetching a signature, and
 * polling patch status. Each class opts out of member selection, so every public property is
 * serialized under its own name unless it is marked JsonIgnore.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace RALRITIA.Connection
{
    /// <summary>
    /// Sizes and versions in this request are long, while PatchFileInfo reads patch versions and
    /// size as int.
    /// </summary>
    [JsonObject(MemberSerialization.OptOut)]
    public class UploadPatchRequest
    {
        public string prjId { get; set; }
        public string resId { get; set; }
        public string resMd5 { get; set; }
        public long versionFrom { get; set; }
        public long patchSize { get; set; }
        public string nosPatchName { get; set; }
        public string patchMd5 { get; set; }
        public long resSize { get; set; }
        public string pResId { get; set; }
    }

    /// <summary>
    /// The reply to a patch upload: the new version id and a resource name.
    /// </summary>
    [JsonObject(MemberSerialization.OptOut)]
    public class UploadPatchResponse
    {
        public long versionId { get; set; }
        public string nosResName { get; set; }
    }

    /// <summary>
    /// Asks for what is needed to reach versionId of one resource in one project.
    /// </summary>
    [JsonObject(MemberSerialization.OptOut)]
    public class DownloadPatchRequest
    {
        public string prjId { get; set; }
        public string resId { get; set; }
        public long versionId { get; set; }
    }

    /// <summary>
    /// Versions and size here are int, so the server values must fit in int, up to 2,147,483,647.
    /// </summary>
    [JsonObject(MemberSerialization.OptOut)]
    public class PatchFileInfo
    {
        [JsonProperty("patchVersionFrom")]
        public int patchVersionFrom { get; set; }
        [JsonProperty("patchVersionTo")]
        public int patchVersionTo { get; set; }
        [JsonProperty("patchSize")]
        public int patchSize { get; set; }
        [JsonProperty("patchUrl")]
        public string patchUrl { get; set; }
        /// <summary>
        /// tempPatchFileName below is JsonIgnore, so only local code sets it; it is never sent to
        /// or read from the server.
        /// </summary>
        [JsonProperty("md5")]
        public string md5 { get; set; }
        /// <summary>
        /// 本地临时补丁文件名
        /// </summary>
        [JsonIgnore]
        public string tempPatchFileName { get; set; }
    }

    [JsonObject(MemberSerialization.OptOut)]
    public class DownloadPatchResponse
    {
        [JsonProperty("resUrl")]
        public string resUrl { get; set; }
        /// <summary>
        /// No default list is created, so this stays null when the reply has no patchFiles key or
        /// sends null.
        /// </summary>
        [JsonProperty("patchFiles")]
        public IList<PatchFileInfo> patchFiles { get; set; }
    }

    /// <summary>
    /// Identifies the resource version that a signature token is requested for.
    /// </summary>
    [JsonObject(MemberSerialization.OptOut)]
    public class SigTokenRequest
    {
        public string prjId { get; set; }
        public string resId { get; set; }
        public long versionId { get; set; }
        public string pResId { get; set; }
    }

    /// <summary>
    /// Describes an uploaded signature: its size, md5 and stored name, tied to one version of one
    /// resource.
    /// </summary>
    [JsonObject(MemberSerialization.OptOut)]
    public class SigUploadRequest
    {
        public string prjId { get; set; }
        public string resId { get; set; }
        public long versionId { get; set; }
        public long signSize { get; set; }
        public string nosResName { get; set; }
        public string md5 { get; set; }
        public string pResId { get; set; }
    }

    [JsonObject(MemberSerialization.OptOut)]
    public class DownloadSigRequest
    {
        public string prjId { get; set; }
        public string resId { get; set; }
    }

    /// <summary>
    /// The server's signature URL arrives percent-encoded in a private field and is read decoded
    /// through SignUrl.
    /// </summary>
    [JsonObject(MemberSerialization.OptOut)]
    public class DownloadSigResponse
    {
        /// <summary>
        /// 解码后的签名下载地址
        /// </summary>
        [JsonIgnore]
        public string SignUrl
        {
            get
            {
                // Decodes percent escapes, so %2F becomes /. Uri.UnescapeDataString throws
                // ArgumentNullException if signUrl was never filled.
                return Uri.UnescapeDataString(signUrl);
            }
        }
        /// <summary>
        /// This property is private, but JsonProperty makes Json.NET still read it from the signUrl
        /// key.
        /// </summary>
        [JsonProperty("signUrl")]
        private string signUrl { get; set; }
        public long versionFrom { get; set; }
        public string md5 { get; set; }
        public long signSize { get; set; }
    }

    [JsonObject(MemberSerialization.OptOut)]
    public class QueryPatchStatusRequest
    {
        public string prjId { get; set; }
        public string resId { get; set; }
        public long versionId { get; set; }
    }

    [JsonObject(MemberSerialization.OptOut)]
    public class QueryPatchStatusResponse
    {
        /// <summary>
        /// patchStatus arrives as a number mapped to Status. 0 means Error, so a reply without this
        /// key also reads as Error.
        /// </summary>
        public Status patchStatus { get; set; }

        public enum Status
        {
            Error = 0,
            Success = 1,
            GeneratingPatch = 2,
            Patching = 3
        }
    }
}
