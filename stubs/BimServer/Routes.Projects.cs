// Stand-in of the product's web service: projects, enterprises and members, project resources and
// files (jobs L3, L4), from the seed's "projects" and "enterprise" sections. A project's resources are
// one flat list (pResId "" = the project root) with a tree version that every change raises; a file
// keeps its versions, each pointing at a stored object. The signed-in user is the session's user.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Stubs
{
    public partial class BimServer
    {
        public const int NAME_DUPLICATE = 20401, NAME_FORMAT = 20407, TYPE_ERROR = 20408, PARENT_ERROR = 20409,
            LOCKED = 20422, NOT_CHANGED = 20431, NOT_IN_PROJECT = 20601, PROJECT_NOT_FOUND = 20604;

        private JObject Projects { get { return (JObject)State["projects"]; } }
        private JObject Enterprise { get { return (JObject)State["enterprise"]; } }
        private string Me { get { return (string)Session["user"]["user"]["userId"]; } }
        private readonly Dictionary<string, string[]> _uploads = new Dictionary<string, string[]>(); // object -> prjId, resId

        [Routes]
        private void ProjectRoutes()
        {
            // Seed file versions carry their content: it becomes the stored object.
            foreach (var v in Projects["list"].SelectMany(p => p["resources"]).SelectMany(x => x["versions"]))
            {
                var bytes = Encoding.UTF8.GetBytes((string)v["content"]);
                Objects[(string)v["object"]] = bytes;
                v["resSize"] = bytes.Length;
                v["md5"] = Md5(bytes);
            }
            const string pc = "/v1/api/pc/";
            Api("GET", pc + "project/all", r => MyProjects().Where(p => (string)p["prjStatus"] == r["prjStatus"]).Select(ProjectJson).ToList());
            Api("GET", pc + "project/info", r => ProjectJson(Project(r)));
            Api("GET", pc + "project/member/all", r => Project(r)["members"].Where(m => r["self"] == "true" || (string)m["userId"] != Me).Select(m => UserJson(m["userId"])).ToList());
            Api("GET", pc + "project/size", r => new JObject { ["totalSize"] = MyProjects().SelectMany(p => p["resources"]).SelectMany(x => x["versions"]).Sum(v => (long)v["resSize"]) });

            Api("GET", pc + "enterprise/info", r => EnterpriseJson(Enp(r["enpId"])));
            Api("POST", pc + "enterprise/member/enp-query", r =>
            {
                var enp = Enp(r["enpId"]);
                var items = enp["members"].Select(m => MemberItem(enp, m)).Where(m => Matches(m, r["keyWord"]));
                var key = string.IsNullOrEmpty(r["orderKey"]) ? "createTs" : r["orderKey"];
                items = string.Equals(r["turn"], "desc", StringComparison.OrdinalIgnoreCase)
                    ? items.OrderByDescending(m => (string)m[key], StringComparer.Ordinal) : items.OrderBy(m => (string)m[key], StringComparer.Ordinal);
                int start = int.Parse(string.IsNullOrEmpty(r["start"]) ? "0" : r["start"]);
                int size = int.Parse(string.IsNullOrEmpty(r["pageSize"]) ? "20" : r["pageSize"]);
                return new JObject { ["start"] = start.ToString(), ["limit"] = size.ToString(), ["total"] = items.Count().ToString(), ["list"] = new JArray(items.Skip(start).Take(size)) };
            });
            Api("GET", pc + "enterprise/all", r => MyEnterprises()
                .Where(e => !bool.Parse(r["isOwner"] ?? "false") || (string)e["authorId"] == Me)
                .Select(e => new JObject { ["role"] = e["members"].First(m => (string)m["userId"] == Me)["memRole"], ["enpInfo"] = EnterpriseJson(e) }).ToList());
            Api("GET", pc + "enterprise/member/promot", r => MyEnterprises().SelectMany(e => e["members"]).Select(m => (string)m["userId"]).Distinct()
                .Select(id => UserJson(id)).Where(u => Matches(u, r["keyWord"])).ToList());

            Api("GET", pc + "project/resource/all", r =>
            {
                var p = Project(r);
                var version = (string)p["version"];
                if (r["version"] == version) throw new BimError(NOT_CHANGED, "资源未变化");
                var csv = new StringBuilder("r,p,n,t,s,a,lm,lc,rc,v,m,lo");
                foreach (var x in p["resources"])
                {
                    var last = x["versions"].LastOrDefault();
                    var locks = string.Join("|", x["lockedOperators"].Select(o => o["userId"] + ";" + o["macAddr"] + ";" + o["platform"]));
                    csv.Append("\r\n").Append(string.Join(",", x["resId"], x["pResId"], "\"" + x["resName"] + "\"", x["resType"], last == null ? 0 : last["resSize"], 0,
                        x["localModifyTs"], x["localCreateTs"], Membership(p)["roleCd"], last == null ? 0 : last["versionId"], last == null ? "" : last["md5"], locks));
                }
                return new JObject { ["version"] = version, ["data"] = csv.ToString(), ["prjRoleCd"] = (string)Membership(p)["roleCd"], ["prjRoleId"] = (string)Membership(p)["roleId"] };
            });
            Api("GET", "/v1.1/api/pc/project/resource", r =>
            {
                var p = Project(r);
                var res = string.IsNullOrEmpty(r["resId"]) ? null : Res(p, r["resId"]);
                var version = res == null || r["versionId"] == null ? null : res["versions"].FirstOrDefault(v => (string)v["versionId"] == r["versionId"]);
                if (r["versionId"] != null && version == null) throw new BimError(NOT_FOUND, "版本不存在");
                return ResourceJson(p, res, true, version);
            });
            Api("POST", pc + "project/resource/create", r =>
            {
                var p = Project(r);
                if (r["resType"] != "3") throw new BimError(TYPE_ERROR, "资源类型错误");
                var parent = Parent(p, r["pResId"]);
                CheckName(p, parent, r["resName"], null);
                long now = Now();
                var folder = new JObject
                {
                    ["resId"] = "r-" + Guid.NewGuid().ToString("N").Substring(0, 12), ["pResId"] = parent, ["resName"] = r["resName"], ["resType"] = 3,
                    ["createTs"] = now, ["modifyTs"] = now, ["localCreateTs"] = long.Parse(r["localCreateTime"] ?? "0"), ["localModifyTs"] = long.Parse(r["localModifyTime"] ?? "0"),
                    ["lockedOperators"] = new JArray(), ["versions"] = new JArray(),
                };
                ((JArray)p["resources"]).Add(folder);
                Touch(p);
                return ResourceJson(p, folder, true, null);
            });
            Api("POST", pc + "project/resource/lock", r => Lock(r, true));
            Api("POST", pc + "project/resource/unlock", r => Lock(r, false));
            Api("POST", pc + "project/resource/rename", r =>
            {
                var p = Project(r);
                var res = Unlocked(Res(p, r["resId"]));
                CheckName(p, (string)res["pResId"], r["resName"], res);
                res["resName"] = r["resName"];
                Touch(p, res);
                return ResourceJson(p, res, true, null);
            });
            Api("POST", pc + "project/resource/move", r =>
            {
                var p = Project(r);
                var target = Parent(p, r["targetPResId"]);
                var ids = JsonConvert.DeserializeObject<List<string>>(r["resIds"] ?? "[]");
                var names = JsonConvert.DeserializeObject<List<string>>(r["targetResNames"] ?? "null");
                for (int i = 0; i < ids.Count; i++)
                {
                    var res = Unlocked(Res(p, ids[i]));
                    for (var up = target; up != ""; up = (string)Res(p, up)["pResId"])
                        if (up == ids[i]) throw new BimError(PARENT_ERROR, "不能移动到自身或其子目录");
                    var name = names == null ? (string)res["resName"] : names[i];
                    CheckName(p, target, name, res);
                    res["pResId"] = target;
                    res["resName"] = name;
                    Touch(p, res);
                }
                return ResourceJson(p, target == "" ? null : Res(p, target), true, null);
            });
            Api("POST", pc + "project/resource/delete", r =>
            {
                var p = Project(r);
                var gone = new HashSet<string>(JsonConvert.DeserializeObject<List<string>>(r["resIds"] ?? "[]").Select(id => (string)Unlocked(Res(p, id))["resId"]));
                for (int before = -1; before != gone.Count;)
                {
                    before = gone.Count;
                    foreach (var x in p["resources"].Where(x => gone.Contains((string)x["pResId"]))) gone.Add((string)x["resId"]);
                }
                foreach (var x in p["resources"].Where(x => gone.Contains((string)x["resId"])).ToList()) x.Remove();
                Touch(p);
                return null;
            });
            Api("POST", pc + "project/resource/syn-localtime", r =>
            {
                var p = MyProjects().FirstOrDefault(x => x["resources"].Any(y => (string)y["resId"] == r["resId"]));
                if (p == null) throw new BimError(NOT_FOUND, "资源不存在");
                var res = Res(p, r["resId"]);
                res["localModifyTs"] = long.Parse(r["localModifyTime"]);
                Touch(p, res);
                return true;
            });

            // A file version: a token for a new object, the upload to object storage, then UpdateFile.
            Api("POST", pc + "project/file/single-token", r =>
            {
                var p = Project(r);
                var res = string.IsNullOrEmpty(r["resId"]) ? null : Unlocked(Res(p, r["resId"]));
                if (res == null)
                {
                    var parent = Parent(p, r["pResId"]);
                    res = p["resources"].FirstOrDefault(x => (string)x["pResId"] == parent && (string)x["resName"] == r["resName"] && (int)x["resType"] == 4);
                    if (res == null) CheckName(p, parent, r["resName"], null);
                    else Unlocked(res);
                }
                var resId = res == null ? "r-" + Guid.NewGuid().ToString("N").Substring(0, 12) : (string)res["resId"];
                var versionId = res == null ? 1 : (int)res["versions"].Last()["versionId"] + 1;
                var obj = r["prjId"] + "-" + resId + "-v" + versionId + "-" + Guid.NewGuid().ToString("N").Substring(0, 8);
                _uploads[obj] = new[] { r["prjId"], resId };
                return new JObject { ["Object"] = obj, ["token"] = IssueNosToken(obj), ["resId"] = resId, ["versionId"] = versionId.ToString(), ["resName"] = r["resName"], ["directUpload"] = "false" };
            });
            Api("POST", pc + "project/file/upload", r =>
            {
                var p = Project(r);
                string[] upload;
                var obj = r["object"] ?? "";
                if (!_uploads.TryGetValue(obj, out upload) || upload[0] != r["prjId"] || !Objects.ContainsKey(obj)) throw new BimError(NOT_FOUND, "文件未上传");
                var res = p["resources"].FirstOrDefault(x => (string)x["resId"] == upload[1]);
                if (res == null)
                {
                    var parent = Parent(p, r["pResId"]);
                    CheckName(p, parent, r["resName"], null);
                    res = new JObject { ["resId"] = upload[1], ["pResId"] = parent, ["resName"] = r["resName"], ["resType"] = 4, ["createTs"] = Now(), ["lockedOperators"] = new JArray(), ["versions"] = new JArray() };
                    ((JArray)p["resources"]).Add(res);
                }
                Unlocked(res);
                var versions = (JArray)res["versions"];
                versions.Add(new JObject
                {
                    ["versionId"] = versions.Count == 0 ? 1 : (int)versions.Last()["versionId"] + 1, ["object"] = obj,
                    ["resSize"] = Objects[obj].Length, ["md5"] = Md5(Objects[obj]), ["createTs"] = Now(), ["userId"] = Me,
                });
                res["localCreateTs"] = long.Parse(r["localCreateTime"] ?? "0");
                res["localModifyTs"] = long.Parse(r["localModifyTime"] ?? "0");
                _uploads.Remove(obj);
                Touch(p, res);
                return ResourceJson(p, res, true, null);
            });
            Api("GET", pc + "project/file/version/list", r => FileRes(r)["versions"].Reverse()
                .Select(v => new JObject { ["versionId"] = v["versionId"], ["resSize"] = v["resSize"], ["md5"] = v["md5"] }).ToList());
            // md5 null: the file does not exist.
            Api("GET", pc + "project/file/md5", r =>
            {
                var last = Project(r)["resources"].Where(x => (string)x["resId"] == r["resId"]).SelectMany(x => x["versions"]).LastOrDefault();
                return new JObject { ["resId"] = r["resId"], ["versionId"] = last == null ? 0 : last["versionId"], ["resStatus"] = 0, ["md5"] = last == null ? null : last["md5"] };
            });
            Api("GET", pc + "project/file/download", r =>
            {
                var versions = FileRes(r)["versions"];
                var v = r["versionId"] == null ? versions.LastOrDefault() : versions.FirstOrDefault(x => (string)x["versionId"] == r["versionId"]);
                if (v == null) throw new BimError(NOT_FOUND, "版本不存在");
                return ObjectUrl((string)v["object"]);
            });
        }

        private IEnumerable<JObject> MyProjects()
        {
            return Projects["list"].Cast<JObject>().Where(p => Membership(p) != null);
        }

        private JToken Membership(JToken project)
        {
            return project["members"].FirstOrDefault(m => (string)m["userId"] == Me);
        }

        /// <summary>The project named by prjId; the user must be one of its members.</summary>
        private JObject Project(Req r)
        {
            var p = Projects["list"].Cast<JObject>().FirstOrDefault(x => (string)x["prjId"] == r["prjId"]);
            if (p == null) throw new BimError(PROJECT_NOT_FOUND, "项目不存在");
            if (Membership(p) == null) throw new BimError(NOT_IN_PROJECT, "不是项目成员");
            return p;
        }

        private JObject ProjectJson(JObject p)
        {
            var json = (JObject)p.DeepClone();
            foreach (var key in new[] { "members", "resources", "version", "authorId" }) json.Remove(key);
            json["author"] = UserJson(p["authorId"]);
            var member = (JObject)Membership(p).DeepClone();
            member.Remove("userId");
            json["memberInfo"] = member;
            return json;
        }

        private JObject UserJson(JToken userId)
        {
            return (JObject)Enterprise["users"].First(u => (string)u["userId"] == (string)userId).DeepClone();
        }

        private static bool Matches(JToken person, string keyWord)
        {
            return string.IsNullOrEmpty(keyWord) || new[] { "trueName", "namePinyin", "userTel" }.Any(k => ((string)person[k] ?? "").Contains(keyWord));
        }

        private IEnumerable<JToken> MyEnterprises()
        {
            return Enterprise["list"].Where(e => e["members"].Any(m => (string)m["userId"] == Me));
        }

        private JToken Enp(string enpId)
        {
            var enp = Enterprise["list"].FirstOrDefault(e => (string)e["enpId"] == enpId);
            if (enp == null) throw new BimError(NOT_FOUND, "企业不存在");
            return enp;
        }

        private static JObject EnterpriseJson(JToken enp)
        {
            var json = (JObject)enp.DeepClone();
            json.Remove("members");
            return json;
        }

        /// <summary>One member of an enterprise, with the enterprise's projects the member is in.</summary>
        private JObject MemberItem(JToken enp, JToken member)
        {
            var item = UserJson(member["userId"]);
            item["enpId"] = enp["enpId"];
            item["memRole"] = member["memRole"];
            item["createTs"] = member["createTs"];
            item["modifyTs"] = member["createTs"];
            var projects = Projects["list"].Where(p => (string)p["enpId"] == (string)enp["enpId"] && p["members"].Any(m => (string)m["userId"] == (string)member["userId"]));
            item["enpPrjList"] = new JArray(projects.Select(p => new JObject { ["prjId"] = p["prjId"], ["prjTitle"] = p["prjTitle"] }));
            item["prjNum"] = projects.Count().ToString();
            return item;
        }

        private static JToken Res(JToken p, string resId)
        {
            var res = p["resources"].FirstOrDefault(x => (string)x["resId"] == resId);
            if (res == null) throw new BimError(NOT_FOUND, "资源不存在");
            return res;
        }

        private JToken FileRes(Req r)
        {
            var res = Res(Project(r), r["resId"]);
            if ((int)res["resType"] != 4) throw new BimError(TYPE_ERROR, "不是文件");
            return res;
        }

        /// <summary>A parent id: "" (or none, or the project id) is the root; else it must be a folder.</summary>
        private static string Parent(JToken p, string pResId)
        {
            if (string.IsNullOrEmpty(pResId) || pResId == (string)p["prjId"]) return "";
            var parent = p["resources"].FirstOrDefault(x => (string)x["resId"] == pResId && (int)x["resType"] == 3);
            if (parent == null) throw new BimError(PARENT_ERROR, "父目录不存在");
            return pResId;
        }

        private static void CheckName(JToken p, string parent, string name, JToken self)
        {
            if (string.IsNullOrWhiteSpace(name) || name.Length > 64 || name.IndexOfAny("\\/:*?\"<>|".ToCharArray()) >= 0)
                throw new BimError(NAME_FORMAT, "名称格式错误");
            if (p["resources"].Any(x => x != self && (string)x["pResId"] == parent && string.Equals((string)x["resName"], name, StringComparison.OrdinalIgnoreCase)))
                throw new BimError(NAME_DUPLICATE, "名称重复");
        }

        /// <summary>Refuses a resource locked by someone else.</summary>
        private JToken Unlocked(JToken res)
        {
            if (res["lockedOperators"].Any(o => (string)o["userId"] != Me)) throw new BimError(LOCKED, "资源已被他人锁定");
            return res;
        }

        private object Lock(Req r, bool on)
        {
            var p = Project(r);
            var res = Unlocked(Res(p, r["resId"]));
            var locks = (JArray)res["lockedOperators"];
            locks.Clear();
            if (on) locks.Add(new JObject { ["userId"] = Me, ["macAddr"] = HttpUtility.ParseQueryString(r.Headers["device-info"] ?? "")["macAddr"], ["platform"] = "pc" });
            Touch(p, res);
            return true;
        }

        /// <summary>A change: the tree's version goes up (and the resource's modify time).</summary>
        private static void Touch(JToken p, JToken res = null)
        {
            p["version"] = (int)p["version"] + 1;
            if (res != null) res["modifyTs"] = Now();
        }

        /// <summary>A resource (null: the project root) as the Resource model reads it.</summary>
        private JObject ResourceJson(JToken p, JToken res, bool withChildren, JToken version)
        {
            var id = res == null ? "" : (string)res["resId"];
            var last = version ?? (res == null ? null : res["versions"].LastOrDefault());
            var paths = new JArray();
            for (var up = res == null ? "" : (string)res["pResId"]; up != ""; up = (string)Res(p, up)["pResId"])
                paths.AddFirst(new JObject { ["resId"] = up, ["resName"] = Res(p, up)["resName"] });
            var children = p["resources"].Where(x => (string)x["pResId"] == id).ToList();
            var json = new JObject
            {
                ["prjId"] = p["prjId"], ["prjTitle"] = p["prjTitle"], ["resId"] = id, ["pResId"] = res == null ? null : res["pResId"],
                ["resName"] = res == null ? p["prjTitle"] : res["resName"], ["resType"] = res == null ? 3 : res["resType"],
                ["resSize"] = last == null ? 0 : last["resSize"], ["versionId"] = last == null ? 0 : last["versionId"], ["md5"] = last == null ? null : last["md5"],
                ["createTs"] = (res ?? p)["createTs"], ["modifyTs"] = (res ?? p)["modifyTs"],
                ["localCreateTs"] = res == null ? 0 : res["localCreateTs"] ?? 0, ["localModifyTs"] = res == null ? 0 : res["localModifyTs"] ?? 0,
                ["lockedOperators"] = res == null ? new JArray() : res["lockedOperators"].DeepClone(),
                ["resRole"] = new JObject { ["roleId"] = Membership(p)["roleId"], ["roleCd"] = Membership(p)["roleCd"] },
                ["paths"] = paths, ["deep"] = paths.Count, ["path"] = string.Join("/", paths.Select(x => (string)x["resName"])),
                ["childFolderCnt"] = children.Count(x => (int)x["resType"] == 3), ["childFileCnt"] = children.Count(x => (int)x["resType"] == 4),
                ["childrenResources"] = new JArray(withChildren ? children.Select(x => ResourceJson(p, x, false, null)) : new JObject[0]),
            };
            if (res != null && (int)res["resType"] == 4) json["resExtension"] = System.IO.Path.GetExtension((string)res["resName"]).TrimStart('.');
            return json;
        }

        private static string Md5(byte[] data)
        {
            using (var md5 = MD5.Create()) return BitConverter.ToString(md5.ComputeHash(data)).Replace("-", "").ToLowerInvariant();
        }
    }
}
