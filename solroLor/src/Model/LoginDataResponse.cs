/*
 * Carries the data of a login reply: the user's identifiers, names, phone, privilege, token and a
 * list of ShopList records. Each value is a plain property over a private field. The properties
 * here have no JsonProperty attributes, so each binds to the JSON key spelled as its name, while
 * each nested ShopList applies its own key mappings. Nothing is validated or derived except
 * deviceCode, which mirrors hasWd.
 */
using System.Collections.Generic;
using System.Diagnostics;

namespace solroLor.Model
{
    public class LoginDataResponse
    {
        /// <summary>
        /// Leaves every field at its default, so the strings and shopList are null and the ints are
        /// 0 until set. A reply without a shopList key therefore yields a null list, not an empty
        /// one.
        /// </summary>
        public LoginDataResponse()
        {

        }
        /// <summary>
        /// Backing fields are hidden from debugger windows, so each value appears only once,
        /// through its property.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _employeeNumber;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int _hasWd;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int _id;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _name;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _nickname;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _phone;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _privilege;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _sysUid;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _sysSid;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _uid;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _token;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _username;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _employeeRemember;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private List<ShopList> _shopList;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _fingerprint;

        /// <summary>
        /// 员工号
        /// </summary>
        public string employeeNumber
        {
            get
            {
                return this._employeeNumber;
            }
            set
            {
                this._employeeNumber = value;
            }
        }
        /// <summary>
        /// hasWd is an int, not a bool. The same value is also exposed unchanged through deviceCode
        /// below.
        /// </summary>
        public int hasWd
        {
            get
            {
                return this._hasWd;
            }
            set
            {
                this._hasWd = value;
            }
        }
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
        public string nickname
        {
            get
            {
                return this._nickname;
            }
            set
            {
                this._nickname = value;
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
        public string privilege
        {
            get
            {
                return this._privilege;
            }
            set
            {
                this._privilege = value;
            }
        }
        public string sysUid
        {
            get
            {
                return this._sysUid;
            }
            set
            {
                this._sysUid = value;
            }
        }
        public string sysSid
        {
            get
            {
                return this._sysSid;
            }
            set
            {
                this._sysSid = value;
            }
        }
        public string uid
        {
            get
            {
                return this._uid;
            }
            set
            {
                this._uid = value;
            }
        }
        /// <summary>
        /// The token is stored as text with no check for null or empty; whatever the reply holds is
        /// kept as it is.
        /// </summary>
        public string token
        {
            get
            {
                return this._token;
            }
            set
            {
                this._token = value;
            }
        }
        public string username
        {
            get
            {
                return this._username;
            }
            set
            {
                this._username = value;
            }
        }
        public string employeeRemember
        {
            get
            {
                return this._employeeRemember;
            }
            set
            {
                this._employeeRemember = value;
            }
        }

        /// <summary>
        /// The setter stores the given list reference itself, not a copy. Later changes that any
        /// holder of that list makes to it show through this property.
        /// </summary>
        public List<ShopList> shopList
        {
            get
            {
                return this._shopList;
            }
            set
            {
                this._shopList = value;
            }
        }
        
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
        /// This is a read-only view of the hasWd field: after hasWd is set to 1, deviceCode returns
        /// 1. It has no setter, so a Newtonsoft serializer writes it out under a deviceCode key but
        /// skips that key when reading. On input the value can only arrive through hasWd.
        /// </summary>
        public int deviceCode => this._hasWd;
    }
}
