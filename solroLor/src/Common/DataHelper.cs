using System;
using System.Linq;
using System.Net.NetworkInformation;

namespace solroLor.Common
{
    public static class DataHelper
    {
        /// <summary>
        /// 程序目录，以分隔符结尾（有的宿主给出的目录不带结尾的分隔符）
        /// </summary>
        public static string GetAppBaseDir
        {
            get { return AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/', '\\') + "/"; }
        }
    }

    public static class WindowsAPI
    {
        public static string getMacName()
        {
            return Environment.MachineName;
        }

        /// <summary>
        /// MAC of the first interface that is up and not loopback; empty when there is none.
        /// </summary>
        public static string getMacAdress()
        {
            var nic = NetworkInterface.GetAllNetworkInterfaces().FirstOrDefault(n => n.OperationalStatus == OperationalStatus.Up
                && n.NetworkInterfaceType != NetworkInterfaceType.Loopback);
            return nic == null ? "" : nic.GetPhysicalAddress().ToString();
        }
    }
}
