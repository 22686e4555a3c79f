/*
 * Keeps one shared settings object (scheme, domain name, logo folder, project code, extra options)
 * and builds full addresses by putting Scheme, and for the main page also DomainName, in front of
 * paths taken from the server URL settings. In Debug "0" mode every Instance read wipes most of
 * these values, so callers must set them again after each read.
 */
using System.Data.SQLite;
using zgSQLite;
using solroLor.zgString;

namespace solroLor.Model
{
    /// <summary>
    /// 设置
    /// </summary>
    public class ConfigBase
    {
        /// <summary>
        /// 单件实现
        /// </summary>
        private static ConfigBase _instance;
        /// <summary>
        /// 清空数据
        /// </summary>
        public void Clear()
        {
            // projectCode is not reset here, so it survives every clear.
            Scheme = null;
            DomainName = null;
            LogoDir = null;
            _otherOptions = null;
        }
        /// <summary>
        /// 构造方法
        /// </summary>
        public ConfigBase()
        {
        }
        /// <summary>
        /// 属性单件值
        /// </summary>
        public static ConfigBase Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new ConfigBase();
                }
                // With Debug "0", each Instance read empties Scheme, DomainName, LogoDir and the
                // extra options, so a value set through one read is gone by the next. Any other
                // value, or a missing key (null), keeps them.
                if (Config.AppSettings("Debug") == "0")
                {
                    _instance.Clear();
                }
                return _instance;
            }
        }
        public string AdvertLocalUrl
        {
            get
            {
                return Scheme + Config.ConfigServerUrl.AdvertBaseUrl;
            }
        }

        public string Scheme { get; set; }
        /// <summary>
        /// 项目编码
        /// </summary>
        public string projectCode { get; set; }
        /// <summary>
        /// 域名
        /// </summary>
        public string DomainName { get; set; }
        /// <summary>
        /// Logo文件本地化存放位置
        /// </summary>
        public string LogoDir { get; set; }
        /// <summary>
        /// IE启动后显示的主页地址
        /// </summary>
        public string MainPageUrl
        {
            get
            {
                // Scheme, DomainName and LogonUrl are joined exactly as stored, so each part must
                // already hold its own slashes. Null parts count as empty.
                return Scheme + DomainName + Config.ConfigServerUrl.LogonUrl;
            }
        }
        /// <summary>
        /// 其他的配置项目
        /// </summary>
        private string _otherOptions;
        /// <summary>
        /// 其他的配置项目
        /// </summary>
        public object OtherOptions
        {
            get
            {
                if (_otherOptions == null)
                {
                    return null;
                }
                // The options are stored only as JSON text and parsed again on every read. A null
                // store returns null without parsing.
                return _otherOptions.FromJson<object>();
            }
            set
            {
                _otherOptions = value == null ? null : value.ToJson();
            }
        }
    }
}
