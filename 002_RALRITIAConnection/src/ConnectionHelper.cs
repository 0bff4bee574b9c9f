/*
 * Sends synchronous REST calls to the configured server and turns their responses into typed
 * results or exceptions. CreateSyncTask builds the shared headers from generalHeaders, adds a
 * Base64 Authorization header when asked, and passes them to ApiCall. checkResult and both
 * getResult overloads then run checkHTTPResponse and read the body as a ResponseModel. On a
 * login-expired code they resend the same request once with the Authorization header. While the
 * heartbeat loop runs, they also copy tokens from a Set-Cookie header into NBSessionContext. The
 * device-info header is built once and cached, and assertParameter checks required properties by
 * reflection.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Web;
using System.IO;
using System.Net;
using System.Management;


using RALRITIA.Common;

using Newtonsoft.Json;

using RestSharp;

namespace RALRITIA.Connection
{
    /// <summary>
    /// NetworkSession exception
    /// </summary>
    public class NBSessionException : Exception
    {
        /// <summary>
        /// Status code
        /// </summary>
        public int StatusCode { get; private set; }

        /// <summary>
        /// NetworkSession exception constructor
        /// </summary>
        /// <param name="statusCode">Http status code</param>
        /// <param name="message">error message</param>
        public NBSessionException(int statusCode, string message)
            : base(message)
        {
            this.StatusCode = statusCode;
        }

        /// <summary>
        /// Overrite toString
        /// </summary>
        public override string ToString()
        {
            // Puts the status code in front of the base exception text, which holds the type,
            // message and stack trace, e.g.
            // "StatusCode:404,RALRITIA.Connection.NBSessionException: ...".
            return string.Format("StatusCode:{0},{1}", StatusCode, base.ToString());
        }
    }

    /// <summary>
    /// NetworkSession helper class
    /// </summary>
    static class NBSessionHelper
    {
        /// <summary>
        /// json content type
        /// </summary>
        private const string jsonContentType = "application/json;charset=UTF-8";

        /// <summary>
        /// default request parameters
        /// </summary>
        private readonly static Dictionary<string, string> defaultParams;

        /// <summary>
        /// default upload file parameters
        /// </summary>
        private readonly static Dictionary<string, FileParameter> defaultFileParams;

        /// <summary>
        /// general headers
        /// </summary>
        public static Dictionary<string, string> generalHeaders()
        {
            // A new dictionary is built on every call, so CreateSyncTask can add Authorization
            // without affecting other requests. Reading BIMURL throws while no server config is
            // set. The access-token value is whatever CurrentToken holds, including null before
            // any token is set.
            Dictionary<string, string> newHearer = new Dictionary<string, string>();
            newHearer.Add("device-info", commonInfo);
            newHearer.Add("Referer", NBSessionContext.BIMURL);
            newHearer.Add("access-token", NBSessionContext.CurrentToken);
            newHearer.Add("Accept-Encoding", "gzip, deflate");

            return newHearer;
        }

        /// <summary>
        /// lock for device-info
        /// </summary>
        private static object _lockThr = new object();

        /// <summary>
        /// device-info
        /// </summary>
        private static string _commonInfo = null;
        /// <summary>
        /// Double-checked lock: the string is built at most once per process and then reused, so
        /// later changes to version or screen size do not reach the header. If building throws,
        /// _commonInfo stays null and the next read tries again. Result shape:
        /// "platform=pc&amp;macAddr=001A2B3C4D5E&amp;os=win64&amp;osVersion=10.0.19045.0&amp;deviceModel=x64&amp;channel=0&amp;appVersion=1.2.3&amp;buildNumber=4&amp;protocolVersion=1.0&amp;resolution=1920x1080".
        /// </summary>
        private static string commonInfo
        {
            get
            {
                if (_commonInfo == null)
                {
                    lock (_lockThr)
                    {
                        if (_commonInfo == null)
                        {
                            StringBuilder info = new System.Text.StringBuilder();

                            info.Append("platform=pc");

                            string mac = NBSessionContext.MacAddress;
                            if (string.IsNullOrEmpty(mac))
                            {
                                throw new ArgumentNullException("MAC地址获取失败");
                            }
                            info.AppendFormat("&macAddr={0}", mac);

                            // os reports the bitness of Windows and deviceModel the bitness of
                            // this process, so a 32-bit process on 64-bit Windows sends os=win64
                            // and deviceModel=x86.
                            info.AppendFormat("&os=win{0}", (UtilityHelper.Is64BitOperatingSystem ? "64" : "32"));
                            info.AppendFormat("&osVersion={0}", Environment.OSVersion.Version);

                            info.AppendFormat("&deviceModel={0}", (UtilityHelper.Is64BitProcess ? "x64" : "x86"));
                            info.AppendFormat("&channel={0}", NBSessionContext.ChannelID);

                            // ProductVersion must parse as a System.Version of two to four parts,
                            // or this throws. Parts left out read as -1, so "1.2" gives
                            // appVersion=1.2.-1 and buildNumber=-1.
                            Version vProductVersion = new System.Version(NBSessionContext.ProductVersion);
                            info.AppendFormat("&appVersion={0}.{1}.{2}", vProductVersion.Major, vProductVersion.Minor, vProductVersion.Build);
                            info.AppendFormat("&buildNumber={0}", vProductVersion.Revision);

                            Version vProtocolVersion = NBSessionContext.ProtocolVersion;
                            info.AppendFormat("&protocolVersion={0}.{1}", vProtocolVersion.Major, vProtocolVersion.Minor);

                            // Bounds of the primary screen in pixels, read once together with the
                            // rest of the string.
                            var screenRect = System.Windows.Forms.Screen.PrimaryScreen.Bounds;
                            info.AppendFormat("&resolution={0}x{1}", screenRect.Width, screenRect.Height);

                            _commonInfo = info.ToString();
                        }
                    }
                }

                return _commonInfo;
            }
        }

        /// <summary>
        /// static constructor
        /// </summary>
        static NBSessionHelper()
        {
            defaultParams = new Dictionary<string, string>();
            defaultFileParams = new Dictionary<string, FileParameter>();
            // Runs once, before any member of this class is first used. It sets the process-wide
            // limit of concurrent connections per host for ServicePoint-based requests to 200.
            System.Net.ServicePointManager.DefaultConnectionLimit = 200;
        }

        /// <summary>
        /// 编码请求参数
        /// </summary>
        private static string URLEncoding(IDictionary<string, string> parameters)
        {
            // Only values are URL-encoded; keys are written as they are. Example: {a:"x y",
            // b:"1&2"} gives "a=x+y&b=1%262". A null or empty dictionary gives "".
            StringBuilder query = new StringBuilder();
            if (parameters != null && parameters.Count > 0)
            {
                foreach (KeyValuePair<string, string> p in parameters)
                {
                    query.AppendFormat("{0}={1}&", p.Key, HttpUtility.UrlEncode(p.Value));
                }

                // remove last "&"
                query.Remove(query.Length - 1, 1);
            }
            return query.ToString();
        }

        /// <summary>
        /// 构建鉴权信息
        /// </summary>
        private static string buildAuthInfo()
        {
            // Type 1 plus both current tokens are serialized to JSON. The ASCII bytes of that JSON
            // are then Base64-encoded, and Encoding.ASCII writes '?' for any character above 127.
            AuthorizationParameter authorization = new AuthorizationParameter();
            authorization.type = 1;
            authorization.tokenInfo = new AuthorizationTokenParameter();
            authorization.tokenInfo.accessToken = NBSessionContext.CurrentToken;
            authorization.tokenInfo.refreshToken = NBSessionContext.RefreshToken;

            string authJson = JsonConvert.SerializeObject(authorization);

            byte[] bytes = Encoding.ASCII.GetBytes(authJson);
            return Convert.ToBase64String(bytes, 0, bytes.Length);
        }

        /// <summary>
        /// 创建同步远程访问任务
        /// </summary>
        /// <param name="method">方法名</param>
        /// <param name="appendAuth">是否添加鉴权头</param>
        public static object CreateSyncTask(string apiPath, Method method, Dictionary<string, string> parameters, bool appendAuth = false)
        {
            // Authorization is added only to this call's header dictionary. Parameters go out
            // form-urlencoded, and the result of CallApi is returned as object, which the callers
            // below cast to IRestResponse with "as".
            Dictionary<string, string> headers = generalHeaders();
            if (appendAuth)
            {
                headers["Authorization"] = buildAuthInfo();
            }

            ApiCall apiCall = new ApiCall(NBSessionContext.ServerAddress);
            return apiCall.CallApi(apiPath, method, parameters, headers, "application/x-www-form-urlencoded");
        }

        /// <summary>
        /// create request log
        /// </summary>
        /// <param name="apiPath">apiPath</param>
        /// <param name="method">http method</param>
        /// <param name="parameters">request parameters</param>
        public static RequestLog createRequestLog(string apiPath, Method method, Dictionary<string, string> parameters)
        {
            RequestLog reqLog;
            // GET and HEAD carry their parameters in the query string, so the logged URL includes
            // them and the body is logged as "null". For other methods the parameter string is
            // logged as the body. The logged headers come from a fresh generalHeaders call, so an
            // authorized resend is logged without its Authorization header.
            if (method == Method.GET || method == Method.HEAD)
            {
                string strPara = RequestLog.ToStringParameter(parameters);
                // ToStringParameter returns "null", not an empty string, for no parameters.
                reqLog = new RequestLog(NBSessionContext.BIMURL + apiPath + (strPara == "null" ? "" : "?" + strPara), method, generalHeaders());
            }
            else
            {
                reqLog = new RequestLog(NBSessionContext.BIMURL + apiPath, method, RequestLog.ToStringParameter(parameters), generalHeaders());
            }

            return reqLog;
        }

        /// <summary>
        /// check http response
        /// </summary>
        public static void checkHTTPResponse(IRestResponse response)
        {
            if (response == null)
            {
                throw new NullReferenceException();
            }

            // The status is sorted by its hundreds digit: 404/100 = 4 gives a request error,
            // 503/100 = 5 gives a server error. Any other value outside 200–299, such as 301 or 0,
            // gives the generic failure.
            if ((int)response.StatusCode / 100 == 4)
            {
                throw new NBSessionException((int)response.StatusCode, "HTTP Session Request Error With Status Code: " + (int)response.StatusCode);
            }
            else if ((int)response.StatusCode / 100 == 5)
            {
                throw new NBSessionException((int)response.StatusCode, "HTTP Session Server Error With Status Code: " + (int)response.StatusCode);
            }
            else if ((int)response.StatusCode / 100 != 2)
            {
                throw new NBSessionException((int)response.StatusCode, "HTTP Session Failed With Status Code: " + (int)response.StatusCode);
            }

            // response.Content is empty?
            if (string.IsNullOrEmpty(response.Content))
            {
                // A 2xx reply with an empty body is rejected too, because every caller parses
                // Content as a ResponseModel next.
                throw new NBSessionException((int)response.StatusCode, "HTTP Response Content Empty");
            }
        }

        /// <summary>
        /// 通过已知的同步Call的Respona对象获取同步调用结果
        /// </summary>
        /// <param name="response">response</param>
        /// <param name="apiPath">api path</param>
        /// <param name="method">method</param>
        /// <param name="parameters">parameters</param>
        /// <param name="retryLogin">
        /// retry login flag
        /// true: retry login
        /// false: not login
        /// </param>
        public static void checkResult(IRestResponse response, string apiPath, Method method, Dictionary<string, string> parameters, bool retryLogin = false)
        {
            // Only the first pass may resend. The recursive call passes retryLogin = true, so a
            // second login-expired code skips the resend, fails the SUCCESS check and throws
            // BIMException.
            checkHTTPResponse(response);

            ResponseModel model = ResponseModel.Create(response.Content);
            if (model.code == BIMResponseCode.SYS_AUTH_LOGIN_EXPIRE && !retryLogin)
            {
                // retry login operation
                if (!HeartBeatLoop.IsRunning())
                {
                    // While the heartbeat loop is stopped, the calling thread waits 5000 ms before
                    // the resend.
                    System.Threading.Thread.Sleep(5000);
                }

                RequestLog reqLog2 = NBSessionHelper.createRequestLog(apiPath, method, parameters);
                reqLog2.Write();
                // The resend is logged as a new request and carries the Authorization header with
                // both current tokens.
                IRestResponse response2 = NBSessionHelper.CreateSyncTask(apiPath, method, parameters, true) as IRestResponse;

                // Token cookies are taken only while the heartbeat loop is running, and only from
                // the first header named exactly "Set-Cookie".
                if (HeartBeatLoop.IsRunning() && response2.Headers.Count > 0)
                {
                    foreach (var pair in response2.Headers)
                    {
                        if (pair.Name == "Set-Cookie")
                        {
                            excuteCookie(pair.Value as string);
                            break;
                        }
                    }
                }
                new ResponseLog(reqLog2, response2).Write();

                NBSessionHelper.checkResult(response2, apiPath, method, parameters, true);
                return;
            }

            if (model.code != BIMResponseCode.SUCCESS)
            {
                throw new BIMException(model);
            }

            return;
        }

        /// <summary>
        /// 通过已知的同步Call的Respona对象获取同步调用结果
        /// </summary>
        /// <param name="response">response</param>
        /// <param name="apiPath">api path</param>
        /// <param name="method">method</param>
        /// <param name="parameters">parameters</param>
        /// <param name="retryLogin">
        /// retry login flag
        /// true: retry login
        /// false: not login
        /// </param>
        public static T getResult<T>(IRestResponse response, string apiPath, Method method, Dictionary<string, string> parameters, bool retryLogin = false)
        {
            // Same flow as checkResult, but it returns the typed result. Content is parsed twice:
            // once as ResponseModel for the code and once as ResponseModel<T> for result.
            checkHTTPResponse(response);

            ResponseModel model = ResponseModel.Create(response.Content);
            if (model.code == BIMResponseCode.SYS_AUTH_LOGIN_EXPIRE && !retryLogin)
            {
                // retry login operation
                if (!HeartBeatLoop.IsRunning())
                {
                    System.Threading.Thread.Sleep(5000);
                }

                RequestLog reqLog2 = NBSessionHelper.createRequestLog(apiPath, method, parameters);
                reqLog2.Write();
                IRestResponse response2 = NBSessionHelper.CreateSyncTask(apiPath, method, parameters, true) as IRestResponse;

                if (HeartBeatLoop.IsRunning() && response2.Headers.Count > 0)
                {
                    foreach (var pair in response2.Headers)
                    {
                        if (pair.Name == "Set-Cookie")
                        {
                            excuteCookie(pair.Value as string);
                            break;
                        }
                    }
                }
                new ResponseLog(reqLog2, response2).Write();

                // The resent response goes through the whole check again with retryLogin set, so
                // at most one resend happens per call.
                return getResult<T>(response2, apiPath, method, parameters, true);
            }

            if (model.code != BIMResponseCode.SUCCESS)
            {
                throw new BIMException(model);
            }

            return RALRITIA.Connection.ResponseModel<T>.Create(response.Content).result;
        }

        /// <summary>
        /// 已知response和response content maybe NULL
        /// </summary>
        /// <exception cref="BIMException" />
        /// <exception cref="NBSessionException" />
        public static T getResult<T>(IRestResponse response, ResponseModel model, string apiPath, Method method, Dictionary<string, string> parameters, bool retryLogin = false)
        {
            // The caller passes the parsed model, so the first body is not parsed here for its
            // code. Only the resent response is tested for RESOURCE_NOTCHANGED; on the first pass
            // that code is not SUCCESS and throws BIMException.
            checkHTTPResponse(response);

            if (model.code == BIMResponseCode.SYS_AUTH_LOGIN_EXPIRE && !retryLogin)
            {
                // retry login operation
                if (!HeartBeatLoop.IsRunning())
                {
                    System.Threading.Thread.Sleep(5000);
                }

                RequestLog reqLog2 = NBSessionHelper.createRequestLog(apiPath, method, parameters);
                reqLog2.Write();
                IRestResponse response2 = NBSessionHelper.CreateSyncTask(apiPath, method, parameters, true) as IRestResponse;

                if (HeartBeatLoop.IsRunning() && response2.Headers.Count > 0)
                {
                    foreach (var pair in response2.Headers)
                    {
                        if (pair.Name == "Set-Cookie")
                        {
                            excuteCookie(pair.Value as string);
                            break;
                        }
                    }
                }
                new ResponseLog(reqLog2, response2).Write();

                model = ResponseModel.Create(response2.Content);
                if (model.code == BIMResponseCode.RESOURCE_NOTCHANGED)
                {
                    // The resent body is checked for RESOURCE_NOTCHANGED before recursing, because
                    // the SUCCESS check there would throw for it. default(T) is null for reference
                    // types and 0 for numbers.
                    return default(T);
                }

                return getResult<T>(response2, model, apiPath, method, parameters, true);
            }

            if (model.code != BIMResponseCode.SUCCESS)
            {
                throw new BIMException(model);
            }

            return RALRITIA.Connection.ResponseModel<T>.Create(response.Content).result;
        }

        /// <summary>
        /// Splits the header on ',' into cookies and each cookie on ';' into name=value pieces, and
        /// stops at the first piece named access-token or refresh-token. Example:
        /// "access-token=abc; Path=/" sets access to "abc". A later cookie with the same name
        /// overwrites an earlier one.
        /// </summary>
        private static void excuteCookie(string cookieHeader)
        {
            string access = string.Empty;
            string refresh = string.Empty;
            bool isAccessFinded = false;
            bool isRefreshFinded = false;

            foreach (var item in cookieHeader.Split(','))
            {
                foreach (var cookieItem in item.Split(';'))
                {
                    var cookieInfo = cookieItem.Split(new char[] { '=' }, 2);
                    if (FrameworkPatch.Linq.Enumerable.First<string>(cookieInfo) == "access-token")
                    {
                        // Split at the first '=' only, so Last() is the whole value, with any '='
                        // in it (Base64 padding).
                        access = FrameworkPatch.Linq.Enumerable.Last<string>(cookieInfo);
                        isAccessFinded = true;
                        break;
                    }
                    else if (FrameworkPatch.Linq.Enumerable.First<string>(cookieInfo) == "refresh-token")
                    {
                        refresh = FrameworkPatch.Linq.Enumerable.Last<string>(cookieInfo);
                        isRefreshFinded = true;
                        break;
                    }
                }
            }

            // Only tokens that were found are replaced; the other keeps its current value.
            // SetToken then raises TokenChanged only if a value really differs.
            if (isAccessFinded || isRefreshFinded)
            {
                NBSessionContext.SetToken(isAccessFinded ? access : NBSessionContext.CurrentToken, 
                                          isRefreshFinded ? refresh : NBSessionContext.RefreshToken);
            }
        }

        /// <summary>
        /// 检查参数中的必选属性对象是否均已赋值
        /// </summary>
        /// <param name="param">参数</param>
        /// <exception cref="ArgumentNullException">The parameter is NULL</exception>
        /// <exception cref="ArgumentException">The parameter is empty.</exception>
        /// <exception cref="Exception">BIM required property is NULL.</exception>
        public static void assertParameter(object param)
        {
            // A null argument throws ArgumentNullException and an empty string throws
            // ArgumentException. Other objects are checked further only if their type carries the
            // RestSharp.JsonObject attribute, inherited ones included.
            if (param == null)
                throw new ArgumentNullException();

            if (param is string && string.IsNullOrEmpty(param as string))
            {
                throw new ArgumentException();
            }

            bool isCheck = false;
            if (param.GetType().GetCustomAttributes(typeof(RestSharp.JsonObject), true).Length > 0)
            {
                isCheck = true;
            }

            if (isCheck)
            {
                foreach (System.Reflection.PropertyInfo p in param.GetType().GetProperties())
                {
                    // Each public property with a Required BIMParameterAttribute must be non-null,
                    // and the first null one throws a plain Exception that wraps an
                    // ArgumentNullException. Value-type properties are boxed by GetValue and are
                    // never null, and empty strings pass.
                    object[] arrAttributes = p.GetCustomAttributes(typeof(BIMParameterAttribute), true);
                    if (arrAttributes.Length > 0)
                    {
                        foreach (object attribute in arrAttributes)
                        {
                            if ((attribute as BIMParameterAttribute).type == BIMParameterType.Required &&
                                p.GetValue(param, null) == null)
                            {
                                throw new Exception(string.Format("Required Property ({0}) is NULL.", p.Name),
                                    new ArgumentNullException());
                            }
                        }
                    }
                }
            }
        }
    }
}
