/*
 * Turns a table of name/value rows into a UserInfo. getUserinfo reads the single-value fields
 * through GetValue, and it parses three comma-separated entries (nangluc, quyen, theotuoi)
 * directly from the rows. Only a constructor sets the table, so every call reads the same rows.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;

namespace solroLor.Model
{
    public partial class SettingInfo
    {
        public Setting setting;
        /// <summary>
        /// Hidden from debugger views so the table appears only once, through localData.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private DataTable localDataTable;

        /// <summary>
        /// Starts with an empty table that has no columns or rows, so the three list checks in
        /// getUserinfo match nothing and leave those lists unset.
        /// </summary>
        public SettingInfo()
        {
            this.localDataTable = null;
            this.localData = new DataTable();
        }

        /// <summary>
        /// Keeps the caller's table reference, so changes the caller later makes to those rows show
        /// up in getUserinfo.
        /// </summary>
        public SettingInfo(DataTable data)
        {
            this.localDataTable = null;
            this.localData = data;
        }

        public DataTable localData
        {
            get
            {
                return this.localDataTable;
            }
            private set
            {
                this.localDataTable = value;
            }
        }

        public UserInfo getUserinfo()
        {
            List<string> values;
            UserInfo info = new UserInfo();
            info.username = this.GetValue("username");
            info.userfullname = this.GetValue("userfullname");
            info.password = this.GetValue("password");
            info.email = this.GetValue("email");
            info.phone = this.GetValue("phone");
            info.birthday = this.GetValue("birthday");
            info.sex = this.GetValue("sex");
            info.hinhnen = this.GetValue("hinhnen");
            info.hinhdaidien = this.GetValue("hinhdaidien");
            info.trangthai = this.GetValue("trangthai").AsInt();
            info.lastdesktop = this.GetValue("lastdesktop");
            info.defaultdesktop = this.GetValue("defaultdesktop");
            info.defaultlang = this.GetValue("defaultlang").AsInt();
            info.defaulttheme = this.GetValue("defaulttheme").AsInt();
            info.usertype = this.GetValue("usertype").AsInt();
            info.idalb = Convert.ToInt32(this.GetValue("idalb"));
            info.idnn = Convert.ToInt32(this.GetValue("idnn"));
            info.iddocquyen = this.GetValue("iddocquyen").AsInt();

            // Only the first "nangluc" row with a non-empty value is used. Its value is split on
            // commas with empty entries dropped, so "a,,b" gives ["a","b"]. The count check runs
            // first so that values[0] exists.
            if ((from x in this.localData.AsEnumerable() where x["name"].ToString() == "nangluc" && x["value"].ToString() != "" select x).ToList<DataRow>().Count > 0)
            {
                values = (from x in this.localData.AsEnumerable()
                    where x["name"].ToString() == "nangluc" && x["value"].ToString() != ""
                    select x["value"].ToString()).ToList<string>();

                info.nangluc = values[0].Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries).ToList<string>();
            }

            if ((from x in this.localData.AsEnumerable() where x["name"].ToString() == "quyen" && x["value"].ToString() != "" select x).ToList<DataRow>().Count > 0)
            {
                values = (from x in this.localData.AsEnumerable()
                    where x["name"].ToString() == "quyen" && x["value"].ToString() != ""
                    select x["value"].ToString()).ToList<string>();

                // Each entry must parse as an int: "3,7" gives [3,7], while a non-numeric entry
                // makes Convert.ToInt32 throw a FormatException.
                info.cacquyen = values[0].Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries).ToList<string>().Select<string, int>(x => Convert.ToInt32(x)).ToList<int>();
            }

            if ((from x in this.localData.AsEnumerable() where x["name"].ToString() == "theotuoi" && x["value"].ToString() != "" select x).ToList<DataRow>().Count > 0)
            {
                values = (from x in this.localData.AsEnumerable()
                    where x["name"].ToString() == "theotuoi" && x["value"].ToString() != ""
                    select x["value"].ToString()).ToList<string>();

                // The split value needs at least three entries. For example, "6,12,18" fills
                // theotuoi1 to theotuoi3 with "6", "12" and "18". Fewer entries make the indexing
                // below throw.
                values = values[0].Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries).ToList<string>();

                info.theotuoi1 = values[0];
                info.theotuoi2 = values[1];
                info.theotuoi3 = values[2];
            }

            info.MatKhauMoi = this.GetValue("matkhaumoi");
            return info;
        }
    }
}
