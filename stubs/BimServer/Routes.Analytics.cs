// Stand-in of the product's web service: the usage-analytics collector (job P10). GET /collect (no envelope,
// no token) records each hit's fields in the seed's "analytics" section and as one JSON line in HitsFile
// (by default analytics-hits.jsonl beside the seed file, started empty each time the stand-in starts).
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Stubs
{
    public partial class BimServer
    {
        /// <summary>The file the analytics hits are recorded in, one JSON object per line.</summary>
        public string HitsFile { get; private set; }

        [Routes]
        private void AnalyticsRoutes()
        {
            File.WriteAllText(HitsFile, "");
            Raw("GET", "/collect", r =>
            {
                var hit = new JObject();
                foreach (string key in r.Query) hit[key] = r.Query[key];
                ((JArray)State["analytics"]["hits"]).Add(hit);
                File.AppendAllText(HitsFile, hit.ToString(Formatting.None) + "\n");
                return new Answer { ContentType = "image/gif" };
            });
        }
    }
}
