namespace solroLor.Model
{
    /// <summary>
    /// 发送服务器的信息
    /// </summary>
    public class LoginLogRequest
    {
        /// <summary>
        /// 登录的用户UID 登录用户
        /// </summary>
        public string sysUid { get => signInControllerModel.data.sysInfo.sys_uid; }

        /// <summary>
        /// 门店信息
        /// </summary>
        public string sysSid { get => signInControllerModel.data.sysInfo.sys_sid; }

        /// <summary>
        /// 设备类型
        /// </summary>
        public string deviceType { get => "POS"; }

        /// <summary>
        /// 设备编号
        /// </summary>
        public string deviceId { get => "POS_" + solroLor.Common.WindowsAPI.getMacName() + "_" + solroLor.Common.WindowsAPI.getMacAdress(); }

        /// <summary>
        /// 操作
        /// </summary>
        public string action { get; set; }

        /// <summary>
        /// 信息
        /// </summary>
        public string info { get; set; }

        /// <summary>
        /// 错误日志记录 服务端错误
        /// </summary>
        public LoginLogRequest()
        { }

        /// <summary>
        /// 错误日志记录  本地错误
        /// </summary>
        /// <param name="info"></param>
        public LoginLogRequest(string info)
        {
            // action is still null here, so it always becomes "_error".
            action = action + "_error";
            this.info = info;
        }

        /// <summary>
        ///  错误日志记录 远程错误
        /// </summary>
        /// <param name="mode">模块</param>
        /// <param name="data">返回数据集</param>
        public LoginLogRequest(string mode, string data)
        {
            action = mode;
            // The string is serialized again, so info holds a quoted, escaped JSON string literal,
            // e.g. abc becomes "abc" with quotes.
            info = ToJson(data);
        }

        public string ToJson(object value)
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(value);
        }

        public string ToJson()
        {
            // Serializing reads sysUid and sysSid through signInControllerModel.data.sysInfo,
            // which must be set first.
            return Newtonsoft.Json.JsonConvert.SerializeObject(this);
        }
    }
}
