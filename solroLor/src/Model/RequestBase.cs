using System;
using System.Security.Cryptography;
using System.Text;
using solroLor.Controls;
using solroLor.Helper;

namespace solroLor.Model
{
    /// <summary>
    /// Base for signed requests. It holds the address parts and the HTTP method, and builds the
    /// signed URL from the shared cloud client keys.
    /// </summary>
    public class RequestBase
    {
        /// <summary>
        /// BaseUrl
        /// </summary>
        public string BaseUrl { get; set; }
        /// <summary>
        /// ActionUrl
        /// </summary>
        public string ActionUrl { get; set; }
        /// <summary>
        /// 请求报文
        /// </summary>
        public virtual string RequestBodyJson
        {
            // This property is never assigned in this class, so it reads null unless a subclass
            // overrides it.
            get;
        }
        /// <summary>
        /// 方法
        /// </summary>
        public string Method { get; set; }

        /// <summary>
        /// 终端信息，发送前由NetworkCenter填写
        /// </summary>
        public SystemInfo systemInfo { get; set; } = new SystemInfo();

        /// <summary>
        /// 签名后的请求地址
        /// </summary>
        public string GetHost() => CreateURL();

        /// <summary>
        /// 无参数的构造方法
        /// </summary>
        public RequestBase() { }

        /// <summary>
        /// 传入BaseUrl的构造方法
        /// </summary>
        /// <param name="baseUrl"></param>
        public RequestBase(string baseUrl)
        {
            BaseUrl = baseUrl;
        }

        /// <summary>
        /// 传入BaseUrl和ActionUrl的构造方法
        /// </summary>
        /// <param name="baseUrl"></param>
        /// <param name="actionUrl"></param>
        public RequestBase(string baseUrl, string actionUrl)
        {
            BaseUrl = baseUrl;
            ActionUrl = actionUrl;
        }

        /// <summary>
        /// The base gives an empty string, while the subclasses return null when they have no body.
        /// </summary>
        public virtual string PostContent() => "";

        /// <summary>
        /// 创建Url
        /// </summary>
        /// <returns></returns>
        public string CreateURL()
        {
            // Whole milliseconds, formatted with no decimals, from 1970-01-01 UTC midnight to now
            // (Unix time, in any time zone). The same string goes into both the query and the
            // signature.
            string Timestamp = $"{(DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds:0}";
            // BaseUrl and ActionUrl are joined with no separator, so one of them must supply the
            // slash. Method is signed but not sent, so set it before calling. The signature is
            // escaped, since a '+' in it would be read as a space.
            return BaseUrl + ActionUrl + "?signMethod=hmacsha1&timestamp=" +
                Timestamp + "&authKey=" + NewCloudClient.serverAccessKey + "&sign=" +
                Uri.EscapeDataString(CreateSign(Method, ActionUrl, BaseUrl, Timestamp, NewCloudClient.serverSecretKey));
        }

        /// <summary>
        /// 私有方法
        /// </summary>
        /// <param name="method"></param>
        /// <param name="actionUrl"></param>
        /// <param name="baseUrl"></param>
        /// <param name="timeStamp"></param>
        /// <param name="serverSecretKey"></param>
        /// <returns></returns>
        private string CreateSign(string method, string actionUrl, string baseUrl, string timeStamp, string serverSecretKey)
        {
            // The field order and spelling are part of the signature, and the server must rebuild
            // the same text. A null method or URL becomes empty text.
            string sign = $"signMethod=hmacsha1&timestamp={timeStamp}&method={method}&baseUrl={baseUrl}&actionUrl={actionUrl}";
            // A null serverSecretKey makes GetBytes throw.
            byte[] key = Encoding.UTF8.GetBytes(serverSecretKey);
            byte[] data = Encoding.UTF8.GetBytes(sign);
            using (HMACSHA1 hmacsha1 = new HMACSHA1(key))
            {
                byte[] hash = hmacsha1.ComputeHash(data);
                // The 20-byte SHA-1 digest always encodes to 28 Base64 characters ending in '='.
                return Convert.ToBase64String(hash);
            }

        }

        /// <summary>
        /// 转化成Json对象方法，已废弃
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public string ToJson(object item) { return ""; }
        /// <summary>
        /// 转化成Json对象方法，调用ToString方法
        /// </summary>
        /// <returns></returns>
        public string ToJson() { return this.ToString(); }
    }

    public class SystemInfo
    {
        public string networkIp { get; set; }
        public string deviceCode { get; set; }
    }
}
