/*
 * Formats session traffic as debug entries for the logger named "Session". NBLog stamps each entry
 * with its creation time. RequestLog records method, URL, headers and body of an outgoing call.
 * ResponseLog pairs a response with its RequestLog through the request's hash code and derives the
 * elapsed time from the two timestamps. Token-bearing headers are masked as *** in both, and
 * ExceptionLog writes an exception at error level.
 */
using RALRITIA.Common;
using System;

using System.Collections.Generic;
using System.Text;

namespace RALRITIA.Connection
{
    public class NBLog : INBLog
    {
        /// <summary>
        /// default tag
        /// </summary>
        public const string DefaultTag = "Default";

        /// <summary>
        /// 24-hour clock with milliseconds.
        /// </summary>
        public const string TimeFormat = "yyyy-MM-dd HH:mm:ss.fff";

        public DateTime Time { get; private set; }
        public string Content { get; protected set; }
        public string Tag { get; protected set; }

        protected NBLog()
        {
            // Used by the subclasses, which set Tag and Content themselves after the timestamp is
            // taken.
            Time = DateTime.Now;
        }

        public NBLog(string content)
        {
            Time = DateTime.Now;
            Content = content;
            Tag = NBLog.DefaultTag;
        }

        public override string ToString()
        {
            return string.Format("{0} [{1}] > {2}"
                , this.Time.ToString(NBLog.TimeFormat)
                , this.Tag
                , this.Content);
        }

        public virtual void Write()
        {
            Logger logger = Logger.GetLogger("Session");
            logger.DebugFormat("{0} [{1}] > {2}"
                , this.Time.ToString(NBLog.TimeFormat)
                , this.Tag
                , this.Content);
        }
    }

    class RequestLog : NBLog
    {
        public string URL { get; protected set; }
        public RestSharp.Method method { get; protected set; }
        public object body { get; protected set; }
        public Dictionary<string, string> headers { get; protected set; }

        public RequestLog(string url, RestSharp.Method method, object body, Dictionary<string, string> headers)
        {
            this.Tag = "Request";

            this.URL = url;
            this.method = method;
            this.body = body;
            this.headers = headers;

            // GetHashCode is the object hash, which the matching ResponseLog prints as well, so a
            // request and its response can be paired in the log. Write formats its own line from
            // the fields, with the tag in front, and does not use Content.
            this.Content = string.Format("<Hash:{0}> {1} {2}\r\nheaders: {3}\r\nbody: {4}", this.GetHashCode(), method, this.URL, getHeaderString(this.headers), getBodyString(this.body));
        }

        public RequestLog(string url, RestSharp.Method method, Dictionary<string, string> headers)
        {
            this.Tag = "Request";

            this.URL = url;
            this.method = method;
            // The body is the text "null", which is printed unchanged.
            this.body = "null";
            this.headers = headers;

            this.Content = string.Format("<Hash:{0}> {1} {2}\r\nheaders: {3}\r\nbody: {4}", this.GetHashCode(), method, this.URL, getHeaderString(this.headers), body);
        }

        /// <summary>
        /// to string parameter string
        /// </summary>
        public static string ToStringParameter(Dictionary<string, string> parameter)
        {
            // Values are written as they are, not URL-encoded. Example: {id:"7", q:"a b"} gives
            // "id=7&q=a b". The "null" sentinel for no parameters is what createRequestLog tests
            // for.
            if (parameter == null || parameter.Count == 0)
            {
                return "null";
            }

            Dictionary<string, string> filterdParameters = new Dictionary<string, string>(parameter);

            StringBuilder parameterText = new StringBuilder();
            foreach (KeyValuePair<string, string> p in filterdParameters)
            {
                parameterText.AppendFormat("{0}={1}&", p.Key, p.Value);
            }

            // remove last "&"
            parameterText.Remove(parameterText.Length - 1, 1);

            return parameterText.ToString();
        }

