namespace solroLor.Model
{
    /// <summary>
    /// Settings for one message-broker connection. qos is a byte with no range check here; MQTT
    /// itself defines only levels 0, 1 and 2. The secretKey is held in plain text with the rest.
    /// </summary>
    public class MqttOptions
    {
        /// <summary>
        /// 实例Id
        /// </summary>
        public string instanceId { get ; set ; }
        /// <summary>
        /// broker地址
        /// </summary>
        public string brokerUrl { get ; set ; }
        /// <summary>
        /// 用户Access Key
        /// </summary>
        public string accessKey { get ; set ; }
        /// <summary>
        /// 用户Secret Key
        /// </summary>
        public string secretKey { get ; set ; }

        /// <summary>
        /// Client 通过此 Topic 向此 Group 发送消息
        /// </summary>
        public string parentTopic { set; get; }

        /// <summary>
        /// 默认主题
        /// </summary>
        public string defaultTopic { get; set; }

        /// <summary>
        /// 共用主题
        /// </summary>
        public string commonTopic { get; set; }
        /// <summary>
        /// Group
        /// </summary>
        public string groupId { get ; set ; }
        /// <summary>
        /// Qos 级别
        /// </summary>
        public byte qos { get ; set ; }
        /// <summary>
        /// 是否在断线(或正常离线客户端退出MQTT后恢复会话)时清除会话
        /// </summary>
        public bool cleanSession { get ; set ; }
    }
}
