/*
 * Builds the editor's main window: it loads Setting.xml and SystemFile.xml from the program's
 * folder, builds the menu, status bar and dock panel, and exposes itself through the static
 * _form1Instance so other code can reach setting, systemfile and the status label. The
 * ProgramEditor pane is created in the constructor but docked only once the form loads. Closing
 * runs the editor's checks, and those checks can cancel it.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Xml.Serialization;
using WeifenLuo.WinFormsUI.Docking;

namespace PrimesG
{
    /// <summary>
    /// The main form: holds the project setting and the editor's system file, shows the
    /// ProgramEditor pane docked and runs the game.
    /// </summary>
    public class Form1 : Form
    {
        public static Form1 _form1Instance;

        public Setting setting;
        public SystemFile systemfile;
        public ToolStripStatusLabel toolStripStatus = new ToolStripStatusLabel();
        public ProgramEditor programEditor;

        private DockPanel dockPanel = new DockPanel { Dock = DockStyle.Fill, DocumentStyle = DocumentStyle.DockingWindow };
        private GameScreen gameScreen = new GameScreen();

        public Form1()
        {
            // The instance is assigned first and ProgramEditor is created last, so anything the
            // editor's constructor reads through _form1Instance is already set.
            _form1Instance = this;
            setting = LoadXml<Setting>("Setting.xml");
            systemfile = LoadXml<SystemFile>("SystemFile.xml");

            Text = "PrimesG";
            ClientSize = new System.Drawing.Size(800, 600);
            if (systemfile.MaxWinow)
                WindowState = FormWindowState.Maximized;
            dockPanel.Theme = new PlainTheme();
            var menu = new MenuStrip();
            var view = new ToolStripMenuItem("表示");
            view.DropDownItems.Add("プログラムエディタ", null, delegate { ShowProgramEditor(); });
            var game = new ToolStripMenuItem("ゲーム");
            game.DropDownItems.Add("実行", null, delegate { gameScreen.Run(); });
            game.DropDownItems.Add("終了", null, delegate { gameScreen.End(); });
            menu.Items.AddRange(new ToolStripItem[] { view, game });
            var status = new StatusStrip();
            status.Items.Add(toolStripStatus);
            // The Fill panel is added first, so the menu and status strip added after it are
            // docked first and keep the top and bottom edges.
            Controls.Add(dockPanel);
            Controls.Add(menu);
            Controls.Add(status);
            MainMenuStrip = menu;
            programEditor = new ProgramEditor();
        }

        /// <summary>
        /// Reads name beside the program; the constructor's defaults when there is no such file.
        /// </summary>
        private static T LoadXml<T>(string name) where T : new()
        {
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, name);
            // A missing file gives the type's default instance. A malformed file makes Deserialize
            // throw, which aborts the constructor.
            if (!File.Exists(path))
                return new T();
            using (var stream = File.OpenRead(path))
                return (T)new XmlSerializer(typeof(T)).Deserialize(stream);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            ShowProgramEditor();
        }

        /// <summary>
        /// Shows the editor pane again after it was closed (closing only hides it).
        /// </summary>
        public void ShowProgramEditor()
        {
            // Docking as Document puts the editor in the panel's document area.
            programEditor.Show(dockPanel, DockState.Document);
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            base.OnFormClosing(e);
            // ObjectDeleteCheck always runs first. A true result from SaveCheck keeps the form
            // open and skips DeleteCmdProcess, which runs only when closing goes ahead.
            programEditor.ObjectDeleteCheck();
            if (programEditor.SaveCheck())
            {
                e.Cancel = true;
                return;
            }
            programEditor.DeleteCmdProcess();
        }
    }
}
