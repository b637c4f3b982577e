using System;
using System.Windows.Forms;

namespace SoldeVio
{
	static class Program
	{
		/// <summary>
		/// The command line, read by main_form when it loads.
		/// </summary>
		public static string[] args = new string[0];

		[STAThread]
		static void Main(string[] args)
		{
			Program.args = args;
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);
			var form = new main_form();
			try
			{
				Application.Run(form);
			}
			catch (ObjectDisposedException) when (form.IsDisposed)
			{
				// Mono: the form closed itself while loading (a main script that ended with 0),
				// and Run still tried to show it.
			}
		}
	}
}
