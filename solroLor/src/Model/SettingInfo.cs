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
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private DataTable localDataTable;

        public SettingInfo()
        {
            this.localDataTable = null;
            this.localData = new DataTable();
        }

        public SettingInfo(DataTable data)
        {
            this.localDataTable = null;
            // Keeps the caller's table by reference, not a copy. Once it has rows, it needs "name"
            // and "value" columns or the lookups below throw.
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
            List<string> source2;
            UserInfo info = new UserInfo();
            info.username = this.xI("username");
            info.userfullname = this.xI("userfullname");
            info.password = this.xI("password");
            info.email = this.xI("email");
            info.phone = this.xI("phone");
            info.birthday = this.xI("birthday");
            info.sex = this.xI("sex");
            info.hinhnen = this.xI("hinhnen");
            info.hinhdaidien = this.xI("hinhdaidien");
            info.trangthai = this.xI("trangthai").AsInt();
            info.lastdesktop = this.xI("lastdesktop");
            info.defaultdesktop = this.xI("defaultdesktop");
            info.defaultlang = this.xI("defaultlang").AsInt();
            info.defaulttheme = this.xI("defaulttheme").AsInt();
            info.usertype = this.xI("usertype").AsInt();
            // Convert.ToInt32 throws FormatException on non-numeric text.
            info.idalb = Convert.ToInt32(this.xI("idalb"));
            info.idnn = Convert.ToInt32(this.xI("idnn"));
            info.iddocquyen = this.xI("iddocquyen").AsInt();

            // Only the first row named "nangluc" with a non-empty value is read. With none, the
            // list keeps whatever UserInfo starts with. "quyen" and "theotuoi" follow the same
            // rule.
            if ((from x in this.localData.AsEnumerable() where x["name"].ToString() == "nangluc" && x["value"].ToString() != "" select x).ToList<DataRow>().Count > 0)
            {
                source2 = (from x in this.localData.AsEnumerable()
                    where x["name"].ToString() == "nangluc" && x["value"].ToString() != ""
                    select x["value"].ToString()).ToList<string>();

                info.nangluc = source2[0].Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries).ToList<string>();
            }

            if ((from x in this.localData.AsEnumerable() where x["name"].ToString() == "quyen" && x["value"].ToString() != "" select x).ToList<DataRow>().Count > 0)
            {
                source2 = (from x in this.localData.AsEnumerable()
                    where x["name"].ToString() == "quyen" && x["value"].ToString() != ""
                    select x["value"].ToString()).ToList<string>();

                // Each entry goes through Convert.ToInt32, so one non-numeric entry throws
                // FormatException and no profile is returned.
                info.cacquyen = source2[0].Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries).ToList<string>().Select<string, int>(x => Convert.ToInt32(x)).ToList<int>();
            }

            if ((from x in this.localData.AsEnumerable() where x["name"].ToString() == "theotuoi" && x["value"].ToString() != "" select x).ToList<DataRow>().Count > 0)
            {
                source2 = (from x in this.localData.AsEnumerable()
                    where x["name"].ToString() == "theotuoi" && x["value"].ToString() != ""
                    select x["value"].ToString()).ToList<string>();

                source2 = source2[0].Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries).ToList<string>();

                // Needs at least three non-empty comma entries, or indexing throws
                // ArgumentOutOfRangeException. Entries past the third are ignored, and empty ones
                // are dropped first, so "a,,b,c,d" gives a, b, c.
                info.theotuoi1 = source2[0];
                info.theotuoi2 = source2[1];
                info.theotuoi3 = source2[2];
            }

            info.MatKhauMoi = this.xI("matkhaumoi");
            return info;
        }
    }
}
