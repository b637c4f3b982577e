/*
 * Builds a WPF user control whose visual content is declared in its markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace PrimesG
{
    /// <summary>
    /// WPF_Graph.xaml の相互作用ロジック
    /// </summary>
    public partial class WPF_Graph : UserControl
    {
        public WPF_Graph()
        {
            // Loads the markup content; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
