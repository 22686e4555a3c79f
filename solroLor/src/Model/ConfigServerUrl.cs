/*
 * Holds the server addresses the program uses, one property per service, and is reached through
 * Config.ConfigServerUrl. ConfigBase joins AdvertBaseUrl and LogonUrl directly after its Scheme,
 * and LogonUrl also after DomainName, with no separator. The empty constructor leaves every
 * property null until a value is assigned.
 */
using System.Data.SQLite;

namespace solroLor.Model
{
    public class ConfigServerUrl
    {
        public ConfigServerUrl()
        {

        }
        public string UPDATEURL { get; set; }
        public string AUTOUPDATEURL { get; set; }
        public string AdvertBaseUrl { get; set; }
        public string HttpUrl { get; set; }
        public string POSURL { get; set; }
        public string VIPURL { get; set; }
        public string PUSHURL { get; set; }
        public string ONLINEURL { get; set; }
        public string WEBSOCKETURL { get; set; }
        public string PAYURL { get; set; }
        public string BILLURL { get; set; }
        public string TopicUrl { get; set; }
        public string USERURL { get; set; }
        public string SETTINGURL { get; set; }
        public string LogonUrl { get; set; }
        public string PRODUCTURL { get; set; }
        public string AgentUrl { get; set; }
        public string DeviceUrl { get; set; }
        public string NETWORKCHECKURL { get; set; }
        public string userModuleUrl { get; set; }
        public string settingModuleUrl { get; set; }
        public string productModuleUrl { get; set; }
        public string posModuleUrl { get; set; }
        public string advertModuleUrl { get; set; }
        public string vipModuleUrl { get; set; }
        public string nginxModuleUrl { get; set; }
        public string weixinModuleUrl { get; set; }
        public string weixinUrl { get; set; }
		/// <summary>
		/// This property is typed object rather than string, so it keeps whatever value is assigned
		/// to it as is.
		/// </summary>
		public object ACTIONLOGURL { get; set; }
	}
}
