// Stand-in of the product's web service: drawing templates (job L6), kept in the seed's "templates" section.
// The template file goes to the object storage; no DWG renderer here, so the preview is the stored drawing.
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Stubs
{
    public partial class BimServer
    {
        private JArray Templates { get { return (JArray)State["templates"]["list"]; } }

        [Routes]
        private void TemplateRoutes()
        {
            const string pc = "/v1/api/pc/template/";
            // A template already held (same md5) needs no upload: directUpload, and its object again.
            Api("POST", pc + "single-token", r =>
            {
                var held = Templates.FirstOrDefault(t => (string)t["md5"] == r["md5"]);
                if (held != null) return new JObject { ["bucketName"] = "template", ["Object"] = held["nosObjId"], ["directUpload"] = true };
                var name = "template-" + Guid.NewGuid().ToString("N") + Path.GetExtension(r["tempName"]);
                return new JObject { ["bucketName"] = "template", ["Object"] = name, ["directUpload"] = false, ["token"] = IssueNosToken(name) };
            });
            Api("POST", pc + "upload", r =>
            {
                byte[] data;
                if (!Objects.TryGetValue(r["object"] ?? "", out data)) throw new BimError(NOT_FOUND, "模板文件不存在");
                if (data.Length.ToString() != r["tempSize"]) throw new BimError(PARAM_ERROR, "模板大小不符");
                var template = new JObject
                {
                    ["tempId"] = "tpl-" + Guid.NewGuid().ToString("N"), ["tempName"] = r["tempName"], ["jobId"] = "job-" + Guid.NewGuid().ToString("N"),
                    ["md5"] = r["md5"], ["tempExtension"] = Path.GetExtension(r["tempName"]).TrimStart('.'), ["tempSize"] = r["tempSize"],
                    ["authorId"] = CurrentUserId, ["previewStatus"] = 1, ["tempStatus"] = 1, ["nosBucketName"] = "template",
                    ["nosObjId"] = r["object"], ["createTs"] = Now(), ["modifyTs"] = Now(),
                };
                Templates.Add(template);
                return template;
            });
            // tempIds: one id, ids separated by commas, or a JSON array of ids.
            Api("GET", pc + "info", r =>
            {
                var ids = (r["tempIds"] ?? "").StartsWith("[") ? JArray.Parse(r["tempIds"]).Values<string>().ToArray() : (r["tempIds"] ?? "").Split(',');
                return new JArray(Templates.Where(t => ids.Contains((string)t["tempId"])));
            });
            Api("POST", "/v1/api/view/dwg", r =>
            {
                var template = Templates.FirstOrDefault(t => (string)t["jobId"] == r["jobId"]);
                if (template == null) throw new BimError(NOT_FOUND, "预览任务不存在");
                return new JObject { ["originImage"] = ObjectUrl((string)template["nosObjId"]) };
            });
        }
    }
}
