// Stand-in of the product's web service: log and feedback paths (job L8), kept in the seed's "logs" section.
using System;
using Newtonsoft.Json.Linq;

namespace Stubs
{
    public partial class BimServer
    {
        private JObject Logs { get { return (JObject)State["logs"]; } }

        private JArray LogList(string name)
        {
            return (JArray)(Logs[name] ?? (Logs[name] = new JArray()));
        }

        [Routes]
        private void LogRoutes()
        {
            const string pc = "/v1/api/pc/logfile/";
            Api("POST", pc + "single-token", r =>
            {
                var name = "log-" + Guid.NewGuid().ToString("N") + "-" + r["fileName"];
                return new JObject { ["Object"] = name, ["bucketName"] = "logs", ["token"] = IssueNosToken(name) };
            });
            // Registers a log record (feedback text, and the uploaded zip when nosName is given).
            Api("POST", pc + "upload", r =>
            {
                var nosName = r["nosName"] ?? "";
                if (nosName != "" && !Objects.ContainsKey(nosName)) throw new BimError(NOT_FOUND, "日志文件不存在");
                var record = new JObject { ["id"] = Guid.NewGuid().ToString("N") };
                foreach (var key in new[] { "userId", "nosName", "fileName", "version", "type", "content", "os", "fileSize" }) record[key] = r[key];
                LogList("records").Add(record);
                return (string)record["id"];
            });
            Api("POST", pc + "update", r =>
            {
                JToken record = null;
                foreach (var x in LogList("records")) if ((string)x["id"] == r["userLogId"]) record = x;
                if (record == null) throw new BimError(NOT_FOUND, "日志记录不存在");
                if (!Objects.ContainsKey(r["nosName"] ?? "")) throw new BimError(NOT_FOUND, "日志文件不存在");
                foreach (var key in new[] { "nosName", "fileName", "fileSize" }) record[key] = r[key];
                return (string)record["id"];
            });
            Api("POST", pc + "upload-log", r =>
            {
                LogList("messages").Add(r["message"]);
                return new JObject { ["pcLogSwitch"] = Logs["pcLogSwitch"], ["result"] = true };
            });
            Api("GET", pc + "get-status", r => Logs["uploadStatus"]);
            Api("GET", pc + "del-status", r => { Logs["uploadStatus"] = false; return true; });
            Api("POST", pc + "upload-data", r => { LogList("frameData").Add(r["message"]); return new JObject(); });
        }
    }
}
