/*
 * Keeps an MQTT client connected to a broker chosen from stored MQTT settings, reconnects when the
 * connection closes or the network comes back, and passes incoming command messages to a handler
 * the caller supplies. The constructor starts a background task that waits for a usable settings
 * row, hooks network change events, then runs the closed-connection handler; that handler tries
 * stored rows until one connects, subscribes each row's command topics and raises Connected.
 * Incoming payloads are parsed as JSON messages: a "status" command is answered with an ONLINE
 * reply on the status topic, and any other command goes to the handler given to Subscribe. The
 * client, the topic list and isconnected are shared between the network task and the connection
 * handlers, and networkLock serializes only the network-event work. The file also holds the JSON
 * message types and static helpers for DES text encryption, printer listing, DataTable mapping and
 * file uploads.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net.NetworkInformation;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using uPLibrary.Networking.M2Mqtt;
using uPLibrary.Networking.M2Mqtt.Messages;
using solroLor;
using zgViewLogging;
using zgSQLite;

namespace solroLor.Controls
{
	public class MqttCore : IDisposable
	{
		#region 字段
		/// <summary>
		/// Set by every constructor call, so Instance returns the most recently constructed object.
		/// </summary>
		private static MqttCore _instance;
		private MqttClient client;
		private string m_TopicUrl;
		private string m_ClientId;
		private string m_topic_user_name;
		/// <summary>
		/// Built by Subscribe; Unsubscribe and Disconnect unsubscribe only when it is non-null.
		/// </summary>
		private string[] topics;

		private string m_topic_password;
		private string m_topic_sub_command;
		private string m_topic_report_command;

		public delegate void ConnectedDelegate();
		public delegate void PublishReceivedDelegate(MqttMessage message);
		/// <summary>
		/// Set by Subscribe; after each reconnection ClientConnectionClosed hands it back to
		/// Subscribe, so it stays in place when the client is replaced.
		/// </summary>
		private Action<string> ReceivedMessage;
		private Task task;
		/// <summary>
		/// Set by Dispose; from then on, received messages are ignored.
		/// </summary>
		private bool isDisposable = false;
		/// <summary>
		/// Last known state; the network handler compares it with current availability to skip
		/// events that change nothing.
		/// </summary>
		private bool isconnected = false;
		private readonly object networkLock = new object();
		#endregion

		public static MqttCore Instance => _instance;

		/// <summary>
		/// Registers itself as Instance and starts connecting on a separate task, so the
		/// constructor returns before any connection exists.
		/// </summary>
		public MqttCore()
		{
			_instance = this;
			new Task(() =>
			{
				WaiteConnect();
			}).Start();
		}

		/// <summary>
		/// Polls LoadMqtt every 3 seconds until it returns a row with a non-blank
		/// SERVICE_INSTANCE_ID, waiting without limit otherwise; the first check runs before any
		/// sleep.
		/// </summary>
		private void WaiteConnect()
		{
			var item = Mqtt.LoadMqtt();

			while (item == null || string.IsNullOrWhiteSpace(item.SERVICE_INSTANCE_ID))
			{
				item = Mqtt.LoadMqtt();
				Thread.Sleep(3000);
			}
			NetworkChange.NetworkAddressChanged += new NetworkAddressChangedEventHandler(NetworkChangeNetworkAddressChanged);
			NetworkChange.NetworkAvailabilityChanged += new NetworkAvailabilityChangedEventHandler(NetworkChangeNetworkAvailabilityChanged);
			// Calling the closed-connection handler directly uses the same retry-and-subscribe
			// loop for the first connection.
			ClientConnectionClosed(this, EventArgs.Empty);
		}

		/// <summary>
		/// The work runs on a thread-pool task, so the network event callback returns at once.
		/// </summary>
		private void NetworkChangeNetworkAddressChanged(object sender, EventArgs e)
		{
			Task.Factory.StartNew(() =>
			{
				// Address and availability events come together: one task at a time changes the client.
				lock (networkLock)
				{
					// Example: with isconnected true and the network still available, nothing has
					// changed and the task returns.
					if (isconnected == NetworkInterface.GetIsNetworkAvailable())
						return;


					if (NetworkInterface.GetIsNetworkAvailable())
					{
						try
						{
							// Connect only opens the connection with the row LoadMqtt returns; it
							// subscribes no topics, which only ClientConnectionClosed does.
							Connect();
						}
						catch (Exception ex)
						{
							LogHelper.Instance.LogText(this, ex.Message);
						}
					}
					else
					{
						// ConnectionClosed is detached first so that closing the client here does
						// not start the reconnect loop.
						if (client != null)
							client.ConnectionClosed -= ClientConnectionClosed;
						Disconnect();
						client = null;
					}

					// isconnected ends as the availability read here, whatever Connect returned,
					// so a failed Connect while the network is up leaves later events with
					// matching state to return early.
					isconnected = NetworkInterface.GetIsNetworkAvailable();
				}
			});
		}

		/// <summary>
		/// Availability events reuse the address handler, so both kinds pass through the same lock
		/// and state comparison.
		/// </summary>
		private void NetworkChangeNetworkAvailabilityChanged(object sender, NetworkAvailabilityEventArgs e)
		{
			NetworkChangeNetworkAddressChanged(sender, e);
		}

		private bool IsConnected
		{
			get { return client != null && client.IsConnected; }
		}

		private string TopicUrl
		{
			get
			{
				return m_TopicUrl;
			}
			set
			{
				m_TopicUrl = value;
			}
		}

		private string ClientId
		{
			get { return m_ClientId; }
			set { m_ClientId = value; }
		}

		private string Topic_user_name
		{
			get { return m_topic_user_name; }
			set { m_topic_user_name = value; }
		}

		private string Topic_password
		{
			get { return m_topic_password; }
			set { m_topic_password = value; }
		}

		private string Topic_sub_command
		{
			get { return m_topic_sub_command; }
			set { m_topic_sub_command = value; }
		}

		private string Topic_report_command
		{
			get { return m_topic_report_command; }
			set { m_topic_report_command = value; }
		}

		public event ConnectedDelegate Connected;

		/// <summary>
		/// Connects with the given settings, or with the first row of the MQTT table when none are given.
		/// </summary>
		private bool Connect(Mqtt config = null)
		{
			string errormsg = "";
			var item = config ?? Mqtt.LoadMqtt();

			if (item == null || string.IsNullOrWhiteSpace(item.SERVICE_INSTANCE_ID))
			{
				errormsg = "没有找到mqtt配置信息";
				LogHelper.Instance.LogText(this, errormsg);
				return false;
			}

			bool isSuccess = true;
			this.TopicUrl = item.URL;
			this.ClientId = item.CLIENTID;
			this.Topic_user_name = item.TOPIC_USER_NAME;
			this.Topic_password = item.TOPIC_PASSWORD;
			this.Topic_sub_command = item.SUBSCRIBE_COMMAND;
			this.Topic_report_command = item.REPORT_COMMAND;


			try
			{
				// A client that is not connected may be for another broker: these settings get their own.
				if (client == null || !client.IsConnected)
				{
					// Plain TCP on port 1883 with no TLS; the handlers are attached only to a
					// freshly created client.
					client = new MqttClient(TopicUrl, 1883, false, null, null, MqttSslProtocols.None);
					client.ConnectionClosed += ClientConnectionClosed;
					client.MqttMsgPublishReceived += new MqttClient.MqttMsgPublishEventHandler(ClientMqttMsgPublishReceived);
					client.MqttMsgSubscribed += new MqttClient.MqttMsgSubscribedEventHandler(ClientMqttMsgSubscribed);
					client.MqttMsgUnsubscribed += new MqttClient.MqttMsgUnsubscribedEventHandler(ClientMqttMsgUnsubscribed);
				}

				if (!client.IsConnected)
					client.Connect(ClientId, Topic_user_name, Topic_password);

				// Marked connected only when Connect did not throw.
				this.isconnected = true;

			}
			catch (Exception ex)
			{
				isSuccess = false;
				errormsg = "连接mqtt发生异常：" + ex.ToString();
				LogController.GetInstance().InsertLog(LogType.Error, "mqtt", errormsg);
			}

			return isSuccess;
		}

		/// <summary>
		/// Does not subscribe at the broker: it rebuilds topics (two per stored row, so 2 rows give
		/// 4 entries), announces the connection on App/StatusChange and stores the handler, but
		/// only while connected.
		/// </summary>
		public void Subscribe(Action<string> receivedMessage)
		{
			if (this.IsConnected)
			{
				topics = DBLite.GetMqtts().SelectMany(item => new string[] { item.CLIENTID + "/command", item.SUBSCRIBE_CLIENTID + "/command" }).ToArray();
				if (this.IsConnected)
				{
					// Encoded with Encoding.Default, while incoming payloads are decoded as UTF-8.
					client.Publish("App/StatusChange", Encoding.Default.GetBytes("succeed connect by " + ClientId), MqttMsgBase.QOS_LEVEL_AT_LEAST_ONCE, false);
					this.ReceivedMessage = receivedMessage;
				}
			}
		}
		/// <summary>
		/// Unsubscribes the topics and detaches every handler but keeps the client and its
		/// connection, so a later close no longer triggers reconnection and messages no longer
		/// reach the handler.
		/// </summary>
		public void Unsubscribe()
		{
			if (this.IsConnected && topics != null)
			{
				try
				{
					client.Unsubscribe(topics);
				}
				catch (Exception ex)
				{
					LogHelper.Instance.LogText(this, "Unsubscribe：" + ex.ToString());
				}
			}
			if (client != null)
			{
				client.ConnectionClosed -= ClientConnectionClosed;
				// Removal with a new delegate instance works because delegates compare equal by
				// target and method.
				client.MqttMsgPublishReceived -= new MqttClient.MqttMsgPublishEventHandler(ClientMqttMsgPublishReceived);
				client.MqttMsgSubscribed -= new MqttClient.MqttMsgSubscribedEventHandler(ClientMqttMsgSubscribed);
				client.MqttMsgUnsubscribed -= new MqttClient.MqttMsgUnsubscribedEventHandler(ClientMqttMsgUnsubscribed);
			}

		}
		/// <summary>
		/// Does what Unsubscribe does, then closes and drops the client; isconnected is cleared
		/// only when a client existed.
		/// </summary>
		public void Disconnect()
		{
			if (this.IsConnected && topics != null)
			{
				try
				{
					client.Unsubscribe(topics);
				}
				catch (Exception ex)
				{
					LogHelper.Instance.LogText(this, "Unsubscribe：" + ex.ToString());
				}
			}
			if (client != null)
			{
				client.ConnectionClosed -= ClientConnectionClosed;
				client.MqttMsgPublishReceived -= new MqttClient.MqttMsgPublishEventHandler(ClientMqttMsgPublishReceived);
				client.MqttMsgSubscribed -= new MqttClient.MqttMsgSubscribedEventHandler(ClientMqttMsgSubscribed);
				client.MqttMsgUnsubscribed -= new MqttClient.MqttMsgUnsubscribedEventHandler(ClientMqttMsgUnsubscribed);
				try
				{
					// Closes the socket and the client's threads; with the network gone, sending may fail.
					if (client.IsConnected)
						client.Disconnect();
				}
				catch (Exception ex)
				{
					LogHelper.Instance.LogText(this, "Disconnect：" + ex.ToString());
				}
				client = null;

				this.isconnected = false;
			}
		}

		/// <summary>
		/// Tries stored rows in order and stops at the first that connects; when none does, client
		/// may remain an unconnected instance.
		/// </summary>
		private void NewConnect()
		{
			foreach (var item in DBLite.GetMqtts())
			{
				this.ClientId = item.CLIENTID;
				this.TopicUrl = item.URL;
				this.Topic_user_name = item.TOPIC_USER_NAME;
				this.Topic_password = item.TOPIC_PASSWORD;
				Connect(item);
				if (IsConnected)
					break;
			}
		}

		/// <summary>
		/// Runs when the library reports a closed connection and once from WaiteConnect; it retries
		/// every 2 seconds with no limit, then subscribes each row's two command topics with
		/// exactly-once QoS, one call per row.
		/// </summary>
		private void ClientConnectionClosed(object sender, EventArgs e)
		{
			do
			{
				try
				{
					NewConnect();
					Thread.Sleep(2000);
				}
				catch (Exception ex)
				{
					LogHelper.Instance.LogText(this, ex.ToString());
				}
			} while (!IsConnected);
			if (client != null && client.IsConnected)
			{
				foreach (var item in DBLite.GetMqtts())
				{
					client.Subscribe(new string[] { item.CLIENTID + "/command", item.SUBSCRIBE_CLIENTID + "/command" },
					 new byte[] { MqttMsgBase.QOS_LEVEL_EXACTLY_ONCE, MqttMsgBase.QOS_LEVEL_EXACTLY_ONCE });
				}
				// Passes the current handler back in, so before a caller's own Subscribe it is
				// still null and commands other than status are dropped.
				Subscribe(this.ReceivedMessage);
			}

			// Raised after each successful connection, on the thread that ran this handler.
			if (Connected != null)
				Connected();
		}

		/// <summary>
		/// Decodes UTF-8 and parses the JSON into a message whose "data" is a string dictionary;
		/// parse failures are logged and the message dropped.
		/// </summary>
		private void ClientMqttMsgPublishReceived(object sender, MqttMsgPublishEventArgs e)
		{
			if (isDisposable)
				return;

			string message = Encoding.UTF8.GetString(e.Message);
			MqttMessage<Dictionary<string, string>> mqttMessage;
			try
			{
				mqttMessage = Newtonsoft.Json.JsonConvert.DeserializeObject<MqttMessage<Dictionary<string, string>>>(message);
			}
			catch (Exception ex)
			{
				LogHelper.Instance.LogText(this, "mqtt message: " + ex.Message);
				return;
			}
			LogController.GetInstance().InsertLog(LogType.Message, "mqtt", "Payload->" + mqttMessage?.Payload.ToJsonString());
			// Only messages whose data holds a "command" key are handled.
			if (mqttMessage?.Payload != null && mqttMessage.Payload.ContainsKey("command"))
			{
				// Example: {"data":{"command":"status"}} publishes a reply with status ONLINE and
				// a timestamp; any other command passes the raw JSON string, not the parsed
				// object.
				switch (mqttMessage.Payload["command"])
				{
					case "status":
						var bmsg = new MqttMessage<Dictionary<string, object>>();
						// The reply's other envelope fields keep their defaults.
						bmsg.Payload = new Dictionary<string, object> { { "status", "ONLINE" }, { "timestamp", DateTime.Now.JavaTimeStamp() } };
						this.Publish(bmsg.ToJsonString());
						break;
					default:
						if (ReceivedMessage == null)
							break;
						ReceivedMessage(message);
						break;
				}
			}
		}
		/// <summary>
		/// Dropped without notice when not connected; always the same topic, QoS 1, not retained.
		/// </summary>
		public void Publish(string message)
		{
			if (this.IsConnected)
				client.Publish("App/StatusChange", Encoding.Default.GetBytes(message), MqttMsgBase.QOS_LEVEL_AT_LEAST_ONCE, false);

		}
		private void ClientMqttMsgUnsubscribed(object sender, MqttMsgUnsubscribedEventArgs e)
		{

		}

		private void ClientMqttMsgSubscribed(object sender, MqttMsgSubscribedEventArgs e)
		{

		}

		/// <summary>
		/// Sets the flag that makes the receive handler ignore messages, detaches the network
		/// events and disconnects only when connected.
		/// </summary>
		public void Dispose()
		{
			if (task != null && task.Status == TaskStatus.Running)
				task.Dispose();

			isDisposable = true;
			task = null;
			NetworkChange.NetworkAddressChanged -= NetworkChangeNetworkAddressChanged;
			NetworkChange.NetworkAvailabilityChanged -= NetworkChangeNetworkAvailabilityChanged;

			if (IsConnected)
				this.Disconnect();
		}
	}

	/// <summary>
	/// 消息携带类
	/// </summary>
	public class MqttMessage<TPayLoad> : MqttMessage where TPayLoad : new()
	{
		#region json特性
		/// <summary>
		/// Serialized under the "data" key, so the payload type sets the shape of the data object.
		/// </summary>
		private TPayLoad m_payload;

		[Newtonsoft.Json.JsonProperty("data")]
		public TPayLoad Payload
		{
			get { return m_payload; }
			set { m_payload = value; }
		}
		#endregion

		public MqttMessage() : base()
		{
		}
	}

	/// <summary>
	/// Envelope fields mapped to camelCase JSON names.
	/// </summary>
	public class MqttMessage
	{
		#region json特性
		private int m_bizId;
		private string m_bizName;
		private string m_command;
		private int m_id;
		private int m_remote;
		private long m_timestamp;
		private string m_traceId;
		private int m_type;
		private string m_uuid;
		private string m_version;
		private string m_content;
		private int m_bizBatchId;

		[Newtonsoft.Json.JsonProperty("bizId")]
		public int BizID { get { return m_bizId; } set { m_bizId = value; } }

		[Newtonsoft.Json.JsonProperty("bizName")]
		public string BizName { get { return m_bizName; } set { m_bizName = value; } }

		[Newtonsoft.Json.JsonProperty("command")]
		public string Command { get { return m_command; } set { m_command = value; } }

		[Newtonsoft.Json.JsonProperty("id")]
		public int ID { get { return m_id; } set { m_id = value; } }

		[Newtonsoft.Json.JsonProperty("remote")]
		public int Remote { get { return m_remote; } set { m_remote = value; } }

		[Newtonsoft.Json.JsonProperty("timestamp")]
		public long Timestamp { get { return m_timestamp; } set { m_timestamp = value; } }

		[Newtonsoft.Json.JsonProperty("traceId")]
		public string TraceId { get { return m_traceId; } set { m_traceId = value; } }

		[Newtonsoft.Json.JsonProperty("type")]
		public int Type { get { return m_type; } set { m_type = value; } }

		[Newtonsoft.Json.JsonProperty("uuid")]
		public string Uuid { get { return m_uuid; } set { m_uuid = value; } }

		[Newtonsoft.Json.JsonProperty("version")]
		public string Version { get { return m_version; } set { m_version = value; } }

		/// <summary>
		/// Without a JsonProperty attribute, Newtonsoft uses the property name "Content" itself.
		/// </summary>
		public string Content { get { return m_content; } set { m_content = value; } }

		[Newtonsoft.Json.JsonProperty("bizBatchId")]
		public int BizBatchId { get { return m_bizBatchId; } set { m_bizBatchId = value; } }
		#endregion
	}


	/// <summary>
	/// 接收盒机MQTT
	/// </summary>
	public class MqttReceivedMessage
	{
		#region global

		/// <summary>
		/// 返回数据的协议类型：
		///     getPrintOrderByQrCode            条码获取打印工单 
		///     GetBoxPrintQty                   条码获取盒标工单的打印数量
		///     setBoxPrintStatus                设置盒标工单的打印状态
		///     getPrintOrderByOrderId           工单id获取打印工单
		///     querystanderinfo                 获取工单规格信息
		///     getstanderlist                   获取工单规格集合
		///     getRemote                        获取远端工单信息
		///     getLastQrCodeByGroupShiftCode    根据查询前N条大箱码
		///     sendcheck                        检验登录检验
		///     querycurrentworkorder            查询当前打印工单检验
		///     checkwork                        检验工单号是否存在
		///     getAutomaticBox                  获取整件自动箱规信息
		///     sendbizsong                      发送打印机获取信息消息
		///     printdatasave                    打印任务保存
		///     printdatasearch                  打印记录查询
		///     printdatacontent                 打印记录详情页查询
		///     ordersearch                      获取工单列表查询
		/// </summary>
		public MqttMessageType sendtype { get; set; }
		#endregion

		/// <summary>
		/// 具体的数据包括信息
		/// </summary>
		public Dictionary<string, object> data { get; set; }
		#region content
		/// <summary>
		/// logo图片的名称
		/// </summary>
		public string filepath { get; set; }

		/// <summary>
		/// 工单号
		/// </summary>
		public string orderno { get; set; }

		/// <summary>
		/// 收到哪个Clientid的请求
		/// </summary>
		public string clientId { get; set; }

		/// <summary>
		/// 工单集合
		/// </summary>
		public string orderData { get; set; }

		/// <summary>
		/// 验证检验的消息 pass 检验成功 faild 检验失败
		/// </summary>
		public string msg { get; set; }
		#endregion
	}

	public class Utils
	{
		/// <summary>
		/// Shared by Encrypt and Decrypt, so text encrypted by one can be decrypted by the other
		/// only with this same key.
		/// </summary>
		private static string strCryptionKey = "CRYPTION_KEY_PLACEHOLDER";

		/// <summary>
		/// 加密
		/// </summary>
		public static string Encrypt(string text)
		{
			return Common.SecureHelper.EncryptDES(text, strCryptionKey);
		}

		/// <summary>
		/// 解密
		/// </summary>
		public static string Decrypt(string text)
		{
			return Common.SecureHelper.DecryptDES(text, strCryptionKey);
		}

		/// <summary>
		/// 获取本地所有打印机
		/// </summary>
		public static string getPrinters()
		{
			// Builds one "\n"-terminated line per installed printer, or an empty string when none
			// are installed.
			string printers = "";
			System.Drawing.Printing.PrinterSettings printerSettings = new System.Drawing.Printing.PrinterSettings();
			foreach (string s in System.Drawing.Printing.PrinterSettings.InstalledPrinters)
			{
				// One PrinterSettings is reused, so PrinterName is set first to make CanDuplex and
				// IsDefaultPrinter read for that printer.
				printerSettings.PrinterName = s;
				printers += "打印机名：" + s + ",是否支持Simplex： " + printerSettings.CanDuplex + ",是否是默认打印机： " + printerSettings.IsDefaultPrinter + "\n";

			}
			return printers;
		}

		public static T DataTableToModel<T>(DataTable table) where T : new()
		{
			// Returns the first mapped row, or a new T when the table maps to no rows; with rows
			// present the builder runs twice.
			return Common.DynamicBuilder<T>.CreateBuilder(table).Count > 0 ? Common.DynamicBuilder<T>.CreateBuilder(table)[0] : new T();
		}

		public static List<T> DataTableToList<T>(DataTable table) where T : new()
		{
			return Common.DynamicBuilder<T>.CreateBuilder(table);
		}

		public static string UpLoadLogFile(string fileName, string url = "")
		{
			string response_content = "";
			// Looks only in today's folder, Log/yyyyMMdd, under the application base directory.
			string path = Common.DataHelper.GetAppBaseDir + "Log/" + DateTime.Now.ToString("yyyyMMdd") + "/" + fileName;
			if (!System.IO.File.Exists(path))
				return "日志文件\"" + fileName + "\"不存在";
			using (System.IO.FileStream fs = new System.IO.FileStream(path, System.IO.FileMode.Open, System.IO.FileAccess.Read))
			{
				// An empty file gets the same not-found message as a missing one.
				if (fs.Length <= 0)
				{
					response_content = "日志文件\"" + fileName + "\"不存在";
				}
				else
				{
					// The stream is closed before the upload reads the file at the same path.
					fs.Close();
					response_content = new solroLor.Model.NetworkCenter().HttpUploadFile(url, new string[] { path }, null, Encoding.UTF8);
				}
				return response_content;
			}
		}

		/// <summary>
		/// 上传datadb
		/// </summary>
		/// <param name="tableName">数据库表名</param>
		public static void UpLoadDatadbFile(string tableName, string url)
		{
			// Uploads <tableName>.bak from the application base directory only when it exists, and
			// discards the upload response.
			string path = Common.DataHelper.GetAppBaseDir + tableName + ".bak";
			if (System.IO.File.Exists(path))
			{
				UpLoadFile(tableName, url);
			}
		}

		/// <summary>
		/// 上传
		/// </summary>
		/// <param name="url">上传地址</param>
		public static void UpLoadFile(string tableName, string url)
		{
			// Checks no existence itself; UpLoadDatadbFile does that before calling it.
			new solroLor.Model.NetworkCenter().HttpUploadFile(url, new string[] { Common.DataHelper.GetAppBaseDir + tableName + ".bak" }, null, Encoding.UTF8);
		}
	}
}
