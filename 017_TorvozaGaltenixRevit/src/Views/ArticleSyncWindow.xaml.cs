/*
 * Code-behind for the article sync window. When it loads, it runs LoadedCommand with a null
 * parameter if a command has been assigned.
 */
using System.Windows;

using Torvoza.MVVM;

namespace Torvoza.Galtenix.Revit.Views
{
    public partial class ArticleSyncWindow : Window
    {
        public DelegateCommand LoadedCommand { get; set; }

        public ArticleSyncWindow()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (this.LoadedCommand != null)
            {
                this.LoadedCommand.Execute(null);
            }
        }
    }
}
