/*
 * Holds process-wide session state shared by the connection code: the server base URL chosen from
 * a JSON config file, the app id, the upload and analytics URLs, the product and protocol
 * versions, a device MAC address, and the current access and refresh tokens. SetServerConfig has
 * to run before BIMURL, ServerAddress or GetWebURL are used, because BIMURL throws while its field
 * is empty. GetWebURL builds web page addresses from BIMURL and the configured virtual path.
 * SetToken replaces the tokens and raises TokenChanged only when one of them changes.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using RALRITIA.Common;
using System.Net.NetworkInformation;
using System.IO;
using System.Management;
using Newtonsoft.Json;

namespace RALRITIA.Connection
{
    public static class NBSessionContext
    {
        public const string CNS_BIMURL = "https://bim.example";

        private static string _defaultMacAddr = null;

        /// <summary>
        /// MAC地址
        /// </summary>
        private static string _macAddr = null;
        /// <summary>
        /// channel id
        /// </summary>
        public static string ChannelID { get { return "0"; } }
        /// <summary>
        /// MAC地址
        /// </summary>
        public static string MacAddress
        {
            get
            {
                // Found on first read and cached. The order is: the first network interface that
                // is up, then the first IP-enabled adapter from WMI
                // Win32_NetworkAdapterConfiguration, then the value from SetDefaultMacAddr, and
                // last six bytes of a new Guid. An interface that is up but has no physical
                // address yields "", which moves on to WMI. Both real sources give 12 hex digits
                // with no separators, e.g. "001A2B3C4D5E". A Guid fallback is cached too, so it
                // stays the same for the rest of the process.
                if (StringHelper.IsNullOrWhiteSpace(_macAddr))
                {
                    try
                    {
                        _macAddr = FrameworkPatch.Linq.Enumerable.FirstOrDefault(
                            FrameworkPatch.Linq.Enumerable.Select(
                                FrameworkPatch.Linq.Enumerable.Where(
                                    NetworkInterface.GetAllNetworkInterfaces(),
                                    nic => nic.OperationalStatus == OperationalStatus.Up),
                                nic => nic.GetPhysicalAddress().ToString()));

                        if (StringHelper.IsNullOrWhiteSpace(_macAddr))
                        {
                            ManagementObjectSearcher query = new ManagementObjectSearcher("select * from Win32_NetworkAdapterConfiguration");
                            foreach (ManagementObject mo in query.Get())
                            {
                                // WMI returns IPEnabled as a boolean, whose ToString is "True" for
                                // true.
                                if (mo["IPEnabled"].ToString() == "True")
                                {
                                    _macAddr = mo["MacAddress"].ToString().Replace(":", "");
                                    break;
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Lookup failures are only logged; the fallbacks below still run.
                        RALRITIA.Common.Logger.Default.Error("获取MAC地址失败", ex);
                        // ignore.
                    }

                    try
                    {
                        if (StringHelper.IsNullOrWhiteSpace(_macAddr))
                        {
                            _macAddr = _defaultMacAddr;
                        }
                        if (StringHelper.IsNullOrWhiteSpace(_macAddr))
                        {
                            byte[] bytes = new byte[6];
                            // The bytes come from a new Guid, so different machines get different
                            // addresses. The dashed BitConverter format differs from the real-MAC
                            // form.
                            Array.Copy(Guid.NewGuid().ToByteArray(), bytes, 6);
                            _macAddr = BitConverter.ToString(bytes);
                        }
                    }
                    catch
                    {
                        if (StringHelper.IsNullOrWhiteSpace(_macAddr))
                        {
                            byte[] bytes = new byte[6];
                            Array.Copy(Guid.NewGuid().ToByteArray(), bytes, 6);
                            _macAddr = BitConverter.ToString(bytes);
                        }
                    }
                }

                return _macAddr;
            }
        }

        private static string _bimurl = string.Empty;

        /// <summary>
        /// App Id
        /// </summary>
        public static string AppId { get; set; } = null;

        /// <summary>
        /// BIM Server Base URL
        /// </summary>
        public static string BIMURL
        {
            get
            {
                // Empty until SetServerConfig assigns it; reading it before that throws a plain
                // Exception.
                if (_bimurl == string.Empty)
                {
                    throw new Exception("未设置服务端配置");
                }
                return _bimurl;
            }
        }

        /// <summary>
        /// 日志包上传的对象存储地址（server.json 的 NosUploadUrl）
        /// </summary>
        public static string NosUploadUrl { get; private set; } = "https://nosup-eastchina1.126.net";

        /// <summary>
        /// 使用统计的收集地址（server.json 的 AnalyticsUrl）
        /// </summary>
        public static string AnalyticsUrl { get; private set; } = "https://www.google-analytics.com/";

        /// <summary>
        /// web server address
        /// </summary>
        public static string ServerAddress
        {
            get { return NBSessionContext.BIMURL; }
        }

        /// <summary>
        /// The device-info header caches the version the first time it is built, so this has to be
        /// called before the first request to take effect there.
        /// </summary>
        public static void SetProductVersion(string version)
        {
            ProductVersion = version;
        }

        private static JsonServerConfig _serverConfig = null;

        public class ReadConfigFile<T>
        {
            /// <summary>
            /// Any read or parse failure, including a missing file, is logged at debug level and
            /// returns default(T), which is null for a class such as JsonServerConfig.
            /// </summary>
            public static T ReadConfigJson(string configFileName)
            {
                Common.Logger.Default.Debug("[Read config]: " + typeof(T));
                try
                {
                    using (System.IO.StreamReader reader = new System.IO.StreamReader(configFileName))
                    {
                        return JsonConvert.DeserializeObject<T>(reader.ReadToEnd());
                    }
                }
                catch (Exception ex)
                {
                    Common.Logger.Default.Debug("[Read config failed]: " + ex.Message);
                    return default(T);
                }
            }
        }

        public class JsonServerConfig
        {
            //将server.json模型化
            public JsonServerAddress ServerAddress { get; set; }

            public string AppId { get; set; } = null;

            public string NosUploadUrl { get; set; }

            public string AnalyticsUrl { get; set; }

            public class JsonServerAddress
            {
                public JsonServerType ServerType { get; set; }
                public string IsUsed { get; set; }
                public string URLVirtualPath { get; set; }
            }

            public class JsonServerType
            {
                public string prod { get; set; }
                public string dev { get; set; }
                public string test { get; set; }
                public string pre { get; set; }
                public string erting { get; set; }
                public string myTest { get; set; }
            }
        }

        public static void SetServerConfig(string configFileName)
        {
            try
            {
                // Without a file name or with a missing file, the built-in URL is used and AppId
                // is set to empty. A default address (IsUsed "prod", virtual path "/c/#") is added
                // only if none exists. A file is read only while no config is loaded, so later
                // calls with a file change nothing.
                if ((string.IsNullOrEmpty(configFileName)) || !File.Exists(configFileName))
                {

                    if (_serverConfig == null)
                    {
                        _serverConfig = new JsonServerConfig();
                    }
                    if (_serverConfig.ServerAddress == null)
                    {
                        _serverConfig.ServerAddress = new JsonServerConfig.JsonServerAddress();
                        _serverConfig.ServerAddress.IsUsed = "prod";
                        _serverConfig.ServerAddress.URLVirtualPath = "/c/#";
                        RALRITIA.Common.Logger.Default.Info("Server address is https://bim.example");
                    }
                    AppId = string.Empty;
                    _bimurl = CNS_BIMURL;
                }
                else if (_serverConfig == null)  //只加载一次
                {
                    _serverConfig = ReadConfigFile<JsonServerConfig>.ReadConfigJson(configFileName);
                    // A null config or an unknown IsUsed key throws here. The catch then sets the
                    // default URL and the default server address, as for a missing file.
                    var server = _serverConfig.ServerAddress;
                    // IsUsed picks the entry by exact, case-sensitive key, e.g. "test" selects
                    // ServerType.test.
                    _bimurl = new Dictionary<string, string>()
                        {
                            {"prod", server.ServerType.prod},
                            {"dev", server.ServerType.dev},
                            {"test", server.ServerType.test},
                            {"pre", server.ServerType.pre},
                            {"erting", server.ServerType.erting},
                            {"myTest", server.ServerType.myTest}
                        }[_serverConfig.ServerAddress.IsUsed];
                    AppId = _serverConfig.AppId == null ? string.Empty : _serverConfig.AppId;
                    // The upload and analytics URLs keep their built-in defaults unless the file
                    // gives a non-blank value.
                    if (!StringHelper.IsNullOrWhiteSpace(_serverConfig.NosUploadUrl)) NosUploadUrl = _serverConfig.NosUploadUrl;
                    if (!StringHelper.IsNullOrWhiteSpace(_serverConfig.AnalyticsUrl)) AnalyticsUrl = _serverConfig.AnalyticsUrl;
                    RALRITIA.Common.Logger.Default.Info("Server address is " + _bimurl);
                }
            }
            catch (Exception ex)
            {
                RALRITIA.Common.Logger.Default.Error("Cannot get server address." + ex.Message);
                _bimurl = CNS_BIMURL;
                // _serverConfig is now set, so a later call with a valid file skips loading.
                _serverConfig = new JsonServerConfig { ServerAddress = new JsonServerConfig.JsonServerAddress { IsUsed = "prod", URLVirtualPath = "/c/#" } };
            }
        }

        public static void SetDefaultMacAddr(string macAddr)
        {
            _defaultMacAddr = macAddr;
        }

        public enum URLType
        {
            none,
            login,
            loginPC,
            loginCAD,
            home,
            userBase,
            resetPassword,
            register,
            NoEnterprisePage
        }

        public static string GetWebURLAutoLogin(NBSessionContext.URLType type)
        {
            // Only home and userBase with a non-blank token ask the server for an auto-login URL.
            // A null reply, or any other type, falls back to GetWebURL.
            if ((type == URLType.home
                || type == URLType.userBase)
                && !StringHelper.IsNullOrWhiteSpace(CurrentToken))
            {
                var ws = new SwaggerRequestHelper();
                SwaggerRequestHelper.WebURLAutoLoginType autoLoginType = SwaggerRequestHelper.WebURLAutoLoginType.home;
                if (type == URLType.userBase)
                {
                    autoLoginType = SwaggerRequestHelper.WebURLAutoLoginType.userBase;
                }
                var result = ws.GetWebURLAultoLogin(autoLoginType);

                if (result != null)
                {
                    return result.result;
                }
            }

            return NBSessionContext.GetWebURL(type);
        }

        public static string GetWebURL(NBSessionContext.URLType type = NBSessionContext.URLType.none)
        {
            // Drops one trailing '/' and a trailing numeric port, then adds the virtual path and a
            // page suffix. A base ending in "host:8443/" becomes "host" + "/c/#" + "/home/mine".
            // loginPC, loginCAD and NoEnterprisePage instead start again from the unchanged
            // BIMURL, so they keep the port and any slash.
            var serverAddress = NBSessionContext.BIMURL;

            if (serverAddress.EndsWith("/"))
            {
                serverAddress = serverAddress.Substring(0, serverAddress.Length - 1);
            }

            var lastColonIndex = serverAddress.LastIndexOf(':');

            int port;
            // With no port, the last colon is the scheme's, and "//host" is not a number, so
            // nothing is cut.
            if (lastColonIndex >= 0 && int.TryParse(serverAddress.Substring(lastColonIndex + 1, serverAddress.Length - lastColonIndex - 1), out port))
            {
                serverAddress = serverAddress.Substring(0, lastColonIndex);
            }

            var url = new System.Text.StringBuilder(serverAddress);
            url.Append(_serverConfig.ServerAddress.URLVirtualPath);

            switch(type)
            {
                case NBSessionContext.URLType.loginPC:
                    url = new System.Text.StringBuilder(NBSessionContext.BIMURL + "/c/pc/login-pc.html");
                    break;
                case NBSessionContext.URLType.loginCAD:
                    url = new System.Text.StringBuilder(NBSessionContext.BIMURL + "/c/pc/login-pc.html?cad");
                    break;
                case NBSessionContext.URLType.NoEnterprisePage:
                    url = new System.Text.StringBuilder(NBSessionContext.BIMURL + "/c/pc/apply.html");
                    break;
                case NBSessionContext.URLType.login:
                    url.Append("/login");
                    break;
                case NBSessionContext.URLType.home:
                    url.Append("/home/mine");
                    break;
                case NBSessionContext.URLType.resetPassword:
                    url.Append("/resetPassword");
                    break;
                case NBSessionContext.URLType.userBase:
                    url.Append("/user/base");
                    break;
                // register gives the same address as login; none adds no suffix.
                case NBSessionContext.URLType.register:
                    url.Append("/login");
                    break;
            }

            return url.ToString();
        }

        /// <summary>
        /// AccessToken
        /// </summary>
        public static string CurrentToken { get; private set; }

        /// <summary>
        /// refresh token
        /// </summary>
        public static string RefreshToken { get; private set; }

        /// <summary>
        /// product version
        /// </summary>
        public static string ProductVersion { get; private set; } 
            = Application.ProductVersion;

        /// <summary>
        /// protocol version
        /// </summary>
        public static Version ProtocolVersion { get; private set; } 
            = new Version(1, 0);

        public static event EventHandler<EventArgs> TokenChanged;

        public static void SetToken(string currentToken, string refreshToken)
        {
            // If neither string changed, nothing is set and no event fires. Otherwise both are
            // replaced and TokenChanged is raised with a null sender, synchronously on the calling
            // thread.
            if (CurrentToken == currentToken
                && RefreshToken == refreshToken)
            {
                return;
            }

            CurrentToken = currentToken;
            RefreshToken = refreshToken;

            if (TokenChanged != null)
            {
                TokenChanged.Invoke(null, EventArgs.Empty);
            }
        }
    }
}
