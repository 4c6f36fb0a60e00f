/*
 * Code-behind for an options dialog whose button closes it with DialogResult set to true, so
 * ShowDialog reports acceptance.
 */
using System.Windows;
using System.Windows.Controls;

namespace Torvoza.Galtenix.Revit.Views
{
    public partial class ArticleAutoSyncOptionsWindow : Window
    {
        public ArticleAutoSyncOptionsWindow()
        {
            InitializeComponent();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
            this.Close();
        }
    }
}
