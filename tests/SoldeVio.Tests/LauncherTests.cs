/*
 * Drives the launcher's main form and its stored settings from end to end, running small Ruby
 * scripts that each leave a marker file so a test can check that a run happened. The static
 * constructor points XDG_DATA_HOME at a fresh temp folder and moves into stubs/soldevio before any
 * test runs. Each test instance then clears Program.args and the stored settings before Start
 * builds a form. Get and Call reach private controls and handlers by reflection, and WaitFor pumps
 * the message loop so later process results can arrive. Tests run one at a time because they share
 * the current folder, the environment and the Setting statics.
 */
using System;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using SoldeVio.Properties;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SoldeVio.Tests
{
    /// <summary>
    /// xUnit makes a new instance for each test, so the constructor runs before every test and
    /// Dispose after it, closing the form that Start built, if any.
    /// </summary>
    public class LauncherTests : IDisposable
    {
        /// <summary>
        /// A Guid makes this one folder unique to the run; it holds the scripts, markers and XML
        /// files of every test and is never deleted here.
        /// </summary>
        static readonly string temp = Path.Combine(Path.GetTempPath(), "soldevio-tests-" + Guid.NewGuid().ToString("N"));

        // Settings go to a temp XDG_DATA_HOME; the launcher runs from the README's start folder
        // (stubs/soldevio: mll.xml and the exec_ruby.bat stand-in), captured when Launcher loads.
        static LauncherTests()
        {
            Directory.CreateDirectory(temp);
            // This is set before anything loads settings, so everything persisted during the tests
            // lands under temp.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", temp);
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            // Walks up from the output folder until a folder holding stubs appears; at the root
            // GetDirectoryName returns null and Path.Combine then throws, which ends the
            // constructor with an exception.
            while (!Directory.Exists(Path.Combine(dir, "stubs")))
                dir = Path.GetDirectoryName(dir);
            Directory.SetCurrentDirectory(Path.Combine(dir, "stubs", "soldevio"));
        }

        /// <summary>
        /// Set only by Start; it stays null in tests that never build a form, and Dispose allows
        /// for that.
        /// </summary>
        main_form form;

        public LauncherTests()
        {
            // Resetting Settings.Default and then calling Setting.load keeps one test's saved
            // changes out of the next test.
            Program.args = new string[0];
            Settings.Default.Reset();
            Setting.load();
        }

        public void Dispose()
        {
            if (form != null) form.Dispose();
        }

        static T Get<T>(object o, string name)
        {
            // A wrong field name makes GetField return null and throws NullReferenceException; a
            // wrong T throws InvalidCastException.
            return (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
        }

        static void Call(object o, string name)
        {
            // Fires a private handler as a click would, passing the object as sender, so the
            // handler must take (object, EventArgs).
            o.GetType().GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(o, new object[] { o, EventArgs.Empty });
        }

        // A script that writes its name to a marker file and exits with code.
        static string Script(string name, int code)
        {
            string path = Path.Combine(temp, name + ".rb");
            // For name "a" and code 0 this writes temp/a.rb, which writes 'a' to temp/a.rb.out and
            // then exits 0; the marker is always the script path plus ".out".
            File.WriteAllText(path, string.Format("File.write('{0}', '{1}')\nexit {2}\n", path + ".out", name, code));
            return path;
        }

        static void WaitFor(Func<bool> done)
        {
            // Polls up to 200 times, 50 ms apart, which is about 10 seconds, pumping messages each
            // round; the final assert fails the test if done is still false.
            for (int i = 0; i < 200 && !done(); i++)
            {
                Application.DoEvents();
                Thread.Sleep(50);
            }
            Assert.True(done());
        }

        main_form Start(params string[] args)
        {
            // The args must be set before main_form is built, and Show triggers the start-up work,
            // such as running the main script or an app XML.
            Program.args = args;
            form = new main_form();
            form.Show();
            return form;
        }

        // Closes the next message box the code under test shows.
        static void DismissMessageBox()
        {
            // This must be armed before the call that shows the box, because the box blocks the
            // test thread; the timer ticks inside that box's message loop every 200 ms, closes the
            // first form whose type name contains MessageBox, and then stops.
            var timer = new System.Windows.Forms.Timer { Interval = 200 };
            timer.Tick += delegate
            {
                foreach (Form f in Application.OpenForms)
                    if (f.GetType().Name.Contains("MessageBox")) { timer.Stop(); f.Close(); return; }
            };
            timer.Start();
        }

        [Fact]
        public void RunsScriptsInThrowAndConsoleModeNewestFirstInHistory()
        {
            Start();
            ListBox history = Get<ListBox>(form, "history_box");
            string a = Script("a", 0), b = Script("b", 3);

            Setting.throw_mode = true;
            Assert.True(form.launch(a));
            // In throw mode launch returns before the script has finished, so the marker is polled
            // for.
            WaitFor(() => File.Exists(a + ".out"));

            Setting.throw_mode = false;
            Assert.True(form.launch(b));
            // In console mode the marker already exists when launch returns, but the exit-code
            // label only shows "3" after events are pumped.
            Assert.True(File.Exists(b + ".out"));
            WaitFor(() => Get<Label>(form, "exitCodeLabel").Text == "3");

            // Launching a again moves it to the front instead of adding a duplicate, so the
            // history reads a, b with a count of 2.
            Assert.True(form.launch(a));
            Assert.Equal(new object[] { a, b }, new[] { history.Items[0], history.Items[1] });
            Assert.Equal(2, history.Items.Count);
            Assert.False(Launcher.is_ruby_file("a.xml"));
        }

        [Fact]
        public void RerunTakesSelectedHistoryEntryAndDropsMissingFile()
        {
            Start();
            ListBox history = Get<ListBox>(form, "history_box");
            string a = Script("rerun", 0);
            string missing = Path.Combine(temp, "missing.rb");
            // Added straight to the list box; with a the only entry, the rerun handler runs it.
            history.Items.Add(a);

            Call(form, "re_exec_btn_Click");
            Assert.True(File.Exists(a + ".out"));

            // Putting the missing file on top makes it the one rerun; the handler shows a message
            // box, which the armed timer closes, and then drops the entry, leaving only a.
            history.Items.Insert(0, missing);
            DismissMessageBox();
            Call(form, "re_exec_btn_Click");
            Assert.Equal(new object[] { a }, new[] { history.Items[0] });
            Assert.Single(history.Items);
        }

        [Fact]
        public void AppXmlArgumentAppliesForOneRunOnly()
        {
            string script = Script("app", 0);
            string xml = Path.Combine(temp, "app.xml");
            // With start_and_run set to yes, showing the form runs the named script; afterwards
            // the persisted mainrb_path and start_and_run are unchanged.
            File.WriteAllText(xml, "<mll_setting><mainrb_path>" + script + "</mainrb_path><start_and_run>yes</start_and_run></mll_setting>");
            string mainrb = Setting.mainrb_path;

            Start(xml);

            Assert.True(File.Exists(script + ".out"));
            Assert.Equal(mainrb, Setting.mainrb_path);
            Assert.False(Setting.start_and_run);
        }

        [Fact]
        public void LoadFromXmlRejectsInvalidFilesWithoutChangingSettings()
        {
            string bad = Path.Combine(temp, "bad.xml"), other = Path.Combine(temp, "other.xml");
            File.WriteAllText(bad, "<mll_setting><ruby_dir>x</ruby_dir><unknown>1</unknown></mll_setting>");
            File.WriteAllText(other, "<other><ruby_dir>x</ruby_dir></other>");
            string ruby = Setting.ruby_dir;

            // The rejected files are an unknown element, a wrong root, a missing file and a file
            // locked with FileShare.None; each returns false, and ruby_dir stays as it was even
            // though bad.xml starts with a valid ruby_dir.
            Assert.False(Setting.load_from_xml(bad));
            Assert.False(Setting.load_from_xml(other));
            Assert.False(Setting.load_from_xml(Path.Combine(temp, "none.xml")));
            string locked = Path.Combine(temp, "locked.xml");
            File.WriteAllText(locked, "<mll_setting><ruby_dir>x</ruby_dir></mll_setting>");
            using (new FileStream(locked, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
                Assert.False(Setting.load_from_xml(locked));
            Assert.Equal(ruby, Setting.ruby_dir);
        }

        [Fact]
        public void SaveToXmlThenLoadFromXmlRestoresSettings()
        {
            string path = Path.Combine(temp, "export.xml");
            Setting.work_dir = "/tmp";
            Setting.throw_mode = true;
            Assert.True(Setting.save_to_xml(path));

            Setting.work_dir = "./";
            Setting.throw_mode = false;
            Assert.True(Setting.load_from_xml(path));
            Assert.Equal("/tmp", Setting.work_dir);
            Assert.True(Setting.throw_mode);
            // A file in a folder that does not exist makes save_to_xml return false rather than
            // throw.
            Assert.False(Setting.save_to_xml(Path.Combine(temp, "no", "dir.xml")));
        }

        [Fact]
        public void SettingsHistoryAndAppsSurviveSaveAndRestart()
        {
            string dir = Path.Combine(temp, "game");
            Setting.history.Clear();
            Setting.history.AddRange(new[] { "a.rb", "b.rb" });
            Setting.entried_apps.Add(Setting.xml_path(dir));
            Setting.save();

            // Overwriting these in-memory values after save still loads a, b and the registered
            // app, so load reads what save wrote rather than these properties.
            Settings.Default.histories = "x;;y;";
            Settings.Default.entried_apps = null;
            Setting.load();

            Assert.Equal(new[] { "a.rb", "b.rb" }, new[] { Setting.history[0], Setting.history[1] });
            Assert.Equal(2, Setting.history.Count);
            Assert.True(Setting.is_entried_app_xml(dir));
            Assert.False(Setting.is_entried_app_xml(temp));
            Assert.Equal(dir + Path.DirectorySeparatorChar + "dorvalia_app.xml", Setting.xml_path(dir));
            // A setting still at its default keeps it (Mono would write it empty).
            Assert.Equal("cmd", Setting.console_command);
        }

        [Fact]
        public void LeavingByTheMenuKeepsTheAppWindowShown()
        {
            Start();
            Assert.True(Setting.view_app_window);
            // Closing through this menu handler must not store view_app_window as false; reloading
            // still reads true.
            Call(form, "終了XToolStripMenuItem_Click");

            Setting.load();
            Assert.True(Setting.view_app_window);
        }

        [Fact]
        public void EntryOfARegisteredAppAddsNothingAndKeepsHistory()
        {
            string dir = Path.Combine(temp, "entried");
            Directory.CreateDirectory(dir);
            File.WriteAllText(Setting.xml_path(dir), "<mll_setting/>");
            Setting.entried_apps.Add(Setting.xml_path(dir));
            Setting.history.Add("kept.rb");
            Setting.save();

            // "-e" with a folder whose app XML is already registered leaves exactly one entry and
            // keeps the history.
            Start("-e", dir);

            Setting.load();
            Assert.Single(Setting.entried_apps);
            Assert.Equal(new[] { "kept.rb" }, new[] { Setting.history[0] });
        }

        [Fact]
        public void MainScriptThatFailsLeavesTheLauncherOpenWithItsCode()
        {
            Setting.mainrb_path = Script("main", 2);
            // The main script also becomes nothrow_file_path; it exits 2, and the form must stay
            // open and Normal, with the label showing that code.
            Setting.nothrow_file_path = Setting.mainrb_path;
            Setting.save();

            Start();

            Assert.True(File.Exists(Setting.mainrb_path + ".out"));
            Assert.False(form.IsDisposed);
            Assert.Equal(FormWindowState.Normal, form.WindowState);
            Assert.Equal("2", Get<Label>(form, "exitCodeLabel").Text);
        }

        [Fact]
        public void PreloadFileInTheStartFolderRunsItsScriptAfterTheFolderChanged()
        {
            string script = Script("preloaded", 2);
            string start = Directory.GetCurrentDirectory();
            // The preload path is relative, so it names a file in the start folder; the file's
            // single line is the path of the script to run.
            Setting.preload_path = "preload-" + Guid.NewGuid().ToString("N") + ".rb";
            Setting.nothrow_file_path = script;
            Setting.save();
            File.WriteAllText(Setting.preload_path, script + "\n");
            try
            {
                // As after a file dialog: the current folder is no longer the start folder.
                Directory.SetCurrentDirectory(temp);
                DismissMessageBox();
                Start();
                Assert.True(File.Exists(script + ".out"));
            }
            finally
            {
                // Restores the start folder and removes the preload file, so later tests still
                // find mll.xml and no leftover preload.
                Directory.SetCurrentDirectory(start);
                File.Delete(Setting.preload_path);
            }
        }

        [Fact]
        public void UnknownOptionExitsWithoutRunningTheMainScript()
        {
            Setting.mainrb_path = Script("bogus", 0);
            Setting.nothrow_file_path = Setting.mainrb_path;
            Setting.save();

            Start("--bogus");

            // The form is still shown, but the unknown option stops the main script before it can
            // write its marker.
            Assert.False(File.Exists(Setting.mainrb_path + ".out"));
        }

        [Fact]
        public void ScriptGivenByARelativePathWithAFolderRuns()
        {
            Start();
            // A folder in the start folder, as in `SoldeVio.exe scripts/hello.rb`.
            string dir = "scripts-" + Guid.NewGuid().ToString("N");
            Directory.CreateDirectory(dir);
            try
            {
                File.WriteAllText(dir + "/hello.rb", "File.write('hello.out', 'hello')\n");
                Assert.True(form.launch(dir + "/hello.rb"));
                // The script writes hello.out relative to its working folder, so the marker
                // appearing inside dir shows the script ran with its own folder as the working
                // folder.
                Assert.True(File.Exists(dir + "/hello.out"));
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }
    }
}
