using System;
using System.IO;
using System.Windows.Forms;

namespace SoldeVio
{
	/// <summary>
	/// Lists the registered app XML files (Setting.entried_apps); the selected one runs as an app
	/// XML opened from main_form does. Closing only hides it.
	/// </summary>
	public class AppWindow : Form
	{
		private main_form owner;
		private ListBox app_list = new ListBox { Dock = DockStyle.Fill, HorizontalScrollbar = true };

		public AppWindow(main_form owner)
		{
			this.owner = owner;
			Text = "アプリ";
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.Manual;
			ClientSize = new System.Drawing.Size(300, 200);
			var run_btn = new Button { Text = "実行", Dock = DockStyle.Bottom };
			run_btn.Click += delegate { run_selected(); };
			app_list.DoubleClick += delegate { run_selected(); };
			Controls.Add(app_list);
			Controls.Add(run_btn);
			update_app_items();
		}

		public void update_app_items()
		{
			app_list.Items.Clear();
			foreach (string path in Setting.entried_apps)
				app_list.Items.Add(path);
		}

		protected override void OnVisibleChanged(EventArgs e)
		{
			base.OnVisibleChanged(e);
			if (Visible) update_app_items();
		}

		private void run_selected()
		{
			string path = (string)app_list.SelectedItem;
			if (path == null) return;
			if (!File.Exists(path))
			{
				MessageBox.Show(string.Format("{0}が見つかりません", path), "警告", MessageBoxButtons.OK, MessageBoxIcon.Hand);
				return;
			}
			// The app's settings apply to this run only.
			Setting backup = new Setting();
			backup.backup();
			Setting.load_from_xml(path);
			if (Setting.start_and_run)
				owner.launch(Setting.mainrb_path);
			backup.restore();
		}

		// The user's close (the title bar's button, Alt+F4) comes as SC_CLOSE: it hides the window
		// and clears view_app_window. Close() from code, as 終了 calls it, only hides it.
		protected override void WndProc(ref Message m)
		{
			const int WM_SYSCOMMAND = 0x0112, SC_CLOSE = 0xF060;
			if (m.Msg == WM_SYSCOMMAND && ((int)m.WParam & 0xFFF0) == SC_CLOSE)
			{
				owner.appWindowHide();
				return;
			}
			base.WndProc(ref m);
		}

		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			base.OnFormClosing(e);
			if (e.CloseReason != CloseReason.UserClosing) return;
			e.Cancel = true;
			Hide();
		}
	}
}
