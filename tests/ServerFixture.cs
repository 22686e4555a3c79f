using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;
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

    public static class UiThread
    {
        /// <summary>
        /// Runs the form that create makes in a message loop on its own STA thread; returns once
        /// the form is shown.
        /// </summary>
        public static Thread Start(Func<Form> create)
        {
            ManualResetEvent shown = new ManualResetEvent(false);
            Thread ui = new Thread(() =>
            {
                Form form = create();
                form.Shown += (s, e) => shown.Set();
                Application.Run(form);
            });
            ui.SetApartmentState(ApartmentState.STA);
            ui.IsBackground = true;
            ui.Start();
            Assert.True(shown.WaitOne(20000));
            return ui;
        }
    }

    [CollectionDefinition("server")]
    public class ServerCollection : ICollectionFixture<ServerFixture>
    {
    }
}
