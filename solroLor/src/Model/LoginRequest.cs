/*
 * Login request data whose version and moduleUrl are computed on each read rather than stored. A
 * JSON serializer that reads public getters includes their current config values.
 */
namespace solroLor.Model
{
    public class LoginRequest
    {
        /// <summary>
        /// 产品版本号
        /// </summary>
        public string version
        {
            get
            {
                // Reads the version.server key of the system section through a new ConfigLib each
                // time the property is read.
                return new ConfigLib().GetValue("system", "version.server", "");
            }
        }

        /// <summary>
        /// 登录账户
        /// </summary>
        public string username { get; set; }

        /// <summary>
        /// 登录门店
        /// </summary>
        public int sysSid { get; set; }

        /// <summary>
        /// 登录账户
        /// </summary>
        public string employeeNumber { get; set; }

        /// <summary>
        /// 登录密码
        /// </summary>
        public string password { get; set; }

        public int? userremember { get; set; }

        public int type { get; set; }

        /// <summary>
        /// 版本信息
        /// </summary>
        public string version_db { get; set; }

        /// <summary>
        /// 模块地址
        /// </summary>
        public ModuleUrl moduleUrl
        {
            get
            {
                // Each get returns a new ModuleUrl, whose URLs are read from config when accessed.
                return new ModuleUrl();
            }
        }

        public ResponseLogin data { get; set; }

        public bool employeeremember { get; set; }
    }
}
