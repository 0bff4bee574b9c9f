// Example: reads a server.json, sets a token, starts the heartbeat and calls the Connection library.
// Usage: ConnectionExample.exe [server.json] [access-token] [refresh-token]
// (defaults: the server.json shipped beside the library, and the stand-in seed's demo tokens).
using System;
using System.IO;
using System.Threading;
using RALRITIA.Connection;

namespace ConnectionExample
{
    public static class Program
    {
        /// <summary>
        /// Returns 0 when every call succeeds and 1 when any of them throws.
        /// </summary>
        public static int Main(string[] args)
        {
            NBSessionContext.SetServerConfig(args.Length > 0 ? args[0] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "server.json"));
            NBSessionContext.SetToken(args.Length > 1 ? args[1] : "demo-access", args.Length > 2 ? args[2] : "demo-refresh");
            Console.WriteLine("server: " + NBSessionContext.BIMURL);

            // Started before the session calls so that its status can be polled at the end. The
            // finally block below stops it on every path out of the try.
            HeartBeatLoop.Run();
            try
            {
                var session = new NBSession();
                var user = session.GetUser();
                Console.WriteLine("user: {0} {1}", user.userID, user.trueName);
                // A null result prints as unknown rather than failing.
                var version = session.CheckAppVersion("1.0.0", user.userID);
                Console.WriteLine("latest version: " + (version == null ? "unknown" : version.version + " " + version.link));
                // Any non-zero odiBindStatus counts as bound.
                Console.WriteLine("membership bound: " + (session.GetUserAuthorizeInfo().odiBindStatus != 0));
                Console.WriteLine("home page: " + NBSessionContext.GetWebURLAutoLogin(NBSessionContext.URLType.home));
                // Init with the user's id and name runs before the upload that follows.
                LogUploader.Init(user.userID, user.trueName);
                Console.WriteLine("feedback id: " + LogUploader.UploadLogFile(null, UploadLogParameter.LogType.User, "example feedback", true, null));
                // Polls up to 50 times at 100 ms, about five seconds, and leaves early once the
                // status is OnLine. Whatever status is reached is printed.
                for (int i = 0; i < 50 && HeartBeatLoop.LastStatus != HeartBeatLoop.HeartBeatStatus.OnLine; i++) Thread.Sleep(100);
                Console.WriteLine("heartbeat: " + HeartBeatLoop.LastStatus);
                return 0;
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine(ex.Message);
                return 1;
            }
            finally
            {
                HeartBeatLoop.Stop();
            }
        }
    }
}
