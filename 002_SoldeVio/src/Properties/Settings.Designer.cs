namespace SoldeVio.Properties
{
	/// <summary>
	/// Generated from Settings.settings: the user settings that Setting reads and writes.
	/// </summary>
	internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase
	{
		private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

		public static Settings Default
		{
			get { return defaultInstance; }
		}

		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("False")]
		public bool no_resume
		{
			get { return ((bool)(this["no_resume"])); }
			set { this["no_resume"] = value; }
		}

		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("False")]
		public bool minimize
		{
			get { return ((bool)(this["minimize"])); }
			set { this["minimize"] = value; }
		}

		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("False")]
		public bool throw_mode
		{
			get { return ((bool)(this["throw_mode"])); }
			set { this["throw_mode"] = value; }
		}

		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("False")]
		public bool start_and_run
		{
			get { return ((bool)(this["start_and_run"])); }
			set { this["start_and_run"] = value; }
		}

		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("True")]
		public bool view_app_window
		{
			get { return ((bool)(this["view_app_window"])); }
			set { this["view_app_window"] = value; }
		}

		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("./")]
		public string work_dir
		{
			get { return ((string)(this["work_dir"])); }
			set { this["work_dir"] = value; }
		}

		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("./ruby/bin/ruby.exe")]
		public string ruby_dir
		{
			get { return ((string)(this["ruby_dir"])); }
			set { this["ruby_dir"] = value; }
		}

		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("./ruby/bin/irb.bat")]
		public string irb_dir
		{
			get { return ((string)(this["irb_dir"])); }
			set { this["irb_dir"] = value; }
		}

		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("./preload.rb")]
		public string preload_path
		{
			get { return ((string)(this["preload_path"])); }
			set { this["preload_path"] = value; }
		}

		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("./nothrow")]
		public string nothrow_mode_path
		{
			get { return ((string)(this["nothrow_mode_path"])); }
			set { this["nothrow_mode_path"] = value; }
		}

		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("./main.rb")]
		public string mainrb_path
		{
			get { return ((string)(this["mainrb_path"])); }
			set { this["mainrb_path"] = value; }
		}

		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("")]
		public string bgfile_path
		{
			get { return ((string)(this["bgfile_path"])); }
			set { this["bgfile_path"] = value; }
		}

		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("cmd")]
		public string console_command
		{
			get { return ((string)(this["console_command"])); }
			set { this["console_command"] = value; }
		}

		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("/K PATH {0};%PATH%")]
		public string console_line
		{
			get { return ((string)(this["console_line"])); }
			set { this["console_line"] = value; }
		}

		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("/K \"{0}\"")]
		public string irb_param
		{
			get { return ((string)(this["irb_param"])); }
			set { this["irb_param"] = value; }
		}

		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("")]
		public string histories
		{
			get { return ((string)(this["histories"])); }
			set { this["histories"] = value; }
		}

		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("")]
		public string console_history
		{
			get { return ((string)(this["console_history"])); }
			set { this["console_history"] = value; }
		}

		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("")]
		public string command_history
		{
			get { return ((string)(this["command_history"])); }
			set { this["command_history"] = value; }
		}

		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("")]
		public string ruby_dir_history
		{
			get { return ((string)(this["ruby_dir_history"])); }
			set { this["ruby_dir_history"] = value; }
		}

		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("")]
		public string irb_dir_history
		{
			get { return ((string)(this["irb_dir_history"])); }
			set { this["irb_dir_history"] = value; }
		}

		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("")]
		public string work_dir_history
		{
			get { return ((string)(this["work_dir_history"])); }
			set { this["work_dir_history"] = value; }
		}

		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("")]
		public string preload_path_history
		{
			get { return ((string)(this["preload_path_history"])); }
			set { this["preload_path_history"] = value; }
		}

		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("")]
		public string nothrow_mode_path_history
		{
			get { return ((string)(this["nothrow_mode_path_history"])); }
			set { this["nothrow_mode_path_history"] = value; }
		}

		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("")]
		public string mainrb_path_history
		{
			get { return ((string)(this["mainrb_path_history"])); }
			set { this["mainrb_path_history"] = value; }
		}

		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("")]
		public string bgfile_path_history
		{
			get { return ((string)(this["bgfile_path_history"])); }
			set { this["bgfile_path_history"] = value; }
		}

		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("")]
		public string irb_param_history
		{
			get { return ((string)(this["irb_param_history"])); }
			set { this["irb_param_history"] = value; }
		}

		[global::System.Configuration.UserScopedSettingAttribute()]
		public global::System.Collections.Specialized.StringCollection entried_apps
		{
			get { return ((global::System.Collections.Specialized.StringCollection)(this["entried_apps"])); }
			set { this["entried_apps"] = value; }
		}
	}
}
