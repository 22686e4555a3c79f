/*
 * Request model whose body is a SysProp built from a developer name, serialized with
 * Newtonsoft.Json each time it is read. The only public constructor sets none of BaseUrl,
 * ActionUrl or Method, so assign all of them before GetHost builds the signed URL.
 */
using solroLor.Controls;

namespace solroLor.Model
{
    public class RequestDeviceInfo : RequestBase
    {
        /// <summary>
        /// 注入请求对象
        /// </summary>
        public SysProp RequestBody { get; set; }

        /// <summary>
        /// 禁用无参数的构造方法
        /// </summary>
        private RequestDeviceInfo() { }
        /// <summary>
        /// 传入开发者名称的构造方法
        /// </summary>
        /// <param name="developer"></param>
        public RequestDeviceInfo(string developer)
        {
            this.RequestBody = new SysProp(developer);
        }

        /// <summary>
        /// 请求报文（Json）
        /// </summary>
        public override string RequestBodyJson
        {
            get
            {
                // Reached only if RequestBody is set to null after construction.
                if (RequestBody == null)
                    return "";
                else
                    return Newtonsoft.Json.JsonConvert.SerializeObject(RequestBody);
            }
        }
        /// <summary>
        /// 获取请求对象
        /// </summary>
        /// <returns></returns>
        public override string PostContent() => RequestBody != null ? RequestBodyJson : null;
    }
}
