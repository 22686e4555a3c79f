using System.Configuration;
using System.IO;
using Newtonsoft.Json;
using solroLor.Common;

namespace solroLor.Model
{
    /// <summary>
    /// The local JSON file Config.json in the program folder, and access to the program's settings.
    /// </summary>
    public class Config
    {
        public int deviceId { get; set; }
        public string uuid { get; set; }
        public int isMqtt { get; set; }
        public IndustryClass industryClass { get; set; }
        public string projectUUID { get; set; }
        public string ConfigURL { get; set; }
        public string DeviceURL { get; set; }

        /// <summary>
        /// 运行程序的appSettings，没有该项时为null
        /// </summary>
        public static string AppSettings(string key)
        {
            return ConfigurationManager.AppSettings[key];
        }

        public static ConfigServerUrl ConfigServerUrl
        {
            get { return ConfigManager.Instance.ServerUrl; }
        }
    }

    public static class FileUtil
    {
        public static Config ReadConfig()
        {
            return Read<Config>("Config");
        }

        /// <summary>
        /// Reads name + ".json" from the program folder; a missing file gives new T().
        /// </summary>
        public static T Read<T>(string name) where T : new()
        {
            string path = DataHelper.GetAppBaseDir + name + ".json";
            return File.Exists(path) ? JsonConvert.DeserializeObject<T>(File.ReadAllText(path)) : new T();
        }
    }

    /// <summary>
    /// Reads the INI file config.ini in the program folder: [section] then key=value lines.
    /// </summary>
    public class ConfigLib
    {
        public string GetValue(string section, string key, string defaultValue = null)
        {
            string path = DataHelper.GetAppBaseDir + "config.ini";
            if (!File.Exists(path))
                return defaultValue;
            string current = null;
            foreach (string raw in File.ReadAllLines(path))
            {
                string line = raw.Trim();
                int i = line.IndexOf('=');
                if (line.StartsWith("[") && line.EndsWith("]"))
                    current = line.Substring(1, line.Length - 2);
                else if (current == section && i > 0 && line.Substring(0, i).Trim() == key)
                    return line.Substring(i + 1).Trim();
            }
            return defaultValue;
        }
    }
}
