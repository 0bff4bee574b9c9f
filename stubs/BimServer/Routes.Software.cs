// Stand-in of the product's web service: software center paths (job L9), from the seed's "software" section.
// "packages" names each object put in the object storage at start (name -> size, filled with fixed pseudo-random
// bytes); an app's "package" and an enterprise frame's "object" are answered as download links to them.
using System;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Stubs
{
    public partial class BimServer
    {
        private JObject Software { get { return (JObject)State["software"]; } }

        [Routes]
        private void SoftwareRoutes()
        {
            foreach (var p in ((JObject)Software["packages"]).Properties())
            {
                var bytes = new byte[(int)p.Value];
                new Random(bytes.Length).NextBytes(bytes);
                Objects[p.Name] = bytes;
            }
            const string pc = "/v1/api/pc/software/";
            Api("GET", pc + "list", r =>
            {
                int start = int.Parse(r["start"]), limit = int.Parse(r["limit"]);
                var apps = (JArray)Software["apps"];
                var page = apps.Skip((start - 1) * limit).Take(limit).Select(a => { var x = (JObject)a.DeepClone(); x.Remove("package"); return x; });
                return new JObject { ["start"] = start, ["limit"] = limit, ["total"] = apps.Count, ["list"] = new JArray(page) };
            });
            Api("GET", pc + "version", r =>
            {
                var app = Software["apps"].FirstOrDefault(a => (string)a["plugId"] == r["plugId"]);
                if (app == null) throw new BimError(NOT_FOUND, "应用不存在");
                return new JObject { ["plugId"] = app["plugId"], ["plugVersion"] = app["plugVersion"], ["plugLink"] = ObjectUrl((string)app["package"]) };
            });
            Api("GET", pc + "frame/download", r =>
            {
                var frame = Software["frames"].FirstOrDefault(f => (string)f["enpId"] == r["enpId"]);
                if (frame == null) throw new BimError(NOT_FOUND, "企业框架不存在");
                var x = (JObject)frame.DeepClone();
                x.Remove("object");
                x["downloadUrl"] = ObjectUrl((string)frame["object"]);
                return x;
            });
        }
    }
}
