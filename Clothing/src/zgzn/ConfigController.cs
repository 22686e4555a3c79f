/*
 * Returns the value Config.AppSettings gives for the key.
 */
using solroLor.Model;

namespace zgzn
{
    public static class ConfigController
    {
        public static string GetConfig(string key)
        {
            return Config.AppSettings(key);
        }
    }
}
