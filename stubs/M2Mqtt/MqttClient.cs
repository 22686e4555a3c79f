// Stand-in for the M2Mqtt library (uPLibrary.Networking.M2Mqtt), which no package registry here
// serves: a small MQTT 3.1.1 client over plain TCP with only the members MqttCore calls.
using System;
using System.IO;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using uPLibrary.Networking.M2Mqtt.Messages;

namespace uPLibrary.Networking.M2Mqtt
{
    /// <summary>
    /// Only None exists here; M2Mqtt also offers SSL and TLS versions.
    /// </summary>
    public enum MqttSslProtocols
    {
        None
    }

    public class MqttClient
    {
        public delegate void ConnectionClosedEventHandler(object sender, EventArgs e);
        public delegate void MqttMsgPublishEventHandler(object sender, MqttMsgPublishEventArgs e);
        public delegate void MqttMsgSubscribedEventHandler(object sender, MqttMsgSubscribedEventArgs e);
        public delegate void MqttMsgUnsubscribedEventHandler(object sender, MqttMsgUnsubscribedEventArgs e);

        /// <summary>Raised when the broker or the network ends the connection.</summary>
        public event ConnectionClosedEventHandler ConnectionClosed;
        public event MqttMsgPublishEventHandler MqttMsgPublishReceived;
        public event MqttMsgSubscribedEventHandler MqttMsgSubscribed;
        public event MqttMsgUnsubscribedEventHandler MqttMsgUnsubscribed;

        private const int KeepAliveSeconds = 60;
        private readonly string host;
        private readonly int port;
        private readonly object sendLock = new object();
        private Stream stream;
        private int messageId;

        /// <summary>
        /// secure, both certificates and sslProtocol are ignored, so this stub always connects over
        /// plain TCP, unlike M2Mqtt, which opens a TLS connection when secure is true.
        /// </summary>
        public MqttClient(string brokerHostName, int brokerPort, bool secure, X509Certificate caCert, X509Certificate clientCert, MqttSslProtocols sslProtocol)
        {
            host = brokerHostName;
            port = brokerPort;
        }

        public bool IsConnected { get; private set; }

        /// <summary>
        /// Opens a clean session and returns the broker's CONNACK code (0 is accepted).
        /// </summary>
        public byte Connect(string clientId, string username, string password)
        {
            TcpClient tcp = new TcpClient(host, port);
            Stream s = tcp.GetStream();
            MemoryStream body = new MemoryStream();
            WriteString(body, "MQTT");
            body.WriteByte(4);
            body.WriteByte((byte)(0x02 | (username != null ? 0x80 : 0) | (password != null ? 0x40 : 0)));
            body.WriteByte(KeepAliveSeconds >> 8);
            body.WriteByte(KeepAliveSeconds & 0xFF);
            WriteString(body, clientId);
            if (username != null)
                WriteString(body, username);
            if (password != null)
                WriteString(body, password);
            Send(s, 0x10, body.ToArray());
            byte header;
            byte[] ack = Read(s, out header);
            if (ack == null || header != 0x20 || ack.Length < 2)
            {
                tcp.Close();
                throw new IOException("no CONNACK from " + host + ":" + port);
            }
            if (ack[1] != 0)
            {
                tcp.Close();
                return ack[1];
            }
            stream = s;
            IsConnected = true;
            Timer ping = new Timer(state => { try { Send(s, 0xC0, new byte[0]); } catch (Exception) { } },
                null, KeepAliveSeconds * 500, KeepAliveSeconds * 500);
            new Thread(() => Receive(tcp, s, ping)) { IsBackground = true }.Start();
            return 0;
        }

        public ushort Publish(string topic, byte[] message, byte qosLevel, bool retain)
        {
            MemoryStream body = new MemoryStream();
            WriteString(body, topic);
            ushort id = 0;
            if (qosLevel > 0)
                WriteId(body, id = NextId());
            body.Write(message, 0, message.Length);
            Send(stream, (byte)(0x30 | qosLevel << 1 | (retain ? 1 : 0)), body.ToArray());
            return id;
        }

        public ushort Subscribe(string[] topics, byte[] qosLevels)
        {
            MemoryStream body = new MemoryStream();
            ushort id = NextId();
            WriteId(body, id);
            for (int i = 0; i < topics.Length; i++)
            {
                WriteString(body, topics[i]);
                body.WriteByte(qosLevels[i]);
            }
            Send(stream, 0x82, body.ToArray());
            return id;
        }

        /// <summary>
        /// An empty list sends nothing, since MQTT does not allow an UNSUBSCRIBE without topics.
        /// </summary>
        public ushort Unsubscribe(string[] topics)
        {
            if (topics.Length == 0)
                return 0;
            MemoryStream body = new MemoryStream();
            ushort id = NextId();
            WriteId(body, id);
            foreach (string topic in topics)
                WriteString(body, topic);
            Send(stream, 0xA2, body.ToArray());
            return id;
        }

