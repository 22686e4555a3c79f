/*
 * Process-wide static state: device information, two pid strings, and the signed-in user and shop
 * ids. The holder objects are created up front, so deviceInfo and data.sysInfo can be read before
 * sign-in without null checks, unless someone assigns null.
 */
namespace solroLor.Model
{
    /// <summary>
    /// 共享的设备信息和pid/wpid
    /// </summary>
    public static class PublicValues
    {
        public static DeviceInfo deviceInfo { get; set; } = new DeviceInfo();
        public static string webPid { get; set; }
        public static string widgetPid { get; set; }
    }

    /// <summary>
    /// 登录后的用户和门店
    /// </summary>
    public static class signInControllerModel
    {
        public static SignInData data { get; set; } = new SignInData();

        public class SignInData
        {
            public SysInfo sysInfo { get; set; } = new SysInfo();
        }

        public class SysInfo
        {
            public string sys_uid { get; set; }
            public string sys_sid { get; set; }
        }
    }
}
