using Newtonsoft.Json;

namespace solroLor.Model
{
    public class UserInfo
    {
        private string displayname;

        public string sysUid { get; set; }
        public string sysSid { get; set; }

        /// <summary>
        /// Appears in JSON as "token", not under the property name.
        /// </summary>
        [JsonProperty("token")]
        public string Accesstoken { get; set; }

        public string name { get; set; }

        public long uid { get; set; }

        public string employeenumber { get; set; }

        /// <summary>
        /// 权限等级
        /// </summary>
        public string privilege { get; set; }

        /// <summary>
        /// Joins sysUid, Accesstoken and sysSid with spaces; a null part becomes an empty string.
        /// </summary>
        public override string ToString()
        {
            return sysUid + "   " + Accesstoken + "  " + sysSid;
        }
    }
}
