/*
 * Wraps the program's HTTP traffic: JSON requests posted to a host chosen by each request,
 * multipart file uploads, and a ranged file download, with a lazily created shared instance
 * available through Instance. The JSON path first checks connectivity through the Windows sensapi
 * call and stamps the request with the local IP and drive serial number. It maps failures into a
 * response object whose isSucceed is false and whose tips hold a user message. Some failure kinds
 * raise ServerIndex, and connect or name-resolution failures also call SwitchServer. Uploads may
 * go to two servers, keeping the second reply only when the first fails.
 */
using System;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using System.Collections.Specialized;
using System.Text;
using System.Runtime.InteropServices;
using Newtonsoft.Json;
using solroLor.Utilities;

namespace solroLor.Model
{
    public partial class NetworkCenter
    {
        private static string _portal_ = null;
        /// <summary>
        /// When set, the two-argument upload and the multi-file upload use this instead of UTF-8.
        /// </summary>
        private Encoding _requestEncoding_ = null;
        private Encoding _responseEncoding_ = null;
        /// <summary>
        /// Backing field for Instance, created on first read.
        /// </summary>
        private static NetworkCenter _instance;
        /// <summary>
        /// Windows System Event Notification call that returns true when a network connection is up
        /// and reports the connection kind through its out parameter.
        /// </summary>
        [DllImport("sensapi.dll", SetLastError = true)]
        private static extern bool IsNetworkAlive(out int connectionDescription);

        [DllImport("winINet.dll", CharSet = CharSet.Auto)]
        private static extern bool InternetGetConnectedState(ref IntPtr dwFlag, int dwReserved);

        private const int LanNetworkConnectedFlag = 0x01;

        /// <summary>
        /// 网络连通性
        /// </summary>
         public static bool IsConnected
        {
            get
            {
                // The out value is discarded, so any kind of connection counts; if the native call
                // throws, for example because the DLL cannot be loaded, the check reports no
                // connection instead of failing.
                try
                {
                    return IsNetworkAlive(out _);
                }
                catch (Exception ex)
                {
                    SystemLogger.PrintDebugString("检查网络时出现异常：" + ex.Message, LogLevel.Warn);
                    return false;
                }
            }
        }

        public static bool PingIpOrDomainName(string ip)
        {
            // Passes 100 as the second argument of the two-argument overload.
            return PingIpOrDomainName(ip, 100);
        }
        public byte[] GetLocalDb(string fileUrl)
        {
            try
            {
                // Asks only for bytes 0 to 1023, since AddRange's end is inclusive, so at most the
                // first 1024 bytes come back when the server honours ranges.
                HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(fileUrl);
                httpWebRequest.AllowWriteStreamBuffering = false;
                long[] ranges = new long[] { 1, 4, 8, 16, 32, 100, 200, 400, 800 };
                httpWebRequest.AddRange(0, 1023 * ranges[0]);
                HttpWebResponse httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse();

                const int bufferSize = 200;
                byte[] buffer = new byte[bufferSize];
                int count=0;
                using (var sm = httpWebResponse.GetResponseStream())
                {
                    // The body is copied into a fixed file on drive D, replaced on every call, and
                    // then read back whole as the return value.
                    using (var stream = new FileStream(@"d:\SampleStore3_2.db", FileMode.Create, FileAccess.Write))
                    {
                        do
                        {
                            // The final Read returns 0 and writes nothing, which ends the loop.
                            count = sm.Read(buffer, 0, bufferSize);
                            stream.Write(buffer, 0, count);
                        }
                        while (count>0);
                    }
                }
                // buffer holds only the last read: the data is what was written to the file.
                return File.ReadAllBytes(@"d:\SampleStore3_2.db");
            }
            catch (Exception ex)
            {
                // Any failure, including an HTTP error status, is logged and returns null.
                (ex as WebException)?.Response?.Close();
                SystemLogger.PrintDebugString("GetLocalDb " + fileUrl + ": " + ex.Message, LogLevel.Warn);
                return null;
            }
        }
        public string HttpUploadFile(string url, string filePath)
        {
            // Uploads one file with no extra form fields.
            return HttpUploadFile(url, filePath, null, _requestEncoding_ != null ? _requestEncoding_ : Encoding.UTF8);
        }

        /// <summary>
        /// The file's contents go in the "file" part, with the nvc fields beside it; the text is
        /// written and the reply read in encoding. Any failure gives "response error".
        /// </summary>
        public string HttpUploadFile(string url, string filePath, NameValueCollection nvc, Encoding encoding)
        {
            // Goes straight to a single upload against url, without the second-server logic of the
            // array overload.
            return HttpUploadFilebase(url, new string[] { filePath }, nvc, encoding);
        }

        internal void AddLoginActionLog()
        {
        }