        /// <summary>
        /// headers carrying tokens are not written to the log
        /// </summary>
        internal static bool isSecretHeader(string name)
        {
            // Names are compared case-insensitively, so "Access-Token" is masked as well.
            return string.Equals(name, "access-token", StringComparison.OrdinalIgnoreCase)
                || string.Equals(name, "Authorization", StringComparison.OrdinalIgnoreCase)
                || string.Equals(name, "Set-Cookie", StringComparison.OrdinalIgnoreCase)
                || string.Equals(name, "Cookie", StringComparison.OrdinalIgnoreCase);
        }

        private static string getHeaderString(Dictionary<string, string> headers)
        {
            string strHeaders = "";
            foreach (var header in headers)
            {
                // Each header goes on its own tab-indented line, e.g. "[Referer]:[value]"; token
                // headers show [***].
                strHeaders += string.Format("\r\n\t[{0}]:[{1}]", header.Key, isSecretHeader(header.Key) ? "***" : header.Value);
            }
            return strHeaders;
        }

        private static string getBodyString(object body)
        {
            if (body != null)
            {
                if (body is string)
                {
                    return body as string;
                }
                else if (body is Byte[])
                {
                    // A byte array is logged only by its size, e.g. "1024 Length".
                    return (body as Byte[]).Length.ToString() + " Length";
                }
                else
                {
                    return body.ToString();
                }
            }
            return "null";
        }

        public override void Write()
        {
            Logger logger = Logger.GetLogger("Session");
            logger.DebugFormat("[{0}] <Hash:{1}> {2} {3}\r\nheaders: {4}\r\nbody: {5}", this.Tag, this.GetHashCode(), this.method, URL, getHeaderString(this.headers), getBodyString(this.body));
        }
    }

    class ResponseLog : NBLog
    {
        private RequestLog reqLog;
        public long ping { get; private set; }
        public RestSharp.IRestResponse response { get; protected set; }

        public ResponseLog(RequestLog reqLog, RestSharp.IRestResponse response)
        {
            // The response time is when this log is created. Ticks are 100 ns, so dividing by 1000
            // gives tenths of a millisecond: 0.5 s = 5,000,000 ticks, logged as 5000.
            this.ping = (this.Time.Ticks - reqLog.Time.Ticks) / 1000;
            this.Tag = "Response";

            this.reqLog = reqLog;
            this.response = response;
            this.Content = string.Format("<Hash:{0}> StatusCode: {1}, ping: {2}\r\nheaders: {3}\r\nbody: {4}", reqLog.GetHashCode(), this.response.StatusCode, this.ping.ToString("D"), getHeaderString(this.response.Headers), getBodyString(this.response));
        }

        private static string getHeaderString(IList<RestSharp.Parameter> headers)
        {
            string strHeaders = "";
            foreach (RestSharp.Parameter header in headers)
            {
                // Response headers are RestSharp parameters; masking uses the same name list as
                // requests, which covers Set-Cookie.
                strHeaders += string.Format("\r\n\t[{0}]:[{1}]", header.Name, RequestLog.isSecretHeader(header.Name) ? "***" : header.Value);
            }
            return strHeaders;
        }

        private static string getBodyString(RestSharp.IRestResponse response)
        {
            if (response.Content != null)
            {
                return response.Content;
            }
            else
            {
                // With no content string, only the reported content length is logged.
                return response.ContentLength.ToString() + " Length";
            }
        }

        public override void Write()
        {
            Logger logger = Logger.GetLogger("Session");
            logger.DebugFormat("[{0}] <Hash:{1}> StatusCode: {2}, ping: {3}\r\nheaders: {4}\r\nbody: {5}", this.Tag, this.reqLog.GetHashCode(), this.response.StatusCode, this.ping.ToString("D"), getHeaderString(this.response.Headers), getBodyString(this.response));
        }
    }

    public class ExceptionLog : NBLog
    {
        public System.Runtime.InteropServices._Exception exception { get; protected set; }

        public ExceptionLog(System.Runtime.InteropServices._Exception ex)
        {
            this.exception = ex;
            // The tag is the full name of the exception's runtime type. Write logs the exception
            // object itself rather than Content.
            this.Tag = this.exception.GetType().ToString();
            this.Content = ex.ToString();
        }

        public override void Write()
        {
            Logger logger = Logger.GetLogger("Session");
            logger.Error(this.exception);
        }
    }
}
