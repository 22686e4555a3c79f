/*
 * Wraps a typed request body in the signed-URL request model. The body is kept as an object and
 * serialized again with Newtonsoft.Json each time RequestBodyJson or PostContent is read, while
 * URL building and signing come from RequestBase. Neither constructor sets Method, which CreateURL
 * includes in the signature, so assign it before calling GetHost.
 */
namespace solroLor.Model
{
    public class RequestBase<TRequestBody> : RequestBase
        where TRequestBody : new()
    {
        /// <summary>
        /// 请求对象是Json对象不是String
        /// </summary>
        public TRequestBody RequestBody { get; set; }
        /// <summary>
        /// 禁用无参数的构造方法
        /// </summary>
        private RequestBase() { }

        /// <summary>
        /// 构造方法分别传入BaseUrl和ActionUrl本对象
        /// </summary>
        /// <param name="baseUrl"></param>
        /// <param name="actionUrl"></param>
        public RequestBase(string baseUrl, string actionUrl)
        {
            BaseUrl = baseUrl;
            ActionUrl = actionUrl;
        }

        /// <summary>
        /// 构文方法分别传入BaseUrl和ActionUrl本对象并且添加上请求的RequestBody
        /// </summary>
        /// <param name="baseUrl"></param>
        /// <param name="actionUrl"></param>
        /// <param name="requestBody"></param>
        public RequestBase(string baseUrl, string actionUrl, TRequestBody requestBody)
        {
            BaseUrl = baseUrl;
            ActionUrl = actionUrl;
            RequestBody = requestBody;
        }

        /// <summary>
        /// 请求报文（Json）
        /// </summary>
        public override string RequestBodyJson
        {
            get
            {
                // A null body gives an empty string here, but PostContent returns null for the
                // same case.
                if (RequestBody == null)
                    return "";
                else
                    return Newtonsoft.Json.JsonConvert.SerializeObject(RequestBody);
            }
        }
        /// <summary>
        /// 请求对象
        /// </summary>
        /// <returns></returns>
        public override string PostContent() => RequestBody != null ? this.RequestBodyJson : null;
    }
}
