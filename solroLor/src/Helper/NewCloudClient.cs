/*
 * Both keys are read through Config.AppSettings on every access, so nothing is cached and a
 * changed setting shows on the next read.
 */
using solroLor.Model;

namespace solroLor.Helper
{
    /// <summary>
    /// 云端签名的密钥，来自程序的appSettings
    /// </summary>
    public static class NewCloudClient
    {
        public static string serverAccessKey
        {
            get { return Config.AppSettings("serverAccessKey"); }
        }

        public static string serverSecretKey
        {
            get { return Config.AppSettings("serverSecretKey"); }
        }
    }
}