        /// <summary>
        /// The second server's url is url with InitializeServerIp replaced by Ip23Server, so a url
        /// on host A becomes the same path on host B when those hold A and B. Both uploads use
        /// _requestEncoding_, or UTF-8 when it is null.
        /// </summary>
        public string HttpUploadFile(string url, string[] files, NameValueCollection nvc, Encoding encoding)
        {
            string res;
            //23设备
            string url23 = url.Replace(InitializeServerIp, Ip23Server);
           
            // When the primary answers the ping, both servers get the upload; the primary's reply
            // wins unless it is the failure text and the second server gave a non-empty reply.
            if (PingIpOrDomainName(InitializeServerIp))
            {
                res = HttpUploadFilebase(url, files, nvc, _requestEncoding_ != null ? _requestEncoding_ : Encoding.UTF8);
                string resp = HttpUploadFilebase(url23, files, nvc, _requestEncoding_ != null ? _requestEncoding_ : Encoding.UTF8);
                if (res == "response error")
                { 
                   if (resp.Length > 0)
                      res = resp;
                }
                return res;
            }
            else
            {
                // With the primary unreachable, only the second server is tried, and only if
                // _server23Connected_ is set; otherwise the same failure text the upload helper
                // gives is returned.
                if (_server23Connected_)
                {
                    return HttpUploadFilebase(url23, files, nvc, _requestEncoding_ != null ? _requestEncoding_ : Encoding.UTF8);
                }
                else
                    return "response error";
            };
        }

