// Stand-in of the product's web service: approval processes, drawing sign-off and signatures (job L5),
// kept in the seed's "approvals" section. Users are named by id and filled in from approvals.users;
// project titles come from the "projects" section. No OCR engine: the OCR path reads the image as text.
using System;
using System.Linq;
using System.Text;
using Newtonsoft.Json.Linq;

namespace Stubs
{
    public partial class BimServer
    {
        public const int PARAM_ERROR = 10001;

        private JObject Approvals { get { return (JObject)State["approvals"]; } }

        private JToken UserById(JToken id)
        {
            return id == null ? null : Approvals["users"][(string)id];
        }

        private JObject Process(Req r)
        {
            var p = Approvals["processes"].FirstOrDefault(x => (string)x["prjId"] == r["prjId"] && (string)x["prsId"] == r["prsId"]);
            if (p == null) throw new BimError(NOT_FOUND, "审批单不存在");
            return (JObject)p;
        }

        private static JToken[] ProcessFiles(JObject p)
        {
            return p["batches"].SelectMany(b => b["files"]).ToArray();
        }

        /// <summary>A process as the draw list shows it (ProcessModel).</summary>
        private JObject ListItem(JObject p)
        {
            return new JObject
            {
                ["prjId"] = p["prjId"], ["prsId"] = p["prsId"], ["prsTitle"] = p["prsTitle"], ["prsStatus"] = p["prsStatus"],
                ["modifyTs"] = p["modifyTs"], ["finishTs"] = p["finishTs"], ["totalFileCnt"] = ProcessFiles(p).Length,
                ["startUser"] = UserById(p["startUser"]), ["currentOptUser"] = UserById(p["currentOptUser"]),
                ["startUserFlag"] = (string)p["startUser"] == CurrentUserId, ["drawStatus"] = p["drawStatus"],
                ["drawUserFlag"] = p["drawUserFlag"], ["apvType"] = p["apvType"],
            };
        }

        /// <summary>The project's title from the "projects" section (null when unknown).</summary>
        private string ProjectTitle(string prjId)
        {
            var list = State["projects"] == null ? null : State["projects"]["list"];
            var p = list == null ? null : list.FirstOrDefault(x => (string)x["prjId"] == prjId);
            return p == null ? null : (string)p["prjTitle"];
        }

        private string CurrentUserId { get { return (string)State["session"]["user"]["user"]["userId"]; } }

        /// <summary>The draw list's page types (Undraw 1, Drawn 3, Failed 4) name the draw statuses 1, 2, 3.</summary>
        private static int DrawStatusOfPage(string type)
        {
            switch (type)
            {
                case "1": return 1;
                case "3": return 2;
                case "4": return 3;
                default: throw new BimError(PARAM_ERROR, "列表类型错误");
            }
        }

