using System;
using System.Collections.Concurrent;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;
using solroLor.Controls;
using uPLibrary.Networking.M2Mqtt;
using uPLibrary.Networking.M2Mqtt.Messages;
using Xunit;
using zgSQLite;

namespace Tests
{
    /// <summary>
    /// Needs the mosquitto broker on 127.0.0.1:1883, as .ci/run starts it. Each MqttCore is disposed
    /// only once connected: a core disposed while it connects connects anyway, and two cores with
    /// one client id take the connection from each other for ever.
    /// </summary>
    [Collection("server")]
    public class MqttTests
    {
        private readonly BlockingCollection<string> status = new BlockingCollection<string>();

        private MqttClient Client(string clientId)
        {
            MqttClient client = new MqttClient("127.0.0.1", 1883, false, null, null, MqttSslProtocols.None);
            Assert.Equal(0, client.Connect(clientId, "user", "pw"));
            return client;
        }

        private string Next(Func<string, bool> match)
        {
            string message;
            while (status.TryTake(out message, 15000))
            {
                if (match(message))
                    return message;
            }
            throw new TimeoutException("no matching message on App/StatusChange");
        }

        private static void Send(MqttClient client, string topic, string json)
        {
            client.Publish(topic, Encoding.UTF8.GetBytes(json), MqttMsgBase.QOS_LEVEL_AT_LEAST_ONCE, false);
        }

        private MqttClient Observer(string id)
        {
            MqttClient observer = Client("observer-" + id);
            ManualResetEvent subscribed = new ManualResetEvent(false);
            observer.MqttMsgSubscribed += (s, e) => subscribed.Set();
            observer.MqttMsgPublishReceived += (s, e) => status.Add(Encoding.UTF8.GetString(e.Message));
            observer.Subscribe(new[] { "App/StatusChange" }, new[] { MqttMsgBase.QOS_LEVEL_AT_LEAST_ONCE });
            Assert.True(subscribed.WaitOne(10000));
            return observer;
        }

        /// <summary>
        /// The client side of the open connections to the broker on this machine.
        /// </summary>
        private static int BrokerConnections()
        {
            return File.ReadAllLines("/proc/net/tcp").Select(l => l.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
                .Count(f => f[2].EndsWith(":075B") && f[3] == "01");
        }

        /// <summary>
        /// Makes the MQTT table hold one row: client pos-id, shop shop-id, broker 127.0.0.1; with
        /// deadBroker, a row for that broker comes first.
        /// </summary>
        internal static void UseSettings(string id, string deadBroker = null)
        {
            DBLite.GetMqtts();
            using (SQLiteConnection conn = new SQLiteConnection("Data Source=" + DBLite.DbPath))
            {
                conn.Open();
                new SQLiteCommand("DELETE FROM MQTT", conn).ExecuteNonQuery();
                if (deadBroker != null)
                {
                    SQLiteCommand dead = new SQLiteCommand("INSERT INTO MQTT (SERVICE_INSTANCE_ID, URL, CLIENTID) VALUES ('d', @url, 'dead')", conn);
                    dead.Parameters.AddWithValue("@url", deadBroker);
                    dead.ExecuteNonQuery();
                }
                SQLiteCommand insert = new SQLiteCommand("INSERT INTO MQTT (SERVICE_INSTANCE_ID, URL, CLIENTID, TOPIC_USER_NAME, TOPIC_PASSWORD, SUBSCRIBE_CLIENTID) VALUES ('i', '127.0.0.1', @id, 'user', 'pw', @shop)", conn);
                insert.Parameters.AddWithValue("@id", "pos-" + id);
                insert.Parameters.AddWithValue("@shop", "shop-" + id);
                insert.ExecuteNonQuery();
            }
        }

        [Fact]
        public void MqttCoreConnectsAnswersStatusAndHandsOnCommands()
        {
            string id = Guid.NewGuid().ToString("N").Substring(0, 8);
            MqttClient observer = Observer(id);
            UseSettings(id);
            MqttCore core = new MqttCore();
            Assert.Same(core, MqttCore.Instance);
            Next(m => m == "succeed connect by pos-" + id);

            BlockingCollection<string> received = new BlockingCollection<string>();
            core.Subscribe(received.Add);
            Next(m => m == "succeed connect by pos-" + id);

            Send(observer, "pos-" + id + "/command", "{\"data\":{\"command\":\"status\"}}");
            JObject online = JObject.Parse(Next(m => m.Contains("ONLINE")));
            Assert.True((long)online["data"]["timestamp"] > DateTime.UtcNow.AddMinutes(-1).Subtract(new DateTime(1970, 1, 1)).TotalMilliseconds);

            Send(observer, "shop-" + id + "/command", "{\"data\":{\"command\":\"print\",\"order\":\"7\"}}");
            string raw;
            Assert.True(received.TryTake(out raw, 15000));
            Assert.Equal("{\"data\":{\"command\":\"print\",\"order\":\"7\"}}", raw);

            // A second client with the same id makes the broker drop MqttCore's connection.
            Client("pos-" + id);
            Next(m => m == "succeed connect by pos-" + id);
            Send(observer, "pos-" + id + "/command", "{\"data\":{\"command\":\"status\"}}");
            Next(m => m.Contains("ONLINE"));

            core.Dispose();
            Send(observer, "shop-" + id + "/command", "{\"data\":{\"command\":\"print\"}}");
            Assert.False(received.TryTake(out raw, 2000));
        }

        [Fact]
        public void MqttCoreTriesTheNextBrokerSkipsBadMessagesAndClosesItsConnection()
        {
            string id = Guid.NewGuid().ToString("N").Substring(0, 8);
            MqttClient observer = Observer(id);
            // Nothing listens on 127.0.0.2, so the first row's broker refuses and the second is tried.
            UseSettings(id, "127.0.0.2");
            MqttCore core = new MqttCore();
            Next(m => m == "succeed connect by pos-" + id);

            // A message that is not JSON is dropped on the same connection: the status request after it is answered.
            Send(observer, "pos-" + id + "/command", "not json");
            Send(observer, "pos-" + id + "/command", "{\"data\":{\"command\":\"status\"}}");
            Assert.Contains("ONLINE", Next(m => true));

            int open = BrokerConnections();
            core.Dispose();
            for (int i = 0; i < 40 && BrokerConnections() != open - 1; i++)
                Thread.Sleep(50);
            Assert.Equal(open - 1, BrokerConnections());
        }
    }
}
