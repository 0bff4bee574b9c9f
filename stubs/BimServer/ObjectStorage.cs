// Stand-in of the product's object storage (NOS), not the real service.
// Upload: POST or PUT {BaseUrl}/nos/{object}, header x-nos-token = the token issued for that object.
// Download: GET {BaseUrl}/nos/{object}, with Range "bytes=N-" or "bytes=N-M" (206 Partial Content).
using System;
using System.Collections.Generic;

namespace Stubs
{
    public partial class BimServer
    {
        /// <summary>Stored objects by name.</summary>
        public Dictionary<string, byte[]> Objects { get; } = new Dictionary<string, byte[]>();
        private readonly Dictionary<string, string> _nosTokens = new Dictionary<string, string>(); // object -> token

        /// <summary>An upload token for one object name (the token paths hand it to the client).</summary>
        public string IssueNosToken(string objectName)
        {
            lock (_lock) return _nosTokens[objectName] = "nos-" + Guid.NewGuid().ToString("N");
        }

        /// <summary>The download URL of a stored object.</summary>
        public string ObjectUrl(string objectName)
        {
            return BaseUrl + "/nos/" + Uri.EscapeDataString(objectName);
        }

        [Routes]
        private void ObjectRoutes()
        {
            Raw("POST", "/nos/", Upload);
            Raw("PUT", "/nos/", Upload);
            Raw("GET", "/nos/", r =>
            {
                byte[] data;
                if (!Objects.TryGetValue(r.Path.Substring(5), out data)) return new Answer { Status = 404 };
                var answer = new Answer { ContentType = "application/octet-stream", Body = data };
                var range = r.Headers["Range"];
                if (range != null && range.StartsWith("bytes="))
                {
                    var parts = range.Substring(6).Split('-');
                    long from = long.Parse(parts[0]);
                    long to = parts[1] == "" ? data.Length - 1 : Math.Min(long.Parse(parts[1]), data.Length - 1);
                    if (from >= data.Length) return new Answer { Status = 416 };
                    answer.Status = 206;
                    answer.Body = new byte[to - from + 1];
                    Array.Copy(data, from, answer.Body, 0, answer.Body.Length);
                    answer.Headers["Content-Range"] = string.Format("bytes {0}-{1}/{2}", from, to, data.Length);
                }
                return answer;
            });
        }

        private Answer Upload(Req r)
        {
            var name = r.Path.Substring(5);
            string token;
            if (!_nosTokens.TryGetValue(name, out token) || token != r.Headers["x-nos-token"]) return new Answer { Status = 403 };
            Objects[name] = r.Body;
            return new Answer();
        }
    }
}
