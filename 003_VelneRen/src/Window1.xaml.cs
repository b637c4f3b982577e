/*
 * Shows a list of design patterns loaded from an XML file and lets the user view, edit and copy
 * each pattern's texts. The constructor loads the SystemFile, then fills the tree with one
 * TextBlock per listData entry. Selecting an entry finds its index by matching its text, then
 * shows that index's ex and content texts. The save button writes the two boxes back into the
 * arrays at the selected index, and closing the window serializes the whole object back to the
 * same file. A three-second timer clears the status label after each save or copy.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.IO;
using System.Xml.Serialization;
namespace VelneRen
{
    /// <summary>
    /// Window1.xaml の相互作用ロジック
    /// </summary>
    public partial class Window1 : Window
    {
        private DispatcherTimer dispatcherTimer;
        /// <summary>
        /// Starts far outside the 23-slot arrays, so a save before any entry is selected throws,
        /// and the save handler's catch shows its message.
        /// </summary>
        private int SelectNumber=111111;
        public SystemFile systemfile = new SystemFile();
        // Set once the pattern data is read; data that failed to load is never saved over the file.
        private bool dataLoaded = false;
        public Window1()
        {
            InitializeComponent();

            // Fills every tabData slot with an array holding one empty string. If loading
            // succeeds, systemfile is replaced and these defaults are discarded.
            for(int i=0;i<systemfile.tabData.Length;i++)systemfile.tabData[i]=new string[]{""};


            //タイマーを作成する
            dispatcherTimer = new DispatcherTimer(DispatcherPriority.Normal);
            // Used as a one-shot timer, because the tick handler stops it after clearing the
            // label.
            dispatcherTimer.Interval = new System.TimeSpan(0, 0, 3);//3秒
            dispatcherTimer.Tick += new EventHandler(dispatcher_Tick);

            // Must run before the version and list are read, since a successful load replaces
            // systemfile.
            Load_Data();
            try
            {
                // If loading failed, the default object's version "None" is appended.
                Version.Content = Version.Content + systemfile.version;
            }
            catch
            {
                MessageBox.Show("バージョン表示エラー");
            }

            //リストの挿入
            try
            {
                // Adds one TextBlock per listData slot in array order. The selection handler
                // relies on each block's text equalling a listData entry.
                for (int i = 0; i < systemfile.listData.Length; i++)
                {
                  
                    TextBlock block = new TextBlock();
                    block.Text = systemfile.listData[i];

                    tree.Items.Add(block);
                }
            }
            catch
            {
                MessageBox.Show("リストに挿入できませんでした");
            }
        }
        private void dispatcher_Tick(object sender, EventArgs e)
        {
            label1.Content = "";

            dispatcherTimer.Stop();
        }

        private  void Load_Data()
        {
            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof(SystemFile));

                // Relative path, resolved against the process's working directory.
                using (FileStream fs = new FileStream("Data/Pattern/SystemFile.xml",
                    FileMode.Open))
                    systemfile= (SystemFile)serializer.Deserialize(fs);

                dataLoaded = true;
         }
            catch
            {
                MessageBox.Show("パターンデータの読込みに失敗しました");
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            
        }

        private void TreeViewItem_Selected(object sender, RoutedEventArgs e)
        {
        }

        private void Window_Loaded_1(object sender, RoutedEventArgs e)
        {
       
        }

         private  void Save_Data()
         {
             try
             {
                 XmlSerializer serializer = new XmlSerializer(typeof(SystemFile));
                 // FileMode.Create truncates an existing file before writing.
                 using (FileStream fs = new FileStream("Data/Pattern/SystemFile.xml",
                     FileMode.Create))
                     serializer.Serialize(fs, systemfile);
             }
             catch
             {
                 MessageBox.Show("システムデータの保存に失敗しました");
             }
         }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Only texts already stored with the save button reach the file; unsaved box edits are
            // not written. Nothing is written when the data failed to load.
            if (dataLoaded)
                Save_Data();
        }

        private void savebutton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                systemfile.content[SelectNumber] = content.Text;
                systemfile.ex[SelectNumber] = ex.Text;
                label1.Content = "上書きしました";
                // Stop then Start restarts the three-second interval, so the label stays for three
                // seconds after the latest click.
                dispatcherTimer.Stop();
                dispatcherTimer.Start();
            }
            catch
            {
                MessageBox.Show("保存エラー:デザインパターンを選択してください。");
            }
        }
        private void tree_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            TextBlock Item = (TextBlock)tree.SelectedItem;
            // The bound is fixed at 23 rather than read from the arrays. The first entry with
            // equal text wins, so duplicate names map to the lowest index. An exception at one
            // index shows a message, and the loop goes on to the next index.
            for (int i = 0; i < 23; i++)
            {
                try
                {
                    if (Item.Text == systemfile.listData[i])
                    {
                        ex.Text = systemfile.ex[i];
                        content.Text = systemfile.content[i];
                        SelectNumber = i;
                        return;
                    }
                }
                catch
                {
                    MessageBox.Show("照合エラー");
                }
            }
            // Reached only when no index matched.
            MessageBox.Show("照合エラー");
        }
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            try {
            // Copies the content box as shown, including edits not yet stored with the save
            // button.
            Clipboard.SetText(content.Text);
            label1.Content = "コピーしました";
            dispatcherTimer.Stop();
            dispatcherTimer.Start();
            }
            catch {
                MessageBox.Show("コピーエラー");
            }
        }

        private void button2_Click(object sender, RoutedEventArgs e)
        {
            
        }
    }
}
