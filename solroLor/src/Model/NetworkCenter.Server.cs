/*
 * Keeps the addresses of two upload servers that can trade places, checks hosts with ICMP ping,
 * and posts files as multipart forms. Both addresses start from the settings, and SwitchServer
 * exchanges them. The 23 check pings whatever address Ip23Server holds at that moment.
 * HttpUploadFilebase writes the form fields and then each file into the request stream, and
 * returns the reply text, or a fixed error text on any exception.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Net.NetworkInformation;
using System.Text;
using solroLor.Utilities;

namespace solroLor.Model
{
    /// <summary>
    /// The primary and "23" upload servers, from the settings InitializeServerIp and Ip23Server.
    /// </summary>
    public partial class NetworkCenter
    {
        /// <summary>
        /// Read once when the type is initialised; after that only a setter inside this class can
        /// change it.
        /// </summary>
        public static string InitializeServerIp { get; private set; } = Config.AppSettings("InitializeServerIp");

        public static string Ip23Server { get; private set; } = Config.AppSettings("Ip23Server");

        /// <summary>
        /// 连接失败的次数
        /// </summary>
        public static int ServerIndex { get; set; }

        private static bool _server23Connected_
        {
            get { return PingIpOrDomainName(Ip23Server); }
        }

        /// <summary>
        /// The 23 server becomes the primary and the primary the 23 server.
        /// </summary>
        public static void SwitchServer()
        {
            // Calling it twice restores the original order.
            string ip = InitializeServerIp;
            InitializeServerIp = Ip23Server;
            Ip23Server = ip;
        }

        /// <summary>
        /// False when the host does not answer within timeout milliseconds or cannot be resolved.
        /// </summary>
        public static bool PingIpOrDomainName(string ip, int timeout)
        {
            try
            {
                using (Ping ping = new Ping())
                {
                    // An unresolvable name throws and lands in the catch; a reply with another
                    // status, such as TimedOut, gives false here.
                    return ping.Send(ip, timeout).Status == IPStatus.Success;
                }
            }
            catch (Exception ex)
            {
                SystemLogger.PrintDebugString("Ping " + ip + ": " + ex.Message, LogLevel.Warn);
                return false;
            }
        }

        /// <summary>
        /// Posts the nvc fields and the files as multipart/form-data; any failure gives "response error".
        /// </summary>
        public string HttpUploadFilebase(string url, string[] files, NameValueCollection nvc, Encoding encoding)
        {
            try
            {
                // The boundary is the tick count in hex, e.g. 3054 ticks give "----bee".
                string boundary = "----" + DateTime.Now.Ticks.ToString("x");
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                request.Method = "POST";
                request.ContentType = "multipart/form-data; boundary=" + boundary;
                using (Stream stream = request.GetRequestStream())
                {
                    // Headers, field values and file names go through the caller's encoding; file
                    // contents are written as raw bytes.
                    Action<string> write = text => { byte[] b = encoding.GetBytes(text); stream.Write(b, 0, b.Length); };
                    if (nvc != null)
                    {
                        foreach (string name in nvc.Keys)
                            write("--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + name + "\"\r\n\r\n" + nvc[name] + "\r\n");
                    }
                    // A null files array throws inside the try and yields "response error"; an
                    // empty one posts only the fields and the closing boundary.
                    foreach (string file in files)
                    {
                        write("--" + boundary + "\r\nContent-Disposition: form-data; name=\"file\"; filename=\"" + Path.GetFileName(file) +
                            "\"\r\nContent-Type: application/octet-stream\r\n\r\n");
                        byte[] data = File.ReadAllBytes(file);
                        stream.Write(data, 0, data.Length);
                        write("\r\n");
                    }
                    write("--" + boundary + "--\r\n");
                }
                // Leaving the using above closes the request stream and completes the body. An
                // HTTP error status makes GetResponse throw, which also ends in "response error".
                using (WebResponse response = request.GetResponse())
                using (StreamReader reader = new StreamReader(response.GetResponseStream(), encoding))
                {
                    return reader.ReadToEnd();
                }
            }
            catch (Exception ex)
            {
                SystemLogger.PrintDebugString("HttpUploadFilebase " + url + ": " + ex.Message, LogLevel.Warn);
                return "response error";
            }
        }
    }
}
