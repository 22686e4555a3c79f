namespace solroLor.Model
{
    /// <summary>
    /// Request whose body is already JSON text and is sent exactly as given, without serialization
    /// or validation. RequestBodyJson is not overridden, so it reads null; use PostContent for the
    /// body.
    /// </summary>
    public class RequestJsonStr : RequestBase
    {
        private string _RequestBody;

        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="BaseUrl"></param>
        /// <param name="ActionUrl"></param>
        public RequestJsonStr(string BaseUrl, string ActionUrl)
        {
            this.BaseUrl = BaseUrl;
            this.ActionUrl = ActionUrl;
        }

        /// <summary>
        /// 构造方法，传递请求参数
        /// </summary>
        /// <param name="BaseUrl"></param>
        /// <param name="ActionUrl"></param>
        /// <param name="requestBody"></param>
        public RequestJsonStr(string BaseUrl, string ActionUrl, string requestBody)
        {
            this.BaseUrl = BaseUrl;
            this.ActionUrl = ActionUrl;
            this.RequestBody = requestBody;
        }

        /// <summary>
        /// 请求对象是Json字符串
        /// </summary>
        public string RequestBody {
            get { return _RequestBody; }
            set { _RequestBody = value; }
        }

        /// <summary>
        /// 请求对象，判断方式就是请求对象是否为空
        /// </summary>
        /// <returns></returns>
        public override string PostContent() => RequestBody != null ? RequestBody : null;
    }
}
