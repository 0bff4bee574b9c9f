// Stand-in of the product's web service (sign-in, API paths, object storage), not the real service.
// Core: HttpListener on 127.0.0.1, route table, {code,msg,ts,result} envelope, access/refresh tokens.
// Routes live in one file per area (Routes.*.cs, ObjectStorage.cs): a method marked [Routes] registers them.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Stubs
{
    [AttributeUsage(AttributeTargets.Method)]
    public class RoutesAttribute : Attribute { }

    /// <summary>An answer with a non-zero code in the envelope.</summary>
    public class BimError : Exception
    {
        public int Code { get; private set; }
        public BimError(int code, string msg) : base(msg) { Code = code; }
    }

    /// <summary>A raw HTTP answer (no envelope).</summary>
    public class Answer
    {
        public int Status = 200;
        public string ContentType = "application/json;charset=UTF-8";
        public byte[] Body = new byte[0];
        public Dictionary<string, string> Headers = new Dictionary<string, string>();
    }

    /// <summary>One request: path, query, form body, headers.</summary>
    public class Req
    {
        public string Method, Path, AccessToken;
        public NameValueCollection Query, Form, Headers;
        public byte[] Body;
        /// <summary>Query value, else form value, else null.</summary>
        public string this[string name] { get { return Query[name] ?? Form[name]; } }
    }

    public partial class BimServer
    {
        public const int LOGIN_EXPIRE = 15012;
        public const int NOT_FOUND = 20403;

        class Route { public string Method, Path; public bool Prefix, Auth; public Func<Req, object> Handler; }

        private readonly List<Route> _routes = new List<Route>();
        private readonly HashSet<string> _access = new HashSet<string>();
        private readonly Dictionary<string, string> _refresh = new Dictionary<string, string>(); // refresh -> access
        private readonly Dictionary<string, Answer> _answerOnce = new Dictionary<string, Answer>();
        private readonly object _lock = new object();
        private HttpListener _listener;

        /// <summary>State seeded from the seed file (one top-level section per area), changed by calls.</summary>
        public JObject State { get; private set; }
        public int Port { get; private set; }
        public string BaseUrl { get { return "http://127.0.0.1:" + Port; } }

        public BimServer(string seedFile, string hitsFile = null)
        {
            State = JObject.Parse(File.ReadAllText(seedFile));
            HitsFile = hitsFile ?? Path.Combine(Path.GetDirectoryName(Path.GetFullPath(seedFile)), "analytics-hits.jsonl");
            foreach (var m in GetType().GetMethods(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public))
                if (m.IsDefined(typeof(RoutesAttribute), false)) m.Invoke(this, null);
        }

        /// <summary>An API path: needs a valid access-token, answers in the envelope with the handler's result.</summary>
        protected void Api(string method, string path, Func<Req, object> handler)
        {
            _routes.Add(new Route { Method = method, Path = path, Auth = true, Handler = handler });
        }

        /// <summary>A raw path (prefix match when it ends with '/'): the handler returns an Answer.</summary>
        protected void Raw(string method, string path, Func<Req, Answer> handler)
        {
            _routes.Add(new Route { Method = method, Path = path, Prefix = path.EndsWith("/"), Handler = handler });
        }

        /// <summary>Starts on 127.0.0.1; port 0 takes a free port.</summary>
        public void Start(int port = 0)
        {
            if (port == 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            Port = port;
            _listener = new HttpListener();
            _listener.Prefixes.Add(BaseUrl + "/");
            _listener.Start();
            new Thread(Loop) { IsBackground = true, Name = "BimServer" }.Start();
        }

        public void Stop()
        {
            var l = _listener;
            _listener = null;
            if (l != null) l.Close();
        }

        /// <summary>Issues a new access/refresh token pair (what a sign-in gives; the refresh token is Base64, with its '=' padding).</summary>
        public string[] Login()
        {
            lock (_lock)
            {
                var pair = new[] { "at-" + Guid.NewGuid().ToString("N"), "rt-" + Convert.ToBase64String(Guid.NewGuid().ToByteArray()) };
                _access.Add(pair[0]);
                _refresh[pair[1]] = pair[0];
                return pair;
            }
        }

        /// <summary>Makes an access token expired: calls with it get code 15012; its refresh token still renews.</summary>
        public void Expire(string accessToken)
        {
            lock (_lock) _access.Remove(accessToken);
        }

        /// <summary>Drops an access token and its refresh token (logout).</summary>
        protected void Revoke(string accessToken)
        {
            Expire(accessToken);
            foreach (var pair in new Dictionary<string, string>(_refresh)) if (pair.Value == accessToken) _refresh.Remove(pair.Key);
        }

        /// <summary>The next request to this path gets this HTTP status and body instead.</summary>
        public void AnswerOnce(string path, int status, string body)
        {
            lock (_lock) _answerOnce[path] = new Answer { Status = status, Body = Encoding.UTF8.GetBytes(body) };
        }

        public static long Now()
        {
            return (long)(DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds;
        }

        private void Loop()
        {
            while (true)
            {
                HttpListenerContext ctx;
                try { ctx = _listener.GetContext(); }
                catch { return; }
                // A thread per request, not the pool: clients in the same process (tests) block pool
                // threads while they wait for the answer.
                new Thread(() => Handle(ctx)) { IsBackground = true }.Start();
            }
        }

        private void Handle(HttpListenerContext ctx)
        {
            Answer answer;
            try
            {
                var req = Read(ctx.Request);
                lock (_lock) answer = Dispatch(req);
            }
            catch (Exception ex)
            {
                answer = new Answer { Status = 500, Body = Encoding.UTF8.GetBytes(ex.ToString()) };
            }
            try
            {
                var res = ctx.Response;
                res.StatusCode = answer.Status;
                res.ContentType = answer.ContentType;
                foreach (var h in answer.Headers)
                    foreach (var v in h.Value.Split('\n')) res.AppendHeader(h.Key, v);
                res.ContentLength64 = answer.Body.Length;
                res.OutputStream.Write(answer.Body, 0, answer.Body.Length);
                res.Close();
            }
            catch
            {
                // the client went away
            }
        }

        private static Req Read(HttpListenerRequest r)
        {
            var body = new MemoryStream();
            r.InputStream.CopyTo(body);
            var raw = r.RawUrl.Split(new[] { '?' }, 2);
            var req = new Req
            {
                Method = r.HttpMethod,
                Path = Uri.UnescapeDataString(raw[0]),
                Query = HttpUtility.ParseQueryString(raw.Length > 1 ? raw[1] : ""),
                Headers = r.Headers,
                Body = body.ToArray(),
                AccessToken = r.Headers["access-token"],
            };
            bool form = req.Body.Length > 0 && (r.ContentType == null || !r.ContentType.StartsWith("application/octet-stream"));
            req.Form = HttpUtility.ParseQueryString(form ? Encoding.UTF8.GetString(req.Body) : "");
            return req;
        }

        private Answer Dispatch(Req req)
        {
            Answer once;
            if (_answerOnce.TryGetValue(req.Path, out once))
            {
                _answerOnce.Remove(req.Path);
                return once;
            }
            var route = _routes.Find(x => x.Method == req.Method && !x.Prefix && x.Path == req.Path)
                ?? _routes.Find(x => x.Method == req.Method && x.Prefix && req.Path.StartsWith(x.Path));
            if (route == null) return new Answer { Status = 404 };
            if (!route.Auth) return (Answer)route.Handler(req);

            var answer = new Answer();
            object result = null;
            int code = 0;
            string msg = "";
            try
            {
                if (!CheckToken(req, answer)) throw new BimError(LOGIN_EXPIRE, "登录已过期");
                result = route.Handler(req);
            }
            catch (BimError e)
            {
                code = e.Code;
                msg = e.Message;
            }
            var envelope = new JObject { ["code"] = code, ["msg"] = msg, ["ts"] = Now(), ["result"] = result == null ? null : JToken.FromObject(result) };
            answer.Body = Encoding.UTF8.GetBytes(envelope.ToString(Formatting.None));
            return answer;
        }

        /// <summary>
        /// A known access-token passes. Otherwise an Authorization header (base64 JSON with
        /// tokenInfo.refreshToken) naming a known refresh token renews the pair: the old one is
        /// dropped and the new one goes back in Set-Cookie.
        /// </summary>
        private bool CheckToken(Req req, Answer answer)
        {
            if (req.AccessToken != null && _access.Contains(req.AccessToken)) return true;
            var auth = req.Headers["Authorization"];
            if (string.IsNullOrEmpty(auth)) return false;
            string refresh, old;
            try { refresh = (string)JObject.Parse(Encoding.ASCII.GetString(Convert.FromBase64String(auth)))["tokenInfo"]["refreshToken"]; }
            catch { return false; }
            if (refresh == null || !_refresh.TryGetValue(refresh, out old)) return false;
            _refresh.Remove(refresh);
            _access.Remove(old);
            var renewed = Login();
            req.AccessToken = renewed[0];
            answer.Headers["Set-Cookie"] = "access-token=" + renewed[0] + ";Path=/\nrefresh-token=" + renewed[1] + ";Path=/";
            return true;
        }
    }
}
