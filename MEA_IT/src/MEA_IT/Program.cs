using System;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;

namespace MEA_IT
{
	static class Program
	{
		private const int HWND_BROADCAST = 0xffff;
		private static int uniqueMessage;

		[DllImport("user32")]
		private static extern int RegisterWindowMessage(string message);

		[DllImport("user32")]
		private static extern bool PostMessage(IntPtr hwnd, int msg, IntPtr wparam, IntPtr lparam);

		/// <summary>
		/// A second start asks the running window to come forward and ends.
		/// </summary>
		[STAThread]
		static void Main()
		{
			bool first;
			using (Mutex mutex = new Mutex(true, "MEA_IT_SingleInstance", out first))
			{
				if (!first)
				{
					PostMessage((IntPtr)HWND_BROADCAST, GetUniqueMessage(), IntPtr.Zero, IntPtr.Zero);
					return;
				}
				Application.EnableVisualStyles();
				Application.SetCompatibleTextRenderingDefault(false);
				Application.Run(new MainForm());
			}
		}

		/// <summary>
		/// The message that brings the running window forward. Windows registers it; elsewhere
		/// there is no second start to send it (named mutexes are per process), and a message
		/// number of the application's own range serves.
		/// </summary>
		public static int GetUniqueMessage()
		{
			if (uniqueMessage == 0)
			{
				if (Environment.OSVersion.Platform == PlatformID.Win32NT)
					uniqueMessage = RegisterWindowMessage("MEA_IT_ShowRunningInstance");
				else
					uniqueMessage = 0xBFFF;
			}
			return uniqueMessage;
		}
	}
}
