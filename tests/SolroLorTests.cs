/*
 * Tests the shared library: XML and JSON file helpers, industry configs read from a config folder,
 * ConfigBase options and URLs, conversion and hashing extensions, encryption and DataTable
 * mapping, parsing user settings, request serialization and signing, and calls marshalled onto a
 * UI thread. Temp files go in folders made by Dir under the system temp path. Several tests set
 * shared singletons such as ConfigBase.Instance, Config.ConfigServerUrl and
 * signInControllerModel.data without restoring them. DebugZeroClearsConfigBase runs code in a
 * second AppDomain with a changed config file, so its Debug setting can differ from the host's.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;
using solroLor;
using solroLor.Common;
using solroLor.Controls;
using solroLor.Extensions;
using solroLor.Files;
using solroLor.Model;
using solroLor.Utilities;
using Xunit;

namespace Tests
{
    public class SolroLorTests
    {
        /// <summary>
        /// Returns a named folder under the temp path, creating it if needed. Later calls reuse the
        /// folder, so files from earlier runs can still be there.
        /// </summary>
        static string Dir(string name)
        {
            string dir = Path.Combine(Path.GetTempPath(), "solroLorTests", name);
            Directory.CreateDirectory(dir);
            return dir;
        }

        [Fact]
        public void XmlManagerSavesAndLoads()
        {
            string path = Path.Combine(Dir("xml"), "user.xml");
            // The round trip checks that id, name and role all survive SaveFile and Load.
            XmlManager.SaveFile(new Clerk { id = 7, name = "Ann", role = 2 }, path);
            Clerk back = XmlManager.Load<Clerk>(path);
            Assert.Equal(7, back.id);
            Assert.Equal("Ann", back.name);
            Assert.Equal(2, back.role);
            // An object the serializer rejects is an error for the caller, and the file keeps what it held.
            Assert.Throws<InvalidOperationException>(() => XmlManager.SaveFile(new List<object> { back }, path));
            // A file that another reader holds open loads too.
            using (new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
                Assert.Equal("Ann", XmlManager.Load<Clerk>(path).name);
            // A missing file loads as a default Clerk, not as null, so its name is null. A
            // malformed file also gives a default, with id 0.
            Assert.Null(XmlManager.Load<Clerk>(path + ".missing").name);
            File.WriteAllText(path, "<broken");
            Assert.Equal(0, XmlManager.Load<Clerk>(path).id);
        }

        [Fact]
        public void IndustriesComeFromConfigFolder()
        {
            // The same expression as IndustryClass: the host decides whether BaseDirectory ends in '/'.
            string dir = AppDomain.CurrentDomain.BaseDirectory + "config/";
            Directory.CreateDirectory(dir);
            // The schema is taken from the file name without ".json", and the schema field inside
            // the file is ignored. A file that fails to parse is left out of the list.
            File.WriteAllText(dir + "retail.json", "{\"name\":\"服装\",\"schema\":\"other\",\"className\":\"Clothing\"}");
            File.WriteAllText(dir + "broken.json", "{not json");
            List<IndustryClass> all = IndustryClass.GetIndustries();
            Assert.Equal(new[] { "retail" }, all.Select(i => i.schema));
            Assert.Equal("Clothing", IndustryClass.GetIndustry("retail").className);
            Assert.Null(IndustryClass.GetIndustry("other"));
        }

        [Fact]
        public void IniAndPidFiles()
        {
            string ini = Path.Combine(Dir("ini"), "base.json");
            File.WriteAllText(ini, "");
            // ReadIniData deserializes the file's JSON. It returns null for a missing file and for
            // content that does not parse.
            solroLor.Model.FileManager.WriteIniData(ini, "{\"data\":\"abc\"}");
            Assert.Equal("abc", solroLor.Model.FileManager.ReadIniData<ConfigBaseInfo>(ini).data);
            Assert.Null(solroLor.Model.FileManager.ReadIniData<ConfigBaseInfo>(ini + ".missing"));
            File.WriteAllText(ini, "[");
            Assert.Null(solroLor.Model.FileManager.ReadIniData<ConfigBaseInfo>(ini));

            string pid = Path.Combine(Dir("ini"), "pid.txt");
            // The file is deleted so that SetConfig starts with no file.
            File.Delete(pid);
            solroLor.Model.FileManager.SetConfig(pid, "pid", "P1");
            solroLor.Model.FileManager.SetConfig(pid, "wpid", "W2");
            // After pid and then wpid are set, both values sit in one line joined by ';', and
            // GetConfig finds each by its key. A missing file gives an empty string.
            Assert.Equal("P1;W2", File.ReadAllText(pid));
            Assert.Equal("P1", solroLor.Model.FileManager.GetConfig(pid, "pid"));
            Assert.Equal("W2", solroLor.Model.FileManager.GetConfig(pid, "wpid"));
            Assert.Equal("", solroLor.Model.FileManager.GetConfig(pid + ".missing", "pid"));
        }

        [Fact]
        public void ConfigBaseKeepsOptionsAsJsonAndBuildsUrls()
        {
            ConfigBase config = ConfigBase.Instance;
            // OtherOptions set from an anonymous object reads back as a JObject.
            config.OtherOptions = new { shop = "A", count = 2 };
            Assert.Equal(2, (int)((JObject)config.OtherOptions)["count"]);
            config.Scheme = "http://";
            config.DomainName = "shop.local";
            Config.ConfigServerUrl.LogonUrl = "/logon";
            Config.ConfigServerUrl.AdvertBaseUrl = "ads.local/ad";
            Assert.Equal("http://shop.local/logon", ConfigBase.Instance.MainPageUrl);
            Assert.Equal("http://ads.local/ad", ConfigBase.Instance.AdvertLocalUrl);
        }

        [Fact]
        public void DebugZeroClearsConfigBase()
        {
            ConfigBase.Instance.Scheme = "http://";
            string file = AppDomain.CurrentDomain.SetupInformation.ConfigurationFile;
            string debug0 = Path.Combine(Dir("debug0"), "debug0.config");
            // The copy of the test config differs only in Debug changing from 1 to 0, and only the
            // second domain loads it.
            File.WriteAllText(debug0, File.ReadAllText(file).Replace("key=\"Debug\" value=\"1\"", "key=\"Debug\" value=\"0\""));
            AppDomain domain = AppDomain.CreateDomain("debug0", null, new AppDomainSetup
            {
                ApplicationBase = AppDomain.CurrentDomain.BaseDirectory,
                ConfigurationFile = debug0
            });
            try
            {
                // ClearedOnRead runs inside the new domain, which has its own ConfigBase, and
                // reports back through the domain's data.
                domain.DoCallBack(ClearedOnRead);
                Assert.Equal("cleared", domain.GetData("result"));
            }
            finally
            {
                AppDomain.Unload(domain);
            }
            // The host domain's ConfigBase keeps what was set at the start.
            Assert.Equal("http://", ConfigBase.Instance.Scheme);
        }

        static void ClearedOnRead()
        {
            ConfigBase.Instance.Scheme = "http://";
            ConfigBase.Instance.OtherOptions = 1;
            AppDomain.CurrentDomain.SetData("result", ConfigBase.Instance.Scheme == null && ConfigBase.Instance.OtherOptions == null ? "cleared" : "kept");
        }

        [Fact]
        public void Conversions()
        {
            using (Bitmap bitmap = new Bitmap(4, 3))
            {
                // A 4x3 bitmap keeps its size through base64, both from the bitmap itself and from
                // a saved PNG file.
                string base64 = bitmap.ToBase64();
                Assert.Equal(new Size(4, 3), BitmapExtension.Base64StringToImage(base64).Size);
                string png = Path.Combine(Dir("img"), "a.png");
                bitmap.Save(png);
                Assert.Equal(new Size(4, 3), BitmapExtension.Base64StringToImage(BitmapExtension.FileToBase64String(png)).Size);
            }
            // ToBase64 on null returns null, and text that is not base64 throws FormatException.
            Assert.Null(((Bitmap)null).ToBase64());
            Assert.Throws<FormatException>(() => BitmapExtension.Base64StringToImage("@@"));

            // The MD5 is lowercase hex. UrlEncode percent-encodes every UTF-8 byte, letters
            // included, so "a" becomes "%61" and 中 becomes three bytes.
            Assert.Equal("900150983cd24fb0d6963f7d28e17f72", "abc".GetMd5Hash());
            Assert.Equal("%61%20%e4%b8%ad", "a 中".UrlEncode());

            // The time is 86401.5 seconds after the epoch: GetTimestamp gives the milliseconds as
            // text, 86401500, and the other two give whole seconds, 86401.
            DateTime t = new DateTime(1970, 1, 2, 0, 0, 1, 500);
            Assert.Equal("86401500", t.GetTimestamp());
            Assert.Equal(86401, t.DateTimeToStamp());
            Assert.Equal(86401L, t.DataHubTimeToStamp());
            // The cut-off for 1.5 lies between 35 and 37 hours, which fits 1.5 days, that is 36
            // hours.
            Assert.True(DateTime.Now.AddHours(-37).IsTimeout(1.5));
            Assert.False(DateTime.Now.AddHours(-35).IsTimeout(1.5));
        }

        [Fact]
        public void MqttUtils()
        {
            // Chinese text round-trips through Encrypt and Decrypt. Eight arbitrary bytes fail to
            // decrypt with a CryptographicException or a subclass of it.
            string secret = Utils.Encrypt("门店 42");
            Assert.NotEqual("门店 42", secret);
            Assert.Equal("门店 42", Utils.Decrypt(secret));
            Assert.ThrowsAny<CryptographicException>(() => Utils.Decrypt(Convert.ToBase64String(new byte[] { 1, 2, 3, 4, 5, 6, 7, 8 })));

            // Columns map to properties without regard to case (NAME to name), unknown columns are
            // skipped, and DBNull becomes null.
            DataTable table = new DataTable();
            table.Columns.Add("id", typeof(long));
            table.Columns.Add("NAME", typeof(string));
            table.Columns.Add("unknown", typeof(string));
            table.Rows.Add(1L, "a", "x");
            table.Rows.Add(2L, DBNull.Value, "y");
            List<Clerk> clerks = Utils.DataTableToList<Clerk>(table);
            Assert.Equal(new long[] { 1, 2 }, clerks.Select(c => c.id));
            Assert.Equal(new[] { "a", null }, clerks.Select(c => c.name));
            // DataTableToModel takes the first row. A table with no rows gives a default model
            // with id 0.
            Assert.Equal("a", Utils.DataTableToModel<Clerk>(table).name);
            Assert.Equal(0, Utils.DataTableToModel<Clerk>(table.Clone()).id);
        }

        /// <summary>
        /// Builds a name/value table from alternating arguments. A name may appear more than once.
        /// </summary>
        static SettingInfo Settings(params string[] pairs)
        {
            DataTable table = new DataTable();
            table.Columns.Add("name");
            table.Columns.Add("value");
            for (int i = 0; i < pairs.Length; i += 2)
                table.Rows.Add(pairs[i], pairs[i + 1]);
            return new SettingInfo(table);
        }

        [Fact]
        public void UserInfoFromSettings()
        {
            // From these settings: trangthai "x" gives 0, and the missing idnn gives 0. nangluc,
            // given twice, ends as a and b with the empty entry dropped. For theotuoi the empty
            // entry is dropped and the first three of t1, t2, t3 and t4 fill theotuoi1 to
            // theotuoi3.
            UserInfo info = Settings("username", "ann", "trangthai", "x", "usertype", "3", "idalb", "5", "nangluc", "",
                "nangluc", "a,,b", "quyen", "1,2", "theotuoi", "t1,,t2,t3,t4", "matkhaumoi", "pw").getUserinfo();
            Assert.Equal("ann", info.username);
            Assert.Equal(0, info.trangthai);
            Assert.Equal(3, info.usertype);
            Assert.Equal(5, info.idalb);
            Assert.Equal(0, info.idnn);
            Assert.Equal(new[] { "a", "b" }, info.nangluc);
            Assert.Equal(new[] { 1, 2 }, info.cacquyen);
            Assert.Equal(new[] { "t1", "t2", "t3" }, new[] { info.theotuoi1, info.theotuoi2, info.theotuoi3 });
            Assert.Equal("pw", info.MatKhauMoi);

            // Unlike trangthai, a non-number in idalb or quyen throws. A theotuoi with fewer than
            // three non-empty parts throws ArgumentOutOfRangeException.
            Assert.Throws<FormatException>(() => Settings("idalb", "abc").getUserinfo());
            Assert.Throws<FormatException>(() => Settings("quyen", "1,x").getUserinfo());
            Assert.Throws<ArgumentOutOfRangeException>(() => Settings("theotuoi", "a,,b").getUserinfo());
        }

        [Fact]
        public void RequestsSerializeWithTheirSettings()
        {
            // The user and session ids are taken from the shared
            // signInControllerModel.data.sysInfo.
            signInControllerModel.data.sysInfo.sys_uid = "u1";
            signInControllerModel.data.sysInfo.sys_sid = "s1";
            JObject log = JObject.Parse(new LoginLogRequest("login", "abc").ToJson());
            Assert.Equal("u1", (string)log["sysUid"]);
            Assert.Equal("s1", (string)log["sysSid"]);
            // info holds the JSON form of the argument, so "abc" becomes "\"abc\"".
            Assert.Equal("\"abc\"", (string)log["info"]);
            Assert.StartsWith("POS_" + Environment.MachineName + "_", (string)log["deviceId"]);
            // The constructor with one argument sets action to "_error".
            Assert.Equal("_error", new LoginLogRequest("oops").action);

            JObject login = JObject.FromObject(new LoginRequest { username = "ann" });
            Assert.Equal("1.0.0", (string)login["version"]);
            Assert.Equal("/user", (string)login["moduleUrl"]["userModuleUrl"]);
            Assert.Equal("/nginx", (string)login["moduleUrl"]["nginxModuleUrl"]);

            RequestBase request = new RequestDeviceInfo("dev") { BaseUrl = "http://h", ActionUrl = "/a/b", Method = "POST" };
            // PostContent serializes only the developer field.
            Assert.Equal("{\"developer\":\"dev\"}", request.PostContent());
            // The timestamp is Unix time in any time zone.
            string tz = Environment.GetEnvironmentVariable("TZ");
            // TZ is set to a zone eight hours off UTC. ClearCachedData makes TimeZoneInfo read TZ
            // again, and it runs again after the old TZ is put back so the change does not reach
            // other tests.
            Environment.SetEnvironmentVariable("TZ", "Asia/Shanghai");
            TimeZoneInfo.ClearCachedData();
            Uri url;
            try
            {
                url = new Uri(request.GetHost());
            }
            finally
            {
                Environment.SetEnvironmentVariable("TZ", tz);
                TimeZoneInfo.ClearCachedData();
            }
            Assert.Equal("/a/b", url.AbsolutePath);
            string query = url.Query.Substring(1);
            string timestamp = query.Split('&').First(p => p.StartsWith("timestamp=")).Substring(10);
            long now = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
            // The timestamp must be within a minute of the current UTC Unix milliseconds.
            Assert.InRange(long.Parse(timestamp), now - 60000, now + 60000);
            Assert.Contains("authKey=test-access&", query);
            // sign is the last parameter, so everything after "&sign=" is the signature.
            string sign = query.Substring(query.IndexOf("&sign=") + 6);
            // The signed text lists signMethod, timestamp, method, baseUrl and actionUrl in that
            // order. It is hashed with HMAC-SHA1 under the secret key and base64-encoded.
            string text = "signMethod=hmacsha1&timestamp=" + timestamp + "&method=POST&baseUrl=http://h&actionUrl=/a/b";
            // Escaped, so that a '+' in the signature is not read as a space.
            Assert.Equal(Uri.EscapeDataString(Convert.ToBase64String(new HMACSHA1(Encoding.UTF8.GetBytes("test-secret")).ComputeHash(Encoding.UTF8.GetBytes(text)))), sign);
        }

        [Fact]
        public void InvokeRunsOnTheControlsThread()
        {
            Form form = null;
            int uiThread = 0;
            // UiThread.Start returns only after the form is shown, so form and uiThread are set by
            // the time it returns.
            Thread ui = UiThread.Start(() =>
            {
                uiThread = Thread.CurrentThread.ManagedThreadId;
                return form = new Form();
            });
            int ranOn = 0;
            // Called from the test thread, the action is marshalled to the form's thread and has
            // finished by the time the call returns, which the next assert relies on.
            form.InvokeOnUiThreadIfRequired(() => ranOn = Thread.CurrentThread.ManagedThreadId);
            Assert.Equal(uiThread, ranOn);
            // Closing the form ends Application.Run, so the UI thread exits and Join succeeds.
            form.InvokeOnUiThreadIfRequired(() => form.Close());
            Assert.True(ui.Join(20000));
        }

        [Fact]
        public void ConfigManagerReadsTheLocalConfigFile()
        {
            // The constructor maps the file's keys: deviceId to deviceCode, uuid to deviceId,
            // isMqtt to Mqtt, industryClass to Industry and projectUUID to systemName.
            File.WriteAllText(DataHelper.GetAppBaseDir + "Config.json",
                "{\"deviceId\":12,\"uuid\":\"dev-uuid\",\"isMqtt\":1,\"projectUUID\":\"proj\",\"industryClass\":{\"schema\":\"retail\"}}");
            ConfigManager manager = new ConfigManager();
            Assert.Equal(12, manager.deviceCode);
            Assert.Equal("dev-uuid", manager.deviceId);
            Assert.Equal(1, manager.Mqtt);
            Assert.Equal("retail", manager.Industry.schema);
            Assert.Equal("proj", manager.systemName);
        }
    }
}
