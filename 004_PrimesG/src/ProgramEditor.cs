/*
 * A docked editor window that keeps a list of SuperRich document tabs inside dockPanel1 and runs
 * each menu action against whichever tab is currently the ActiveContent of its own pane. Most file
 * and run actions first call ObjectDeleteCheck to drop tabs flagged PleaseDelete, then scan
 * superrich for the active tab and save it, load into it, run it through cmd with Ruby, upload it
 * to the SideGuard address or search it. Command prompts started by RubyExecute are kept in
 * cmdProcess so DeleteCmdProcess can kill and dispose them later. Colours, font size and tool
 * paths are read from Form1._form1Instance each time an action runs, so settings changes apply to
 * the next action.
 */
namespace PrimesG
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using System.Collections.Generic;
    using System.Diagnostics;
    using WeifenLuo.WinFormsUI.Docking;
    using System.IO;
    using System.Net;

    public class ProgramEditor : DockContent
    {

        /// <summary>
        /// Static and created in ProgramEditor_Load, so the search handlers need Load to have run;
        /// it carries the Searching flag, superrichIndex and search text between the two search
        /// handlers.
        /// </summary>
        private static Search search;

        /// <summary>
        /// Static, so every new ProgramEditor replaces it in its constructor; it is reused by the
        /// current-prompt handler and is not in cmdProcess, so DeleteCmdProcess does not touch it.
        /// </summary>
        static Process rails_ps;

        private System.ComponentModel.IContainer components;
        public DockPanel dockPanel1;
        private ToolStripContainer toolStripContainer1;
        private ToolStrip toolStrip1;
        private ToolStripDropDownButton toolStripDropDownButton1;
        private ToolStripMenuItem タブの作成ToolStripMenuItem;
        private ToolStripMenuItem 保存ToolStripMenuItem;
        private ToolStripMenuItem 開くToolStripMenuItem;
        private ToolStripDropDownButton toolStripDropDownButton3;
        private ToolStripMenuItem コマンドラインでテストToolStripMenuItem;
        private ToolStripMenuItem iRBテストToolStripMenuItem;
        private ToolStripMenuItem iRBシンプルプロンプトテストToolStripMenuItem;
        private Timer CheckHighlight_toActived;
        private ToolStripMenuItem コマンドラインテストプロンプトToolStripMenuItem;
        private ToolStripDropDownButton toolStripButton2;
        private ToolStripMenuItem ファイルをSideGuardへアップロードToolStripMenuItem;
        private ToolStripMenuItem sideGuardでファイルを確認ToolStripMenuItem;
        private ToolStripMenuItem カレントコマンドプロンプトToolStripMenuItem;
        private ToolStripMenuItem 名前を付けて保存ToolStripMenuItem;
        private ToolStripDropDownButton toolStripDropDownButton2;
        private ToolStripMenuItem 検索ワードToolStripMenuItem;
        private ToolStripMenuItem スライド検索ToolStripMenuItem;

        /// <summary>
        /// Tabs in creation order; entries leave only through ObjectDeleteCheck, and the active one
        /// is found by scanning for the entry that is its pane's ActiveContent.
        /// </summary>
        public List<SuperRich> superrich = new List<SuperRich>();
        /// <summary>
        /// Every Process created by RubyExecute, whether or not it started, until DeleteCmdProcess
        /// disposes it.
        /// </summary>
        public List<Process> cmdProcess = new List<Process>();

        public ProgramEditor()
        {
            InitializeComponent();

            rails_ps = new Process();

        }

        /// <summary>
        /// Builds a tab titled 無題 whose FileName is that same text, docks it as a document, applies
        /// the configured font size and then recolours all tabs; it is also called by Load and by
        /// Open when no active tab is found.
        /// </summary>
        private void タブの作成ToolStripMenuItem_Click(object sender, EventArgs e)
        {

            SuperRich superrichfile = new SuperRich();
            superrichfile.Text = "無題";
            superrichfile.FileName = superrichfile.Text;
            Font textfont = new Font("MS UI Gothic", Form1._form1Instance.systemfile.FontSize);

            superrichfile.ShowHint = DockState.Document;
            superrichfile.Show(dockPanel1);
            superrichfile.Font = textfont;

            superrich.Add(superrichfile);
            ColorSet();
        }



        /// <summary>
        /// Each component string goes through Int32.Parse on every call: a non-numeric value throws
        /// FormatException and a value outside 0 to 255 makes Color.FromArgb throw, e.g. backcolorR
        /// "255", G "255", B "240" gives an off-white background.
        /// </summary>
        public void ColorSet()
        {

            for (int i = 0; i < superrich.Count; i++)
            {

                superrich[i].superRichTextBox1.BackColor = Color.FromArgb(Int32.Parse(Form1._form1Instance.systemfile.backcolorR), Int32.Parse(Form1._form1Instance.systemfile.backcolorG), Int32.Parse(Form1._form1Instance.systemfile.backcolorB));
                superrich[i].superRichTextBox1.ForeColor = Color.FromArgb(Int32.Parse(Form1._form1Instance.systemfile.forecolorR), Int32.Parse(Form1._form1Instance.systemfile.forecolorG), Int32.Parse(Form1._form1Instance.systemfile.forecolorB));
            }

        }

        /// <summary>
        /// Returns true to mean stop, because a tab was cancelled or failed to save, and false once
        /// every modified tab was saved or skipped; with no tabs it returns false. The dialog's
        /// default button is No.
        /// </summary>
        public bool SaveCheck()
        {
            DialogResult result;

            for (int i = 0; i < superrich.Count; i++)
            {

                // Yes saves and No skips that tab. Cancel, or a save that fails or is cancelled,
                // returns true at once, and the tabs after it are not asked.
                if (superrich[i].Saved == false)
                {
                    result = MessageBox.Show(superrich[i].Text + "の変更を保存しますか？",
                                "ファイルの保存",
                                MessageBoxButtons.YesNoCancel,
                                MessageBoxIcon.Exclamation,
                               MessageBoxDefaultButton.Button2);

                    if (result == DialogResult.Yes)
                    {
                        if (superrich[i].SaveFile(superrich[i].FileName) == false)
                        {
                            return true;
                        }
                    }

                    if (result == DialogResult.Cancel)
                    {

                        return true;
                    }

                }

            }
            return false;
        }



        private void 保存ToolStripMenuItem_Click(object sender, EventArgs e)
        {

            SaveFile();

        }

        /// <summary>
        /// Saves only the first tab that is its pane's active content, sets the title to the
        /// file-name part of FileName read after the save, e.g. "C:\w\a.rb" gives "a.rb", and
        /// reports on the status bar; false when no tab is active or the save fails.
        /// </summary>
        public bool SaveFile()
        {
            ObjectDeleteCheck();

            for (int i = 0; i < superrich.Count; i++)
            {

                // A tab with no Pane makes the null-conditional comparison false, so it is never
                // treated as active.
                if (superrich[i].Pane?.ActiveContent == superrich[i])
                {

                    if (superrich[i].SaveFile(superrich[i].FileName) == true)
                    {

                        superrich[i].Text = Path.GetFileName(superrich[i].FileName);

                        Form1._form1Instance.toolStripStatus.Text = superrich[i].FileName + "が保存されました";
                        return true;
                    }

                    return false;

                }



            }
            return false;
        }

        private void コピーToolStripMenuItem_Click(object sender, EventArgs e)
        {

        }

        private void 貼り付けToolStripMenuItem_Click(object sender, EventArgs e)
        {

        }

        private void 切り取りToolStripMenuItem_Click(object sender, EventArgs e)
        {



        }

        private void 元に戻すToolStripMenuItem_Click(object sender, EventArgs e)
        {

        }

        private void やり直しToolStripMenuItem_Click(object sender, EventArgs e)
        {

        }

        private void 全選択ToolStripMenuItem_Click(object sender, EventArgs e)
        {

        }


        /// <summary>
        /// After OK, up to three passes look for the active tab; a pass that finds none creates a
        /// new tab and tries again. With no tabs, pass one creates a tab and pass two loads into it
        /// if that tab is then its pane's active content.
        /// </summary>
        public void 開くToolStripMenuItem_Click(object sender, EventArgs e)
        {

            ObjectDeleteCheck();




            OpenFileDialog opnfile = new OpenFileDialog();
            DialogResult returnvalue;



            opnfile.Title = "開くファイルの選択";
            opnfile.CheckFileExists = true;
            opnfile.RestoreDirectory = true;

            opnfile.Filter = "Rubyファイル|*.rb|C++ファイル|*.cpp|Cファイル|*.c|Cヘッダーファイル|*.h|すべてのファイル|*.*";
            returnvalue = opnfile.ShowDialog();

            if (returnvalue == DialogResult.Cancel)
            {
                return;
            }

            if (returnvalue == DialogResult.OK)
            {
                bool flag = false;
                int count = 0;

                while (flag == false)
                {
                    if (count >= 3) { return; }

                    for (int i = 0; i < superrich.Count; i++)
                    {
                        if (superrich[i].Pane?.ActiveContent == superrich[i])
                        {

                            flag = true;

                            // Loading over unsaved changes asks first; answering No ends the whole
                            // open with a status message.
                            if (superrich[i].Saved == false)
                            {
                                DialogResult result = MessageBox.Show("ファイルは変更されています。保存せずにファイルを開きますか？",
                                                        "質問",
                                                        MessageBoxButtons.YesNo,
                                                        MessageBoxIcon.Exclamation,
                                                        MessageBoxDefaultButton.Button2);
                                if (result == DialogResult.No)
                                {
                                    Form1._form1Instance.toolStripStatus.Text = "「開く」がキャンセルされました";
                                    return;
                                }
                            }

                            superrich[i].LoadFile(opnfile.FileName);
                            superrich[i].Text = Path.GetFileName(superrich[i].FileName);

                            Form1._form1Instance.toolStripStatus.Text = superrich[i].FileName + "を開きました";
                            // The freshly loaded text counts as unmodified.
                            superrich[i].Saved = true;
                            break;
                        }
                    }

                    if (flag == false)
                    {
                        タブの作成ToolStripMenuItem_Click(null, null);
                    }
                    count += 1;
                }


            }

        }


        /// <summary>
        /// Release run, bound to Ctrl+4: saves the active tab, then starts cmd with UseShellExecute
        /// false, so with CreateNoWindow set no console window is shown.
        /// </summary>
        private void コマンドラインでテストToolStripMenuItem_Click(object sender, EventArgs e)
        {

            ObjectDeleteCheck();




            for (int i = 0; i < superrich.Count; i++)
            {
                if (superrich[i].Pane?.ActiveContent == superrich[i])
                {
                    // A new tab's FileName is 無題, not empty, so it passes this check and goes on
                    // to SaveFile.
                    if (superrich[i].FileName == "")
                    {
                        return;
                    }

                    // Running stops here when the active tab could not be saved, as in the Debug
                    // variant.
                    if (SaveFile() == false)
                    {
                        return;
                    }

                    // Appends to the saved message SaveFile has just written.
                    Form1._form1Instance.toolStripStatus.Text = Form1._form1Instance.toolStripStatus.Text + "(自動セーブ)";

                    string argument;


                    // With NomiyakoPack, ruby is taken from PATH with -Ks; otherwise the full path
                    // is built, e.g. DorvaliaPass "C:\rb" and file "C:\w\a.rb" give /K
                    // ""C:\rb\bin\ruby.exe" "C:\w\a.rb"", and cmd strips the outermost quote pair,
                    // leaving both paths quoted.
                    if (Form1._form1Instance.systemfile.NomiyakoPack)
                    {
                        argument = "/K ruby \"" + superrich[i].FileName + "\" -Ks";
                    }
                    else
                    {
                        argument = "/K \"\"" + Form1._form1Instance.systemfile.DorvaliaPass + "\\bin\\ruby.exe\" \"" + superrich[i].FileName + "\"\"";
                    }


                    RubyExecute(argument, false);

                    return;


                }
            }




        }

        /// <summary>
        /// search is created before the first tab so it exists even when tab creation throws; such
        /// a failure shows error 1007 and the form still loads.
        /// </summary>
        private void ProgramEditor_Load(object sender, EventArgs e)
        {
            search = new Search();

            try
            {
                タブの作成ToolStripMenuItem_Click(null, null);
            }
            catch
            {
                MessageBox.Show("1007 初期化不調によるエラー：自動的にタブを作成できませんでした");
            }

        }

        /// <summary>
        /// Starts a shell-executed irb prompt without needing any tab or saved file.
        /// </summary>
        private void iRBテストToolStripMenuItem_Click(object sender, EventArgs e)
        {

            string argument = "/K irb";

            RubyExecute(argument, true);
        }

        private void iRBシンプルプロンプトテストToolStripMenuItem_Click(object sender, EventArgs e)
        {

            string argument = "/K irb --simple-prompt";

            RubyExecute(argument, true);
        }

        /// <summary>
        /// The process is added to cmdProcess before Start, so one that fails to start is still
        /// listed and later disposed. prompt becomes UseShellExecute; CreateNoWindow only takes
        /// effect when that is false.
        /// </summary>
        private void RubyExecute(string arguments, bool prompt)
        {



            string filename = "cmd";

            Process ps1 = new Process();
            cmdProcess.Add(ps1);



            ps1.StartInfo.FileName = filename;
            ps1.StartInfo.CreateNoWindow = true;
            ps1.StartInfo.UseShellExecute = prompt;
            ps1.StartInfo.Arguments = arguments;
            ps1.EnableRaisingEvents = true;
            // Any Exited handler would be raised on this form's UI thread.
            ps1.SynchronizingObject = this;

            try
            {
                ps1.Start();
            }
            catch
            {
                MessageBox.Show("ファイルを実行できませんでした。ファイルのパスが間違っている可能性があります。");
            }






        }


        //削除フラグが立っているファイルを削除する
        public void ObjectDeleteCheck()
        {

            // Stepping i back after RemoveAt re-checks the element that shifted into that slot,
            // e.g. flags [false, true, true] remove index 1 twice and leave one tab.
            for (int i = 0; i < superrich.Count; i++)
            {
                if (superrich[i].PleaseDelete == true)
                {
                    superrich.RemoveAt(i);
                    i--;
                }


            }
        }

        /// <summary>
        /// Closing is always cancelled and the window only hidden, so its tabs and unsaved text
        /// remain and it can be shown again.
        /// </summary>
        private void ProgramEditor_FormClosing(object sender, FormClosingEventArgs e)
        {
            e.Cancel = true;
            this.Hide();
        }


        private void 拡大ToolStripMenuItem_Click(object sender, EventArgs e)
        {

        }

        private void 縮小ToolStripMenuItem_Click(object sender, EventArgs e)
        {

        }

        private void コマンドラインテストプロンプトToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ObjectDeleteCheck();




            for (int i = 0; i < superrich.Count; i++)
            {
                if (superrich[i].Pane?.ActiveContent == superrich[i])
                {
                    if (superrich[i].FileName == "")
                    {
                        return;
                    }
                    if (SaveFile() == false)
                    {
                        return;
                    }

                    Form1._form1Instance.toolStripStatus.Text = Form1._form1Instance.toolStripStatus.Text + "(自動セーブ)";

                    string argument;


                    if (Form1._form1Instance.systemfile.NomiyakoPack)
                    {
                        argument = "/K ruby \"" + superrich[i].FileName + "\" -Ks";
                    }
                    else
                    {
                        argument = "/K \"\"" + Form1._form1Instance.systemfile.DorvaliaPass + "\\bin\\ruby.exe\" \"" + superrich[i].FileName + "\"\"";
                    }


                    RubyExecute(argument, true);

                    return;


                }
            }


        }

        /// <summary>
        /// i is stepped back after each removal, so the loop always works on index 0 and empties
        /// the list, with or without a successful Kill.
        /// </summary>
        public void DeleteCmdProcess()
        {

            for (int i = 0; i < cmdProcess.Count; i++)
            {
                try
                {
                    // Kill throws when the process has exited or never started; the entry is
                    // released and dropped all the same.
                    cmdProcess[i].Kill();
                }
                catch
                {
                }
                cmdProcess[i].Dispose();
                cmdProcess.RemoveAt(i);
                i--;
            }
        }

        /// <summary>
        /// Posts the active tab's file with WebClient.UploadFile to the SideGuard setting plus
        /// "upload.php", so that setting must end with the separator, e.g. a base ending in "/";
        /// only the first active tab is sent.
        /// </summary>
        private void ファイルをSideGuardへアップロードToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {



                for (int i = 0; i < superrich.Count; i++)
                {

                    if (superrich[i].Pane?.ActiveContent == superrich[i])
                    {

                        WebClient wc = new WebClient();




                        byte[] resData = wc.UploadFile(Form1._form1Instance.setting.SideGuard + "upload.php", superrich[i].FileName);


                        string str = System.Text.Encoding.UTF8.GetString(resData);

                        // A UTF-8 reply of 53 characters or fewer counts as a failed upload, e.g.
                        // a 40-character reply shows the failure message while the file name is
                        // still reported.
                        if (str.Length <= 53 || str == "")
                        {
                            Form1._form1Instance.toolStripStatus.Text = "SideGuard:[アップロード失敗!!] " + superrich[i].FileName;
                        }
                        else
                        {
                            Form1._form1Instance.toolStripStatus.Text = "SideGuard:[アップロード完了] " + superrich[i].FileName;
                        }

                        break;




                    }



                }

            }
            catch
            {

                Form1._form1Instance.toolStripStatus.Text = "SideGuard:[アップロード失敗!! SideGuardのパスを確認してください。] ";
            }
        }

        private void sideGuardでファイルを確認ToolStripMenuItem_Click(object sender, EventArgs e)
        {

                try
                {

                    // Process.Start with a single string goes through the shell, so the SideGuard
                    // address opens in its associated program.
                    Process.Start(Form1._form1Instance.setting.SideGuard);
                }
                catch
                {
                    MessageBox.Show("開く事ができませんでした");
                }
        }

        /// <summary>
        /// Reuses the static rails_ps; FileName is first set to cmd and then always replaced by
        /// cdlink or cd.bat, both given railsProjectPass quoted, and cd.bat also the ruby.exe path
        /// under DorvaliaPass.
        /// </summary>
        private void カレントコマンドプロンプトToolStripMenuItem_Click(object sender, EventArgs e)
        {

            rails_ps.StartInfo.FileName = "cmd";
            rails_ps.StartInfo.CreateNoWindow = true;
            rails_ps.StartInfo.UseShellExecute = true;

            rails_ps.EnableRaisingEvents = true;
            rails_ps.SynchronizingObject = this;

            if (Form1._form1Instance.systemfile.NomiyakoPack)
            {
                rails_ps.StartInfo.FileName = "cdlink";

                rails_ps.StartInfo.Arguments = "\"" + Form1._form1Instance.setting.railsProjectPass + "\"";
            }
            else
            {
                rails_ps.StartInfo.FileName = "cd.bat";
                rails_ps.StartInfo.Arguments = "\"" + Form1._form1Instance.setting.railsProjectPass + "\" \"" + Form1._form1Instance.systemfile.DorvaliaPass + "\\bin\\ruby.exe\"";
            }


            try
            {
                rails_ps.Start();
            }
            catch
            {
                MessageBox.Show("実行できませんでした");
            }


        }

        /// <summary>
        /// Unlike SaveFile this loop does not stop at the first match, so every tab that is the
        /// active content of its own pane is offered Save As; the title changes only on success.
        /// </summary>
        private void 名前を付けて保存ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ObjectDeleteCheck();

            for (int i = 0; i < superrich.Count; i++)
            {
                if (superrich[i].Pane?.ActiveContent == superrich[i])
                {

                    if (superrich[i].NewSaveFile(superrich[i].FileName) == true)
                    {
                        superrich[i].Text = Path.GetFileName(superrich[i].FileName);
                        Form1._form1Instance.toolStripStatus.Text = superrich[i].FileName + "が保存されました";
                    }


                }
            }
        }

        /// <summary>
        /// For the active tab, shows the search dialog modally and, if it leaves Searching true,
        /// records the tab's list position and jumps to the first match.
        /// </summary>
        private void 検索ToolStripMenuItem_Click_1(object sender, EventArgs e)
        {

            for (int i = 0; i < superrich.Count; i++)
            {
                if (superrich[i].Pane?.ActiveContent == superrich[i])
                {

                    search.ShowDialog();
                    // The dialog sets Searching itself. If it is false after closing, no search is
                    // started.
                    if (search.Searching == false) { break; }

                    search.superrichIndex = i;
                    search.Searching = true;

                    スライド検索ToolStripMenuItem_Click(null, null);

                    return;
                }
                // Runs for each tab checked before the active one, so when no tab is active
                // Searching ends false and Ctrl+Q does nothing.
                search.Searching = false;
            }
        }

        /// <summary>
        /// Ctrl+Q: searches the tab at search.superrichIndex from its caret, selects the match and
        /// scrolls to it; repeated calls step through matches as long as the selection leaves the
        /// caret past the previous match.
        /// </summary>
        private void スライド検索ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (search.Searching == true)
            {
                try
                {

                    int i = search.superrichIndex;
                    Sgry.Azuki.SearchResult sr = superrich[i].superRichTextBox1.Document.FindNext(search.textBox1.Text, superrich[i].superRichTextBox1.CaretIndex);

                    superrich[i].superRichTextBox1.SetSelection(sr.Begin, sr.End);
                    superrich[i].superRichTextBox1.ScrollToCaret();

                    // This check runs only after the search attempt has already been made.
                    if (search.textBox1.Text == "")
                    {
                        MessageBox.Show("文字を入力してください");
                    }
                }
                catch
                {
                    MessageBox.Show("検索終了");

                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            // components holds the CheckHighlight_toActived timer, so it is released here with the
            // form.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the dock panel with a PlainTheme skin and four drop-down menus with their
        /// shortcuts, and wires each item's Click as well as Load and FormClosing; Ctrl+R runs the
        /// tab with a shell-executed prompt and Ctrl+4 without, while 検索ワード is wired to
        /// 検索ToolStripMenuItem_Click_1.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            DockPanelSkin dockPanelSkin1 = new DockPanelSkin();
            AutoHideStripSkin autoHideStripSkin1 = new AutoHideStripSkin();
            DockPanelGradient dockPanelGradient1 = new DockPanelGradient();
            TabGradient tabGradient1 = new TabGradient();
            DockPaneStripSkin dockPaneStripSkin1 = new DockPaneStripSkin();
            DockPaneStripGradient dockPaneStripGradient1 = new DockPaneStripGradient();
            TabGradient tabGradient2 = new TabGradient();
            DockPanelGradient dockPanelGradient2 = new DockPanelGradient();
            TabGradient tabGradient3 = new TabGradient();
            DockPaneStripToolWindowGradient dockPaneStripToolWindowGradient1 = new DockPaneStripToolWindowGradient();
            TabGradient tabGradient4 = new TabGradient();
            TabGradient tabGradient5 = new TabGradient();
            DockPanelGradient dockPanelGradient3 = new DockPanelGradient();
            TabGradient tabGradient6 = new TabGradient();
            TabGradient tabGradient7 = new TabGradient();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProgramEditor));
            this.dockPanel1 = new DockPanel();
            this.toolStripContainer1 = new ToolStripContainer();
            this.toolStrip1 = new ToolStrip();
            this.toolStripDropDownButton1 = new ToolStripDropDownButton();
            this.タブの作成ToolStripMenuItem = new ToolStripMenuItem();
            this.開くToolStripMenuItem = new ToolStripMenuItem();
            this.保存ToolStripMenuItem = new ToolStripMenuItem();
            this.名前を付けて保存ToolStripMenuItem = new ToolStripMenuItem();
            this.toolStripDropDownButton3 = new ToolStripDropDownButton();
            this.コマンドラインテストプロンプトToolStripMenuItem = new ToolStripMenuItem();
            this.iRBテストToolStripMenuItem = new ToolStripMenuItem();
            this.iRBシンプルプロンプトテストToolStripMenuItem = new ToolStripMenuItem();
            this.コマンドラインでテストToolStripMenuItem = new ToolStripMenuItem();
            this.カレントコマンドプロンプトToolStripMenuItem = new ToolStripMenuItem();
            this.toolStripButton2 = new ToolStripDropDownButton();
            this.ファイルをSideGuardへアップロードToolStripMenuItem = new ToolStripMenuItem();
            this.sideGuardでファイルを確認ToolStripMenuItem = new ToolStripMenuItem();
            this.CheckHighlight_toActived = new Timer(this.components);
            this.toolStripDropDownButton2 = new ToolStripDropDownButton();
            this.検索ワードToolStripMenuItem = new ToolStripMenuItem();
            this.スライド検索ToolStripMenuItem = new ToolStripMenuItem();
            this.toolStripContainer1.ContentPanel.SuspendLayout();
            this.toolStripContainer1.TopToolStripPanel.SuspendLayout();
            this.toolStripContainer1.SuspendLayout();
            this.toolStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // dockPanel1
            // 
            this.dockPanel1.ActiveAutoHideContent = null;
            this.dockPanel1.AutoSize = true;
            this.dockPanel1.BackColor = Color.Silver;
            this.dockPanel1.BackgroundImageLayout = ImageLayout.Stretch;
            this.dockPanel1.Dock = DockStyle.Fill;
            this.dockPanel1.DockBackColor = Color.Silver;
            this.dockPanel1.DocumentStyle = DocumentStyle.DockingWindow;
            this.dockPanel1.Location = new Point(0, 0);
            this.dockPanel1.Name = "dockPanel1";
            this.dockPanel1.Size = new Size(442, 287);
            dockPanelGradient1.EndColor = SystemColors.ControlLight;
            dockPanelGradient1.StartColor = SystemColors.ControlLight;
            autoHideStripSkin1.DockStripGradient = dockPanelGradient1;
            tabGradient1.EndColor = SystemColors.Control;
            tabGradient1.StartColor = SystemColors.Control;
            tabGradient1.TextColor = SystemColors.ControlDarkDark;
            autoHideStripSkin1.TabGradient = tabGradient1;
            dockPanelSkin1.AutoHideStripSkin = autoHideStripSkin1;
            tabGradient2.EndColor = SystemColors.ControlLightLight;
            tabGradient2.StartColor = SystemColors.ControlLightLight;
            tabGradient2.TextColor = SystemColors.ControlText;
            dockPaneStripGradient1.ActiveTabGradient = tabGradient2;
            dockPanelGradient2.EndColor = SystemColors.Control;
            dockPanelGradient2.StartColor = SystemColors.Control;
            dockPaneStripGradient1.DockStripGradient = dockPanelGradient2;
            tabGradient3.EndColor = SystemColors.ControlLight;
            tabGradient3.StartColor = SystemColors.ControlLight;
            tabGradient3.TextColor = SystemColors.ControlText;
            dockPaneStripGradient1.InactiveTabGradient = tabGradient3;
            dockPaneStripSkin1.DocumentGradient = dockPaneStripGradient1;
            tabGradient4.EndColor = SystemColors.ActiveCaption;
            tabGradient4.LinearGradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            tabGradient4.StartColor = SystemColors.GradientActiveCaption;
            tabGradient4.TextColor = SystemColors.ActiveCaptionText;
            dockPaneStripToolWindowGradient1.ActiveCaptionGradient = tabGradient4;
            tabGradient5.EndColor = SystemColors.Control;
            tabGradient5.StartColor = SystemColors.Control;
            tabGradient5.TextColor = SystemColors.ControlText;
            dockPaneStripToolWindowGradient1.ActiveTabGradient = tabGradient5;
            dockPanelGradient3.EndColor = SystemColors.ControlLight;
            dockPanelGradient3.StartColor = SystemColors.ControlLight;
            dockPaneStripToolWindowGradient1.DockStripGradient = dockPanelGradient3;
            tabGradient6.EndColor = SystemColors.GradientInactiveCaption;
            tabGradient6.LinearGradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            tabGradient6.StartColor = SystemColors.GradientInactiveCaption;
            tabGradient6.TextColor = SystemColors.ControlText;
            dockPaneStripToolWindowGradient1.InactiveCaptionGradient = tabGradient6;
            tabGradient7.EndColor = Color.Transparent;
            tabGradient7.StartColor = Color.Transparent;
            tabGradient7.TextColor = SystemColors.ControlDarkDark;
            dockPaneStripToolWindowGradient1.InactiveTabGradient = tabGradient7;
            dockPaneStripSkin1.ToolWindowGradient = dockPaneStripToolWindowGradient1;
            dockPanelSkin1.DockPaneStripSkin = dockPaneStripSkin1;
            this.dockPanel1.Theme = new PlainTheme(dockPanelSkin1);
            this.dockPanel1.TabIndex = 5;
            // 
            // toolStripContainer1
            // 
            this.toolStripContainer1.ContentPanel.Controls.Add(this.dockPanel1);
            this.toolStripContainer1.ContentPanel.Size = new Size(442, 287);
            this.toolStripContainer1.Dock = DockStyle.Fill;
            this.toolStripContainer1.Location = new Point(0, 0);
            this.toolStripContainer1.Name = "toolStripContainer1";
            this.toolStripContainer1.Size = new Size(442, 312);
            this.toolStripContainer1.TabIndex = 6;
            this.toolStripContainer1.Text = "toolStripContainer1";
            this.toolStripContainer1.TopToolStripPanel.Controls.Add(this.toolStrip1);
            // 
            // toolStrip1
            // 
            this.toolStrip1.Dock = DockStyle.None;
            this.toolStrip1.Items.AddRange(new ToolStripItem[] {
            this.toolStripDropDownButton1,
            this.toolStripDropDownButton3,
            this.toolStripButton2,
            this.toolStripDropDownButton2});
            this.toolStrip1.Location = new Point(3, 0);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new Size(288, 25);
            this.toolStrip1.TabIndex = 0;
            // 
            // toolStripDropDownButton1
            // 
            this.toolStripDropDownButton1.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.toolStripDropDownButton1.DropDownItems.AddRange(new ToolStripItem[] {
            this.タブの作成ToolStripMenuItem,
            this.開くToolStripMenuItem,
            this.保存ToolStripMenuItem,
            this.名前を付けて保存ToolStripMenuItem});
            this.toolStripDropDownButton1.Image = ((Image)(resources.GetObject("toolStripDropDownButton1.Image")));
            this.toolStripDropDownButton1.ImageTransparentColor = Color.Magenta;
            this.toolStripDropDownButton1.Name = "toolStripDropDownButton1";
            this.toolStripDropDownButton1.Size = new Size(69, 22);
            this.toolStripDropDownButton1.Text = "ファイル";
            // 
            // タブの作成ToolStripMenuItem
            // 
            this.タブの作成ToolStripMenuItem.Name = "タブの作成ToolStripMenuItem";
            this.タブの作成ToolStripMenuItem.ShortcutKeys = ((Keys)((Keys.Control | Keys.T)));
            this.タブの作成ToolStripMenuItem.Size = new Size(256, 22);
            this.タブの作成ToolStripMenuItem.Text = "タブの作成";
            this.タブの作成ToolStripMenuItem.Click += new EventHandler(this.タブの作成ToolStripMenuItem_Click);
            // 
            // 開くToolStripMenuItem
            // 
            this.開くToolStripMenuItem.Name = "開くToolStripMenuItem";
            this.開くToolStripMenuItem.ShortcutKeys = ((Keys)((Keys.Control | Keys.O)));
            this.開くToolStripMenuItem.Size = new Size(256, 22);
            this.開くToolStripMenuItem.Text = "開く";
            this.開くToolStripMenuItem.Click += new EventHandler(this.開くToolStripMenuItem_Click);
            // 
            // 保存ToolStripMenuItem
            // 
            this.保存ToolStripMenuItem.Name = "保存ToolStripMenuItem";
            this.保存ToolStripMenuItem.ShortcutKeys = ((Keys)((Keys.Control | Keys.S)));
            this.保存ToolStripMenuItem.Size = new Size(256, 22);
            this.保存ToolStripMenuItem.Text = "保存";
            this.保存ToolStripMenuItem.Click += new EventHandler(this.保存ToolStripMenuItem_Click);
            // 
            // 名前を付けて保存ToolStripMenuItem
            // 
            this.名前を付けて保存ToolStripMenuItem.Name = "名前を付けて保存ToolStripMenuItem";
            this.名前を付けて保存ToolStripMenuItem.ShortcutKeys = ((Keys)(((Keys.Control | Keys.Shift) | Keys.S)));
            this.名前を付けて保存ToolStripMenuItem.Size = new Size(256, 22);
            this.名前を付けて保存ToolStripMenuItem.Text = "名前を付けて保存";
            this.名前を付けて保存ToolStripMenuItem.Click += new EventHandler(this.名前を付けて保存ToolStripMenuItem_Click);
            // 
            // toolStripDropDownButton3
            // 
            this.toolStripDropDownButton3.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.toolStripDropDownButton3.DropDownItems.AddRange(new ToolStripItem[] {
            this.コマンドラインテストプロンプトToolStripMenuItem,
            this.iRBテストToolStripMenuItem,
            this.iRBシンプルプロンプトテストToolStripMenuItem,
            this.コマンドラインでテストToolStripMenuItem,
            this.カレントコマンドプロンプトToolStripMenuItem});
            this.toolStripDropDownButton3.Image = ((Image)(resources.GetObject("toolStripDropDownButton3.Image")));
            this.toolStripDropDownButton3.ImageTransparentColor = Color.Magenta;
            this.toolStripDropDownButton3.Name = "toolStripDropDownButton3";
            this.toolStripDropDownButton3.Size = new Size(50, 22);
            this.toolStripDropDownButton3.Text = "Ruby";
            // 
            // コマンドラインテストプロンプトToolStripMenuItem
            // 
            this.コマンドラインテストプロンプトToolStripMenuItem.Name = "コマンドラインテストプロンプトToolStripMenuItem";
            this.コマンドラインテストプロンプトToolStripMenuItem.ShortcutKeys = ((Keys)((Keys.Control | Keys.R)));
            this.コマンドラインテストプロンプトToolStripMenuItem.Size = new Size(311, 22);
            this.コマンドラインテストプロンプトToolStripMenuItem.Text = "コマンドラインテスト（Debug）";
            this.コマンドラインテストプロンプトToolStripMenuItem.Click += new EventHandler(this.コマンドラインテストプロンプトToolStripMenuItem_Click);
            // 
            // iRBテストToolStripMenuItem
            // 
            this.iRBテストToolStripMenuItem.Name = "iRBテストToolStripMenuItem";
            this.iRBテストToolStripMenuItem.ShortcutKeys = ((Keys)((Keys.Control | Keys.D2)));
            this.iRBテストToolStripMenuItem.Size = new Size(311, 22);
            this.iRBテストToolStripMenuItem.Text = "IRBテスト";
            this.iRBテストToolStripMenuItem.Click += new EventHandler(this.iRBテストToolStripMenuItem_Click);
            // 
            // iRBシンプルプロンプトテストToolStripMenuItem
            // 
            this.iRBシンプルプロンプトテストToolStripMenuItem.Name = "iRBシンプルプロンプトテストToolStripMenuItem";
            this.iRBシンプルプロンプトテストToolStripMenuItem.ShortcutKeys = ((Keys)((Keys.Control | Keys.D3)));
            this.iRBシンプルプロンプトテストToolStripMenuItem.Size = new Size(311, 22);
            this.iRBシンプルプロンプトテストToolStripMenuItem.Text = "IRBシンプルプロンプトテスト";
            this.iRBシンプルプロンプトテストToolStripMenuItem.Click += new EventHandler(this.iRBシンプルプロンプトテストToolStripMenuItem_Click);
            // 
            // コマンドラインでテストToolStripMenuItem
            // 
            this.コマンドラインでテストToolStripMenuItem.Name = "コマンドラインでテストToolStripMenuItem";
            this.コマンドラインでテストToolStripMenuItem.ShortcutKeys = ((Keys)((Keys.Control | Keys.D4)));
            this.コマンドラインでテストToolStripMenuItem.Size = new Size(311, 22);
            this.コマンドラインでテストToolStripMenuItem.Text = "コマンドラインテスト（Release）";
            this.コマンドラインでテストToolStripMenuItem.Click += new EventHandler(this.コマンドラインでテストToolStripMenuItem_Click);
            // 
            // カレントコマンドプロンプトToolStripMenuItem
            // 
            this.カレントコマンドプロンプトToolStripMenuItem.Name = "カレントコマンドプロンプトToolStripMenuItem";
            this.カレントコマンドプロンプトToolStripMenuItem.ShortcutKeys = ((Keys)((Keys.Control | Keys.B)));
            this.カレントコマンドプロンプトToolStripMenuItem.Size = new Size(311, 22);
            this.カレントコマンドプロンプトToolStripMenuItem.Text = "カレントコマンドプロンプト";
            this.カレントコマンドプロンプトToolStripMenuItem.Click += new EventHandler(this.カレントコマンドプロンプトToolStripMenuItem_Click);
            // 
            // toolStripButton2
            // 
            this.toolStripButton2.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.toolStripButton2.DropDownItems.AddRange(new ToolStripItem[] {
            this.ファイルをSideGuardへアップロードToolStripMenuItem,
            this.sideGuardでファイルを確認ToolStripMenuItem});
            this.toolStripButton2.Image = ((Image)(resources.GetObject("toolStripButton2.Image")));
            this.toolStripButton2.ImageTransparentColor = Color.Magenta;
            this.toolStripButton2.Name = "toolStripButton2";
            this.toolStripButton2.Size = new Size(81, 22);
            this.toolStripButton2.Text = "SideGuard";
            // 
            // ファイルをSideGuardへアップロードToolStripMenuItem
            // 
            this.ファイルをSideGuardへアップロードToolStripMenuItem.Name = "ファイルをSideGuardへアップロードToolStripMenuItem";
            this.ファイルをSideGuardへアップロードToolStripMenuItem.ShortcutKeys = ((Keys)((Keys.Control | Keys.U)));
            this.ファイルをSideGuardへアップロードToolStripMenuItem.Size = new Size(328, 22);
            this.ファイルをSideGuardへアップロードToolStripMenuItem.Text = "ファイルをSideGuardへアップロード";
            this.ファイルをSideGuardへアップロードToolStripMenuItem.Click += new EventHandler(this.ファイルをSideGuardへアップロードToolStripMenuItem_Click);
            // 
            // sideGuardでファイルを確認ToolStripMenuItem
            // 
            this.sideGuardでファイルを確認ToolStripMenuItem.Name = "sideGuardでファイルを確認ToolStripMenuItem";
            this.sideGuardでファイルを確認ToolStripMenuItem.ShortcutKeys = ((Keys)(((Keys.Control | Keys.Shift) | Keys.U)));
            this.sideGuardでファイルを確認ToolStripMenuItem.Size = new Size(328, 22);
            this.sideGuardでファイルを確認ToolStripMenuItem.Text = "Index ofで確認";
            this.sideGuardでファイルを確認ToolStripMenuItem.Click += new EventHandler(this.sideGuardでファイルを確認ToolStripMenuItem_Click);
            // 
            // toolStripDropDownButton2
            // 
            this.toolStripDropDownButton2.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.toolStripDropDownButton2.DropDownItems.AddRange(new ToolStripItem[] {
            this.検索ワードToolStripMenuItem,
            this.スライド検索ToolStripMenuItem});
            this.toolStripDropDownButton2.Image = ((Image)(resources.GetObject("toolStripDropDownButton2.Image")));
            this.toolStripDropDownButton2.ImageTransparentColor = Color.Magenta;
            this.toolStripDropDownButton2.Name = "toolStripDropDownButton2";
            this.toolStripDropDownButton2.Size = new Size(45, 22);
            this.toolStripDropDownButton2.Text = "編集";
            // 
            // 検索ワードToolStripMenuItem
            // 
            this.検索ワードToolStripMenuItem.Name = "検索ワードToolStripMenuItem";
            this.検索ワードToolStripMenuItem.ShortcutKeys = ((Keys)((Keys.Control | Keys.F)));
            this.検索ワードToolStripMenuItem.Size = new Size(196, 22);
            this.検索ワードToolStripMenuItem.Text = "検索ワード";
            this.検索ワードToolStripMenuItem.Click += new EventHandler(this.検索ToolStripMenuItem_Click_1);
            // 
            // スライド検索ToolStripMenuItem
            // 
            this.スライド検索ToolStripMenuItem.Name = "スライド検索ToolStripMenuItem";
            this.スライド検索ToolStripMenuItem.ShortcutKeys = ((Keys)((Keys.Control | Keys.Q)));
            this.スライド検索ToolStripMenuItem.Size = new Size(196, 22);
            this.スライド検索ToolStripMenuItem.Text = "スライド検索";
            this.スライド検索ToolStripMenuItem.Click += new EventHandler(this.スライド検索ToolStripMenuItem_Click);
            // 
            // ProgramEditor
            // 
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(442, 312);
            this.Controls.Add(this.toolStripContainer1);
            this.Font = new Font("MS UI Gothic", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(128)));
            this.Name = "ProgramEditor";
            this.ShowIcon = false;
            this.Text = "プログラムエディタ";
            this.Load += new EventHandler(this.ProgramEditor_Load);
            this.FormClosing += new FormClosingEventHandler(this.ProgramEditor_FormClosing);
            this.toolStripContainer1.ContentPanel.ResumeLayout(false);
            this.toolStripContainer1.ContentPanel.PerformLayout();
            this.toolStripContainer1.TopToolStripPanel.ResumeLayout(false);
            this.toolStripContainer1.TopToolStripPanel.PerformLayout();
            this.toolStripContainer1.ResumeLayout(false);
            this.toolStripContainer1.PerformLayout();
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.ResumeLayout(false);

        }



    }
}
