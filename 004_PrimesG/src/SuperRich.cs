using System;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Sgry.Azuki;
using WeifenLuo.WinFormsUI.Docking;

namespace PrimesG
{
    /// <summary>
    /// One editor tab of ProgramEditor. FileName starts as the tab title; Saved turns false on
    /// every edit; PleaseDelete is set when the tab closes, so ProgramEditor drops it.
    /// </summary>
    public class SuperRich : DockContent
    {
        public AzukiControl superRichTextBox1 = new AzukiControl { Dock = DockStyle.Fill };
        public string FileName;
        public bool Saved = true;
        public bool PleaseDelete = false;

        public SuperRich()
        {
            Controls.Add(superRichTextBox1);
            superRichTextBox1.TextChanged += delegate { Saved = false; };
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            base.OnFormClosed(e);
            PleaseDelete = true;
        }

        // Ruby_UTF8N: UTF-8 without a byte order mark; otherwise the system's encoding.
        private static Encoding TextEncoding
        {
            get { return Form1._form1Instance.systemfile.Ruby_UTF8N ? new UTF8Encoding(false) : Encoding.Default; }
        }

        public void LoadFile(string path)
        {
            superRichTextBox1.Text = File.ReadAllText(path, TextEncoding);
            FileName = path;
        }

        /// <summary>
        /// Saves to path; a tab that has no file yet asks for a name first.
        /// </summary>
        public bool SaveFile(string path)
        {
            if (!Path.IsPathRooted(path))
                return NewSaveFile(path);
            try
            {
                File.WriteAllText(path, superRichTextBox1.Text, TextEncoding);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "保存できませんでした");
                return false;
            }
            FileName = path;
            Saved = true;
            return true;
        }

        /// <summary>
        /// Asks for a file name, starting from path, and saves there.
        /// </summary>
        public bool NewSaveFile(string path)
        {
            var dialog = new SaveFileDialog
            {
                Title = "名前を付けて保存",
                FileName = Path.GetFileName(path),
                Filter = "Rubyファイル|*.rb|すべてのファイル|*.*",
            };
            if (dialog.ShowDialog() != DialogResult.OK)
                return false;
            return SaveFile(dialog.FileName);
        }
    }
}
