/*
 * Holds an activation code's end date, period, remaining days and an optional ultimate flag.
 */
using System.Data.SQLite;

namespace solroLor.Model
{
	public class ActivationCode
	{
		public string endDate { get; set; }
		public int period { get; set; }
		public int remainDay { get; set; }
		public bool? ultimate { get; set; }
	}
}
