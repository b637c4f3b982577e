/*
 * Drives the program editor through a real Form1, calling its menu handlers by reflection with
 * null arguments. Modal dialogs are answered by a timer that AnswerDialog starts before the call
 * that opens them, since that call blocks until the dialog closes. WaitFor keeps the message loop
 * running while it polls for files or processes. The static constructor puts the stubs directory
 * first on PATH, so console, script and upload runs find the programs there. Each test gets a
 * fresh form and temporary directory, and Dispose stops the timer, ends tracked consoles and marks
 * tabs saved so closing the form asks nothing.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PrimesG.Tests
{
    public class ProgramEditorTests : IDisposable
    {
        static readonly string stubs;
        readonly string temp = Path.Combine(Path.GetTempPath(), "primesg-tests-" + Guid.NewGuid().ToString("N"));
        readonly Form1 form;
        System.Windows.Forms.Timer answering;
        ProgramEditor editor { get { return form.programEditor; } }

        // The cmd stand-in and Debian's ruby are found through PATH.
        static ProgramEditorTests()
        {
            // Walks up from the output directory to the nearest ancestor that holds a stubs
            // folder.
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (!Directory.Exists(Path.Combine(dir, "stubs")))
                dir = Path.GetDirectoryName(dir);
            stubs = Path.Combine(dir, "stubs");
            // PATH entries are joined with ':' as on Unix, and stubs goes first so its programs
            // are found before system ones.
            Environment.SetEnvironmentVariable("PATH", stubs + ":" + Environment.GetEnvironmentVariable("PATH"));
        }

        public ProgramEditorTests()
        {
            Directory.CreateDirectory(temp);
            form = new Form1();
            // Showing the form and pumping events once lets it finish loading before a test
            // touches the editor.
            form.Show();
            Application.DoEvents();
        }

        public void Dispose()
        {
            // A timer still waiting for a dialog that never opened could otherwise close a dialog
            // in the next test.
            if (answering != null) answering.Stop();
            editor.DeleteCmdProcess();
            // With every tab marked saved, closing the form doesn't prompt about unsaved changes.
            foreach (SuperRich tab in editor.superrich) tab.Saved = true;
            form.Close();
            form.Dispose();
        }

        static void Call(object o, string name)
        {
            // Handlers take a sender and event args, so both are passed as null.
            o.GetType().GetMethod(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).Invoke(o, new object[] { null, null });
        }

        static void WaitFor(Func<bool> done)
        {
            // Up to 200 rounds of 50 ms, about 10 seconds, pumping events so the form keeps
            // working; the last assert fails the test if the condition never held.
            for (int i = 0; i < 200 && !done(); i++)
            {
                Application.DoEvents();
                Thread.Sleep(50);
            }
            Assert.True(done());
        }

        // Closes the next modal dialog (a message box); with text, answers a file dialog with that
        // file name; with a button, presses it first and closes the dialog after it. Returns a flag
        // that turns true once a dialog was met.
        Func<bool> AnswerDialog(string text = null, string button = null)
        {
            bool met = false;
            // The timer is kept in answering so Dispose can stop it.
            var timer = answering = new System.Windows.Forms.Timer { Interval = 300 };
            timer.Tick += delegate
            {
                foreach (Form f in Application.OpenForms)
                {
                    // Only modal forms count, which skips the main form.
                    if (!f.Modal) continue;
                    met = true;
                    foreach (Control c in Descendants(f))
                        if (c is Button && c.Text == button) { button = null; ((Button)c).PerformClick(); return; }
                    // The timer stops before the dialog is handled, so each call deals with one
                    // dialog after any button press.
                    timer.Stop();
                    if (text == null) { f.Close(); return; }
                    foreach (Control c in Descendants(f))
                        if (c is ComboBox && ((ComboBox)c).DropDownStyle != ComboBoxStyle.DropDownList) c.Text = text;
                    ((Button)f.AcceptButton).PerformClick();
                    return;
                }
            };
            timer.Start();
            return () => met;
        }

        static System.Collections.Generic.IEnumerable<Control> Descendants(Control parent)
        {
            foreach (Control c in parent.Controls)
            {
                yield return c;
                // Yields every control below parent, depth first.
                foreach (Control d in Descendants(c)) yield return d;
            }
        }

        SuperRich Active
        {
            // The tab that its dock pane shows as the active content.
            get { return editor.superrich.Find(t => t.Pane.ActiveContent == t); }
        }

        [Fact]
        public void StartsWithOneUntitledTabAndClosedPaneShowsAgain()
        {
            Assert.Single(editor.superrich);
            Assert.Equal("無題", editor.superrich[0].Text);
            // A new form registers itself as the static Form1 instance.
            Assert.Same(Form1._form1Instance, form);

            // Closing the editor only hides it; showing it again brings it back, still with one
            // tab.
            editor.Close();
            Assert.False(editor.Visible);
            form.ShowProgramEditor();
            Assert.True(editor.Visible);
            Assert.Single(editor.superrich);
        }

        [Fact]
        public void OpenEditSaveAndSaveAsKeepUtf8WithoutBom()
        {
            string path = Path.Combine(temp, "a.rb"), copy = Path.Combine(temp, "b.rb");
            // Written without a byte order mark, which the save must keep.
            File.WriteAllText(path, "puts 'あ'\n", new UTF8Encoding(false));

            // The answer is set up first because the handler's open dialog blocks until the timer
            // fills in the path.
            AnswerDialog(path);
            Call(editor, "開くToolStripMenuItem_Click");
            Assert.Equal("a.rb", Active.Text);
            Assert.Equal("puts 'あ'\n", Active.superRichTextBox1.Text);
            // A freshly opened file counts as saved, and editing its text clears Saved.
            Assert.True(Active.Saved);

            Active.superRichTextBox1.Text = "puts 'い'\n";
            Assert.False(Active.Saved);
            // SaveFile writes back to the tab's own path without a BOM and reports that path in
            // the status bar.
            Assert.True(editor.SaveFile());
            Assert.Equal(new UTF8Encoding(false).GetBytes("puts 'い'\n"), File.ReadAllBytes(path));
            Assert.Equal(path + "が保存されました", form.toolStripStatus.Text);

            // Save as moves the tab's title and FileName to the new file.
            AnswerDialog(copy);
            Call(editor, "名前を付けて保存ToolStripMenuItem_Click");
            Assert.Equal("b.rb", Active.Text);
            Assert.Equal(copy, Active.FileName);
            Assert.Equal("puts 'い'\n", File.ReadAllText(copy));
        }

        [Fact]
        public void SaveCheckAsksForUnsavedTabsAndClosedTabsAreNotAskedOnExit()
        {
            // False means nothing stops closing: with no unsaved tab, no prompt appears.
            Assert.False(editor.SaveCheck());
            editor.superrich[0].superRichTextBox1.Text = "x";
            Func<bool> asked = AnswerDialog();
            // Closing the prompt without pressing a button still stops closing, and the flag shows
            // the prompt appeared.
            Assert.True(editor.SaveCheck());
            Assert.True(asked());
            // Yes, then the untitled tab's save dialog is cancelled: closing stops.
            AnswerDialog(null, "Yes");
            Assert.True(editor.SaveCheck());
            // The tab stays unsaved because its save was cancelled.
            Assert.False(editor.superrich[0].Saved);

            // A second tab gets unsaved text and is closed; with the first marked saved, closing
            // the form must not prompt about the closed tab.
            Call(editor, "タブの作成ToolStripMenuItem_Click");
            Assert.Equal(2, editor.superrich.Count);
            editor.superrich[1].superRichTextBox1.Text = "y";
            editor.superrich[1].Close();
            editor.superrich[0].Saved = true;
            asked = AnswerDialog();
            form.Close();
            Assert.False(asked());
            Assert.True(form.IsDisposed);
            Assert.Single(editor.superrich);
        }

        [Fact]
        public void ColorSetUsesSystemFileColours()
        {
            // Only the background's red and the text's blue are changed; the expected colours show
            // the other components at 255 for the background and 0 for the text.
            form.systemfile.backcolorR = "10";
            form.systemfile.forecolorB = "200";
            editor.ColorSet();
            Assert.Equal(System.Drawing.Color.FromArgb(10, 255, 255), editor.superrich[0].superRichTextBox1.BackColor);
            Assert.Equal(System.Drawing.Color.FromArgb(0, 0, 200), editor.superrich[0].superRichTextBox1.ForeColor);

            // A non-numeric component makes ColorSet throw FormatException.
            form.systemfile.backcolorG = "red";
            Assert.Throws<FormatException>(() => editor.ColorSet());
        }

        [Fact]
        public void SlideSearchStepsThroughMatchesThenEnds()
        {
            var box = editor.superrich[0].superRichTextBox1;
            box.Text = "ab xx ab";
            box.Select(0, 0);
            // The search dialog is a private static field, read by reflection; setting Searching
            // and the tab index makes the editor act as if a search had started from it.
            var search = (Search)typeof(ProgramEditor).GetField("search", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            search.textBox1.Text = "ab";
            search.Searching = true;
            search.superrichIndex = 0;

            // The first step selects the match at 0 and the second the one at 6; a third finds no
            // more and shows a message box.
            Call(editor, "スライド検索ToolStripMenuItem_Click");
            Assert.Equal(0, box.SelectionStart);
            Call(editor, "スライド検索ToolStripMenuItem_Click");
            Assert.Equal(6, box.SelectionStart);
            Assert.Equal(2, box.SelectionLength);
            Func<bool> ended = AnswerDialog();
            Call(editor, "スライド検索ToolStripMenuItem_Click");
            Assert.True(ended());
        }

        [Fact]
        public void GameRunsStartPointAndEndStopsIt()
        {
            string marker = Path.Combine(temp, "game.out");
            string game = Path.Combine(temp, "game.sh");
            // The script writes a marker and then replaces itself with a 60-second sleep, so the
            // same process is still running when End is called.
            File.WriteAllText(game, "#!/bin/sh\necho started > " + marker + "\nexec sleep 60\n");
            // The file is started directly, so it must be executable.
            Process.Start("chmod", "+x " + game).WaitForExit();
            form.setting.StartPoint = game;

            var screen = new GameScreen();
            // Run returns 0 once the start point has started.
            Assert.Equal(0, screen.Run());
            WaitFor(() => File.Exists(marker));
            screen.End();
            // The started process sits in the private pEXE field; End must make it exit.
            var process = (Process)typeof(GameScreen).GetField("pEXE", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(screen);
            WaitFor(() => process.HasExited);

            // A start point that can't be run: a message, and Run says it failed.
            form.setting.StartPoint = Path.Combine(temp, "none");
            Func<bool> told = AnswerDialog();
            Assert.Equal(1, new GameScreen().Run());
            Assert.True(told());
        }

        [Fact]
        public void ReleaseAndDebugRunTheTabInTrackedConsoles()
        {
            form.systemfile.NomiyakoPack = true;
            string script = Path.Combine(temp, "run.rb");
            Active.FileName = script;
            // The script writes a file named after itself plus its argument count, so run.rb.1
            // shows a run with one argument.
            Active.superRichTextBox1.Text = "File.write(__FILE__ + '.' + ARGV.size.to_s, 'ok')\n";

            // Running from the menu saves the tab first and then starts a console that the editor
            // tracks.
            Call(editor, "コマンドラインでテストToolStripMenuItem_Click");
            WaitFor(() => File.Exists(script + ".1"));
            Assert.Equal(script + "が保存されました(自動セーブ)", form.toolStripStatus.Text);
            // Deleting the marker lets the second run be told apart from the first.
            File.Delete(script + ".1");
            Call(editor, "コマンドラインテストプロンプトToolStripMenuItem_Click");
            WaitFor(() => File.Exists(script + ".1"));

            Assert.Equal(2, editor.cmdProcess.Count);
            var consoles = editor.cmdProcess.ToArray();
            Assert.False(consoles[0].HasExited);
            // Process objects fetched by id are watched, because DeleteCmdProcess takes the
            // tracked ones out of the list.
            Process[] watched = { Process.GetProcessById(consoles[0].Id), Process.GetProcessById(consoles[1].Id) };
            editor.DeleteCmdProcess();
            Assert.Empty(editor.cmdProcess);
            WaitFor(() => watched[0].HasExited && watched[1].HasExited);
        }

        [Fact]
        public void UploadStoresFileOnSideGuardOrSaysItFailed()
        {
            // Binding to port 0 gets a free port; stopping the listener at once leaves nothing
            // there for the first upload.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            string store = Path.Combine(temp, "store");
            string file = Path.Combine(temp, "up.rb");
            File.WriteAllText(file, "puts 1\n");
            Active.FileName = file;
            form.setting.SideGuard = "http://127.0.0.1:" + port + "/";

            Call(editor, "ファイルをSideGuardへアップロードToolStripMenuItem_Click");
            // With no server listening, the upload fails and the status bar shows the failure
            // text.
            Assert.Equal("SideGuard:[アップロード失敗!! SideGuardのパスを確認してください。] ", form.toolStripStatus.Text);

            // The server script from stubs listens on that port and stores uploads in store.
            var server = Process.Start(new ProcessStartInfo("python3", string.Format("\"{0}\" {1} \"{2}\"", Path.Combine(stubs, "sideguard", "server.py"), port, store)) { UseShellExecute = false });
            try
            {
                // Polls until the server answers a GET at the SideGuard address.
                WaitFor(() => { try { new WebClient().DownloadString(form.setting.SideGuard); return true; } catch (WebException) { return false; } });
                Call(editor, "ファイルをSideGuardへアップロードToolStripMenuItem_Click");
                // On success the status bar shows the completion text with the file path, and the
                // server stored the same contents under the file's name.
                Assert.Equal("SideGuard:[アップロード完了] " + file, form.toolStripStatus.Text);
                Assert.Equal("puts 1\n", File.ReadAllText(Path.Combine(store, "up.rb")));
            }
            finally
            {
                // The server is killed even when an assert fails.
                server.Kill();
            }
        }
    }
}
