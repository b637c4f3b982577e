/*
 * Wraps the generated Settings.Default store with static pass-through properties, and lets an
 * instance snapshot every setting into a separate Settings object and later copy it back. load
 * resets the store with Reload, overlays values from a schema-validated XML file (default
 * ./mll.xml), then splits the ";"-joined histories setting into one shared StringCollection. save
 * joins that collection back and persists the store, while save_to_xml fills an embedded sample
 * document with current values and writes it to disk. Static helpers build and test paths to
 * per-folder dorvalia_app.xml descriptor files.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Xml;
using System.Xml.Schema;
using System.Reflection;
using System.Collections.Specialized;
using System.Configuration;
using SoldeVio.Properties;

namespace SoldeVio {
    class Setting {
        private const string mll_filepath = "./mll.xml";
        public const string app_filename = "dorvalia_app.xml";
        /// <summary>
        /// Separate Settings instance used only as a snapshot holder; it is never saved itself.
        /// </summary>
        private Settings tmp_setting;
        /// <summary>
        /// The snapshot is taken here, so restore() without a later backup() returns every setting
        /// to its value at construction time.
        /// </summary>
        public Setting() {
            tmp_setting = new Settings();
            backup();
        }

        public void backup() {
            // Copies each property by name from the live store into the snapshot, covering bool,
            // string and collection settings alike.
            foreach (SettingsProperty prop in Settings.Default.Properties) {
                var name = prop.Name;
                tmp_setting[name] = Settings.Default[name];
            }
        }

        public void restore() {
            foreach (SettingsProperty prop in Settings.Default.Properties) {
                var name = prop.Name;
                // Writes the snapshot back into the live store in memory only; nothing reaches
                // disk until save() or save_to_xml is called.
                Settings.Default[name] = tmp_setting[name];
            }
        }

        /// <summary>
        /// Works only for string-typed settings: reading a bool setting such as "no_resume" fails
        /// the string cast with InvalidCastException.
        /// </summary>
        public string this[string param] {
            get { return (string)Settings.Default[param]; }
            set { Settings.Default[param] = value; }
        }

        public static bool no_resume {
            get { return Settings.Default.no_resume; }
            set { Settings.Default.no_resume = value; }
        }

        public static bool minimize {
            get { return Settings.Default.minimize; }
            set { Settings.Default.minimize = value; }
        }

        public static bool throw_mode {
            get { return Settings.Default.throw_mode; }
            set { Settings.Default.throw_mode = value; }
        }

        public static string work_dir {
            get { return Settings.Default.work_dir; }
            set { Settings.Default.work_dir = value; }
        }
        public static string ruby_dir {
            get { return Settings.Default.ruby_dir; }
            set { Settings.Default.ruby_dir = value; }
        }
        public static string irb_dir {
            get { return Settings.Default.irb_dir; }
            set { Settings.Default.irb_dir = value; }
        }
        public static string preload_path {
            get { return Settings.Default.preload_path; }
            set { Settings.Default.preload_path = value; }
        }
        /// <summary>
        /// Maps to the setting named nothrow_mode_path, so XML element and setting names follow
        /// that spelling, not this property's.
        /// </summary>
        public static string nothrow_file_path {
            get { return Settings.Default.nothrow_mode_path; }
            set { Settings.Default.nothrow_mode_path = value; }
        }
        public static string mainrb_path {
            get { return Settings.Default.mainrb_path; }
            set { Settings.Default.mainrb_path = value; }
        }
        public static string bgfile_path {
            get { return Settings.Default.bgfile_path; }
            set { Settings.Default.bgfile_path = value; }
        }
        public static string console_line {
            get { return Settings.Default.console_line; }
            set { Settings.Default.console_line = value; }
        }
        public static string console_command {
            get { return Settings.Default.console_command; }
            set { Settings.Default.console_command = value; }
        }
        public static string irb_param {
            get { return Settings.Default.irb_param; }
            set { Settings.Default.irb_param = value; }
        }

        public static string console_history {
            get { return Settings.Default.console_history; }
            set { Settings.Default.console_history = value; }
        }
        public static string command_history {
            get { return Settings.Default.command_history; }
            set { Settings.Default.command_history = value; }
        }
        public static string ruby_dir_history {
            get { return Settings.Default.ruby_dir_history; }
            set { Settings.Default.ruby_dir_history = value; }
        }
        public static string irb_dir_history {
            get { return Settings.Default.irb_dir_history; }
            set { Settings.Default.irb_dir_history = value; }
        }
        public static string work_dir_history {
            get { return Settings.Default.work_dir_history; }
            set { Settings.Default.work_dir_history = value; }
        }
        public static string preload_path_history {
            get { return Settings.Default.preload_path_history; }
            set { Settings.Default.preload_path_history = value; }
        }
        public static string nothrow_file_path_history {
            get { return Settings.Default.nothrow_mode_path_history; }
            set { Settings.Default.nothrow_mode_path_history = value; }
        }
        public static string mainrb_path_history {
            get { return Settings.Default.mainrb_path_history; }
            set { Settings.Default.mainrb_path_history = value; }
        }
        public static string bgfile_path_history {
            get { return Settings.Default.bgfile_path_history; }
            set { Settings.Default.bgfile_path_history = value; }
        }
        public static string irb_param_history {
            get { return Settings.Default.irb_param_history; }
            set {
                Settings.Default.irb_param_history = value;
            }
        }
        public static bool start_and_run {
            get { return Settings.Default.start_and_run; }
            set { Settings.Default.start_and_run = value; }
        }
        public static bool view_app_window {
            get { return Settings.Default.view_app_window; }
            set { Settings.Default.view_app_window = value; }
        }
        /// <summary>
        /// Lazily stores an empty collection in the store, so callers never see null and items they
        /// add are kept in the store's own instance.
        /// </summary>
        public static StringCollection entried_apps {
            get {
                if (Settings.Default.entried_apps == null)
                    Settings.Default.entried_apps = new StringCollection();
                return Settings.Default.entried_apps;
            }
            set { Settings.Default.entried_apps = value; }
        }

        /// <summary>
        /// Separator for the histories setting; load splits on it and save joins with the same ";".
        /// </summary>
        private static string[] seps = new string[] { ";" };
        /// <summary>
        /// Shared process-wide list, filled only by load(string) and written back only by save();
        /// changes in between live only in memory.
        /// </summary>
        private static StringCollection hist = new StringCollection();

        /// <summary>
        /// Returns the same instance every time, so callers edit the history list in place.
        /// </summary>
        public static StringCollection history {
            get {
                return hist;
            }
        }

        public static bool isExistBGFile() {
            return File.Exists(bgfile_path);
        }

        /// <summary>
        /// Child elements with these names are parsed as booleans by load_from_xml and written as
        /// "true"/"false" by save_to_xml; all other names are handled as strings.
        /// </summary>
        private static string[] bool_names = new string[]{
            "no_resume",
            "minimize",
            "throw_mode",
            "start_and_run",
        };

        /// <summary>
        /// Returns false when the file is missing, cannot be opened, fails parsing or schema
        /// validation, or lacks an mll_setting root; otherwise true.
        /// </summary>
        public static bool load_from_xml(string path) {
            if (!File.Exists(path)) 
                return false;

            var MyAssembly = Assembly.GetExecutingAssembly();
            // The schema is an embedded resource, so validation does not depend on any file beside
            // the executable.
            Stream schema_stream = MyAssembly.GetManifestResourceStream("SoldeVio.mll_setting.xsd");
            var xmltr = new XmlTextReader(schema_stream);
            var settings = new XmlReaderSettings();
            settings.Schemas.Add(null, xmltr);
            // With no ValidationEventHandler set, a schema violation throws during Load, and the
            // catch-all below turns it into a false result.
            settings.ValidationType = ValidationType.Schema;

            var doc = new XmlDocument();

            XmlReader r;
            try {
                r = XmlReader.Create(path, settings);
            } catch (Exception) {
                // The file exists but can't be opened, e.g. locked or access denied.
                xmltr.Close();
                return false;
            }
            try {
                // Every failure branch closes both the document reader and the schema reader
                // before returning false.
                doc.Load(r);
            } catch (DirectoryNotFoundException) {
                r.Close();
                xmltr.Close();
                return false;
            } catch (FileNotFoundException) {
                r.Close();
                xmltr.Close();
                return false;
            } catch (UnauthorizedAccessException) {
                r.Close();
                xmltr.Close();
                return false;
            } catch (XmlException) {
                r.Close();
                xmltr.Close();
                return false;
            } catch (NullReferenceException) {
                r.Close();
                xmltr.Close();
                return false;
            } catch (Exception) {
                r.Close();
                xmltr.Close();
                return false;
            }

            r.Close();
            xmltr.Close();
            XmlNode root = doc["mll_setting"];
            if (root == null)
                return false;

            // Each child element's name is used directly as the setting name, so element names
            // must match setting names exactly.
            foreach (XmlNode node in root.ChildNodes) {
              try {
                  if (Array.IndexOf(bool_names, node.Name) != -1) {
                      // Matching is exact and case-sensitive: "true" gives true, "false" gives
                      // false, and anything else, such as "True" or "", also gives true.
                      switch (node.InnerText) {
                          case "true":
                              Settings.Default[node.Name] = true;
                              break;
                          case "false":
                              Settings.Default[node.Name] = false;
                              break;
                          default:
                              Settings.Default[node.Name] = true;
                              break;
                      }
                  } else {
                      // Non-boolean settings receive the element text unchanged, including an
                      // empty string for an empty element.
                      Settings.Default[node.Name] = node.InnerText;
                  }
              } catch (NullReferenceException) {
              }
            }

            return true;
        }
        /// <summary>
        /// Builds its output from the embedded sample rather than from the existing file, so the
        /// written file has the sample's elements in the sample's order.
        /// </summary>
        public static bool save_to_xml(string path) {
            var MyAssembly = Assembly.GetExecutingAssembly();

            // stream for setting file
            Stream schema_stream = MyAssembly.GetManifestResourceStream("SoldeVio.mll_setting.xsd");
            var xmltr = new XmlTextReader(schema_stream);
            var settings = new XmlReaderSettings();
            settings.Schemas.Add(null, xmltr);
            settings.ValidationType = ValidationType.Schema;

            var doc = new XmlDocument();
            // load from sample xml
            Stream sample_stream = MyAssembly.GetManifestResourceStream("SoldeVio.mll_setting_sample.xml");

            // The sample is validated against the same schema; unlike the save step below, an
            // exception here is not caught and reaches the caller.
            XmlReader r = XmlReader.Create(sample_stream, settings);
            doc.Load(r);

            r.Close();
            xmltr.Close();
            XmlNode root = doc["mll_setting"];
            foreach (XmlNode node in root.ChildNodes) {
                try {
                    if (Array.IndexOf(bool_names, node.Name) != -1) {
                        // Lowercase "true"/"false" are exactly the strings load_from_xml reads
                        // back into the same values.
                        if ((bool)Settings.Default[node.Name])
                            node.InnerText = "true";
                        else
                            node.InnerText = "false";
                    } else {
                        node.InnerText = (string)Settings.Default[node.Name];
                    }
                } catch (NullReferenceException) {
                }
            }

            try {
                // Any exception while writing, including an unlisted type, yields false; an
                // existing file at path is overwritten.
                doc.Save(path);
            } catch (DirectoryNotFoundException) {
                return false;
            } catch (FileNotFoundException) {
                return false;
            } catch (UnauthorizedAccessException) {
                return false;
            } catch (XmlException) {
                return false;
            } catch (NullReferenceException) {
                return false;
            } catch (Exception) {
                return false;
            }

            return true;
        }

        /// <summary>
        /// The default path is relative, so it resolves against the process's current working
        /// directory.
        /// </summary>
        public static void load() {
            Setting.load(mll_filepath);
        }
        public static void load(string path) {
            // Reload discards unsaved in-memory changes first, so the XML overlays freshly
            // persisted values; the result of load_from_xml is ignored, so a missing or invalid
            // file leaves the persisted values in place.
            Settings.Default.Reload();
            Setting.load_from_xml(path);

            // Empty entries are dropped, e.g. "a;;b;" yields ["a", "b"].
            string[] h = Settings.Default.histories.Split(seps, StringSplitOptions.RemoveEmptyEntries);
            // Clear before AddRange replaces the list rather than appending to it.
            Setting.hist.Clear();
            Setting.hist.AddRange(h);
        }

        public static void save() {
            // Example: a history of {"a", "b"} is stored as "a;b"; an entry containing ";" comes
            // back as several entries on the next load.
            string[] h = new string[Setting.hist.Count];
            Setting.hist.CopyTo(h, 0);
            Settings.Default.histories = String.Join(";", h);
            // Persists through the settings provider, not to mll.xml; writing the XML file is the
            // separate job of save_to_xml.
            Settings.Default.Save();
        }

        /// <summary>
        /// Builds the path of a game folder's descriptor file, for example "C:\games\a" gives
        /// "C:\games\a\dorvalia_app.xml". A trailing separator on base_path doubles it.
        /// </summary>
        public static string xml_path(string base_path) {
            return base_path + Path.DirectorySeparatorChar + app_filename;
        }

        public static bool is_exist_app_xml_path(string base_path) {
            // Uses the same concatenation as xml_path, so a trailing separator on base_path gives
            // the same doubled-separator path.
            return File.Exists(base_path + Path.DirectorySeparatorChar + app_filename);
        }
        /// <summary>
        /// Builds the descriptor path from the folder and checks whether that exact string is in
        /// the registered list.
        /// </summary>
        public static bool is_entried_app_xml(string xdir) {
            var xml_path = Setting.xml_path(xdir);
            if (Setting.entried_apps == null) {
                Setting.entried_apps = new StringCollection();
                return false;
            }
            // Comparison is an exact string match, so "C:\games\a" and "C:\games\a\" produce
            // different paths and do not match each other.
            return Setting.entried_apps.Contains(xml_path);
        }

        public static bool is_dorvalia_app_xml(string path) {
            // Checks only the file name after the last separator; the comparison is
            // case-sensitive, so "Dorvalia_App.xml" does not match.
            return Path.GetFileName(path) == app_filename;
        }
    }
}
