namespace solroLor.Model
{
    /// <summary>
    /// 模块地址
    /// </summary>
    public class ModuleUrl
    {
        /// <summary>
        ///用户模块
        /// </summary>
        public string userModuleUrl => new ConfigLib().GetValue("ModuleUrl", "UserModuleUrl");

        /// <summary>
        /// 基础设置
        /// </summary>
        public string settingModuleUrl => new ConfigLib().GetValue("ModuleUrl", "SettingModuleUrl");

        /// <summary>
        /// 商品模块
        /// </summary>
        public string productModuleUrl => new ConfigLib().GetValue("ModuleUrl", "ProductModuleUrl");

        /// <summary>
        /// 收银模块
        /// </summary>
        public string posModuleUrl => new ConfigLib().GetValue("ModuleUrl", "PosModuleUrl");

        /// <summary>
        /// 广告模块
        /// </summary>
        public string advertModuleUrl => new ConfigLib().GetValue("ModuleUrl", "AdvertModuleUrl");

        /// <summary>
        /// 会员模块
        /// </summary>
        public string vipModuleUrl => new ConfigLib().GetValue("ModuleUrl", "VipModuleUrl");

        /// <summary>
        /// Nginx模块
        /// </summary>
        public string nginxModuleUrl => new ConfigLib().GetValue("ModuleUrl", "NginxModuleUrl");
    }
}
