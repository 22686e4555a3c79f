/*
 * Sends JSON requests and wraps each reply in Response<T>. Request serializes the body with
 * Json.NET, parses the reply as ResponseBase<T> and sets Success from its Code, after which
 * callers branch with ExecuteSuccess or ExecuteException. Next to it are a URL joiner, exception
 * factories that put fixed prefixes before a message, and an Info-level log shortcut.
 */
using System;
using System.IO;
using System.Net;
using Newtonsoft.Json;
using solroLor.Utilities;

namespace solroLor.Model
{
    public enum HttpMethod
    {
        /// <summary>
        /// The names are sent as the HTTP method text through ToString, so they must stay upper
        /// case.
        /// </summary>
        GET,
        POST
    }

    /// <summary>
    /// A reply counts as success when the request went through and its code is 200.
    /// </summary>
    public class Response<T> where T : new()
    {
        public bool Success { get; set; }
        public ResponseBase<T> Result { get; set; }

        public void ExecuteSuccess(Action<ResponseBase<T>> action)
        {
            if (Success)
                action(Result);
        }

        /// <summary>
        /// When the response came from RequestUtil.Request, Result is never null here, so the
        /// action can read Message.
        /// </summary>
        public void ExecuteException(Action<ResponseBase<T>> action)
        {
            if (!Success)
                action(Result);
        }
    }

    public static class RequestUtil
    {
        /// <summary>
        /// With no body, the request goes out without a content type or payload.
        /// </summary>
        public static Response<T> Request<T>(string url, HttpMethod method) where T : new()
        {
            return Request<T>(url, null, method);
        }

        /// <summary>
        /// Sends body as JSON; a failed request gives a failed response whose Message tells why.
        /// </summary>
        public static Response<T> Request<T>(string url, object body, HttpMethod method) where T : new()
        {
            var response = new Response<T>();
            try
            {
                var request = (HttpWebRequest)WebRequest.Create(url);
                request.Method = method.ToString();
                // 20000 ms, that is 20 seconds, covering both getting the request stream and
                // getting the response.
                request.Timeout = 20000;
                if (body != null)
                {
                    request.ContentType = "application/json;charset=UTF-8";
                    // StreamWriter's default UTF-8 writes no byte order mark, which matches the
                    // declared charset.
                    using (var writer = new StreamWriter(request.GetRequestStream()))
                        writer.Write(JsonConvert.SerializeObject(body));
                }
                using (var reply = request.GetResponse())
                using (var reader = new StreamReader(reply.GetResponseStream()))
                    response.Result = JsonConvert.DeserializeObject<ResponseBase<T>>(reader.ReadToEnd());
                // Success follows the Code inside the JSON, not the HTTP status: an HTTP 200
                // carrying Code 500 fails, while an HTTP error status throws before this line.
                response.Success = response.Result != null && response.Result.Code == 200;
            }
            catch (Exception ex)
            {
                (ex as WebException)?.Response?.Close();
                SystemLogger.PrintDebugString("Request " + url + ": " + ex.Message, LogLevel.Warn);
                response.Result = new ResponseBase<T>() { Message = ex.Message };
            }
            // An empty or "null" body deserializes to null; replacing it keeps Result non-null on
            // every path.
            if (response.Result == null)
                response.Result = new ResponseBase<T>();
            return response;
        }
    }

    public static class StringUtil
    {
        /// <summary>
        /// Joins two parts with exactly one '/' between them; null counts as empty.
        /// </summary>
        public static string ConcatUrl(string baseUrl, string path)
        {
            return (baseUrl ?? "").TrimEnd('/') + "/" + (path ?? "").TrimStart('/');
        }
    }

    public static class _exception
    {
        /// <summary>
        /// These factories only build the exception; the caller throws it.
        /// </summary>
        public static Exception ConfigNullException()
        {
            return new Exception("配置文件中没有ConfigURL");
        }

        public static Exception DeviceUrlNullException()
        {
            return new Exception("配置文件中没有DeviceURL");
        }

        public static Exception ConfigException(string message)
        {
            return new Exception("读取远程配置失败：" + message);
        }

        public static Exception DeviceException(string message)
        {
            return new Exception("设备注册失败：" + message);
        }

        public static Exception ActivationCodeException(string message)
        {
            return new Exception("设备未激活：" + message);
        }
    }

    public static class LOG
    {
        public static void WriteLog(string text)
        {
            SystemLogger.PrintDebugString(text, LogLevel.Info);
        }
    }
}
