/*
 * Runs Ruby scripts and app XML files picked by drag and drop, the open dialog, the history list,
 * Ctrl+digit keys or the command line, and keeps a newest-first history that Setting stores when
 * the form closes. Each script or XML run goes through launch, which checks the file type and
 * whether a process may be created, then either starts a Launcher and returns at once or pumps
 * messages until the process exits and RunningProcessExited shows its exit code. The field lc
 * holds the current Launcher so abort_btn can stop it. For an XML file, Setting is backed up,
 * loaded from the XML, used to launch its main script, then restored.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using SoldeVio.Properties;

namespace SoldeVio
{
	public partial class main_form : Form
	{
		/// <summary>
		/// Ctrl plus top-row or keypad 0, 1 or 2; main_form_KeyDown maps each pair to a re-run of
		/// history entry 0, 1 or 2.
		/// </summary>
		private const Keys c_d0 = Keys.D0 | Keys.Control;
		private const Keys c_n0 = Keys.NumPad0 | Keys.Control;
		private const Keys c_d1 = Keys.D1 | Keys.Control;
		private const Keys c_n1 = Keys.NumPad1 | Keys.Control;
		private const Keys c_d2 = Keys.D2 | Keys.Control;
		private const Keys c_n2 = Keys.NumPad2 | Keys.Control;
		/// <summary>
		/// Settings dialog; load_bg gives it the same background image as this form.
		/// </summary>
		PrefForm pf;
		/// <summary>
		/// Companion window that follows this form's window state and is placed at its right edge.
		/// </summary>
		AppWindow aw;
		/// <summary>
		/// Launcher of the current run, or null when none is held; RunningProcessExited sets it
		/// back to null.
		/// </summary>
		Launcher lc;
		/// <summary>
		/// Set by throw_mode before it closes the form, so main_form_FormClosing skips
		/// save_setting.
		/// </summary>
		bool no_save = false;
		/// <summary>
		/// History entries keep their stored order, so the first stored path becomes entry 0, the
		/// default for a re-run.
		/// </summary>
		private void load_setting()
		{
			Setting.load();
			if (Setting.no_resume) return;
			foreach (string path in Setting.history)
			{
				history_box.Items.Add(path);
			}
		}
		/// <summary>
		/// Rebuilds Setting.history from the box in display order; with no_resume set this method
		/// writes nothing at all.
		/// </summary>
		private void save_setting()
		{
			if (Setting.no_resume) return;
			Setting.history.Clear();
			foreach (object path in history_box.Items)
			{
				Setting.history.Add((string)path);
			}
			Setting.save();
		}
		private void at_close()
		{
			save_setting();
		}
		/// <summary>
		/// Exit handler given to lc.start; it reads ExitCode from the shared
		/// Launcher.executing_process and returns early if that reference was already cleared.
		/// </summary>
		private void RunningProcessExited(object sender,EventArgs args)
		{
			int exit_code;
			if (Launcher.executing_process == null) return;
			this.exitCodeLabel.Text = "";
			exit_code = Launcher.executing_process.ExitCode;
			this.exitCodeLabel.Text = exit_code.ToString();
			this.lc.finalize();
			this.lc = null;
		}
		/// <summary>
		/// Returns true when Setting.throw_mode is set, after clearing executing_process, so launch
		/// does not wait. Otherwise, for a main script when Launcher.exist_no_throw_mode() is
		/// false, it sets no_save and closes the form before returning false.
		/// </summary>
		private bool throw_mode(bool is_main_rb)
		{
			if (Setting.throw_mode)
			{
				Launcher.executing_process = null;
				return true;
			}
			if (is_main_rb && (!Launcher.exist_no_throw_mode()))
			{
				no_save = true;
				this.Close();
			}
			return false;
		}
		
		public main_form()
		{
			// Created first: laying out the form raises SizeChanged, which reads aw.
			pf = new PrefForm();
			aw = new AppWindow(this);
			InitializeComponent();
			
			lc = null;
		}
		/// <summary>
		/// Runs an ordinary file with is_main_rb false, so a successful run never closes the form.
		/// </summary>
		internal bool launch(string path)
		{
			return launch(path,false);
		}
		
		/// <summary>
		/// Returns false without starting anything when the path is neither Ruby nor XML or
		/// Launcher.can_create_process() fails; any started run returns true.
		/// </summary>
		bool launch(string path, bool is_main_rb)
		{
			bool is_xml = Launcher.is_xml_file(path);
			if (!Launcher.is_ruby_file(path) && !is_xml)
			{
				return false;
			}
			if (!Launcher.can_create_process())
			{
				return false;
			}
			lc = new Launcher(path);
			if (throw_mode(is_main_rb))
			{
				lc.start();
				add_history(path);
				return true;
			}
			lc.start(new EventHandler(this.RunningProcessExited));
			// Main scripts always minimize the form; other files minimize it only when
			// Setting.minimize is set.
			if (is_main_rb || Setting.minimize)
				this.WindowState = FormWindowState.Minimized;
			abort_btn.Enabled = true;
			int exit_code = 0;
			try
			{
				// Pumping messages keeps the form responsive so abort_btn can be clicked while
				// waiting; the loop ends once the process has exited or executing_process is null.
				while ((Launcher.executing_process != null) && (!Launcher.executing_process.HasExited))
				{
					this.Update();
					Application.DoEvents();
				}
			}catch(InvalidOperationException)
			{
				// Process.HasExited throws InvalidOperationException when no process is
				// associated; the reference is cleared and the exit code is then read from the
				// label.
				Launcher.executing_process = null;
			}
			// RunningProcessExited has already shown the code and released the process.
			int.TryParse(this.exitCodeLabel.Text, out exit_code);
			abort_btn.Enabled = false;
			// A main script exiting with 0 closes the form; any other code, say 3, restores the
			// window so 3 stays visible in exitCodeLabel.
			if (is_main_rb)
			{
				if (exit_code != 0)
					this.WindowState = FormWindowState.Normal;
				else
					this.Close();
			}
			else
			{
				// Undoes only the minimizing that Setting.minimize caused above.
				if (this.WindowState == FormWindowState.Minimized && Setting.minimize)
					this.WindowState = FormWindowState.Normal;
			}
			// The path is added to history whatever the exit code was.
			add_history(path);
			return true;
		}
		/// <summary>
		/// Newest entry first, with no duplicates. For example, [a, b, c] plus c gives [c, a, b].
		/// The Disposing and IsDisposed checks cover a launch that closed the form before it returned.
		/// </summary>
		private void add_history(string path)
		{
			if (this.history_box.Disposing || this.history_box.IsDisposed)
				return;
			if (this.history_box.Items.Contains(path))
				this.history_box.Items.Remove(path);
			this.history_box.Items.Insert(0, path);
		}
		/// <summary>
		/// One Image object from Setting.bgfile_path is shared by this form, pf and aw.
		/// Image.FromFile throws OutOfMemoryException for a file that is not a valid image, and all
		/// three then show no background.
		/// </summary>
		private void load_bg() {
			Image old_bg = this.BackgroundImage;
			if ((Setting.bgfile_path != "") && Setting.isExistBGFile()) {
				try
				{
					this.BackgroundImage = Image.FromFile(Setting.bgfile_path);
					pf.BackgroundImage = this.BackgroundImage;
					aw.BackgroundImage = this.BackgroundImage;
					
				}
				catch (System.OutOfMemoryException)
				{
					this.BackgroundImage = null;
					pf.BackgroundImage = null;
					aw.BackgroundImage = null;
				}
			}
			else
			{
				this.BackgroundImage = null;
				pf.BackgroundImage = null;
				aw.BackgroundImage = null;
			}
			// The previous image is released once no form shows it.
			if (old_bg != null)
				old_bg.Dispose();
		}
		/// <summary>
		/// Keeps Setting.view_app_window and the menu check in step with hiding aw.
		/// </summary>
		public void appWindowHide()
		{
			aw.Hide();
			Setting.view_app_window = false;
			appWinItem.Checked = false;
		}
		void 終了XToolStripMenuItem_Click(object sender, EventArgs e)
		{
			aw.Close();
			this.Close();
		}
		void このプログラムについてToolStripMenuItem_Click(object sender, EventArgs e)
		{
			(new about_form()).ShowDialog();
		}
		
		/// <summary>
		/// Options are checked first: -e or --entry_app with a directory registers that directory's
		/// app XML and exits, and any unknown option exits. Then the first of these runs: args[0]
		/// as a Ruby file, args[0] as XML, the preload file, the main.rb path; failing all, the app
		/// window is shown.
		/// </summary>
		void main_form_Load(object sender, EventArgs e)
		{
			int i,argc;
			string cmd,path,xml_path;
			Setting backup;
			// Settings load first: -e saves them, and a close during Load saves the history box.
			load_setting();
			argc = Program.args.Length;
			if (argc>0)
			{
				for (i = 0;i<argc;i++)
				{
					// Lowercased only for matching, so -E also works; launching later reads the
					// argument in its original case.
					cmd = Program.args[i].ToLower();
					switch (cmd)
					{
						case "-e":
						case "--entry_app":
							// Needs a following argument; for args [-e, dir], argc is 2 and i 0 is
							// below 1.
							if (i<(argc-1))
							{
								path = Program.args[i+1];
								xml_path = Setting.xml_path(path);
								if (Setting.is_entried_app_xml(path))
								{
									Console.Out.WriteLine("this XML file{0} is already entried {0}...",xml_path);
									Application.Exit();
									return;
								}
								if (Setting.is_exist_app_xml_path(path))
								{
									Setting.entried_apps.Add(xml_path);
									Setting.save();
									Application.Exit();
									return;
								}
								Console.Out.WriteLine("cannot Dorvalia application {0}...",xml_path);
								Application.Exit();
								return;
							}
							Console.Out.WriteLine("Usage: -e/--entry_app {{XML file({0}) dir}}", Setting.app_filename);
							Application.Exit();
							return;
						default:
							// A script or app XML argument is handled after the settings load.
							if (Launcher.is_ruby_file(cmd) || Launcher.is_xml_file(cmd)) break;
							Console.Out.WriteLine("Unknown option {0}...",cmd);
							Application.Exit();
							return;
					}
				}
			}
			if (!Launcher.exists_exec_path())
			{
				MessageBox.Show("Ruby実行ファイルが指定の場所にありません!\r\n「設定」メニューで、ruby.exeの場所を指定してください",
								"警告(DorvaliaLauncherLite)", MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
			drop_box.AllowDrop = true;
			load_bg();
			// Only args[0] is launched; other file arguments pass the option check but do not run.
			if ((Program.args.Length > 0) && Launcher.is_ruby_file(Program.args[0])) {
				launch(Program.args[0]);
			}
			else if ((Program.args.Length > 0) && Launcher.is_xml_file(Program.args[0]))
			{
				backup = new Setting();
				backup.backup();
				Setting.load_from_xml(Program.args[0]);
				if (Setting.start_and_run)
					launch(Setting.mainrb_path);
				backup.restore();
			}else if (Launcher.exists_preload_file())
			{
				path = Launcher.preload_file_path();
				// A null path means the preload file could not be read, and a warning is shown
				// instead of a launch.
				if (path == null)
				{
					MessageBox.Show("自動起動用ファイルを読み込めませんでした。\\n" +
							"ファイルのアクセス権限が無いか、ファイルの形式が不正のようです。",
							"警告",MessageBoxButtons.OK,MessageBoxIcon.Hand);
				}else if (!Launcher.exists_file(path)) {
					MessageBox.Show(string.Format("自動起動に指定した.rbファイルが存在していません。",
					                              Launcher.preloadrb_path),
					                "警告",MessageBoxButtons.OK,MessageBoxIcon.Hand);
				}else{
					// Preload and main.rb runs pass is_main_rb true, so a zero exit closes the
					// form.
					launch(path,true);
				}
			} else if (Launcher.exists_main_rb_path()) {
				launch(Launcher.main_rb_path,true);
			} else {
				appWinItem.Checked = Setting.view_app_window;
				aw.Visible = appWinItem.Checked;
				// Placed with its left edge at this form's right edge and the same top.
				aw.SetDesktopLocation(Location.X+this.Width,Location.Y);
			}
		}
		
		void drop_box_DragEnter(object sender, DragEventArgs e)
		{
			if (e.Data.GetDataPresent(DataFormats.FileDrop)) {
				e.Effect = DragDropEffects.Copy;
			} else {
				e.Effect = DragDropEffects.None;
			}
		}
		
		void drop_box_DragDrop(object sender, DragEventArgs e)
		{
			// Of several dropped files, only the first is used.
			string path = ((string[])(e.Data.GetData(DataFormats.FileDrop, false)))[0];
			if (!Launcher.exists_file(path))
			{
				MessageBox.Show(string.Format("指定したファイルが存在しません!\r\n{0}",path),
								"警告(DorvaliaLauncherLite)", MessageBoxButtons.OK, MessageBoxIcon.Hand);
				return;
			}
			if (!Launcher.exists_exec_path())
			{
				MessageBox.Show("Ruby実行ファイルが指定の場所にありません!\r\n「設定」メニューで、ruby.exeの場所を指定してください",
								"警告(DorvaliaLauncherLite)", MessageBoxButtons.OK, MessageBoxIcon.Hand);
				return;
			}
			// An app XML is registered and aw's list refreshed; it is not run.
			if (Setting.is_dorvalia_app_xml(path))
			{
				Setting.entried_apps.Add(path);
				aw.update_app_items();
				return;
			}
			launch(path);
		}
		
		void re_exec_btn_Click(object sender, EventArgs e)
		{
			if (history_box.Items.Count == 0)
			{
				MessageBox.Show("履歴が登録されていません",
								"警告",
								MessageBoxButtons.OK, MessageBoxIcon.Hand);
				return;
			}
			string path = null;
			// The selected entry wins; with no selection the newest entry, index 0, is run.
			if (history_box.SelectedItem != null)
			{
				path = (string) (this.history_box.SelectedItem);
			} else {
				path = (string) (history_box.Items[0]);
			}
			if (!Launcher.exists_file(path))
			{
				MessageBox.Show("履歴にあるパスにファイルがありません\r\n履歴から削除します", "警告",
								MessageBoxButtons.OK, MessageBoxIcon.Hand);
				// A missing file is dropped from history rather than run.
				history_box.Items.Remove(path);
				return;
			}
			if (!Launcher.exists_exec_path())
			{
				MessageBox.Show("Ruby実行ファイルが指定の場所にありません!\r\n「設定」メニューで、ruby.exeの場所を指定してください",
								"警告(DorvaliaLauncherLite)", MessageBoxButtons.OK, MessageBoxIcon.Hand);
				return;
			}
			launch(path);
		}
		
		void clear_history_btn_Click(object sender, EventArgs e)
		{
			if (MessageBox.Show("履歴を消去します。よろしいですか?", "履歴の消去",
			                    MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation)
			    == DialogResult.OK)
				history_box.Items.Clear();
		}
		
		void abort_btn_Click(object sender, EventArgs e)
		{
			// stop() returning false shows lc.error_message.
			if (lc == null) return;
			if (!lc.stop())
			{
				MessageBox.Show(lc.error_message,
				                "警告",MessageBoxButtons.OK,MessageBoxIcon.Hand);
			}
		}
		
		void main_form_FormClosing(object sender, FormClosingEventArgs e)
		{
			if (!no_save) this.at_close();
		}
		
		void exec_irb_item_Click(object sender, EventArgs e)
		{
			if (!Launcher.exists_irb_path())
			{
				MessageBox.Show("irbの起動パスが見つかりません!\r\n「設定」メニューで、作業ディレクトリの場所を指定してください",
								"警告(DorvaliaLauncherLite)", MessageBoxButtons.OK, MessageBoxIcon.Hand);
				return;
			}
			if (!Launcher.exists_work_dir())
			{
				MessageBox.Show("作業ディレクトリが指定の場所にありません!\r\n「設定」メニューで、作業ディレクトリの場所を指定してください",
								"警告(DorvaliaLauncherLite)", MessageBoxButtons.OK, MessageBoxIcon.Hand);
				return;
			}
			// irb runs through a new Launcher without waiting or adding history; lc is replaced.
			lc = new Launcher();
			lc.start();
		}
		
		void main_form_KeyDown(object sender, KeyEventArgs e)
		{
			// KeyPreview lets the form see the keys before the focused control does.
			switch (e.KeyData)
			{
				case c_d0:
				case c_n0:
					// Ctrl+0 keeps the current selection, so it re-runs the selected entry, or the
					// newest when none is selected.
					if (history_box.Items.Count == 0) break;
					re_exec_btn_Click(sender,null);
					e.Handled = true;
					break;
				case c_d1:
				case c_n1:
					if (history_box.Items.Count <= 1) break;
					// Ctrl+1 needs at least two entries and selects the second newest before
					// re-running; Ctrl+2 likewise needs three.
					history_box.SelectedItem = history_box.Items[1];
					re_exec_btn_Click(sender,null);
					e.Handled = true;
					break;
				case c_d2:
				case c_n2:
					if (history_box.Items.Count <= 2) break;
					history_box.SelectedItem = history_box.Items[2];
					re_exec_btn_Click(sender,null);
					e.Handled = true;
					break;
				case Keys.Escape:
					e.Handled = true;
					this.Close();
					break;
				default:
					break;
			}
		}

		private delegate void SetChrCallback(TextBox box,int chr);
		private delegate void SetTextCallback(TextBox box,string text);
		private delegate void SetUpdateCallback(TextBox box);
		
		
		void open_item_Click(object sender, EventArgs e)
		{
			String path = null;
			// The dialog starts in the work directory only when it exists; otherwise it keeps its
			// own directory.
			if (Launcher.exists_work_dir())
				this.open_dialog.InitialDirectory = Launcher.work_dir;
			if (this.open_dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
			{
				path = this.open_dialog.FileName;
			}
			if (path != null)
			{
				if (!Launcher.exists_exec_path())
				{
					MessageBox.Show("Ruby実行ファイルが指定の場所にありません!\r\n「設定」メニューで、ruby.exeの場所を指定してください",
									"警告(DorvaliaLauncherLite)", MessageBoxButtons.OK, MessageBoxIcon.Hand);
					return;
				}
				if (Launcher.is_xml_file(path))
				{
					Setting backup = new Setting();
					backup.backup();
					Setting.load_from_xml(path);
					if (Setting.start_and_run)
						launch(Setting.mainrb_path);
					backup.restore();
					return;
				}
				this.launch(path);
			}
		}
		
		void openConsoleItem_Click(object sender, EventArgs e)
		{
			if (!Launcher.exists_work_dir())
			{
				MessageBox.Show("作業ディレクトリが指定の場所にありません!\r\n「設定」メニューで、作業ディレクトリの場所を指定してください",
								"警告(DorvaliaLauncherLite)", MessageBoxButtons.OK, MessageBoxIcon.Hand);
				return;
			}
			if (!Launcher.open_console())
			{
				MessageBox.Show("コンソールの設定が不正です!\r\n「設定」メニューで、コマンド・パラメータを指定を確認してしてください",
								"警告(DorvaliaLauncherLite)", MessageBoxButtons.OK, MessageBoxIcon.Hand);
				return;
			}
		}
		
		void preferenceItem_Click(object sender, EventArgs e)
		{
		}
		
		void 詳細ToolStripMenuItem_Click(object sender, EventArgs e)
		{
			string old_path = Setting.bgfile_path;
			// The background reloads only when the path string changed, so choosing the same file
			// again keeps the loaded image.
			this.pf.ShowDialog();
			if (Setting.bgfile_path != old_path)
				this.load_bg();
		}
		
		void appWinItem_Click(object sender, EventArgs e)
		{
			// Toggles the stored flag, then moves aw beside this form before showing or hiding it.
			Setting.view_app_window = !Setting.view_app_window;
			aw.SetDesktopLocation(Location.X+this.Width,Location.Y);
			appWinItem.Checked = Setting.view_app_window;
			aw.Visible = Setting.view_app_window;
		}
		
		void appWinItem_CheckedChanged(object sender, EventArgs e)
		{
		}
		
		void main_form_MinimumSizeChanged(object sender, EventArgs e)
		{
			
		}
		
		void main_form_SizeChanged(object sender, EventArgs e)
		{
			// Mirrors this form's window state onto aw, so minimizing or restoring here does the
			// same to aw.
			if (this.aw.WindowState != this.WindowState)
				this.aw.WindowState = this.WindowState;
		}
		
		void entryAppItem_Click(object sender, EventArgs e)
		{
			if (xmlFindDialog.ShowDialog() == DialogResult.OK) {
				string dir = xmlFindDialog.SelectedPath;
				// Duplicates are checked by directory before existence, so a directory already
				// registered gets a notice and nothing is added.
				if (Setting.is_entried_app_xml(dir))
				{
					MessageBox.Show(string.Format("既に{0}は登録されています。\r\n無視します。",Setting.xml_path(dir)),
					                "二重登録",
					                MessageBoxButtons.OK,
					                MessageBoxIcon.Asterisk);
					return;
				}
				if (Setting.is_exist_app_xml_path(dir))
				{
					Setting.entried_apps.Add(Setting.xml_path(dir));
					aw.update_app_items();
				}else{
					MessageBox.Show(string.Format("ディレクトリ{0}に\r\n"+
					                              "ファイル{1}が見つかりませんでした。",dir,
					                              Setting.app_filename),
					                "警告",
					                MessageBoxButtons.OK,
					                MessageBoxIcon.Hand);
				}
				return;
			}
			return;
		}
		
		void label1_Click(object sender, EventArgs e)
		{
			
		}
	}
}