        [Routes]
        private void ApprovalRoutes()
        {
            const string pc = "/v1/api/pc/";
            Api("GET", pc + "approval/draw-list", r =>
            {
                int status = DrawStatusOfPage(r["type"]), start = int.Parse(r["start"]), limit = int.Parse(r["limit"]);
                var all = Approvals["processes"].Cast<JObject>()
                    .Where(p => (int)p["drawStatus"] == status && (r["prjId"] == null || (string)p["prjId"] == r["prjId"]))
                    .OrderByDescending(p => (long)p["modifyTs"]).ToList();
                return new JObject
                {
                    ["start"] = start, ["limit"] = limit, ["total"] = all.Count,
                    ["list"] = new JArray(all.Skip(start).Take(limit).Select(ListItem)),
                };
            });
            Api("GET", pc + "approval/draw-cnt", r => Approvals["processes"].Count(p => (string)p["drawStatus"] == r["drawStatus"]));
            Api("POST", pc + "process/signatures", r =>
            {
                var p = Process(r);
                return new JArray(p["signatures"].Select(s => new JObject { ["prsId"] = p["prsId"], ["resId"] = s["resId"], ["signature"] = s["signature"] }));
            });
            Api("GET", pc + "process/info", r =>
            {
                var p = Process(r);
                var info = (JObject)p["detail"].DeepClone();
                foreach (var key in new[] { "prjId", "prsId", "prsTitle", "prsStatus", "modifyTs", "drawStatus" }) info[key] = p[key];
                info["totalFileCnt"] = ProcessFiles(p).Length;
                info["startUser"] = UserById(p["startUser"]);
                info["currentOptUser"] = p["currentOptUser"];
                return new JObject
                {
                    ["prsInfo"] = info,
                    ["prjInfo"] = new JObject { ["prjId"] = p["prjId"], ["prjTitle"] = ProjectTitle((string)p["prjId"]) },
                    ["myOpt"] = p["myOpt"],
                };
            });
            Api("POST", pc + "process/modify-draw", r =>
            {
                var p = Process(r);
                int status = int.Parse(r["drawStatus"]);
                if (status < 0 || status > 3) throw new BimError(PARAM_ERROR, "图纸状态错误");
                p["drawStatus"] = status;
                p["modifyTs"] = Now();
                return true;
            });
            Api("GET", pc + "process/files", r =>
            {
                var p = Process(r);
                var batches = p["batches"].Where(b => r["batchId"] == null || (string)b["batchId"] == r["batchId"]);
                return new JArray(batches.SelectMany(b => b["files"]).Select(x => { var f = (JObject)x.DeepClone(); f["prjId"] = p["prjId"]; f["prsId"] = p["prsId"]; return f; }));
            });
            Api("GET", pc + "process/batches", r =>
            {
                var p = Process(r);
                return new JArray(p["batches"].Select(b =>
                {
                    var batch = new JObject { ["prsId"] = p["prsId"], ["totalFileCnt"] = b["files"].Count(), ["regUser"] = UserById(b["regUser"]) };
                    foreach (var key in new[] { "batchId", "totalFolderCnt", "createTs", "modifyTs" }) batch[key] = b[key];
                    batch["apvRegUser"] = b["regUser"];
                    batch["users"] = new JArray(b["users"].Select(UserById));
                    return batch;
                }));
            });
            Api("GET", pc + "approval/node/types", r => Approvals["roles"]);
            Api("GET", pc + "process/speed", r =>
            {
                var p = Process(r);
                return new JObject
                {
                    ["userInfo"] = UserById(p["startUser"]),
                    ["speeds"] = new JArray(p["speeds"].Select(s => { var x = (JObject)s.DeepClone(); x["userInfo"] = UserById(s["userId"]); return x; })),
                };
            });
            Api("GET", pc + "process/speed-users", r =>
            {
                var ids = JArray.Parse(r["prsIds"]).Values<string>().ToList();
                return new JArray(Approvals["processes"].Where(p => ids.Contains((string)p["prsId"]))
                    .SelectMany(p => p["speeds"]).Select(s => (string)s["userId"]).Distinct().Select(id => UserById(id)));
            });
            Api("POST", pc + "process/update-flag", r => { Process(r)["updateFlag"] = int.Parse(r["type"]); return null; });
            Api("POST", pc + "approval/tab/remind/update", r => { Approvals["remindShown"] = r["type"] == "0"; return true; });
            // Reminders are the processes not yet read (update flag 0); closing the reminder hides the flags.
            Api("GET", pc + "approval/tab/remind/info", r =>
            {
                var unread = Approvals["processes"].Where(p => (int)p["updateFlag"] == 0).OrderByDescending(p => (long)p["modifyTs"]).ToList();
                bool shown = (bool)Approvals["remindShown"];
                var todo = unread.Where(p => (int)p["drawStatus"] == 1).ToList();
                return new JObject
                {
                    ["todoDrawCnt"] = todo.Count, ["todoDrawFlag"] = shown && todo.Count > 0,
                    ["myDrawFlag"] = shown && unread.Any(p => (string)p["startUser"] == CurrentUserId),
                    ["passedDrawFlag"] = shown && unread.Any(p => (int)p["drawStatus"] == 2),
                    ["newPrsId"] = unread.Select(p => (string)p["prsId"]).FirstOrDefault(),
                };
            });
            // The image is read as UTF-8 text (what an OCR engine would recognise), one element per line.
            Api("POST", pc + "process/ocr", r =>
            {
                string text;
                try { text = Encoding.UTF8.GetString(Convert.FromBase64String(r["image"] ?? "")); }
                catch (FormatException) { return new JObject { ["status"] = "fail", ["desc"] = "图片格式错误" }; }
                var lines = text.Split('\n').Where(l => l.Trim() != "").ToList();
                return new JObject
                {
                    ["status"] = "success", ["desc"] = r["type"] + "/" + r["method"] + "/" + r["model"],
                    ["detail"] = new JObject { ["ocr"] = new JArray(lines.Select((l, i) => new JObject { ["recognition"] = l.Trim(), ["position"] = "0," + i })) },
                };
            });
            Api("POST", pc + "signature/modify", r =>
            {
                byte[] image;
                try { image = Convert.FromBase64String(r["snapshotImg"] ?? ""); }
                catch (FormatException) { throw new BimError(PARAM_ERROR, "签章图片格式错误"); }
                var name = "signature-" + r["userId"] + "-" + Guid.NewGuid().ToString("N") + ".png";
                Objects[name] = image;
                var sigs = (JObject)Approvals["signatureImages"];
                var sig = (JObject)sigs[r["userId"]] ?? new JObject { ["userId"] = r["userId"], ["createTs"] = Now() };
                sig["drawUserId"] = CurrentUserId;
                sig["bucketName"] = "signature";
                sig["bucketId"] = name;
                sig["modifyTs"] = Now();
                sig["signatureUrl"] = ObjectUrl(name);
                return sigs[r["userId"]] = sig;
            });
            Api("GET", pc + "signature/list", r =>
            {
                var ids = JArray.Parse(r["userIds"]).Values<string>().ToList();
                if (ids.Count > 100) throw new BimError(PARAM_ERROR, "一次最多查询 100 个用户");
                return new JArray(ids.Select(id => Approvals["signatureImages"][id]).Where(s => s != null));
            });
            Api("POST", pc + "flow/external/flow-statics", r =>
            {
                var records = JToken.Parse(r["externalFlowModels"] ?? "null") as JArray;
                if (records == null) throw new BimError(PARAM_ERROR, "流量统计为空");
                foreach (var x in records) ((JArray)Approvals["flowStatics"]).Add(x);
                return true;
            });
        }
    }
}
