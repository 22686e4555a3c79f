// Stand-in for the program's back-end server, which cannot be had here: a small HTTP server on
// 127.0.0.1 that computes every answer from the request and from the files in its data folder.
//   mono Server.exe PORT DATA_DIR ACCESS_KEY SECRET_KEY
// GET /config?systemName=&subCode=&subName=   remote config, echoed from the query
// POST /plod/addDevice {"projectUUID":..}       registers a device and returns its number
// any address naming getSerialNumber            the licence server: it always refuses
// POST multipart or form fields (any path)      uploads, stored in DATA_DIR/uploads
// POST signed JSON /api/... and /advert/getAds  checked against RequestBase's signature (same keys)
// GET|HEAD /ads/NAME                            the files of DATA_DIR/ads, with Range support
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace StandIn
{
    public class Server
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly string dataDir;
        private readonly string accessKey;
        private readonly string secretKey;
        private int devices;

        public Server(int port, string dataDir, string accessKey, string secretKey)
        {
            this.dataDir = dataDir;
            this.accessKey = accessKey;
            this.secretKey = secretKey;
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        }

        public static void Main(string[] args)
        {
            new Server(int.Parse(args[0]), args[1], args[2], args[3]).Start();
            Console.WriteLine("listening on 127.0.0.1:" + args[0]);
            Thread.Sleep(Timeout.Infinite);
        }

        public void Start()
        {
            Directory.CreateDirectory(Path.Combine(dataDir, "ads"));
            Directory.CreateDirectory(Path.Combine(dataDir, "uploads"));
            listener.Start();
            new Thread(() =>
            {
                while (listener.IsListening)
                {
                    try
                    {
                        HttpListenerContext context = listener.GetContext();
                        ThreadPool.QueueUserWorkItem(state => Handle(context));
                    }
                    catch (Exception)
                    {
                    }
                }
            }) { IsBackground = true }.Start();
        }

        /// <summary>
        /// Under Mono, Close alone leaves IsListening true, so the accept loop would spin.
        /// </summary>
        public void Stop()
        {
            listener.Stop();
            listener.Close();
        }

        private void Handle(HttpListenerContext context)
        {
            HttpListenerRequest request = context.Request;
            string path = request.Url.AbsolutePath;
            string type = request.ContentType ?? "";
            int status = 200;
            object answer;
            try
            {
                byte[] body;
                using (MemoryStream ms = new MemoryStream())
                {
                    request.InputStream.CopyTo(ms);
                    body = ms.ToArray();
                }
                if (WebUtility.UrlDecode(request.RawUrl).Contains("getSerialNumber"))
                    answer = new { code = 403, msg = "licence refused: no serial number for this device" };
                else if (path.StartsWith("/ads/"))
                {
                    ServeFile(context, Path.Combine(dataDir, "ads", Path.GetFileName(path)));
                    return;
                }
                else if (path == "/config" && request.HttpMethod == "GET")
                    answer = Config(request);
                else if (path == "/plod/addDevice")
                    answer = AddDevice((string)JObject.Parse(Encoding.UTF8.GetString(body))["projectUUID"]);
                else if (type.StartsWith("multipart/form-data"))
                    answer = Upload(type, body);
                else if (type.StartsWith("application/x-www-form-urlencoded"))
                    answer = Reply(new { fields = Fields(Encoding.UTF8.GetString(body).Split('&'), WebUtility.UrlDecode) });
                else if (!Signed(request.RawUrl, body))
                {
                    status = 403;
                    answer = new { code = 403, msg = "sign error" };
                }
                else if (path == "/advert/getAds")
                    answer = Reply(Ads(request));
                else if (path.StartsWith("/api/"))
                    answer = Reply(new { path = path, request = JObject.Parse(Encoding.UTF8.GetString(body)) });
                else
                {
                    status = 404;
                    answer = new { code = 404, msg = "no such action: " + path };
                }
            }
            catch (Exception ex)
            {
                status = 500;
                answer = new { code = 500, msg = ex.Message };
            }
            byte[] data = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(answer));
            context.Response.StatusCode = status;
            context.Response.ContentType = "application/json;charset=UTF-8";
            context.Response.ContentLength64 = data.Length;
            context.Response.OutputStream.Write(data, 0, data.Length);
            context.Response.Close();
        }

        private static object Reply(object data)
        {
            return new { code = 200, msg = "ok", isSucceed = true, data = data };
        }

        private static object Config(HttpListenerRequest request)
        {
            string systemName = request.QueryString["systemName"];
            if (string.IsNullOrEmpty(systemName))
                return new { code = 400, msg = "systemName missing" };
            return Reply(new { configUrl = request.Url.ToString(), systemName = systemName, subCode = request.QueryString["subCode"], subName = request.QueryString["subName"] });
        }

        private object AddDevice(string projectUUID)
        {
            if (string.IsNullOrEmpty(projectUUID))
                return new { code = 400, msg = "projectUUID missing" };
            int number = Interlocked.Increment(ref devices);
            return Reply(new { deviceId = projectUUID + "-" + number, deviceCode = number });
        }

        private static Dictionary<string, string> Fields(IEnumerable<string> pairs, Func<string, string> decode)
        {
            return pairs.Where(p => p.Contains("=")).ToDictionary(p => decode(p.Substring(0, p.IndexOf('='))), p => decode(p.Substring(p.IndexOf('=') + 1)));
        }

        /// <summary>
        /// The signature of RequestBase.CreateURL, rebuilt from the query and the posted request.
        /// </summary>
        private bool Signed(string rawUrl, byte[] body)
        {
            int q = rawUrl.IndexOf('?');
            if (q < 0)
                return false;
            Dictionary<string, string> query = Fields(rawUrl.Substring(q + 1).Split('&'), WebUtility.UrlDecode);
            JObject json = JObject.Parse(Encoding.UTF8.GetString(body));
            string text = "signMethod=hmacsha1&timestamp=" + query["timestamp"] + "&method=" + json["Method"] +
                "&baseUrl=" + json["BaseUrl"] + "&actionUrl=" + json["ActionUrl"];
            string sign = Convert.ToBase64String(new HMACSHA1(Encoding.UTF8.GetBytes(secretKey)).ComputeHash(Encoding.UTF8.GetBytes(text)));
            return query["authKey"] == accessKey && query["sign"] == sign;
        }

        /// <summary>
        /// One ad a file of DATA_DIR/ads: .html is a web page, .mp4 a video, any other an image.
        /// </summary>
        private object Ads(HttpListenerRequest request)
        {
            string[] files = Directory.GetFiles(Path.Combine(dataDir, "ads")).OrderBy(f => f).ToArray();
            return files.Select((f, i) =>
            {
                string url = "http://" + request.Url.Authority + "/ads/" + Path.GetFileName(f);
                string ext = Path.GetExtension(f).ToLowerInvariant();
                string kind = ext == ".html" ? "WEB" : ext == ".mp4" ? "VDO" : "IMG";
                return new { id = i + 1, index = i, duration = 10, MaterialType = kind, img = kind == "WEB" ? null : url, html = kind == "WEB" ? url : null };
            }).ToArray();
        }

        private object Upload(string type, byte[] body)
        {
            string boundary = "--" + type.Substring(type.IndexOf("boundary=") + 9);
            // Latin-1 maps each byte to one char, so the file bytes come back unchanged.
            Encoding latin1 = Encoding.GetEncoding("ISO-8859-1");
            Dictionary<string, string> fields = new Dictionary<string, string>();
            List<object> files = new List<object>();
            foreach (string part in latin1.GetString(body).Split(new[] { boundary }, StringSplitOptions.None))
            {
                int split = part.IndexOf("\r\n\r\n");
                if (split < 0)
                    continue;
                string head = part.Substring(0, split);
                string content = part.Substring(split + 4, part.Length - split - 6);
                string name = Between(head, "name=\"");
                string fileName = Between(head, "filename=\"");
                if (fileName == null)
                {
                    fields[name] = Encoding.UTF8.GetString(latin1.GetBytes(content));
                    continue;
                }
                File.WriteAllBytes(Path.Combine(dataDir, "uploads", Path.GetFileName(fileName)), latin1.GetBytes(content));
                files.Add(new { name = fileName, size = content.Length });
            }
            return Reply(new { fields = fields, files = files });
        }

        private static string Between(string text, string start)
        {
            int i = text.IndexOf(start);
            return i < 0 ? null : text.Substring(i + start.Length, text.IndexOf('"', i + start.Length) - i - start.Length);
        }

        private static void ServeFile(HttpListenerContext context, string file)
        {
            HttpListenerResponse response = context.Response;
            if (!File.Exists(file))
            {
                response.StatusCode = 404;
                response.Close();
                return;
            }
            byte[] data = File.ReadAllBytes(file);
            long from = 0, to = data.Length - 1;
            string range = context.Request.Headers["Range"];
            if (range != null && range.StartsWith("bytes="))
            {
                string[] ends = range.Substring(6).Split('-');
                from = long.Parse(ends[0]);
                to = ends[1] == "" ? to : Math.Min(to, long.Parse(ends[1]));
                response.StatusCode = 206;
                response.AddHeader("Content-Range", "bytes " + from + "-" + to + "/" + data.Length);
            }
            response.ContentType = file.EndsWith(".html") ? "text/html" : "application/octet-stream";
            response.ContentLength64 = to - from + 1;
            if (context.Request.HttpMethod != "HEAD")
                response.OutputStream.Write(data, (int)from, (int)(to - from + 1));
            response.Close();
        }
    }
}
