/*
 * Drives the connection layer against the BimServerFixture shared by the BimServer collection. It
 * covers server configuration and web URLs, account and session calls, the heartbeat loop, log and
 * feedback upload through LogUploader, the raw Call entry point and its request log, token
 * renewal, and error mapping. Each test uses its own NBSession and reads back what the fixture's
 * Server recorded in State and Objects to confirm a request arrived. Tests that run the heartbeat
 * loop or log out undo that in finally blocks, because later tests in the collection rely on a
 * logged-in session.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading;
using RALRITIA.Common;
using RALRITIA.Connection;
using Xunit;

namespace RALRITIA.Tests
{
    /// <summary>
    /// The collection gives these tests one shared fixture instance and runs them one after
    /// another.
    /// </summary>
    [Collection("BimServer")]
    public class ConnectionTests
    {
        private readonly BimServerFixture f;
        /// <summary>
        /// A fresh session per test, since xUnit creates a new class instance for every test.
        /// </summary>
        private readonly NBSession session = new NBSession();

        public ConnectionTests(BimServerFixture fixture)
        {
            f = fixture;
        }

        static bool WaitFor(Func<bool> condition)
        {
            // Up to 1000 rounds of 10 ms, about 10 s, before giving the condition's final value.
            for (int i = 0; i < 1000 && !condition(); i++) Thread.Sleep(10);
            return condition();
        }

        /// <summary>Runs LogUploader.UploadLogFile and waits (bounded) for its callback.</summary>
        static Exception UploadAndWait(string id, bool onlyFeedback, string feedback)
        {
            Exception result = null;
            var done = new ManualResetEvent(false);
            // The callback may run on another thread, so the event hands its exception back to
            // this one: null on success, with a 30 s bound on the wait.
            LogUploader.UploadLogFile(id, UploadLogParameter.LogType.User, feedback, onlyFeedback, e => { result = e; done.Set(); });
            Assert.True(done.WaitOne(30000));
            return result;
        }

        [Fact]
        public void L1_ServerConfigGivesTheWebUrlsAndTokensRaiseTokenChanged()
        {
            var host = new Uri(f.Server.BaseUrl).Host;
            Assert.Equal(f.Server.BaseUrl, NBSessionContext.BIMURL);
            Assert.Equal(f.Server.BaseUrl + "/nos", NBSessionContext.NosUploadUrl);
            Assert.Equal(f.Server.BaseUrl + "/", NBSessionContext.AnalyticsUrl);
            // The login page is built from the host alone, without the port, while the CAD login
            // page keeps the full base URL.
            Assert.Equal("http://" + host + "/c/#/login", NBSessionContext.GetWebURL(NBSessionContext.URLType.login));
            Assert.Equal(f.Server.BaseUrl + "/c/pc/login-pc.html?cad", NBSessionContext.GetWebURL(NBSessionContext.URLType.loginCAD));
            // The auto-login form appends an lt- ticket for the user page; for resetPassword it
            // returns the plain URL unchanged.
            Assert.StartsWith(f.Server.BaseUrl + "/c/#/user/base?ticket=lt-", NBSessionContext.GetWebURLAutoLogin(NBSessionContext.URLType.userBase));
            Assert.Equal(NBSessionContext.GetWebURL(NBSessionContext.URLType.resetPassword), NBSessionContext.GetWebURLAutoLogin(NBSessionContext.URLType.resetPassword));
            Assert.False(string.IsNullOrEmpty(NBSessionContext.MacAddress));
            Assert.Equal(NBSessionContext.MacAddress, NBSessionContext.MacAddress);

            int changed = 0;
            EventHandler<EventArgs> onChanged = (s, e) => changed++;
            NBSessionContext.TokenChanged += onChanged;
            try
            {
                // Across the login and setting the same token pair again, TokenChanged is raised
                // exactly once.
                f.Login();
                NBSessionContext.SetToken(NBSessionContext.CurrentToken, NBSessionContext.RefreshToken);
                Assert.Equal(1, changed);
            }
            finally
            {
                // Unsubscribed because the event is static and would keep counting in later tests.
                NBSessionContext.TokenChanged -= onChanged;
            }

            // a malformed server.json gives the built-in address (in a fresh domain: the config loads once per process)
            var domain = AppDomain.CreateDomain("config", null, AppDomain.CurrentDomain.SetupInformation);
            // The empty temporary file serves as the malformed server.json.
            domain.SetData("file", Path.GetTempFileName());
            // The callback runs inside the new domain, so the path goes in and the resulting URL
            // comes out through the domain's data slots rather than through captured variables.
            domain.DoCallBack(() => { NBSessionContext.SetServerConfig((string)AppDomain.CurrentDomain.GetData("file")); AppDomain.CurrentDomain.SetData("url", NBSessionContext.GetWebURL(NBSessionContext.URLType.login)); });
            Assert.Equal(NBSessionContext.CNS_BIMURL + "/c/#/login", domain.GetData("url"));
            // The path is read back from the domain's data before the domain is unloaded.
            File.Delete((string)domain.GetData("file"));
            AppDomain.Unload(domain);
        }

        [Fact]
        public void L2_AccountAndSessionCallsReturnWhatTheServiceHolds()
        {
            // The expected values are what the fixture's service holds for the logged-in user
            // u1001.
            var user = session.GetUser();
            Assert.Equal("u1001", user.userID);
            Assert.Equal("张工", user.trueName);
            Assert.StartsWith("lt-", session.GetLoginToken());
            Assert.Equal("2.1.0", session.CheckAppVersion("2.0.0", user.userID).version);
            Assert.Equal("400-000-0000", session.GetConfig().bimTel);
            Assert.Equal(0, session.GetUserAuthorizeInfo().odiBindStatus);
            Assert.False(string.IsNullOrEmpty(session.GetLoginOdiInfo().oauthUrl));
            Assert.Equal("acc-u1001", session.GetYXInfo().accId);
            // The sign-tool flag is read straight from the service state to show that both the
            // login and the logout reached it.
            Assert.True(session.TryLoginSignTool());
            Assert.True((bool)f.Server.State["session"]["signTool"]);
            session.LogoutSignTool();
            Assert.False((bool)f.Server.State["session"]["signTool"]);

            // The heartbeat count before the loop starts; a larger count afterwards shows that
            // beats were sent.
            int beats = (int)f.Server.State["session"]["heartbeats"];
            HeartBeatLoop.Run();
            try
            {
                Assert.True(WaitFor(() => HeartBeatLoop.LastStatus == HeartBeatLoop.HeartBeatStatus.OnLine));
                Assert.True((int)f.Server.State["session"]["heartbeats"] > beats);
            }
            finally
            {
                // Stopped in finally so the loop never outlives the test, after which IsRunning
                // reads false.
                HeartBeatLoop.Stop();
            }
            Assert.False(HeartBeatLoop.IsRunning());
        }

        [Fact]
        public void L8_LogsFeedbackFrameDataAndTheZippedAppDataReachTheService()
        {
            var logs = f.Server.State["logs"];
            // UploadLog returns the service's pcLogSwitch, and the message lands in the service's
            // messages list.
            Assert.True(session.UploadLog("客户端日志").pcLogSwitch);
            Assert.Contains("客户端日志", logs["messages"].Values<string>());
            // The upload status reads true, ClearUploadLogStatus resets it, and it then reads
            // false.
            Assert.True(session.GetUploadLogStatus());
            Assert.True(session.ClearUploadLogStatus());
            Assert.False(session.GetUploadLogStatus());
            session.UploadFrameData(new UploadFrameDataRequest { message = "{\"Name\":\"frames\"}" });
            Assert.Contains("{\"Name\":\"frames\"}", logs["frameData"].Values<string>());

            // Writing a line gives the default log content for the archive that is checked below.
            Logger.Default.Info("L8 marker");
            // Init sets the user id and name that the uploader puts on the archive; the name
            // prefixes the first entry.
            LogUploader.Init("u1001", "张工");
            Assert.Null(UploadAndWait(null, false, "带日志的反馈"));
            // The newest record is the one just made, and its nosName keys the uploaded bytes in
            // the fixture's Objects.
            var record = logs["records"].Last;
            Assert.Equal("带日志的反馈", (string)record["content"]);
            Assert.EndsWith(".zip", (string)record["fileName"]);
            using (var zip = new ZipArchive(new MemoryStream(f.Server.Objects[(string)record["nosName"]])))
            {
                // Entry paths may use backslashes, so they are normalised before matching the log
                // file's path.
                Assert.Contains(zip.Entries, e => e.FullName.Replace('\\', '/').EndsWith("Logs/Default.log"));
                Assert.StartsWith("张工_", zip.Entries[0].FullName);
            }
        }

        [Fact]
        public void L10_GenericCallGivesTheRawBodyAndRequestsAreLoggedWithTokensMasked()
        {
            var body = session.Call("/v1/api/pc/user", "get", null);
            Assert.Contains("\"code\":0", body);
            Assert.Contains("u1001", body);
            // Only known HTTP verbs are accepted; fetch is refused with ArgumentException.
            Assert.Throws<ArgumentException>(() => session.Call("/v1/api/pc/user", "fetch", null));

            // The Session logger's file holds each request line with its headers and a response
            // summary with a hash and ping time.
            var log = File.ReadAllText(Logger.GetLogger("Session").FilePath);
            Assert.Contains("GET " + f.Server.BaseUrl + "/v1/api/pc/user\r\nheaders:", log);
            Assert.Matches(@"\[Response\] <Hash:\d+> StatusCode: OK, ping: \d+\r\nheaders:", log);
            // The access-token header is written masked, and the real token appears nowhere in the
            // log.
            Assert.Contains("[access-token]:[***]", log);
            Assert.DoesNotContain(NBSessionContext.CurrentToken, log);
        }

        [Fact]
        public void ExpiredTokenIsRetriedOnceAndRenewedButNotAfterLogout()
        {
            HeartBeatLoop.Run(); // as the program runs it: the retry then takes the renewed tokens at once
            try
            {
                Assert.True(WaitFor(() => HeartBeatLoop.LastStatus == HeartBeatLoop.HeartBeatStatus.OnLine)); // next beat in 60 s
                var old = NBSessionContext.CurrentToken;
                // Expire makes the service reject the current token; GetUser still succeeds
                // because the session renews the tokens and retries once.
                f.Server.Expire(old);
                Assert.Equal("u1001", session.GetUser().userID);
                Assert.NotEqual(old, NBSessionContext.CurrentToken);
                Assert.Matches("^rt-.+==$", NBSessionContext.RefreshToken); // the whole Base64 value, '=' padding and all

                var logPath = Logger.GetLogger("Session").FilePath;
                // Measured as a character count, so that only log text written after this point is
                // searched below.
                int logStart = File.ReadAllText(logPath).Length;
                // After the renewed token is expired, LogoutSignTool again moves the session to
                // new tokens, and the new log text holds no GET to the sign-out path.
                f.Server.Expire(NBSessionContext.CurrentToken);
                var renewed = NBSessionContext.CurrentToken;
                session.LogoutSignTool();
                Assert.NotEqual(renewed, NBSessionContext.CurrentToken);
                Assert.DoesNotContain("GET " + f.Server.BaseUrl + "/v1/api/pc/login/sign-out", File.ReadAllText(logPath).Substring(logStart));

                // After Logout an expired login is no longer renewed, so the next call fails with
                // the expiry code.
                Assert.True(session.Logout());
                var ex = Assert.Throws<BIMException>(() => session.GetUser());
                Assert.Equal(BIMResponseCode.SYS_AUTH_LOGIN_EXPIRE, ex.ResponseCode);
            }
            finally
            {
                HeartBeatLoop.Stop();
                // Logging in again leaves a valid session for the rest of the collection.
                f.Login();
            }
        }

        [Fact]
        public void HttpErrorsAndEmptyBodiesRaiseNBSessionExceptionAndErrorCodesRaiseBIMException()
        {
            // AnswerOnce replaces only the next reply for that path, so each call below meets
            // exactly one scripted answer.
            f.Server.AnswerOnce("/v1/api/pc/user", 500, "oops");
            // A non-success status, with or without a body, surfaces as NBSessionException
            // carrying that status code.
            Assert.Equal(500, Assert.Throws<NBSessionException>(() => session.GetUser()).StatusCode);
            f.Server.AnswerOnce("/v1/api/pc/user", 404, "");
            Assert.Equal(404, Assert.Throws<NBSessionException>(() => session.GetUser()).StatusCode);
            f.Server.AnswerOnce("/v1/api/pc/user", 200, "");
            // A 200 reply with an empty body is also an NBSessionException, and its message
            // mentions Empty.
            Assert.Contains("Empty", Assert.Throws<NBSessionException>(() => session.GetUser()).Message);
            f.Server.AnswerOnce("/v1/api/pc/version", 500, "oops");
            // CheckAppVersion swallows the server error and returns null instead of throwing.
            Assert.Null(session.CheckAppVersion("2.0.0", "u1001"));

            // An error code in a well-formed reply maps to BIMException; an unknown userLogId
            // gives RESOURCE_NOT_FOUND.
            var ex = Assert.Throws<BIMException>(() => session.UpdateLog(new UpdateLogParameter { userLogId = "none", nosName = "x", fileName = "x.zip" }));
            Assert.Equal(BIMResponseCode.RESOURCE_NOT_FOUND, ex.ResponseCode);
        }

        [Fact]
        public void LogUploaderSendsFeedbackOnlyOrUpdatesAGivenRecordAndReportsFailures()
        {
            var records = f.Server.State["logs"]["records"];
            LogUploader.Init("u1001", "张工");
            // Starts non-null, so Assert.Null proves the callback ran with null before
            // UploadLogFile returned in feedback-only mode.
            Exception reported = new Exception();
            var id = LogUploader.UploadLogFile(null, UploadLogParameter.LogType.User, "只有文字", true, e => reported = e);
            Assert.Null(reported);
            var record = records.Single(r => (string)r["id"] == id);
            Assert.Equal("只有文字", (string)record["content"]);
            // Feedback only: the record exists, but no archive name was stored on it.
            Assert.Equal("", (string)record["nosName"]);

            int count = records.Count();
            // Passing the existing id updates that record in place, so the record count is
            // unchanged and its nosName now keys a stored archive.
            Assert.Null(UploadAndWait(id, false, ""));
            Assert.Equal(count, records.Count());
            Assert.True(f.Server.Objects.ContainsKey((string)record["nosName"]));

            // A failure reaches the caller only through the callback, here as a BIMException for
            // the unknown id.
            Assert.IsType<BIMException>(UploadAndWait("none", false, ""));
        }
    }
}