        public static NetworkCenter Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new NetworkCenter();
                }
                return _instance;
            }
        }

        /// <summary>
        /// Runs the blocking SendRequest on a background task and passes the result to postSucceed
        /// on that task's thread, so a callback that touches controls must marshal to the UI
        /// thread, for example with InvokeOnUiThreadIfRequired. The callback runs on failure too.
        /// </summary>
        public void SendRequest<TRequest, TResponse>(TRequest request, Action<TResponse> postSucceed)
            where TRequest : RequestBase
            where TResponse : ResponseBase, new()
        {
            Task.Factory.StartNew(() =>
            {
                // Fallback result for when the synchronous call throws; it carries isSucceed false
                // and a network hint.
                TResponse response = new TResponse();
                try
                {
                    response = SendRequest<TRequest, TResponse>(request);
                }
                catch (Exception e)
                {
                    SystemLogger.PrintDebugString("SendRequest 错误:" + e.Message);
                    response.isSucceed = false;
                    response.tips = "请检查网络连接";
                }

                if (postSucceed != null)
                {
                    postSucceed(response);
                }
            });
        }

        /// <summary>
        /// Posts the request as JSON and returns the parsed reply; network and parse errors inside
        /// the request come back as a response with isSucceed false and a message in tips rather
        /// than as exceptions.
        /// </summary>
        public TResponse SendRequest<TRequest, TResponse>(TRequest request)
          where TRequest : RequestBase
        where TResponse : ResponseBase, new()
        {
            TResponse response = new TResponse();
            if (IsConnected)
            {
                // These fields are filled on the caller's request object, so they stay set after
                // the call.
                request.systemInfo.networkIp = Utility.GetLocalIpAddress();
                request.systemInfo.deviceCode = DeviceInformation.Instance.DriveSerialNumber;
                string postUrl = request.GetHost();
                // Null members are left out of the JSON rather than sent as null.
                string requestJson = JsonConvert.SerializeObject(request, new JsonSerializerSettings()
                {
                    NullValueHandling = NullValueHandling.Ignore
                });
                {
                    SystemLogger.PrintDebugString("RefreshToken request url=" + postUrl);
                }
                string responseJson = "";
                StreamWriter streamWriter = null;
                try
                {
                    HttpWebRequest httpRequest = (HttpWebRequest)WebRequest.Create(postUrl);
                    httpRequest.Method = "POST";
                    httpRequest.ContentType = "application/json;charset=UTF-8";
                    streamWriter = new StreamWriter(httpRequest.GetRequestStream());
                    streamWriter.Write(requestJson);
                    streamWriter.Flush();
                    streamWriter.Close();
                    // Nulled after a normal close so the finally block only closes the writer when
                    // writing failed midway.
                    streamWriter = null;

                    HttpWebResponse httpResponse = (HttpWebResponse)httpRequest.GetResponse();
                    StreamReader streamReader = new StreamReader(httpResponse.GetResponseStream());
                    responseJson = streamReader.ReadToEnd();
                    // Releases the pooled connection; an open reply blocks later requests to the host.
                    httpResponse.Close();
                    // The server's JSON replaces the default response entirely, so isSucceed and
                    // tips come from the body.
                    response = JsonConvert.DeserializeObject<TResponse>(responseJson);

                }
                catch (WebException webException)
                {
                    response.isSucceed = false;
                    response.tips = "请检查网络连接。";
                    SystemLogger.PrintDebugString("SendRequest WebException:" + webException.Message);
                    // ProtocolError means the server answered with an error status, so its
                    // response is read for the code.
                    if (webException.Status == WebExceptionStatus.ProtocolError)
                    {
                        HttpWebResponse resp = webException.Response as HttpWebResponse;
                        if (resp.StatusCode == HttpStatusCode.NotFound ||
                            resp.StatusCode == HttpStatusCode.BadGateway ||
                            resp.StatusCode == HttpStatusCode.BadRequest ||
                            resp.StatusCode == HttpStatusCode.Forbidden ||
                            resp.StatusCode == HttpStatusCode.GatewayTimeout ||
                            resp.StatusCode == HttpStatusCode.HttpVersionNotSupported ||
                            resp.StatusCode == HttpStatusCode.InternalServerError ||
                            resp.StatusCode == HttpStatusCode.MethodNotAllowed ||
                            resp.StatusCode == HttpStatusCode.NotAcceptable ||
                            resp.StatusCode == HttpStatusCode.NotImplemented ||
                            resp.StatusCode == HttpStatusCode.PaymentRequired ||
                            resp.StatusCode == HttpStatusCode.RequestedRangeNotSatisfiable ||
                            resp.StatusCode == HttpStatusCode.RequestEntityTooLarge ||
                            resp.StatusCode == HttpStatusCode.RequestTimeout ||
                            resp.StatusCode == HttpStatusCode.ServiceUnavailable ||
                            resp.StatusCode == HttpStatusCode.Unauthorized ||
                            resp.StatusCode == HttpStatusCode.UnsupportedMediaType ||
                            resp.StatusCode == HttpStatusCode.Unused ||
                            resp.StatusCode == HttpStatusCode.UpgradeRequired ||
                            resp.StatusCode == HttpStatusCode.UseProxy ||
                            resp.StatusCode == HttpStatusCode.Gone)
                        {
                            // ServerIndex is raised before it is shown, so the tip starts with the
                            // new count, e.g. 3 when it was 2. Codes in neither list keep the
                            // generic network tip and leave ServerIndex alone.
                            response.tips = (++ServerIndex).ToString() + " :服务器连接失败，请稍后重试！";
                        }
                        else if (resp.StatusCode == HttpStatusCode.RedirectMethod
                            || resp.StatusCode == HttpStatusCode.Redirect
                            || resp.StatusCode == HttpStatusCode.Moved
                            || resp.StatusCode == HttpStatusCode.OK
                            || resp.StatusCode == HttpStatusCode.NoContent
                            || resp.StatusCode == HttpStatusCode.NonAuthoritativeInformation
                            || resp.StatusCode == HttpStatusCode.TemporaryRedirect
                            || resp.StatusCode == HttpStatusCode.NotModified
                            || resp.StatusCode == HttpStatusCode.ResetContent
                            || resp.StatusCode == HttpStatusCode.PartialContent
                            || resp.StatusCode == HttpStatusCode.SwitchingProtocols)
                        {
                            // This second list gives the same tip and increment as the first.
                            response.tips = (++ServerIndex).ToString() + " :服务器连接失败，请稍后重试！";
                        }
                        // The error reply holds a pooled connection until it is closed.
                        resp.Close();
                    }
                    else
                    {
                        // Other transport failures: these statuses raise ServerIndex and set the
                        // same tip, while statuses in neither list keep the generic one.
                        if (webException.Status == WebExceptionStatus.ConnectionClosed ||
                            webException.Status == WebExceptionStatus.KeepAliveFailure ||
                            webException.Status == WebExceptionStatus.MessageLengthLimitExceeded ||
                            webException.Status == WebExceptionStatus.Pending ||
                            webException.Status == WebExceptionStatus.PipelineFailure ||
                            webException.Status == WebExceptionStatus.ProxyNameResolutionFailure ||
                            webException.Status == WebExceptionStatus.ReceiveFailure ||
                            webException.Status == WebExceptionStatus.RequestProhibitedByCachePolicy ||
                            webException.Status == WebExceptionStatus.RequestProhibitedByProxy ||
                            webException.Status == WebExceptionStatus.RequestCanceled ||
                            webException.Status == WebExceptionStatus.UnknownError ||
                            webException.Status == WebExceptionStatus.Success ||
                            webException.Status == WebExceptionStatus.SecureChannelFailure ||
                            webException.Status == WebExceptionStatus.SendFailure ||
                            webException.Status == WebExceptionStatus.ServerProtocolViolation ||
                            webException.Status == WebExceptionStatus.Timeout ||
                            webException.Status == WebExceptionStatus.TrustFailure)
                        {
                            response.tips = (++ServerIndex).ToString() + " :服务器连接失败，请稍后重试！";
                        }
                        else if (webException.Status == WebExceptionStatus.ConnectFailure ||
                            webException.Status == WebExceptionStatus.NameResolutionFailure)
                        {
                            response.tips = (++ServerIndex).ToString() + " :服务器连接失败，请稍后重试！";

                            // Only connect and name-resolution failures also switch to another
                            // server, after the count is raised.
                            SwitchServer();
                        }
                    }
                }
                catch (Exception exception)
                {
                    // Anything else, such as a JSON parse error, gets the generic tip.
                    response.isSucceed = false;
                    response.tips = "请检查网络连接。";
                    SystemLogger.PrintDebugString("SendRequest Exception:" + exception.Message);
                }
                finally
                {
                    if (streamWriter != null)
                    {
                        streamWriter.Close();
                    }
                }
            }
            else
            {
                // Without a live connection nothing is sent and the failure response is returned
                // at once.
                response.isSucceed = false;
                response.tips = "请检查网络连接。";
            }
            return response;
        }
    }
}
