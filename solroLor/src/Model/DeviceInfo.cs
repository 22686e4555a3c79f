/*
 * Describes a device by its text id, numeric code and board id, plus a nested kitchen-print
 * setting.
 */
using System.Data.SQLite;

namespace solroLor.Model
{
	public class DeviceInfo
	{
		public string deviceId { get; set; }
		public int deviceCode { get; set; }
		public string boardId { get; set; }
		public Info2 info2 { get; set; }
		public class Info2
		{
			public bool allowKitchenPrint { get; set; }
		}
	}
}
