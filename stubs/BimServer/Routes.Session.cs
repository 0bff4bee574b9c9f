// Stand-in of the product's web service: account, session and device paths (jobs L1, L2), from the
// seed's "session" section. Authorisation answers unbound (odiBindStatus 0) unless a test sets it.
using System;
using Newtonsoft.Json.Linq;

namespace Stubs
{
    public partial class BimServer
    {
        private JObject Session { get { return (JObject)State["session"]; } }

        [Routes]
        private void SessionRoutes()
        {
            foreach (var t in Session["tokens"] ?? new JArray())
            {
                _access.Add((string)t["accessToken"]);
                _refresh[(string)t["refreshToken"]] = (string)t["accessToken"];
            }
            const string pc = "/v1/api/pc/";
            Api("GET", pc + "user", r => Session["user"]);
            Api("GET", pc + "user/logout", r => { Revoke(r.AccessToken); return true; });
            Api("GET", pc + "user/authorize/info", r => Session["authorize"]);
            Api("GET", pc + "login/odi", r => Session["odi"]);
            Api("GET", pc + "version", r => Session["version"]);
            Api("GET", pc + "conf", r => Session["config"]);
            Api("GET", pc + "im/get-token", r => Session["yx"]);
            // GET gives a one-time web login ticket; POST with type 1/2 gives the auto-login page URL.
            Api("GET", pc + "login/token", r => LoginTicket());
            Api("POST", pc + "login/token", r => BaseUrl + (string)Session["webPath"] + (r["type"] == "2" ? "/user/base" : "/home/mine") + "?ticket=" + LoginTicket());
            Api("POST", pc + "login/sign-in", r => { Session["signTool"] = true; return true; });
            Api("POST", pc + "login/sign-out", r => { Session["signTool"] = false; return null; });
            Api("POST", pc + "device/heart", r => { Session["heartbeats"] = (int)(Session["heartbeats"] ?? 0) + 1; return true; });
        }

        private string LoginTicket()
        {
            var ticket = "lt-" + Guid.NewGuid().ToString("N");
            ((JArray)(Session["tickets"] ?? (Session["tickets"] = new JArray()))).Add(ticket);
            return ticket;
        }
    }
}
