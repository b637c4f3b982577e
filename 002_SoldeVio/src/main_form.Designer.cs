namespace SoldeVio
{
	partial class main_form
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.MenuStrip main_menu;
		private System.Windows.Forms.ToolStripMenuItem ファイルToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem 終了XToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem ヘルプToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem このプログラムについてToolStripMenuItem;
		private System.Windows.Forms.SplitContainer sp1;
		private System.Windows.Forms.PictureBox drop_box;
		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Button re_exec_btn;
		private System.Windows.Forms.ListBox history_box;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Button clear_history_btn;
		private System.Windows.Forms.Button abort_btn;
		private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem1;
		private System.Windows.Forms.ToolStripMenuItem exec_irb_item;
		private System.Windows.Forms.ToolStripMenuItem open_item;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
		private System.Windows.Forms.OpenFileDialog open_dialog;
		private System.Windows.Forms.ToolStripMenuItem openConsoleItem;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
		private System.Windows.Forms.ToolStripMenuItem preferenceItem;
		private System.Windows.Forms.ToolStripMenuItem ファイルToolStripMenuItem1;
		private System.Windows.Forms.ToolStripMenuItem ファイルを開くToolStripMenuItem;
		private System.Windows.Forms.ToolStripSeparator toolStripMenuItem2;
		private System.Windows.Forms.ToolStripMenuItem コンソールを開くToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem irbを開くToolStripMenuItem;
		private System.Windows.Forms.ToolStripSeparator toolStripMenuItem3;
		private System.Windows.Forms.ToolStripMenuItem 終了ToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem 設定ToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem aboutToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem appWinItem;
		private System.Windows.Forms.ToolStripSeparator toolStripMenuItem4;
		private System.Windows.Forms.ToolStripMenuItem 詳細ToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem entryAppItem;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
		private System.Windows.Forms.FolderBrowserDialog xmlFindDialog;
		private System.Windows.Forms.Label exitCodeLabel;
		private System.Windows.Forms.Label label1;

		protected override void Dispose(bool disposing)
		{
			if (disposing) {
				if (components != null) {
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(main_form));
			this.main_menu = new System.Windows.Forms.MenuStrip();
			this.ファイルToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
			this.ファイルを開くToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripSeparator();
			this.コンソールを開くToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.irbを開くToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem3 = new System.Windows.Forms.ToolStripSeparator();
			this.entryAppItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
			this.終了ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.設定ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.appWinItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem4 = new System.Windows.Forms.ToolStripSeparator();
			this.詳細ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.aboutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.ファイルToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.open_item = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this.openConsoleItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
			this.exec_irb_item = new System.Windows.Forms.ToolStripMenuItem();
			this.終了XToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
			this.preferenceItem = new System.Windows.Forms.ToolStripMenuItem();
			this.ヘルプToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.このプログラムについてToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.sp1 = new System.Windows.Forms.SplitContainer();
			this.drop_box = new System.Windows.Forms.PictureBox();
			this.panel2 = new System.Windows.Forms.Panel();
			this.clear_history_btn = new System.Windows.Forms.Button();
			this.re_exec_btn = new System.Windows.Forms.Button();
			this.history_box = new System.Windows.Forms.ListBox();
			this.label3 = new System.Windows.Forms.Label();
			this.panel1 = new System.Windows.Forms.Panel();
			this.exitCodeLabel = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.abort_btn = new System.Windows.Forms.Button();
			this.open_dialog = new System.Windows.Forms.OpenFileDialog();
			this.xmlFindDialog = new System.Windows.Forms.FolderBrowserDialog();
			this.main_menu.SuspendLayout();
			this.sp1.Panel1.SuspendLayout();
			this.sp1.Panel2.SuspendLayout();
			this.sp1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.drop_box)).BeginInit();
			this.panel2.SuspendLayout();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// main_menu
			// 
			this.main_menu.BackColor = System.Drawing.Color.Transparent;
			this.main_menu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
									this.ファイルToolStripMenuItem1,
									this.設定ToolStripMenuItem,
									this.aboutToolStripMenuItem});
			this.main_menu.Location = new System.Drawing.Point(0, 0);
			this.main_menu.Name = "main_menu";
			this.main_menu.Size = new System.Drawing.Size(412, 24);
			this.main_menu.TabIndex = 0;
			this.main_menu.Text = "menuStrip1";
			// 
			// ファイルToolStripMenuItem1
			// 
			this.ファイルToolStripMenuItem1.BackColor = System.Drawing.Color.White;
			this.ファイルToolStripMenuItem1.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
									this.ファイルを開くToolStripMenuItem,
									this.toolStripMenuItem2,
									this.コンソールを開くToolStripMenuItem,
									this.irbを開くToolStripMenuItem,
									this.toolStripMenuItem3,
									this.entryAppItem,
									this.toolStripSeparator3,
									this.終了ToolStripMenuItem});
			this.ファイルToolStripMenuItem1.Name = "ファイルToolStripMenuItem1";
			this.ファイルToolStripMenuItem1.Size = new System.Drawing.Size(51, 20);
			this.ファイルToolStripMenuItem1.Text = "ファイル";
			// 
			// ファイルを開くToolStripMenuItem
			// 
			this.ファイルを開くToolStripMenuItem.Name = "ファイルを開くToolStripMenuItem";
			this.ファイルを開くToolStripMenuItem.Size = new System.Drawing.Size(143, 22);
			this.ファイルを開くToolStripMenuItem.Text = "ファイルを開く";
			this.ファイルを開くToolStripMenuItem.Click += new System.EventHandler(this.open_item_Click);
			// 
			// toolStripMenuItem2
			// 
			this.toolStripMenuItem2.Name = "toolStripMenuItem2";
			this.toolStripMenuItem2.Size = new System.Drawing.Size(140, 6);
			// 
			// コンソールを開くToolStripMenuItem
			// 
			this.コンソールを開くToolStripMenuItem.Name = "コンソールを開くToolStripMenuItem";
			this.コンソールを開くToolStripMenuItem.Size = new System.Drawing.Size(143, 22);
			this.コンソールを開くToolStripMenuItem.Text = "コンソールを開く";
			this.コンソールを開くToolStripMenuItem.Click += new System.EventHandler(this.openConsoleItem_Click);
			// 
			// irbを開くToolStripMenuItem
			// 
			this.irbを開くToolStripMenuItem.Name = "irbを開くToolStripMenuItem";
			this.irbを開くToolStripMenuItem.Size = new System.Drawing.Size(143, 22);
			this.irbを開くToolStripMenuItem.Text = "irbを開く";
			this.irbを開くToolStripMenuItem.Click += new System.EventHandler(this.exec_irb_item_Click);
			// 
			// toolStripMenuItem3
			// 
			this.toolStripMenuItem3.Name = "toolStripMenuItem3";
			this.toolStripMenuItem3.Size = new System.Drawing.Size(140, 6);
			// 
			// entryAppItem
			// 
			this.entryAppItem.Name = "entryAppItem";
			this.entryAppItem.Size = new System.Drawing.Size(143, 22);
			this.entryAppItem.Text = "アプリ登録";
			this.entryAppItem.Click += new System.EventHandler(this.entryAppItem_Click);
			// 
			// toolStripSeparator3
			// 
			this.toolStripSeparator3.Name = "toolStripSeparator3";
			this.toolStripSeparator3.Size = new System.Drawing.Size(140, 6);
			// 
			// 終了ToolStripMenuItem
			// 
			this.終了ToolStripMenuItem.Name = "終了ToolStripMenuItem";
			this.終了ToolStripMenuItem.Size = new System.Drawing.Size(143, 22);
			this.終了ToolStripMenuItem.Text = "終了";
			this.終了ToolStripMenuItem.Click += new System.EventHandler(this.終了XToolStripMenuItem_Click);
			// 
			// 設定ToolStripMenuItem
			// 
			this.設定ToolStripMenuItem.BackColor = System.Drawing.Color.White;
			this.設定ToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
									this.appWinItem,
									this.toolStripMenuItem4,
									this.詳細ToolStripMenuItem});
			this.設定ToolStripMenuItem.Name = "設定ToolStripMenuItem";
			this.設定ToolStripMenuItem.Size = new System.Drawing.Size(41, 20);
			this.設定ToolStripMenuItem.Text = "設定";
			this.設定ToolStripMenuItem.Click += new System.EventHandler(this.preferenceItem_Click);
			// 
			// appWinItem
			// 
			this.appWinItem.CheckOnClick = true;
			this.appWinItem.Name = "appWinItem";
			this.appWinItem.Size = new System.Drawing.Size(177, 22);
			this.appWinItem.Text = "アプリ登録画面の表示";
			this.appWinItem.CheckedChanged += new System.EventHandler(this.appWinItem_CheckedChanged);
			this.appWinItem.Click += new System.EventHandler(this.appWinItem_Click);
			// 
			// toolStripMenuItem4
			// 
			this.toolStripMenuItem4.Name = "toolStripMenuItem4";
			this.toolStripMenuItem4.Size = new System.Drawing.Size(174, 6);
			// 
			// 詳細ToolStripMenuItem
			// 
			this.詳細ToolStripMenuItem.Name = "詳細ToolStripMenuItem";
			this.詳細ToolStripMenuItem.Size = new System.Drawing.Size(177, 22);
			this.詳細ToolStripMenuItem.Text = "詳細...";
			this.詳細ToolStripMenuItem.Click += new System.EventHandler(this.詳細ToolStripMenuItem_Click);
			// 
			// aboutToolStripMenuItem
			// 
			this.aboutToolStripMenuItem.BackColor = System.Drawing.Color.White;
			this.aboutToolStripMenuItem.Name = "aboutToolStripMenuItem";
			this.aboutToolStripMenuItem.Size = new System.Drawing.Size(47, 20);
			this.aboutToolStripMenuItem.Text = "About";
			this.aboutToolStripMenuItem.Click += new System.EventHandler(this.このプログラムについてToolStripMenuItem_Click);
			// 
			// ファイルToolStripMenuItem
			// 
			this.ファイルToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
									this.open_item,
									this.toolStripSeparator1,
									this.openConsoleItem,
									this.toolStripSeparator2,
									this.exec_irb_item,
									this.終了XToolStripMenuItem});
			this.ファイルToolStripMenuItem.Name = "ファイルToolStripMenuItem";
			this.ファイルToolStripMenuItem.Size = new System.Drawing.Size(51, 20);
			this.ファイルToolStripMenuItem.Text = "ファイル";
			// 
			// open_item
			// 
			this.open_item.Name = "open_item";
			this.open_item.Size = new System.Drawing.Size(143, 22);
			this.open_item.Text = "開く(&O)";
			this.open_item.Click += new System.EventHandler(this.open_item_Click);
			// 
			// toolStripSeparator1
			// 
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			this.toolStripSeparator1.Size = new System.Drawing.Size(140, 6);
			// 
			// openConsoleItem
			// 
			this.openConsoleItem.Name = "openConsoleItem";
			this.openConsoleItem.Size = new System.Drawing.Size(143, 22);
			this.openConsoleItem.Text = "コンソールを開く";
			this.openConsoleItem.Click += new System.EventHandler(this.openConsoleItem_Click);
			// 
			// toolStripSeparator2
			// 
			this.toolStripSeparator2.Name = "toolStripSeparator2";
			this.toolStripSeparator2.Size = new System.Drawing.Size(140, 6);
			// 
			// exec_irb_item
			// 
			this.exec_irb_item.Name = "exec_irb_item";
			this.exec_irb_item.Size = new System.Drawing.Size(143, 22);
			this.exec_irb_item.Text = "irb起動";
			this.exec_irb_item.Click += new System.EventHandler(this.exec_irb_item_Click);
			// 
			// 終了XToolStripMenuItem
			// 
			this.終了XToolStripMenuItem.Name = "終了XToolStripMenuItem";
			this.終了XToolStripMenuItem.Size = new System.Drawing.Size(143, 22);
			this.終了XToolStripMenuItem.Text = "終了(&X)";
			this.終了XToolStripMenuItem.Click += new System.EventHandler(this.終了XToolStripMenuItem_Click);
			// 
			// toolStripMenuItem1
			// 
			this.toolStripMenuItem1.Name = "toolStripMenuItem1";
			this.toolStripMenuItem1.Size = new System.Drawing.Size(41, 20);
			this.toolStripMenuItem1.Text = "設定";
			// 
			// preferenceItem
			// 
			this.preferenceItem.Name = "preferenceItem";
			this.preferenceItem.Size = new System.Drawing.Size(152, 22);
			this.preferenceItem.Text = "詳細...";
			this.preferenceItem.Click += new System.EventHandler(this.preferenceItem_Click);
			// 
			// ヘルプToolStripMenuItem
			// 
			this.ヘルプToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
									this.このプログラムについてToolStripMenuItem});
			this.ヘルプToolStripMenuItem.Name = "ヘルプToolStripMenuItem";
			this.ヘルプToolStripMenuItem.Size = new System.Drawing.Size(46, 20);
			this.ヘルプToolStripMenuItem.Text = "ヘルプ";
			// 
			// このプログラムについてToolStripMenuItem
			// 
			this.このプログラムについてToolStripMenuItem.Name = "このプログラムについてToolStripMenuItem";
			this.このプログラムについてToolStripMenuItem.Size = new System.Drawing.Size(186, 22);
			this.このプログラムについてToolStripMenuItem.Text = "このプログラムについて(&A)";
			this.このプログラムについてToolStripMenuItem.Click += new System.EventHandler(this.このプログラムについてToolStripMenuItem_Click);
			// 
			// sp1
			// 
			this.sp1.AllowDrop = true;
			this.sp1.BackColor = System.Drawing.Color.Transparent;
			this.sp1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.sp1.Location = new System.Drawing.Point(0, 24);
			this.sp1.Name = "sp1";
			this.sp1.Orientation = System.Windows.Forms.Orientation.Horizontal;
			// 
			// sp1.Panel1
			// 
			this.sp1.Panel1.AllowDrop = true;
			this.sp1.Panel1.Controls.Add(this.drop_box);
			// 
			// sp1.Panel2
			// 
			this.sp1.Panel2.Controls.Add(this.panel2);
			this.sp1.Panel2.Controls.Add(this.panel1);
			this.sp1.Size = new System.Drawing.Size(412, 336);
			this.sp1.SplitterDistance = 110;
			this.sp1.TabIndex = 1;
			// 
			// drop_box
			// 
			this.drop_box.Dock = System.Windows.Forms.DockStyle.Fill;
			this.drop_box.Image = global::SoldeVio.Properties.Resources.please_drop;
			this.drop_box.InitialImage = global::SoldeVio.Properties.Resources.please_drop;
			this.drop_box.Location = new System.Drawing.Point(0, 0);
			this.drop_box.Name = "drop_box";
			this.drop_box.Size = new System.Drawing.Size(412, 110);
			this.drop_box.TabIndex = 0;
			this.drop_box.TabStop = false;
			this.drop_box.DragDrop += new System.Windows.Forms.DragEventHandler(this.drop_box_DragDrop);
			this.drop_box.DragEnter += new System.Windows.Forms.DragEventHandler(this.drop_box_DragEnter);
			// 
			// panel2
			// 
			this.panel2.BackColor = System.Drawing.Color.Transparent;
			this.panel2.Controls.Add(this.clear_history_btn);
			this.panel2.Controls.Add(this.re_exec_btn);
			this.panel2.Controls.Add(this.history_box);
			this.panel2.Controls.Add(this.label3);
			this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel2.Location = new System.Drawing.Point(0, 117);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(412, 105);
			this.panel2.TabIndex = 1;
			// 
			// clear_history_btn
			// 
			this.clear_history_btn.BackColor = System.Drawing.Color.White;
			this.clear_history_btn.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.clear_history_btn.Location = new System.Drawing.Point(337, 72);
			this.clear_history_btn.Name = "clear_history_btn";
			this.clear_history_btn.Size = new System.Drawing.Size(72, 23);
			this.clear_history_btn.TabIndex = 3;
			this.clear_history_btn.Text = "履歴消去";
			this.clear_history_btn.UseVisualStyleBackColor = false;
			this.clear_history_btn.Click += new System.EventHandler(this.clear_history_btn_Click);
			// 
			// re_exec_btn
			// 
			this.re_exec_btn.BackColor = System.Drawing.Color.White;
			this.re_exec_btn.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.re_exec_btn.Location = new System.Drawing.Point(335, 19);
			this.re_exec_btn.Name = "re_exec_btn";
			this.re_exec_btn.Size = new System.Drawing.Size(72, 47);
			this.re_exec_btn.TabIndex = 2;
			this.re_exec_btn.Text = "再実行";
			this.re_exec_btn.UseVisualStyleBackColor = false;
			this.re_exec_btn.Click += new System.EventHandler(this.re_exec_btn_Click);
			// 
			// history_box
			// 
			this.history_box.FormattingEnabled = true;
			this.history_box.HorizontalScrollbar = true;
			this.history_box.ItemHeight = 12;
			this.history_box.Location = new System.Drawing.Point(3, 19);
			this.history_box.Name = "history_box";
			this.history_box.Size = new System.Drawing.Size(328, 76);
			this.history_box.TabIndex = 1;
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.BackColor = System.Drawing.Color.White;
			this.label3.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.label3.Location = new System.Drawing.Point(3, 4);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(31, 12);
			this.label3.TabIndex = 0;
			this.label3.Text = "履歴";
			// 
			// panel1
			// 
			this.panel1.BackColor = System.Drawing.Color.Transparent;
			this.panel1.Controls.Add(this.exitCodeLabel);
			this.panel1.Controls.Add(this.label1);
			this.panel1.Controls.Add(this.abort_btn);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel1.Location = new System.Drawing.Point(0, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(412, 117);
			this.panel1.TabIndex = 0;
			// 
			// exitCodeLabel
			// 
			this.exitCodeLabel.BackColor = System.Drawing.Color.Black;
			this.exitCodeLabel.Font = new System.Drawing.Font("MS UI Gothic", 16F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.exitCodeLabel.ForeColor = System.Drawing.Color.White;
			this.exitCodeLabel.Location = new System.Drawing.Point(317, 81);
			this.exitCodeLabel.Name = "exitCodeLabel";
			this.exitCodeLabel.Size = new System.Drawing.Size(90, 22);
			this.exitCodeLabel.TabIndex = 6;
			this.exitCodeLabel.Text = "0";
			this.exitCodeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.BackColor = System.Drawing.Color.White;
			this.label1.Font = new System.Drawing.Font("MS UI Gothic", 16F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.label1.Location = new System.Drawing.Point(203, 81);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(108, 22);
			this.label1.TabIndex = 5;
			this.label1.Text = "終了コード";
			// 
			// abort_btn
			// 
			this.abort_btn.BackColor = System.Drawing.Color.White;
			this.abort_btn.Enabled = false;
			this.abort_btn.Font = new System.Drawing.Font("MS UI Gothic", 20F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.abort_btn.ForeColor = System.Drawing.Color.Red;
			this.abort_btn.Location = new System.Drawing.Point(5, 16);
			this.abort_btn.Name = "abort_btn";
			this.abort_btn.Size = new System.Drawing.Size(402, 48);
			this.abort_btn.TabIndex = 4;
			this.abort_btn.Text = "実行中止";
			this.abort_btn.UseVisualStyleBackColor = false;
			this.abort_btn.Click += new System.EventHandler(this.abort_btn_Click);
			// 
			// open_dialog
			// 
			this.open_dialog.DefaultExt = "rb";
			this.open_dialog.FileName = "main.rb";
			this.open_dialog.Filter = "対応ファイル|*.rb;*.xml|Rubyファイル|*.rb|XMLファイル|*.xml";
			this.open_dialog.RestoreDirectory = true;
			// 
			// xmlFindDialog
			// 
			this.xmlFindDialog.ShowNewFolderButton = false;
			// 
			// main_form
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.MistyRose;
			this.ClientSize = new System.Drawing.Size(412, 360);
			this.Controls.Add(this.sp1);
			this.Controls.Add(this.main_menu);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.KeyPreview = true;
			this.MainMenuStrip = this.main_menu;
			this.MaximizeBox = false;
			this.Name = "main_form";
			this.Text = "SoldeVio";
			this.MinimumSizeChanged += new System.EventHandler(this.main_form_MinimumSizeChanged);
			this.Load += new System.EventHandler(this.main_form_Load);
			this.SizeChanged += new System.EventHandler(this.main_form_SizeChanged);
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.main_form_FormClosing);
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.main_form_KeyDown);
			this.main_menu.ResumeLayout(false);
			this.main_menu.PerformLayout();
			this.sp1.Panel1.ResumeLayout(false);
			this.sp1.Panel2.ResumeLayout(false);
			this.sp1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.drop_box)).EndInit();
			this.panel2.ResumeLayout(false);
			this.panel2.PerformLayout();
			this.panel1.ResumeLayout(false);
			this.panel1.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
