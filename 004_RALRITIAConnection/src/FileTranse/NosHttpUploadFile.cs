/*
 * Construction only stores the target and the file path. Transfer then sends the whole file as one
 * request body, records the byte count in Offset and waits for the response. Dispose releases
 * nothing, since the file, the request stream and the response are all disposed inside Transfer.
 */
using System;
using System.IO;
using System.Net;

namespace RALRITIA.Common.FileTranse
{
    /// <summary>
    /// 以 HTTP 直传方式将本地文件上传到对象存储：POST {url}/{对象名}，请求头 x-nos-token 携带上传凭证。
    /// </summary>
    public class NosHttpUploadFile : IDisposable
    {
        public NosHttpUploadFile(string url, string nosObject, string token, string filePath)
        {
            this.URL = url;
            this.NosObject = nosObject;
            this.Token = token;
            this.FileName = filePath;
        }

        public string URL { get; private set; }
        public string NosObject { get; private set; }
        public string Token { get; private set; }
        public string FileName { get; private set; }
        public long Offset { get; private set; }

        /// <summary>
        /// 上传整个文件，HTTP 失败时抛出 WebException
        /// </summary>
        public void Transfer()
        {
            // A trailing slash on URL is dropped and the object name is percent-escaped, so a name
            // containing slashes stays one path segment.
            var request = (HttpWebRequest)WebRequest.Create(URL.TrimEnd('/') + "/" + Uri.EscapeDataString(NosObject) + "?offset=0&complete=true&version=1.0");
            request.Method = "POST";
            request.Headers["x-nos-token"] = Token;
            request.ContentType = "application/octet-stream";
            using (var file = File.OpenRead(FileName))
            {
                // ContentLength is set before the request stream is opened, as HttpWebRequest
                // requires.
                request.ContentLength = file.Length;
                using (var stream = request.GetRequestStream())
                {
                    file.CopyTo(stream);
                }
                Offset = file.Length;
            }
            using (request.GetResponse())
            {
            }
        }

        public void Dispose()
        {
        }
    }
}