        /// <summary>
        /// Sends DISCONNECT and closes the connection; ConnectionClosed is not raised for it.
        /// </summary>
        public void Disconnect()
        {
            Stream s = stream;
            stream = null;
            IsConnected = false;
            try
            {
                Send(s, 0xE0, new byte[0]);
            }
            finally
            {
                s.Close();
            }
        }

        private void Receive(TcpClient tcp, Stream s, Timer ping)
        {
            try
            {
                byte header;
                byte[] body;
                while ((body = Read(s, out header)) != null)
                {
                    switch (header >> 4)
                    {
                        case 3:
                            int length = body[0] << 8 | body[1];
                            int qos = (header >> 1) & 3;
                            int start = 2 + length + (qos > 0 ? 2 : 0);
                            if (qos > 0)
                                Send(s, (byte)(qos == 1 ? 0x40 : 0x50), new byte[] { body[start - 2], body[start - 1] });
                            byte[] message = new byte[body.Length - start];
                            Array.Copy(body, start, message, 0, message.Length);
                            MqttMsgPublishReceived?.Invoke(this, new MqttMsgPublishEventArgs(message));
                            break;
                        case 5:
                            Send(s, 0x62, body);
                            break;
                        case 6:
                            Send(s, 0x70, body);
                            break;
                        case 9:
                            MqttMsgSubscribed?.Invoke(this, new MqttMsgSubscribedEventArgs());
                            break;
                        case 11:
                            MqttMsgUnsubscribed?.Invoke(this, new MqttMsgUnsubscribedEventArgs());
                            break;
                    }
                }
            }
            catch (Exception)
            {
            }
            ping.Dispose();
            tcp.Close();
            if (stream != s)
                return;
            IsConnected = false;
            ConnectionClosed?.Invoke(this, EventArgs.Empty);
        }

        private ushort NextId()
        {
            return (ushort)(Interlocked.Increment(ref messageId) % 65535 + 1);
        }

        private void Send(Stream s, byte header, byte[] body)
        {
            MemoryStream packet = new MemoryStream();
            packet.WriteByte(header);
            int length = body.Length;
            do
            {
                byte b = (byte)(length % 128);
                length /= 128;
                packet.WriteByte((byte)(length > 0 ? b | 0x80 : b));
            } while (length > 0);
            packet.Write(body, 0, body.Length);
            lock (sendLock)
            {
                s.Write(packet.ToArray(), 0, (int)packet.Length);
            }
        }

        /// <summary>
        /// One whole packet's body, or null when the stream has ended.
        /// </summary>
        private static byte[] Read(Stream s, out byte header)
        {
            header = 0;
            int b = s.ReadByte();
            if (b < 0)
                return null;
            header = (byte)b;
            int length = 0;
            for (int shift = 0; ; shift += 7)
            {
                if ((b = s.ReadByte()) < 0)
                    return null;
                length |= (b & 0x7F) << shift;
                if ((b & 0x80) == 0)
                    break;
            }
            byte[] body = new byte[length];
            for (int read = 0, n; read < length; read += n)
            {
                if ((n = s.Read(body, read, length - read)) <= 0)
                    return null;
            }
            return body;
        }

        private static void WriteString(Stream s, string text)
        {
            byte[] data = Encoding.UTF8.GetBytes(text);
            s.WriteByte((byte)(data.Length >> 8));
            s.WriteByte((byte)(data.Length & 0xFF));
            s.Write(data, 0, data.Length);
        }

        private static void WriteId(Stream s, ushort id)
        {
            s.WriteByte((byte)(id >> 8));
            s.WriteByte((byte)(id & 0xFF));
        }
    }
}

namespace uPLibrary.Networking.M2Mqtt.Messages
{
    public class MqttMsgBase
    {
        public const byte QOS_LEVEL_AT_LEAST_ONCE = 0x01;
        public const byte QOS_LEVEL_EXACTLY_ONCE = 0x02;
    }

    public class MqttMsgPublishEventArgs : EventArgs
    {
        /// <summary>
        /// Carries only the payload; M2Mqtt's arguments also give the topic, the QoS level, and the
        /// dup and retain flags.
        /// </summary>
        public MqttMsgPublishEventArgs(byte[] message)
        {
            Message = message;
        }

        public byte[] Message { get; private set; }
    }

    /// <summary>
    /// Empty here, while M2Mqtt's version gives the message id and the granted QoS levels.
    /// </summary>
    public class MqttMsgSubscribedEventArgs : EventArgs
    {
    }

    /// <summary>
    /// Empty here, while M2Mqtt's version gives the message id.
    /// </summary>
    public class MqttMsgUnsubscribedEventArgs : EventArgs
    {
    }
}
