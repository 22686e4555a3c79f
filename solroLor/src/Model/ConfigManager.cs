/*
 * Fetches the device's configuration from remote endpoints at startup and exposes it through one
 * shared ConfigManager instance. LoadConfig reads a local file for two base URLs, requests the
 * config data, registers the device, requests an activation code, and then swaps in a fresh
 * instance holding the system name, sub code, sub name and activation code. Base and ServerUrl
 * create empty objects on first get, while deviceCode, deviceId, Mqtt, Industry and systemName
 * read the stored "Config" file while their field is still 0 or null. Clear replaces the shared
 * instance, which drops every cached value. The other classes carry remote config, device and
 * activation data and the current user.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace solroLor.Model
{
    public class ConfigManager
    {
        #region 声明

        /// <summary>
        /// Starts as an empty instance so that Instance is never null before LoadConfig runs.
        /// LoadConfig and Clear reassign it, so a reference taken from Instance earlier keeps
        /// pointing at the old object.
        /// </summary>
        static ConfigManager _manager = new ConfigManager();

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        ConfigBase _base;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        ConfigServerUrl _serverUrl;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        int _deviceCode;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        string _deviceId;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        bool _allowKitchenPrint;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        ActivationCode _activationCode;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        int _mqtt;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        MqttOptions _mqttOptions;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        IndustryClass _industry;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        SyncOptions _syncOptions;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        string _systemName;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        string _subCode;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        string _subName;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        bool _IndustryUpdated;

        #endregion

        #region 静态属性

        /// <summary>
        /// Set only inside this assembly, from the locally read file in LoadConfig. getDeviceInfo
        /// and getActivationCode build their request URLs from it, so it must be set before either
        /// is called.
        /// </summary>
        public static string DeviceURL{ [MethodImpl(MethodImplOptions.NoInlining)]get; [MethodImpl(MethodImplOptions.NoInlining)]internal set; }

        public static ConfigManager Instance
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _manager;
            }
        }

        #endregion

        #region 静态方法

        /// <summary>
        /// Runs the whole startup sequence. Any failure throws before _manager is replaced, so the
        /// previous instance stays in place.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void LoadConfig()
        {
            LOG.WriteLog("开始读取配置...");

            // The local file supplies both base URLs. ConfigURL is checked first because getConfig
            // reads it again on its own.
            var path = FileUtil.ReadConfig();

            // Null and "" are both rejected. A missing file result stops the load before any
            // request is made.
            if (path == null || path.ConfigURL == null || path.ConfigURL == "")
                throw _exception.ConfigNullException();

            LOG.WriteLog("config url : " + path.ConfigURL);

            DeviceURL = path.DeviceURL;

            // Checked before any remote call, because the register and serial requests are built
            // on this URL.
            if (DeviceURL == null || DeviceURL == "")
                throw _exception.DeviceUrlNullException();

            LOG.WriteLog("device url : " + DeviceURL);

            // The remote systemName is sent as projectUUID when registering, and the returned
            // deviceId is sent as deviceUUID for the serial. So these three calls must stay in this
            // order.
            ConfigData c = getConfig();

            DeviceInfo deviceInfo = getDeviceInfo(c.systemName);

            ActivationCode activationCode = getActivationCode(deviceInfo.deviceId);

            // A new instance is built rather than the old one being updated, so lazily cached
            // fields from before the reload are dropped. Only these four values come from the
            // remote calls; deviceId and the rest are still read from the local file on demand.
            _manager = new ConfigManager();
            _manager.systemName = c.systemName;
            _manager.subCode = c.subCode;
            _manager.subName = c.subName;
            _manager.activationCode = activationCode;
        }

        /// <summary>
        /// Uses GET on the configured URL. It returns whatever the success callback stored, and
        /// null if that callback never ran.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static ConfigData getConfig()
        {
            Response<ConfigData> response = RequestUtil.Request<ConfigData>(FileUtil.ReadConfig().ConfigURL, HttpMethod.GET);

            ConfigData result = null;

            response.ExecuteSuccess(delegate (ResponseBase<ConfigData> e)
            {
                result = e.data;
            });

            // If the error callback runs, its throw escapes through getConfig and aborts
            // LoadConfig, carrying the response message.
            response.ExecuteException(delegate (ResponseBase<ConfigData> e)
            {
                throw _exception.ConfigException(e.Message);
            });

            return result;
        }

        /// <summary>
        /// Registers this device under the project by posting projectUUID to DeviceURL joined with
        /// "/plod/addDevice". A failed response becomes a DeviceException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static DeviceInfo getDeviceInfo(string projectUUID)
        {
            Response<DeviceInfo> response = RequestUtil.Request<DeviceInfo>(
                StringUtil.ConcatUrl(DeviceURL, "/plod/addDevice"),
                new Dictionary<string, object>() { { "projectUUID", projectUUID } },
                HttpMethod.POST);

            DeviceInfo deviceInfo = null;

            response.ExecuteSuccess(delegate (ResponseBase<DeviceInfo> e)
            {
                deviceInfo = e.data;
            });

            response.ExecuteException(delegate (ResponseBase<DeviceInfo> e)
            {
                throw _exception.DeviceException(e.Message);
            });

            return deviceInfo;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static ActivationCode getActivationCode(string key)
        {
            ActivationCode activationCode = null;

            // Posts the registered device id as deviceUUID. The result is stored only in memory
            // through the internal activationCode setter.
            Response<ActivationCode> response = RequestUtil.Request<ActivationCode>(
                StringUtil.ConcatUrl(DeviceURL, "/plod/getSerialNumber"),
                new Dictionary<string, object>() { { "deviceUUID", key } },
                HttpMethod.POST);

            response.ExecuteSuccess(delegate (ResponseBase<ActivationCode> e)
            {
                activationCode = e.data;
            });

            response.ExecuteException(delegate (ResponseBase<ActivationCode> e)
            {
                throw _exception.ActivationCodeException(e.Message);
            });

            return activationCode;
        }

        #endregion

        #region 访问器

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ConfigManager()
        {

        }

        /// <summary>
        /// Lazily created, so token and other readers can use Base without a null check. A setter
        /// given null makes the next get create a new empty object.
        /// </summary>
        public ConfigBase Base
        {
            get
            {
                if (_base == null)
                    _base = new ConfigBase();

                return _base;
            }
            set
            {
                _base = value;
            }
        }

        public ConfigServerUrl ServerUrl
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (_serverUrl == null)
                    _serverUrl = new ConfigServerUrl();

                return _serverUrl;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _serverUrl = value;
            }
        }

        /// <summary>
        /// Zero means not loaded yet. If the file itself holds deviceId 0, the field stays 0 and
        /// each get reads the file again.
        /// </summary>
        public int deviceCode
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (_deviceCode == 0)
                    _deviceCode = FileUtil.Read<Config>("Config").deviceId;

                return _deviceCode;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _deviceCode = value;
            }
        }

        /// <summary>
        /// Null means not loaded. The value comes from the file's uuid, not from the device info
        /// returned during LoadConfig.
        /// </summary>
        public string deviceId
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (_deviceId == null)
                    _deviceId = FileUtil.Read<Config>("Config").uuid;

                return _deviceId;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _deviceId = value;
            }
        }

        public bool allowKitchenPrint
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _allowKitchenPrint;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _allowKitchenPrint = value;
            }
        }

        public ActivationCode activationCode
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _activationCode;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set
            {
                _activationCode = value;
            }
        }

        /// <summary>
        /// Same zero-means-unloaded rule as deviceCode, here backed by the file's isMqtt value. A
        /// stored 0 is therefore re-read on every access.
        /// </summary>
        public int Mqtt
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (_mqtt == 0)
                    _mqtt = FileUtil.Read<Config>("Config").isMqtt;

                return _mqtt;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _mqtt = value;
            }
        }

        public MqttOptions mqttOptions
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _mqttOptions;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _mqttOptions = value;
            }
        }

        /// <summary>
        /// Filled from the file's industryClass on first read. Assigning null through the setter
        /// makes the next get reload it from the file.
        /// </summary>
        public IndustryClass Industry
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (_industry == null)
                    _industry = FileUtil.Read<Config>("Config").industryClass;

                return _industry;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _industry = value;
            }
        }

        public SyncOptions syncOptions
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _syncOptions;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _syncOptions = value;
            }
        }

        /// <summary>
        /// LoadConfig sets this from the remote config. Until then, or after Clear, it falls back
        /// to the file's projectUUID.
        /// </summary>
        public string systemName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (_systemName == null)
                    _systemName = FileUtil.Read<Config>("Config").projectUUID;

                return _systemName;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                _systemName = value;
            }
        }

        public string subCode
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _subCode;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                _subCode = value;
            }
        }

        /// <summary>
        /// Computed on each read from Base.projectCode. It uses the Base getter, so an empty
        /// ConfigBase is created if none was set.
        /// </summary>
        public string token
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return StringUtil.ConcatUrl("/elasticsearch/", Base.projectCode);
            }
        }

        public string subName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _subName;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set
            {
                _subName = value;
            }
        }

        /// <summary>
        /// 行业是否更新
        /// </summary>
        public bool IndustryUpdated
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _IndustryUpdated; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set { _IndustryUpdated = value; }
        }

        #endregion

        /// <summary>
        /// Drops all in-memory state, including the activation code, which only LoadConfig fills
        /// again. File-backed properties reload on their next read.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void Clear()
        {
            _manager = new ConfigManager();
        }
    }

    /// <summary>
    /// Holds the signed-in user passed to its constructor. The parameterless form leaves
    /// CurrentUser null.
    /// </summary>
    public class CurrentUserConfig
    {
        string stringDecoding;

        UserInfo currentUser;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public CurrentUserConfig()
        {

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public CurrentUserConfig(UserInfo user)
        {
            currentUser = user;
        }

        public string data { [MethodImpl(MethodImplOptions.NoInlining)]get; [MethodImpl(MethodImplOptions.NoInlining)]set; }

        public string StringDecoding
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return stringDecoding;
            }
        }

        public UserInfo CurrentUser
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return currentUser;
            }
        }
    }

    public class ConfigBaseInfo
    {
        public string data { [MethodImpl(MethodImplOptions.NoInlining)]get; [MethodImpl(MethodImplOptions.NoInlining)]set; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ConfigBaseInfo()
        {

        }
    }

    /// <summary>
    /// Bundles the three results of the startup sequence into one nested Config object, exposed as
    /// LocalConfig.
    /// </summary>
    public class ConfigInfo : ConfigBaseInfo
    {
        string stringDecoding;

        ConfigInfo.Config localConfig;

        private string StringDecoding
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return stringDecoding;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ConfigInfo()
        {

        }

        /// <summary>
        /// Keeps references to the three arguments in a new nested Config. The parameterless
        /// constructor leaves LocalConfig null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ConfigInfo(ConfigData config, DeviceInfo device, ActivationCode activationCode)
        {
            localConfig = new Config(config, device, activationCode);
        }

        public ConfigInfo.Config LocalConfig
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return localConfig;
            }
        }

        /// <summary>
        /// Plain holder whose parameterized constructor assigns config, device and activationCode
        /// straight from its arguments.
        /// </summary>
        public class Config
        {
            public ConfigData config { [MethodImpl(MethodImplOptions.NoInlining)]get; [MethodImpl(MethodImplOptions.NoInlining)]set; }

            public DeviceInfo device { [MethodImpl(MethodImplOptions.NoInlining)]get; [MethodImpl(MethodImplOptions.NoInlining)]set; }

            public ActivationCode activationCode { [MethodImpl(MethodImplOptions.NoInlining)]get; [MethodImpl(MethodImplOptions.NoInlining)]set; }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public Config()
            {

            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public Config(ConfigData config, DeviceInfo device, ActivationCode activationCode)
            {
                this.config = config;
                this.device = device;
                this.activationCode = activationCode;
            }
        }
    }

    /// <summary>
    /// Shape of the data payload returned by the config URL. LoadConfig uses systemName as the
    /// project id for device registration and copies subCode and subName into the manager.
    /// </summary>
    public class ConfigData
    {
        public string configUrl { [MethodImpl(MethodImplOptions.NoInlining)]get; [MethodImpl(MethodImplOptions.NoInlining)]set; }

        public string configInfo { [MethodImpl(MethodImplOptions.NoInlining)]get; [MethodImpl(MethodImplOptions.NoInlining)]set; }

        public string userConfigInfo { [MethodImpl(MethodImplOptions.NoInlining)]get; [MethodImpl(MethodImplOptions.NoInlining)]set; }

        public int id { [MethodImpl(MethodImplOptions.NoInlining)]get; [MethodImpl(MethodImplOptions.NoInlining)]set; }

        public string systemName { [MethodImpl(MethodImplOptions.NoInlining)]get; [MethodImpl(MethodImplOptions.NoInlining)]set; }

        public string subCode { [MethodImpl(MethodImplOptions.NoInlining)]get; [MethodImpl(MethodImplOptions.NoInlining)]set; }

        public string subName { [MethodImpl(MethodImplOptions.NoInlining)]get; [MethodImpl(MethodImplOptions.NoInlining)]set; }

        /// <summary>
        /// Internal accessor that returns configInfo unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal string getConfigInfo()
        {
            return configInfo;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ConfigData()
        {

        }
    }
}
