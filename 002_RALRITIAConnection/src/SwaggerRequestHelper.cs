/*
 * Calls the server's REST API through the Swagger-generated ApiCall client, using session values
 * from NBSessionContext. GetWebURLAultoLogin creates a client for the current server address,
 * serializes the login-type request, and sends it through callAPIWithoutFiles. That method adds
 * the access token, platform and MAC address headers and parses the reply once as BIMResponse. The
 * same raw response is then parsed again, first as BIMResponse for the check and then as
 * WebURLAutoLogin for the result.
 */
using IO.Swagger.Client;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using RestSharp;
using RALRITIA.Common;

namespace RALRITIA.Connection
{
   public class SwaggerRequestHelper
    {
        /// <summary>
        /// Sent as the platform header value by createHeaderDict.
        /// </summary>
        const String PLATFORM="pc";
        /// <summary>
        /// 获取通过浏览器请求自动登录url的类型
        /// </summary>
        public enum WebURLAutoLoginType
        {
            /// <summary>
            /// Cast to int and sent as the type field, so none sends 0, home sends 1 and userBase
            /// sends 2.
            /// </summary>
            none = 0,
            home = 1,
            userBase = 2
        }

        //常量
        private const string GET_WEB_URL_AUTOLOGIN = "/v1/api/pc/login/token";
       
        #region private method
        /// <summary>
        /// 远程调用API根据Method决定不同的调用方式(无附件)
        /// </summary>
        private IRestResponse callAPIWithoutFiles(ApiCall client, string category, Method method, string param)
        {
            // Starts empty, so a null param sends no parameters rather than a null dictionary.
            Dictionary<string, string> pathParams = new Dictionary<string, string>();
            Dictionary<string, string> headerParams = createHeaderDict();
            if (param!= null)
            {
                // param must be a flat JSON object. For example {"type":1} becomes the entry type
                // with the value "1". A nested object or array makes JsonConvert throw.
                pathParams = JsonConvert.DeserializeObject<Dictionary<string, string>>(param);
            }
            IRestResponse response = null;
            // The content type is always JSON in UTF-8, whatever the method.
            response = client.CallApi(category, method, pathParams, headerParams, "application/json;charset=UTF-8");
            // The response is checked for null, then parsed as BIMResponse and that result is
            // checked as well. Only the raw response is returned, so callers parse it again
            // themselves.
            Check.NotNull(response, "");
            Check.NotNull(deserialize<BIMResponse>(response, client.ApiClient), "");
            return response;
        }

        /// <summary>
        /// 生成HTTP头
        /// 
        /// 注意访问token的每一个请求必须带header参数[access-token],且登录接口无需此header参数.
        /// 除登录的每个接口必须传header参数[access-token].
        /// </summary>
        /// <returns>Header字典</returns>
        private Dictionary<string,string> createHeaderDict()
        {
            // Built fresh for each call, so every request carries the token and MAC address held
            // in NBSessionContext at that moment.
            return new Dictionary<string, string>() 
            { 
                { "access-token", NBSessionContext.CurrentToken }, 
                { "platform", PLATFORM },
                { "macAddr", NBSessionContext.MacAddress }
            };
        }

        #region 获取自动登录的url
        /// <summary>
        /// 获取通过浏览器访问的其他业务系统地址的自动登录url
        /// </summary>
        /// <returns>返回自动登录的url</returns>
        public WebURLAutoLogin GetWebURLAultoLogin(WebURLAutoLoginType type)
        {
            //创建客户端
            ApiCall client = createClient();

            //设置参数
            WebURLAutoLoginRequest request = new WebURLAutoLoginRequest();
            // The enum cast gives the numeric type, so home serializes as {"type":1}.
            request.type = (int)type;
            // The serialized request becomes the parameter dictionary inside callAPIWithoutFiles.
            IRestResponse response = callAPIWithoutFiles(client, GET_WEB_URL_AUTOLOGIN, Method.POST, JsonConvert.SerializeObject(request));
            // Parsed again because callAPIWithoutFiles returns only the raw response, not the
            // BIMResponse it built.
            BIMResponse autoResponse = deserialize<BIMResponse>(response, client.ApiClient);
            checkResponseParam(autoResponse);

            // The same body is read a second time as WebURLAutoLogin. That type has the code, msg
            // and ts keys plus result, which holds the login URL.
            return deserialize<WebURLAutoLogin>(response, client.ApiClient);
        }
        #endregion
        /// <summary>
        /// 创建连接客户端
        /// </summary>
        /// <returns>返回已经设置头的客户端</returns>
        private ApiCall createClient()
        {
            // A new client for each call, pointed at NBSessionContext.ServerAddress as it is at
            // call time.
            return new ApiCall(NBSessionContext.ServerAddress);
        }

        /// <summary>
        /// 检查返回值
        /// </summary>
        /// <param name="response">返回结果</param>
        private void checkResponseParam(BIMResponse response)
        {
            //非空检查
            Check.NotNull(response, "");
        }

        /// <summary>
        /// 从IRestResponse反序列化为对应的对象（非空检查）
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="response"></param>
        /// <param name="client"></param>
        /// <returns></returns>
        private T deserialize<T>(IRestResponse response, ApiClient client) where T : class
        {
            try
            {
                // The as cast returns null instead of throwing if the deserialized object is not a
                // T.
                return client.Deserialize(response, typeof(T)) as T;
            }
            catch
            {
                // The catch uses a bare throw, so the exception passes on with its original stack
                // trace.
                throw;
            }
        }
        #endregion
    }
}
