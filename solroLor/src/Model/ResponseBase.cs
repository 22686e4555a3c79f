using Newtonsoft.Json;

namespace solroLor.Model
{
    /// <summary>
    /// Common reply fields. code and msg map from lowercase JSON keys. Status has no attribute, so
    /// it binds by its own name, which Newtonsoft matches case-insensitively.
    /// </summary>
    public class ResponseBase
    {
        /// <summary>
        /// 返回代码code
        /// </summary>
        [JsonProperty("code")]
        public int Code { get; set; }

        /// <summary>
        /// 返回信息msg
        /// </summary>
        [JsonProperty("msg")]
        public string Message { get; set; }

        /// <summary>
        /// 状态
        /// </summary>
        public string Status { get; set; }

        /// <summary>
        /// 是否成功
        /// </summary>
        public bool isSucceed { get; set; }

        /// <summary>
        /// 提示信息
        /// </summary>
        public string tips { get; set; }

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
}
