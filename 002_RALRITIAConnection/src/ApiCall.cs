/*
 * Wraps an ApiClient bound to one base URL and sends requests through it. GET and HEAD carry their
 * parameters in the query string, while every other method sends them as a URL-encoded UTF-8 body.
 * The two small classes below are plain data holders.
 */
using IO.Swagger.Client;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Text;
using System.Web;

namespace RALRITIA.Connection
{
    public class ApiCall
    {
        private ApiClient _apiClient;
        public ApiClient ApiClient { get { return _apiClient; } }
        public ApiCall(string url)
        {
            _apiClient = new ApiClient(url);
        }
        public IRestResponse CallApi(String path, Method method, IDictionary<String, String> queryParams,IDictionary<String, String> headerParams,
            string contentType = "application/x-www-form-urlencoded")
        {
            // A null dictionary is treated as empty, so callers may pass null for either the
            // parameters or the headers.
            IDictionary<string, string> dic = queryParams ?? new Dictionary<string, string>();

            // For methods other than GET and HEAD the query stays empty, because the same
            // parameters go into the body instead.
            IDictionary<string, string> final_dic
                = (method == Method.GET || method == Method.HEAD) ? dic : new Dictionary<string, string>();

            byte[] post_body
                = (method == Method.GET || method == Method.HEAD)
                    ? new byte[0]
                    : URLEncoding(dic);

            IDictionary<string, string> headers=headerParams!=null?headerParams:new Dictionary<string, string>();

            return _apiClient.CallApi(path, method, final_dic, post_body, headers,
                new Dictionary<string, string>(), new Dictionary<string, FileParameter>(),
                new Dictionary<string, string>(), contentType) as IRestResponse;
        }
        /// <summary>
        /// Joins key=value pairs with '&amp;', encoding only the values and not the keys, in
        /// dictionary enumeration order; for example {a:"x y", b:"1"} gives "a=x+y&amp;b=1". Null
        /// or empty input yields zero bytes.
        /// </summary>
        private static byte[] URLEncoding(IDictionary<String, String> parameters)
        {
            StringBuilder sb = new StringBuilder();
            if (parameters != null && parameters.Count > 0)
            {
                foreach (var param in parameters)
                {
                    sb.AppendFormat("{0}={1}&", param.Key, HttpUtility.UrlEncode(param.Value));
                }
                // Drops the '&' appended after the last pair; this runs only when at least one
                // pair was written.
                sb.Remove(sb.Length - 1, 1);
            }

            return Encoding.UTF8.GetBytes(sb.ToString());
        }
    }

    public class UploadFrameDataRequest
    {
        public string message { get; set; }

    }

    public class UploadFrameDataMessage
    {
        public string Name { get; set; }

        public object Data { get; set; }

    }

}
