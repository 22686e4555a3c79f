/*
 * Describes one shop record of the kind held in LoginDataResponse.shopList: identity, contact
 * details, timestamps, settings and sync state, plus a nested list of LoginAuthList entries. Five
 * snake_case properties carry JsonProperty attributes that bind them to other JSON keys, so a
 * Newtonsoft round trip reads and writes createAt, reviseAt, discountSettings, syncV and isSync.
 * Every other property binds to a key spelled as its own name. Values are stored as given, and the
 * text timestamps and settings are not parsed.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Diagnostics;

namespace solroLor.Model
{
    public class ShopList
    {
        /// <summary>
        /// The empty constructor leaves all strings and loginAuthList null and both ints 0. A shop
        /// whose JSON lacks a key keeps that default for the matching property.
        /// </summary>
        public ShopList()
        {

        }
        /// <summary>
        /// Hidden from debugger windows, so each value shows only once, through its property.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int _id;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _guid;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _name;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _addr;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _industry;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _contacter;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _tel;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _phone;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _qq;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _wechat;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _createAt;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _reviseAt;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _syncTime;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _settings;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _isDeleted;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _discountSettings;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _fingerprint;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int _isSynced;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private List<LoginAuthList> _loginAuthList;
        public int id
        {
            get
            {
                return this._id;
            }
            set
            {
                this._id = value;
            }
        }
        public string guid
        {
            get
            {
                return this._guid;
            }
            set
            {
                this._guid = value;
            }
        }
        public string name
        {
            get
            {
                return this._name;
            }
            set
            {
                this._name = value;
            }
        }
        public string addr
        {
            get
            {
                return this._addr;
            }
            set
            {
                this._addr = value;
            }
        }
        public string industry
        {
            get
            {
                return this._industry;
            }
            set
            {
                this._industry = value;
            }
        }
        public string contacter
        {
            get
            {
                return this._contacter;
            }
            set
            {
                this._contacter = value;
            }
        }
        public string tel
        {
            get
            {
                return this._tel;
            }
            set
            {
                this._tel = value;
            }
        }
        public string phone
        {
            get
            {
                return this._phone;
            }
            set
            {
                this._phone = value;
            }
        }
        public string qq
        {
            get
            {
                return this._qq;
            }
            set
            {
                this._qq = value;
            }
        }
        public string wechat
        {
            get
            {
                return this._wechat;
            }
            set
            {
                this._wechat = value;
            }
        }
        /// <summary>
        /// The attribute separates the JSON key from the C# name. Renaming create_at keeps the key
        /// createAt, while removing the attribute would change the key to create_at.
        /// </summary>
        [JsonProperty("createAt")]
        public string create_at
        {
            get
            {
                return this._createAt;
            }
            set
            {
                this._createAt = value;
            }
        }
        [JsonProperty("reviseAt")]
        public string revise_at
        {
            get
            {
                return this._reviseAt;
            }
            set
            {
                this._reviseAt = value;
            }
        }
        /// <summary>
        /// syncTime has no attribute, so its JSON key is syncTime exactly as written.
        /// </summary>
        public string syncTime
        {
            get
            {
                return this._syncTime;
            }
            set
            {
                this._syncTime = value;
            }
        }
        /// <summary>
        /// settings holds its content as a plain string; any structure inside it is left to callers
        /// to parse.
        /// </summary>
        public string settings
        {
            get
            {
                return this._settings;
            }
            set
            {
                this._settings = value;
            }
        }
        /// <summary>
        /// is_deleted has no attribute, so it binds to the key is_deleted. It is a string, whereas
        /// the sync flag below is an int.
        /// </summary>
        public string is_deleted
        {
            get
            {
                return this._isDeleted;
            }
            set
            {
                this._isDeleted = value;
            }
        }
        [JsonProperty("discountSettings")]
        public string discount_settings
        {
            get
            {
                return this._discountSettings;
            }
            set
            {
                this._discountSettings = value;
            }
        }
        /// <summary>
        /// Binds fingerprint to the JSON key syncV. The fingerprint properties of Goods and
        /// LoginDataResponse have no attribute and use the key fingerprint instead.
        /// </summary>
        [JsonProperty("syncV")]
        public string fingerprint
        {
            get
            {
                return this._fingerprint;
            }
            set
            {
                this._fingerprint = value;
            }
        }
        /// <summary>
        /// Binds is_synced to the key isSync. It is an int and stays 0 when that key is absent.
        /// </summary>
        [JsonProperty("isSync")]
        public int is_synced
        {
            get
            {
                return this._isSynced;
            }
            set
            {
                this._isSynced = value;
            }
        }
        /// <summary>
        /// The list reference is stored as given, not copied, and stays null when the JSON has no
        /// loginAuthList key.
        /// </summary>
        public List<LoginAuthList> loginAuthList
        {
            get
            {
                return this._loginAuthList;
            }
            set
            {
                this._loginAuthList = value;
            }
        }
    }
}
