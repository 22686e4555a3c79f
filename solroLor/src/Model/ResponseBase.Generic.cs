/*
 * Adds a typed payload, read from the JSON "data" key, to the common response fields.
 */
using Newtonsoft.Json;

namespace solroLor.Model
{
    public class ResponseBase<TReponse> : ResponseBase
        where TReponse : new()
    {
        /// <summary>
        /// 返回泛型对象
        /// </summary>
        [JsonProperty("data")]
        public TReponse data { get; set; }
    }
}
