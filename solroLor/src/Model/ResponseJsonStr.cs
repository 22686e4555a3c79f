/*
 * Response that keeps the data payload as a plain string rather than a typed object.
 */
namespace solroLor.Model
{
    public class ResponseJsonStr : ResponseBase
    {
        private string _data;

        /// <summary>
        /// 返回数据data
        /// </summary>
        public string data
        {
            get { return _data; }
            set { _data = value; }
        }
    }
}
