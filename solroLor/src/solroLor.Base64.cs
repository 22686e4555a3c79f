/*
 * Module1.InitializeRuntime stores the pointer from bs.zl in bd.klj3rhklj. If that pointer is -1
 * it sets bs.zi, calls bs.zz and stops; otherwise it casts the result of bs.zq to bc and runs
 * bd.xs, bd.xv and bd.xw in that order. CommonApp holds process-wide static state such as forms,
 * settings, user, stores, clerks, config and the startup step. Product and AESHelper only declare
 * data.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using xj193hskaldi2ngl;
using solroLor.Model;

internal static class Module1
{
	private static void InitializeRuntime()
	{
		IntPtr currentProcess = bs.zl();
		bd.klj3rhklj = currentProcess;
		// ToInt64 makes the -1 test give the same result for 32-bit and 64-bit pointers.
		if (((IntPtr)bd.klj3rhklj).ToInt64() == -1L)
		{
			bs.zi = true;
			bs.zz();
			return;
		}
		bs.zi = false;
		object data = bs.zq(bd.g_qkfgg92kaoz, typeof(bc));
		bd.xi = (bc)data;
		bd.xs(bd.xi);
		// Passed by ref, so bd.xv can replace bd.xj itself.
		bd.xv(ref bd.xj);
		bd.xw();
	}
}
namespace solroLor
{
	public class CommonApp
	{
		/// <summary>
		/// The Description texts mean before login, after login and after first sync; the values
		/// are 0, 1 and 2.
		/// </summary>
		public enum Setp
		{
			[System.ComponentModel.Description("登录前")]
			Step_0,
			[System.ComponentModel.Description("登录后")]
			Step_1,
			[System.ComponentModel.Description("初次同步后")]
			Step_2
		}

		public static bool isClose;

		public static System.Windows.Forms.Form mainform;

		public static System.Windows.Forms.Form frmOnLine;

		public static System.Windows.Forms.Form frmBack;

		public static int useCardReader;

		public static System.Windows.Forms.Screen secondaryScreen;

		public static bool hasCustomerDisplay;

		private static string textValue1;

		private static string textValue2;

		private static string textValue3;

		private static string textValue4;

		private static string textValue5;

		public static string systemTitle;

		public static bool ISPRODCT;

		public static SettingInfo settings { get; set; }

		public static List<StoreInfo> storeinfo { get; set; }

		public static bool IndustryUpdated { get; set; }

		public static UserInfo userinfo { get; set; }

		public static List<Clerk> clerks { get; set; }

		public static object Mqtt { get; set; }

		/// <summary>
		/// Windows trims the process working set when both sizes are -1; a zero return means
		/// failure.
		/// </summary>
		[DllImport("kernel32.dll", EntryPoint = "SetProcessWorkingSetSize")]
		public static extern int SetProcessWorkingSetSize(IntPtr process, int minSize, int maxSize);

		public static ConfigManager Config { get; set; }

		public static string sysUid { get; set; }

		public static string sysSid { get; set; }

		/// <summary>
		/// Until it is assigned, this holds Step_0, the enum's zero value.
		/// </summary>
		public static Setp step { get; set; }

		public static string SetupPackge { get; set; }

		public static bool FirstLogin { get; set; }

		public static object MainClass { get; set; }

		public static bool isGrayUser { get; set; }

		public static List<IndustryClass> Industries { get; set; }

		public static System.Reflection.Assembly Assembly { get; set; }
	}
	public class Product
	{
		public string code { get; set; }

		public string sysUid { get; set; }

		/// <summary>
		/// This is int, while CommonApp.sysSid is a string, so copying between them needs a
		/// conversion.
		/// </summary>
		public int sysSid { get; set; }

		public bool barcode { get; set; }
	}
}
namespace solroLor.Security
{
	public class AESHelper
	{
		/// <summary>
		/// Both constants are 16 ASCII characters, which is 16 bytes, the AES block size.
		/// </summary>
		private const string PublicKey = "AES_KEY_16_CHARS";

		private const string Iv = "AES_IV_16_CHARS_";
	}
}
