using System.Windows.Forms;

namespace PrimesG
{
    /// <summary>
    /// Asks for the search word. Searching is true only when the user confirms a word;
    /// superrichIndex is the index of the tab that ProgramEditor searches.
    /// </summary>
    public class Search : Form
    {
        public TextBox textBox1 = new TextBox { Width = 240 };
        public bool Searching;
        public int superrichIndex;

        public Search()
        {
            Text = "検索";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            var ok = new Button { Text = "検索", DialogResult = DialogResult.OK };
            var cancel = new Button { Text = "キャンセル", DialogResult = DialogResult.Cancel };
            var panel = new FlowLayoutPanel { AutoSize = true };
            panel.Controls.AddRange(new Control[] { textBox1, ok, cancel });
            Controls.Add(panel);
            AcceptButton = ok;
            CancelButton = cancel;
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            base.OnFormClosed(e);
            Searching = DialogResult == DialogResult.OK;
        }
    }
}
