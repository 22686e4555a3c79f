using System.Data;
using System.Linq;

namespace solroLor.Model
{
    public partial class SettingInfo
    {
        /// <summary>
        /// The value of the first row with this name, or null when there is none.
        /// </summary>
        public string GetValue(string name)
        {
            var row = this.localData.AsEnumerable().FirstOrDefault(x => x["name"].ToString() == name);
            return row == null ? null : row["value"].ToString();
        }
    }
}
