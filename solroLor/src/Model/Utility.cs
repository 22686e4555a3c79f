/*
 * Finds a local IPv4 address and parses JSON with Json.NET. Interfaces are taken in the order the
 * system lists them, so with several active adapters, a virtual one included, the first with an
 * IPv4 address wins.
 */
using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using Newtonsoft.Json;

namespace solroLor.Model
{
    public static class Utility
    {
        /// <summary>
        /// First IPv4 address of an interface that is up and not loopback, else 127.0.0.1.
        /// </summary>
        public static string GetLocalIpAddress()
        {
            var address = NetworkInterface.GetAllNetworkInterfaces()
                .Where(n => n.OperationalStatus == OperationalStatus.Up && n.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                .SelectMany(n => n.GetIPProperties().UnicastAddresses)
                .FirstOrDefault(a => a.Address.AddressFamily == AddressFamily.InterNetwork);
            return address == null ? "127.0.0.1" : address.Address.ToString();
        }

        public static T ParseJSON<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json);
        }
    }
}
