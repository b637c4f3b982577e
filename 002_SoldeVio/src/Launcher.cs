/*
 * Starts Ruby scripts and an interactive Ruby console as child processes. Relative paths from
 * Setting are resolved against the directory that was current when the class was first used. The
 * static constructor records that directory, the OS platform and the full path of "./". Instance
 * constructors build a Process without starting it, so one of the start overloads must be called
 * afterwards. Script launches register themselves in one static slot, which can_create_process
 * checks and finalize clears.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.ComponentModel;

namespace SoldeVio {
    class Launcher {
        const string ruby_ext = ".rb";
        const string xml_ext = ".xml";

        const string cmd_exec_path = "cmd";

        /// <summary>
        /// Captured once in the static constructor, so later changes to the current directory do
        /// not change how exec_full_path resolves relative paths.
        /// </summary>
        static string
        starting_path = "";

        /// <summary>
        /// The process from the most recent script setup, or null. Only the script constructors
        /// fill it; the irb constructor does not.
        /// </summary>
        static Process
        now_execute_process = null;

        static PlatformID platform;
        /// <summary>
        /// exec_ruby.bat is looked up next to this path when throw mode is off.
        /// </summary>
        static string first_path;

        private Process process;
        private string message, rb_file_path;
        private bool force_minimum_flag;

        //拡張子が正しいか
        public static bool is_ruby_file(string path) {
            // Lower-casing first makes the check case-insensitive, so "Main.RB" matches.
            return Path.GetExtension(path.ToLower()) == ruby_ext;
        }

        //拡張子がxmlか
        public static bool is_xml_file(string path) {
            return Path.GetExtension(path.ToLower()) == xml_ext;
        }

        //ファイルが存在するかどうか
        public static bool exists_ruby_file(string path) {
            // True only when the file exists and also has the .rb extension.
            return File.Exists(Path.GetFullPath(path)) && is_ruby_file(path);
        }

        //ファイルが存在するかどうか
        public static bool exists_file(string path) {
            return File.Exists(Path.GetFullPath(path));
        }

        //rubyの実行ファイルは存在するか
        public static bool exists_exec_path() {
            return File.Exists(exec_full_path(Setting.ruby_dir));
        }

        //Irbの実行ファイルは存在するか
        public static bool exists_irb_path() {
            return File.Exists(exec_full_path(Setting.irb_dir));
        }

        //実行ファイル格納先は存在するか
        public static bool exists_work_dir() {
            return Directory.Exists(exec_full_path(Setting.work_dir));
        }

        //preload.rb は存在するか
        public static bool exists_preload_file() {
            return File.Exists(exec_full_path(Setting.preload_path));
        }

        //main.rb は存在するか
        public static bool exists_main_rb_path() {
            return File.Exists(exec_full_path(Setting.mainrb_path));
        }

        //プロセスを起動出来るか
        public static bool can_create_process() {
            return now_execute_process == null;
        }

        public static bool exist_no_throw_mode() {
            // Unlike the other checks, this resolves against the current directory rather than
            // starting_path.
            return File.Exists(Path.GetFullPath(Setting.nothrow_file_path));
        }

        //preloadrb内にある起動するファイル名を取得する
        public static string preload_file_path() {
            // Returns the first line of the preload file. It returns null when the file is missing
            // or access is denied, and ReadLine also yields null for an empty file. Other IO
            // errors are not caught.
            string read_line;
            FileStream file_stream;
            try {
                file_stream = File.Open(exec_full_path(Setting.preload_path), FileMode.Open);
            } catch (FileNotFoundException) {
                return null;
            } catch (UnauthorizedAccessException) {
                return null;
            }
            var stream_reader = new StreamReader(file_stream);
            // The finally block closes the reader and the stream even if reading throws.
            try {
                read_line = stream_reader.ReadLine();
            } finally {
                stream_reader.Close();
                file_stream.Close();
            }
            return read_line;
        }

        //rubyの実行ファイルのパス
        public static string exec_path {
            get {
                return exec_full_path(Setting.ruby_dir);
            }
        }

        //現在実行中のプロセスを取得
        public static Process executing_process {
            get {
                return now_execute_process;
            }
            set {
                now_execute_process = value;
            }
        }

        //main.rb のパス
        public static string main_rb_path {
            get{
                return exec_full_path(Setting.mainrb_path);
            }
        }

        //preload.rb のパス
        public static string preloadrb_path {
            get {
                return exec_full_path(Setting.preload_path);
            }
        }

        //仕事場のパス
        public static string work_dir {
            get {
                return exec_full_path(Setting.work_dir);
            }
        }

        //OS の型を取得
        public static PlatformID platform_os {
            get {
                return platform;
            }
        }

        /// <summary>
        /// Runs before the first use of Launcher, so starting_path and first_path reflect the
        /// current directory at that moment.
        /// </summary>
        static Launcher() {
            starting_path = Directory.GetCurrentDirectory();
            now_execute_process = null;
            platform = Environment.OSVersion.Platform;
            first_path = Path.GetFullPath("./");
        }

        /// <summary>
        /// Prepares the interactive console only; it is not registered as the executing process.
        /// </summary>
        public Launcher() {
            this.force_minimum_flag = false;
            this.setup_irb();
        }
        public Launcher(string path) {
            this.rb_file_path = exec_full_path(path);
            this.force_minimum_flag = false;
            this.setup();
        }
        public Launcher(string path, bool force_minimum) {
            this.rb_file_path = exec_full_path(path);
            this.force_minimum_flag = force_minimum;
            this.setup();
        }


        /// <summary>
        /// The working directory is the script's own folder. In throw mode Ruby runs directly with
        /// no window and redirected stdout and stderr. Otherwise the batch file is started through
        /// the shell in a visible window, with the Ruby path and the script path as quoted
        /// arguments.
        /// </summary>
        private void setup() {
            var work_dir = Path.GetDirectoryName(exec_full_path(this.rb_file_path));
            var process_info = new ProcessStartInfo();
            process_info.WorkingDirectory = work_dir;
            if (Setting.throw_mode) {
                process_info.FileName = exec_full_path(Setting.ruby_dir);
                process_info.Arguments = string.Format("\"{0}\"", this.rb_file_path);
                process_info.CreateNoWindow = true;
                process_info.UseShellExecute = false;
                process_info.RedirectStandardError = true;
                process_info.RedirectStandardOutput = true;
            } else {
                process_info.FileName = first_path + Path.DirectorySeparatorChar + "exec_ruby.bat";
                process_info.Arguments = string.Format("\"{0}\" \"{1}\"",exec_full_path(Setting.ruby_dir), this.rb_file_path);
                process_info.CreateNoWindow = false;
                process_info.UseShellExecute = true;
                process_info.RedirectStandardError = false;
                process_info.RedirectStandardOutput = false;
            }
            this.process = new Process();
            this.process.StartInfo = process_info;
            // Needed for the Exited handler passed to start(EventHandler) to fire.
            this.process.EnableRaisingEvents = true;
            // Registration happens here at construction, before the process is started.
            now_execute_process = process;
        }

        private void setup_irb() {
            var process_info = new ProcessStartInfo();
            process_info.FileName = Setting.console_command;
            // irb_param is a format string whose {0} receives the resolved irb path.
            process_info.Arguments = string.Format(Setting.irb_param, exec_full_path(Setting.irb_dir));
            process_info.WorkingDirectory = exec_full_path(Setting.work_dir);
            process_info.CreateNoWindow = false;
            process_info.UseShellExecute = true;
            process_info.RedirectStandardError = false;
            process_info.RedirectStandardOutput = false;
            this.process = new Process();
            this.process.StartInfo = process_info;
        }

        public void start() {
            this.process.Start();
        }

        /// <summary>
        /// Replaces the working directory and appends options after the existing arguments. For
        /// example, "\"C:\\a\\main.rb\"" plus "-v" becomes "\"C:\\a\\main.rb\" -v". Each call
        /// appends again to the same StartInfo.
        /// </summary>
        public void start(string work_dir, string options) {
            this.process.StartInfo.WorkingDirectory = exec_full_path(work_dir);
            this.process.StartInfo.Arguments += " " + options;
            this.process.Start();
        }

        /// <summary>
        /// The handler is attached before Start so an early exit is not missed. Only setup enables
        /// raising events, so on an irb launcher it never fires.
        /// </summary>
        public void start(System.EventHandler ev) {
            this.process.Exited += ev;
            this.process.Start();
        }

        /// <summary>
        /// Clears the previous message first and returns false with a new message when Kill fails.
        /// Win32Exception means the process could not be terminated, and InvalidOperationException
        /// means it has already exited. The static slot is left for finalize to clear.
        /// </summary>
        public bool stop() {
            this.message = "";
            if (this.process == null) return false;
            try {
                this.process.Kill();
                this.process.Dispose();
            } catch (Win32Exception) {
                this.message = "プロセスを終了できません\r\nプロセスが終了中の可能性があります";
                return false;
            } catch (InvalidOperationException) {
                this.message = "プロセスはすでに終了しています";
                return false;
            }
            return true;
        }

        /// <summary>
        /// Clears the static slot only if it holds this launcher's process, so another launcher's
        /// registration survives. When the slot is empty, nothing is disposed.
        /// </summary>
        public void finalize() {
            if (now_execute_process != null) {
                if (now_execute_process.Equals(this.process)) now_execute_process = null;
                this.process.Dispose();
                this.process = null;
            }
        }

        /// <summary>
        /// An already full path is returned unchanged. A path starting with a slash or backslash is
        /// resolved by Path.GetFullPath alone. Anything else is joined to starting_path, e.g.
        /// "C:\app" and "ruby\bin\ruby.exe" give "C:\app\ruby\bin\ruby.exe".
        /// </summary>
        private static string exec_full_path(string file_path) {
            if (file_path == Path.GetFullPath(file_path)) return file_path;
            if (file_path[0] == '\\' || file_path[0] == '/') return Path.GetFullPath(file_path);
            return Path.GetFullPath(Path.Combine(Launcher.starting_path, file_path));
        }

        public string error_message {
            get {
                return this.message;
            }
        }

        //コンソールを立ち上げる
        public static bool open_console() {
            var process_info = new ProcessStartInfo();
            process_info.FileName = Setting.console_command;
            process_info.Arguments = string.Format(Setting.console_line, Path.GetDirectoryName(exec_full_path(Setting.ruby_dir)));
            process_info.WorkingDirectory = Launcher.work_dir;
            process_info.CreateNoWindow = false;
            process_info.UseShellExecute = true;
            process_info.RedirectStandardError = false;
            process_info.RedirectStandardOutput = false;

            var process = new Process();
            process.StartInfo = process_info;
            try {
                process.Start();
            } catch (InvalidOperationException) {
                return false;
            } catch (System.ComponentModel.Win32Exception) {
                return false;
            }
            return true;
        }
    }
}
