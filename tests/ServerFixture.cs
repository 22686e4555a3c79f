using System;
using System.IO;
using solroLor.Model;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The stand-in server, on the address and with the keys of the tests' settings.
    /// </summary>
    public class ServerFixture : IDisposable
    {
        public readonly string Url = Config.AppSettings("StandInServer");
        public readonly string DataDir = Path.Combine(Path.GetTempPath(), "standin-" + Guid.NewGuid().ToString("N"));
        private readonly StandIn.Server server;

        public ServerFixture()
        {
            server = new StandIn.Server(new Uri(Url).Port, DataDir, Config.AppSettings("serverAccessKey"), Config.AppSettings("serverSecretKey"));
            server.Start();
        }

        public string Ad(string name, string content)
        {
            string path = Path.Combine(DataDir, "ads", name);
            File.WriteAllText(path, content);
            return Url + "/ads/" + name;
        }

        public void Dispose()
        {
            server.Stop();
        }
    }

    [CollectionDefinition("server")]
    public class ServerCollection : ICollectionFixture<ServerFixture>
    {
    }
}
