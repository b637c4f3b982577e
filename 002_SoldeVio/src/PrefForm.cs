/*
 * Builds the dialog from the fields table, where row i supplies combo box i, its setting, its
 * ';'-joined history and its label. Showing the form backs up the settings and fills the controls.
 * OK copies the controls back with apply, moves each value to the front of its history and saves;
 * closing any other way restores the backup. Export applies the current edits before writing XML,
 * and import reloads the controls from what was read.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace SoldeVio
{
	/// <summary>
	/// The preferences dialog (設定 > 詳細...). OK keeps and saves the edited settings, Cancel
	/// restores the values they had when the dialog opened.
	/// </summary>
	public class PrefForm : Form
	{
		// setting name, its history setting, label
		private static readonly string[,] fields = {
			{ "ruby_dir", "ruby_dir_history", "ruby" },
			{ "irb_dir", "irb_dir_history", "irb" },
			{ "work_dir", "work_dir_history", "作業ディレクトリ" },
			{ "preload_path", "preload_path_history", "preload.rb" },
			{ "nothrow_mode_path", "nothrow_mode_path_history", "nothrowファイル" },
			{ "mainrb_path", "mainrb_path_history", "main.rb" },
			{ "bgfile_path", "bgfile_path_history", "背景画像" },
			{ "console_command", "command_history", "コンソールコマンド" },
			{ "console_line", "console_history", "コンソール引数" },
			{ "irb_param", "irb_param_history", "irb引数" },
		};
		private static readonly string[] seps = new string[] { ";" };

		private Setting setting = new Setting();
		/// <summary>
		/// There is one combo box per row of fields, in the same order, so boxes[i] always belongs
		/// with fields[i, …].
		/// </summary>
		private ComboBox[] boxes = new ComboBox[fields.GetLength(0)];
		private CheckBox no_resume_box = new CheckBox { Text = "履歴を復元しない", AutoSize = true };
		private CheckBox minimize_box = new CheckBox { Text = "実行中は最小化", AutoSize = true };
		private CheckBox throw_mode_box = new CheckBox { Text = "投げっぱなしモード", AutoSize = true };
		private CheckBox start_and_run_box = new CheckBox { Text = "起動してすぐ実行", AutoSize = true };

		public PrefForm()
		{
			Text = "設定";
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = MinimizeBox = false;
			AutoSize = true;
			AutoSizeMode = AutoSizeMode.GrowAndShrink;
			var table = new TableLayoutPanel { ColumnCount = 2, AutoSize = true, Dock = DockStyle.Fill, BackColor = System.Drawing.Color.Transparent };
			// The two-column table fills row by row, so each label lands left of its combo box.
			for (int i = 0; i < boxes.Length; i++)
			{
				table.Controls.Add(new Label { Text = fields[i, 2], AutoSize = true, Anchor = AnchorStyles.Left });
				boxes[i] = new ComboBox { Width = 320 };
				table.Controls.Add(boxes[i]);
			}
			var checks = new FlowLayoutPanel { AutoSize = true };
			checks.Controls.AddRange(new Control[] { no_resume_box, minimize_box, throw_mode_box, start_and_run_box });
			table.Controls.Add(checks);
			// Spanning both columns keeps the check boxes on a row of their own; the buttons below
			// get the same treatment.
			table.SetColumnSpan(checks, 2);
			var buttons = new FlowLayoutPanel { AutoSize = true };
			var ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
			var cancel = new Button { Text = "キャンセル", DialogResult = DialogResult.Cancel };
			var export = new Button { Text = "エクスポート...", AutoSize = true };
			var import = new Button { Text = "インポート...", AutoSize = true };
			// OK's DialogResult closes the dialog after this handler runs, so apply and save
			// finish before OnFormClosed sees OK and skips the restore.
			ok.Click += delegate { apply(); Setting.save(); };
			export.Click += export_Click;
			import.Click += import_Click;
			buttons.Controls.AddRange(new Control[] { ok, cancel, export, import });
			table.Controls.Add(buttons);
			table.SetColumnSpan(buttons, 2);
			Controls.Add(table);
			AcceptButton = ok;
			CancelButton = cancel;
		}

		protected override void OnVisibleChanged(EventArgs e)
		{
			base.OnVisibleChanged(e);
			// This runs on every showing, so reopening the dialog takes a fresh backup. Hiding
			// also raises the event, which is why it returns early when not visible.
			if (!Visible) return;
			setting.backup();
			fill();
		}

		protected override void OnFormClosed(FormClosedEventArgs e)
		{
			base.OnFormClosed(e);
			// Any close other than OK (the cancel button, Escape or the close box) restores the
			// backup taken when the dialog was shown.
			if (DialogResult != DialogResult.OK)
				setting.restore();
		}

		private void fill()
		{
			for (int i = 0; i < boxes.Length; i++)
			{
				boxes[i].Items.Clear();
				boxes[i].Items.AddRange(split_history(setting[fields[i, 1]]));
				// Text is set after the items are filled, so the current value shows even when it
				// is not in its history.
				boxes[i].Text = setting[fields[i, 0]];
			}
			no_resume_box.Checked = Setting.no_resume;
			minimize_box.Checked = Setting.minimize;
			throw_mode_box.Checked = Setting.throw_mode;
			start_and_run_box.Checked = Setting.start_and_run;
		}

		private void apply()
		{
			for (int i = 0; i < boxes.Length; i++)
			{
				setting[fields[i, 0]] = boxes[i].Text;
				// The history is rebuilt from the box text, so the value just applied moves to the
				// front.
				setting[fields[i, 1]] = join_history(boxes[i].Text, setting[fields[i, 1]]);
			}
			Setting.no_resume = no_resume_box.Checked;
			Setting.minimize = minimize_box.Checked;
			Setting.throw_mode = throw_mode_box.Checked;
			Setting.start_and_run = start_and_run_box.Checked;
		}

		internal static string[] split_history(string history)
		{
			// A null history gives an empty array, and empty pieces are dropped: "a;;b;" gives
			// {"a","b"}.
			return (history ?? "").Split(seps, StringSplitOptions.RemoveEmptyEntries);
		}

		/// <summary>
		/// Puts value in front of the ';'-joined history, without duplicates: ("c", "a;b;c") gives
		/// "c;a;b".
		/// </summary>
		internal static string join_history(string value, string history)
		{
			var list = new List<string>(split_history(history));
			// Remove takes out only the first equal entry, so a history that already holds the
			// value twice keeps one copy further back.
			list.Remove(value);
			// Split never yields empty entries, so an empty value removes nothing and is not
			// inserted; clearing a box leaves its history as it was.
			if (value != "") list.Insert(0, value);
			return String.Join(";", list.ToArray());
		}

		private void export_Click(object sender, EventArgs e)
		{
			var dialog = new SaveFileDialog { Filter = "XMLファイル|*.xml", FileName = "mll.xml" };
			if (dialog.ShowDialog() != DialogResult.OK) return;
			apply();
			if (!Setting.save_to_xml(dialog.FileName))
				MessageBox.Show("設定を書き出せませんでした", "警告", MessageBoxButtons.OK, MessageBoxIcon.Hand);
		}

		private void import_Click(object sender, EventArgs e)
		{
			var dialog = new OpenFileDialog { Filter = "XMLファイル|*.xml" };
			if (dialog.ShowDialog() != DialogResult.OK) return;
			// The backup from opening is not retaken here, so cancelling after an import still
			// returns to the values the dialog opened with.
			if (Setting.load_from_xml(dialog.FileName))
				fill();
			else
				MessageBox.Show("設定ファイルの形式が不正です", "警告", MessageBoxButtons.OK, MessageBoxIcon.Hand);
		}
	}
}
