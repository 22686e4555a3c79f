/*
 * Holds one user's account, profile and permission fields as plain settable properties. The
 * Newtonsoft.Json attribute renames only the token property, and ToString prints just the two
 * system ids and the token. The two lists start out empty.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace solroLor.Model
{
    public class UserInfo
    {
        private string displayname;

        /// <summary>
        /// These are kept as strings, apart from the numeric uid below; only they and the token
        /// appear in ToString.
        /// </summary>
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

        public string username { get; set; }
        public string userfullname { get; set; }
        public string password { get; set; }
        public string email { get; set; }
        public string phone { get; set; }
        public string birthday { get; set; }
        public string sex { get; set; }
        public string hinhnen { get; set; }
        public string hinhdaidien { get; set; }
        public int trangthai { get; set; }
        public string lastdesktop { get; set; }
        public string defaultdesktop { get; set; }
        public int defaultlang { get; set; }
        public int defaulttheme { get; set; }
        public int usertype { get; set; }
        public int idalb { get; set; }
        public int idnn { get; set; }
        public int iddocquyen { get; set; }
        /// <summary>
        /// This starts as an empty list, as does cacquyen below, so adding needs no null check
        /// unless something sets it to null.
        /// </summary>
        public List<string> nangluc { get; set; } = new List<string>();
        public List<int> cacquyen { get; set; } = new List<int>();
        public string theotuoi1 { get; set; }
        public string theotuoi2 { get; set; }
        public string theotuoi3 { get; set; }
        public string MatKhauMoi { get; set; }

        /// <summary>
        /// Joins sysUid, Accesstoken and sysSid with spaces; a null part becomes an empty string.
        /// </summary>
        public override string ToString()
        {
            // The gaps are three spaces and then two, e.g. "a   b  c".
            return sysUid + "   " + Accesstoken + "  " + sysSid;
        }
    }
}
