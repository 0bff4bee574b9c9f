/*
 * Executes REST calls through one RestSharp client bound to basePath. CallApi folds the separate
 * parameter dictionaries into a single RestRequest and runs it synchronously. It returns the
 * response typed as object, so the caller must cast it back to IRestResponse before Deserialize
 * can read it.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using RestSharp;

namespace IO.Swagger.Client
{
    /// <summary>
    /// REST 客户端（RestSharp 106），只含调用方用到的成员
    /// </summary>
    public class ApiClient
    {
        private readonly RestClient _restClient;

        public ApiClient(string basePath)
        {
            _restClient = new RestClient(basePath);
        }

        /// <summary>
        /// All dictionaries are enumerated, so none may be null; pass empty ones instead.
        /// </summary>
        public object CallApi(string path, Method method, IDictionary<string, string> queryParams, object postBody,
            IDictionary<string, string> headerParams, Dictionary<string, string> formParams,
            Dictionary<string, FileParameter> fileParams, Dictionary<string, string> pathParams, string contentType)
        {
            var request = new RestRequest(path, method);
            foreach (var param in pathParams) request.AddParameter(param.Key, param.Value, ParameterType.UrlSegment);
            foreach (var param in headerParams) request.AddHeader(param.Key, param.Value ?? "");
            foreach (var param in queryParams) request.AddQueryParameter(param.Key, param.Value);
            foreach (var param in formParams) request.AddParameter(param.Key, param.Value);
            foreach (var param in fileParams) request.Files.Add(param.Value);
            // Null bodies and empty byte arrays are skipped. contentType serves as the parameter
            // name, which RestSharp 106 takes as the body's content type.
            if (postBody != null && !(postBody is byte[] bytes && bytes.Length == 0)) request.AddParameter(contentType, postBody, ParameterType.RequestBody);
            return _restClient.Execute(request);
        }

        public object Deserialize(IRestResponse response, Type type)
        {
            if (type == typeof(byte[])) return response.RawBytes;
            return JsonConvert.DeserializeObject(response.Content, type);
        }
    }
}
