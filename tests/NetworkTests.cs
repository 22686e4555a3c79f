/*
 * Runs the networking layer against one HTTP server shared by the "server" collection: signed JSON
 * requests, sends with and without a callback, error tips, multi-file uploads, downloads with
 * progress, cancel and failure, and loading the remote config. NetworkCenter keeps shared static
 * state (ServerIndex, Ip23Server and the switched server), and ConfigManager.Instance is shared as
 * well. Expected values are therefore taken relative to what a test reads first, and Uploads
 * switches the server back in a finally block. Uploads are checked by reading the files back from
 * the server's DataDir.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;
using solroLor.Common;
using solroLor.Controls;
using solroLor.Files;
using solroLor.Model;
using solroLor.Utilities;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Every test in the "server" collection gets the same ServerFixture instance, and xUnit runs
    /// the tests of one collection one after another, not in parallel.
    /// </summary>
    [Collection("server")]
    public class NetworkTests
    {
        /// <summary>
        /// Its Url is the base of every request here, and its DataDir is the folder the server
        /// serves ads from and stores uploads in.
        /// </summary>
        private readonly ServerFixture server;

        public NetworkTests(ServerFixture server)
        {
            this.server = server;
        }

        /// <summary>
        /// Every request carries the same body, so the sale test can compare the RequestBody the
        /// server echoes back with a fixed string.
        /// </summary>
        private RequestJsonStr Request(string baseUrl, string action)
        {
            return new RequestJsonStr(baseUrl, action, "{\"goods\":3}") { Method = "POST" };
        }

        [Fact]
        public void SendRequestPostsSignedJson()
        {
            // The synchronous send returns the parsed reply. The server echoes the path and the
            // request it got, including the systemInfo block the client adds with the local IP and
            // the drive serial number.
            ResponseDict response = NetworkCenter.Instance.SendRequest<RequestJsonStr, ResponseDict>(Request(server.Url, "/api/sale"));
            Assert.True(response.isSucceed);
            Assert.Equal(200, response.Code);
            Assert.Equal("/api/sale", response.data["path"]);
            JObject sent = (JObject)response.data["request"];
            Assert.Equal("{\"goods\":3}", (string)sent["RequestBody"]);
            Assert.Equal(Utility.GetLocalIpAddress(), (string)sent["systemInfo"]["networkIp"]);
            Assert.Equal(DeviceInformation.Instance.DriveSerialNumber, (string)sent["systemInfo"]["deviceCode"]);

            ResponseDict posted = null;
            // The overload with a callback returns before the reply arrives, so the test waits up
            // to 20 seconds on an event that the callback sets.
            ManualResetEvent done = new ManualResetEvent(false);
            NetworkCenter.Instance.SendRequest<RequestJsonStr, ResponseDict>(Request(server.Url, "/api/async"), r => { posted = r; done.Set(); });
            Assert.True(done.WaitOne(20000));
            Assert.Equal("/api/async", posted.data["path"]);

            // A signature with a '+' is read back whole: two in three of them have one.
            for (int i = 0; i < 20; i++)
                Assert.True(NetworkCenter.Instance.SendRequest<RequestJsonStr, ResponseDict>(Request(server.Url, "/api/sale" + i)).isSucceed);
        }

        [Fact]
        public void SendRequestErrors()
        {
            // ServerIndex may have moved in earlier tests, so every expected number below is
            // relative to the value read here.
            int index = NetworkCenter.ServerIndex;
            // The three failures that follow move ServerIndex from index to index+3: a path the
            // server does not serve, a 403 and a refused connection. The first and third tips
            // carry index+1 and index+3, so from 0 the tips start "1 :" and "3 :".
            Assert.Equal((index + 1) + " :服务器连接失败，请稍后重试！",
                NetworkCenter.Instance.SendRequest<RequestJsonStr, ResponseDict>(Request(server.Url, "/nothing")).tips);
            ResponseDict refused = NetworkCenter.Instance.SendRequest<RequestJsonStr, ResponseDict>(new ForgedRequest(server.Url));
            Assert.False(refused.isSucceed);
            Assert.Equal(index + 2, NetworkCenter.ServerIndex);

            string primary = NetworkCenter.InitializeServerIp;
            // Nothing is expected to listen on port 1 of the loopback, so this send fails to
            // connect.
            ResponseDict offline = NetworkCenter.Instance.SendRequest<RequestJsonStr, ResponseDict>(Request("http://127.0.0.1:1", "/api/sale"));
            Assert.Equal((index + 3) + " :服务器连接失败，请稍后重试！", offline.tips);
            // After the connection failure, Ip23Server is expected to hold InitializeServerIp.
            Assert.Equal(primary, NetworkCenter.Ip23Server);
            NetworkCenter.SwitchServer();

            server.Ad("plain.txt", "not json");
            // A reply that is not JSON gives the "check the network connection" tip, and
            // ServerIndex stays at index+3, so a parse failure does not count as a server failure.
            ResponseDict unreadable = NetworkCenter.Instance.SendRequest<RequestJsonStr, ResponseDict>(Request(server.Url, "/ads/plain.txt"));
            Assert.Equal("请检查网络连接。", unreadable.tips);
            Assert.Equal(index + 3, NetworkCenter.ServerIndex);
        }

        /// <summary>
        /// Signed for one action, sent to another: the server refuses it with 403.
        /// </summary>
        private class ForgedRequest : RequestJsonStr
        {
            /// <summary>
            /// The action given to the base, and so the one the request is signed for, is
            /// /api/sale.
            /// </summary>
            public ForgedRequest(string baseUrl) : base(baseUrl, "/api/sale", "{}")
            {
                Method = "POST";
            }

            public new string ActionUrl => "/api/other";
        }

        [Fact]
        public void Uploads()
        {
            // The files are written in the app base folder because Utils.UpLoadDatadbFile("sales",
            // ...) later reads sales.bak from that folder.
            string dir = DataHelper.GetAppBaseDir;
            File.WriteAllText(dir + "sales.bak", "sales table");
            File.WriteAllText(dir + "second.txt", "second");
            NetworkCenter center = new NetworkCenter();

            File.WriteAllText(dir + "x.db", "x rows");
            // The single-file overload returns the server's reply text, which names the stored
            // file. The stored copy is then compared with what was written.
            Assert.Contains("\"name\":\"x.db\"", center.HttpUploadFile(server.Url + "/upload", dir + "x.db"));
            Assert.Equal("x rows", File.ReadAllText(Path.Combine(server.DataDir, "uploads", "x.db")));
            // UploadPost sends the board id from PublicValues.deviceInfo, and the server echoes it
            // back as boardid.
            PublicValues.deviceInfo.boardId = "board-9";
            Assert.Contains("\"boardid\":\"board-9\"", solroLor.Model.FileManager.UploadPost(dir + "x.db", server.Url + "/page/index.html"));

            // The primary (nohost.invalid) does not answer ping, so only the 23 server gets the files.
            string url = server.Url.Replace("127.0.0.1", NetworkCenter.InitializeServerIp) + "/upload";
            // The multi-file overload also posts the form fields, and the server echoes shop back.
            string reply = center.HttpUploadFile(url, new[] { dir + "sales.bak", dir + "second.txt" }, new NameValueCollection { { "shop", "s1" } }, Encoding.UTF8);
            Assert.Contains("\"shop\":\"s1\"", reply);
            Assert.Equal("second", File.ReadAllText(Path.Combine(server.DataDir, "uploads", "second.txt")));

            // Switched, the primary answers and its reply wins over the 23 server's "response error".
            NetworkCenter.SwitchServer();
            try
            {
                Assert.Contains("second.txt", center.HttpUploadFile(server.Url + "/upload", new[] { dir + "second.txt" }, null, Encoding.UTF8));
                // For a file that does not exist, HttpUploadFilebase returns the text "response
                // error" instead of throwing.
                Assert.Equal("response error", center.HttpUploadFilebase(server.Url + "/upload", new[] { dir + "missing.txt" }, null, Encoding.UTF8));
            }
            finally
            {
                // Switching back in finally restores the shared server choice even when an
                // assertion above fails, because the later uploads expect the unswitched state.
                NetworkCenter.SwitchServer();
            }

            // The stored copy is deleted first, so the read below proves that UpLoadDatadbFile
            // uploaded sales.bak itself.
            File.Delete(Path.Combine(server.DataDir, "uploads", "sales.bak"));
            Utils.UpLoadDatadbFile("sales", url);
            Assert.Equal("sales table", File.ReadAllText(Path.Combine(server.DataDir, "uploads", "sales.bak")));

            // The line has to be in app.log before the upload, so the server's copy can be
            // searched for it.
            SystemLogger.PrintDebugString("written for UpLoadLogFile");
            Assert.Contains("\"name\":\"app.log\"", Utils.UpLoadLogFile("app.log", url));
            Assert.Contains("written for UpLoadLogFile", File.ReadAllText(Path.Combine(server.DataDir, "uploads", "app.log")));
            // A log that does not exist gives a "log file does not exist" message naming the file,
            // rather than an exception.
            Assert.Equal("日志文件\"none.log\"不存在", Utils.UpLoadLogFile("none.log", url));
        }

        [Fact]
        public void Downloads()
        {
            string content = new string('x', 10000);
            string url = server.Ad("big.bin", content);
            // A new folder for each run, so files from earlier runs cannot satisfy the checks.
            string dir = Path.Combine(Path.GetTempPath(), "downloads-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            FileDownLoader loader = FileDownLoader.Instance;
            // The length reported by the server is 10000 here, and 0 comes back for a file that
            // does not exist.
            Assert.Equal(10000, loader.GetFileContentLength(url));
            Assert.Equal(0, loader.GetFileContentLength(server.Url + "/ads/none.bin"));

            List<double> progress = new List<double>();
            EDownLoadState state = EDownLoadState.DownLoadFileFailed;
            // Progress is reported as a percentage that ends at 100.0. After success, no partial
            // file named path plus ".download" is left.
            loader.DownLoadFile(url, dir + "/a.bin", progress.Add, null, "task", s => state = s);
            Assert.Equal(EDownLoadState.DownLoadFileSuccess, state);
            Assert.Equal(100.0, progress.Last());
            Assert.Equal(content, File.ReadAllText(dir + "/a.bin"));
            Assert.False(File.Exists(dir + "/a.bin.download"));

            // A cancel callback that returns true ends the download as Canceled, with no target
            // file.
            loader.DownLoadFile(url, dir + "/b.bin", null, () => true, null, s => state = s);
            Assert.Equal(EDownLoadState.DownLoadFileCanceled, state);
            Assert.False(File.Exists(dir + "/b.bin"));

            // The last argument, 10001, is one more than the content length, and with it the
            // download reports Failed.
            loader.DownLoadFile(url, dir + "/c.bin", null, null, null, s => state = s, 10001);
            Assert.Equal(EDownLoadState.DownLoadFileFailed, state);
            // A download that throws keeps the file that was there and leaves no file open.
            File.WriteAllText(dir + "/g.bin", "good");
            loader.DownLoadFile(url, dir + "/g.bin", p => { throw new IOException("disk full"); }, null, "task", s => state = s);
            Assert.Equal(EDownLoadState.DownLoadFileFailed, state);
            Assert.False(FileHelper.IsFileInUse(dir + "/g.bin.download"));
            Assert.Equal("good", File.ReadAllText(dir + "/g.bin"));
            // A URL that does not exist ends as Failed through the state callback rather than an
            // exception.
            loader.DownLoadFile(server.Url + "/ads/none.bin", dir + "/d.bin", null, null, null, s => state = s);
            Assert.Equal(EDownLoadState.DownLoadFileFailed, state);

            loader.SimpleDownLoadFile(url, dir + "/e.bin");
            Assert.Equal(content, File.ReadAllText(dir + "/e.bin"));
            // DownloadFile creates the sub folder that does not exist yet.
            solroLor.Model.FileManager.DownloadFile(url, dir + "/sub/f.bin");
            Assert.Equal(content, File.ReadAllText(dir + "/sub/f.bin"));
            // A file that cannot be written, here a folder, is reported in a message box like any failed download.
            List<Form> open = Application.OpenForms.Cast<Form>().ToList();
            // The download runs on its own thread because the message box blocks that thread until
            // it closes. The loop checks OpenForms every 50 ms, up to 100 times, for a new
            // MessageBoxForm.
            Thread failing = new Thread(() => solroLor.Model.FileManager.DownloadFile(url, dir + "/sub"));
            failing.Start();
            Form box = null;
            for (int i = 0; i < 100 && box == null; i++, Thread.Sleep(50))
                box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => !open.Contains(f) && f.GetType().Name == "MessageBoxForm");
            Assert.NotNull(box);
            // The box is closed on its own thread through BeginInvoke. Only then can the download
            // thread return, which Join waits for.
            box.BeginInvoke((MethodInvoker)box.Close);
            Assert.True(failing.Join(10000));

            // GetLocalDb writes to d:\SampleStore3_2.db; under MONO_IOMAP=all that is d:/ in the working folder.
            Directory.CreateDirectory("d:");
            // GetLocalDb returns the first 1024 bytes of the download, and null when the file does
            // not exist.
            Assert.Equal(Encoding.ASCII.GetBytes(content.Substring(0, 1024)), new NetworkCenter().GetLocalDb(url));
            Assert.Null(new NetworkCenter().GetLocalDb(server.Url + "/ads/none.bin"));
        }

        private static void WriteConfig(string configUrl, string deviceUrl)
        {
            // LoadConfig reads Config.json from the app base folder, and only ConfigURL and
            // DeviceURL are written to it here.
            File.WriteAllText(DataHelper.GetAppBaseDir + "Config.json", new JObject { ["ConfigURL"] = configUrl, ["DeviceURL"] = deviceUrl }.ToString());
        }

        [Fact]
        public void LoadConfigStopsAtTheLicenceServer()
        {
            // Each failed load below is expected to leave ConfigManager.Instance as it was, so a
            // failure never replaces the current configuration.
            ConfigManager before = ConfigManager.Instance;
            WriteConfig(server.Url + "/config?systemName=Clothing&subCode=c1", server.Url);
            // With a subCode in the query, the load reaches the licence step and fails with
            // "device not activated" followed by the server's reason.
            Assert.StartsWith("设备未激活：licence refused", Assert.Throws<Exception>(() => ConfigManager.LoadConfig()).Message);
            Assert.Same(before, ConfigManager.Instance);
            // DeviceURL is already set when the licence step fails.
            Assert.Equal(server.Url, ConfigManager.DeviceURL);
            // With the licence path in the query, the request reaches the /ads/ route, which would answer with code 200.
            server.Ad("x.json", "{\"code\":200,\"data\":{\"deviceId\":\"d-1\"}}");
            WriteConfig(server.Url + "/config?systemName=Clothing", server.Url + "/ads/x.json?");
            Assert.StartsWith("设备未激活：licence refused", Assert.Throws<Exception>(() => ConfigManager.LoadConfig()).Message);

            // A config URL with no query fails earlier, at reading the remote config.
            WriteConfig(server.Url + "/config", server.Url);
            Assert.StartsWith("读取远程配置失败", Assert.Throws<Exception>(() => ConfigManager.LoadConfig()).Message);
            WriteConfig(null, server.Url);
            // A null ConfigURL and an empty DeviceURL each throw the message of the matching
            // _exception factory.
            Assert.Equal(_exception.ConfigNullException().Message, Assert.Throws<Exception>(() => ConfigManager.LoadConfig()).Message);
            WriteConfig(server.Url + "/config?systemName=Clothing", "");
            Assert.Equal(_exception.DeviceUrlNullException().Message, Assert.Throws<Exception>(() => ConfigManager.LoadConfig()).Message);
            Assert.Same(before, ConfigManager.Instance);
        }
    }
}
