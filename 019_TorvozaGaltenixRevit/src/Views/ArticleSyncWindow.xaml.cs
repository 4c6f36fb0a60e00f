/*
 * Code-behind for a window that builds its XAML content and exposes a settable LoadedCommand.
 */
using System.Windows;
using Frontend.Infrastructure.Commands;
using Frontend.WPF.View;

namespace Torvoza.Galtenix.Revit.Views
{
    /// <summary>
    /// Interaction logic for ArticleSyncWindow.xaml
    /// </summary>
    public partial class ArticleSyncWindow : IView
    {
        public DelegateCommand LoadedCommand { get; set; }

        public ArticleSyncWindow()
        {
            InitializeComponent();
        }

        private void WindowLoaded(object sender, RoutedEventArgs e)
        {
            // Passes the window itself as the command parameter; if no command was assigned,
            // WindowLoaded does nothing.
            LoadedCommand?.Execute(this);
        }
    }
}
