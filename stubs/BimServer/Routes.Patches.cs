// Stand-in of the product's web service: file signatures and file patches (job L7), kept in the seed's
// "fileSigns" section. Signature and patch files go to the object storage; a patch is taken as applied
// at once when its stored bytes match its md5 (the stand-in does not rebuild the file).
using System;
using System.Linq;
using System.Security.Cryptography;
using Newtonsoft.Json.Linq;

namespace Stubs
{
    public partial class BimServer
    {
        public const int PATCH_ALREADY_EXIST = 20436, SIGN_ALREADY_EXIST = 20437, PATCH_UPLOAD_ERROR = 20438;

        private JArray FileSigns(string name) { return (JArray)State["fileSigns"][name]; }

        private static bool SameFile(JToken x, Req r)
        {
            return (string)x["prjId"] == r["prjId"] && (string)x["resId"] == r["resId"];
        }

        private JObject UploadToken(string bucket, string name)
        {
            return new JObject { ["Object"] = name, ["bucketName"] = bucket, ["token"] = IssueNosToken(name) };
        }

        [Routes]
        private void PatchRoutes()
        {
            const string pc = "/v1/api/pc/project/file/";
            Api("GET", pc + "sign/single-token", r => UploadToken("sign", "sign-" + r["prjId"] + "-" + r["resId"] + "-" + r["versionId"] + "-" + Guid.NewGuid().ToString("N")));
            Api("POST", pc + "upload-sign", r =>
            {
                if (!Objects.ContainsKey(r["nosResName"] ?? "")) throw new BimError(NOT_FOUND, "签名文件不存在");
                if (FileSigns("signs").Any(s => SameFile(s, r) && (string)s["versionFrom"] == r["versionId"])) throw new BimError(SIGN_ALREADY_EXIST, "签名已存在");
                FileSigns("signs").Add(new JObject
                {
                    ["prjId"] = r["prjId"], ["resId"] = r["resId"], ["versionFrom"] = long.Parse(r["versionId"]), ["md5"] = r["md5"],
                    ["signSize"] = long.Parse(r["signSize"]), ["object"] = r["nosResName"],
                });
                return true;
            });
            Api("GET", pc + "download-sign", r =>
            {
                var sign = FileSigns("signs").Where(s => SameFile(s, r)).OrderBy(s => (long)s["versionFrom"]).LastOrDefault();
                if (sign == null) throw new BimError(NOT_FOUND, "签名文件不存在");
                return new JObject
                {
                    ["signUrl"] = Uri.EscapeDataString(ObjectUrl((string)sign["object"])), ["versionFrom"] = sign["versionFrom"],
                    ["md5"] = sign["md5"], ["signSize"] = sign["signSize"],
                };
            });
            Api("GET", pc + "patch/single-token", r => UploadToken("patch", "patch-" + r["prjId"] + "-" + r["resId"] + "-" + r["patchVersionFrom"] + "-" + Guid.NewGuid().ToString("N")));
            // A patch from version N makes version N+1; one patch per starting version.
            Api("POST", pc + "upload-patch", r =>
            {
                if (FileSigns("patches").Any(p => SameFile(p, r) && (string)p["patchVersionFrom"] == r["versionFrom"])) throw new BimError(PATCH_ALREADY_EXIST, "补丁已存在");
                byte[] data;
                if (!Objects.TryGetValue(r["nosPatchName"] ?? "", out data)) throw new BimError(PATCH_UPLOAD_ERROR, "补丁文件不存在");
                using (var md5 = MD5.Create())
                    if (!string.Equals(BitConverter.ToString(md5.ComputeHash(data)).Replace("-", ""), r["patchMd5"], StringComparison.OrdinalIgnoreCase))
                        throw new BimError(PATCH_UPLOAD_ERROR, "补丁校验失败");
                long to = long.Parse(r["versionFrom"]) + 1;
                var patch = new JObject
                {
                    ["prjId"] = r["prjId"], ["resId"] = r["resId"], ["patchVersionFrom"] = long.Parse(r["versionFrom"]), ["patchVersionTo"] = to,
                    ["patchSize"] = data.Length, ["md5"] = r["patchMd5"], ["object"] = r["nosPatchName"], ["resMd5"] = r["resMd5"],
                    ["nosResName"] = "res-" + r["prjId"] + "-" + r["resId"] + "-v" + to,
                };
                FileSigns("patches").Add(patch);
                return new JObject { ["versionId"] = to, ["nosResName"] = patch["nosResName"] };
            });
            // The patches that lead up to the asked version, oldest first.
            Api("GET", pc + "download-patch", r =>
            {
                var patches = FileSigns("patches").Where(p => SameFile(p, r) && (long)p["patchVersionTo"] <= long.Parse(r["versionId"])).OrderBy(p => (long)p["patchVersionFrom"]).ToList();
                if (!patches.Any(p => (string)p["patchVersionTo"] == r["versionId"])) throw new BimError(NOT_FOUND, "补丁不存在");
                return new JObject
                {
                    ["patchFiles"] = new JArray(patches.Select(p => new JObject
                    {
                        ["patchVersionFrom"] = p["patchVersionFrom"], ["patchVersionTo"] = p["patchVersionTo"], ["patchSize"] = p["patchSize"],
                        ["patchUrl"] = ObjectUrl((string)p["object"]), ["md5"] = p["md5"],
                    })),
                };
            });
            Api("GET", pc + "patch/status", r => new JObject
            {
                ["patchStatus"] = FileSigns("patches").Any(p => SameFile(p, r) && (string)p["patchVersionTo"] == r["versionId"]) ? 1 : 0,
            });
        }
    }
}
