/*
 * Holds one goods record as plain properties: a long id plus name, pinyin, code, fingerprint,
 * first letters and packing as strings. Every property reads and writes its own private field with
 * no checks, so nulls and empty strings pass through unchanged. None carries a JsonProperty
 * attribute, so a Newtonsoft serializer binds each one to a JSON key spelled exactly as the
 * property name, including the underscored first_letters.
 */
using Newtonsoft.Json;
using System.Diagnostics;

namespace solroLor.Model
{
    public class Goods
    {
        /// <summary>
        /// The empty public parameterless constructor lets a serializer or a caller create an
        /// instance and then fill it through the setters. Until then every string is null and id is
        /// 0.
        /// </summary>
        public Goods()
        {

        }
        /// <summary>
        /// Each backing field is hidden from debugger variable windows, so only the matching public
        /// property shows there.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private long _id;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _name;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _pinyin;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _code;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _fingerprint;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _firstLetters;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _packing;

        /// <summary>
        /// id is a 64-bit long here, while the id of LoginDataResponse and of ShopList is an int.
        /// </summary>
        public long id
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
        public string pinyin
        {
            get
            {
                return this._pinyin;
            }
            set
            {
                this._pinyin = value;
            }
        }
        public string code
        {
            get
            {
                return this._code;
            }
            set
            {
                this._code = value;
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
        /// Here the property name differs from its field name, so the JSON key is first_letters
        /// rather than firstLetters.
        /// </summary>
        public string first_letters
        {
            get
            {
                return this._firstLetters;
            }
            set
            {
                this._firstLetters = value;
            }
        }
        public string packing
        {
            get
            {
                return this._packing;
            }
            set
            {
                this._packing = value;
            }
        }
    }
}
