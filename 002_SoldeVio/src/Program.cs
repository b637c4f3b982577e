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
			Application.Run(new main_form());
		}
	}
}
